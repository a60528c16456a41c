using UnityEngine;

public class Detonator : MonoBehaviour {
	public DukeDetonator mainDuke;
	public string animName= "MilkShape3D_SkeletonAction 1";
	float animPos;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
   	void StopAnimation()
    {
       // Stores the current animation time before stopping.
       animPos=animation[animName].time;
       animation.Stop();
    }
   
    public void ContinueAnimation()
    {
		// Plays the sound cue and resumes the named clip from the time StopAnimation stored.
		AudioController.Play("uuwiih");
        animation.Play(animName);
        animation[animName].time = animPos;
    }
}
