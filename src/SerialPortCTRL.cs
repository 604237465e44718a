/*
 * Keeps one shared SerialPort set to 57600 baud, 8 data bits, no parity, one stop bit and ASCII,
 * opens or closes it, and records the last failure message in a static field.
 */
using System.Text;
using System.IO.Ports;
using UnityEngine;

public static class SerialPortCTRL {
	
	public const int DEFAULT_BAUDRATE = 57600;
	
	/// <summary>
	/// Empty after a successful open; holds the message of the last failed open or close.
	/// </summary>
	public static string exceptionMessage;
	public static SerialPort port;
	
	/// <summary>
	/// A ReadTimeout of 1 ms makes reads return almost at once, throwing TimeoutException when no
	/// data is waiting; NewLine "\r" terminates ReadLine and WriteLine. The port is created here
	/// but not opened.
	/// </summary>
	private static void setupPort (string _portname) {
		port = new SerialPort (_portname) {
			BaudRate = DEFAULT_BAUDRATE,
			Parity = Parity.None,
			DataBits = 8,
			StopBits = StopBits.One,
			Handshake = Handshake.None,
			DtrEnable = false,
			RtsEnable = false,
			ReadBufferSize = 65536,
			WriteBufferSize = 65536,
			Encoding = Encoding.ASCII,
			WriteTimeout = 200,
			ReadTimeout = 1,
			NewLine = "\r",
		};
	}
	
	/// <summary>
	/// Any existing port is closed and replaced first. On failure the message is stored, logged and
	/// passed to PlatformPluginsManager.Error, false is returned, and port keeps the unopened
	/// instance.
	/// </summary>
	public static bool OpenPort (string _portname) {
		if (port != null) {
			port.Close();
			port = null;
		}
		setupPort(_portname);
		try {
			port.Open();
			exceptionMessage = string.Empty;
			return port.IsOpen;
		} catch (System.Exception e) {
			exceptionMessage = e.Message;
			Debug.Log("OpenPort:"+e.HelpLink+":"+e.GetBaseException());
			PlatformPluginsManager.Error = e;
			return false;
		}
	}
	
	/// <summary>
	/// If port is already null, the NullReferenceException from Close is caught and its message
	/// stored; port ends null either way.
	/// </summary>
	public static void ClosePort () {
		try {
			port.Close();
		} catch (System.Exception e) {
			exceptionMessage = e.Message;
		}
		port = null;
	}
}
