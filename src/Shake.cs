using UnityEngine;

/// <summary>
/// Empty behaviour; it adds nothing to the object it sits on.
/// </summary>
public class Shake : MonoBehaviour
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
