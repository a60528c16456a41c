/*
 * When animTree is set and treeTop is assigned, adds an Animation component to treeTop and queues
 * one clip picked at random from anims.
 */
using UnityEngine;
using System.Collections;

public class TreeAnim : MonoBehaviour {

	public Transform treeTop;
	public AnimationClip[] anims;
	public bool animTree = false;
	// Use this for initialization
	void Start () {
		if(animTree && treeTop!=null)
		{
			Animation anim = treeTop.gameObject.AddComponent<Animation>();
			int index = Random.Range(0, anims.Length);
			string clipName = anims[index].name;
			anim.AddClip(anims[index],clipName);
			anim.Play(clipName, AnimationPlayMode.Queue);
		}
	}

	void Update()
	{

	}
}
