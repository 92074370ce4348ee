using Spire.Presentation.Collections;

internal class FlagElementSerializer2
{
    internal static string ElementName;

    internal bool Value = true;

    internal void ReadFlag(XmlElementNode A_0)
    {
        A_0 = A_0.Read(ElementName, A_0.NamespaceURI);
        Value = A_0.Read(TextLineFormatCollection.GetString("", 4), "", true);
    }

    internal void WriteFlag(XmlElementNode A_0)
    {
        A_0 = A_0.Write(ElementName, A_0.NamespaceURI);
        A_0.WriteAttribute(TextLineFormatCollection.GetString("", 5), "", Value);
    }

    public FlagElementSerializer2()
    {
    }

    static FlagElementSerializer2()
    {
        ElementName = TextLineFormatCollection.GetString("", 6);
    }
}
