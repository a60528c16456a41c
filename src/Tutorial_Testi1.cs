using UnityEngine;

/// <summary>
/// Empty tutorial with no behaviour of its own.
/// </summary>
public class Tutorial_Testi1 : TutorialBase
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
