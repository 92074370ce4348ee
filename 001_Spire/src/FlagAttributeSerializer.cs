using Spire.Presentation.Collections;

internal class FlagAttributeSerializer
{
    internal static string FlagAttributeName;

    internal bool Value = true;

    internal void ReadFlagAttribute(XmlElementNode A_0)
    {
        A_0 = A_0.Read(FlagAttributeName, A_0.NamespaceURI);
        Value = A_0.Read(TextLineFormatCollection.GetString("", 19), "", true);
    }

    internal void WriteFlagAttribute(XmlElementNode A_0)
    {
        A_0 = A_0.Write(FlagAttributeName, A_0.NamespaceURI);
        A_0.WriteAttribute(TextLineFormatCollection.GetString("", 13), "", Value);
    }

    public FlagAttributeSerializer()
    {
    }

    static FlagAttributeSerializer()
    {
        FlagAttributeName = TextLineFormatCollection.GetString("", 5);
    }
}
