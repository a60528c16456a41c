/*
 * Shows an ICountable's count in a label and hides the minus or plus button at the minimum or
 * maximum. Update polls the count every frame, so changes made elsewhere also refresh the display.
 */
using UnityEngine;

public class CountControl : MonoBehaviour {

	public GameObject target;
	
	public ICountable c;
	public UILabel text;
	public GameObject plusBtn,minusBtn;
	
	int lastCount=0;
	
	void Start () {
		c = target.GetComponent(typeof(ICountable)) as ICountable;
		OnCountChange();
	}
	
	public void Initialize (ICountable countable) {
		target = (countable as MonoBehaviour).gameObject;
		c = countable;
		OnCountChange();
	}
	
	void Update () {
		if (c != null)
		if (c.GetCount() != lastCount) {
			OnCountChange();
		}
	}
	
	void OnCountChange()  {
		lastCount = c.GetCount();
		
		// With min 0 and max 5, a count of 0 shows only plus, and a count of 5 shows only minus.
		if (c.GetCount() > c.GetMinCount()) {
			NGUITools.SetActive(minusBtn,true);
		}
		else {
			NGUITools.SetActive(minusBtn,false);
		}
		
		if (c.GetCount() < c.GetMaxCount()) {
			NGUITools.SetActive(plusBtn,true);
		}
		else {
			NGUITools.SetActive(plusBtn,false);
		}
		
		text.text = c.GetCount().ToString();
	}
	
	void PlusClicked() {
		c.Add(1);
		OnCountChange();
	}
	
	void MinusClicked() {
		c.Add(-1);
		OnCountChange();
	}
}
