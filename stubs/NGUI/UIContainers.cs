// Stand-in for NGUI (Tasharen): the layout containers — UIWidgetContainer, UIGrid, UITable, UIScrollView, UIWrapContent, UIDragScrollView.
// Reposition places the children (localPosition) in order; nothing scrolls or is dragged.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

static class NGUIChildren
{
	// The children of t in order (only the active ones when activeOnly), by name when byName.
	public static List<Transform> Of(Transform t, bool activeOnly, bool byName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!activeOnly || c.gameObject.activeSelf) list.Add(c);
		}
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}

public class UIGrid : UIWidgetContainer
{
	bool mReposition;

	public bool repositionNow { set { if (value) mReposition = true; } }
	public List<Transform> GetChildList() { return NGUIChildren.Of(transform, true, false); }
	void Start() { Reposition(); }
	void Update() { if (mReposition) Reposition(); }

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(i * 200f, 0f, list[i].localPosition.z); // one row of 200-wide cells
	}
}

public class UITable : UIWidgetContainer
{
	public Vector2 padding = new Vector2(0f, 0f);
	bool mReposition;

	public bool repositionNow { set { if (value) mReposition = true; } }
	List<Transform> GetChildList() { return NGUIChildren.Of(transform, true, false); }
	void Start() { Reposition(); }
	void Update() { if (mReposition) Reposition(); }

	// One row, each cell as wide as the child's widget plus padding.
	public void Reposition()
	{
		mReposition = false;
		float x = 0f;
		foreach (Transform t in GetChildList())
		{
			UIWidget w = t.GetComponent<UIWidget>();
			t.localPosition = new Vector3(x + padding.x, -padding.y, t.localPosition.z);
			x += (w != null ? w.width : 0) + padding.x * 2f;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	// Nothing scrolls in the stand-in, so the view is always at its start.
	public void ResetPosition() { }
}

public class UIWrapContent : MonoBehaviour
{
	// Orders every child by name and lays them in a row, 100 apart.
	public void SortAlphabetically()
	{
		List<Transform> list = NGUIChildren.Of(transform, false, true);
		for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(i * 100f, 0f, 0f);
	}
}

public class UIDragScrollView : MonoBehaviour { }
