/*
 * An XML-serialized table of localization items, keyed by source text joined with context, with
 * carriage returns removed. Initialize builds the dictionary from the deserialized items. Get
 * returns the translation, and when the key is missing it adds a new item whose translation equals
 * the source. Save writes the items back sorted by context, and only when Get has added something.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using LData = LocalizationData.LData;

[XmlTypeAttribute("Localization")]
public class LocalizationData : XmlFileBase<LocalizationData>
{
	[XmlElementAttribute("Item")]
    public LData[] xmlItems;
 
    private Dictionary<string, LData> _data;
	private bool _dirty;

    public void Initialize()
    {
        _data = new Dictionary<string, LData>();
        foreach (LData item in xmlItems ?? new LData[0])
		{
			var key = item.source + item.context;
			key = key.Replace("\r","");
			// When two items share a key, a warning is logged and the first item is kept.
			if (_data.ContainsKey(key))
			{
				UnityEngine.Debug.LogWarning(key);
			}
			else
				_data.Add(key, item);
		}
    }

	public void Save(string filename)
	{
		if (!_dirty)
		{
			return;
		}
		xmlItems = new LData[_data.Values.Count];
		_data.Values.CopyTo(xmlItems, 0);
		// The sort ignores case, and a null context sorts as an empty one.
		Array.Sort(xmlItems, delegate(LData a, LData b) {
			return String.Compare(a.context ?? "",b.context ?? "", true, System.Globalization.CultureInfo.InvariantCulture);
		});
		WriteToFile(this, filename);
		_dirty = false;
	}

    public string Get(string original, string context)
    {
        // A null or empty source returns an empty string without adding an entry.
        if (String.IsNullOrEmpty(original))
        {
            return "";
        }
		LData value;
		
		// For example, source "Back" with context "menu" gives the key "Backmenu".
		string key = original + context;
		key = key.Replace("\r","");
		
        if (!_data.TryGetValue(key, out value))
        {
            value = new LData(original,original,context);
            _data.Add(key, value);
			_dirty = true;
        }

        return value.target;
    }

    public string Get(string original)
    {
        return Get(original, null);
    }
	
	[XmlTypeAttribute("Item")]
	public struct LData
	{
	    [XmlAttributeAttribute("Context")]
	    public string context;
	 
	    [XmlElementAttribute("English")]
	    public string source;
	 
	    [XmlElementAttribute("Translation")]
	    public string target;
	
		public LData(string source, string target, string context)
		{
			this.source = source;
			this.target = target;
			this.context = context;
		}
	}
}
