using System.Xml;

internal partial class ElementSerializer2
{
    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 2);

    internal BlackWhiteModeAttribute Element;

    #region methods
    // internal methods
    internal void ReadElement(XmlElementNode A_0)
    {
        A_0 = A_0.dck(ElementName, A_0.NamespaceURI);
        Element = (BlackWhiteModeAttribute)(object)A_0.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), A_0.NamespaceURI);
    }

    internal void AppendElement(XmlElementNode A_0)
    {
        A_0 = A_0.dcl(ElementName, A_0.NamespaceURI);
        if (Element != null)
        {
            A_0.AppendChild((XmlNode)Element);
        }
    }
    #endregion
}
