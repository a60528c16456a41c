/*
 * Shows one map level's progress: each frame it reads the attached play record, raises the star
 * count when more tasks are completed, and sets the button sprite to visited, unlocked or locked.
 * Unlocking depends on beforeLevel's starCount, which chains levels in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapLevel : MonoBehaviour {


	public string levelName;
	public int levelNum;
	public MapLevelStars[] stars;
	public MapLevelStars activeStars;
	public GameObject faceFriend;
	public UILabel levelNumTxt;
	public UISprite levelButton;
	public GameObject levelVisited;
	public float distance = 0;
	public int stepsIndex;
	public int minDrawIndex;
	public int maxDrawIndex;
	public VectorLine levelLine;
	public int starCount;
	public GameObject tutorialIcon;
	public bool visited = false;
	public bool pickTool = false;
	public string toolIcon;
	public PlayInfoStored playInfos;
	public MapLevel beforeLevel;
	public FacebookMap facebook;



	
	private bool starsSet = false;
	public List<GameObject> threeStars = new List<GameObject>();
	public GameObject badge;
	
	// Use this for initialization
	void Awake () {


	}
	
	void Start () {
		// Paints the stars from the current starCount and hides the badge until CheckPlayInfos
		// finds one.
		SetStars();
		badge.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		CheckPlayInfos();
	}

	void CheckPlayInfos () {
		if (playInfos != null) {
			// starCount only grows: 1 stored with 3 completed tasks becomes 3 and repaints the
			// stars, while fewer completed tasks leave it unchanged.
			if (starCount < playInfos.completedTasks.Count) {
				starCount = playInfos.completedTasks.Count;
				SetStars();
			}
			// Because && binds tighter than ||, level 0 counts as unlocked even without a
			// beforeLevel.
			if (starCount > 0) {
				if (levelButton.spriteName != "mapLevelVisited") {
					levelButton.spriteName = "mapLevelVisited";
				}
				if (badge != null) {
					if (playInfos.hasBadge) {
						if (!badge.activeSelf) {
							badge.SetActive(true);
						}
					} else { 
						if (badge.activeSelf) {
							badge.SetActive(false);
						}
					}
				}
			} else if (beforeLevel != null && beforeLevel.starCount > 0 || levelNum == 0) {
				if (levelButton.spriteName != "mapLevelUnlocked") {
					levelButton.spriteName = "mapLevelUnlocked";
				}
			} else {
				if (levelButton.spriteName != "mapLevelLocked") {
					levelButton.spriteName = "mapLevelLocked";
				}
			}
		}
	}

	public void InitStars(int totalStars, int completed, MapLevel beforeLevel, MapLevel nextLevel = null) {
		SetStars();
	}

	public void SetStars () {
		for (int i = 0; i < threeStars.Count; i++) {

			UISprite sprite = threeStars[i].GetComponent<UISprite>();
			sprite.enabled = true;


			// With starCount 2 and three stars, indices 0 and 1 are filled and index 2 shows only
			// a border.
			if (i >= starCount) {
				sprite.spriteName = "mapIcon_starChalkBorder";
			} else {
				sprite.spriteName = "mapIcon_starChalk";

			}
		}
	}

	public void InitLine (VectorLine line, int drawIndex, int minDraw) {

		levelLine = line;
		minDrawIndex = minDraw;
		maxDrawIndex = drawIndex;
		// The line draws only the segment from minDraw to drawIndex.
		levelLine.minDrawIndex = minDraw;
		levelLine.maxDrawIndex = drawIndex;

		Vector.SetTextureScale(levelLine, 2f);
		Vector.DrawLine3D(levelLine);
	}

	public bool HasBadge() {
		if (playInfos == null) return false;
		return playInfos.hasBadge;
	}

	public void SetBadge() {
		if (playInfos != null ) playInfos.hasBadge = true;
	}


}
