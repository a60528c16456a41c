/*
 * Drives a helper character's sprite animations in response to tutorial and level-reset
 * notifications and to game calls for cheers, failures and jumps. Start registers for three
 * notifications, matched to methods by name. Tutorial start peeks the character in and then queues
 * talking, tutorial end plays the peek backwards, and reset rewinds the peek and hides the root.
 * The peaking flag records whether the peek-in has played, so start and end do not repeat it.
 * Random picks come from the configured name arrays, and lastGroup remembers which array was used
 * last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelperGuy : MonoBehaviour {
	
	public GameObject sprite;
	public GameObject mainRoot;
	
	public string nextAnimation = string.Empty;
	
	public bool animationDisabled = false;
	
	public bool peaking;
	
	private bool playSound = false;
	
	public string[] cheers;
	public string[] idles;
	public string[] fails;
	
	string[] lastGroup;
	
	public string[] activeAnims;
	
	
	// Use this for initialization
	void Start () {
		nextAnimation = "idle_03";
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTutorialStart");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnTutorialEnd");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnResetLevel");
	}
	
	void OnResetLevel()
	{
		peaking = false;
		
		sprite.animation.Play("tutorial_peak");
		// Rewinds the peek clip to time 0 and stops it before the root is hidden. The start
		// routine sets the speed back to 1 before replaying.
		sprite.animation["tutorial_peak"].speed = -1;
		sprite.animation["tutorial_peak"].time = 0;
		sprite.animation.Stop();
		
		mainRoot.SetActive(false);
	}
	
	void OnTutorialStart(NotificationCenter.Notification n)
	{
		StartCoroutine(TutorialStartRoutine());
	}
	
	public IEnumerator TutorialStartRoutine()
	{
		
		Debug.Log("HelperGuy tutorial started peaking = "+peaking);
		
		if(!peaking)
		{				
			transform.localPosition = Vector3.zero;
			mainRoot.SetActive(true);
			yield return new WaitForSeconds(0.25f);
			
			
			
			peaking = true;
			sprite.animation["tutorial_peak"].speed = 1;
			sprite.animation["tutorial_peak"].time = 0;
			sprite.animation.Play("tutorial_peak", AnimationPlayMode.Stop);
			yield return new WaitForSeconds(0.5f);
		}
		
		
		sprite.animation.Play("tutorial_talk", AnimationPlayMode.Queue);
	}
	
	public void OnTutorialEnd(NotificationCenter.Notification n)
	{
		
		if(peaking)
		{				
			sprite.animation["tutorial_peak"].speed = -1;
			// Starting at the clip's end with speed -1 plays the peek in reverse, which retracts
			// the character.
			sprite.animation["tutorial_peak"].time = sprite.animation["tutorial_peak"].length;
			
			sprite.animation.Play("tutorial_peak", AnimationPlayMode.Stop);
			peaking = false;
		}
	}
	
	public void Cheer()
	{
		if(playSound)
			AudioController.Play("dukeHappy");
		
		PlayRandomAnim(cheers, true);
	}
	
	public void Failed()
	{
		if(playSound)
			AudioController.Play("dukeGrumpy");

		
		PlayRandomAnim(fails, true);
	}
	
	void OnBombExplode()
	{
	}
	
	
	void StopIfIdle()
	{
		
		// Compares array references, not contents, so this is true only when the last pick was
		// given the idles array itself.
		if(lastGroup == idles)
		{
			sprite.animation.Stop();
		}
	}
	
	public void PlayRandomAnim(string[] anims)
	{
		
		PlayRandomAnim(anims, true);
	}
	
	public void PlayRandomAnim(string[] anims, bool stop)
	{
		lastGroup = anims;

		// Random.value can be 1.0, which gives index == Length, so the index is clamped. For
		// example, Length 3 yields 0 to 3, and 3 becomes 2. An empty array makes the index -1, and
		// the lookup throws.
		int index = (int)(anims.Length * Random.value);	
		if(index >= anims.Length)
			index = anims.Length - 1;
		string anim = anims[index];
				
		if(stop)
		{	
			sprite.animation.Play(anim, AnimationPlayMode.Stop);
		}
		else
		{
			sprite.animation.Play(anim, AnimationPlayMode.Queue);	
		}
	}
	
	void OnBulletExplode()
	{
	}
	
	void OnPerfectScore()
	{
	}
	
	public void Jump()
	{
		StopIfIdle();
		
		PlayRandomAnim(cheers, false);
	}
	
	public void Cheer(int score)
	{
		sprite.animation.Stop();
		
		if(score >= 100)
		{
			StopIfIdle();
			
			// After the Stop above, these four cheers queue and play one after another.
			PlayRandomAnim(cheers, false);
			PlayRandomAnim(cheers, false);
			PlayRandomAnim(cheers, false);
			PlayRandomAnim(cheers, false);
			// The score picks the emotion: 100 or more gives emo_03, for example 85 gives emo_09,
			// and anything below 70 gives emo_08.
			nextAnimation = "emo_03";
		}
		else if(score >= 70)
			nextAnimation = "emo_09";
		else
			nextAnimation = "emo_08";
	}
	
	void OnTaskIconDetached(NotificationCenter.Notification n)
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


}
