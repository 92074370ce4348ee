/*
 * Exposes attributes of an element as typed values: a length, a character, a color, a string and
 * four enum properties. The enum properties share one scheme. A static name table is passed with
 * the attribute name to the converted-int helpers, which translate between the stored text and the
 * integer behind the enum, and the result is cast to the property's type. Every getter looks
 * within the element's own namespace URI and passes a fallback value.
 */
using System.Drawing;
using System.Xml;
using Spire.Presentation.Collections;

internal class ShapeAttributes : PresentationXmlElement2
{
    /// <summary>
    /// Eight-entry table used by FillMode. LineStyleNames, AlignmentNames and CapNames follow with
    /// six, three and four entries, each built once at type initialization.
    /// </summary>
    internal static readonly IndexedNames FillModeNames = new IndexedNames(new string[] {
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17),
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17),
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17),
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17) });

    internal static readonly IndexedNames LineStyleNames = new IndexedNames(new string[] {
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17),
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17),
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17) });

    internal static readonly IndexedNames AlignmentNames = new IndexedNames(new string[] {
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17),
        AnimationEffectCollection.b("", 17) });

    internal static readonly IndexedNames CapNames = new IndexedNames(new string[] {
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17),
        AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17) });

    internal static readonly string TagName = AnimationEffectCollection.b("", 17);

    internal static readonly string ValueName = AnimationEffectCollection.b("", 17);

    public ShapeAttributes(string prefixStr, string qname, string ns, XmlDocument doc)
        : base(prefixStr, qname, ns, doc)
    {
    }

    public double Weight
    {
        get
        {
            return this.GetLengthAttribute(AnimationEffectCollection.b("", 1), this.NamespaceURI, 0d);
        }
        set
        {
            this.SetLengthAttribute(AnimationEffectCollection.b("", 1), this.NamespaceURI, value);
        }
    }

    public MeasureKind Mode
    {
        get
        {
            // Mode is converted through CapNames, the four-entry table, and not through a table of
            // its own. 0 is passed as the fallback.
            return (MeasureKind)this.GetConvertedIntAttribute(CapNames, AnimationEffectCollection.b("", 19), this.NamespaceURI, 0);
        }
        set
        {
            this.SetConvertedIntAttribute(CapNames, AnimationEffectCollection.b("", 2), this.NamespaceURI, (int)value);
        }
    }

    public char Separator
    {
        get
        {
            return this.GetCharAttribute(AnimationEffectCollection.b("", 4), this.NamespaceURI, ' ');
        }
        set
        {
            this.SetCharAttribute(AnimationEffectCollection.b("", 6), this.NamespaceURI, value);
        }
    }

    public AlignType Alignment
    {
        get
        {
            return (AlignType)this.GetConvertedIntAttribute(AlignmentNames, AnimationEffectCollection.b("", 1), this.NamespaceURI, 0);
        }
        set
        {
            this.SetConvertedIntAttribute(AlignmentNames, AnimationEffectCollection.b("", 13), this.NamespaceURI, (int)value);
        }
    }

    public FillType2 FillMode
    {
        get
        {
            return (FillType2)this.GetConvertedIntAttribute(FillModeNames, AnimationEffectCollection.b("", 9), this.NamespaceURI, 0);
        }
        set
        {
            this.SetConvertedIntAttribute(FillModeNames, AnimationEffectCollection.b("", 5), this.NamespaceURI, (int)value);
        }
    }

    public LineType LineStyle
    {
        get
        {
            return (LineType)this.GetConvertedIntAttribute(LineStyleNames, AnimationEffectCollection.b("", 7), this.NamespaceURI, 0);
        }
        set
        {
            this.SetConvertedIntAttribute(LineStyleNames, AnimationEffectCollection.b("", 11), this.NamespaceURI, (int)value);
        }
    }

    public System.Drawing.Color Tint
    {
        get
        {
            // ColorTranslator.FromWin32(0) yields opaque black, because a Win32 COLORREF of 0 has
            // red, green and blue all zero.
            return this.GetColorAttribute(AnimationEffectCollection.b("", 15), this.NamespaceURI, System.Drawing.ColorTranslator.FromWin32(0));
        }
        set
        {
            this.SetColorAttribute(AnimationEffectCollection.b("", 1), this.NamespaceURI, value);
        }
    }

    public string Title
    {
        get
        {
            return this.GetStringAttribute(AnimationEffectCollection.b("", 17), this.NamespaceURI, "");
        }
        set
        {
            // The setter uses the overload without a namespace URI, so it writes by qualified name
            // while the getter looks the attribute up within NamespaceURI.
            this.SetAttribute(AnimationEffectCollection.b("", 9), value);
        }
    }
}
