/*
 * Runs an external updater from the application's startup folder. CheckUpdate starts it in a
 * check-only mode on a background thread and, as a coroutine, yields one frame at a time until the
 * thread finishes. UpdateState then holds the result mapped from the process exit code.
 * ExcuteUpdate launches the updater normally only when that state is UpdateAvailable and then
 * quits the application, so the check has to finish first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

public class UpdateCheck : SingletonBase<UpdateCheck>
{
	private UpdateCondition _updateState;
	public UpdateCondition UpdateState { get { return _updateState; } }
	public static string _updatorName = "wyUpdate.exe";
	
	public static string FullPath
	{get { return Path.Combine(System.Windows.Forms.Application.StartupPath, _updatorName);}}

	public IEnumerator CheckUpdate ()
	{
		// Without the updater file no process starts, and the state becomes NotExistUpdator.
		if(!File.Exists(FullPath))
		{
			UnityEngine.Debug.LogWarning("Update file is missing. " + FullPath);
			_updateState = UpdateCondition.NotExistUpdator;
			yield break;
		}

		bool threadIsDone = false;

		var updateThreadStart = new ThreadStart(delegate {
			try {
				var updator = new Process();
				updator.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				updator.StartInfo.CreateNoWindow = true;
				updator.StartInfo.Verb = "runas";
				updator.StartInfo.UseShellExecute = false;
				updator.StartInfo.FileName = FullPath;
				updator.StartInfo.Arguments = "/quickcheck /justcheck /noerr";
				updator.EnableRaisingEvents = true;
				updator.Start();
				updator.WaitForExit();
				var exitCode = updator.ExitCode;
				updator.Dispose();
				
				UnityEngine.Debug.Log("ExitCode : " + exitCode);
				// The exit code is cast straight to the enum: 0 gives NoUpdate, 1 Error and 2
				// UpdateAvailable; other codes give unnamed values.
				_updateState = (UpdateCondition)exitCode;
			}
			catch(Exception e)
			{
				UnityEngine.Debug.Log(e);
				_updateState = UpdateCondition.Error;
			}

			// Set after the state is written; the coroutine polls this flag once per frame.
			threadIsDone = true;
			return;
		});

		var thread = new Thread(updateThreadStart);
		thread.IsBackground = true;
		thread.Start();

		while(!threadIsDone)
			yield return null;

		thread.Abort();
	}

	public void ExcuteUpdate()
	{
		if(!File.Exists(FullPath))
		{
			UnityEngine.Debug.Log("Update file is missing.");
			_updateState = UpdateCondition.NotExistUpdator;
			return;
		}

		if(_updateState == UpdateCondition.UpdateAvailable)
		{
			try
			{
				var updator = new Process()
				{
					StartInfo = 
					{
						WindowStyle = ProcessWindowStyle.Normal,
						CreateNoWindow = true,
						UseShellExecute = false,
						FileName = FullPath,
					},

					EnableRaisingEvents = true,
				};
				updator.Start();

				GUIMainBase.Instance.allowQuitting = true;
				Application.Quit();
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}
		}
	}

	public enum UpdateCondition
	{
		NoUpdate,
		Error,
		UpdateAvailable,
		NotExistUpdator,
	}
}
