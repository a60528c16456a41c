using UnityEngine;

/// <summary>
/// The scenery of one environment (green, desert or ice): where its ground lies and the textures
/// the walls take in it.
/// </summary>
public class LevelEnviroment : MonoBehaviour {
	public Transform ground;
	public Texture textureTop;
	public Texture textureFill;
	public Texture textureSide;
}
