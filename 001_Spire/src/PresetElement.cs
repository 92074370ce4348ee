using System.Xml;

using Spire.Presentation.Collections;

/// <summary>
/// A class that implements for each PowerPoint element a native C# class.
/// Is used for parsing an XML file, respectively for creating an XML
/// dump file.
/// </summary>
internal class PresetElement : PresentationXmlElement2
{
	internal static readonly string elementNameKey;
	internal static readonly string elementTypeKey;

	//constructor
	public PresetElement(string prefix,string localName,string namespaceURI, System.Xml.XmlDocument doc) : base (prefix, localName, namespaceURI, doc) { }

	static PresetElement()
	{
		elementNameKey = AnimationEffectCollection.b("", 13);
		elementTypeKey = AnimationEffectCollection.b("", 13);
	}
}
