// Stand-in for the NGUI widgets UIWidget, UISprite, UISlicedSprite, UITiledSprite and UILabel: they hold what the scripts set (color, pivot, sprite name, fill, text); nothing is drawn.
using UnityEngine;

/// <summary>
/// Base of every NGUI widget: a colour and a pivot on a transform.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>
	/// With no art to measure, pixel-perfect means the widget sits on whole pixels: the local x
	/// and y are rounded; the scale is left as it is.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}
}

/// <summary>
/// A sprite from an atlas, named by spriteName; fillAmount (0..1) is how much of it shows.
/// </summary>
public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISlicedSprite : UISprite
{
}

public class UITiledSprite : UISlicedSprite
{
}

/// <summary>
/// A text widget; text is never null.
/// </summary>
public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
