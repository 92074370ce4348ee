/// <summary>
/// Round-trips the ShouldWrite flag, which starts as true, through an attribute on a child element
/// named by ItemElementName, which the static constructor sets. ReadAttribute expects that child to
/// exist, and WriteAttribute appends it before setting the attribute.
/// </summary>
internal class NamespaceBinder
{
    internal static string ItemElementName;

    internal bool ShouldWrite = true;

    internal void ReadAttribute(XmlElementNode element)
    {
        element = element.SelectChild(ItemElementName, element.NamespaceURI);
        ShouldWrite = element.GetBoolAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), "", true);
    }

    internal void WriteAttribute(XmlElementNode element)
    {
        element = element.AppendChildElement(ItemElementName, element.NamespaceURI);
        element.SetBoolAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 16), "", ShouldWrite, true);
    }

    static NamespaceBinder()
    {
        ItemElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
    }
}
