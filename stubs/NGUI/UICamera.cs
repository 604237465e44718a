// Stand-in for the NGUI widget library: the UI camera that holds the selection and hands it the keys.
// The selected object gets OnSelect(true), the one losing the selection OnSelect(false), and each frame
// the selected object gets OnInput with the text typed in it. Escape drops the selection.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static UICamera current;
	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;

	static GameObject _selectedObject;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static GameObject selectedObject
	{
		get { return _selectedObject; }
		set
		{
			if (_selectedObject == value)
			{
				return;
			}
			var previous = _selectedObject;
			_selectedObject = value;
			if (previous != null)
			{
				previous.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			}
			if (value != null)
			{
				value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// No pointer hovers here, so only the selected object is highlighted.
	/// </summary>
	public static bool IsHighlighted(GameObject gameObject)
	{
		return gameObject != null && gameObject == _selectedObject;
	}

	void Awake()
	{
		current = this;
		currentCamera = cachedCamera;
	}

	void Update()
	{
		if (_selectedObject == null)
		{
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			selectedObject = null;
		}
		else if (Input.inputString.Length > 0)
		{
			_selectedObject.SendMessage("OnInput", Input.inputString, SendMessageOptions.DontRequireReceiver);
		}
	}
}
