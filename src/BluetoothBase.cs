using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The link to a controller over SerialPortCTRL.port. The Write calls return false on a failure
/// instead of throwing; the bool that each call takes says whether it goes to the debug log. The reads
/// are coroutines that wait up to the read timeout.
/// </summary>
public class BluetoothBase
{
	/// <summary>
	/// What the last PingController heard; zero when no controller answered.
	/// </summary>
	public static PingInfo controllerPing = new PingInfo();

	/// <summary>
	/// A board on USB that resets, and comes back as a new connection, when it leaves its bootloader.
	/// </summary>
	public bool isMicroUSB;

	private int _readTimeout = 1000;

	public BluetoothGeneration BluetoothType
	{
		get { return BluetoothGeneration.None; }
	}

	public int BufferCount
	{
		get { return IsOpen() ? SerialPortCTRL.port.BytesToRead : 0; }
	}

	public bool IsOpen()
	{
		return SerialPortCTRL.port != null && SerialPortCTRL.port.IsOpen;
	}

	public void SetReadTimeout(int ms)
	{
		_readTimeout = ms;
	}

	public void ChangeBaudrate(int baudrate)
	{
		try
		{
			SerialPortCTRL.port.BaudRate = baudrate;
		}
		catch (Exception e)
		{
			Debug.LogError("ChangeBaudrate:" + e.Message);
		}
	}

	public void DiscardInBuffer(bool log)
	{
		if (log)
		{
			Debug.Log("DiscardInBuffer");
		}
		if (IsOpen())
		{
			SerialPortCTRL.port.DiscardInBuffer();
		}
	}

	public bool WriteSafe(string text, bool log)
	{
		return _WriteSafe(() => SerialPortCTRL.port.Write(text), text, log);
	}

	public bool WriteSafe(byte[] buffer, int count, bool log)
	{
		return _WriteSafe(() => SerialPortCTRL.port.Write(buffer, 0, count), BitConverter.ToString(buffer, 0, count), log);
	}

	public bool WriteLineSafe(string text, bool log)
	{
		return _WriteSafe(() => WriteLine(text, false), text, log);
	}

	public void WriteLine(string text, bool log)
	{
		if (log)
		{
			Debug.Log("TX:" + text);
		}
		SerialPortCTRL.port.WriteLine(text);
	}

	private bool _WriteSafe(Action write, string text, bool log)
	{
		if (log)
		{
			Debug.Log("TX:" + text);
		}
		try
		{
			write();
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError("Write:" + e.Message);
			PlatformPluginsManager.Error = e;
			return false;
		}
	}

	private string _ReadExisting()
	{
		try
		{
			return BufferCount > 0 ? SerialPortCTRL.port.ReadExisting() : string.Empty;
		}
		catch (Exception e)
		{
			Debug.LogError("Read:" + e.Message);
			return string.Empty;
		}
	}

	/// <summary>
	/// Reads until one of the strings has arrived, then gives the count read and, where it is asked
	/// for, the text; on a time-out the count stays as it was.
	/// </summary>
	public IEnumerator ReadToAsync(CoroutineString received, CoroutineInt count, params string[] targets)
	{
		StringBuilder text = new StringBuilder();
		DateTime deadline = DateTime.Now.AddMilliseconds(_readTimeout);
		while (true)
		{
			text.Append(_ReadExisting());
			string current = text.ToString();
			foreach (string target in targets)
			{
				if (current.Contains(target))
				{
					count.data = current.Length;
					if (received != null)
					{
						received.data = current;
					}
					yield break;
				}
			}
			if (DateTime.Now > deadline)
			{
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// The lines that arrived before the read timeout, or null when none came.
	/// </summary>
	public IEnumerator ParseReceivedData(CoroutineStringArray parsed)
	{
		StringBuilder text = new StringBuilder();
		DateTime deadline = DateTime.Now.AddMilliseconds(_readTimeout);
		while (DateTime.Now < deadline)
		{
			text.Append(_ReadExisting());
			yield return null;
		}
		text.Append(_ReadExisting());
		string[] lines = text.ToString().Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		parsed.data = lines.Length > 0 ? lines : null;
	}

	/// <summary>
	/// Up to count bytes of what has arrived, as text.
	/// </summary>
	public IEnumerator ReadExistingStringAsync(CoroutineString received, int count)
	{
		received.data = string.Empty;
		try
		{
			byte[] buffer = new byte[Math.Min(count, BufferCount)];
			int read = buffer.Length > 0 ? SerialPortCTRL.port.Read(buffer, 0, buffer.Length) : 0;
			received.data = Encoding.ASCII.GetString(buffer, 0, read);
		}
		catch (Exception e)
		{
			Debug.LogError("Read:" + e.Message);
		}
		yield break;
	}

	/// <summary>
	/// Pings the controller, ID 200, in protocol 2.0 and reads its status packet: the model number in
	/// its first two parameters, the firmware version in the third.
	/// </summary>
	public IEnumerator PingController(CoroutineCommResult result)
	{
		controllerPing = new PingInfo();
		if (!WriteSafe(TaskPacketCommander.ping, TaskPacketCommander.ping.Length, true))
		{
			result.data = COMM_RESULT.TX_FAIL;
			yield break;
		}
		result.data = COMM_RESULT.RX_TIMEOUT;
		List<byte> received = new List<byte>();
		DateTime deadline = DateTime.Now.AddMilliseconds(_readTimeout);
		while (DateTime.Now <= deadline)
		{
			yield return null;
			int available = BufferCount;
			if (available > 0)
			{
				byte[] buffer = new byte[available];
				received.AddRange(new ArraySegment<byte>(buffer, 0, SerialPortCTRL.port.Read(buffer, 0, available)));
			}
			int start = _FindHeader(received);
			if (start < 0 || received.Count < start + (int)PKT_INDEX.INSTRUCTION)
			{
				continue;
			}
			int length = received[start + (int)PKT_INDEX.LENGTH_L] | received[start + (int)PKT_INDEX.LENGTH_H] << 8;
			if (received.Count < start + (int)PKT_INDEX.INSTRUCTION + length)
			{
				continue;
			}
			byte[] status = received.GetRange(start, (int)PKT_INDEX.INSTRUCTION + length).ToArray();
			ushort crc = CalculateCRC(status, status.Length - 2);
			if (length < 7 || status[status.Length - 2] != (crc & 0xFF) || status[status.Length - 1] != crc >> 8)
			{
				result.data = COMM_RESULT.RX_CORRUPT;
				yield break;
			}
			int parameter = (int)PKT_INDEX.PARAMETER + 1;
			controllerPing.modelNumber = status[parameter] | status[parameter + 1] << 8;
			controllerPing.firmwareVersion = status[parameter + 2];
			result.data = COMM_RESULT.RX_SUCCESS;
			yield break;
		}
	}

	private static int _FindHeader(List<byte> received)
	{
		for (int ix = 0; ix + 3 < received.Count; ++ix)
		{
			if (received[ix] == 0xFF && received[ix + 1] == 0xFF && received[ix + 2] == 0xFD && received[ix + 3] == 0x00)
			{
				return ix;
			}
		}
		return -1;
	}

	/// <summary>
	/// The CRC-16 of protocol 2.0 (polynomial 0x8005) over the first count bytes of a packet.
	/// </summary>
	public static ushort CalculateCRC(byte[] packet, int count)
	{
		int crc = 0;
		for (int ix = 0; ix < count; ++ix)
		{
			crc ^= packet[ix] << 8;
			for (int bit = 0; bit < 8; ++bit)
			{
				crc = ((crc & 0x8000) != 0 ? (crc << 1) ^ 0x8005 : crc << 1) & 0xFFFF;
			}
		}
		return (ushort)crc;
	}

	public IEnumerator DoDisconnect()
	{
		if (SerialPortCTRL.port != null)
		{
			SerialPortCTRL.ClosePort();
		}
		yield break;
	}

	/// <summary>
	/// Closes the port, and opens the same one again once the board is back after its reset.
	/// </summary>
	public IEnumerator ReopenMagicString(bool log)
	{
		if (SerialPortCTRL.port == null)
		{
			yield break;
		}
		string portName = SerialPortCTRL.port.PortName;
		if (log)
		{
			Debug.Log("Reopen " + portName);
		}
		SerialPortCTRL.ClosePort();
		DateTime deadline = DateTime.Now.AddSeconds(5);
		do
		{
			yield return new WaitForSeconds(0.2f);
		}
		while (!SerialPortCTRL.OpenPort(portName) && DateTime.Now < deadline);
	}
}
