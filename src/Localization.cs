using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// English texts from Resources/Localization: one "key=value" line each, "\n" in a value is a line
/// break.
/// </summary>
public class Localization
{
	static Dictionary<string, string> table;

	/// <summary>
	/// An unknown key returns the key itself.
	/// </summary>
	public static string Localize(string key)
	{
		if (table == null)
			Load();
		string text;
		return table.TryGetValue(key, out text) ? text : key;
	}

	static void Load()
	{
		table = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0)
				table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}
}
