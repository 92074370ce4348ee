using Spire.Presentation.OpenXmlExpand;
using Spire.Presentation.OpenXml.Packaging;

using System.Xml;

using Spire.Presentation.OpenXml;

internal class PresentationElement : ElementNode
{
    internal static readonly string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 19);

    public PresentationElement(string A_0, string A_1, string A_2, XmlDocument A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }
}
