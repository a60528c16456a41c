using UnityEngine;

public class CannonObject : DraggedObject, ICountable {
	public Cannon cannon;
	public int bullets;
	public string type = "NORMAL";
	
	public CannonObject () {
	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public int GetCount ()
	{
		return bullets;
	}
	
	public void Add (int a)
	{
		bullets += a;
	}
	
	public void Dec (int a)
	{
		bullets -= a;
	}
	
	/// <summary>
	/// Bullets should stay within 1 to 50. Add and Dec apply the change as given, so callers keep
	/// the range.
	/// </summary>
	public int GetMinCount ()
	{
		return 1;
	}
	
	public int GetMaxCount ()
	{
		return 50;
	}
}
