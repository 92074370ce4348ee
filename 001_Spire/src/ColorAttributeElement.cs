/*
 * Exposes typed attributes of an XML element: strings, an AlignmentKind4 value kept through a name
 * table, two colors and several integers. Each getter and setter pair calls a base helper with
 * this element's NamespaceURI. Each getter passes its own default for when the attribute is
 * absent. There is no shared state beyond the static name table, so the accessors may be called in
 * any order.
 */
using Spire.Presentation.Collections;
using System.Drawing;
using System.Xml;

internal class ColorAttributeElement : PresentationXmlElement2
{
    /// <summary>
    /// Table handed to GetConvertedIntAttribute and SetConvertedIntAttribute for the alignment
    /// value. All six entries come from the same lookup call with the same arguments.
    /// </summary>
    internal static readonly IndexedNames AttributeNames = new IndexedNames(new string[] { AnimationEffectCollection.b("", 0x12), AnimationEffectCollection.b("", 0x12), AnimationEffectCollection.b("", 0x12), AnimationEffectCollection.b("", 0x12), AnimationEffectCollection.b("", 0x12), AnimationEffectCollection.b("", 0x12) });
    internal static readonly string ValueAttributeName = AnimationEffectCollection.b("", 0x12);

    public ColorAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetCaption()
    {
        return this.GetAttribute(AnimationEffectCollection.b("", 7), this.NamespaceURI);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCaption(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 13), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetDescription()
    {
        return this.GetAttribute(AnimationEffectCollection.b("", 15), this.NamespaceURI);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetDescription(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 0x11), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AlignmentKind4 GetAlignment()
    {
        // The stored integer (default 0) is narrowed to sbyte before the cast to AlignmentKind4,
        // so values outside -128..127 wrap; for example, 200 becomes -56.
        return (AlignmentKind4) ((sbyte) this.GetConvertedIntAttribute(AttributeNames, AnimationEffectCollection.b("", 5), this.NamespaceURI, 0));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlignment(AlignmentKind4 value)
    {
        // Writes the enum's underlying int through the same name table used by GetAlignment.
        this.SetConvertedIntAttribute(AttributeNames, AnimationEffectCollection.b("", 8), this.NamespaceURI, (int) value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color GetFillColor()
    {
        // ColorTranslator.FromWin32(0) yields black (R, G and B all 0), used when the attribute is
        // missing.
        return this.GetColorAttribute(AnimationEffectCollection.b("", 2), this.NamespaceURI, ColorTranslator.FromWin32(0));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillColor(Color value)
    {
        this.SetColorAttribute(AnimationEffectCollection.b("", 11), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color GetLineColor()
    {
        // FromWin32 reads the int as 0x00BBGGRR, so 0xff gives pure red (R 255, G 0, B 0) as the
        // default.
        return this.GetColorAttribute(AnimationEffectCollection.b("", 0x12), this.NamespaceURI, ColorTranslator.FromWin32(0xff));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineColor(Color value)
    {
        this.SetColorAttribute(AnimationEffectCollection.b("", 10), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetOpacity()
    {
        // Returns 100 when the attribute is absent.
        return this.GetSuffixedIntAttribute(AnimationEffectCollection.b("", 2), this.NamespaceURI, 100);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOpacity(int value)
    {
        this.SetSuffixedIntAttribute(AnimationEffectCollection.b("", 6), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetRotation()
    {
        // Like opacity, a missing rotation attribute reads as 100.
        return this.GetSuffixedIntAttribute(AnimationEffectCollection.b("", 0x13), this.NamespaceURI, 100);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRotation(int value)
    {
        this.SetSuffixedIntAttribute(AnimationEffectCollection.b("", 9), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetOffset()
    {
        // Plain integer read, unlike the suffixed reads used by the other numeric accessors; the
        // default is 0.
        return this.GetIntAttribute(AnimationEffectCollection.b("", 4), this.NamespaceURI, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetOffset(int value)
    {
        // The 0 passed last matches the default that GetOffset returns.
        this.SetIntAttributeOrRemove(AnimationEffectCollection.b("", 4), this.NamespaceURI, value, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetSpacing()
    {
        // Spacing and both margins read as 0 when their attributes are absent.
        return this.GetSuffixedIntAttribute(AnimationEffectCollection.b("", 4), this.NamespaceURI, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSpacing(int value)
    {
        this.SetSuffixedIntAttribute(AnimationEffectCollection.b("", 13), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetMarginLeft()
    {
        return this.GetSuffixedIntAttribute(AnimationEffectCollection.b("", 8), this.NamespaceURI, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarginLeft(int value)
    {
        this.SetSuffixedIntAttribute(AnimationEffectCollection.b("", 0x12), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetMarginTop()
    {
        return this.GetSuffixedIntAttribute(AnimationEffectCollection.b("", 7), this.NamespaceURI, 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMarginTop(int value)
    {
        this.SetSuffixedIntAttribute(AnimationEffectCollection.b("", 0), this.NamespaceURI, value);
    }
}
