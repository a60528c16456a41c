// Stand-in for the effect spawn pool CFX_SpawnSystem: a real pool of instantiated clones per prefab, handing out an idle (inactive) clone or making a new one.
using System.Collections.Generic;
using UnityEngine;

public class CFX_SpawnSystem : MonoBehaviour
{
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	/// <summary>
	/// The next clone of prefab to use: an inactive clone from its pool if there is one, else a
	/// new clone added to the pool. With activateObject the clone is switched on before it is
	/// returned; otherwise it comes back inactive. Destroyed clones leave the pool.
	/// </summary>
	public static GameObject GetNextObject(GameObject sourceObj, bool activateObject)
	{
		if (sourceObj == null)
		{
			Debug.LogError("CFX_SpawnSystem: no prefab given");
			return null;
		}
		List<GameObject> pool;
		if (!pools.TryGetValue(sourceObj, out pool))
		{
			pool = new List<GameObject>();
			pools[sourceObj] = pool;
		}
		pool.RemoveAll(go => go == null);
		GameObject next = null;
		foreach (GameObject go in pool)
		{
			if (!go.activeSelf)
			{
				next = go;
				break;
			}
		}
		if (next == null)
		{
			next = (GameObject)Instantiate(sourceObj);
			pool.Add(next);
			if (!activateObject)
			{
				next.SetActive(false);
			}
		}
		if (activateObject)
		{
			next.SetActive(true);
		}
		return next;
	}

	public static GameObject GetNextObject(GameObject sourceObj)
	{
		return GetNextObject(sourceObj, true);
	}
}
