/*
 * Wraps an XML element built on ElementNode that exposes a ColorFormat through FillFormat, while
 * ResetFormatting and ApplyFormatting add nothing and pass straight to the ElementNode behaviour.
 */
using System.Xml;
using Spire.Presentation.Drawing;

internal class FillColorBinding : ElementNode
{
    private ColorFormat fillFormat;

    public FillColorBinding(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void ResetFormatting()
    {
        base.ResetFormatting();
    }

    internal override void ApplyFormatting()
    {
        base.ApplyFormatting();
    }

    internal ColorFormat FillFormat()
    {
        return fillFormat;
    }
}
