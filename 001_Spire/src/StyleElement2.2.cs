/*
 * Wraps a style XML element whose properties map attributes to strings, an integer and enum
 * values. Each enum property converts through one of four static IndexedNames tables, built once
 * in the static constructor, which the base converted-int accessors use to translate between
 * stored names and integers. Each property has its own default for an absent attribute. Percent
 * uses a suffixed integer attribute defaulting to 100. Value and Position use the element's own
 * namespace, while Shape, Description, Fill and Line use the namespace held in AttributeName.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class StyleElement2 : PresentationXmlElement2
{
    internal static readonly IndexedNames LineKinds;
    internal static readonly IndexedNames FillKinds;
    internal static readonly IndexedNames ShapeKinds;
    internal static readonly IndexedNames PositionKinds;
    internal static readonly string FirstName;
    internal static readonly string SecondName;
    internal static readonly string PercentAttribute;
    internal static readonly string AttributeName;
    /// <summary>
    /// The tables hold six, five, four and three names for line, fill, shape and position kinds
    /// respectively; each enum property hands its table to the base converter.
    /// </summary>
    static StyleElement2()
    {
        LineKinds = new IndexedNames(new string[] { AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17) });
        FillKinds = new IndexedNames(new string[] { AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17) });
        ShapeKinds = new IndexedNames(new string[] { AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17) });
        PositionKinds = new IndexedNames(new string[] { AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17), AnimationEffectCollection.b("", 17) });
        FirstName = AnimationEffectCollection.b("", 17);
        SecondName = AnimationEffectCollection.b("", 17);
        PercentAttribute = AnimationEffectCollection.b("", 17);
        AttributeName = AnimationEffectCollection.b("", 17);
    }

    /// <summary>
    /// Only delegates to the base, so this element adds no descendant handling of its own.
    /// </summary>
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
    }

    public StyleElement2(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document) { }

    public int Percent
    {
        get
        {
            // Falls back to 100 when the attribute is absent.
            return this.GetSuffixedIntAttribute(AnimationEffectCollection.b("", 2), PercentAttribute, 100);
        }
        set
        {
            this.SetSuffixedIntAttribute(AnimationEffectCollection.b("", 7), PercentAttribute, value);
        }
    }

    public string Value
    {
        get
        {
            // An absent attribute yields an empty string rather than null.
            return this.GetStringAttribute(AnimationEffectCollection.b("", 0), base.NamespaceURI, "");
        }
        set
        {
            SetAttribute(AnimationEffectCollection.b("", 11), base.NamespaceURI, value);
        }
    }

    public PositionKind Position
    {
        get
        {
            // The int is narrowed through sbyte before the enum cast, and the setter narrows the
            // same way, so only values in -128..127 survive a round trip; a missing attribute
            // reads as 0.
            return (PositionKind)((sbyte)this.GetConvertedIntAttribute(PositionKinds, AnimationEffectCollection.b("", 19), base.NamespaceURI, 0));
        }
        set
        {
            this.SetConvertedIntAttribute(PositionKinds, AnimationEffectCollection.b("", 12), base.NamespaceURI, (int)((sbyte)value));
        }
    }

    public ShapeKind3 Shape
    {
        get
        {
            // Reads from the AttributeName namespace and defaults to 1 when the attribute is
            // absent.
            return (ShapeKind3)((sbyte)this.GetConvertedIntAttribute(ShapeKinds, AnimationEffectCollection.b("", 12), AttributeName, 1));
        }
        set
        {
            this.SetConvertedIntAttribute(ShapeKinds, AnimationEffectCollection.b("", 6), AttributeName, (int)((sbyte)value));
        }
    }

    public string Description
    {
        get
        {
            // An absent attribute reads as an empty string.
            return this.GetStringAttribute(AnimationEffectCollection.b("", 19), AttributeName, "");
        }
        set
        {
            SetAttribute(AnimationEffectCollection.b("", 19), AttributeName, value);
        }
    }

    public FillKind Fill
    {
        get
        {
            // Defaults to 2 when the attribute is absent, using the five-entry fill table.
            return (FillKind)((sbyte)this.GetConvertedIntAttribute(FillKinds, AnimationEffectCollection.b("", 9), AttributeName, 2));
        }
        set
        {
            this.SetConvertedIntAttribute(FillKinds, AnimationEffectCollection.b("", 14), AttributeName, (int)((sbyte)value));
        }
    }

    public ScrollAxis Line
    {
        get
        {
            // The property is typed as ScrollAxis but converted through the LineKinds table, with
            // a default of 0.
            return (ScrollAxis)((sbyte)this.GetConvertedIntAttribute(LineKinds, AnimationEffectCollection.b("", 8), AttributeName, 0));
        }
        set
        {
            this.SetConvertedIntAttribute(LineKinds, AnimationEffectCollection.b("", 15), AttributeName, (int)((sbyte)value));
        }
    }
}
