using UnityEngine;

/// <summary>
/// A cluster shell: going off, it splits into count pieces (copies of the cluster template, each a
/// shell marked with Cluster) that fly out from where it was, spread evenly from straight left
/// over straight up to straight right at speed, each going off at its first hit. It follows and goes
/// off (explodeNow, Explode) as a triggered shell does.
/// </summary>
public class BulletCluster : BulletTriggered
{
    public GameObject cluster;
    public int count = 3;
    public float speed = 8;

    public override void TriggerBullet()
    {
        isUsed = true;
        gameObject.SetActive(false);
        for (int i = 0; i < count; i++)
        {
            float a = Mathf.PI * (count - 1 - i) / (count - 1);
            GameObject go = Instantiate(cluster, transform.position, Quaternion.identity) as GameObject;
            go.SetActive(true);
            go.GetComponent<CannonBullet>().parentCannon = parentCannon;
            go.rigidbody.AddForce(new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0) * speed, ForceMode.VelocityChange);
        }
        NotificationCenter.DefaultCenter.PostNotification(this, "OnBulletExplode");
    }
}
