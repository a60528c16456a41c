/*
 * Base behaviour for placeable bombs. It tracks planted state and a time value that is restored
 * from its starting copy on disable. It also listens for level-reset and tool-deselected
 * notifications. Subclasses override Detonate, OnPlant and Initialize, and Initialize supplies the
 * GameManager used to find sticks.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	public ToolName 				toolname;
	public bool						moved;
	public int						collisionCount;
	public bool						dummy;
	public float					time;
	public float					startTime;
	public bool						splashBomb;

	protected bool					isPlanted = false;
	
	public bool 					inCannonBullet;
	
	protected GameManager			gameManager;
	
	public ToolDeselector deselector;

	public virtual void Awake() {
		// Keeps the configured time so OnDisable can restore it.
		startTime = time;
	}
	
	// Use this for initialization
	public virtual void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnToolDeselected");
	}

	/// <summary>
	/// Reacts only when the notification's "bomb" entry is this bomb. It clears every stick's
	/// highlight, taking sticks from the GameManager or from a scene search if Initialize was never
	/// called, and stops the fuse sound.
	/// </summary>
	private void OnToolDeselected(NotificationCenter.Notification n)  {
		Bomb bomb = n.data["bomb"] as Bomb;
		if(bomb!=null && bomb==this)
		{
			Stick[] sticks = null;
			if(gameManager==null)
			{
				sticks = FindSceneObjectsOfType(typeof(Stick)) as Stick[];
			} else {
				sticks = gameManager.sticks.ToArray();
			}
				
			if(sticks!=null)	{
				foreach(Stick stick in sticks)	stick.highlight = false;
			}
	
			if(AudioController.IsPlaying("dynamiteFuse")) {
				AudioController.Stop("dynamiteFuse");
			}
		}
	}

	void OnResetLevel () {
		// Deactivating the object triggers OnDisable, which resets planted state, the dummy flag
		// and time.
		gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	public virtual void Detonate() {
	
	}
	
	public virtual void OnPlant() {
		isPlanted = true;
	}
	
	public virtual void OnDisable() {
		isPlanted = false;
		dummy = false;
		time = startTime;
	}
	
	public virtual void Initialize(GameManager gameManager) {
		this.gameManager = gameManager;
	}
}
