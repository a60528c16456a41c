using UnityEngine;

/// <summary>
/// A cluster shell: going off, it splits into count pieces (copies of the cluster template, each a
/// shell marked with Cluster) that fly out from where it was, spread evenly from straight left
/// over straight up to straight right at speed, each going off at its first hit.
/// </summary>
public class BulletCluster : CannonBullet
{
    public bool isUsed;
    public GameObject cluster;
    public int count = 3;
    public float speed = 8;

    void Start()
    {
        SetBulletFollow();
        isUsed = false;
    }

    void Update()
    {
        if (explodeNow)
        {
            explodeNow = false;
            TriggerBullet();
        }
    }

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
