// Stand-in for NGUI (Tasharen): the layout containers — UIWidgetContainer, UIGrid, UITable, UIScrollView, UIWrapContent, UIDragScrollView.
// Reposition places the children (localPosition) in order; nothing scrolls or is dragged.
using System;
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
	public enum Sorting { None, Alphabetic }
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	bool mReposition;

	public bool repositionNow { set { if (value) mReposition = true; } }
	public List<Transform> GetChildList() { return NGUIChildren.Of(transform, hideInactive, sorting == Sorting.Alphabetic); }
	void Start() { Reposition(); }
	void Update() { if (mReposition) Reposition(); }

	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i, b = maxPerLine > 0 ? i / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? a : b, y = arrangement == Arrangement.Horizontal ? b : a;
			list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, list[i].localPosition.z);
		}
	}
}

public class UITable : UIWidgetContainer
{
	public int columns = 0;
	public Vector2 padding = new Vector2(0f, 0f);

	public enum Sorting { None, Alphabetic }
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	bool mReposition;

	public bool repositionNow { set { if (value) mReposition = true; } }
	public List<Transform> GetChildList() { return NGUIChildren.Of(transform, hideInactive, sorting == Sorting.Alphabetic); }
	void Start() { Reposition(); }
	void Update() { if (mReposition) Reposition(); }

	// Rows of `columns` cells (one row when 0), each cell as big as the child's widget plus padding.
	public void Reposition()
	{
		mReposition = false;
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		foreach (Transform t in GetChildList())
		{
			UIWidget w = t.GetComponent<UIWidget>();
			float cw = (w != null ? w.width : 0) + padding.x * 2f, ch = (w != null ? w.height : 0) + padding.y * 2f;
			t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
			x += cw;
			rowHeight = Math.Max(rowHeight, ch);
			if (columns > 0 && ++col >= columns) { col = 0; x = 0f; y -= rowHeight; rowHeight = 0f; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }
	public Movement movement = Movement.Horizontal;
	// Nothing scrolls in the stand-in, so the view is always at its start.
	public void ResetPosition() { }
}

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	// Orders every child by name and lays them along the axis of the scroll view above (horizontal when none).
	public void SortAlphabetically()
	{
		List<Transform> list = NGUIChildren.Of(transform, false, true);
		UIScrollView view = transform.parent != null ? transform.parent.GetComponent<UIScrollView>() : null;
		bool vertical = view != null && view.movement == UIScrollView.Movement.Vertical;
		for (int i = 0; i < list.Count; i++)
			list[i].localPosition = vertical ? new Vector3(0f, -i * itemSize, 0f) : new Vector3(i * itemSize, 0f, 0f);
	}
}

public class UIDragScrollView : MonoBehaviour { }
