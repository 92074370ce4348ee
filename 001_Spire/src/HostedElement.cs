/*
 * XML element that attaches a ShapeHost to itself once its descendants are processed, and exposes
 * a dimension attribute as a double.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class HostedElement : OoxmlElement
{
    protected ShapeHost shapeHost;

    protected string fontName = TextLineFormatCollection.DecodeString("", 7);

    public HostedElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        // Built after the base pass, so the host wraps an element whose children are already
        // processed. It replaces any host assigned earlier through Host.
        this.shapeHost = new ShapeHost(this);
    }

    public ShapeHost Host
    {
        get
        {
            return this.shapeHost;
        }
        set
        {
            this.shapeHost = value;
        }
    }

    public double Dimension
    {
        get
        {
            // NaN is passed as the default value, together with fontName.
            return this.GetDimensionAttribute(TextLineFormatCollection.DecodeString("", 9), this.fontName, double.NaN);
        }
        set
        {
            this.SetDimensionAttribute(TextLineFormatCollection.DecodeString("", 4), this.fontName, value);
        }
    }

    internal static readonly string DefaultKey = TextLineFormatCollection.DecodeString("", 15);
}
