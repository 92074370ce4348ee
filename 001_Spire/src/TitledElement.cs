/*
 * An element with two string properties, Title and Subtitle. Each is read through drn with "" as
 * the last argument and written with SetAttribute.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class TitledElement : XmlElementBase
{
    internal static readonly string TitleName;
    internal static readonly string AttributeName;

    public TitledElement(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    public string Title
    {
        get { return drn(TextLineFormatCollection.b("", 3), AttributeName, ""); }
        // AttributeName goes in the second argument, the position where PairListElement passes the
        // element's own NamespaceURI.
        set { SetAttribute(TextLineFormatCollection.b("", 14), AttributeName, value); }
    }

    public string Subtitle
    {
        get { return drn(TextLineFormatCollection.b("", 17), AttributeName, ""); }
        set { SetAttribute(TextLineFormatCollection.b("", 0), AttributeName, value); }
    }

    static TitledElement()
    {
        int key = 3;

        TitleName = TextLineFormatCollection.b("", key);
        AttributeName = TextLineFormatCollection.b("", key);
    }
}
