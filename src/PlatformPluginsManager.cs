using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// What the platform the program runs on offers; on a computer the link to a controller is a serial
/// port.
/// </summary>
public class PlatformPluginsManager : SingletonBase<PlatformPluginsManager>
{
	/// <summary>
	/// The last error of the link.
	/// </summary>
	public static Exception Error;

	public static BluetoothBase bluetooth = new BluetoothBase();

	public static bool IsComputer
	{
		get
		{
			switch (Application.platform)
			{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.LinuxPlayer:
				return true;
			}
			return false;
		}
	}

	public static bool IsMobile
	{
		get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; }
	}

	public IEnumerator RequestConnectBluetooth(string portName, CoroutineBool succeed)
	{
		if (IsComputer)
		{
			succeed.data = SerialPortCTRL.OpenPort(portName);
		}
		yield break;
	}
}
