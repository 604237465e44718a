// Stand-in for the Unity engine: the host's side of the player loop. The start program and the tests
// call these in place of the engine: one frame at a time, with the keys and text to feed into it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Stopwatch _clock = Stopwatch.StartNew();
		static readonly List<Event> _queuedKeys = new List<Event>();
		static string _queuedText = string.Empty;

		/// <summary>
		/// Set by Application.Quit: the loop ends.
		/// </summary>
		public static bool HasQuit { get; internal set; }

		internal static double Now { get { return _clock.Elapsed.TotalSeconds; } }

		/// <summary>
		/// A key goes down in the next frame, with the modifier keys held.
		/// </summary>
		public static void PressKey(KeyCode key, EventModifiers modifiers = EventModifiers.None)
		{
			_queuedKeys.Add(new Event { type = EventType.KeyDown, keyCode = key, modifiers = modifiers });
		}

		/// <summary>
		/// Text typed in the next frame: Input.inputString.
		/// </summary>
		public static void TypeText(string text)
		{
			_queuedText += text;
		}

		/// <summary>
		/// One frame: Start for new scripts, OnGUI for each queued key, Update, the coroutines, LateUpdate.
		/// </summary>
		public static void Frame()
		{
			var keys = _queuedKeys.ToArray();
			_queuedKeys.Clear();
			Input.BeginFrame(keys, _queuedText);
			_queuedText = string.Empty;

			ForEachActive(behaviour =>
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					behaviour.Call("Start", null);
				}
			});
			foreach (var key in keys)
			{
				Event.current = key;
				ForEachActive(behaviour => behaviour.Call("OnGUI", null));
			}
			Event.current = null;
			ForEachActive(behaviour => behaviour.Call("Update", null));
			foreach (var coroutine in coroutines.ToArray())
			{
				Run(coroutine);
			}
			coroutines.RemoveAll(coroutine => coroutine.done);
			ForEachActive(behaviour => behaviour.Call("LateUpdate", null));
		}

		/// <summary>
		/// Frames until the condition holds or the seconds have passed; false on the time-out.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, double seconds)
		{
			double end = Now + seconds;
			while (!condition())
			{
				if (Now > end || HasQuit)
				{
					return condition();
				}
				Frame();
				System.Threading.Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>
		/// An empty scene, as a new one loads.
		/// </summary>
		public static void Reset()
		{
			foreach (var gameObject in objects.ToArray())
			{
				if (!gameObject.destroyed && gameObject.transform.parent == null)
				{
					gameObject.Destroy();
				}
			}
			objects.Clear();
			coroutines.Clear();
			_queuedKeys.Clear();
			_queuedText = string.Empty;
			Input.BeginFrame(new Event[0], string.Empty);
			Screen.SetResolution(1024, 768, false);
			HasQuit = false;
		}

		/// <summary>
		/// Runs a coroutine on from where it waits, up to its next wait that is not over yet.
		/// </summary>
		internal static void Run(Coroutine coroutine)
		{
			bool frameStarted = true;
			while (!coroutine.done)
			{
				if (coroutine.owner.destroyed)
				{
					coroutine.done = true;
					return;
				}
				object waitFor = coroutine.waitFor;
				if (waitFor == null)
				{
					if (!frameStarted)
					{
						return;
					}
				}
				else if (waitFor is WaitForSeconds && Now < ((WaitForSeconds)waitFor).until)
				{
					return;
				}
				else if (waitFor is Coroutine && !((Coroutine)waitFor).done)
				{
					return;
				}
				frameStarted = false;
				Advance(coroutine);
			}
		}

		static void Advance(Coroutine coroutine)
		{
			try
			{
				if (!coroutine.routine.MoveNext())
				{
					coroutine.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				coroutine.done = true;
				return;
			}
			object current = coroutine.routine.Current;
			var nested = current as IEnumerator;
			coroutine.waitFor = nested != null ? coroutine.owner.StartCoroutine(nested) : current;
		}

		static void ForEachActive(Action<MonoBehaviour> action)
		{
			foreach (var gameObject in objects.ToArray())
			{
				if (!gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (var component in gameObject.components.ToArray())
				{
					var behaviour = component as MonoBehaviour;
					if (behaviour != null && behaviour.enabled && behaviour.awoken && !behaviour.destroyed)
					{
						action(behaviour);
					}
				}
			}
		}
	}
}
