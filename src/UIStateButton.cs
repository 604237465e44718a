using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button with a label and a background. A button that uses key focus takes part in the Tab order:
/// the enabled key-focus buttons, in the order they were enabled; the one selected has key focus.
/// </summary>
public class UIStateButton : CachedComponentBase
{
	/// <summary>
	/// A key, and what it does when it goes down while this button has key focus.
	/// </summary>
	public class KeyBinding
	{
		public KeyCode keyCode;
		public Action onProcess;

		public KeyBinding(KeyCode keyCode)
		{
			this.keyCode = keyCode;
		}
	}

	private static List<UIStateButton> _keyFocusButtons = new List<UIStateButton>();

	public UILabel label;
	public UIWidget background;
	public bool useKeyFocus;
	public bool useArrowKey;
	public KeyBinding arrowLeftKey = new KeyBinding(KeyCode.LeftArrow);
	public KeyBinding arrowRightKey = new KeyBinding(KeyCode.RightArrow);

	public bool IsEnabled { get; set; } = true;

	public BoxCollider BoxCollider
	{
		get { return GetComponent<BoxCollider>(); }
	}

	protected void Awake()
	{
		OnAwake();
	}

	protected void Start()
	{
		OnStart();
	}

	protected void Update()
	{
		OnUpdate();
	}

	protected virtual void OnEnable()
	{
		if (useKeyFocus)
		{
			_keyFocusButtons.Add(this);
		}
	}

	protected virtual void OnDisable()
	{
		_keyFocusButtons.Remove(this);
	}

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnUpdate()
	{
		if (!useKeyFocus || !useArrowKey || UICamera.selectedObject != CachedGameObject)
		{
			return;
		}
		if (Input.GetKeyDown(arrowLeftKey.keyCode) && arrowLeftKey.onProcess != null)
		{
			arrowLeftKey.onProcess();
		}
		else if (Input.GetKeyDown(arrowRightKey.keyCode) && arrowRightKey.onProcess != null)
		{
			arrowRightKey.onProcess();
		}
	}

	protected virtual void OnPress(bool pressed)
	{
	}

	protected void _TabForward()
	{
		_MoveKeyFocus(1);
	}

	protected void _TabBackward()
	{
		_MoveKeyFocus(-1);
	}

	protected virtual void _TabKeyProcess()
	{
		_TabForward();
	}

	private void _MoveKeyFocus(int step)
	{
		int count = _keyFocusButtons.Count;
		int index = _keyFocusButtons.IndexOf(this);
		for (int i = 1; i <= count; i++)
		{
			UIStateButton next = _keyFocusButtons[((index + step * i) % count + count) % count];
			if (next != this && next.IsEnabled)
			{
				UICamera.selectedObject = next.CachedGameObject;
				return;
			}
		}
	}
}
