/*
 * Drives a helper character that plays random idle clips until Detonate swaps its main skin for a
 * detonator skin and plays the detonator clip; StartJumping swaps the skins back, plays emo_08 and
 * queues idle_02.
 */
using UnityEngine;
using System.Collections;

public class DukeDetonator : HelperGuy {
	public SkinnedMeshRenderer detonatorSkin;
	public SkinnedMeshRenderer mainSkin;
	public GameObject detonator;
	public bool detonated;
	
// Use this for initialization
	void Start () {
		detonatorSkin.enabled = false;
		cheers = new string[] {"jump_02", "jump_03"};
		idles = new string[] { "idle_01", "idle_03", "idle_04"};
	}
	
	// Update is called once per frame
	void Update () {
		// A new idle is picked only after the previous clip ends, and never once detonated is set.
		if (!sprite.animation.isPlaying && !detonated) {
			PlayRandomAnim(idles);
		}
	}
	
	public IEnumerator Detonate() {

		detonatorSkin.enabled = true;
		detonated= true;
		mainSkin.enabled = false;
		detonator.animation.Play("MilkShape3D_SkeletonAction", AnimationPlayMode.Stop);
		// This wait works only when Detonate runs as a coroutine.
		yield return new WaitForSeconds(0.6f);
		detonator.animation.Stop();
	}
	
	public void StartJumping() {
		mainSkin.enabled = true;
		detonatorSkin.enabled = false;
		AudioController.Play("uuwiih");
		sprite.animation.Play("emo_08", AnimationPlayMode.Stop);
		sprite.animation.Play("idle_02", AnimationPlayMode.Queue);
	}
}
