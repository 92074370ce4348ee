/*
 * Exposes typed properties over the attributes of an XML element node, all looked up in the
 * element's own namespace. Each getter reads one attribute and supplies a fallback value, and each
 * setter writes it back. The enum properties pass an AttributeKey name table to the read and write
 * helpers and convert between the enum and an int. The static constructor builds those tables,
 * along with the element and prefix names, once before any property is used.
 */
using System.Xml;
using System.Drawing;

using Spire.Presentation.Collections;

internal class ShapeAttributeSet : DocumentNode
{
    internal static readonly AttributeKey directionNames;
    internal static readonly AttributeKey emphasisNames;
    internal static readonly AttributeKey alignmentNames;
    internal static readonly AttributeKey lineCapNames;
    internal static readonly string elementName;
    internal static readonly string prefixName;
    /// <summary>
    /// Takes the prefix, local name, namespace and owning document and passes them unchanged to the
    /// base.
    /// </summary>
    public ShapeAttributeSet(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }
    public double Opacity
    {
        get
        {
            // 0d is given as the fallback value for the read.
            return drt(TextLineFormatCollection.b(spr3530.pa, 15), this.NamespaceURI, 0d);
        }
        set
        {
            drs(TextLineFormatCollection.b(spr3530.pa, 9), this.NamespaceURI, value);
        }
    }
    public LineCapKind LineCap
    {
        get
        {
            // The int read through lineCapNames, which has four entries, is cast to LineCapKind.
            return (LineCapKind)drr(ShapeAttributeSet.lineCapNames, TextLineFormatCollection.b(spr3530.pa, 14), this.NamespaceURI, 0);
        }
        set
        {
            drs(ShapeAttributeSet.lineCapNames, TextLineFormatCollection.b(spr3530.pa, 16), this.NamespaceURI, (int)value);
        }
    }
    public char Marker
    {
        get
        {
            // A space character is given as the fallback marker.
            return drr(TextLineFormatCollection.b(spr3530.pa, 7), this.NamespaceURI, ' ');
        }
        set
        {
            drs(TextLineFormatCollection.b(spr3530.pa, 6), this.NamespaceURI, value);
        }
    }
    public AlignmentKind Alignment
    {
        get
        {
            // Reads through alignmentNames, which has three entries, and casts the int to
            // AlignmentKind.
            return (AlignmentKind)drr(ShapeAttributeSet.alignmentNames, TextLineFormatCollection.b(spr3530.pa, 19), this.NamespaceURI, 0);
        }
        set
        {
            drs(ShapeAttributeSet.alignmentNames, TextLineFormatCollection.b(spr3530.pa, 5), this.NamespaceURI, (int)value);
        }
    }
    public DirectionKind Direction
    {
        get
        {
            // Reads through directionNames, which has eight entries, and casts the int to
            // DirectionKind.
            return (DirectionKind)drr(ShapeAttributeSet.directionNames, TextLineFormatCollection.b(spr3530.pa, 0), this.NamespaceURI, 0);
        }
        set
        {
            drs(ShapeAttributeSet.directionNames, TextLineFormatCollection.b(spr3530.pa, 14), this.NamespaceURI, (int)value);
        }
    }
    public EmphasisKind Emphasis
    {
        get
        {
            // Reads through emphasisNames, which has six entries; the setter converts the enum to
            // int before writing.
            return (EmphasisKind)drr(ShapeAttributeSet.emphasisNames, TextLineFormatCollection.b(spr3530.pa, 19), this.NamespaceURI, 0);
        }
        set
        {
            drs(ShapeAttributeSet.emphasisNames, TextLineFormatCollection.b(spr3530.pa, 14), this.NamespaceURI, (int)value);
        }
    }
    public Color FillColor
    {
        get
        {
            // ColorTranslator.FromWin32(0) is the Win32 color value 0, which is black; it is used
            // when no color is stored.
            return drs(TextLineFormatCollection.b(spr3530.pa, 16), this.NamespaceURI, ColorTranslator.FromWin32(0));
        }
        set
        {
            drr(TextLineFormatCollection.b(spr3530.pa, 10), this.NamespaceURI, value);
        }
    }
    public string Label
    {
        get
        {
            return drr(TextLineFormatCollection.b(spr3530.pa, 3), this.NamespaceURI, spr3243.arn);
        }
        set
        {
            // Writes the raw string through SetAttribute with no namespace argument, unlike the
            // other setters.
            SetAttribute(TextLineFormatCollection.b(spr3530.pa, 13), value);
        }
    }
    /// <summary>
    /// Runs once before first use. Every table entry and both names come from
    /// TextLineFormatCollection.b, so only the sizes of the tables are fixed here, not their text.
    /// </summary>
    static ShapeAttributeSet()
    {
        ShapeAttributeSet.directionNames = new AttributeKey(new string[] {TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2)});
        ShapeAttributeSet.emphasisNames = new AttributeKey(new string[] {TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2)});
        ShapeAttributeSet.alignmentNames = new AttributeKey(new string[] {TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2)});
        ShapeAttributeSet.lineCapNames = new AttributeKey(new string[] {TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2), TextLineFormatCollection.b(spr3530.pa, 2)});
        ShapeAttributeSet.elementName = TextLineFormatCollection.b(spr3530.pa, 2);
        ShapeAttributeSet.prefixName = TextLineFormatCollection.b(spr3530.pa, 2);
    }
}
