/*
 * Holds a shape's Name and an optional ShapeStyle read from XML. ReadXml reads Name, lets the base
 * class read the node, and then keeps the style node if one is present. That node is used to build
 * Style and is kept so that ApplyStyle can later load it into another ShapeStyle. WriteXml writes
 * Name and the base content, and adds a style element only when Style is set.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ShapeElement4 : ElementBase2
{
    internal string Name = "";

    internal ShapeStyle Style;

    private ElementNode styleNode;

    public ShapeElement4()
    {
    }

    internal override void ReadXml(ElementNode node)
    {
        Name = node.GetAttribute(TextLineFormatCollection.b("", 9), "");
        base.ReadXml(node);
        styleNode = node.dcg(TextLineFormatCollection.b("", 9), TextLineFormatCollection.b("", 9));
        if (styleNode != null)
        {
            Style = new ShapeStyle((IActiveSlide)null);
            Style.bnx(styleNode);
        }
    }

    /// <summary>
    /// Does nothing when ReadXml has not run or found no style node.
    /// </summary>
    internal void ApplyStyle(ShapeStyle style)
    {
        if (styleNode != null)
        {
            style.bnx(styleNode);
        }
    }

    internal override void WriteXml(ElementNode node)
    {
        node.dch(TextLineFormatCollection.b("", 2), "", Name);
        base.WriteXml(node);
        if (Style != null)
        {
            Style.bny(node.dch(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2)));
        }
    }
}
