using UnityEngine;

/// <summary>
/// The system's copy buffer.
/// </summary>
public static class ClipboardHelper
{
	public static void SetText(string text)
	{
		GUIUtility.systemCopyBuffer = text;
	}

	public static string GetText()
	{
		return GUIUtility.systemCopyBuffer;
	}
}
