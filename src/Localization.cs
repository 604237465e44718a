using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The program's words in the current language, read from Resources/Localization/&lt;language code&gt;,
/// one "key = value" a line.
/// </summary>
public class Localization : SingletonBase<Localization>
{
	public string currentLanguageCode = "en";

	private Dictionary<string, string> _texts;

	/// <summary>
	/// A key with no text is returned as it is.
	/// </summary>
	public string Get(string key)
	{
		if (_texts == null)
		{
			_Load();
		}
		string text;
		return _texts.TryGetValue(key, out text) ? text : key;
	}

	private void _Load()
	{
		_texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("Localization/" + currentLanguageCode);
		if (asset == null)
		{
			Debug.LogError("Localization is missing: " + currentLanguageCode);
			return;
		}
		foreach (string line in asset.text.Split('\n'))
		{
			int ix = line.IndexOf('=');
			if (ix > 0)
			{
				_texts[line.Substring(0, ix).Trim()] = line.Substring(ix + 1).Trim();
			}
		}
	}
}
