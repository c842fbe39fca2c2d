using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps preferences as XML under their type name and identifier ("Options", "Profile0"): in the
/// registry (PlayerPrefs), or in the stat system's files when it has them and the registry is not
/// forced.
/// </summary>
public static class PreferenceSaver
{
	/// <summary>
	/// Replaces obj with the saved copy, if there is one; else obj stays as it is.
	/// </summary>
	public static void Load<T>(ref T obj, string identifier, bool forceRegistry)
	{
		string key = Key(typeof(T), identifier);
		string text;
		if (UseFiles(forceRegistry))
		{
			StatsHost.getStatSystem.ReadFile(key + ".xml", out text);
		}
		else
		{
			text = PlayerPrefs.GetString(key, "");
		}
		if (text.Length == 0)
		{
			return;
		}
		obj = (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(text));
	}

	public static void Save(object obj, string identifier, bool forceRegistry)
	{
		string key = Key(obj.GetType(), identifier);
		StringWriter writer = new StringWriter();
		new XmlSerializer(obj.GetType()).Serialize(writer, obj);
		string text = writer.ToString();
		if (UseFiles(forceRegistry))
		{
			StatsHost.getStatSystem.WriteFile(key + ".xml", text);
		}
		else
		{
			PlayerPrefs.SetString(key, text);
			PlayerPrefs.Save();
		}
	}

	private static string Key(System.Type type, string identifier)
	{
		return type.Name + identifier;
	}

	private static bool UseFiles(bool forceRegistry)
	{
		return !forceRegistry && StatsHost.hasStatSystem && StatsHost.getStatSystem.supportsFiles;
	}
}
