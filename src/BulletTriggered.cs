/*
 * A cannon bullet that explodes when the player triggers it or when explodeNow is set. It hides
 * itself, frees every Stick in range from its hinge joints, pushes each rigidbody in range
 * outward, and then posts OnBulletExplode.
 */
using UnityEngine;

public class BulletTriggered : CannonBullet, ITriggered
{
    public bool isUsed;
    public float radius;
    public float force;

    // Use this for initialization
    void Start()
    {
        SetBulletFollow();
        isUsed = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (explodeNow)
        {
            explodeNow = false;
            TriggerBullet();
        }
    }

    /// <summary>
    /// Trigger is empty, so any caller that uses ITriggered on this bullet has no effect.
    /// </summary>
    public void Trigger(Vector3 pos)
    {
    }

    public override void TriggerBullet()
    {
        isUsed = true;
        gameObject.SetActiveRecursively(false);

        // The same collider array is used for both passes below.
        Collider[] stuff = FireNode.ObjectsInRange(transform.position, radius);
        foreach (Collider c in stuff)
        {
            Stick s = c.gameObject.GetComponent(typeof(Stick)) as Stick;
            if (s != null)
            {
                // The stick is marked invalid and its hinge joints are destroyed so it can come
                // loose.
                s.isInvalid = true;
                Component[] hJoints = c.gameObject.GetComponents(typeof(HingeJoint));
                for (int i = 0; i < hJoints.Length; i++)
                {
                    Destroy(hJoints[i]);
                }
            }
        }
        // Force is applied only after every joint is gone, so freed sticks fly apart instead of
        // staying held.
        foreach (Collider c in stuff)
        {
            if (c.rigidbody != null)
            {
                // The configured force is scaled by the global forceFactor, and the blast is
                // centred on the bullet.
                c.rigidbody.AddExplosionForce(force * XmlValues.Instance.forceFactor, transform.position, radius);
            }
        }

        NotificationCenter.DefaultCenter.PostNotification(this, "OnBulletExplode");
    }

    public void Explode()
    {
        TriggerBullet();
    }
}
