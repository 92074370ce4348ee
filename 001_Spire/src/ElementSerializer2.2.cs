/*
 * Reads and writes one wrapped child node. ReadElement steps into the node dck returns for
 * ElementName and keeps what it finds there in Element. AppendElement takes the node dcl returns
 * for that name and appends Element only when it is set.
 */
using System.Xml;

internal partial class ElementSerializer2
{
    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 2);

    internal BlackWhiteModeAttribute Element;

    #region methods
    // internal methods
    internal void ReadElement(XmlElementNode element)
    {
        element = element.dck(ElementName, element.NamespaceURI);
        Element = (BlackWhiteModeAttribute)(object)element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), element.NamespaceURI);
    }

    internal void AppendElement(XmlElementNode element)
    {
        element = element.dcl(ElementName, element.NamespaceURI);
        if (Element != null)
        {
            element.AppendChild((XmlNode)Element);
        }
    }
    #endregion
}
