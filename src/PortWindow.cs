using UnityEngine;

/// <summary>
/// The window where the port of the controller is chosen; the port that a download used is offered
/// first the next time.
/// </summary>
public class PortWindow : MonoBehaviour
{
	public const string PortNameKey = "PortName";

	public string portName = string.Empty;

	void Awake()
	{
		portName = PlayerPrefs.GetString(PortNameKey, portName);
	}

	public void SavePortName()
	{
		PlayerPrefs.SetString(PortNameKey, portName);
	}
}
