// Stand-in for the NGUI containers and controls UIPanel, UIGrid, UIAnchor, UICheckbox, UISlider and UILocalize: they keep their state and UIGrid really lays out its children; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A panel: clipRange is the clip area (x, y = centre, z, w = width and height).
/// </summary>
public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;
}

/// <summary>
/// Lays its children out in cells of cellWidth by cellHeight, in name order, starting at the
/// grid's origin and going right (Horizontal) or down (Vertical); maxPerLine &gt; 0 wraps to a new
/// line. Inactive children are skipped when hideInactive is set. The layout runs at Start, on
/// Reposition, and on the next Update after repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = true;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf)
			{
				continue;
			}
			children.Add(child);
		}
		if (sorted)
		{
			// A stable sort, so equal names keep their child order.
			List<Transform> ordered = new List<Transform>(children);
			children.Sort(delegate(Transform a, Transform b)
			{
				int c = string.CompareOrdinal(a.name, b.name);
				return c != 0 ? c : ordered.IndexOf(a).CompareTo(ordered.IndexOf(b));
			});
		}
		int x = 0;
		int y = 0;
		foreach (Transform child in children)
		{
			float depth = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

/// <summary>
/// Keeps a widget at a screen side in the engine; here it only marks the object as anchored.
/// </summary>
public class UIAnchor : MonoBehaviour
{
}

/// <summary>
/// A checkbox control; the scripts only hold a reference to it.
/// </summary>
public class UICheckbox : MonoBehaviour
{
}

/// <summary>
/// A slider whose value runs from 0 to 1.
/// </summary>
public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = Mathf.Clamp01(value); }
	}
}

/// <summary>
/// Puts the text for key into the UILabel on the same object. There is no language table here,
/// so the text shown is the key itself. Applied at Start and whenever key is set.
/// </summary>
public class UILocalize : MonoBehaviour
{
	[SerializeField] string mKey;

	public string key
	{
		get { return mKey; }
		set
		{
			mKey = value;
			Localize();
		}
	}

	void Start()
	{
		Localize();
	}

	public void Localize()
	{
		if (string.IsNullOrEmpty(mKey))
		{
			return;
		}
		UILabel label = GetComponent<UILabel>();
		if (label != null)
		{
			label.text = mKey;
		}
	}
}
