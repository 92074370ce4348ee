/// <summary>
/// Wraps an XML element and keeps two helper objects built from it, NodeList and AttributeList,
/// alongside typed accessors for the element's attributes. ProcessDescendants runs the base step
/// first and then rebuilds both helpers from this element. ProcessChildElements has each helper
/// save into the element before the base step runs. The remaining accessors read and write values
/// through base-class helpers: the length accessors pass the static LocalName string as their
/// namespace argument, the double accessors pass the element's own NamespaceURI, and the alignment
/// accessors convert between an attribute and AlignmentKind3 through the static NamespaceUris
/// table. The static constructor fills all three static fields once, before any instance uses them.
/// </summary>
internal class PresentationXmlElement : PresentationXmlElement2 {
    internal static readonly IndexedNames NamespaceUris;
    protected AnimationXmlState NodeList;
    protected PaddingValues AttributeList;
    internal static readonly string Prefix;
    internal static readonly string LocalName;
    public PresentationXmlElement(string A_0, string A_1, string A_2, System.Xml.XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
    {
        // Empty helper instances are assigned here, so the getters have objects to return before
        // ProcessDescendants replaces them with ones built from this element.
        NodeList = new AnimationXmlState();
        AttributeList = new PaddingValues();
    }

    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        // The base call comes first, so both helpers are built only after the base class has
        // processed the element; each call replaces the current helper, and any changes made to
        // the old one are dropped.
        NodeList = new AnimationXmlState((PresentationXmlElement2)this);
        AttributeList = new PaddingValues((PresentationXmlElement2)this);
    }

    internal override void ProcessChildElements()
    {
        // Both helpers write into the element before the base step runs, so the base step works on
        // content that already includes their saved data.
        NodeList.Save((PresentationXmlElement2)this);
        AttributeList.Save((PresentationXmlElement2)this);
        base.ProcessChildElements();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AnimationXmlState GetNodeList()
    {
        return NodeList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetNodeList(AnimationXmlState A_0)
    {
        NodeList = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PaddingValues GetAttributeList()
    {
        return AttributeList;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAttributeList(PaddingValues A_0)
    {
        AttributeList = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetFirstLength()
    {
        // The length getters pass -1 as their last argument, while the double getters below pass
        // NaN.
        return GetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/Ê", 8), LocalName, -1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstLength(double A_0)
    {
        SetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/Ù", 9), LocalName, A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetSecondLength()
    {
        return GetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/ì", 13), LocalName, -1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondLength(double A_0)
    {
        SetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/Ý", 5), LocalName, A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetThirdLength()
    {
        return GetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/ß", 3), LocalName, -1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetThirdLength(double A_0)
    {
        SetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/è", 14), LocalName, A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetFourthLength()
    {
        return GetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/î", 18), LocalName, -1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFourthLength(double A_0)
    {
        SetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("/è", 14), LocalName, A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetFirstDouble()
    {
        return GetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("/Ø", 2), NamespaceURI, double.NaN);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstDouble(double A_0)
    {
        SetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("/Ù", 9), NamespaceURI, A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetSecondDouble()
    {
        return GetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("/Ê", 8), NamespaceURI, double.NaN);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondDouble(double A_0)
    {
        SetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("/Ë", 11), NamespaceURI, A_0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AlignmentKind3 GetAlignment()
    {
        // The stored value is converted to an integer through the NamespaceUris table, and that
        // integer is cast straight to AlignmentKind3; 0 is the last argument passed.
        return (AlignmentKind3)GetConvertedIntAttribute(NamespaceUris, Spire.Presentation.Collections.AnimationEffectCollection.b("/ö", 3), NamespaceURI, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlignment(AlignmentKind3 A_0)
    {
        // The enum is cast to its integer value, and that value is converted back through the same
        // NamespaceUris table used by GetAlignment.
        SetConvertedIntAttribute(NamespaceUris, Spire.Presentation.Collections.AnimationEffectCollection.b("/ú", 16), NamespaceURI, (int)A_0);
    }

    static PresentationXmlElement()
    {
        // The four-entry name table is shared by every instance and is used only by the alignment
        // accessors to convert between the attribute and the enum's integer value.
        NamespaceUris = new IndexedNames(new string[] { Spire.Presentation.Collections.AnimationEffectCollection.b("/ý", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("/þ", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("/ÿ", 10), Spire.Presentation.Collections.AnimationEffectCollection.b("/Ã", 10) });
        Prefix = Spire.Presentation.Collections.AnimationEffectCollection.b("/ß", 10);
        LocalName = Spire.Presentation.Collections.AnimationEffectCollection.b("/à", 10);
    }
}
