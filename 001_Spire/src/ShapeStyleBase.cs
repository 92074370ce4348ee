/*
 * Holds the anchor and fill shared by shape styles and builds the concrete style for an element
 * from its category. It also supplies the string-to-enum and string-to-double parsers that
 * subclasses call while reading their elements. Create is the entry point, and each subclass
 * constructor receives the same element. The parsers map null or unmatched text to a fixed default
 * instead of failing.
 */
using System;
using System.Xml;
using Spire.Presentation;

internal abstract class ShapeStyleBase
{
    /// <summary>
    /// The setters are protected, so only subclasses assign these. Until then they hold the enums'
    /// default values.
    /// </summary>
    private VerticalAnchor anchor;

    private FillStyle2 fill;

    public VerticalAnchor Anchor
    {
        get
        {
            return this.anchor;
        }
        protected set
        {
            this.anchor = value;
        }
    }

    public FillStyle2 Fill
    {
        get
        {
            return this.fill;
        }
        protected set
        {
            this.fill = value;
        }
    }

    /// <summary>
    /// XmlConvert reads the text in XML Schema form, independent of the current culture. Text that
    /// is not a valid number yields defaultValue instead of throwing FormatException.
    /// </summary>
    protected static double ParseDouble(string value, double defaultValue)
    {
        double result;
        try
        {
            result = XmlConvert.ToDouble(value);
        }
        catch (FormatException)
        {
            result = defaultValue;
        }
        return result;
    }

    /// <summary>
    /// Chooses the subclass from element.zgw and passes the element to its constructor. A category
    /// with no case leaves result null, so callers must handle null.
    /// </summary>
    public static ShapeStyleBase Create(sprₐ element)
    {
        ShapeStyleBase result = null;
        switch (element.zgw)
        {
            case ShapeCategory.ᜀ:
                result = new ConnectorShape(element);
                break;
            case ShapeCategory.ᜁ:
                result = new PictureShape2(element);
                break;
            case ShapeCategory.ᜂ:
                result = new LayoutHost(element);
                break;
            case ShapeCategory.ᜃ:
                result = new OleShape(element);
                break;
            case ShapeCategory.ᜄ:
                result = new TextStyleReader(element);
                break;
            case ShapeCategory.ᜅ:
                result = new ParsedShapeStyle(element);
                break;
            case ShapeCategory.ᜆ:
                result = new GroupShape4(element);
                break;
            case ShapeCategory.ᜇ:
                result = new sprỚ(element);
                break;
            case ShapeCategory.ᜈ:
                result = new LineShape(element);
                break;
            case ShapeCategory.ᜉ:
                result = new FrameShape(element);
                break;
        }
        return result;
    }

    /// <summary>
    /// Null and text matching none of the comparisons both give VerticalAnchor.ᜁ.
    /// </summary>
    protected VerticalAnchor ParseAnchor(string value)
    {
        if (value == null)
        {
            return VerticalAnchor.ᜁ;
        }
        if (value == Strings.ᜀ.ᜀ(30295))
        {
            return VerticalAnchor.ᜁ;
        }
        if (value == Strings.ᜀ.ᜀ(30295))
        {
            return VerticalAnchor.ᜂ;
        }
        if (value == Strings.ᜀ.ᜀ(30295))
        {
            return VerticalAnchor.ᜃ;
        }
        return VerticalAnchor.ᜁ;
    }

    /// <summary>
    /// Null and unmatched text both give FillStyle2.ᜁ.
    /// </summary>
    protected FillStyle2 ParseFill(string value)
    {
        if (value == null)
        {
            return FillStyle2.ᜁ;
        }
        if (value == Strings.ᜀ.ᜀ(30303))
        {
            return FillStyle2.ᜃ;
        }
        if (value == Strings.ᜀ.ᜀ(30303))
        {
            return FillStyle2.ᜂ;
        }
        if (value == Strings.ᜀ.ᜀ(30303))
        {
            return FillStyle2.ᜁ;
        }
        return FillStyle2.ᜁ;
    }

    /// <summary>
    /// Null and unmatched text both give TextAlignment.ᜄ, which is also what the last comparison
    /// returns.
    /// </summary>
    protected TextAlignment ParseAlignment(string value)
    {
        if (value == null)
        {
            return TextAlignment.ᜄ;
        }
        if (value == Strings.ᜀ.ᜀ(30297))
        {
            return TextAlignment.ᜁ;
        }
        if (value == Strings.ᜀ.ᜀ(30297))
        {
            return TextAlignment.ᜂ;
        }
        if (value == Strings.ᜀ.ᜀ(30297))
        {
            return TextAlignment.ᜃ;
        }
        if (value == Strings.ᜀ.ᜀ(30297))
        {
            return TextAlignment.ᜄ;
        }
        return TextAlignment.ᜄ;
    }

    /// <summary>
    /// Null and unmatched text both give AutoFitKind2.ᜀ, the same default that ParsedShapeStyle
    /// uses for its autoFit field.
    /// </summary>
    protected AutoFitKind2 ParseAutoFit(string value)
    {
        if (value == null)
        {
            return AutoFitKind2.ᜀ;
        }
        if (value == Strings.ᜀ.ᜀ(30294))
        {
            return AutoFitKind2.ᜀ;
        }
        if (value == Strings.ᜀ.ᜀ(30294))
        {
            return AutoFitKind2.ᜁ;
        }
        return AutoFitKind2.ᜀ;
    }
}
