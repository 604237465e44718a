using UnityEngine;

/// <summary>
/// The base of the main window: its log and what it asks of the keyboard.
/// </summary>
public class GUIMainBase : SingletonBase<GUIMainBase>
{
	public enum LogType
	{
		Notice,
		Error,
	}

	/// <summary>
	/// Set when the program may quit without asking.
	/// </summary>
	public bool allowQuitting;

	public static bool IsDownReturnKey
	{
		get { return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter); }
	}

	public static bool IsPressReturnKey
	{
		get { return Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter); }
	}

	/// <summary>
	/// With localize, the message is a key of Localization.
	/// </summary>
	public static void Log(LogType type, string message, bool localize)
	{
		if (localize)
		{
			message = SingletonBase<Localization>.Instance.Get(message);
		}
		if (type == LogType.Error)
		{
			Debug.LogError(message);
		}
		else
		{
			Debug.Log(message);
		}
	}
}
