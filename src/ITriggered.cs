/*
 * Contract for objects that respond to being triggered at a Vector3 touch position.
 */
using UnityEngine;

public interface ITriggered
{
	void Trigger (Vector3 touchPos);
}
