// Stand-in for the NGUI widget library: a panel that clips its widgets to a rectangle.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// Centre x, centre y, width and height.
	/// </summary>
	public Vector4 clipRange;

	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
}
