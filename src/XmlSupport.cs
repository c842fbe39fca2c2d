/*
 * Wraps an XmlSerializer for one type, reading and writing through XmlReader and XmlWriter.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

class XmlSupport
{
	readonly XmlSerializer _serializer;
	readonly XmlSerializerNamespaces _xmlns;

	public XmlSupport(Type type)
	{
		_serializer = new XmlSerializer(type);

		_xmlns = new XmlSerializerNamespaces();
		// The empty prefix and namespace pair stops the serializer from writing the default xsi
		// and xsd declarations.
		_xmlns.Add("", "");
	}

	// For reading
	public object Deserialize(XmlReader reader)
	{
		return _serializer.Deserialize(reader);
	}

	// For writing
	public void Serialize(XmlWriter writer, object content)
	{
		_serializer.Serialize(writer, content, _xmlns);
	}
}
