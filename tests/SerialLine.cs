using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

/// <summary>
/// A serial line made of a socat pty pair: the program opens Port; the controller stand-in, when one is
/// started, the other end.
/// </summary>
sealed class SerialLine : IDisposable
{
	static int _count;
	readonly string _folder;
	readonly List<Process> _processes = new List<Process>();

	public SerialLine()
	{
		_folder = Path.Combine(Path.GetTempPath(), "serial-line-" + Process.GetCurrentProcess().Id + "-" + _count++);
		Directory.CreateDirectory(_folder);
		Start("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + DeviceEnd);
		for (int i = 0; i < 100 && !(File.Exists(Port) && File.Exists(DeviceEnd)); i++)
		{
			Thread.Sleep(50);
		}
	}

	public string Port { get { return Path.Combine(_folder, "port"); } }

	string DeviceEnd { get { return Path.Combine(_folder, "device"); } }

	/// <summary>
	/// What the controller took, or null when it kept nothing.
	/// </summary>
	public byte[] Image
	{
		get { return File.Exists(Path.Combine(_folder, "image")) ? File.ReadAllBytes(Path.Combine(_folder, "image")) : null; }
	}

	/// <summary>
	/// A file in the line's folder that holds the task.
	/// </summary>
	public string TaskFile(byte[] task)
	{
		string path = Path.Combine(_folder, "task.bin");
		File.WriteAllBytes(path, task);
		return path;
	}

	/// <summary>
	/// Starts the controller stand-in on the far end, and waits until it listens.
	/// </summary>
	public void StartController(string name, string version, string capacity = "")
	{
		string controller = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Controller.exe");
		Process process = Start("mono", string.Join(" ", controller, DeviceEnd, name, version, Path.Combine(_folder, "image"), capacity));
		var listening = new ManualResetEvent(false);
		process.OutputDataReceived += (sender, line) => listening.Set();
		process.BeginOutputReadLine();
		listening.WaitOne(10000);
	}

	Process Start(string program, string arguments)
	{
		var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
		_processes.Add(process);
		return process;
	}

	public void Dispose()
	{
		foreach (Process process in _processes)
		{
			if (!process.HasExited)
			{
				process.Kill();
			}
			process.WaitForExit();
		}
		Directory.Delete(_folder, true);
	}
}
