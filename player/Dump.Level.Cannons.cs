// The player's `dump` of the cannons, anvils and ball breakers: each cannon (placed or dragged,
// aiming, its power, force and the first and last trajectory dots), the shells in flight or gone
// off, the cannon trigger buttons, anvils, ball breakers, and where the goal objects are.
using System.Linq;
using System.Text;
using UnityEngine;

public static partial class Dump
{
	static void Cannons(StringBuilder sb, GameManager gm)
	{
		foreach (Cannon c in All<Cannon>())
		{
			CannonAim a = c.cannonAim;
			sb.AppendLine("  cannon " + c.toolname + " at " + V(c.transform.position) + (c.gameObject == gm.selectedCannon ? " placed" : " dragged") + (c.isAiming ? ", aiming" : "")
				+ ", power " + a.power + ", force " + V(a.force) + (a.dots.Count > 0 && a.dots[0].activeSelf ? ", dots " + V(a.dots[0].transform.position) + " .. " + V(a.dots.Last().transform.position) : ""));
		}
		foreach (CannonBullet b in All<CannonBullet>(true).Where(b => b.parentCannon != null))
			sb.AppendLine("  shell " + b.GetType().Name + (b.GetComponent<Cluster>() != null ? " (cluster piece)" : "") + " of " + b.parentCannon.toolname + " " + b.name + " at " + V(b.transform.position)
				+ ", velocity " + V(b.rigidbody.velocity) + (b.gameObject.activeSelf ? "" : " (gone)") + (b.GetComponent<BombRemote>() != null ? ", cutting" : ""));
		foreach (ButtonTriggerCannon t in All<ButtonTriggerCannon>())
			sb.AppendLine("  trigger " + t.toolname + ": button " + (t.btn.activeSelf ? "shown" : "hidden"));
		foreach (Anvil a in All<Anvil>())
			sb.AppendLine("  anvil " + a.name + " at " + V(a.transform.position) + (a.dummy ? " dummy" : " dropped"));
		foreach (Ballbreaker b in All<Ballbreaker>())
			sb.AppendLine("  ball breaker " + b.transform.parent.name + " at " + V(b.transform.parent.position) + ", ball at " + V(b.transform.position) + (b.isDummy ? " dummy" : ", velocity " + V(b.rigidbody.velocity)));
		if (gm.ragdoll != null) sb.AppendLine("  ragdoll body at " + V(gm.ragdoll.mainBody.transform.position) + (gm.ragdoll.mainBody.isKinematic ? ", frozen" : "") + ", goal at " + V(gm.ragdoll.taskObjectGoal.transform.position));
		if (gm.basketball != null) sb.AppendLine("  basketball at " + V(gm.basketball.ball.transform.position) + ", goal at " + V(gm.basketball.taskObjectGoal.transform.position));
	}
}
