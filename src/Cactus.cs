using UnityEngine;

public class Cactus : MonoBehaviour
{
    // Use this for initialization
    public GameObject sprite;
    public AnimationClip anim;

    void Start()
    {
        // Plays the sprite's default animation; the anim field is not used here.
        sprite.animation.Play();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
