// Stand-in for the NGUI widget library: a font whose glyphs are all one width, half the line height.
using System.Collections.Generic;
using UnityEngine;

public class UIFont
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	public const float glyphWidth = 0.5f;

	/// <summary>
	/// Width of the longest line and the count of lines, in lines of the font's size.
	/// </summary>
	public Vector2 CalculatePrintedSize(string text, SymbolStyle style)
	{
		var lines = text.Split('\n');
		int longest = 0;
		foreach (var line in lines)
		{
			longest = Mathf.Max(longest, line.Length);
		}
		return new Vector2(longest * glyphWidth, lines.Length);
	}

	/// <summary>
	/// The end of the text that fits into the width.
	/// </summary>
	public string GetEndOfLineThatFits(string text, float lineWidth, bool encoding, SymbolStyle style)
	{
		int count = Mathf.FloorToInt(lineWidth / glyphWidth);
		return text.Length <= count ? text : text.Substring(text.Length - count);
	}

	/// <summary>
	/// Breaks the text into lines that fit the width, at most as many as the height holds (or the
	/// count of lines, when it is set); false when the text did not all fit.
	/// </summary>
	public bool WrapText(string text, out string finalText, float width, float height, int lines, SymbolStyle style)
	{
		int perLine = Mathf.Max(1, Mathf.FloorToInt(width / glyphWidth));
		int maxLines = lines > 0 ? lines : (height > 0f ? Mathf.Max(1, Mathf.FloorToInt(height)) : int.MaxValue);
		var wrapped = new List<string>();
		foreach (var line in text.Split('\n'))
		{
			for (int start = 0; start == 0 || start < line.Length; start += perLine)
			{
				wrapped.Add(line.Substring(start, Mathf.Min(perLine, line.Length - start)));
			}
		}
		bool fits = wrapped.Count <= maxLines;
		finalText = string.Join("\n", fits ? wrapped : wrapped.GetRange(0, maxLines));
		return fits;
	}
}
