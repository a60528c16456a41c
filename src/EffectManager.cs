/*
 * Turns gameplay notifications into sounds and pooled particle effects, and runs global-volume
 * fades between game music and level ambience. Awake publishes the live instance through the
 * static Instance and OnDestroy clears it. Start subscribes each handler below under a string
 * equal to its method name. Each handler reads what it needs from the notification's data table or
 * sender, plays a named audio item and, for visuals, places an object taken from the spawn system.
 * The fade coroutines only raise a flag; Update then steps the global volume each frame until the
 * flag clears, which is what lets the waiting coroutines resume.
 */
using UnityEngine;
using System.Collections;

public class EffectManager : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null whenever no instance is alive and
	/// callers must check it first.
	/// </summary>
	public static EffectManager Instance;
	
	public GameObject stickStickCollide;
	public GameObject splashEffect;
	public GameObject taskRewardIcon;
	
	public AudioClip[] metalNodeCollisions;
	public AudioClip[] woodCollisions;
	public AudioClip[] stoneCollisions;
	
	public CFX_SpawnSystem spawnSystem;
	public GameObject bombTimedExplosion;
	public GameObject bombRemoteExplosion;
	
	public GameObject taskCompletedIconEffect;
	public GameObject taskFailedIconEffect;
	public GameObject fireNodeExplosionGroundEffect;
	public GameObject fireNodeExplosionEffect;
	public GameObject weakNodeDestructEffect;
	public GameObject bombCutStickEffect;
	public GameObject laserCutterCutEffect;
	public float effectsVolume = 0.5f;//effects volume default 
	
	AudioCategory musicCtg;
	
	bool timeStepping;
	public GameObject nukeEffect;
	
	AudioObject ambience;
	AudioObject music;
	/// <summary>
	/// Set by FadeInAmbient and FadeInMusic, and cleared by FadeSoundIn once the global volume
	/// reaches 1.
	/// </summary>
	bool fadeSoundIn;
	/// <summary>
	/// Set by FadeOutAmbient and FadeOutMusic, which keep waiting until FadeSoundOut clears it at
	/// volume 0.
	/// </summary>
	bool fadeSoundOut;
	float timestepAdd = 0.0001f;
	float timeStep = 1f;
	/// <summary>
	/// Holds the ambience item chosen by FadeInAmbient; it stays empty when the environment has no
	/// ambience mapped.
	/// </summary>
	string ambientEnvironment = string.Empty;
	/// <summary>
	/// Volume change per second during fades; at 1.5 a full fade between 0 and 1 takes about 0.67
	/// seconds.
	/// </summary>
	float soundFadeSpeed = 1.5f;
	
	void Awake() {
		Instance = this;
	}

	void OnDestroy () {
		Instance = null;
	}

	void Start () {
	
		NotificationCenter.DefaultCenter.AddObserver (this, "OnStickCollision");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnHitWater");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnFireNodeExplode");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnWeakNodeDestroyed");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBombExplode");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBombCutStick");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCutterStart");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCutterCutStick");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCutterEnd");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnStickJointBreak");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCannonShot");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBulletExplode");
		
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBallBreakerInTheAir");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBallBreakerHitStick");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBasketballCollision");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBombPlanted");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnTntBombSelected");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnAchievementCompleted");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnTaskCompletionChange");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnTaskIconDetached");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnTaskFailed");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnLevelCompleted");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnBillsPurchased");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnRestockReady");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnUpgradeReady");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnCoinsGained");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnToolPickedUp");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnDukeRunning");
		NotificationCenter.DefaultCenter.AddObserver (this, "OnLaserCutterUsed");
		NotificationCenter.DefaultCenter.AddObserver (this, "LevelCompletedFanfare");
		
	}
	
	/// <summary>
	/// Resets global volume to full, starts the game music, then applies the saved music setting,
	/// which defaults to on (1) when no preference is stored.
	/// </summary>
	public void StartMusicFirstTime () {
		
		AudioController.SetGlobalVolume(1f);
		
		int music1 = PlayerPrefs.GetInt ("music", 1);
		
		AudioController.PlayMusic("gameMusic");
		EnableMusic(music1);
		
	}
	
	/// <summary>
	/// Music is switched by category volume rather than by stopping playback, so muted music keeps
	/// running and comes back at once; any value other than 1 mutes it, and exceptions from the
	/// category lookup are swallowed.
	/// </summary>
	public void EnableMusic(int v) {
		
		Debug.Log ("EnableMusic " + v);
		try	{
			musicCtg = AudioController.GetCategory("Music");
			if (v == 1)	{
				musicCtg.Volume = 1;
			}	else	{
				musicCtg.Volume = 0;

			}

		}
		catch (System.Exception)	{
		}

	}

    void OnBallBreakerHitStick(NotificationCenter.Notification n)	{
        
		AudioController.Play("wreckingBallSound");
		
	}
	
	void OnTntBombSelected(NotificationCenter.Notification n)	{
		
		// The bomb is treated as a BombTimed and keeps the returned fuse sound handle.
		Bomb bomb = n.data["bomb"] as Bomb;
		(bomb as BombTimed).fuseAudio = AudioController.Play("dynamiteFuse");

	}
	
	void OnBombPlanted(NotificationCenter.Notification n) {
		
		// Nothing plays while the UI sound volume is zero.
		if	(NGUITools.soundVolume == 0)	{
			return;	
		}
		
		Bomb bomb = n.data["bomb"] as Bomb;
		
		// The tool's enum name, lowercased, picks the sound: names containing remote get the
		// detonator, and names containing timed get a fuse sound unless the tool is Tnt or
		// TimedCutterTnt.
		string bn = bomb.toolname.ToString().ToLower();
		
		if	(bn.Contains("remote"))	{
			AudioController.Play("detonatorSound");
		}
		else
		
		if	(bn.Contains("timed") && bomb.toolname != ToolName.Tnt && bomb.toolname != ToolName.TimedCutterTnt)	{
			(bomb as BombTimed).fuseAudio = AudioController.Play("dynamiteFuse");
		}
		
	}
	
	void OnBasketballCollision(NotificationCenter.Notification n)	{
		
		string collision = n.data["collision"] as string ;
		BasketballBall ball = n.data["ball"] as BasketballBall ;

		// Each surface name maps to its own clip; a name matching none of the four plays nothing.
		if	(collision == "Ground")	{
			AudioController.Play("basketballGround");
		}
		if	(collision == "BackWall")	{
			AudioController.Play("basketballBoard");
		}	
		
		if	(collision == "Net")	{
			AudioController.Play("basketballNet");
		}
		
		if	(collision == "Rim")	{
			AudioController.Play("basketballRim");
		}
		
	}
	
	void OnBallBreakerInTheAir(NotificationCenter.Notification n) {
		Ballbreaker breaker = n.data["ballbreaker"] as Ballbreaker ;
		breaker.helicopterSound = AudioController.Play("helicopterSound");
		
	}
	
	void OnTaskIconDetached(NotificationCenter.Notification n) {
		
		// Spawns a copy of the reward icon template under the template's parent, at the task
		// button's animated object, labelled with the reward; pre-completed tasks spawn nothing
		// and play no sound.
		if (taskRewardIcon != null) {
			TaskButton tb = n.sender as TaskButton ;
			int reward = tb.task.reward ;
			
			if	(tb.task.isPreCompleted == false)	{
				GameObject go = Instantiate(taskRewardIcon) as GameObject ;	
				go.transform.parent = taskRewardIcon.transform.parent ;
				go.transform.localScale = Vector3.one ;
				go.transform.position = tb.objectToAnimate.transform.position ;
				RewardIcon ri = go.GetComponent<RewardIcon>();
				// Format #,##0 groups thousands, so a reward of 12500 shows as 12,500 with the
				// current culture's separator.
				ri.label.text = reward.ToString("#,##0");
	
				AudioController.Play("starSound");	
			}
		}
		
	}
	
	void OnToolPickedUp(NotificationCenter.Notification n) {
		
		AudioController.Play ("starSound");	
	}
	
	void OnTaskCompletionChange(NotificationCenter.Notification n) {
		
	}
	
	void OnRestockReady(NotificationCenter.Notification n) {
		
		bool hurry = (bool)n.data["hurry"];
		Debug.Log("OnRestockReady hurry: " + hurry);
		 
		string audioItem = "restockReady";
		// A hurried restock plays restockReady, a normal one restockReady2.
		if	(hurry == false)	{
			audioItem = "restockReady2";
		}
		
		AudioController.Play(audioItem);	
		
	}
	
	void OnUpgradeReady(NotificationCenter.Notification n) {
		
		AudioController.Play("upgradeReady");	
		
	}
	
	void OnCoinsGained(NotificationCenter.Notification n) {
		
	}
	
	void OnTaskFailed(NotificationCenter.Notification n) {
		
	}
	
	void OnLevelCompleted(NotificationCenter.Notification n) {
		
	}
	
	void LevelCompletedFanfare (NotificationCenter.Notification n)	{
		
		if (PreviewLabs.PlayerPrefs.GetInt("music") == 0)	{
			return ;	
		}
		
	}
	void OnAchievementCompleted(NotificationCenter.Notification n) {
		
		AudioController.Play("cashSound2");
		
	}
	
	/// <summary>
	/// Picks a cash sound by comparing the purchased pack with the in-app manager's three keyed
	/// packs, giving cashSound1, cashSound2 or cashSound3. A null pack gets cashSound1, and a pack
	/// matching none of them plays nothing.
	/// </summary>
	void OnBillsPurchased(NotificationCenter.Notification n) {
		
		CoinPack cp = n.data["pack"] as CoinPack;
		string audioItem = string.Empty;
		
		if	(InAppManager.Instance != null && InAppManager.Instance.coinPacks != null && InAppManager.Instance.coinPacks.Count > 0)	{
			
			if	(cp == InAppManager.Instance.coinPacks["com.melterio.duke.bills1"])	{
				audioItem = "cashSound1";
			}
			
			if	(cp == InAppManager.Instance.coinPacks["com.melterio.duke.bills2"])	{
				audioItem = "cashSound2";
			}
			
			if	(cp == InAppManager.Instance.coinPacks["com.melterio.duke.bills3"])	{
				audioItem = "cashSound3";
			}
		}
		
		if	(cp == null)	{
			audioItem = "cashSound1";
		}	

		if	(!string.IsNullOrEmpty(audioItem))	{
			AudioController.Play (audioItem);	
		}
		
	}
	
	void OnCannonShot(NotificationCenter.Notification n) {

		if	(NGUITools.soundVolume == 0)	{
			return;	
		}
			
		Cannon cn = n.data["cannon"] as Cannon;
		
		string bn = cn.toolname.ToString().ToLower();
		// Remote or triggered cannons play the detonator in addition to the shot sound.
		if	(bn.Contains("remote") || bn.Contains("triggered"))	{
			AudioController.Play("detonatorSound");
		}
		
		AudioController.Play("cannonShoot");
		
	}
	
	void OnStickJointBreak(NotificationCenter.Notification n) {

		Stick s = n.data["stick"] as Stick;
		// The effect object comes from the spawn system's pool and is moved onto the stick.
		GameObject jointBreakEffect = CFX_SpawnSystem.GetNextObject(weakNodeDestructEffect, true);
		jointBreakEffect.transform.position = s.transform.position;
		
	}
	
	
	void OnBombCutStick(NotificationCenter.Notification n) {
		
		GameObject s1 = (GameObject)n.data["s1"];
		GameObject s2 = (GameObject)n.data["s2"];
		
	}
	
	/// <summary>
	/// Plays the start clip at volume 0.2 and chains the loop to follow it; the loop handle is kept
	/// on the cutter so OnCutterCutStick and OnCutterEnd can pause or stop it. If the start clip
	/// does not play, no loop is set up.
	/// </summary>
	void OnCutterStart(NotificationCenter.Notification n) {
		
		Cutter cutter = n.data["cutter"] as Cutter ;
		
		float vol = 0.2f ;
		
		AudioObject obj = AudioController.Play("chainsawStart");
		if	(obj == null)	{
			return ;	
		}
		obj.volume = vol ;
		
		cutter.chainsawLoop = AudioController.PlayAfter("chainsawLoop1", obj, 0d, vol, 0f);
	}
	
	/// <summary>
	/// Hides the cut stick and shrinks both halves to zero over 0.5 s after a 4 s delay. Only the
	/// first tween has a completion callback, and it passes both halves to DestroyHalfs, so the two
	/// are destroyed together.
	/// </summary>
	void OnCutterCutStick(NotificationCenter.Notification n) {
		
		Stick s = (Stick)n.data["stick"];
		s.gameObject.SetActiveRecursively(false);
		
		GameObject s1 = (GameObject)n.data["s1"];
		GameObject s2 = (GameObject)n.data["s2"];
		
		iTween.ScaleTo(s1, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 4f, 
			"oncomplete", "DestroyHalfs", "oncompletetarget", this.gameObject, "oncompleteparams",
			new GameObject[2] {s1, s2}));
		
		iTween.ScaleTo(s2, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 4f));
		
		Cutter c = n.data["cutter"] as Cutter ;
		
		Vector3 pos = (Vector3)n.data["pos"];
		
		// For chainsaw cutters only (no LaserCutter component) that have a loop running: pauses
		// the loop, replays the start clip and restarts the loop delayed by that clip's length.
		if	(c != null)	{
			if	(c.gameObject.GetComponent<LaserCutter>() == null)	{
				if	(c.chainsawLoop != null)	{
					c.chainsawLoop.Pause();
					
					AudioObject obj = AudioController.Play("chainsawStart");
					if	(obj != null)	{
						obj.volume = 0.2f ;
						
						c.chainsawLoop.Play(obj.clipLength);
					}
				}
			}
		}
	}
	
	void OnLaserCutterUsed(NotificationCenter.Notification n) {

		Cutter c = n.data["cutter"] as Cutter ;
		
		if	(c.gameObject.GetComponent<LaserCutter>() != null)	{
			AudioController.Play("laserCutter");
		}
		
	}
	
	
	/// <summary>
	/// Stops the loop if one was started, then plays the end clip at volume 0.2.
	/// </summary>
	void OnCutterEnd(NotificationCenter.Notification n) {
		
		Cutter cutter = n.data["cutter"] as Cutter ;
		
		if	(cutter.chainsawLoop != null)	{
			cutter.chainsawLoop.Stop();
		}
		
		AudioObject obj = AudioController.Play("chainsawEnd");
		if	(obj != null)	{
			obj.volume = 0.2f ;
		}
		
	}
	
	/// <summary>
	/// Completion target of the first tween in OnCutterCutStick; it expects an array holding
	/// exactly the two halves.
	/// </summary>
	void DestroyHalfs(GameObject[] halfs) {
		
		Destroy(halfs[0]);
		Destroy(halfs[1]);
		
	}
	
	void OnWeakNodeDestroyed(NotificationCenter.Notification n) {
		
		Node node = n.data["node"] as Node ;
		Vector3 pos = node.transform.position ;
		// Effects are placed at z = -1, the same depth used for the other spawned effects.
		pos.z = -1 ;
		
		GameObject go = CFX_SpawnSystem.GetNextObject(weakNodeDestructEffect, true);
		go.transform.position = pos;
		
	}
	
	void OnBulletExplode(NotificationCenter.Notification n) {

		CannonBullet bullet = n.sender as CannonBullet ;
		
		GameObject explosion = null ;
		
		Debug.Log("Bomb " + bullet);
		
		string audioItem = string.Empty ;
		
		// Triggered and cluster bullets use the timed explosion with explosion2, and floor bullets
		// use the remote explosion with explosion3; any other bullet type plays and spawns
		// nothing.
		if	(bullet is BulletTriggered || bullet is BulletCluster)	{
			explosion = bombTimedExplosion ;
			audioItem = "explosion2" ;
		}
		else
		if	(bullet is BulletFloor)	{
			explosion = bombRemoteExplosion ;
			audioItem = "explosion3" ;
		}
		
		if	(!string.IsNullOrEmpty(audioItem))	{
			AudioController.Play(audioItem);
		}
		
		if	(explosion != null)	{
			Vector3 pos = bullet.transform.position ;
			pos.z = -1 ;
			GameObject go = CFX_SpawnSystem.GetNextObject(explosion, true);
			go.transform.position = pos;
		}
	}
	
	void OnBombExplode(NotificationCenter.Notification n) {

		Bomb bomb = n.data["bomb"] as Bomb ;
		
		GameObject explosion = null ;
		
		string bn = bomb.toolname.ToString().ToLower();
		
		string audioItem = string.Empty ;
		
		// The first matching rule on the lowercased tool name wins: remote without cutter, then
		// timed without cutter, then any cutter, then Nuke, then the default. A name containing
		// both timed and cutter fails the first two tests and lands in the cutter case with
		// explosion3.
		if	(bn.Contains("remote") && !bn.Contains("cutter"))	{
			explosion = bombRemoteExplosion ;
			audioItem = "explosion1" ;
		}
		else
		if	(bn.Contains("timed") && !bn.Contains("cutter"))	{
			explosion = bombTimedExplosion ;
			audioItem = "explosion2" ;
		}
		else
		if	(bn.Contains("cutter"))	{
			explosion = bombRemoteExplosion ;
			audioItem = "explosion3" ;
		}
		else
		if	(bomb is Nuke)	{
			explosion = nukeEffect ;	
			audioItem = "explosion3" ;
		}
		else	{
			explosion = bombTimedExplosion ;
			audioItem = "explosion1" ;
		}
		
		if	(!string.IsNullOrEmpty(audioItem))	{
			AudioController.Play(audioItem);
		}
		
		// Splash bombs still play their sound but spawn no explosion object.
		if	(explosion != null && bomb.splashBomb == false)	{
			Vector3 pos = bomb.transform.position ;
			pos.z = -1 ;
			GameObject go = CFX_SpawnSystem.GetNextObject(explosion, true);
			go.SetActiveRecursively(true);
			go.transform.position = pos;
		}
		
	}
	
	void OnFireNodeExplode(NotificationCenter.Notification n) {
		
		Collision coll = n.data["collision"] as Collision ;
		// Uses the first contact point, raised by 0.5; the ground effect spawns only when the hit
		// collider is tagged ground, while the explosion sound plays on any hit.
		Vector3 pos = coll.contacts[0].point;
		pos.z = -1 ;
		pos.y += 0.5f ;
		
		if	(coll.collider.CompareTag("ground"))	{
			GameObject go = CFX_SpawnSystem.GetNextObject(fireNodeExplosionGroundEffect, true);
			go.transform.position = pos;
		}
		
		AudioController.Play("explosion2");
		
	}
	
	void OnStickCollision(NotificationCenter.Notification n) {
		
		string audioItem = string.Empty;	
		
		Collision coll = n.data["collision"] as Collision ;
		Stick stick = n.data["stick"] as Stick ;
		
		float mag = coll.impactForceSum.magnitude;
		
		// An impact whose summed force magnitude exceeds 15 spawns an effect at the first contact
		// point.
		if	(mag > 15)	{
			
			Vector3 pos = coll.contacts[0].point;
			
			GameObject go = CFX_SpawnSystem.GetNextObject(weakNodeDestructEffect, true);
			go.transform.position = pos;
			
		}
		
		// Sounds are limited to one per 0.1 s through lastSoundAt, even though every strong impact
		// still spawns its effect.
		if	(mag > 15 && Time.time - lastSoundAt > 0.1f)	{
			
			lastSoundAt = Time.time ;
			
			if (stick.stickMaterial == StickMaterial.Wood) {
				audioItem = "woodCollision";
			} else if (stick.stickMaterial == StickMaterial.Iron) {
				audioItem = "metalCollision";
			} else if (stick.stickMaterial == StickMaterial.Stone) {
				audioItem = "stoneCollision";
			} else if (stick.stickMaterial == StickMaterial.Ice) {
				audioItem = "stoneCollision";
			}

			audioItem = "woodImpact";
			if	(!string.IsNullOrEmpty(audioItem))	{
				AudioController.Play(audioItem);
			}
		
		}
		
	}
	/// <summary>
	/// Time of the last stick-collision sound; it starts at 0.
	/// </summary>
	float lastSoundAt ;
	void OnHitWater(NotificationCenter.Notification n) {
		
		Collider coll = n.data["collider"] as Collider ;
		Vector3 pos = coll.transform.position ;
		
		// The splash is placed at the collider's transform position, not at a contact point.
		GameObject go = CFX_SpawnSystem.GetNextObject(splashEffect, true);
		go.transform.position = pos;
		
	}
	
	
	/// <summary>
	/// Stops every playing audio object except the Music category and objects whose names contain
	/// ambient or ambience, so music and level ambience keep playing.
	/// </summary>
	public void KillAudio()	{
	
		AudioObject[] aos = AudioController.GetPlayingAudioObjects(true);
		
		foreach(AudioObject ao in aos)	{
			if	(ao.category.Name == "Music")	{
				continue;
			}	else if	(ao.name.ToLower().Contains("ambient"))	{
				continue ;
			}	else if	(ao.name.ToLower().Contains("ambience"))	{
				continue ;
			}
				
			ao.Stop(1);
		}
	}

	/// <summary>
	/// Maps the environment to an ambience item, drops global volume to 0, plays the item and sets
	/// fadeSoundIn so Update raises the volume back to 1. An unmapped environment leaves volume and
	/// playback as they are, and the coroutine yields once without waiting for the fade.
	/// </summary>
	public IEnumerator FadeInAmbient(LevelEnvironment env) {
		
		string audioItem = string.Empty;
		
		if (env == LevelEnvironment.Green) {
			audioItem = "ambienceGreen" ;
		} else if (env == LevelEnvironment.Desert) {
			audioItem = "ambienceDesert" ;
		} else if (env == LevelEnvironment.Ice) {
			audioItem = "ambienceIce" ;
		}
		
		ambientEnvironment = audioItem ;
		Debug.Log("ChangeToAmbient " + audioItem) ;
		
		if	(!string.IsNullOrEmpty(audioItem))	{
			AudioController.SetGlobalVolume(0);
			
			AudioController.Play(audioItem);
			fadeSoundIn = true ;
		}

		yield return null;
	}


	/// <summary>
	/// Raises fadeSoundOut and polls every 0.01 s until FadeSoundOut clears it at volume 0, then
	/// stops all audio and restores the global volume to 1 so later sounds are audible.
	/// </summary>
	public IEnumerator FadeOutAmbient () {
		
		fadeSoundOut = true ;
		
		while (fadeSoundOut) {
			
			yield return new WaitForSeconds(0.01f);
			
		}
		
		AudioController.StopAll();
		AudioController.SetGlobalVolume(1);
		
	}
	
	/// <summary>
	/// Waits exactly as FadeOutAmbient does, but stops only the music and leaves the global volume
	/// at its faded value until a later fade-in or volume call raises it.
	/// </summary>
	public IEnumerator FadeOutMusic () {
		
		fadeSoundOut = true ;
		
		while (fadeSoundOut) {
			
			yield return new WaitForSeconds(0.01f);
			
		}
		
		AudioController.StopMusic();
		
	}
	
	public IEnumerator FadeInMusic () {
		
		// Makes the first sub-item of the game music start at a random position, then restarts the
		// music from silence and lets Update fade it in.
		AudioController.GetAudioItem("gameMusic").subItems[0].RandomStartPosition = true ;
		
		AudioController.SetGlobalVolume(0);
		
		AudioController.PlayMusic("gameMusic");
		fadeSoundIn = true ;

		yield return null;

	}
	
	/// <summary>
	/// Waits for the music fade-out to finish before starting ambience; the ambience coroutine
	/// itself is started without waiting.
	/// </summary>
	public IEnumerator GameStartRoutine (LevelEnvironment env)	{
	
		yield return StartCoroutine (FadeOutMusic ());
	
		StartCoroutine (FadeInAmbient(env));

	}
	
	/// <summary>
	/// Waits for the ambience fade-out and full stop before the music fade-in begins.
	/// </summary>
	public IEnumerator GameStopRoutine ()	{
	
		yield return StartCoroutine (FadeOutAmbient ());

		StartCoroutine (FadeInMusic());
	}

	/// <summary>
	/// At 60 fps deltaTime is about 0.0167, so each frame adds about 0.025 and the volume reaches 1
	/// after roughly 40 frames; the last step can pass 1 before it is set.
	/// </summary>
	void FadeSoundIn () {
		
		float v = AudioController.GetGlobalVolume();
		
		v += Time.deltaTime * soundFadeSpeed ;
		
		if (v >= 1) {
			fadeSoundIn = false ;
		}
			
		AudioController.SetGlobalVolume(v);
		
	}
	
	/// <summary>
	/// Mirrors FadeSoundIn; the last step can go below 0 before the flag clears.
	/// </summary>
	void FadeSoundOut () {
		
		float v = AudioController.GetGlobalVolume();

		v -= Time.deltaTime * soundFadeSpeed ;
		
		if (v <= 0) {
			fadeSoundOut = false ;
		}
		
		AudioController.SetGlobalVolume(v);
		
	}

	void Update () {
		
		// Fade-in takes priority: while fadeSoundIn is set, a requested fade-out does not advance,
		// so the fade-out coroutines keep waiting until the fade-in has reached 1.
		if	(fadeSoundIn)	{
			FadeSoundIn();
		}	else if	(fadeSoundOut)	{
			FadeSoundOut();
		}
		
	}
	
	void OnDukeRunning(NotificationCenter.Notification n) {
		
		MapDuke d = n.data["duke"] as MapDuke ;
		string action = n.data["action"].ToString();
		
		Debug.Log("Duke running action: " + action);
		
		// Any running Duke sound is stopped and cleared first, so each MapDuke has at most one;
		// actions other than running and jump simply silence it.
		if	(d != null)	{
			
			if	(d.audioObject != null)	{
				d.audioObject.Stop();
				d.audioObject = null ;
			}
			
			if	(action == "running")	{
				d.audioObject = AudioController.Play("dukeRun");
			}
			if	(action == "jump")	{
				d.audioObject = AudioController.Play("dukeJump");
			}
		}
		
	}
}
