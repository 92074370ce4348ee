/*
 * Wraps an XML-backed DocumentNode and exposes attribute-based properties as getter and setter
 * pairs: a numeric limit, a tag string, a caption string, and four enumerations (orientation,
 * alignment, fill style, shape kind). Strings are read with drr and written with SetAttribute.
 * Each enumeration instead uses drr or drs overloads that take one of the static AttributeKey
 * tables together with the enum's int value. The static constructor fills those tables before any
 * member can use them, because C# runs it before the first access to the type.
 */
using System.Xml;

internal class ShapeElement : DocumentNode
{
    /// <summary>
    /// The tables are built from string arrays of lengths 6, 5, 4 and 3, matching the order of the
    /// declarations below.
    /// </summary>
    internal static readonly AttributeKey ShapeKindValues;

    internal static readonly AttributeKey FillStyleValues;

    internal static readonly AttributeKey AlignmentValues;

    internal static readonly AttributeKey OrientationValues;

    internal static readonly string PrimaryNamespaceName;

    internal static readonly string SecondaryNamespaceName;

    internal static readonly string LimitName;

    internal static readonly string CaptionName;

    /// <summary>
    /// Adds nothing beyond the base reset, so this class keeps no state of its own outside the
    /// node's attributes.
    /// </summary>
    internal override void ResetAttributes()
    {
        base.ResetAttributes();
    }

    /// <summary>
    /// All four arguments, including the owning XmlDocument, go unchanged to the DocumentNode
    /// constructor.
    /// </summary>
    public ShapeElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    public int Limit()
    {
        // The int overload of drr is called with 100 as its last argument, alongside the static
        // LimitName.
        return this.drr("", ShapeElement.LimitName, 100);
    }

    public void SetLimit(int A_0)
    {
        this.drt("", ShapeElement.LimitName, A_0);
    }

    /// <summary>
    /// Tag passes the element's own NamespaceURI as the second argument, and SetTag uses the same
    /// argument.
    /// </summary>
    public string Tag()
    {
        return this.drr("", base.NamespaceURI, "");
    }

    public void SetTag(string A_0)
    {
        base.SetAttribute("", base.NamespaceURI, A_0);
    }

    public OrientationKind Orientation()
    {
        // Casting an int to an enum in C# does not check the value, so a number outside
        // OrientationKind's members still comes back without error. The other enum getters behave
        // the same way.
        return (OrientationKind)this.drr(ShapeElement.OrientationValues, "", base.NamespaceURI, 0);
    }

    public void SetOrientation(OrientationKind A_0)
    {
        this.drs(ShapeElement.OrientationValues, "", base.NamespaceURI, (int)A_0);
    }

    public AlignmentKind3 Alignment()
    {
        // This call passes 1 as its last argument, FillStyle passes 2, and Orientation and
        // ShapeKind pass 0.
        return (AlignmentKind3)this.drr(ShapeElement.AlignmentValues, "", ShapeElement.CaptionName, 1);
    }

    public void SetAlignment(AlignmentKind3 A_0)
    {
        this.drs(ShapeElement.AlignmentValues, "", ShapeElement.CaptionName, (int)A_0);
    }

    public string Caption()
    {
        return this.drr("", ShapeElement.CaptionName, "");
    }

    public void SetCaption(string A_0)
    {
        base.SetAttribute("", ShapeElement.CaptionName, A_0);
    }

    public FillStyleKind FillStyle()
    {
        return (FillStyleKind)this.drr(ShapeElement.FillStyleValues, "", ShapeElement.CaptionName, 2);
    }

    public void SetFillStyle(FillStyleKind A_0)
    {
        this.drs(ShapeElement.FillStyleValues, "", ShapeElement.CaptionName, (int)A_0);
    }

    public ShapeKind2 ShapeKind()
    {
        return (ShapeKind2)this.drr(ShapeElement.ShapeKindValues, "", ShapeElement.CaptionName, 0);
    }

    public void SetShapeKind(ShapeKind2 A_0)
    {
        this.drs(ShapeElement.ShapeKindValues, "", ShapeElement.CaptionName, (int)A_0);
    }

    /// <summary>
    /// The array lengths set how many entries each AttributeKey receives.
    /// </summary>
    static ShapeElement()
    {
        string[] array = new string[6] { "", "", "", "", "", "" };
        ShapeElement.ShapeKindValues = new AttributeKey(array);
        array = new string[5] { "", "", "", "", "" };
        ShapeElement.FillStyleValues = new AttributeKey(array);
        array = new string[4] { "", "", "", "" };
        ShapeElement.AlignmentValues = new AttributeKey(array);
        array = new string[3] { "", "", "" };
        ShapeElement.OrientationValues = new AttributeKey(array);
        ShapeElement.PrimaryNamespaceName = "";
        ShapeElement.SecondaryNamespaceName = "";
        ShapeElement.LimitName = "";
        ShapeElement.CaptionName = "";
    }
}
