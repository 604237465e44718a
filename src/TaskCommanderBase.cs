/*
 * Runs the two jobs behind task download: finding which serial or Bluetooth port has the selected
 * controller, and sending the compiled task binary to it. Each public coroutine first copies the
 * platform name and protocol version into static fields, which the subclass hooks and the per-name
 * switches below then read. A download runs in this order: find the controller through the
 * subclass `FindController`, compare its firmware against a per-name minimum, enter the bootloader
 * through the subclass `EnterBootloader`, stream the binary with up to three attempts, then send
 * the per-name closing commands and disconnect. Progress goes to the GUI progress window, and the
 * result reaches listeners through `onAutoSearchPort` or `onDownload`.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public abstract class TaskCommanderBase : MonoBehaviour {
	public static bool newTypeDownloadProcess = false;
	
	/// <summary>
	/// Looks up the singleton GUI on first use and caches it. If that singleton is not a
	/// `TaskEditor`, the cast yields null and the lookup is retried on the next access.
	/// </summary>
	public TaskEditor GUIMain {
		get {
			if(_guiMain == null)
				_guiMain = SingletonBase<GUIMainBase>.Instance as TaskEditor;
			return _guiMain;
		}
	}
	/// <summary>
	/// The active commander, chosen by `SelectCommander`. It must be set before callers start any
	/// of these coroutines through it.
	/// </summary>
	public static TaskCommanderBase Current {
		get;
		protected set;
	}
	/// <summary>
	/// Copied from `TSKCommon.Platform` at the start of every search and download, and read by
	/// every name-based switch in this class and in subclasses.
	/// </summary>
	public static string DownloadControllerName {
		get;
		set;
	}
	protected static string _DownloadProtocolVersion {
		get;
		set;
	}
	/// <summary>
	/// Set by the subclass while it pings the controller, and parsed by `_GetFirmwareVersion`. It
	/// holds the version reported by the most recent ping.
	/// </summary>
	protected static string _DownloadFirmwareVersion {
		get;
		set;
	}
	/// <summary>
	/// True only while the binary is being streamed. It stays false during the find and bootloader
	/// steps.
	/// </summary>
	public bool IsBusy { get; protected set; }
	
	/// <summary>
	/// Invoked once at the end of `AutoSearchAsync` with the matching port name, or with null if no
	/// port matched.
	/// </summary>
	public Action<string> onAutoSearchPort;
	public Action onDownload;
	
	private TaskEditor _guiMain;
	
	/// <summary>
	/// Version "1.0" picks the string commander. Every other value, including "2.0", picks the
	/// packet commander.
	/// </summary>
	public static void SelectCommander() {
		if (TSKCommon.PlatformVersion == "1.0")
		{
			Current = TaskStringCommander.Instance;
		}
		else if (TSKCommon.PlatformVersion == "2.0")
		{
			Current = TaskPacketCommander.Instance;
		}
		else
		{
			Current = TaskPacketCommander.Instance;
		}
	}
	
	#region Searh Port
	/// <summary>
	/// Tries each port in order and stops at the first one where both the connect request and the
	/// controller check succeed. The link is closed after every attempt whether or not it matched,
	/// so the caller receives only the port name and has to reconnect to it.
	/// </summary>
	public IEnumerator AutoSearchAsync(string[] portNames) {
		DownloadControllerName = TSKCommon.Platform;
		_DownloadProtocolVersion = TSKCommon.PlatformVersion;
		
		GUIMain.progressWindow.SetText("Searching...", string.Empty);
		GUIMain.progressWindow.Open();
		
		string findedPort = null;
		for(int ix=0; ix<portNames.Length; ++ix) {
			// Shows the share of ports already tried, for example "25.0%" with the second of four
			// ports.
			GUIMain.progressWindow.contentLabel.text = string.Format("{0:f1}%\n{1}", ix / (float)portNames.Length * 100, portNames[ix]);
			CoroutineBool succeed = new CoroutineBool();
			yield return StartCoroutine(SingletonBase<PlatformPluginsManager>.Instance.RequestConnectBluetooth(portNames[ix], succeed));
			if(succeed.data) {
				Debug.Log(portNames[ix]+": O");
				
				CoroutineBool finded = new CoroutineBool();
				yield return StartCoroutine(TryFindController(finded));
				// Clears pending input before disconnecting so that the next port's checks do not
				// read leftover bytes.
				if(PlatformPluginsManager.bluetooth.IsOpen()) {
					PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
					yield return StartCoroutine(PlatformPluginsManager.bluetooth.DoDisconnect());
				}
				if(finded.data) {
					findedPort = portNames[ix];
					break;
				}
			}
		}
		
		GUIMain.progressWindow.Close();
		yield return StartCoroutine(PlatformPluginsManager.bluetooth.DoDisconnect());
		if(onAutoSearchPort != null) {
			onAutoSearchPort(findedPort);
		}
	}
	#endregion
	
	#region Task Download
	/// <summary>
	/// Each failure branch logs its own message, and the progress window is closed and `onDownload`
	/// fires on every path, success or not.
	/// </summary>
	public IEnumerator DownloadTaskAsync() {
		DownloadControllerName = TSKCommon.Platform;
		_DownloadProtocolVersion = TSKCommon.PlatformVersion;
		
		GUIMain.progressWindow.SetText("Downloading...", string.Empty);
		GUIMain.progressWindow.Open();
		
		CoroutineBool finded = new CoroutineBool();
		yield return StartCoroutine(TryFindController(finded));
		if(finded.data) {
			double firmwareVersion = _GetFirmwareVersion();
			double mustVersion = _GetMustVersion();
			// For example, a name whose minimum is 16 and a reported firmware of "21" passes. A
			// firmware that cannot be parsed gives 0, so it fails any positive minimum.
			if(firmwareVersion >= mustVersion) {
				CoroutineBool entered = new CoroutineBool();
				yield return StartCoroutine(TryEnterBootloader(entered));
				if(entered.data) {
					IsBusy = true;
					CoroutineBool downloaded = new CoroutineBool();
					yield return StartCoroutine(DownloadStreamAsync(downloaded));
					if(downloaded.data) {
						GUIMainBase.Log(GUIMainBase.LogType.Notice, "msg_SucceedDownload", true);
						// The port name is saved only after a successful download.
						GUIMain.portWindow.SavePortName();
					}
					else {
						GUIMainBase.Log(GUIMainBase.LogType.Error, "msg_FailedDownload", true);
					}
					IsBusy = false;
				}
				else {
					GUIMainBase.Log(GUIMainBase.LogType.Error, "msg_FailedDownload", true);
				}
			}
			else {
				GUIMainBase.Log(GUIMainBase.LogType.Error, string.Format(SingletonBase<Localization>.Instance.Get("msg_InvalidFirmwareVersion"), DownloadControllerName, firmwareVersion, mustVersion), false);
				// This branch disconnects itself because no `OnFail` helper runs here.
				yield return StartCoroutine(PlatformPluginsManager.bluetooth.DoDisconnect());
			}
		}
		else {
			GUIMainBase.Log(GUIMainBase.LogType.Error, "msg_NotFoundControllerInformation", true);
		}
		
		GUIMain.progressWindow.Close();
		if(onDownload != null) {
			onDownload();
		}
	}
	#endregion
	
	#region Implements
	/// <summary>
	/// Runs the subclass search. On failure it hands off to `OnFailFindController`, so callers only
	/// need to check `succeed`.
	/// </summary>
	protected IEnumerator TryFindController(CoroutineBool succeed) {
		Debug.Log("TryFindController : " + DownloadControllerName + ":" + _DownloadProtocolVersion);
		yield return StartCoroutine(FindController(succeed));
		if(!succeed.data) {
			yield return StartCoroutine(OnFailFindController());
		}
		else {
			Debug.LogWarning("Download Task 2/4 : Finded Controller");
		}
	}
	protected abstract IEnumerator FindController(CoroutineBool succeed);
	/// <summary>
	/// If the link is still open, it sends "G", waits briefly when the write succeeds, then
	/// disconnects. Either way the port is closed after a failed search.
	/// </summary>
	protected IEnumerator OnFailFindController() {
		if(PlatformPluginsManager.bluetooth.IsOpen()) {
			if(PlatformPluginsManager.bluetooth.WriteLineSafe("G", true)) {
				yield return new WaitForSeconds(0.25f);
			}
			yield return StartCoroutine(PlatformPluginsManager.bluetooth.DoDisconnect());
		}
	}

    /// <summary>
    /// Same pattern as `TryFindController`, but for bootloader entry. The failure helper sends
    /// "app" instead of "G".
    /// </summary>
    protected IEnumerator TryEnterBootloader(CoroutineBool succeed)
    {
		yield return StartCoroutine(EnterBootloader(succeed));
		if(!succeed.data) {
			yield return StartCoroutine(OnFailEnterBootloader());
		}
		else {
			Debug.LogWarning("Download Task 3/4 : Entered Bootloader");
		}
	}
	protected abstract IEnumerator EnterBootloader(CoroutineBool succeed);
	protected IEnumerator OnFailEnterBootloader() {
		if(PlatformPluginsManager.bluetooth.IsOpen()) {
			if(PlatformPluginsManager.bluetooth.WriteLineSafe("app", true)) {
				yield return new WaitForSeconds(0.25f);
			}
			yield return StartCoroutine(PlatformPluginsManager.bluetooth.DoDisconnect());
		}
	}

    /// <summary>
    /// Builds the final binary, streams it with up to three attempts, then always runs the per-name
    /// closing sequence and disconnects, even when streaming failed. `succeed` carries the result
    /// back through all of these steps.
    /// </summary>
    protected IEnumerator DownloadStreamAsync(CoroutineBool succeed)
    {
		byte[] taskBinary = TSKCompiler.binList.ToArray();
		// Only the chunked-protocol name sends the compiler output unchanged. All other names get
		// padding and a trailing checksum byte.
		if(DownloadControllerName != "CM-100") {
			_AppendMinimumBinary(ref taskBinary);
			_AppendBytesum(ref taskBinary);
		}
		int total = taskBinary.Length;
		// After `_AppendBytesum` this last byte is the checksum. For the unpadded name it is
		// simply the last byte of the task.
		int byteSum = taskBinary[taskBinary.Length - 1];
		Debug.Log("Platform : " + DownloadControllerName + ", Length : " + total.ToString("X2") + ", ByteSum : " + byteSum.ToString("X2"));
		// An attempt is retried only when it ends without setting `done`, which happens when the
		// controller gives no expected reply. A failed write sets `done` and stops the retries at
		// once.
		for(int ix=0; ix<3; ++ix) {
			CoroutineBool done = new CoroutineBool();
			yield return StartCoroutine(_DownloadStreamProcess(taskBinary, done, succeed));
			if(done.data)
				break;
			Debug.LogWarning("Retry download. " + (ix + 1));
		}
		Debug.LogWarning("Download Task 4/4 : Done Download " + succeed.data);
		yield return StartCoroutine(_EndDownloadStream(succeed));
		yield return StartCoroutine(PlatformPluginsManager.bluetooth.DoDisconnect());
	}
	private double _GetFirmwareVersion() {
		double firmwareVersion = -1;
		// `TryParse` sets its out value to 0 on failure, so the -1 above never survives. A null or
		// unreadable version returns 0.
		double.TryParse(_DownloadFirmwareVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out firmwareVersion);
		return firmwareVersion;
	}
	/// <summary>
	/// Minimum firmware per controller name, compared with `&gt;=` in `DownloadTaskAsync`. Unknown
	/// names get 0, so any parsed version passes for them.
	/// </summary>
	private double _GetMustVersion() {
		switch(DownloadControllerName) {
		case "CM-50":
			return 68;
		case "CM-150":
			return 16;
		case "CM-200":
			return 61;
		case "CM-5":
			return 1.1968;
		case "CM-510":
			return 1.1968;
		case "CM-530":
			return 1.1968;
		case "CM-700":
			return 1.1968;
		case "OpenCM7.0":
			return 3;
		case "OpenCM9.04":
			return 3;
		case "OpenCM10.0":
			return 3;
		default:
			return 0;
		}
	}
	/// <summary>
	/// Pads short binaries to 63 bytes with 0xFF. For example, a 10-byte task gets 53 bytes of
	/// 0xFF, and the appended checksum then makes it 64.
	/// </summary>
	private void _AppendMinimumBinary(ref byte[] taskBinary) {
		int checkMinimunLength = 63;
		if(taskBinary.Length < checkMinimunLength) {
			int originalLength = taskBinary.Length;
			Array.Resize(ref taskBinary, checkMinimunLength);
			for(int ix=originalLength; ix<checkMinimunLength; ++ix) {
				taskBinary[ix] = 0xFF;
			}
		}
	}
	/// <summary>
	/// Appends the low byte of the sum of all bytes, padding included. For example, bytes 0xF0 and
	/// 0x20 sum to 0x110, so 0x10 is appended.
	/// </summary>
	private void _AppendBytesum(ref byte[] taskBinary) {
		int byteSum = 0;
		for(int ix=0; ix<taskBinary.Length; ++ix) {
			byteSum += taskBinary[ix];
			byteSum &= 0xFF;
		}
		Array.Resize(ref taskBinary, taskBinary.Length + 1);
		taskBinary[taskBinary.Length - 1] = (byte)(byteSum & 0xFF);
	}
	/// <summary>
	/// Chooses the transfer protocol by name. A name that matches neither case reaches the throw.
	/// </summary>
	private IEnumerator _DownloadStreamProcess(byte[] taskBinary, CoroutineBool done, CoroutineBool succeed) {
		PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
		switch(DownloadControllerName) {
		case "CM-100":
			yield return StartCoroutine(_DownloadCM100Type(taskBinary, done, succeed));
			yield break;
		case "CM-50":
		case "CM-150":
		case "CM-200":
		case "CM-5":
		case "CM-510":
		case "CM-530":
		case "CM-700":
		case "OpenCM7.0":
		case "OpenCM9.04":
		case "OpenCM10.0":
			yield return StartCoroutine(_DownloadDefaultType(taskBinary, done, succeed));
			yield break;
		}
		throw new NotImplementedException("_downloadPlatform : " + DownloadControllerName);
	}
    
	/// <summary>
	/// Sends "Z", then up to 64 bytes per chunk plus a one-byte checksum, and waits for "O:" after
	/// each chunk. Between chunks it sends "X" and clears the input. Success means every byte went
	/// out and was acknowledged.
	/// </summary>
	private IEnumerator _DownloadCM100Type(byte[] taskBinary, CoroutineBool done, CoroutineBool succeed) {
		int progressValue = 0;
		if (!PlatformPluginsManager.bluetooth.WriteSafe("Z", true)) {
			done.data = true;
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
		const int maxBufSize = 64;
		while(progressValue < taskBinary.Length) {
			GUIMain.progressWindow.contentLabel.text = string.Format("{0:f1}%", progressValue / (float)taskBinary.Length * 100);
			// For example, 150 bytes go out as chunks of 64, 64 and 22.
			int bufSize = taskBinary.Length - progressValue >= maxBufSize ? maxBufSize : taskBinary.Length - progressValue;
			byte[] sendBuffer = new byte[bufSize + 1];
			byte byteSum = 0;
			for(int ix=0; ix<bufSize; ++ix) {
				sendBuffer[ix] = (byte)((taskBinary[progressValue + ix]) & 0xFF);
				byteSum += sendBuffer[ix];
			}
			// The byte addition wraps, so this holds the chunk sum modulo 256.
			sendBuffer[sendBuffer.Length - 1] = byteSum;
			
			if(!PlatformPluginsManager.bluetooth.WriteSafe(sendBuffer, sendBuffer.Length, false)) {
				done.data = true;
				yield break;
			}
			yield return new WaitForSeconds(0.02f);
			CoroutineInt rxCount = new CoroutineInt();
			rxCount.data = -1;
			yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReadToAsync(null, rxCount, "O:"));
			// This path does not set `done`, so `DownloadStreamAsync` retries the whole transfer
			// from "Z".
			if(rxCount.data < 0) {
                succeed.data = false;
				yield break;
			}
			progressValue += bufSize;
			if(progressValue < taskBinary.Length) {
				if(!PlatformPluginsManager.bluetooth.WriteSafe("X", false)) {
					done.data = true;
					yield break;
				}
				yield return new WaitForSeconds(0.1f);
				PlatformPluginsManager.bluetooth.DiscardInBuffer(false);
			}
		}
		yield return new WaitForSeconds(1);
		succeed.data = progressValue >= taskBinary.Length;
		if(succeed.data) {
			GUIMain.progressWindow.contentLabel.text = string.Format("100.0%");
		}
		done.data = true;
    }
	/// <summary>
	/// Sends an empty line, then the load command from `_GetCommand`, and gives the controller one
	/// second after the "Ready" check. It then streams the bytes unacknowledged and finally waits
	/// for "Success".
	/// </summary>
	private IEnumerator _DownloadDefaultType(byte[] taskBinary, CoroutineBool done, CoroutineBool succeed) {
		int progressValue = 0;
		if(!PlatformPluginsManager.bluetooth.WriteLineSafe(string.Empty, false)) {
			done.data = true;
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		if(!PlatformPluginsManager.bluetooth.WriteSafe(_GetCommand(taskBinary), true)) {
			done.data = true;
			yield break;
		}
		yield return new WaitForSeconds(0.1f);
		
		CoroutineBool response = new CoroutineBool();
		yield return StartCoroutine(_CheckCommandResponse(response));
		// The "Ready" result is only logged. Streaming goes ahead either way.
		if(response.data) {
			Debug.Log("Ready O");
		}
		else {
			Debug.Log("Ready X");
		}
		yield return new WaitForSeconds(1);
		PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
		// BLE links get 32-byte chunks and others get 256. A 300-byte binary over BLE goes out as
		// nine chunks of 32 and one of 12.
		int maxBufSize = PlatformPluginsManager.bluetooth.BluetoothType == BluetoothGeneration.BLE ? 32 : 256;
		while(progressValue < taskBinary.Length) {
			GUIMain.progressWindow.contentLabel.text = string.Format("{0:f1}%", progressValue / (float)taskBinary.Length * 100);
			int bufSize = taskBinary.Length - progressValue >= maxBufSize ? maxBufSize : taskBinary.Length - progressValue;
			byte[] sendBuffer = new byte[bufSize];
			for(int ix=0; ix<bufSize; ++ix) {
				sendBuffer[ix] = (byte)((taskBinary[progressValue + ix]) & 0xFF);
			}
			if(!PlatformPluginsManager.bluetooth.WriteSafe(sendBuffer, sendBuffer.Length, false)) {
				done.data = true;
				yield break;
			}
			progressValue += bufSize;
			// Over BLE it yields one frame after each chunk instead of writing them all in a
			// single frame.
			if(PlatformPluginsManager.bluetooth.BluetoothType == BluetoothGeneration.BLE) {
				yield return null;
			}
        }
		yield return new WaitForSeconds(1.5f);
        if (progressValue >= taskBinary.Length)
        {
			CoroutineInt rxCount = new CoroutineInt();
			rxCount.data = -1;
			yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReadToAsync(null, rxCount, "Success"));
			succeed.data = rxCount.data >= 0;
			if (succeed.data)
			{
				GUIMain.progressWindow.contentLabel.text = string.Format("100.0%");
			}
		}
		done.data = true;
    }
	/// <summary>
	/// Builds the load command with a lowercase hex address and length. For example, address
	/// 0x0800C000 and a 64-byte binary give "ld 800c000 40\n".
	/// </summary>
	private string _GetCommand(byte[] taskBinary) {
		switch(DownloadControllerName) {
		case "CM-50":
		case "CM-150":
		case "CM-200":
		case "OpenCM7.0":
			return string.Format("ld {0:x} {1:x}\n", _GetDownloadAddress(), taskBinary.Length);
		case "OpenCM9.04":
			// The length excludes the checksum byte that `_AppendBytesum` appended.
			return string.Format("ld {0:x} {1:x}\n", _GetDownloadAddress(), taskBinary.Length - 1);
		case "OpenCM10.0":
			return string.Format("ld {0:x} {1:x}\n", _GetDownloadAddress(), taskBinary.Length - 1);
		case "CM-530":
			return string.Format("ld {0:x} {1:x}\n", _GetDownloadAddress(), taskBinary.Length + 2048);
		case "CM-5":
		case "CM-510":
		case "CM-700":
			// These names get only the address, with no length.
			return string.Format("ld {0:x}\n", _GetDownloadAddress());
		}
		throw new NotImplementedException("_downloadPlatform : " + DownloadControllerName);
	}
	/// <summary>
	/// Per-name load address used by `_GetCommand`. An unlisted name throws `KeyNotFoundException`.
	/// </summary>
	private int _GetDownloadAddress() {
		switch(DownloadControllerName) {
		case "CM-50":
			return 0x0800C000;
		case "CM-150":
			return 0x0800E800;
		case "CM-200":
			return 0x0800C000;
		case "CM-5":
			return 0x0000C000;
		case "CM-510":
			return 0x0001A000;
		case "CM-530":
			return 0x08023000;
		case "CM-700":
			return 0x0001A000;
		case "OpenCM7.0":
			return 0x0800F000;
		case "OpenCM9.04":
			return 0x0800D800;
		case "OpenCM10.0":
			return 0x08017000;
		default:
			throw new KeyNotFoundException("" + DownloadControllerName);
		}
    }
#endregion

    /// <summary>
    /// These three names have no "Ready" wait and always report a response. The others read until
    /// "Ready" and report whether it arrived.
    /// </summary>
    private IEnumerator _CheckCommandResponse(CoroutineBool succeed) {
		if(DownloadControllerName == "CM-5" || DownloadControllerName == "CM-510" || DownloadControllerName == "CM-700") {
            succeed.data = true;
			yield break;
		}

		CoroutineInt rxCount = new CoroutineInt();
		rxCount.data = -1;
		yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReadToAsync(null, rxCount, "Ready"));
		succeed.data = rxCount.data >= 0;
	}
	private IEnumerator _EndDownloadStream(CoroutineBool succeed) {
		bool prev = succeed.data;
		// Cleared first so that any early `yield break` on a failed write leaves the download
		// reported as failed. The value saved in `prev` is restored only when the sequence
		// completes.
		succeed.data = false;

		Debug.Log("EndDownloadStream : " + DownloadControllerName);
		
		switch(DownloadControllerName) {
		case "CM-100":
			yield return new WaitForSeconds(0.2f);
			break;
		case "CM-50":
		case "CM-530":
		case "CM-5":
		case "CM-510":
		case "CM-700":
			if(!PlatformPluginsManager.bluetooth.WriteLineSafe("app", true)) {
				yield break;
			}
			yield return new WaitForSeconds(0.25f);
			if(!PlatformPluginsManager.bluetooth.WriteLineSafe("go", true)) {
				yield break;
			}
			yield return new WaitForSeconds(0.2f);
			break;
		case "CM-200":
			if(!PlatformPluginsManager.bluetooth.WriteLineSafe("app", true)) {
				yield break;
			}
			yield return new WaitForSeconds(0.25f);
			if(!PlatformPluginsManager.bluetooth.WriteLineSafe("exit", true)) {
				yield break;
			}
			yield return new WaitForSeconds(0.2f);
			break;
		case "CM-150":
			// Firmware 21 and above takes a different closing sequence: "GM", "go", then the
			// packet ping. Older firmware uses "app" then "go".
			if(_GetFirmwareVersion() >= 21) {
				yield return new WaitForSeconds(0.5f);
				if(!PlatformPluginsManager.bluetooth.WriteLineSafe("GM", true)) {
					yield break;
				}
				yield return new WaitForSeconds(0.5f);
				if(!PlatformPluginsManager.bluetooth.WriteLineSafe("go", true)) {
					yield break;
				}
				GUIMain.progressWindow.SetText(SingletonBase<Localization>.Instance.Get("Run Task!"), string.Empty);
				yield return new WaitForSeconds(0.5f);
				if(!PlatformPluginsManager.bluetooth.WriteSafe(TaskPacketCommander.ping, TaskPacketCommander.ping.Length, true)) {
					yield break;
				}
				yield return new WaitForSeconds(0.3f);
			}
			else {
				if(!PlatformPluginsManager.bluetooth.WriteLineSafe("app", true)) {
					yield break;
				}
				yield return new WaitForSeconds(0.25f);
				if(!PlatformPluginsManager.bluetooth.WriteLineSafe("go", true)) {
					yield break;
				}
				yield return new WaitForSeconds(0.2f);
			}
			break;
		case "OpenCM7.0":
			yield return new WaitForSeconds(0.5f);
			if(!PlatformPluginsManager.bluetooth.WriteLineSafe("exit", true)) {
				yield break;
			}
			break;
		case "OpenCM9.04":
		case "OpenCM10.0":
			yield return new WaitForSeconds(0.5f);
			if(!PlatformPluginsManager.bluetooth.WriteLineSafe("AT&GM", true)) {
				yield break;
			}
			// Over micro USB the port is reopened after "AT&GM" before the task is shown as
			// running.
			if(PlatformPluginsManager.bluetooth.isMicroUSB) {
				yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReopenMagicString(false));
				yield return new WaitForSeconds(0.2f);
			}
			GUIMain.progressWindow.SetText(SingletonBase<Localization>.Instance.Get("Run Task!"), string.Empty);
			yield return new WaitForSeconds(1);
			yield return new WaitForSeconds(0.3f);
			break;
		}

		succeed.data = prev;
	}
}
