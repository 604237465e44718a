// Stand-in for the NGUI widget library: a scroll bar, its background and its thumb.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}

	public Direction direction = Direction.Horizontal;
	public UIWidget background;
	public UIWidget foreground;

	/// <summary>
	/// The thumb's share of the bar, 0 to 1.
	/// </summary>
	public float barSize = 1f;

	/// <summary>
	/// The scroll position, 0 to 1.
	/// </summary>
	public float scrollValue;
}
