/*
 * Loads and saves a value-axis XML element. ReadFrom lets the base class parse the shared
 * children, then picks up the optional format, layout, title and text-body parts and one raw child
 * element. WriteTo writes them inside a new child element.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;

internal class ValueAxisSerializer : sprᶍ
{
    internal const string ValueAxisTag = "valAx";
    internal AxisFormatSerializer AxisFormat;
    internal ShapeNodeParser Layout;
    internal XmlElementNode Element;
    internal TitleSerializer Title;
    internal TextBodySerializer TextBody2;

    internal override void ReadFrom(XmlElementNode node)
    {
        ParseChildren(node);
        if (node.ᜀ(AxisFormatSerializer.mwg, node.NamespaceURI) != null)
        {
            AxisFormat = new AxisFormatSerializer();
            AxisFormat.ᜁ(node);
        }
        if (node.ᜀ(ShapeNodeParser.LookupName, node.NamespaceURI) != null)
        {
            Layout = new ShapeNodeParser();
            Layout.ReadFrom(node);
        }
        // Kept as it was read and appended unchanged, as the last child, on write.
        Element = node.ᜀ(TextLineFormatCollection.b("", 16), node.NamespaceURI);
        if (node.ᜀ(TitleSerializer.zbh, node.NamespaceURI) != null)
        {
            Title = new TitleSerializer();
            Title.ᜁ(node);
        }
        if (node.ᜀ(TextBodySerializer.syu, node.NamespaceURI) != null)
        {
            TextBody2 = new TextBodySerializer();
            TextBody2.ᜁ(node);
        }
    }

    internal override void WriteTo(XmlElementNode node)
    {
        // Rebinding node makes the writes below go inside the new child. The write order is base
        // children, format, title, text body, layout, raw element, whatever order they were read
        // in.
        node = node.ᜇ(TextLineFormatCollection.b("", 2), node.NamespaceURI);
        WriteChildren(node);
        if (AxisFormat != null)
        {
            AxisFormat.ᜀ(node);
        }
        if (Title != null)
        {
            Title.ᜀ(node);
        }
        if (TextBody2 != null)
        {
            TextBody2.ᜀ(node);
        }
        if (Layout != null)
        {
            Layout.WriteTo(node);
        }
        if (Element != null)
        {
            node.AppendChild(Element);
        }
    }
}
