using UnityEngine;
using System;



/// <summary>
/// Our main class to be used to create new sticks in our game.
/// </summary>
/// <description>
/// Instead of having a manager for each node and stick design for each material that we have, this script is where
/// we can build sticks and nodes based on the material selected.
/// </description>
public class BuildManager : MonoBehaviour {	
	
	public GameObject EnvironmentGreenSrc;
	public GameObject EnvironmentDesertSrc;
	public GameObject EnvironmentIceSrc;
	
	public GameObject _envGreen;
	public GameObject _envDesert;
	public GameObject _envIce;
	
	public GameObject EnvironmentGreen 
	{
		get { return _envGreen; }
	}
	
	public GameObject EnvironmentDesert
	{
		get { return _envDesert; }
	}
	
	public GameObject EnvironmentIce
	{
		get { return _envIce; }
	}
	
	public GameObject ragdoll;
	public GameObject basketball;
	
	private StickMaterial _selectedMaterial;
	/// <summary>
	/// Setting the material also swaps activeConstruct, which decides which prefabs the Source
	/// properties return. A material outside the four cases keeps the previous construct.
	/// </summary>
	public StickMaterial selectedMaterial
	{
		set
		{
			_selectedMaterial = value;
			if (_selectedMaterial == StickMaterial.Wood) this.activeConstruct = woodConstruct;
			if (_selectedMaterial == StickMaterial.Iron) this.activeConstruct = ironConstruct;
			if (_selectedMaterial == StickMaterial.Stone) this.activeConstruct = stoneConstruct;
			if (_selectedMaterial == StickMaterial.Ice) this.activeConstruct = iceConstruct;
		}
		get { return _selectedMaterial; }
	}
	
	public GameObject woodConstruct;
	public GameObject ironConstruct;
	public GameObject stoneConstruct;
	public GameObject iceConstruct;
	public GameObject activeConstruct;
	
	// This is our singleton instance
	public static BuildManager Instance;
	
	/// <summary>
	/// Instance is the last BuildManager to Awake and is cleared when it is destroyed.
	/// </summary>
	void Awake() {
		Instance = this;
	}
	void OnDestroy() {
		Instance = null;
	}
	
	void Start () {
	
	}
	
	/// <summary>
	/// Builds a new stick from 2 vector3 positions and a stick material.
	/// </summary>
	public GameObject BuildStickSprite(StickInfo stickInfo, Vector3 fromPos, Vector3 toPos)
	{
		// set the material
		selectedMaterial = stickInfo.stickMaterial;
		
		// Distance and angle use only x and y; the Vector2 conversion drops z.
		float distance = Vector2.Distance(fromPos, toPos);
		Vector2 angle = toPos - fromPos;
		// The stick is scaled along its local y axis, so 90 degrees is added to the Atan2 angle
		// measured from x. Pointing right gives 90, pointing up gives 180.
		float rotation = 90f + (float)System.Math.Atan2(angle.y, angle.x) * 180f / Mathf.PI;
		
		// center point
		Vector2 center = fromPos + (toPos - fromPos) / 2f;
		
		// This runs after the material is set, because StickSource reads activeConstruct. The
		// stick sits at the midpoint and is stretched on y by distance / 6, so a 12 unit gap gives
		// a y scale of 2.
		GameObject stickObj = Instantiate(StickSource, new Vector3(center.x, center.y, 0f), Quaternion.identity) as GameObject;
		Stick stick = stickObj.GetComponent(typeof(Stick)) as Stick;
		// Each stick gets a fresh GUID, while nodes take their ID from NodeInfo.
		stick._ID = System.Guid.NewGuid().ToString();
		
		// scale up the stick
		stickObj.transform.localScale = new Vector3(1f, distance / 6f, 1f);
		// then rotate
		stickObj.transform.eulerAngles = new Vector3(0f, 0f, rotation);
		
		return stickObj;
	}
	
	public GameObject GetChildByName(string name)
	{
		// Checks only direct children of the active construct. Returns null when none matches, so
		// a Source property is null if the construct lacks that child.
		foreach(Transform child in activeConstruct.transform)
		{
			if (child.name == name)
			{
				return child.gameObject;
			}
		}
		return null;
	}
	
	public GameObject StickSource {
		get { return GetChildByName("_Stick"); }
	}
	public GameObject NodeSource {
		get { return GetChildByName("_Node"); }
	}
	public GameObject NodeFireSource {
		get { return GetChildByName("_FireNode"); }
	}
	public GameObject NodeWeakSource {
		get { return GetChildByName("_WeakNode"); }
	}
	public GameObject NodeStrongSource {
		get { return GetChildByName("_StrongNode"); }
	}
	
	/// <summary>
	/// Builds a new node from a position and a stick material
	/// </summary>
	public Node BuildNode(NodeInfo nodeInfo)
	{
		// set the material
		selectedMaterial = nodeInfo.stickMaterial;
		
		// Unknown or missing type strings fall back to the normal node prefab.
		NodeType type = NodeType.Normal;
		GameObject obj = NodeSource;
		if (nodeInfo.type == "fire") { obj = NodeFireSource; type = NodeType.Fire; }
		if (nodeInfo.type == "weak") { obj = NodeWeakSource; type = NodeType.Weak; }
		if (nodeInfo.type == "strong") { obj = NodeStrongSource; type = NodeType.Strong; }

		
		nodeInfo.nodeObj = Instantiate(obj, new Vector3(nodeInfo.pos.x, nodeInfo.pos.y, 0f), Quaternion.identity) as GameObject;
		Node node = nodeInfo.nodeObj.GetComponent(typeof(Node)) as Node;
		// "static" uses the normal prefab but freezes position and x/y rotation, leaving only
		// rotation about z.
		if (nodeInfo.type == "static") {
			nodeInfo.nodeObj.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			node.type = NodeType.Static;
			type = NodeType.Static;
		}
		node.type = type;
		node._ID = nodeInfo.id.ToString();
		// NodeInfo holds the spawned object and the node holds the NodeInfo, so each can reach the
		// other.
		node.info = nodeInfo;
		
		return node;
	}
	
	void Update () {
	
	}
}
