// The start: plays the part of the scene and of the engine's loop around the program's own classes.
//   Player.exe PROGRAM.tsk                         opens the program and prints it and its outline
//   Player.exe PROGRAM.tsk search PORT...          finds the port of the program's controller
//   Player.exe PROGRAM.tsk download TASK.bin PORT  downloads the compiled task over the port
//   Player.exe update                              checks for an update, and starts it
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds the editor's scene objects, runs engine frames around their coroutines for the chosen
/// command, and returns an exit code: 2 for a usage error, 1 for a failure, 0 otherwise.
/// </summary>
public static class Player
{
	/// <summary>
	/// The time limit, in seconds, that every EngineHost.RunUntil call here passes along with its
	/// stop condition.
	/// </summary>
	const double MaxSeconds = 600;

	/// <summary>
	/// The objects of the editor's scene, as Unity would load them.
	/// </summary>
	public static TaskEditor BuildScene()
	{
		// Each component goes on its own new GameObject, so PlatformPluginsManager and
		// Localization answer their SingletonBase Instance with these objects instead of creating
		// new ones.
		new GameObject("UI Root").AddComponent<UIRoot>();
		var editor = new GameObject("TaskEditor").AddComponent<TaskEditor>();
		editor.progressWindow = new GameObject("ProgressWindow").AddComponent<ProgressWindow>();
		// Both labels exist before any SetText, which writes to them without a null check.
		editor.progressWindow.titleLabel = NGUITools.AddWidget<UILabel>(editor.progressWindow.gameObject);
		editor.progressWindow.contentLabel = NGUITools.AddWidget<UILabel>(editor.progressWindow.gameObject);
		// The window starts hidden; Close only deactivates its GameObject.
		editor.progressWindow.Close();
		editor.portWindow = new GameObject("PortWindow").AddComponent<PortWindow>();
		new GameObject("PlatformPluginsManager").AddComponent<PlatformPluginsManager>();
		new GameObject("TaskStringCommander").AddComponent<TaskStringCommander>();
		new GameObject("TaskPacketCommander").AddComponent<TaskPacketCommander>();
		new GameObject("UpdateCheck").AddComponent<UpdateCheck>();
		new GameObject("Localization").AddComponent<Localization>();
		return editor;
	}

	/// <summary>
	/// Runs frames until the coroutine has ended, or the application quits.
	/// </summary>
	public static void Play(MonoBehaviour owner, IEnumerator routine)
	{
		// Then sets the flag only after the routine has run to its end, so RunUntil stops on that
		// or when MaxSeconds runs out.
		bool finished = false;
		owner.StartCoroutine(Then(owner, routine, () => finished = true));
		EngineHost.RunUntil(() => finished, MaxSeconds);
	}

	static IEnumerator Then(MonoBehaviour owner, IEnumerator routine, Action after)
	{
		// Yielding the nested coroutine suspends this one until the routine finishes, so after
		// always runs last.
		yield return owner.StartCoroutine(routine);
		after();
	}

	static int Main(string[] args)
	{
		// The scene is built before any argument is checked, so every command, update included,
		// finds its objects in place.
		TaskEditor editor = BuildScene();
		HwProperty.Initialize();
		if (args.Length == 1 && args[0] == "update")
		{
			return Update();
		}
		if (args.Length == 0)
		{
			return Usage();
		}
		try
		{
			// Opening and parsing share one try, so a missing file and a parse error both print
			// the message and return 1.
			using (var reader = new StreamReader(args[0]))
			{
				TSKCommon.makeSrcTree(reader);
			}
		}
		catch (Exception e)
		{
			Console.WriteLine("Cannot open " + args[0] + ": " + e.Message);
			return 1;
		}
		if (args.Length == 1)
		{
			Console.Write(TSKCommon.srcTreeToString());
			Console.WriteLine("Functions: " + string.Join(", ", TSKCommon.getFunctionList()));
			Console.WriteLine("Labels: " + string.Join(", ", TSKCommon.getLabelList()));
			Console.WriteLine("Variables: " + string.Join(", ", TSKCommon.getVarList()));
			return 0;
		}
		// Example: "Player.exe a.tsk search COM3 COM4" has four arguments, so portNames becomes {
		// "COM3", "COM4" }.
		if (args[1] == "search" && args.Length > 2)
		{
			string[] portNames = new string[args.Length - 2];
			Array.Copy(args, 2, portNames, 0, portNames.Length);
			return Search(portNames);
		}
		if (args[1] == "download" && args.Length == 4)
		{
			return Download(editor, args[2], args[3]);
		}
		return Usage();
	}

	static int Usage()
	{
		Console.WriteLine("Player.exe PROGRAM.tsk [search PORT... | download TASK.bin PORT] | Player.exe update");
		return 2;
	}

	public static int Search(string[] portNames)
	{
		TaskCommanderBase.SelectCommander();
		string found = null;
		bool done = false;
		// The callback sets both locals; if MaxSeconds passes first, found stays null and the
		// result is 1.
		TaskCommanderBase.Current.onAutoSearchPort = port => { found = port; done = true; };
		TaskCommanderBase.Current.StartCoroutine(TaskCommanderBase.Current.AutoSearchAsync(portNames));
		EngineHost.RunUntil(() => done, MaxSeconds);
		Console.WriteLine(found != null ? "Port found: " + found : "No port has the " + TSKCommon.Platform + ".");
		return found != null ? 0 : 1;
	}

	public static int Download(TaskEditor editor, string taskPath, string portName)
	{
		// The port name goes to the port window first, where PortWindow.SavePortName can store it.
		editor.portWindow.portName = portName;
		var connected = new CoroutineBool();
		// On a computer the flag is the result of SerialPortCTRL.OpenPort; on other platforms
		// RequestConnectBluetooth leaves it false, and the download stops here with 1.
		Play(PlatformPluginsManager.Instance, PlatformPluginsManager.Instance.RequestConnectBluetooth(portName, connected));
		if (!connected.data)
		{
			Console.WriteLine("Cannot open " + portName + ": " + SerialPortCTRL.exceptionMessage);
			return 1;
		}
		TaskCommanderBase.SelectCommander();
		// Cleared first so the list holds exactly the bytes of the task file and nothing left from
		// an earlier load.
		TSKCompiler.binList.Clear();
		TSKCompiler.binList.AddRange(File.ReadAllBytes(taskPath));
		bool done = false;
		TaskCommanderBase.Current.onDownload = () => done = true;
		TaskCommanderBase.Current.StartCoroutine(TaskCommanderBase.Current.DownloadTaskAsync());
		EngineHost.RunUntil(() => done, MaxSeconds);
		// Exit code 0 only when the port name saved under PortWindow.PortNameKey equals the one
		// given; the empty default never matches a non-empty port name.
		return PlayerPrefs.GetString(PortWindow.PortNameKey, string.Empty) == portName ? 0 : 1;
	}

	static int Update()
	{
		UpdateCheck check = UpdateCheck.Instance;
		// Play runs CheckUpdate to its end before UpdateState is read; the update starts only when
		// one is available, and the exit code is 0 either way.
		Play(check, check.CheckUpdate());
		Console.WriteLine("Update state: " + check.UpdateState);
		if (check.UpdateState == UpdateCheck.UpdateCondition.UpdateAvailable)
		{
			check.ExcuteUpdate();
		}
		return 0;
	}
}
