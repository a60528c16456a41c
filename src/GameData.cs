/*
 * Declares enums for stick material, rotation direction and data write target.
 */
using UnityEngine;

public enum StickMaterial {
	Wood,
	Iron,
	Stone,
	Ice,
	None
}

public enum RotatingDirection {
	Right,
	Left,
	Stopped
}

public enum DataWriteTarget{
	ToFile,
	ToPlayerPrefsAsString
}
