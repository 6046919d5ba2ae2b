using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The translated texts of the chosen language. A language file lives in the streaming assets as
/// Localization/&lt;Language&gt;.txt and holds one text a line as key=value; "\n" in a value is a line
/// break, and lines starting with # are comments.
/// </summary>
public static class Localization {

	private static Dictionary<string, string> texts = new Dictionary<string, string>();

	/// <summary>
	/// The path of the language file, e.g. &lt;streamingAssetsPath&gt;/Localization/English.txt.
	/// </summary>
	public static string GetLanguagePath(SystemLanguage selectedLanguage) {
		return Path.Combine(Application.streamingAssetsPath, "Localization", selectedLanguage.ToString() + ".txt");
	}

	/// <summary>
	/// Replaces the texts with the lines of a language file. The key ends at the first '=', the
	/// value is the rest of the line.
	/// </summary>
	public static void ParseLocalization(string[] lines) {
		texts = new Dictionary<string, string>();
		foreach (string line in lines) {
			if (line.StartsWith("#")) {
				continue;
			}
			int separator = line.IndexOf('=');
			if (separator < 0) {
				continue;
			}
			string key = line.Substring(0, separator).Trim();
			texts[key] = line.Substring(separator + 1).Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// Returns the text of the key, or the key itself when the language file has none.
	/// </summary>
	public static string Translate(string keyName) {
		string text;
		if (texts.TryGetValue(keyName, out text)) {
			return text;
		}
		return keyName;
	}
}
