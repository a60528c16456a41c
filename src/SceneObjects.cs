using UnityEngine;

/// <summary>
/// Marks an object that holds a level's helper objects as its children; the level dump puts them
/// on the construction layer, except in a holder of the helper guy.
/// </summary>
public class SceneObjects : MonoBehaviour {
}
