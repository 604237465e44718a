// Stand-in for the NGUI widget library: the base of the widgets. Nothing is drawn here.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Pivot pivot = Pivot.Center;

	public Color color = Color.white;

	public Transform CachedTransform { get { return transform; } }

	public GameObject CachedGameObject { get { return gameObject; } }

	public void MarkAsChanged()
	{
	}
}
