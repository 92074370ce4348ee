/*
 * Reads a shape style from an element's child nodes and keeps one parsed value per recognised tag,
 * each exposed through a read-only property. The constructor walks the children once and hands
 * each matching node's ᜁ() text to the protected parsers inherited from ShapeStyleBase. Nodes with
 * any other tag are skipped.
 */
using Spire.Presentation;

internal class ParsedShapeStyle : ShapeStyleBase
{
    /// <summary>
    /// These initialisers are the values kept when the element has no child with the matching tag.
    /// </summary>
    private TextAlignment horizontalAlign = TextAlignment.ᜂ;

    private VerticalAnchor verticalAlign = VerticalAnchor.ᜂ;

    private FillStyle2 fillMode = FillStyle2.ᜂ;

    private VerticalAnchor anchor = VerticalAnchor.ᜂ;

    private FillStyle2 fill = FillStyle2.ᜂ;

    private AutoFitKind2 autoFit = AutoFitKind2.ᜀ;

    public TextAlignment HorizontalAlign
    {
        get
        {
            return this.horizontalAlign;
        }
    }

    public VerticalAnchor VerticalAlign
    {
        get
        {
            return this.verticalAlign;
        }
    }

    public FillStyle2 FillMode
    {
        get
        {
            return this.fillMode;
        }
    }

    public AutoFitKind2 AutoFit
    {
        get
        {
            return this.autoFit;
        }
    }

    /// <summary>
    /// This property hides the base Anchor with new. Code holding the object as ShapeStyleBase
    /// reads the base field, which this class never sets, so only a ParsedShapeStyle reference sees
    /// the parsed value. Fill below behaves the same way.
    /// </summary>
    public new VerticalAnchor Anchor
    {
        get
        {
            return this.anchor;
        }
    }

    public new FillStyle2 Fill
    {
        get
        {
            return this.fill;
        }
    }

    public ParsedShapeStyle(sprₐ element)
    {
        // If a tag appears more than once, the later node overwrites the earlier value.
        foreach (ElementNode2 node in element.ᜀ())
        {
            if (node.ᜀ() == ElementTag.HorizontalAlign)
            {
                this.horizontalAlign = this.ParseAlignment(node.ᜁ());
            }
            else if (node.ᜀ() == ElementTag.VerticalAlign)
            {
                this.verticalAlign = this.ParseAnchor(node.ᜁ());
            }
            else if (node.ᜀ() == ElementTag.FillMode)
            {
                this.fillMode = this.ParseFill(node.ᜁ());
            }
            else if (node.ᜀ() == ElementTag.Anchor)
            {
                this.anchor = this.ParseAnchor(node.ᜁ());
            }
            else if (node.ᜀ() == ElementTag.Fill)
            {
                this.fill = this.ParseFill(node.ᜁ());
            }
            else if (node.ᜀ() == ElementTag.ᜑ)
            {
                this.autoFit = this.ParseAutoFit(node.ᜁ());
            }
        }
    }
}
