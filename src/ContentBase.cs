/*
 * Gives XML-serialized content a level number, stored as an attribute of its element.
 */
using System.Xml.Serialization;

public class ContentBase<T> : XmlFileBase<T> where T : ContentBase<T>
{
    [XmlAttribute]
    public int levelNumber;
}
