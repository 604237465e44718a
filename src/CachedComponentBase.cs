using UnityEngine;

/// <summary>
/// A script that looks up its transform and object once.
/// </summary>
public class CachedComponentBase : MonoBehaviour
{
	private Transform _cachedTransform;
	private GameObject _cachedGameObject;

	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	public GameObject CachedGameObject
	{
		get
		{
			if (_cachedGameObject == null)
			{
				_cachedGameObject = gameObject;
			}
			return _cachedGameObject;
		}
	}
}
