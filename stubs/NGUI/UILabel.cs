// Stand-in for the NGUI widget library: a text label, measured with its font.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public UIFont font;
	public bool multiLine;
	public bool shrinkToFit;
	public bool showLastPasswordChar;
	public int lineWidth;
	public int lineHeight;
	public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.None;

	/// <summary>
	/// The printed size of the text, in lines of the font's size.
	/// </summary>
	public Vector2 relativeSize
	{
		get { return font != null ? font.CalculatePrintedSize(text, symbolStyle) : new Vector2(0f, 0f); }
	}

	/// <summary>
	/// Where the pivot puts the text, as a share of its size: 0 to -1 across, 0 to 1 down.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			int column = (int)pivot % 3;
			int row = (int)pivot / 3;
			return new Vector2(column * -0.5f, row * 0.5f);
		}
	}
}
