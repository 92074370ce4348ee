using Spire.Presentation.OpenXml;

using System.Xml;

internal class PresentationAttributeElement : ElementNode
{
    internal static readonly string AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 15);

    public PresentationAttributeElement(string A_0, string A_1, string A_2, XmlDocument A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    internal string AttributeValue
    {
        get
        {
            return this.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), this.NamespaceURI);
        }
    }
}
