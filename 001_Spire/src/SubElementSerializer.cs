/*
 * Stores a single child element of a named wrapper unparsed and writes it back. ReadElement finds
 * the wrapper and keeps its matching child in Element. WriteElement recreates the wrapper only
 * when Element is not null.
 */
using System.Xml;

internal class SubElementSerializer
{
    internal ExtensionElement Element;
    internal static string ElementName;

    internal void ReadElement(ElementNode element)
    {
        // element is rebound to the wrapper before the inner lookup.
        element = element.FindChild(ElementName, element.NamespaceURI);
        Element = (ExtensionElement)(object)element.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), element.NamespaceURI);
    }

    internal void WriteElement(ElementNode element)
    {
        // A null Element writes nothing at all, so no empty wrapper is produced.
        if (Element != null)
        {
            element = element.AddChild(ElementName, element.NamespaceURI);
            element.AppendChild((XmlNode)Element);
        }
    }

    static SubElementSerializer()
    {
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
    }
}
