/*
 * Hides the Next button at start, then reveals it once with a scale-up tween on the first frame
 * the truncated score exceeds the limit.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour
{
	public GameManager gameManager;

    public GameObject btnNext, btnReplay, btnMenu;
 	
	private bool showNext;
	
	void Start ()
	{
		showNext = false;
		
		btnNext.SetActiveRecursively(false);
	}
	
	void Update ()
	{
		// showNext stops the reveal and tween from repeating every frame.
		if(((int)gameManager.score) > gameManager.limit && !showNext)
		{
			showNext = true;

            btnNext.SetActiveRecursively(true);

			iTween.ScaleTo(btnNext.gameObject, new Vector3(1,1,1), 0.75f);
		}
	}
}
