using System.Reflection;
using UnityEngine;
using Xunit;

public class UiTests
{
	public UiTests()
	{
		Scene.Load();
		var camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
	}

	static T Child<T>(Transform parent, string name) where T : Component
	{
		var child = new GameObject(name);
		child.transform.parent = parent;
		return child.AddComponent<T>();
	}

	static Transform Node(Transform parent, string name)
	{
		Transform node = new GameObject(name).transform;
		node.parent = parent;
		return node;
	}

	/// <summary>
	/// An input field 200 wide: its background, and its label under the root that scrolls it.
	/// </summary>
	static UIInput Field(string name)
	{
		// The field is kept inactive until its background, root, label and panel are assigned, and
		// is activated only then.
		var field = new GameObject(name);
		field.SetActive(false);
		UIInput input = field.AddComponent<UIInput>();
		input.background = Child<UIWidget>(field.transform, "Background");
		input.background.transform.localScale = new Vector3(200f, 30f, 1f);
		input.root = Node(field.transform, "Root");
		input.label = Child<UILabel>(input.root, "Label");
		input.label.font = new UIFont();
		input.label.pivot = UIWidget.Pivot.Left;
		input.label.lineWidth = 200;
		input.label.transform.localScale = new Vector3(20f, 20f, 1f);
		input.panel = field.AddComponent<UIPanel>();
		input.useKeyFocus = true;
		field.SetActive(true);
		return input;
	}

	static UIInput SelectedField()
	{
		UIInput field = Field("Name");
		UICamera.selectedObject = field.gameObject;
		return field;
	}

	static void Type(string text)
	{
		// Each helper ends with a frame, so the text or key is handled before the test's next
		// step.
		EngineHost.TypeText(text);
		EngineHost.Frame();
	}

	static void Press(KeyCode key, EventModifiers modifiers = EventModifiers.None)
	{
		EngineHost.PressKey(key, modifiers);
		EngineHost.Frame();
	}

	[Fact]
	public void TextTypedIntoAFieldIsSubmittedWithReturn()
	{
		UIInput field = SelectedField();
		string submitted = null;
		field.onSubmit = text => submitted = text;

		Type("Robot");
		Press(KeyCode.Return);

		Assert.Equal("Robot", submitted);
		// Return submits the typed text, keeps it as the field's default and deselects the field.
		Assert.Equal("Robot", field.defaultText);
		Assert.False(field.selected);
	}

	[Fact]
	public void BackspaceAndDeleteStopAtTheEndsOfTheText()
	{
		UIInput field = SelectedField();
		Type("abc");

		// With "abc" and the caret at the end, Backspace leaves "ab" and Delete finds nothing
		// after the caret. At Home, Backspace finds nothing before the caret and Delete removes a,
		// leaving "b".
		Press(KeyCode.Backspace);
		Press(KeyCode.Delete);
		Assert.Equal("ab", field.text);

		Press(KeyCode.Home);
		Press(KeyCode.Backspace);
		Press(KeyCode.Delete);
		Assert.Equal("b", field.text);
	}

	[Fact]
	public void TypingReplacesAShiftArrowSelection()
	{
		UIInput field = SelectedField();
		Type("hello");

		// Two shift-left presses select "lo", and typing p replaces the selection.
		Press(KeyCode.LeftArrow, EventModifiers.Shift);
		Press(KeyCode.LeftArrow, EventModifiers.Shift);
		Type("p");

		Assert.Equal("help", field.text);
	}

	[Fact]
	public void MaxCharsAndTheValidatorLimitWhatIsTyped()
	{
		UIInput field = SelectedField();
		field.maxChars = 3;
		// Returning 0 refuses a character. From "a1b2c3d4" only the digits pass, and maxChars 3
		// stops the fourth digit, 4.
		field.validator = (text, ch) => char.IsDigit(ch) ? ch : (char)0;

		Type("a1b2c3d4");

		Assert.Equal("123", field.text);
	}

	[Fact]
	public void EscapeOrLosingFocusCancels()
	{
		UIInput field = Field("Name");
		field.defaultText = "old";
		string cancelled = null;
		field.onCancel = text => cancelled = text;

		UICamera.selectedObject = field.gameObject;
		Type("new");
		// Escape hands the typed text to onCancel and puts defaultText back in both the text and
		// the label. With focusOutIsCancel set, clearing the selection below does the same.
		Press(KeyCode.Escape);
		Assert.Equal("new", cancelled);
		Assert.Equal("old", field.text);
		Assert.Equal("old", field.labelText);

		field.focusOutIsCancel = true;
		UICamera.selectedObject = field.gameObject;
		Type("other");
		UICamera.selectedObject = null;
		Assert.Equal("other", cancelled);
		Assert.Equal("old", field.text);
	}

	[Fact]
	public void TabSubmitsAndSelectsTheNextField()
	{
		UIInput first = Field("First");
		UIInput second = Field("Second");
		string submitted = null;
		first.onSubmit = text => submitted = text;

		UICamera.selectedObject = first.gameObject;
		Type("x");
		// Tab submits the first field and selects the second, which also becomes UIInput.current.
		Press(KeyCode.Tab);

		Assert.Equal("x", submitted);
		Assert.Same(second.gameObject, UICamera.selectedObject);
		Assert.Same(second, UIInput.current);
	}

	[Fact]
	public void CtrlEnterAddsALineToAMultiLineField()
	{
		UIInput field = SelectedField();
		field.label.multiLine = true;
		Type("a");

		// No frame follows this press, so Control is down in the frame that handles the typed
		// newline. Because the label is multi-line, the newline is kept.
		EngineHost.PressKey(KeyCode.LeftControl);
		Type("\nb");

		Assert.Equal("a\nb", field.text);
	}

	[Fact]
	public void CutThenPaste()
	{
		UIInput field = SelectedField();
		Type("hello");

		Press(KeyCode.LeftArrow, EventModifiers.Shift);
		Press(KeyCode.LeftArrow, EventModifiers.Shift);
		// Cutting the selected "lo" leaves "hel", and pasting at Home puts "lo" in front.
		Press(KeyCode.X, EventModifiers.Control);
		Assert.Equal("hel", field.text);

		Press(KeyCode.Home);
		Press(KeyCode.V, EventModifiers.Control);
		Assert.Equal("lohel", field.text);
	}

	static ResizableObject Resizable(GameObject gameObject, ResizableObject.StickTo stickTo = ResizableObject.StickTo.None)
	{
		ResizableObject resizable = gameObject.AddComponent<ResizableObject>();
		// The name must match the private field; otherwise GetField gives null and SetValue
		// throws.
		typeof(ResizableObject).GetField("_stickTo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(resizable, stickTo);
		return resizable;
	}

	static void ResizeWindow(int width, int height)
	{
		Screen.SetResolution(width, height, false);
		EngineHost.Frame();
	}

	[Fact]
	public void APlainObjectStretchesWithTheWindowsWidth()
	{
		var panel = new GameObject("Panel");
		panel.transform.localScale = new Vector3(100f, 10f, 1f);
		Resizable(panel).stretchWidth = true;

		ResizeWindow(1366, 768);

		// 1366 − 1024 = 342 is added to the width (100 + 342 = 442), and the centre moves right by
		// half of it, 171. The left edge stays at −50, and the height is left alone.
		Assert.Equal(442f, panel.transform.localScale.x);
		Assert.Equal(171f, panel.transform.localPosition.x);
		Assert.Equal(10f, panel.transform.localScale.y);
	}

	/// <summary>
	/// An inactive item list: a 300x100 background, the panel that clips to it, and its boundaries.
	/// </summary>
	static UIItemsRootControl ItemList()
	{
		var list = new GameObject("List");
		list.SetActive(false);
		UIItemsRootControl items = list.AddComponent<UIItemsRootControl>();
		items.background = Child<UIWidget>(list.transform, "Background");
		items.background.transform.localScale = new Vector3(300f, 100f, 1f);
		items.panel = list.AddComponent<UIPanel>();
		items.panel.clipRange = new Vector4(0f, 0f, 300f, 100f);
		items.boundary1 = Node(list.transform, "Top");
		items.boundary2 = Node(list.transform, "Bottom");
		return items;
	}

	[Fact]
	public void AnItemListStretchesItsClipItemsAndScrollBar()
	{
		UIItemsRootControl items = ItemList();
		GameObject list = items.gameObject;
		items.scrollBar = Child<UIScrollBar>(list.transform, "ScrollBar");
		Transform content = Node(list.transform, "Items");
		for (int i = 0; i < 8; i++)
		{
			UIStateButton item = Child<UIStateButton>(content, "Item");
			item.transform.localPosition = new Vector3(0f, -25f * i, 0f);
			item.background = Child<UIWidget>(item.transform, "Background");
			item.background.transform.localScale = new Vector3(300f, 25f, 1f);
			item.gameObject.AddComponent<BoxCollider>().size = new Vector3(300f, 25f, 0f);
			items.items.Add(item);
		}
		Resizable(list).stretchWidth = true;
		list.SetActive(true);
		items.FocusByFloatIndex(1f);

		ResizeWindow(1366, 768);

		// The background, the clip and each row's collider and background all become 300 + 342 =
		// 642 wide, centred 171 to the right.
		Assert.Equal(642f, items.background.transform.localScale.x);
		Assert.Equal(171f, items.background.transform.localPosition.x);
		Assert.Equal(new Vector4(171f, 0f, 642f, 100f), items.panel.clipRange);
		Assert.Equal(171f, items.boundary1.localPosition.x);
		Assert.Equal(171f, items.boundary2.localPosition.x);
		Assert.All(items.items, item =>
		{
			Assert.Equal(642f, item.BoxCollider.size.x);
			Assert.Equal(171f, item.BoxCollider.center.x);
			Assert.Equal(642f, item.background.transform.localScale.x);
		});
		// The values fit eight 25-high rows (200 in all) in a 100-high view. The bar size is 100 /
		// 200 = 0.5. A scroll of 0.25 of the 100 of overflow lifts the rows by 25, from 37.5,
		// where row 0's top edge (12.5) meets the clip top (50), to 62.5.
		Assert.Equal(62.5f, content.localPosition.y);
		Assert.Equal(0.5f, items.scrollBar.barSize);
		Assert.Equal(0.25f, items.scrollBar.scrollValue);
	}

	[Fact]
	public void AListLaysOutItsClipAfterItsOwnResizableBackground()
	{
		UIItemsRootControl items = ItemList();
		Resizable(items.background.gameObject).stretchWidth = true;
		Resizable(items.gameObject).stretchWidth = true;
		items.gameObject.SetActive(true);
		EngineHost.Frame();

		ResizeWindow(1366, 768);

		// 642 is 300 + 342 added once, even though both the background and the list stretch, and
		// the clip takes the background's final width.
		Assert.Equal(642f, items.background.transform.localScale.x);
		Assert.Equal(new Vector4(171f, 0f, 642f, 100f), items.panel.clipRange);
	}

	[Fact]
	public void AVerticalScrollBarMovesWithTheWidthAndGrowsWithTheHeight()
	{
		var bar = new GameObject("ScrollBar");
		UIScrollBar scrollBar = bar.AddComponent<UIScrollBar>();
		scrollBar.direction = UIScrollBar.Direction.Vertical;
		scrollBar.background = Child<UIWidget>(bar.transform, "Background");
		scrollBar.foreground = Child<UIWidget>(bar.transform, "Foreground");
		ResizableObject resizable = Resizable(bar);
		resizable.stretchWidth = true;
		resizable.stretchHeight = true;

		ResizeWindow(1366, 868);

		// A vertical bar moves by the whole width change, 342, not by half of it. Its background
		// and foreground grow to 101 high, which fits a starting height of 1 plus the 100 of extra
		// height, while staying 1 wide.
		Assert.Equal(342f, bar.transform.localPosition.x);
		Assert.Equal(101f, scrollBar.background.transform.localScale.y);
		Assert.Equal(101f, scrollBar.foreground.transform.localScale.y);
		Assert.Equal(1f, scrollBar.background.transform.localScale.x);
	}

	[Fact]
	public void AnInputFieldStretchesItsBackgroundAndClip()
	{
		UIInput field = Field("Name");
		Resizable(field.gameObject).stretchWidth = true;

		ResizeWindow(1366, 768);

		// Background and clip both become 200 + 342 = 542. The left-pivoted label ends 1.5 inside
		// the new left edge at −271.
		Assert.Equal(542f, field.background.transform.localScale.x);
		Assert.Equal(542f, field.panel.clipRange.z);
		Assert.Equal(-269.5f, field.label.transform.localPosition.x);
	}

	[Fact]
	public void AnObjectStuckToTheBottomRightKeepsItsDistanceToBothEdges()
	{
		var button = new GameObject("Button");
		Resizable(button, ResizableObject.StickTo.BottomRight);

		ResizeWindow(1366, 868);

		// An object stuck to the bottom right moves by the whole width change, 342, and down by
		// the whole height change, 868 − 768 = 100.
		Assert.Equal(342f, button.transform.localPosition.x);
		Assert.Equal(-100f, button.transform.localPosition.y);
	}
}
