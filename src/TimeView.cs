/*
 * Shows a time-limit task's remaining time as seconds and hundredths; 12.345 reads "12:34", and an
 * unfinished task past its limit shows a red "00:00".
 */
using UnityEngine;

public class TimeView : MonoBehaviour {

	public UILabel timeLabel;
	public TaskTimeLimit taskTimeLimit;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(taskTimeLimit == null)
		{
			return;
		}
		
		float x = taskTimeLimit.GetTimeLeft();
		
		float seconds = x;
		float miliseconds = (x - (int)x) * 100;
		// Abs keeps the hundredths positive when x is negative.
		miliseconds = System.Math.Abs (miliseconds);
		if(taskTimeLimit.completion < 1)
		{
			if(x < 0)
			{
				timeLabel.color = new Color(1, 0.5f, 0.5f);
				timeLabel.text = "00:00";
			}
			else
			{
				timeLabel.color = new Color(0.5f, 1, 0.5f);
				timeLabel.text = string.Format("{0:00}:{1:00}", (int)seconds, (int)miliseconds);
			}
		}
		else
		{
			timeLabel.color = new Color(0.5f, 1, 0.5f);
			timeLabel.text = string.Format("{0:00}:{1:00}", (int)seconds, (int)miliseconds);
		}

	}
}
