// Stand-in for a robot controller (the device) on the far end of a serial line, for tests and tries:
// not the real firmware. It answers what the task commanders send: "v" with "<name>:<version>"; the text
// bootloader; CM-100's own bootloader; protocol 2.0 ping and write. It keeps the task image that it
// takes, in the file named on its command line, when the image checks out.
//
// Controller.exe PORT NAME VERSION IMAGE [CAPACITY]
//   PORT      the end of the serial line (a pty that socat made)
//   NAME      the controller, as the program names it: CM-530, CM-100, OpenCM9.04, ...
//   VERSION   its firmware version
//   IMAGE     the file that gets the image it took
//   CAPACITY  the largest image in bytes that fits (default: no limit)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

static class Controller
{
	static readonly Dictionary<string, int> PacketModels = new Dictionary<string, int>
	{
		{ "CM-200", 370 }, { "CM-150", 380 }, { "OpenCM9.04", 400 }, { "CM-50", 410 }, { "OpenCM7.0", 420 }, { "OpenCM10.0", 430 },
	};

	static readonly BlockingCollection<byte> _received = new BlockingCollection<byte>();
	static FileStream _output;
	static string _name;
	static string _version;
	static string _imagePath;
	static int _capacity = int.MaxValue;

	static int Main(string[] args)
	{
		if (args.Length < 4)
		{
			Console.Error.WriteLine("usage: Controller.exe PORT NAME VERSION IMAGE [CAPACITY]");
			return 2;
		}
		_name = args[1];
		_version = args[2];
		_imagePath = args[3];
		if (args.Length > 4)
		{
			_capacity = int.Parse(args[4]);
		}
		var input = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
		_output = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
		new Thread(() =>
		{
			var buffer = new byte[256];
			int count;
			while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
			{
				for (int i = 0; i < count; i++)
				{
					_received.Add(buffer[i]);
				}
			}
			_received.CompleteAdding();
		}) { IsBackground = true }.Start();
		Console.WriteLine("Controller " + _name + " " + _version + " on " + args[0]);

		while (true)
		{
			if (PacketModels.ContainsKey(_name))
			{
				PacketApplication();
			}
			else if (_name == "CM-100")
			{
				CM100Bootloader();
			}
			else
			{
				TextApplication();
			}
			TextBootloader();
		}
	}

	/// <summary>
	/// The next byte, or -1 when none came in the time.
	/// </summary>
	static int Next(int milliseconds = Timeout.Infinite)
	{
		byte value;
		if (_received.TryTake(out value, milliseconds))
		{
			return value;
		}
		if (_received.IsCompleted)
		{
			Environment.Exit(0);
		}
		return -1;
	}

	static void Send(string text)
	{
		Send(Encoding.ASCII.GetBytes(text));
	}

	static void Send(byte[] data)
	{
		_output.Write(data, 0, data.Length);
		_output.Flush();
	}

	static bool SumChecks(List<byte> data)
	{
		return data.Count > 1 && (byte)data.Take(data.Count - 1).Sum(b => b) == data[data.Count - 1];
	}

	static void SaveImage(List<byte> image)
	{
		File.WriteAllBytes(_imagePath, image.ToArray());
		Console.WriteLine("Image of " + image.Count + " bytes kept in " + _imagePath);
	}

	/// <summary>
	/// Running the task, text protocol: until a run of '#', or "O" on a CM-530 of firmware 1.1982 or
	/// later, asks for the bootloader.
	/// </summary>
	static void TextApplication()
	{
		bool newBootloader = _name == "CM-530" && double.Parse(_version) >= 1.1982;
		while (true)
		{
			int value = Next();
			if (value == 'v')
			{
				Send(_name + ":" + _version + "\r\n");
			}
			else if (value == '#' || (value == 'O' && newBootloader))
			{
				Console.WriteLine("Bootloader");
				return;
			}
		}
	}

	/// <summary>
	/// The bootloader, a line at a time: an empty line gives the "-" prompt, "ld" takes an image,
	/// "go", "exit", "GM" and "AT&amp;GM" start the task.
	/// </summary>
	static void TextBootloader()
	{
		var line = new StringBuilder();
		while (true)
		{
			int value = Next();
			if (value != '\r' && value != '\n')
			{
				if (value != '#')
				{
					line.Append((char)value);
				}
				continue;
			}
			string command = line.ToString();
			line.Clear();
			Console.WriteLine("Bootloader line: " + command);
			if (command.Length == 0)
			{
				Send("\r\n-");
			}
			else if (command.StartsWith("ld"))
			{
				Send("\r\nReady\r\n");
				Send(TakeImage() ? "\r\nSuccess\r\n" : "\r\nFail\r\n");
			}
			else if (command == "go" || command == "exit" || command == "GM" || command == "AT&GM")
			{
				Console.WriteLine("Running the task");
				return;
			}
		}
	}

	/// <summary>
	/// The bytes up to a pause; they check out when the last is the byte sum of the others and the
	/// image fits.
	/// </summary>
	static bool TakeImage()
	{
		var image = new List<byte>();
		while (true)
		{
			int value = Next(300);
			if (value >= 0)
			{
				image.Add((byte)value);
			}
			else if (image.Count > 0)
			{
				break;
			}
		}
		Console.WriteLine("Took " + image.Count + " bytes");
		if (!SumChecks(image) || image.Count > _capacity)
		{
			return false;
		}
		SaveImage(image);
		return true;
	}

	/// <summary>
	/// CM-100: a run of '#' gives its name after a line break; "Z" starts a download of blocks of up
	/// to 64 bytes, each followed by its byte sum and answered "O:", with "X" between blocks.
	/// </summary>
	static void CM100Bootloader()
	{
		var image = new List<byte>();
		var block = new List<byte>();
		bool loading = false;
		while (true)
		{
			int value = Next(50);
			if (!loading)
			{
				if (value == '#')
				{
					while (Next(50) == '#')
					{
					}
					Send("\r\n[CM100:" + _version + "]");
				}
				else if (value == 'Z')
				{
					loading = true;
					block.Clear();
				}
				continue;
			}
			if (value == 'X' && block.Count == 0)
			{
				continue;
			}
			if (value >= 0)
			{
				block.Add((byte)value);
			}
			if (block.Count == 65 || (value < 0 && block.Count > 1))
			{
				if (SumChecks(block))
				{
					image.AddRange(block.Take(block.Count - 1));
					SaveImage(image);
					Send("O:");
				}
				block.Clear();
			}
		}
	}

	/// <summary>
	/// Running the task, protocol 2.0: a ping to ID 200 gives the model number and firmware version;
	/// the write of 4 to address 21 (the controller mode) starts the bootloader.
	/// </summary>
	static void PacketApplication()
	{
		var packet = new List<byte>();
		byte[] header = { 0xFF, 0xFF, 0xFD, 0x00 };
		while (true)
		{
			packet.Add((byte)Next());
			while (packet.Take(4).Where((b, i) => b != header[i]).Any())
			{
				packet.RemoveAt(0);
			}
			if (packet.Count < 7 || packet.Count < 7 + (packet[5] | packet[6] << 8))
			{
				continue;
			}
			byte[] received = packet.ToArray();
			packet.Clear();
			int crc = Crc(received, received.Length - 2);
			if (received[4] != 200 || received[received.Length - 2] != (crc & 0xFF) || received[received.Length - 1] != crc >> 8)
			{
				continue;
			}
			if (received[7] == 1)
			{
				int model = PacketModels[_name];
				Status((byte)model, (byte)(model >> 8), (byte)double.Parse(_version));
			}
			else if (received[7] == 3)
			{
				Status();
				if ((received[8] | received[9] << 8) == 21 && received[10] == 4)
				{
					Console.WriteLine("Bootloader");
					return;
				}
			}
		}
	}

	static void Status(params byte[] parameters)
	{
		var status = new List<byte> { 0xFF, 0xFF, 0xFD, 0x00, 200, (byte)(parameters.Length + 4), 0, 0x55, 0 };
		status.AddRange(parameters);
		int crc = Crc(status.ToArray(), status.Count);
		status.Add((byte)crc);
		status.Add((byte)(crc >> 8));
		Send(status.ToArray());
	}

	/// <summary>
	/// CRC-16, polynomial 0x8005, as protocol 2.0 checks its packets.
	/// </summary>
	static int Crc(byte[] data, int count)
	{
		int crc = 0;
		for (int i = 0; i < count; i++)
		{
			crc ^= data[i] << 8;
			for (int bit = 0; bit < 8; bit++)
			{
				crc = ((crc & 0x8000) != 0 ? (crc << 1) ^ 0x8005 : crc << 1) & 0xFFFF;
			}
		}
		return crc;
	}
}
