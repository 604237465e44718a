using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of items in a panel that clips them to its background. The items stand one under the other,
/// one item height apart, under one parent; scrolling moves that parent.
/// </summary>
public class UIItemsRootControl : CachedComponentBase
{
	public UIWidget background;
	public UIPanel panel;
	public Transform boundary1;
	public Transform boundary2;
	public UIScrollBar scrollBar;
	public List<UIStateButton> items = new List<UIStateButton>();

	/// <summary>
	/// The index of the item at the top of the list, with the share of it scrolled past.
	/// </summary>
	public float FocusedFloatIndex { get; private set; }

	private float ItemHeight
	{
		get { return items[0].background.CachedTransform.localScale.y; }
	}

	/// <summary>
	/// Scrolls the list so that the item at the index stands at the top of the clip range.
	/// </summary>
	public void FocusByFloatIndex(float index)
	{
		FocusedFloatIndex = index;
		if (items.Count == 0)
		{
			return;
		}
		Transform content = items[0].CachedTransform.parent;
		float itemTop = items[0].CachedTransform.localPosition.y + ItemHeight * 0.5f - index * ItemHeight;
		float clipTop = panel.clipRange.y + panel.clipRange.w * 0.5f;
		content.localPosition = new Vector3(content.localPosition.x, clipTop - itemTop, content.localPosition.z);
	}

	/// <summary>
	/// Sets the scroll bar to the share of the items that the clip range shows, and to the scroll
	/// position.
	/// </summary>
	public void RefreshScrollbar()
	{
		if (scrollBar == null || items.Count == 0)
		{
			return;
		}
		float shownItems = panel.clipRange.w / ItemHeight;
		scrollBar.barSize = Mathf.Min(1f, shownItems / items.Count);
		scrollBar.scrollValue = shownItems < items.Count ? FocusedFloatIndex / (items.Count - shownItems) : 0f;
	}
}
