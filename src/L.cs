/*
 * Static front end to the localization table. Load reads the chosen language's text asset once,
 * and Get returns translations. Before loading or outside play mode, Get falls back to the source
 * text. Looking up unknown text adds an entry, and Save writes the table back to the language's
 * XML file under the Resources folder.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public static class L
{
	private static LocalizationData _data;
	
	public static bool initialized;
	private static Language _language;
	
	public static void Load(Language language)
	{
		if (initialized) {
			return;
		}
		// Default logs an error and falls back to English.
		if (language == Language.Default) {
			Debug.LogError("No language specified!");
			language = Language.English;
		}
		_language = language;
		// The resource path is the language name followed by /text, for example English/text.
		TextAsset asset = Resources.Load(language+"/text", typeof(TextAsset)) as TextAsset;
	    _data = LocalizationData.ReadFromFile(asset);
			
        _data.Initialize();
		
		initialized = true;
	}
	
	private static string Get(string original)
	{
		return _data.Get(original);
	}

    public static string Get(string original, string context)
    {
		if (!initialized)
			return original;
		
		if (!Application.isPlaying) {
			return original;
		}
		if (original == "TRANSLATED") {
			Debug.LogError(context);
		}
			
        _data.Get(original, context);

        return _data.Get(original, context);
    }

	public static void Save()
	{
		_data.Save(Application.dataPath + "/Resources/" + _language + "/text.xml");
	}
	
	/// <summary>
	/// Looks up every name in the given enum type, so each name gets an entry whose context is
	/// "enumeration - " followed by the type name.
	/// </summary>
	public static void CreateLocalizationCache(Type t)
	{
		foreach (var enumerant in Enum.GetNames(t))
		{
			Get(enumerant,"enumeration - "+t.Name);
		}
	}
	
	public static Texture GetTexture(Texture original)
	{
		if (!initialized)
		{
			Debug.LogError("No language set yet..");
		}
		return Resources.Load(_language + "/" + original.name, typeof(Texture)) as Texture;
	}
}
