// The play scene's cannons, anvil and ball breaker: a cannon template for each cannon tool (the
// ToolInfo's itemPrefab: a body to drag, its aim in the middle with the trajectory dots, and the
// shell it fires: a blast, a cutter's cut line or a cluster of small blasts), the anvil and the
// ball breaker templates, the states GameManager copies for them, the water of the ice scenery,
// and the ragdoll and basketball goal templates, each goal with its TaskCompletedEffect.
using UnityEngine;

public static partial class Scenes
{
	static void Cannons(GameManager gm, ToolSelection selection)
	{
		BulletTriggered tnt = Shell<BulletTriggered>("ShellTnt");
		tnt.radius = 5;
		tnt.force = 800;
		BulletTriggered piece = Shell<BulletTriggered>("ShellClusterPiece");
		piece.radius = 2;
		piece.force = 400;
		Add<Cluster>(piece.gameObject);
		BulletCluster cluster = Shell<BulletCluster>("ShellCluster");
		cluster.cluster = piece.gameObject;
		BulletFloor cutter = Shell<BulletFloor>("ShellCutter");
		foreach (CannonBullet shell in new CannonBullet[] { tnt, piece, cluster, cutter })
			Engine.MakePrefab(shell.gameObject);
		Cannon(selection, ToolName.CannonTnt, "NORMAL", tnt);
		Cannon(selection, ToolName.CannonTntTriggered, "NORMAL", tnt);
		Cannon(selection, ToolName.CannonCluster, "CLUSTER", cluster);
		Cannon(selection, ToolName.CannonClusterTriggered, "CLUSTER", cluster);
		Cannon(selection, ToolName.CannonCutter, "FLOOR", cutter);
		Cannon(selection, ToolName.CannonCutterTriggered, "FLOOR", cutter);

		// The anvil: a 2 x 1.5 block with its underside; it gets its body when dropped.
		GameObject anvil = Make("Anvil");
		anvil.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 1);
		Add<Anvil>(anvil).cutter = Make("Cutter", anvil.transform);
		Make("Sprite", anvil.transform);
		selection.GetToolInfo(ToolName.Anvil).itemPrefab = anvil;

		// The ball breaker: a helicopter with a ball of radius 1 hung 4 under it on a hinge.
		GameObject breaker = Make("Ballbreaker");
		Make("Helicopter", breaker.transform);
		GameObject ball = Make("Ball", breaker.transform);
		ball.transform.localPosition = new Vector3(0, -4, 0);
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>().radius = 1;
		HingeJoint hinge = ball.AddComponent<HingeJoint>();
		hinge.anchor = new Vector3(0, 4, 0);
		hinge.axis = new Vector3(0, 0, 1);
		Add<Ballbreaker>(ball);
		selection.GetToolInfo(ToolName.Ballbreaker).itemPrefab = breaker;
		foreach (GameObject t in new[] { anvil, breaker }) Engine.MakePrefab(t);

		gm.stateInsertCannon = State<StateInsertCannon>();
		gm.stateMoveCannon = State<StateMoveCannon>();
		gm.stateShootCannon = State<StateShootCannon>();
		gm.stateInsertAnvil = State<StateInsertAnvil>();
		gm.stateInsertBallbreaker = State<StateInsertBallbreaker>();

		// A pond left of the ground of the ice scenery, 10 wide and 2 deep.
		GameObject water = Make("Water", gm.GetComponent<BuildManager>()._envIce.transform);
		water.transform.localPosition = new Vector3(-15, -2, 0);
		BoxCollider wb = water.AddComponent<BoxCollider>();
		wb.size = new Vector3(10, 2, 4);
		wb.isTrigger = true;
		Add<Water>(water);
	}

	/// <summary>A shell template: a ball of radius 0.5 with a body and a sprite.</summary>
	static T Shell<T>(string name) where T : CannonBullet
	{
		GameObject go = Make(name);
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>().radius = 0.5f;
		T b = Add<T>(go);
		b.sprite = Make("Sprite", go.transform);
		return b;
	}

	/// <summary>A cannon template of toolname, set as its ToolInfo's item: a 3 x 3 body, and in its middle the 1 x 1 aim with ten dots.</summary>
	static void Cannon(ToolSelection selection, ToolName toolname, string type, CannonBullet shell)
	{
		GameObject go = Make("Cannon" + toolname);
		go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
		Cannon c = Add<Cannon>(go);
		c.toolname = toolname;
		c.CannonType = type;
		c.bullet = shell.gameObject;
		Make("Sprite", go.transform);
		GameObject aim = Make("Aim", go.transform);
		aim.AddComponent<BoxCollider>();
		c.cannonAim = Add<CannonAim>(aim);
		c.cannonAim.cannon = c;
		for (int i = 0; i < 10; i++) c.cannonAim.dots.Add(Inactive(Make("Dot", aim.transform)));
		selection.GetToolInfo(toolname).itemPrefab = go;
		Engine.MakePrefab(go);
	}

	/// <summary>
	/// The ragdoll goal's object: the doll, whose main body (Armature, the body the goal waits for)
	/// carries the head and limbs, each a body part a blast throws toward the goal; 10 to its right
	/// the goal trigger, and in the goal's middle the bullseye.
	/// </summary>
	static GameObject RagdollTemplate()
	{
		GameObject rag = Make("RagDoll");
		Ragdoll ragdoll = Add<Ragdoll>(rag);
		ragdoll.doll = Make("Doll", rag.transform);
		GameObject body = Make("Armature", ragdoll.doll.transform);
		body.AddComponent<BoxCollider>().size = new Vector3(1, 1.5f, 1);
		ragdoll.mainBody = body.AddComponent<Rigidbody>();
		ragdoll.bodyMaterial = new Material { name = "ragdollBody" };
		GameObject bullseye = Make("Bullseye", rag.transform);
		GameObject goal = Make("Goal", rag.transform);
		goal.transform.localPosition = bullseye.transform.localPosition = new Vector3(10, 0, 0);
		goal.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
		goal.collider.isTrigger = true;
		TaskObjectGoal task = ragdoll.taskObjectGoal = Add<TaskObjectGoal>(goal);
		task.objects.Add(body);
		task.objectTaskPrefabName = "RagDoll";
		task.centerOfGoal = goal.transform;
		CompletedEffect(task);
		bullseye.AddComponent<BoxCollider>().isTrigger = true;
		BullseyeTrigger bt = Add<BullseyeTrigger>(bullseye);
		bt.task = task;
		bt.objectsToHit = new[] { body };
		foreach (GameObject part in new[] { body, Make("Head", body.transform), Make("ArmL", body.transform), Make("ArmR", body.transform), Make("LegL", body.transform), Make("LegR", body.transform) })
		{
			if (part != body)
			{
				part.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
				part.AddComponent<Rigidbody>();
			}
			RagdollBody rb = Add<RagdollBody>(part);
			rb.mainDoll = ragdoll;
			rb.target = goal.transform;
		}
		Vector3[] at = { new Vector3(0, 1.1f, 0), new Vector3(-0.7f, 0.3f, 0), new Vector3(0.7f, 0.3f, 0), new Vector3(-0.3f, -1.1f, 0), new Vector3(0.3f, -1.1f, 0) };
		for (int i = 0; i < at.Length; i++) body.transform.GetChild(i).localPosition = at[i];
		Engine.MakePrefab(rag);
		return rag;
	}

	/// <summary>The goal's TaskCompletedEffect, its root shown when that goal completes.</summary>
	static void CompletedEffect(TaskBase task)
	{
		TaskCompletedEffect effect = Add<TaskCompletedEffect>(Make("CompletedEffect", task.transform));
		effect.root = Make("Root", effect.transform);
		effect.task = task;
	}

	/// <summary>The basketball goal's object: the ball, and 10 to its right and 4 up the hoop: the goal trigger with the back wall behind it and the rim.</summary>
	static GameObject BasketballTemplate()
	{
		GameObject go = Make("Basketball");
		Basketball b = Add<Basketball>(go);
		b.ball = Make("Ball", go.transform);
		b.ball.AddComponent<SphereCollider>().radius = 0.5f;
		b.ball.AddComponent<Rigidbody>();
		GameObject hoop = Make("Hoop", go.transform);
		hoop.transform.localPosition = new Vector3(10, 4, 0);
		GameObject goal = Make("Goal", hoop.transform);
		goal.AddComponent<BoxCollider>().isTrigger = true;
		b.taskObjectGoal = Add<TaskObjectGoal>(goal);
		b.taskObjectGoal.objects.Add(b.ball);
		b.taskObjectGoal.objectTaskPrefabName = "Basketball";
		b.taskObjectGoal.centerOfGoal = goal.transform;
		CompletedEffect(b.taskObjectGoal);
		GameObject wall = Make("BackWall", hoop.transform), rim = Make("Rim", hoop.transform);
		wall.transform.localPosition = new Vector3(1, 1, 0);
		wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 1);
		rim.transform.localPosition = new Vector3(0, 0.5f, 0);
		rim.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.1f, 1);
		BasketballBall bb = Add<BasketballBall>(b.ball);
		bb.basketballParent = b;
		bb.target = goal.transform;
		Engine.MakePrefab(go);
		return go;
	}
}
