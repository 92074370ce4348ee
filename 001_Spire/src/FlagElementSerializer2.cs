/*
 * Exchanges one boolean between this object and an attribute on a child element whose name is
 * fixed once by the static constructor.
 */
using Spire.Presentation.Collections;

internal class FlagElementSerializer2
{
    internal static string ElementName;

    internal bool Value = true;

    internal void ReadFlag(XmlElementNode element)
    {
        element = element.Read(ElementName, element.NamespaceURI);
        // True is passed as the read's last argument, the same as the field's initial value.
        Value = element.Read(TextLineFormatCollection.GetString("", 4), "", true);
    }

    internal void WriteFlag(XmlElementNode element)
    {
        element = element.Write(ElementName, element.NamespaceURI);
        element.WriteAttribute(TextLineFormatCollection.GetString("", 5), "", Value);
    }

    public FlagElementSerializer2()
    {
    }

    static FlagElementSerializer2()
    {
        ElementName = TextLineFormatCollection.GetString("", 6);
    }
}
