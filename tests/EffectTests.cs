/*
 * Plays shipped scenes or posts game notifications, then checks the sounds in
 * AudioController.PlayLog, the positions of pooled effect clones, and volumes over time. Start
 * resets audio state left by earlier tests and gives each run an empty persistent folder with
 * optional prefs. It also clears the play log after the scene's first second, so only the test's
 * own sounds are compared. Tool buttons are pressed by screen point and objects are placed by
 * world point.
 */
using static Player;

/// <summary>Sounds, pooled effects and the collisions behind them, as the player's scripts run them, and the fade and sound-choice rules.</summary>
[Collection("Engine")]
public class EffectTests
{
	static void Start(string scene, string level = null, string prefs = null)
	{
		Application.dataPath = Assets;
		Application.persistentDataPath = NewFolder("effect-tests");
		Directory.CreateDirectory(Application.persistentDataPath);
		// The prefs file is written before the scene starts, so the scene already reads it on
		// load.
		if (prefs != null) File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), prefs);
		// Global, music and UI volumes are set back to 1, since fades and tests below lower them.
		AudioController.StopAll();
		AudioController.SetGlobalVolume(1);
		AudioController.GetCategory("Music").Volume = 1;
		NGUITools.soundVolume = 1;
		Scenes.Level = level;
		Player.Start(scene);
		Run("seconds 1");
		AudioController.PlayLog.Clear();
	}

	static string Log() { return string.Join(" ", AudioController.PlayLog); }

	/// <summary>
	/// Lists where the clones of the named prefab stand, as Vector3 text.
	/// </summary>
	static string Effects(string name) { return string.Join(" ", Engine.SceneObjects.Where(g => g.name == name + "(Clone)").Select(g => g.transform.position)); }

	/// <summary>
	/// Unlocks the remote TNT tool, then twice presses its button at screen (620, 84) and drags to
	/// world (-14, 20) and (-4, 20), planting two bombs.
	/// </summary>
	static readonly string[] PlantTwoRemotes = { "set TS_RemoteTnt isLocked false", "mouse 620 84", "down", "world -14 20", "frames 3", "up", "mouse 620 84", "down", "world -4 20", "frames 3", "up" };

	[Fact]
	public void BombsGoingOffPlayTheirSoundAndOnlyNonSplashOnesGetThePooledEffect()
	{
		Start("level_scene_final", "level_01");
		Run(PlantTwoRemotes);
		// The second bomb, at (-4, 20), is made a splash bomb. Both bombs sound, but only the
		// first gets the pooled explosion effect.
		Run("set BombRemoteTnt(Clone)#2 splashBomb true", "click Detonate Detonate", "frames 40");
		Assert.Equal("detonatorSound detonatorSound explosion1 explosion1", Log());
		Assert.Equal("(-14.0, 20.0, -1.0)", Effects("BombRemoteExplosion"));
	}

	[Fact]
	public void TriggeredCannonShotPlaysDetonatorAndShotAndItsShellExplodes()
	{
		Start("level_scene_final", "level_04");
		Run("set TS_CannonTntTriggered isLocked false", "mouse 458 84", "down", "world -8 0", "frames 3", "up", "world -8 4", "down", "frames 1", "world -10 2", "frames 3", "up");
		Run("move ShellTnt(Clone) -20 1 0", "collide ShellTnt(Clone) wallBlock_1");
		(UnityEngine.Object.FindObjectOfType(typeof(ButtonTriggerCannon)) as ButtonTriggerCannon).Detonate();
		Run("frames 1");
		// One frame after the trigger, the log holds the detonator, the shot and the shell's
		// explosion, in that order.
		Assert.Equal("detonatorSound cannonShoot explosion2", Log());
		Assert.Equal("(-20.0, 1.0, -1.0)", Effects("BombTimedExplosion"));
	}

	[Fact]
	public void ChainsawPlaysStartLoopAndEndAndTheLaserItsOwnSound()
	{
		Start("level_scene_final", "level_03");
		Run("set TS_CutterTool isLocked false", "set TS_LaserCutter isLocked false");
		Run("mouse 566 84", "down", "up", "world -5 3", "down", "frames 2", "world 10 3", "frames 2", "up", "frames 2");
		// Only the first two sounds and the last are checked; the chainsaw's loop sounds in
		// between are not.
		Assert.Equal("chainsawStart chainsawLoop1", string.Join(" ", AudioController.PlayLog.Take(2)));
		Assert.Equal("chainsawEnd", AudioController.PlayLog.Last());
		// The log is cleared so the laser's single sound is checked alone.
		AudioController.PlayLog.Clear();
		Run("mouse 458 84", "down", "up", "world -1 1", "down", "up", "world 3 3", "down", "frames 3", "world 7 5", "frames 3", "up", "frames 2");
		Assert.Equal("laserCutter", Log());
	}

	[Fact]
	public void RestockAndUpgradeFinishingAndAnAchievementPlayTheirSounds()
	{
		Start("level_scene_final", "level_01");
		Run("click OpenToolbox OnClick", "frames 60", "click RestockBtn#1 OnClick", "click OK OnClick");
		// Setting restockingReady to now lets the restock finish within the next frames.
		GameManager.Instance.toolButtons[0].toolInfo.toolStatus.restockingReady = DateTime.Now;
		Run("frames 2", "click UpgradeBtn#1 OnClick", "click UpgradeBtn#1 OnClick", "click OK OnClick", "click UpgradeBtn#1 OnClick", "click OK OnClick");
		GameManager.Instance.taskManager.tasks[0].NotifyTaskCompletionChange();
		GameManager.Instance.taskManager.tasks[1].NotifyTaskCompletionChange();
		Assert.Equal("restockReady2 upgradeReady", string.Join(" ", AudioController.PlayLog.Take(2)));
		Assert.Contains("cashSound2", AudioController.PlayLog);
	}

	[Fact]
	public void EnteringALevelFadesToItsAmbienceLeavingBackToTheMusicThatThePrefsMute()
	{
		// Music set to 0 in the prefs keeps gameMusic playing, with its category at volume 0.
		Start("mainmenu", prefs: "{\"music\":\"0\"}");
		Assert.True(AudioController.IsPlaying("gameMusic"));
		Assert.Equal(0, AudioController.GetCategory("Music").Volume);
		Run("world -24 -6", "down", "up", "seconds 3", "click PlayButton OnClick", "frames 20");
		Assert.True(AudioController.GetGlobalVolume() < 1);
		Run("seconds 2");
		// Once the fade ends, the level's ambience is the only sound. Going back to the menu plays
		// the music alone at full volume.
		Assert.Equal(new[] { "ambienceGreen" }, AudioController.GetPlayingAudioObjects().Select(a => a.audioID));
		Run("click GameManager BackToMenu", "seconds 2");
		Assert.Equal(new[] { "gameMusic" }, AudioController.GetPlayingAudioObjects().Select(a => a.audioID));
		Assert.True(AudioController.GetGlobalVolume() >= 1);
	}

	[Fact]
	public void FireNodeGoesOffOnceWeakNodeFreesItsSticksAndHardStickHitsShowTheImpact()
	{
		Start("level_scene_final", "level_02");
		GameManager gm = GameManager.Instance;
		Run("collide _FireNode(Clone) wallBlock_1", "collide _FireNode(Clone) wallBlock_1");
		Assert.Equal("explosion2", Log());
		WeakNode weak = gm.nodes.OfType<WeakNode>().Single();
		Run("collide _WeakNode(Clone) wallBlock_1");
		Assert.All(weak.connectedSticks, s => Assert.True(s.isInvalid && s.GetComponents<HingeJoint>().Length == 0));
		Assert.False(weak.gameObject.activeSelf);
		Assert.Equal("(8.0, 6.0, -1.0)", Effects("WeakNodeDestructEffect"));
		string stick = gm.sticks[0].name;
		Run("collide " + stick + " wallBlock_3 15", "collide " + stick + " wallBlock_3 16");
		Assert.Equal("(8.0, 6.0, -1.0) (2.0, -0.5, 0.0)", Effects("WeakNodeDestructEffect"));
		Assert.Equal("explosion2 woodImpact", Log());
	}

	[Fact]
	public void FadeInGoesFirstMusicFadeOutLeavesSilenceAmbienceFadeOutRestoresTheVolume()
	{
		Start("level_scene_final", "level_01");
		EffectManager em = EffectManager.Instance;
		// Music fades in while the ambience fades out. After 30 frames the volume is near full and
		// music plays; 50 frames later nothing plays and the volume is exactly 1.
		em.StartCoroutine(em.FadeInMusic());
		em.StartCoroutine(em.FadeOutAmbient());
		Run("frames 30");
		Assert.InRange(AudioController.GetGlobalVolume(), 0.8f, 1f);
		Assert.True(AudioController.IsPlaying("gameMusic"));
		Run("frames 50");
		Assert.Empty(AudioController.GetPlayingAudioObjects());
		Assert.Equal(1, AudioController.GetGlobalVolume());
		AudioController.PlayMusic("gameMusic");
		// Fading music out stops it and leaves the global volume at or below 0, unlike the
		// ambience fade.
		em.StartCoroutine(em.FadeOutMusic());
		Run("frames 40");
		Assert.False(AudioController.IsPlaying("gameMusic"));
		Assert.True(AudioController.GetGlobalVolume() <= 0);
	}

	[Fact]
	public void SoundsAreChosenByToolNameAndAMutedUiSilencesPlantingAndShooting()
	{
		Start("level_scene_final", "level_01");
		foreach (ToolName tn in new[] { ToolName.Tnt, ToolName.RemoteTnt, ToolName.TimedTnt, ToolName.CutterTnt, ToolName.RemoteCutterTnt, ToolName.TimedCutterTnt, ToolName.Nuke })
		{
			GameObject go = new GameObject(tn.ToString());
			// Every kind but Nuke uses the BombTimed component, yet the sounds differ by tool, so
			// the choice follows toolname and not the component type.
			Bomb b = tn == ToolName.Nuke ? go.AddComponent<Nuke>() : go.AddComponent<BombTimed>();
			b.toolname = tn;
			NotificationCenter.DefaultCenter.PostNotification(b, GameEvents.OnBombPlanted, iTween.Hash("bomb", b));
			NotificationCenter.DefaultCenter.PostNotification(b, GameEvents.OnBombExplode, iTween.Hash("bomb", b));
		}
		// Seven bombs give ten sounds. The two remote kinds add detonatorSound, and TimedTnt adds
		// dynamiteFuse and explodes with explosion2. Tnt and RemoteTnt use explosion1; the three
		// cutter kinds and Nuke use explosion3.
		Assert.Equal("explosion1 detonatorSound explosion1 dynamiteFuse explosion2 explosion3 detonatorSound explosion3 explosion3 explosion3", Log());
		// The three pools hold seven clones between them, 2 + 4 + 1, as many as the bombs posted.
		Assert.Equal(new[] { 2, 4, 1 }, new[] { "BombTimedExplosion", "BombRemoteExplosion", "NukeEffect" }.Select(n => Engine.SceneObjects.Count(g => g.name == n + "(Clone)")));

		Cannon[] cannons = { new GameObject("c1").AddComponent<Cannon>(), new GameObject("c2").AddComponent<Cannon>() };
		cannons[0].toolname = ToolName.CannonTnt;
		cannons[1].toolname = ToolName.CannonClusterTriggered;
		Action shoot = () => { foreach (Cannon c in cannons) NotificationCenter.DefaultCenter.PostNotification(c, GameEvents.OnCannonShot, iTween.Hash("cannon", c)); };
		AudioController.PlayLog.Clear();
		// With the UI sound volume at 0, planting and the cannon shots make no sound, though both
		// bombs are still planted.
		NGUITools.soundVolume = 0;
		Run(PlantTwoRemotes);
		shoot();
		NGUITools.soundVolume = 1;
		Assert.Equal(2, Engine.SceneObjects.Count(g => g.name == "BombRemoteTnt(Clone)"));
		Assert.Empty(AudioController.PlayLog);
	}
}
