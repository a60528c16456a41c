/*
 * Shows one-time tutorial hints drawn by a dedicated tutorial camera: a text bubble, a bobbing
 * finger or arrow, and a sliding tool icon. GetObjectPos converts positions from the game, map and
 * UI cameras through viewport space so the hints line up with what those cameras show. Most Show
 * methods return early if their PreviewLabs.PlayerPrefs key exists and set that key after showing,
 * so each hint appears once. The state field records which hint is on screen, and Update uses it
 * to decide what a click dismisses or shows next; Hide turns everything off.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before Start runs and after the object
	/// is destroyed.
	/// </summary>
	public static Tutorial instance;
	public bool debug = true;
	public Camera tutCam;
	public TutorialBubble bubble;
	public GameObject finger;
	private float scaleFactor;

	public string mapFirstText;
	public string upgradeRestockText1;
	public string upgradeRestockText2;
	public string cannonTutorialText1;
	public string cannonTutorialDetonator;
	public string detonatorTutorialText;
	public string cutterTutorialText;
	public string laserCutterTutorial;
	public string ragdollTaskText;
	public string basketballTaskText;
	public string firstCompleteSucceedText;
	public string firstCompleteFailedText;
	public string taskChangeText;
	public string firstBlueprint;

	/// <summary>
	/// Set by the Show methods and cleared by clicks in Update; none means no interactive hint is
	/// pending.
	/// </summary>
	public TutorialState state = TutorialState.none;
	private float x;
	private float y;
	/// <summary>
	/// Holds where uiDuke stood before the upgrade hint moved it; while this is non-zero, Hide and
	/// Update put uiDuke back there.
	/// </summary>
	private Vector3 dukePos = Vector3.zero;

	public GameObject arrow;
	public Transform toolParent;
	public GameObject toolPrefab;
	private Vector3 screenCenter;
	private float arrowMargin = 0.3f;
	private GameObject secondFinger;

	// Use this for initialization
	void Start () {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	// Update is called once per frame
	void Update () {

		// Holding the button with no interactive hint pending closes any bubble, including the map
		// and completion bubbles, which never set state.
		if(Input.GetMouseButton(0) && state == TutorialState.none)
		{
			Hide();
		}

		if(Input.GetMouseButtonDown(0) && state != TutorialState.none)
		{
			if(state == TutorialState.showingUpgrade2)
			{
				GameManager.Instance.uiDuke.transform.position = dukePos;
			}
			if( state == TutorialState.showingCutter || state == TutorialState.showingLasercutter)
			{
				Hide();
				iTween.Stop(finger);	
			}

			if(state == TutorialState.showingLasercutter)
			{
				StopCoroutine("LaserCutterRoutine");
			}

			if(state == TutorialState.showingTask)
			{
				Hide();
			}

			// Hide, followed by ShowTaskTutorial setting state to showingTask, means the check
			// below leaves state set, so the task bubble stays up until the next click.
			if(state == TutorialState.showTaskNext)
			{
				Hide();
				ShowTaskTutorial(GameManager.Instance.GetTaskManager().GetActiveTask(), GameManager.Instance.UICamera);
			}

			// Any other state is used up by this one click.
			if(state != TutorialState.none && state!= TutorialState.showingTask)
			state = TutorialState.none;
		}



		if(Input.GetMouseButtonUp(0) && state == TutorialState.none)
		{
		}

	}

	public void ShowBubble(string bubbleText, Camera targetCam, Vector3 targetPos)
	{
		Vector3 pos = GetObjectPos(targetCam, targetPos);
		bubble.transform.position = pos;
		bubble.label.text = bubble.ghostLabel.text = bubbleText;
		bubble.gameObject.SetActive(true);
		tutCam.gameObject.SetActive(true);
	}



	public void ShowMapFirstTutorial()
	{
		MapManager.CheckOldPrefs("firstGame", "i");
		// Shows only on the very first game, before any level is played, with the bubble 3 units
		// below the map's duke.
		if(PreviewLabs.PlayerPrefs.HasKey("firstGame") || GameManager.Instance.mapManager.currentLevel > 0)
		return;
		Vector3 startPos = GameManager.Instance.mapManager.duke.transform.position;
		startPos.y -= 3;
		ShowBubble(mapFirstText, GameManager.Instance.mapManager.cam, startPos);
		PreviewLabs.PlayerPrefs.SetInt("firstGame", 1);
	}

	public void ShowDragTutorial(ToolButton tb, bool showTask)
	{
		if(showTask)
		state = TutorialState.showTaskNext;
		toolPrefab.SetActive(true);
		Vector3 pos = GetObjectPos(GameManager.Instance.UICamera2, tb.sprite.transform.position);
		pos.z = 1.1f;
		// This ray starts at UICamera2's bottom-right viewport corner. If the tool button lies
		// past that right edge, the camera slides right by the overshoot and the position is
		// recomputed so the button is in view.
		Ray ray = GameManager.Instance.UICamera2.ViewportPointToRay(new Vector3(1,0,1));

		if(pos.x > ray.GetPoint(0).x )
		{
			GameManager.Instance.UICamera2.transform.Translate(pos.x - ray.GetPoint(0).x, 0,0);
		}

		pos = GetObjectPos(GameManager.Instance.UICamera2, tb.sprite.transform.position);
		UISprite toolSprite =  toolPrefab.GetComponent<UISprite>();
		toolSprite.spriteName = tb.sprite.spriteName;
		toolSprite.pivot = UIWidget.Pivot.TopLeft;
		toolSprite.transform.localScale = tb.sprite.transform.localScale;
		toolParent.position = pos;
		Vector3 offset = toolParent.transform.position;
		toolParent.transform.position = offset;
		Ray r = tutCam.ViewportPointToRay(new Vector3(0.5f,0.6f,1));
		screenCenter = r.GetPoint(0);
		screenCenter.z = -1.2f;
		ShowArrow(pos);
		// The copied tool icon moves from the button to near screen centre on a 1.6 s linear loop
		// until Hide stops it.
		iTween.MoveTo (toolParent.gameObject, iTween.Hash ("position", screenCenter, "time", 1.6f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
		return;
	}

	public void ShowCannonTutorial(Transform cannon)
	{
		MapManager.CheckOldPrefs("cannonTutorialShown", "i");
		if(PreviewLabs.PlayerPrefs.HasKey("cannonTutorialShown"))
		return;
		Hide();
		
		Vector3 pos = GetObjectPos(GameManager.Instance.cam, cannon.position);
		pos.z = 1.1f;
		ShowFinger(pos);
		
		string text = cannonTutorialText1;
		// Cannons whose tool name contains "trigger" get the detonator text instead.
		if(cannon.gameObject.GetComponent<Cannon>().toolname.ToString().ToLower().Contains("trigger"))
		{
			text = cannonTutorialDetonator;
		}
		ShowBubble(text, GameManager.Instance.UICamera, GameManager.Instance.uiDuke.transform.position);
		PreviewLabs.PlayerPrefs.SetInt("cannonTutorialShown", 1);
	}

	public void ShowChainsawTutorial()
	{
		MapManager.CheckOldPrefs("chainsawTutorialShown", "i");
		if(PreviewLabs.PlayerPrefs.HasKey("chainsawTutorialShown"))
		return;
		Hide();
		ShowBubble(cutterTutorialText, GameManager.Instance.UICamera, GameManager.Instance.uiDuke.transform.position);
		Ray r = tutCam.ViewportPointToRay(new Vector3(0.5f,0.6f,1));
		screenCenter = r.GetPoint(0);
		screenCenter.z = -1.2f;
		ShowFinger(screenCenter);
		iTween.Stop(finger);
		// The finger repeats a 1.2 s move from centre to 0.3 right and 0.3 down.
		iTween.MoveTo (finger, iTween.Hash ("position", new Vector3(screenCenter.x + 0.3f, screenCenter.y-0.3f, screenCenter.z), 
		                                    "time", 1.2f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.easeInOutSine));
		state = TutorialState.showingCutter;
		PreviewLabs.PlayerPrefs.SetInt("chainsawTutorialShown", 1);
	}

	public void ShowLaserCutterTutorial()
	{
		MapManager.CheckOldPrefs("lasercutterTutorialShown", "i");
		if(PreviewLabs.PlayerPrefs.HasKey("lasercutterTutorialShown") || GameEvents.GetData("levelEditorLoadLevel") != null)
		return;
		Hide();
		state = TutorialState.showingLasercutter;
		ShowBubble(laserCutterTutorial, GameManager.Instance.UICamera, GameManager.Instance.uiDuke.transform.position);
		PreviewLabs.PlayerPrefs.SetInt("lasercutterTutorialShown", 1);
		
		// Started by name so that Update can stop it with StopCoroutine when the player clicks.
		StartCoroutine("LaserCutterRoutine");
	}
	
	IEnumerator LaserCutterRoutine()
	{
		Ray r = tutCam.ViewportPointToRay(new Vector3(0.5f,0.6f,1));
		screenCenter = r.GetPoint(0);
		screenCenter.z = -1.2f;
		ShowFinger(screenCenter);
		// The finger alternates between centre and a point 0.6 right and 0.2 down, 1.5 s at each;
		// the routine restarts itself only while state is still showingLasercutter.
		yield return new WaitForSeconds(1.5f);
		screenCenter.x += 0.6f;
		screenCenter.y -= 0.2f;
		ShowFinger(screenCenter);
		yield return new WaitForSeconds(1.5f);
		if( state == TutorialState.showingLasercutter)
		{
			StartCoroutine("LaserCutterRoutine");
		}
	}

	public void ShowDetonatorTutorial(Transform bd)
	{
		MapManager.CheckOldPrefs("detonatorTutorialShown", "i");
		if(PreviewLabs.PlayerPrefs.HasKey("detonatorTutorialShown"))
		return;
		Hide();
		state = TutorialState.detonator;
		Vector3 pos = GetObjectPos(GameManager.Instance.UICamera2, bd.position);
		
		pos.z = 1.1f;
		// The arrow sits 0.2 below the button, and the bubble is then nudged 0.25 above its usual
		// spot by uiDuke.
		pos.y -= 0.2f;
		ShowArrow(pos);
		
		ShowBubble(detonatorTutorialText, GameManager.Instance.UICamera, GameManager.Instance.uiDuke.transform.position);
		bubble.transform.Translate(0, 0.25f, 0);
		PlayerPrefs.SetInt("detonatorTutorialShown", 1);
	}

	public void ShowUpgradeRestockTurorial(ToolButton tb)
	{
		Debug.Log("ShowUpgradeRestockTutorial state: " + state);
		MapManager.CheckOldPrefs("uprgradeRestockTutorialShown", "i");
		if(PreviewLabs.PlayerPrefs.HasKey("uprgradeRestockTutorialShown"))
		return;
		Hide();
		Vector3 upgradeButton = GetObjectPos(GameManager.Instance.UICamera2, tb.sprite.transform.position);
		upgradeButton.z = 1.1f;
				
		Vector3 dPos = GameManager.Instance.uiDuke.transform.position;
		// uiDuke moves to 0.6 right of the upgrade button; in the first phase its old position is
		// kept in dukePos so it can be restored.
		GameManager.Instance.uiDuke.transform.position = new Vector3(upgradeButton.x + 0.6f , GameManager.Instance.uiDuke.transform.position.y, GameManager.Instance.uiDuke.transform.position.z);
		Vector3 pos = GameManager.Instance.uiDuke.transform.position;

		string text = upgradeRestockText1;
		// Works in two phases. With no hint pending, it shows the second text, hides the arrow and
		// records the hint as shown. Otherwise it shows the first text with an arrow on the button
		// and sets showingUpgrade1. Hide above has already deactivated the bubble, so that branch
		// is taken whenever state is not none.
		if(state == TutorialState.none)
		{
			text = upgradeRestockText2;
			arrow.SetActive(false);
			state = TutorialState.showingUpgrade2;
			PreviewLabs.PlayerPrefs.SetInt("uprgradeRestockTutorialShown", 1);
		}
		else if(!bubble.gameObject.activeSelf )
		{
			state = TutorialState.showingUpgrade1;
			dukePos = dPos;
			ShowArrow(upgradeButton);
		}
		ShowBubble(text, GameManager.Instance.UICamera, pos);
	}


	public void ShowTaskTutorial(TaskBase task, Camera targetCam)
	{
		if(task == null)
		{
			return;
		}
		string ts = task.instructions;
		state = TutorialState.showingTask;
		Vector3 pos = GameManager.Instance.uiDuke.transform.position;
		// Empty instructions show nothing, yet state is still set to showingTask. The key joins
		// the level name and task code, so each task is recorded per level.
		if( ts != string.Empty) {
			ShowBubble(ts, targetCam, pos);
			PreviewLabs.PlayerPrefs.SetInt("task" + GameManager.Instance.levelName + task.CodeString, 1);
		}
	}

	public void ShowFirstBlueprint()
	{
		Vector3 pos = GameManager.Instance.blueprint.duke.transform.position;
		pos.x += 0.25f;
		pos.y -= 0.25f;
		ShowBubble(firstBlueprint + " " + taskChangeText, GameManager.Instance.blueprint.cam, pos);
		PreviewLabs.PlayerPrefs.SetInt("firstBlueprint", 1);
	}

	public void ShowFirstComplete(bool success)
	{
		Vector3 pos = GameManager.Instance.levelCompletedDialog.uiDuke.transform.position;
		pos.y -= 0.3f;
		string text = firstCompleteSucceedText;
		if(!success)
			text = firstCompleteFailedText;
		ShowBubble(text + " " + taskChangeText, GameManager.Instance.UICamera, pos);
		PreviewLabs.PlayerPrefs.SetInt("firstComplete", 1);
	}

	public void HideBubble()
	{
	}
	public void Hide()
	{

		if(toolPrefab.activeSelf)
		{
			iTween.Stop(toolParent.gameObject);
			toolPrefab.SetActive(false);
		}

		if(arrow.activeSelf)
		{
			arrow.SetActive(false);
		}
		bubble.label.text = bubble.ghostLabel.text = string.Empty;
		bubble.gameObject.SetActive(false);
		finger.SetActive(false);
		tutCam.gameObject.SetActive(false);

		if(dukePos != Vector3.zero) {
			GameManager.Instance.uiDuke.transform.position = dukePos;
		}
	}

	void ShowArrow(Vector3 pos)
	{
		// Places the arrow at z -2, shifts it 0.3 right and 0.15 down, then ping-pongs it a
		// further 0.075 left and down every 0.3 s.
		pos.z = -2;
		arrow.SetActive(true);
		arrow.transform.position = pos;
		
		Vector3 enlarged = pos;
		arrow.transform.Translate(arrowMargin , -arrowMargin/2, 0);

		enlarged.x = arrow.transform.position.x - arrowMargin/4;
		enlarged.y = arrow.transform.position.y - arrowMargin/4;
		iTween.MoveTo(arrow, iTween.Hash("name","tooltween","position", enlarged, "time", 0.3f, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
	}

	void ShowFinger(Vector3 pos)
	{
		// Uses the same placement and ping-pong motion as ShowArrow, applied to the finger.
		pos.z = -2;
		finger.SetActive(true);
		finger.transform.position = pos;
		float tim = 0.3f;

		Vector3 enlarged = pos;
		finger.transform.Translate(arrowMargin , -arrowMargin/2, 0);
		
		enlarged.x = finger.transform.position.x - arrowMargin/4;
		enlarged.y = finger.transform.position.y - arrowMargin/4;
		
		iTween.MoveTo(finger, iTween.Hash("name","tooltween","position", enlarged, "time", tim, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine));
	}

	Vector3 GetObjectPos(Camera cam, Vector3 objectPos)
	{
		// Maps a point seen by cam to the same screen spot for tutCam: world to viewport in cam,
		// then back to world in tutCam using the viewport z as depth, with z finally forced to -1.
		Vector3 vec = cam.WorldToViewportPoint(objectPos);
		Vector3 pos = tutCam.ViewportToWorldPoint(vec);
		pos.z = -1;
		return pos;
	}
}
