/*
 * Str maps a key to text from Resources/strings, loading the table on first use. An unknown key
 * comes back unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Loc
{
	private static Dictionary<string, string> strings;

	public static string Str(string key)
	{
		if (strings == null)
		{
			Load();
		}
		string value;
		return strings.TryGetValue(key, out value) ? value : key;
	}

	// Resources/strings: one "key=value" a line, "\n" in a value stands for a line break.
	private static void Load()
	{
		strings = new Dictionary<string, string>();
		TextAsset file = Resources.Load("strings") as TextAsset;
		// A missing file leaves the table empty rather than null, so Load is not tried again and
		// every lookup returns its key.
		if (!file)
		{
			Debug.LogError("Loc: strings file not found");
			return;
		}
		foreach (string line in file.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			// Lines without '=', or that start with it, are skipped. A repeated key keeps its last
			// value.
			if (separator > 0)
			{
				strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			}
		}
	}
}
