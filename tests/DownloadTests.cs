using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	/// <summary>
	/// ShortTask holds 1 to 10, which sum to 55. LongTask holds i × 7 for i from 0 to 99, and the
	/// cast wraps values past 255 (i = 37 gives 259, which is kept as 3).
	/// </summary>
	static readonly byte[] ShortTask = Enumerable.Range(1, 10).Select(i => (byte)i).ToArray();
	static readonly byte[] LongTask = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();

	readonly TaskEditor _editor = Scene.Load();

	/// <summary>
	/// The task followed by its byte sum.
	/// </summary>
	static byte[] Summed(byte[] task)
	{
		// Sum gives an int, and the cast keeps its low eight bits, so a sum of 13570 is appended
		// as 2.
		return task.Concat(new[] { (byte)task.Sum(b => b) }).ToArray();
	}

	[Fact]
	public void ACommanderIsPickedByPlatformVersion()
	{
		Scene.Open("4.0", "CM-530", "1.0");
		TaskCommanderBase.SelectCommander();
		Assert.IsType<TaskStringCommander>(TaskCommanderBase.Current);

		Scene.Open("4.0", "OpenCM9.04", "2.0");
		TaskCommanderBase.SelectCommander();
		Assert.IsType<TaskPacketCommander>(TaskCommanderBase.Current);
	}

	[Fact]
	public void ACM530TakesAPaddedAndSummedTaskByText()
	{
		Scene.Open("4.0", "CM-530", "1.0");
		using (var line = new SerialLine())
		{
			line.StartController("CM-530", "1.1982");

			string log = Scene.Log(() => Assert.Equal(0, Player.Download(_editor, line.TaskFile(ShortTask), line.Port)));

			// The ten task bytes are padded with 53 bytes of 0xFF to 63, then summed: 55 + 53 ×
			// 255 = 13570, whose low byte is 2. The expected image is therefore 64 bytes ending in
			// 2.
			Assert.Equal(Summed(ShortTask.Concat(Enumerable.Repeat((byte)0xFF, 53)).ToArray()), line.Image);
			Assert.Contains("The task was downloaded.", log);
			Assert.Equal(line.Port, PlayerPrefs.GetString(PortWindow.PortNameKey, string.Empty));
		}
	}

	[Fact]
	public void ACM100TakesTheTaskInSummedBlocks()
	{
		// This is version 2.05 with no cm_version line, and the expected image is the 100 task
		// bytes alone, with no sum byte after them.
		Scene.Open("2.05", "ollo", null);
		using (var line = new SerialLine())
		{
			line.StartController("CM-100", "1");

			Assert.Equal(0, Player.Download(_editor, line.TaskFile(LongTask), line.Port));

			Assert.Equal(LongTask, line.Image);
		}
	}

	[Fact]
	public void AnOpenCM904TakesTheTaskAfterPackets()
	{
		Scene.Open("4.0", "OpenCM9.04", "2.0");
		using (var line = new SerialLine())
		{
			line.StartController("OpenCM9.04", "3");

			Assert.Equal(0, Player.Download(_editor, line.TaskFile(LongTask), line.Port));

			Assert.Equal(Summed(LongTask), line.Image);
		}
	}

	[Fact]
	public void TheSearchFindsThePortOfTheProgramsController()
	{
		Scene.Open("4.0", "CM-530", "1.0");
		using (var other = new SerialLine())
		using (var right = new SerialLine())
		{
			other.StartController("CM-510", "1.2");
			right.StartController("CM-530", "1.2");

			string log = Scene.Log(() => Assert.Equal(0, Player.Search(new[] { other.Port, right.Port })));

			Assert.Contains("Port found: " + right.Port, log);
		}
	}

	[Fact]
	public void OldFirmwareGetsNothing()
	{
		Scene.Open("4.0", "CM-530", "1.0");
		using (var line = new SerialLine())
		{
			line.StartController("CM-530", "1.19");

			string log = Scene.Log(() => Assert.Equal(1, Player.Download(_editor, line.TaskFile(ShortTask), line.Port)));

			Assert.Contains("The firmware of the CM-530 is version 1.19; version 1.1968 or later is needed.", log);
			Assert.Null(line.Image);
		}
	}

	[Fact]
	public void VersionsAreReadTheSameWhereADotGroupsDigits()
	{
		Scene.Open("4.0", "CM-530", "1.0");
		CultureInfo culture = CultureInfo.CurrentCulture;
		// In de-DE a dot groups thousands, so reading "1.19" by the current culture could give 119
		// and pass the check. The test expects the same outcomes as elsewhere, and the finally
		// restores the culture for later tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			using (var line = new SerialLine())
			{
				// Older than the new download process: the board takes the task after the '#' run.
				line.StartController("CM-530", "1.197");
				Assert.Equal(0, Player.Download(_editor, line.TaskFile(ShortTask), line.Port));
			}
			using (var line = new SerialLine())
			{
				line.StartController("CM-530", "1.19");
				Assert.Equal(1, Player.Download(_editor, line.TaskFile(ShortTask), line.Port));
				Assert.Null(line.Image);
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void NoControllerAnswering()
	{
		Scene.Open("4.0", "CM-530", "1.0");
		using (var line = new SerialLine())
		{
			string log = Scene.Log(() => Assert.Equal(1, Player.Download(_editor, line.TaskFile(ShortTask), line.Port)));

			Assert.Contains("No controller answered.", log);
		}
	}

	[Fact]
	public void ADownloadThatTheControllerDoesNotConfirmFails()
	{
		Scene.Open("4.0", "CM-530", "1.0");
		using (var line = new SerialLine())
		{
			line.StartController("CM-530", "1.1982", "16");

			string log = Scene.Log(() => Assert.Equal(1, Player.Download(_editor, line.TaskFile(ShortTask), line.Port)));

			Assert.Contains("The download failed.", log);
			// PlayerPrefs last for the whole run, so another test may already have saved its port.
			// Each SerialLine folder carries a new number, so no earlier port can equal this one.
			Assert.NotEqual(line.Port, PlayerPrefs.GetString(PortWindow.PortNameKey, string.Empty));
		}
	}

	[Fact]
	public void APortThatDoesNotExistDoesNotOpen()
	{
		// The error is cleared first, so the NotNull check can only pass if this failed open set
		// it.
		PlatformPluginsManager.Error = null;

		Assert.False(SerialPortCTRL.OpenPort("/dev/no-such-port"));

		Assert.NotEmpty(SerialPortCTRL.exceptionMessage);
		Assert.NotNull(PlatformPluginsManager.Error);
	}

	[Fact]
	public void TheCRCIsThatOfTheCommandersPackets()
	{
		foreach (byte[] packet in new[] { TaskPacketCommander.ping, TaskPacketCommander.bootloader, TaskPacketCommander.playMode })
		{
			ushort crc = BluetoothBase.CalculateCRC(packet, packet.Length - 2);
			// Shift binds tighter than |, so the last two bytes are read low byte first. The CRC
			// of everything before them must equal that 16-bit value.
			Assert.Equal(packet[packet.Length - 2] | packet[packet.Length - 1] << 8, crc);
		}
	}
}
