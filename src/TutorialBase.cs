using UnityEngine;

/// <summary>
/// A tutorial whose children are its phases, in order: SetPhase(n) shows child n and hides the
/// others, so -1 hides them all. duke is the helper who talks the tutorial through, speechBubble
/// what he says and roundGradient the highlight over what a phase points at.
/// </summary>
public class TutorialBase : MonoBehaviour {

	public SpeechBubble speechBubble;
	public HelperGuy duke;
	public PointingArrow3 roundGradient;
	public bool isRestockTutorialShowing;

	public void SetPhase(int phase) {
		int i = 0;
		foreach(Transform child in transform) {
			bool show = i == phase;
			if(child.gameObject.activeSelf != show) {
				child.gameObject.SetActive(show);
			}
			i++;
		}
	}
}
