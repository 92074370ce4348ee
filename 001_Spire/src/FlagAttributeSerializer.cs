/*
 * Reads and writes one boolean flag stored as an attribute of a named child element;
 * ReadFlagAttribute steps into that child and WriteFlagAttribute creates it.
 */
using Spire.Presentation.Collections;

internal class FlagAttributeSerializer
{
    internal static string FlagAttributeName;

    /// <summary>
    /// Starts true, and true is also passed as the last argument of the read.
    /// </summary>
    internal bool Value = true;

    internal void ReadFlagAttribute(XmlElementNode element)
    {
        element = element.Read(FlagAttributeName, element.NamespaceURI);
        Value = element.Read(TextLineFormatCollection.GetString("", 19), "", true);
    }

    internal void WriteFlagAttribute(XmlElementNode element)
    {
        element = element.Write(FlagAttributeName, element.NamespaceURI);
        element.WriteAttribute(TextLineFormatCollection.GetString("", 13), "", Value);
    }

    public FlagAttributeSerializer()
    {
    }

    static FlagAttributeSerializer()
    {
        FlagAttributeName = TextLineFormatCollection.GetString("", 5);
    }
}
