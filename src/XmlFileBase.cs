/*
 * Reads and writes XML files through an XmlSupport serializer that is created lazily for type T.
 * Each closed type T has its own static serializer and flag.
 */
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

public class XmlFileBase<T> where T : XmlFileBase<T>
{
	private static XmlSupport _xmlSupport;
	private static bool _initialized = false;

	public static T ReadFromFile(TextAsset file)
	{
		AssertInitialized();

		StringReader stringReader = new StringReader(file.text);
		// Discards the first character of the text before the XML reader sees it.
		stringReader.Read();
		XmlReader xmlReader = XmlReader.Create(stringReader);

		T contents = (T)_xmlSupport.Deserialize(xmlReader);

		xmlReader.Close();

		return contents;
	}

	public static void WriteToFile(T content, string file)
	{
		AssertInitialized();

		XmlWriterSettings xws = new XmlWriterSettings();
		xws.Indent = true;
		// Output has no XML declaration, uses CRLF line breaks and is encoded in UTF-8.
		xws.OmitXmlDeclaration = true;
		xws.NewLineHandling = NewLineHandling.Replace;
		xws.NewLineChars = "\r\n";
		xws.Encoding = Encoding.UTF8;

		XmlWriter xmlWriter = XmlWriter.Create(file, xws);
		_xmlSupport.Serialize(xmlWriter, content);

		xmlWriter.Flush();
		xmlWriter.Close();
	}

	/// <summary>
	/// Creates the serializer on first use by either the read or the write method.
	/// </summary>
	private static void AssertInitialized()
	{
		if (_initialized)	return;
		_xmlSupport = new XmlSupport(typeof(T));
		_initialized = true;

	}
}
