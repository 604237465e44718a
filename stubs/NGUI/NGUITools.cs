// Stand-in for the NGUI widget library: the helpers that the scripts call.
using UnityEngine;

public static class NGUITools
{
	public static T AddWidget<T>(GameObject parent) where T : UIWidget
	{
		var gameObject = new GameObject(typeof(T).Name);
		gameObject.transform.parent = parent.transform;
		return gameObject.AddComponent<T>();
	}

	public static bool GetActive(GameObject gameObject)
	{
		return gameObject != null && gameObject.activeInHierarchy;
	}
}
