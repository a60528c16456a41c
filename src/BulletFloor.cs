/*
 * A floor cannon bullet: when its explodeNow flag is set or TriggerBullet is called, it builds a
 * BombRemote on its own object, configures it from the parent cannon, detonates it and hides its
 * sprite.
 */
using UnityEngine;

public class BulletFloor : CannonBullet
{
    public bool isUsed;
    public float reach = 15f;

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
            // The flag is cleared before triggering, so each time it is set the bullet fires once.
            explodeNow = false;
            TriggerBullet();
        }
    }

    public override void TriggerBullet()
    {
        Explode();
    }

    public void Explode()
    {
        isUsed = true;

        // The bomb takes its reach from this bullet and its tool name from the parent cannon.
        BombRemote bomb = gameObject.AddComponent(typeof(BombRemote)) as BombRemote;
        bomb.Initialize(parentCannon.gameManager);
        bomb.inCannonBullet = true;
        bomb.reach = reach;
        bomb.toolname = parentCannon.toolname;
        bomb.Detonate();

        sprite.SetActiveRecursively(false);
    }
}
