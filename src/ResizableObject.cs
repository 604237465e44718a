/*
 * Keeps NGUI widgets sized to the window. Every LateUpdate, it derives a virtual screen width from
 * the UI root height and the window aspect ratio. When that size changes, Resize grows or moves
 * the object by the difference. Which parts grow depends on the component found beside it: an item
 * list, a scroll bar, an input field, or else its own transform. Backgrounds that carry their own
 * ResizableObject are resized through it with the parent's screen size. After each resize,
 * onResize is raised and an item list refreshes its scroll state.
 */
using UnityEngine;

public class ResizableObject : CachedComponentBase
{
	// 기본 해상도
	public const int standardHeight = 768;
	/// <summary>
	/// Lower bound on the derived width; windows with a narrower aspect ratio keep width 1024, and
	/// the layout then reacts only to height changes.
	/// </summary>
	public const int minimumWidth = 1024;

	/// <summary>
	/// stretchWidth and stretchHeight grow the chosen part by the full size change, keepXPosRate
	/// and keepYPosRate move this object by half of it, and labelMaxWidth widens a UILabel on the
	/// same object.
	/// </summary>
	public bool stretchWidth;
	public bool stretchHeight;
	public bool keepXPosRate;
	public bool keepYPosRate;
	public bool labelMaxWidth;

	/// <summary>
	/// Only Bottom, Right and BottomRight move the object in Resize; the other members leave its
	/// position alone.
	/// </summary>
	[SerializeField] StickTo _stickTo = StickTo.None;

	// 해상도가 바뀌엇을 때
	public System.Action onResize;

	/// <summary>
	/// These start at 1024x768, so the first check applies the whole difference from that size to
	/// the layout as it was placed.
	/// </summary>
	int lastScreenWidth = minimumWidth;
	int lastScreenHeight = standardHeight;
	
	/// <summary>
	/// Public setters let a parent object hand its size to a nested one before calling Resize on
	/// it.
	/// </summary>
	public int ScreenWidth { get; set; }
	public int ScreenHeight { get; set; }
	
	protected void Awake() { }
	protected void Start() { }
	
	protected void LateUpdate()
	{
		CheckResolution();
	}

	private void CheckResolution()
	{
		// 기본 해상도는 UI 에서 실시간으로 받아옴.
		ScreenHeight = UIRoot.list[0].activeHeight;
		// Width keeps the window aspect at the UI root's height: 1920/1080 × 768 = 1365.33,
		// rounded to 1365, a first width delta of 341 against 1024; a 1280x1024 window gives 960,
		// which is raised to 1024.
		ScreenWidth = Mathf.RoundToInt((float)Screen.width / Screen.height * ScreenHeight);
		// 기본 가로 해상도가 minimumWidth 보다 작아지지 않도록 계산.
		if(ScreenWidth < minimumWidth) ScreenWidth = minimumWidth;

		// 해상도가 바뀌엇으면 조절해줌
		if(lastScreenWidth != ScreenWidth || lastScreenHeight != ScreenHeight)
		{
			Resize();

			lastScreenWidth = ScreenWidth;
			lastScreenHeight = ScreenHeight;
		}
	}

	/// <summary>
	/// Applies only the delta since the last stored size, so calling it twice for one change would
	/// add the delta twice. autoRefresh false is used for nested backgrounds so only the outer list
	/// refocuses; the outer list hands them its screen size first, since their own LateUpdate may
	/// come later in the frame.
	/// </summary>
	public void Resize(bool autoRefresh = true)
	{
		// 해상도가 바뀌엇으면 패널을 조절해주고,
		int extraWidth = 0;
		// Deltas are taken against the size stored by the previous Resize, so they are zero when
		// nothing changed and negative when the window shrinks; a stored size of zero or less
		// yields no delta.
		int extraHeight = 0;
		
		if(lastScreenWidth > 0)
		{
			extraWidth = ScreenWidth - lastScreenWidth;
		}

		if(lastScreenHeight > 0)
		{
			extraHeight = ScreenHeight - lastScreenHeight;
		}

		// Per axis, only one branch runs, checked in this order: item list, then scroll bar, then
		// input field, then the object's own transform.
		UIItemsRootControl itemsRoot = GetComponent<UIItemsRootControl>();
		UIScrollBar scrollBar = GetComponent<UIScrollBar>();
		UIInput input = GetComponent<UIInput>();
		Vector3 originalBackgroundPos;
		Vector3 originalBackgroundScale;

		if(stretchWidth)
		{
			// 아이템 목록 100, 50
			if(itemsRoot != null)
			{
				// A task source has three backgrounds: the original and second backgrounds are
				// grown here, while the plain background is only read for the clip range and item
				// sizes.
				if(itemsRoot is UITaskSource)
				{
					Transform originalObject1 = ((UITaskSource)itemsRoot).originalBackground.CachedTransform;
					ResizableObject resizableOriginalObject = originalObject1.GetComponent<ResizableObject>();
					
					if(resizableOriginalObject == null)
					{
						// Moving the centre by half the delta while growing the scale by all of it
						// keeps the left edge fixed: scale 200 at x 100 spans 0 to 200, and a
						// delta of 40 gives x 120 and scale 240, still starting at 0.
						originalObject1.localPosition = new Vector3(originalObject1.localPosition.x + extraWidth * 0.5f, originalObject1.localPosition.y, originalObject1.localPosition.z);
						originalObject1.localScale = new Vector3(originalObject1.localScale.x + extraWidth, originalObject1.localScale.y, originalObject1.localScale.z);
					}
					else ResizeNested(resizableOriginalObject);
					
					Transform background2 = ((UITaskSource)itemsRoot).background2.CachedTransform;
					ResizableObject resizableBackground2 = background2.GetComponent<ResizableObject>();
					if(resizableBackground2 == null)
					{
						background2.localPosition = new Vector3(background2.localPosition.x + extraWidth * 0.5f, background2.localPosition.y, background2.localPosition.z);
						background2.localScale = new Vector3(background2.localScale.x + extraWidth, background2.localScale.y, background2.localScale.z);
					}
					else ResizeNested(resizableBackground2);

					originalBackgroundPos = ((UITaskSource)itemsRoot).background.CachedTransform.localPosition;
					originalBackgroundScale = ((UITaskSource)itemsRoot).background.CachedTransform.localScale;
				}
				else
				{
					Transform background = itemsRoot.background.CachedTransform;
					ResizableObject resizableBackground = background.GetComponent<ResizableObject>();
					if(resizableBackground == null)
					{
						originalBackgroundPos = background.localPosition;
						originalBackgroundScale = background.localScale;
						background.localPosition = new Vector3(originalBackgroundPos.x + extraWidth * 0.5f, originalBackgroundPos.y, originalBackgroundPos.z);
						background.localScale = new Vector3(originalBackgroundScale.x + extraWidth, originalBackgroundScale.y, originalBackgroundScale.z);
					}
					else ResizeNested(resizableBackground);
					// Reading again after the resize gives the later steps the grown values,
					// whichever of the two paths above did the work.
					originalBackgroundPos = background.localPosition;
					originalBackgroundScale = background.localScale;
				}

				// item list panel clip range 조절.
				UIPanel panel = itemsRoot.panel;
				// NGUI's clip range is centre x, centre y, width and height, so the list clips
				// exactly to the background's rectangle.
				panel.clipRange = new Vector4(originalBackgroundPos.x, originalBackgroundPos.y, originalBackgroundScale.x, originalBackgroundScale.y);

				// item boundary 조절
				Transform boundary1 = itemsRoot.boundary1;
				// In the width pass the boundaries only follow the background's horizontal centre;
				// their vertical positions are set in the height pass.
				boundary1.localPosition = new Vector3(originalBackgroundPos.x, boundary1.localPosition.y, boundary1.localPosition.z);
				
				Transform boundary2 = itemsRoot.boundary2;
				boundary2.localPosition = new Vector3(originalBackgroundPos.x, boundary2.localPosition.y, boundary2.localPosition.z);

				// Each item's collider and background take the list background's width and
				// horizontal centre; the checks skip writing values that already match.
				for(int i = 0; i < itemsRoot.items.Count; i++)
				{
					// item 의 컬라이더 조절.
					BoxCollider itemCollider = itemsRoot.items[i].BoxCollider;
					if(itemCollider != null)
					{
						if(itemCollider.size.x != originalBackgroundScale.x)
						{ itemCollider.size = new Vector3(originalBackgroundScale.x, itemCollider.size.y, itemCollider.size.z); }
						
						if(itemCollider.center.x != originalBackgroundPos.x)
						{ itemCollider.center = new Vector3(originalBackgroundPos.x, itemCollider.center.y, itemCollider.center.z); }
					}

					// item 배경 조절
					Transform itemBg = itemsRoot.items[i].background.CachedTransform;
					if(itemBg != null)
					{
						if(itemBg.localScale.x != originalBackgroundScale.x)
						{ itemBg.localScale = new Vector3(originalBackgroundScale.x, itemBg.localScale.y, itemBg.localScale.z); }

						if(itemBg.localPosition.x != originalBackgroundPos.x)
						{ itemBg.localPosition = new Vector3(originalBackgroundPos.x, itemBg.localPosition.y, itemBg.localPosition.z); }
					}
				}
			}
			// Scroll bar 65, 25
			else if(scrollBar != null)
			{
				// A vertical bar is shifted by the whole width delta rather than grown, which
				// keeps its distance from the right side.
				if(scrollBar.direction == UIScrollBar.Direction.Vertical)
				{ CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x + extraWidth, CachedTransform.localPosition.y, CachedTransform.localPosition.z); }
				else if(scrollBar.direction == UIScrollBar.Direction.Horizontal)
				{
					// A horizontal bar's background and foreground grow by the full delta with no
					// shift.
					Transform originalObject = scrollBar.background.CachedTransform;
					originalObject.localScale = new Vector3(originalObject.localScale.x + extraWidth, originalObject.localScale.y, originalObject.localScale.z);

					Transform originalObject2 = scrollBar.foreground.CachedTransform;
					originalObject2.localScale = new Vector3(originalObject2.localScale.x + extraWidth, originalObject2.localScale.y, originalObject2.localScale.z);
				}
			}
			// InputField 46
			else if(input != null)
			{
				Transform originalObject = input.background.CachedTransform;
				originalObject.localScale = new Vector3(originalObject.localScale.x + extraWidth, originalObject.localScale.y, originalObject.localScale.z);
				originalObject.localPosition = new Vector3(originalObject.localPosition.x + extraWidth * 0.5f, originalObject.localPosition.y, originalObject.localPosition.z);
				// Reposite is called only after the background has its new scale and position.
				input.Reposite();
			}
			// etc
			else
			{
				// Without any of the known components, the object's own transform is stretched
				// with the same left-edge-fixed rule.
				Transform originalObject = CachedTransform;
				originalObject.localScale = new Vector3(originalObject.localScale.x + extraWidth, originalObject.localScale.y, originalObject.localScale.z);
				originalObject.localPosition = new Vector3(originalObject.localPosition.x + extraWidth * 0.5f, originalObject.localPosition.y, originalObject.localPosition.z);
			}
		}

		if(stretchHeight)
		{
			// 아이템 목록 100, 50
			if(itemsRoot != null)
			{
				if(itemsRoot is UITaskSource)
				{
					Transform originalObject1 = ((UITaskSource)itemsRoot).originalBackground.CachedTransform;
					ResizableObject resizableOriginalObject = originalObject1.GetComponent<ResizableObject>();
					
					if(resizableOriginalObject == null)
					{
						// Height grows downward: the centre moves down by half the delta so the
						// top edge stays put; scale 300 at y 0 has its top at 150, and a delta of
						// 60 gives y -30 and scale 360, with the top still at 150.
						originalObject1.localPosition = new Vector3(originalObject1.localPosition.x, originalObject1.localPosition.y - extraHeight * 0.5f, originalObject1.localPosition.z);
						originalObject1.localScale = new Vector3(originalObject1.localScale.x, originalObject1.localScale.y + extraHeight, originalObject1.localScale.z);
					}
					else ResizeNested(resizableOriginalObject);
					
					Transform background2 = ((UITaskSource)itemsRoot).background2.CachedTransform;
					ResizableObject resizableBackground2 = background2.GetComponent<ResizableObject>();
					if(resizableBackground2 == null)
					{
						background2.localPosition = new Vector3(background2.localPosition.x, background2.localPosition.y - extraHeight * 0.5f, background2.localPosition.z);
						background2.localScale = new Vector3(background2.localScale.x, background2.localScale.y + extraHeight, background2.localScale.z);
					}
					else ResizeNested(resizableBackground2);

					originalBackgroundPos = ((UITaskSource)itemsRoot).background.CachedTransform.localPosition;
					originalBackgroundScale = ((UITaskSource)itemsRoot).background.CachedTransform.localScale;
				}
				else
				{
					Transform background = itemsRoot.background.CachedTransform;
					ResizableObject resizableBackground = background.GetComponent<ResizableObject>();
					if(resizableBackground == null)
					{
						originalBackgroundPos = background.localPosition;
						originalBackgroundScale = background.localScale;
						background.localPosition = new Vector3(originalBackgroundPos.x, originalBackgroundPos.y - extraHeight * 0.5f, originalBackgroundPos.z);
						background.localScale = new Vector3(originalBackgroundScale.x, originalBackgroundScale.y + extraHeight, originalBackgroundScale.z);
					}
					else ResizeNested(resizableBackground);
					originalBackgroundPos = background.localPosition;
					originalBackgroundScale = background.localScale;
				}
				
				// item list panel clip range 조절.
				UIPanel panel = itemsRoot.panel;
				panel.clipRange = new Vector4(originalBackgroundPos.x, originalBackgroundPos.y, originalBackgroundScale.x, originalBackgroundScale.y);
				
				// item boundary 조절
				Transform boundary1 = itemsRoot.boundary1;
				// The boundaries go to the background's top and bottom edges: centre y 0 and
				// height 360 put boundary1 at 180 and boundary2 at -180.
				boundary1.localPosition = new Vector3(boundary1.localPosition.x, originalBackgroundScale.y * 0.5f + originalBackgroundPos.y, boundary1.localPosition.z);
				
				Transform boundary2 = itemsRoot.boundary2;
				boundary2.localPosition = new Vector3(boundary2.localPosition.x, -originalBackgroundScale.y * 0.5f + originalBackgroundPos.y, boundary2.localPosition.z);
				
				// Items again take only the background's width and x centre; the height pass does
				// not change their height.
				for(int i = 0; i < itemsRoot.items.Count; i++)
				{
					// item 의 컬라이더 조절.
					BoxCollider itemCollider = itemsRoot.items[i].BoxCollider;
					if(itemCollider != null)
					{
						if(itemCollider.size.x != originalBackgroundScale.x)
						{ itemCollider.size = new Vector3(originalBackgroundScale.x, itemCollider.size.y, itemCollider.size.z); }
						
						if(itemCollider.center.x != originalBackgroundPos.x)
						{ itemCollider.center = new Vector3(originalBackgroundPos.x, itemCollider.center.y, itemCollider.center.z); }
					}

					// item 배경 조절
					Transform itemBg = itemsRoot.items[i].background.CachedTransform;
					if(itemBg != null)
					{
						if(itemBg.localScale.x != originalBackgroundScale.x)
						{ itemBg.localScale = new Vector3(originalBackgroundScale.x, itemBg.localScale.y, itemBg.localScale.z); }
						
						if(itemBg.localPosition.x != originalBackgroundPos.x)
						{ itemBg.localPosition = new Vector3(originalBackgroundPos.x, itemBg.localPosition.y, itemBg.localPosition.z); }
					}
				}
			}
			// Scroll bar 65, 25
			else if(scrollBar != null)
			{
				// A vertical bar grows in height only; a horizontal bar instead moves down by the
				// whole height delta.
				if(scrollBar.direction == UIScrollBar.Direction.Vertical)
				{
					Transform originalObject = scrollBar.background.CachedTransform;
					originalObject.localScale = new Vector3(originalObject.localScale.x, originalObject.localScale.y + extraHeight, originalObject.localScale.z);
					
					Transform originalObject2 = scrollBar.foreground.CachedTransform;
					originalObject2.localScale = new Vector3(originalObject2.localScale.x, originalObject2.localScale.y + extraHeight, originalObject2.localScale.z);
				}
				else if(scrollBar.direction == UIScrollBar.Direction.Horizontal)
				{ CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x, CachedTransform.localPosition.y - extraHeight, CachedTransform.localPosition.z); }
			}
			// InputField 46
			else if(input != null)
			{
				Transform originalObject = input.background.CachedTransform;
				originalObject.localScale = new Vector3(originalObject.localScale.x, originalObject.localScale.y + extraHeight, originalObject.localScale.z);
				originalObject.localPosition = new Vector3(originalObject.localPosition.x, originalObject.localPosition.y - extraHeight * 0.5f, originalObject.localPosition.z);
				input.Reposite();
			}
			// etc
			else
			{
				Transform originalObject = CachedTransform;
				originalObject.localScale = new Vector3(originalObject.localScale.x, originalObject.localScale.y + extraHeight, originalObject.localScale.z);
				originalObject.localPosition = new Vector3(originalObject.localPosition.x, originalObject.localPosition.y - extraHeight * 0.5f, originalObject.localPosition.z);
			}
		}

		// x 값의 위치 절반 값 조절
		if(keepXPosRate)
		{
			// Half the width delta, for example 170.5 for a delta of 341, is added on top of any
			// stretch applied above.
			CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x + extraWidth * 0.5f, CachedTransform.localPosition.y, CachedTransform.localPosition.z);
		}

		if(keepYPosRate)
		{
			// Y moves down by half the height delta, matching the downward growth used for
			// heights.
			CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x, CachedTransform.localPosition.y - extraHeight * 0.5f, CachedTransform.localPosition.z);
		}

		// Sticking moves by the whole delta, so the object keeps its distance from the bottom or
		// right side as the screen grows or shrinks.
		if(_stickTo == StickTo.Bottom)
		{
			CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x, CachedTransform.localPosition.y - extraHeight, CachedTransform.localPosition.z);
		}
		else if(_stickTo == StickTo.Right)
		{
			CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x + extraWidth, CachedTransform.localPosition.y, CachedTransform.localPosition.z);
		}
		else if(_stickTo == StickTo.BottomRight)
		{
			CachedTransform.localPosition = new Vector3(CachedTransform.localPosition.x + extraWidth, CachedTransform.localPosition.y - extraHeight, CachedTransform.localPosition.z);
		}

		if(labelMaxWidth)
		{
			UILabel label = GetComponent<UILabel>();
			// The line width changes by the width delta, which is negative when the window
			// narrows.
			label.lineWidth = label.lineWidth + extraWidth;
		}

		// The new size is stored before onResize runs, so a handler that calls Resize again gets
		// zero deltas and changes nothing.
		lastScreenWidth = ScreenWidth;
		lastScreenHeight = ScreenHeight;

		if(onResize != null)
			onResize();

		// RefreshScrollbar runs after every size change; only the refocus depends on autoRefresh.
		if(itemsRoot != null)
		{
			// clipping 이 적용 상태 갱신
			itemsRoot.RefreshScrollbar();
			
			// 현재 표시되고 있는 아이템에 대한 대응(대응하지 않으면 스크롤 시 제자리로 돌아가는 버그 존재)
			if(autoRefresh)itemsRoot.FocusByFloatIndex(itemsRoot.FocusedFloatIndex);
		}
	}

	private void ResizeNested(ResizableObject nested)
	{
		// Because the nested object's stored size is updated here, its own later size check finds
		// no change and does not apply the delta a second time.
		nested.ScreenWidth = ScreenWidth;
		nested.ScreenHeight = ScreenHeight;
		nested.Resize(false);
	}

	public enum StickTo
	{
		None,
		Top,
		Center,
		Bottom,
		Left,
		Right,
		BottomRight,
	}
}
