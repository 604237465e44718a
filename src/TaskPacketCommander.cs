/*
 * Implements the controller search and bootloader entry for the packet protocol, as hooks called
 * by the base download flow. The search pings the controller at the default baud rate, with one
 * extra baud rate tried for a single controller name. A controller counts as found only when the
 * model number in the ping reply matches the one expected for the selected name. Each ping also
 * stores the reported firmware version for the base class's version check. Bootloader entry sends
 * a fixed packet, resets the baud rate, and polls with empty lines until the bootloader prompt
 * appears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TaskPacketCommander : TaskCommanderBase {
	/// <summary>
	/// Fixed packets sent byte for byte. The base class sends `ping` in one of its closing
	/// sequences.
	/// </summary>
	public static readonly byte[] ping = new byte[]{0xFF, 0xFF, 0xFD, 0x00, 0xC8, 0x03, 0x00, 0x01, 0x3B, 0xFA};
	public static readonly byte[] reboot = new byte[]{0xFF, 0xFF, 0xFD, 0x00, 0xC8, 0x03, 0x00, 0x08, 0x0D, 0xFA};
	public static readonly byte[] rebootBroadcast = new byte[]{0xFF, 0xFF, 0xFD, 0x00, 0xFE, 0x03, 0x00, 0x08, 0x0D, 0xFA};
	public static readonly byte[] playMode = new byte[]{
		0xFF, 0xFF, 0xFD, 0x00, 0xC8, 0x06, 0x00, 0x03, //8
		0x15, 0x00, 0x01, 0x4F, 0xA7 //5
	};
	public static readonly byte[] bootloader = new byte[]{
		0xFF, 0xFF, 0xFD, 0x00, 0xC8, 0x06, 0x00, 0x03, //8
		0x15, 0x00, 0x04, 0x51, 0xA7 //5
	};
	private static TaskPacketCommander _instance = null;
	/// <summary>
	/// Finds the existing scene object on first access and caches it. If none exists, it logs an
	/// error and returns null.
	/// </summary>
	public static TaskPacketCommander Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(TaskPacketCommander)) as TaskPacketCommander;
				
				if(_instance == null) {
					Debug.LogError("Problem during the creation of " + typeof(TaskPacketCommander));
				}
			}
			return _instance;
		}
	}
	public bool debugNow = false;

	/// <summary>
	/// Two rounds of three pings at the default baud rate, with a one-second read timeout. Only the
	/// one name listed in the switch then gets a third round at 1900.
	/// </summary>
	protected override IEnumerator FindController(CoroutineBool succeed) {
		PlatformPluginsManager.bluetooth.SetReadTimeout(1000);

		yield return StartCoroutine(_CheckController(succeed, SerialPortCTRL.DEFAULT_BAUDRATE, 3));
		if(!succeed.data) {
			Debug.LogWarning("### 1 more find controller");
			yield return StartCoroutine(_CheckController(succeed, SerialPortCTRL.DEFAULT_BAUDRATE, 3));
		}
		if(succeed.data) {
			yield break;
		}
		switch(DownloadControllerName) {
		case "CM-150":
			yield return StartCoroutine(_CheckController(succeed, 1900, 3));
			break;
		}
	}
    /// <summary>
    /// Sends the bootloader packet, then polls up to 15 times, about 50 ms apart, with an empty
    /// line, reading until "-". On the first reply it sends "app" and reports success.
    /// </summary>
    protected override IEnumerator EnterBootloader(CoroutineBool succeed) {
		if(PlatformPluginsManager.bluetooth.WriteSafe(bootloader, bootloader.Length, true)) {
			// The port is reopened over micro USB for every name except the one excluded here.
			if(PlatformPluginsManager.bluetooth.isMicroUSB &&
				DownloadControllerName != "CM-150") {
				yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReopenMagicString(false));
            }
			yield return new WaitForSeconds(0.1f);
			PlatformPluginsManager.bluetooth.ChangeBaudrate(SerialPortCTRL.DEFAULT_BAUDRATE);

            yield return new WaitForSeconds(0.5f);

            PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
			for(int ix=0; ix<15; ++ix) {
				yield return new WaitForSeconds(0.025f);

				try {
					PlatformPluginsManager.bluetooth.WriteLine(string.Empty, true);
				}
				catch(Exception) {
					// A throwing write ends the coroutine without setting `succeed`.
					yield break;
				}
				yield return new WaitForSeconds(0.025f);
				CoroutineInt retLength = new CoroutineInt();
				retLength.data = -1;
				yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReadToAsync(null, retLength, "-"));
				if(retLength.data >= 0) {
					if(!PlatformPluginsManager.bluetooth.WriteLineSafe("app", true)) {
						yield break;
					}
					yield return new WaitForSeconds(0.025f);
					succeed.data = true;
                    yield break;
				}
			}
		}
		succeed.data = false;
        yield break;
	}

	/// <summary>
	/// Switches to the given baud rate and clears input once, then pings up to `tryCount` times and
	/// stops at the first reply whose model number matches the selected name.
	/// </summary>
	private IEnumerator _CheckController(CoroutineBool succeed, int baudrate, int tryCount)
    {
        PlatformPluginsManager.bluetooth.ChangeBaudrate(baudrate);
		PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
		for(int ix=0; ix<tryCount; ++ix)
        {
            Debug.LogWarning("PING200 " + baudrate);

            CoroutineCommResult commResult = new CoroutineCommResult();
			yield return StartCoroutine(PlatformPluginsManager.bluetooth.PingController(commResult));
			PingInfo controllerPing = BluetoothBase.controllerPing;
			// The firmware version is stored from every reply, matched or not, so after a failed
			// search it holds the last reply's value.
			_DownloadFirmwareVersion = "" + controllerPing.firmwareVersion;

            if (_CheckModelNumber(controllerPing.modelNumber))
            {
                Debug.LogWarning(controllerPing);
				
				succeed.data = true;
				yield break;
			}
			Debug.LogWarning(controllerPing);
		}

        succeed.data = false;
        yield break;
	}
	/// <summary>
	/// Each listed name accepts exactly one model number. Any other name, including ones the base
	/// class can stream to, never matches.
	/// </summary>
	private bool _CheckModelNumber(int model) {
		switch(DownloadControllerName) {
		case "CM-200": {
				if(model == 370) return true;
			}
			break;
		case "CM-150": {
				if(model == 380) return true;
			}
			break;
		case "CM-530": {
				if(model == 390) return true;
			}
			break;
		case "OpenCM9.04": {
				if(model == 400) return true;
			}
			break;
		case "OpenCM7.0": {
				if(model == 420) return true;
			}
			break;
		case "OpenCM10.0": {
				if(model == 430) return true;
			}
			break;
		case "CM-50": {
				if(model == 410) return true;
			}
			break;
        }
		return false;
	}
}
