using UnityEngine;

/// <summary>
/// On the camera that renders the blueprint's plan: once grab is set, the image the camera has
/// rendered into its target texture is read into image, at the end of that frame, and shown on
/// target. The image stays when the drawn lines are gone.
/// </summary>
public class RenderCamera : MonoBehaviour {

	public bool grab;
	public Texture2D image;
	public Renderer target;

	void LateUpdate () {
		if(!grab) return;
		grab = false;
		RenderTexture rt = camera.targetTexture;
		RenderTexture.active = rt;
		image = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
		image.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
		image.Apply();
		RenderTexture.active = null;
		target.material.mainTexture = image;
	}
}
