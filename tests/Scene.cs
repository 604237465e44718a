using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in, the singletons and the serial lines are shared by all: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new scene for each test, as the program's start builds it, with the hardware description loaded.
/// </summary>
static class Scene
{
	static bool _hardwareLoaded;

	public static TaskEditor Load()
	{
		EngineHost.Reset();
		TaskEditor editor = Player.BuildScene();
		if (!_hardwareLoaded)
		{
			HwProperty.Initialize();
			_hardwareLoaded = true;
		}
		return editor;
	}

	/// <summary>
	/// Opens a task program from its text; the header is "version", "platform" and, when given,
	/// "cm_version".
	/// </summary>
	public static void Open(string version, string platform, string cmVersion, params string[] lines)
	{
		string header = "version " + version + "\n" + (cmVersion != null ? "cm_version " + cmVersion + "\n" : string.Empty) + "platform " + platform + "\n";
		TSKCommon.makeSrcTree(new StringReader(header + string.Join("\n", lines) + "\n"));
	}

	/// <summary>
	/// What the program wrote to the log while the action ran.
	/// </summary>
	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}
}
