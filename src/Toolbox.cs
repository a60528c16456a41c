/*
 * Drives the tool selection panel, which slides between a top anchor and a center anchor while its
 * background fades. On start it hides itself, subscribes to tool-select and insufficient-funds
 * notifications, and builds one item per tool once ToolStatus has loaded enough records. Items are
 * sorted by unlock level. Include presses toggle tools in ToolSlots, and a funds shortfall swaps
 * the panel for the coin store.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Toolbox : MonoBehaviour {
	
	public GameObject root;
	public CoinStore coinStore;
	public GameObject toolitemTemplate;
	public ToolSlots toolslots;
	public Transform centerPos;
	public Transform topPos;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy.
	/// </summary>
	public static Toolbox Instance;
	
	bool boxReady;
	
	void Awake () {
		Instance = this;
	}
	
	void OnDestroy () {
		Instance = null;
	}
	
	void Start () {
		boxReady = false;
		InActivate();
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolSelect");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnInsufficientFunds");
		Initialize();
	}
	
	public float animTime = 1;
	public UIGrid toolitemGrid;
	public Camera cam;
	public GameObject bg;
	public GameObject loadingText;
	
	bool animating;
	GameObject showButton;
	Vector3 startPos;
	public bool generateItems;
	
	public void Show (GameObject go) {
		this.showButton = go;
		go.collider.enabled = false;
		ShowRoutine();
	}
	
	/// <summary>
	/// The animating flag blocks re-entry until the iTween completion callback runs FinalizeShow.
	/// Changing the parent keeps the world position, so the panel starts at topPos as a child of
	/// centerPos and then tweens to centerPos's height.
	/// </summary>
	void ShowRoutine () {
		
		if(animating) return;
		
		animating = true;
		
		if(AdMobManager.Instance != null) AdMobManager.Instance.HideBanner();
		
		// Move it off screen
		transform.parent = topPos;
		transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
		transform.parent = centerPos;
		
		loadingText.SetActive(false);
		
		root.SetActive(true);
		StartCoroutine(MiscUtil.DoFadeIn(bg.GetComponent<UIWidget>(), animTime, 0, 1, null));
		bg.SetActive(true);
		// ignoretimescale keeps the tween running when the time scale is zero.
		iTween.MoveTo(gameObject, iTween.Hash("y", centerPos.position.y,"time", animTime, "ignoretimescale", true, "oncomplete", "FinalizeShow", "oncompletetarget", gameObject ));

	}
	
	
	void FinalizeShow () {
		animating = false;
		root.SetActive(true);
	}

	/// <summary>
	/// Shows the panel at center instantly, with the background forced fully opaque and no
	/// animation.
	/// </summary>
	public void Activate() {
		root.SetActive(true);
		Color c = bg.GetComponent<UIWidget>().color; c.a = 1; bg.GetComponent<UIWidget>().color = c;
		bg.SetActive(true);
		transform.parent = centerPos;
		transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
	}
	
	public void InActivate() {
		root.SetActive(false);
		bg.SetActive(false);
		transform.parent = topPos;
		transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
	}
	
	/// <summary>
	/// Skipped while a show is animating; Hide does not set animating itself. FinalizeHide
	/// re-enables the collider of the button given to Show, so Show must have run first.
	/// </summary>
	public void Hide () {
		if(animating) return;
		transform.parent = topPos;
		StartCoroutine(MiscUtil.DoFadeOut(bg.GetComponent<UIWidget>(), animTime, null));
		iTween.MoveTo(gameObject, iTween.Hash("y", topPos.position.y, "time", animTime, "ignoretimescale", true, "oncomplete", "FinalizeHide", "oncompletetarget", gameObject ));
	}
	
	void FinalizeHide () {
		root.SetActive(false);
		bg.SetActive(false);
		animating = false;
		showButton.collider.enabled = true;
		
		// The ad banner returns only when the game view is the active state.
		if(GameStateHelper.State == GameStateHelper.GameViewActive) {
			if(AdMobManager.Instance != null) AdMobManager.Instance.ShowBanner(GoogleMobileAds.Api.AdPosition.Bottom);
		}
	}
	
	
	public void OnToolSelect (NotificationCenter.Notification n) {
		root.SetActive(false);
	}

	/// <summary>
	/// The item's included state is read back from ToolSlots after the toggle rather than flipped
	/// locally.
	/// </summary>
	public void IncludePressed (ToolboxItem tb) {
		
		toolslots.ToggleSelection(tb.tool.tool);
		tb.SetIncluded(toolslots.IsSelected(tb.tool.tool));
		toolslots.RefreshToolbuttons();
	}
	
	
	bool fillingToolbar;
	
	/// <summary>
	/// The fillingToolbar flag stops a second build from starting while one is still running.
	/// </summary>
	public void Initialize () {
		if(fillingToolbar) return;
		fillingToolbar = true;
		StartCoroutine(CreateToolitems());
		
	}
	
	void OnEnable () {
		
	}
	
	List<GameObject> toolItems;
	
	public List<ToolStatus> ts;
	
	/// <summary>
	/// Destroys any earlier items, then waits until ToolStatus holds at least 16 records. Items are
	/// created in order of availableAfterLevel, skipping Earthquake, None and ElectricCutterTool.
	/// The template is hidden after cloning, and frames are yielded so the grid can lay out before
	/// root is hidden.
	/// </summary>
	IEnumerator CreateToolitems () {
		
		if(toolItems != null) {
			foreach (GameObject go in toolItems) {
				GameObject.Destroy(go);
			}
			toolItems = null;
		}
		
		toolItems = new List<GameObject>();
		
		
		
		yield return null;

		while(ToolStatus.ToolDatas == null || ToolStatus.ToolDatas.Count < 16) {
			yield return new WaitForSeconds(0.01f);
		}
		
		ts = ToolStatus.GetToolStatuses();
		
		ts.Sort(delegate(ToolStatus p1, ToolStatus p2) {
			return p1.availableAfterLevel.CompareTo(p2.availableAfterLevel);
		} );
			
		foreach (ToolStatus t in ts) {
			if(t.tool == ToolName.Earthquake || t.tool == ToolName.None || t.tool == ToolName.ElectricCutterTool) {
				continue;	// Do not add
			}
			CreateToolitem(t);
		}
	
		toolitemTemplate.SetActive(false);
		yield return null;
		
		toolitemGrid.repositionNow = true;
		yield return null;
		
		root.SetActive(false);
		
		fillingToolbar = false;
		
		boxReady = true;
		
		Debug.Log("TOOLBOX PERKELE");
	}
	
	/// <summary>
	/// Linear search that returns null before the build finishes or when no item holds the tool.
	/// </summary>
	public ToolboxItem GetToolboxItem (ToolName t) {
		
		if(toolItems != null) {
			foreach (GameObject go in toolItems) {
				
				if(go == null) continue;
				
				ToolboxItem tb = go.GetComponent<ToolboxItem>();
				if(tb != null && tb.tool != null && tb.tool.tool == t) {
					return tb;
				}
			}
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Clones the template under the grid at unit scale and z = -3, binds the record, and lets
	/// SetStuff fill the item's display.
	/// </summary>
	void CreateToolitem(ToolStatus ts) {
		GameObject go = Instantiate(toolitemTemplate) as GameObject;
		go.SetActive(true);
		go.transform.parent = toolitemGrid.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = new Vector3(0,0, -3);
		
		ToolboxItem tb = go.GetComponent<ToolboxItem>();
		tb.tool = ts;
		tb.SetStuff();
		
		toolItems.Add(go);
	}
	
	
	void OnInsufficientFunds (NotificationCenter.Notification n) {
		ShowCoinStore();
	}
	
	/// <summary>
	/// Does nothing until the store reports ready. Otherwise the toolbox is hidden instantly before
	/// the store animates in.
	/// </summary>
	void ShowCoinStore() {
		if(InAppManager.Instance.IsReady()) {
			InActivate();
			coinStore.AnimateIn();
		}
	}
	
	void Update () {
	}
	
	public void CloseClicked () {
		Debug.Log("CloseClicked");
		Hide();
	}
	
}
