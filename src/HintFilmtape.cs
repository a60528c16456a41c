using UnityEngine;

public class HintFilmtape : MonoBehaviour 
{
	public UITiledSprite sprite;
	Vector3 normalScale;
	
	void Start ()
	{
		// The starting scale is captured once and reapplied on every physics step outside loading.
		normalScale = sprite.transform.localScale;
	}
	
	void FixedUpdate ()
	{
		Vector3 scale = sprite.transform.localScale;
		if(GameStateHelper.State == GameStateHelper.GameViewLoading)
		{
			scale.x += Time.deltaTime*2;
		}
		else
		{
			scale = normalScale;
		}
		sprite.transform.localScale = scale;
	}
}
