internal partial class IntValueElement
{

    /// <summary>
    /// Integer taken from, and written back to, the child element found under ValueTag.
    /// </summary>
    internal int Value;

    internal static string ValueTag;
    /// <summary>
    /// The caller passes the parent node; the first call moves element to its ValueTag child, and
    /// Value is then read from that child.
    /// </summary>
    internal void ReadValue(XmlElementNode element)
    {
        element = element.dck(ValueTag, element.NamespaceURI);
        Value = element.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), "", 0);
    }

    /// <summary>
    /// Mirrors ReadValue: the call on dcl yields the child under ValueTag, which then receives
    /// Value.
    /// </summary>
    internal void WriteValue(XmlElementNode element)
    {
        element = element.dcl(ValueTag, element.NamespaceURI);
        element.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), "", Value);
    }

    static IntValueElement()
    {
        ValueTag = Spire.Presentation.Collections.TextLineFormatCollection.b("", 5);
    }
}
