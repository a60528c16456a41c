using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The duke on the map. He stands on currentLevel and runs along the map's white line to a level
/// he is sent to, posting OnDukeRunning with the action "running" as he sets off and "stop" as he
/// arrives.
/// </summary>
public class MapDuke : MonoBehaviour {

	public MapLevel currentLevel;
	/// <summary>
	/// Set to play his animation again from the next frame.
	/// </summary>
	public bool anim;
	/// <summary>
	/// The sound of what he does; EffectManager plays it.
	/// </summary>
	public AudioObject audioObject;
	/// <summary>
	/// World units a second along the line.
	/// </summary>
	public float speed = 20f;

	MapLevel target;
	float distance;

	public bool IsRunning {
		get { return target != null; }
	}

	/// <summary>
	/// Puts him on the level at once.
	/// </summary>
	public void SetLevel (MapLevel level) {
		target = null;
		currentLevel = level;
		distance = level.distance;
		transform.position = level.transform.position;
	}

	public void RunTo (MapLevel level) {
		if(target == null) Post("running");
		target = level;
	}

	void Update () {
		if(anim) {
			anim = false;
			animation.Play();
		}
		if(target == null) return;
		distance = Mathf.MoveTowards(distance, target.distance, speed * Time.deltaTime);
		if(distance == target.distance) {
			SetLevel(target);
			Post("stop");
			return;
		}
		// The line ends at the last level, so its distance is the line's length.
		List<MapLevel> levels = MapManager.Instance.mapLevels;
		transform.position = Vector.GetLinePoint3D01(MapManager.Instance.whiteLine, distance / levels[levels.Count - 1].distance);
	}

	void Post (string action) {
		NotificationCenter.DefaultCenter.PostNotification(this, GameEvents.OnDukeRunning, iTween.Hash("duke", this, "action", action));
	}
}
