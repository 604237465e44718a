// Stand-in for the Unity engine: the log, the application and its window, resources, saved settings,
// the copy buffer, textures, colliders and the camera, as plain as the scripts need them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static bool isPlaying { get { return true; } }

		public static void Quit()
		{
			EngineHost.HasQuit = true;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;

		public static int height { get; private set; } = 768;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		internal TextAsset(string text)
		{
			this.text = text;
		}
	}

	public static class Resources
	{
		/// <summary>
		/// The file under Resources/ beside the program whose name, less its extension, is the path;
		/// null when there is none.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
			string directory = Path.GetDirectoryName(fullPath);
			string name = Path.GetFileName(fullPath);
			if (Directory.Exists(directory))
			{
				foreach (var file in Directory.GetFiles(directory, name + ".*"))
				{
					if (Path.GetFileNameWithoutExtension(file) == name && typeof(T) == typeof(TextAsset))
					{
						return new TextAsset(File.ReadAllText(file)) as T;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Kept for as long as the program runs.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		public static void SetString(string key, string value)
		{
			_values[key] = value;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return _values.TryGetValue(key, out value) ? value : defaultValue;
		}
	}

	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = string.Empty;
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		ARGB32,
	}

	public class Texture2D : Texture
	{
		readonly Color[] _pixels;
		readonly int _width;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			_width = width;
			_pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			_pixels[y * _width + x] = color;
		}

		public void Apply()
		{
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 size;
		public Vector3 center;
	}

	/// <summary>
	/// An orthographic camera one world unit a pixel, centred on the screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x - Screen.width * 0.5f, position.y - Screen.height * 0.5f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x + Screen.width * 0.5f, position.y + Screen.height * 0.5f, position.z);
		}
	}
}
