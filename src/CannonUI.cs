using UnityEngine;

public class CannonUI : MonoBehaviour
{
	public StateEditCannon s;
	public CountControl cc;

	public CannonUI ()
	{
	}
	
	/// <summary>
	/// Must be called before the control is used; it binds the count control to s.o.
	/// </summary>
	public void Initialize (StateEditCannon s)
	{
		this.s = s;
		cc.Initialize(s.o);
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void DeleteClick ()
	{
		s.Delete();
	}
	
	private void MovePress ()
	{
		s.StartMoving();
	}
}
