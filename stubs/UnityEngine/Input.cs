// Stand-in for the Unity engine: keyboard input as the host feeds it (EngineHost.PressKey and TypeText),
// the GUI events made from it, and the on-screen keyboard of phones, which a desktop never opens.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Backspace,
		Tab,
		Return,
		Escape,
		Delete,
		A,
		C,
		V,
		X,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow,
		Home,
		End,
		KeypadEnter,
		LeftControl,
		RightControl,
	}

	[Flags]
	public enum EventModifiers
	{
		None = 0,
		Shift = 1,
		Control = 2,
		Alt = 4,
		Command = 8,
	}

	public enum EventType
	{
		KeyDown,
		Used,
	}

	public enum IMECompositionMode
	{
		Auto,
		On,
		Off,
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();

		/// <summary>
		/// Text being composed in an input method; no input method runs here.
		/// </summary>
		public static string compositionString { get { return string.Empty; } }

		public static IMECompositionMode imeCompositionMode { get; set; }

		public static Vector2 compositionCursorPos { get; set; }

		/// <summary>
		/// The text typed in this frame.
		/// </summary>
		public static string inputString { get; private set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		/// <summary>
		/// A key is held in the frame it goes down, and so are the modifier keys pressed with it.
		/// </summary>
		public static bool GetKey(KeyCode key)
		{
			return _down.Contains(key);
		}

		internal static void BeginFrame(Event[] keys, string text)
		{
			_down.Clear();
			foreach (var key in keys)
			{
				_down.Add(key.keyCode);
				if ((key.modifiers & EventModifiers.Control) != 0)
				{
					_down.Add(KeyCode.LeftControl);
				}
			}
			inputString = text;
		}
	}

	public class Event
	{
		public static Event current;

		public EventType type;
		public KeyCode keyCode;
		public EventModifiers modifiers;

		/// <summary>
		/// The type the event came with, even after Use.
		/// </summary>
		public EventType rawType { get; private set; }

		internal Event()
		{
			rawType = EventType.KeyDown;
		}

		public void Use()
		{
			type = EventType.Used;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7,
	}

	public class TouchScreenKeyboard
	{
		public string text;
		public bool active;
		public bool done;
		public bool wasCanceled;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return new TouchScreenKeyboard { text = text, active = true };
		}
	}
}
