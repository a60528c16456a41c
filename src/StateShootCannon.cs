/*
 * Aims the cannon under the pointer when the state starts and fires it when the mouse button is
 * released.
 */
using UnityEngine;

public class StateShootCannon : StateBase {
	
	private Cannon cannon;
	
	void Start(){	
		cannon = gameManager.CheckCannon(Input.mousePosition);
		if(cannon != null){
			cannon.StartAim();
		}
	}
	
	void Update (){
		// With no cannon under the pointer at Start, Update does nothing.
		if(cannon == null)
			return;
		
		if(Input.GetMouseButtonUp(0))
		{
			cannon.Shoot();
			cannon.isAiming = false;
			// Clearing the reference before EndState stops a second shot on a later frame.
			cannon = null;
			EndState();			
		}
	}
}
