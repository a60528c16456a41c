// The effects of the play scene and the map: EffectManager with the effect spawn pool, its blank
// effect templates and the goal reward icon (a template on the UI), and the audio items that loop
// (the environments' ambiences, the chainsaw's loop).
using UnityEngine;

public static partial class Scenes
{
	static void Effects(Camera uiCam)
	{
		EffectManager em = Add<EffectManager>(Make("EffectManager"));
		em.spawnSystem = Add<CFX_SpawnSystem>(Make("CFX_SpawnSystem"));
		em.stickStickCollide = Effect("StickStickCollide");
		em.splashEffect = Effect("SplashEffect");
		em.bombTimedExplosion = Effect("BombTimedExplosion");
		em.bombRemoteExplosion = Effect("BombRemoteExplosion");
		em.nukeEffect = Effect("NukeEffect");
		em.taskCompletedIconEffect = Effect("TaskCompletedIconEffect");
		em.taskFailedIconEffect = Effect("TaskFailedIconEffect");
		em.fireNodeExplosionGroundEffect = Effect("FireNodeExplosionGroundEffect");
		em.fireNodeExplosionEffect = Effect("FireNodeExplosionEffect");
		em.weakNodeDestructEffect = Effect("WeakNodeDestructEffect");
		em.bombCutStickEffect = Effect("BombCutStickEffect");
		em.laserCutterCutEffect = Effect("LaserCutterCutEffect");
		GameObject icon = Make("TaskRewardIcon", uiCam.transform);
		Add<RewardIcon>(icon).label = Add<UILabel>(Make("Label", icon.transform));
		Engine.MakePrefab(icon);
		em.taskRewardIcon = icon;
		foreach (string id in new[] { "ambienceGreen", "ambienceDesert", "ambienceIce", "chainsawLoop1" })
			AudioController.GetAudioItem(id).Loop = true;
	}

	static GameObject Effect(string name)
	{
		GameObject go = Make(name);
		Engine.MakePrefab(go);
		return go;
	}
}
