/*
 * Wraps an XML element and exposes typed access to some of its boolean and string attributes, all
 * in the element's own namespace. Each accessor gets its attribute name from
 * AnimationEffectCollection.b with a fixed integer index, and that index matches the number in the
 * method name. Reads pass false or an empty string as the fallback value. Some indices are reached
 * through more than one accessor, so those accessors touch the same attribute name.
 */
using System.Xml;

internal class PageCache : PresentationXmlElement2
{
    /// <summary>
    /// Set once by the static constructor from index 3, the same index that ReadThreeText and
    /// WriteThreeText use.
    /// </summary>
    internal static readonly string NamespaceKey;

    static PageCache()
    {
        int index = 3;
        NamespaceKey = Spire.Presentation.Collections.AnimationEffectCollection.b("", index);
    }

    /// <summary>
    /// Passes all arguments straight to the base element constructor and adds no state of its own.
    /// </summary>
    public PageCache(string prefix, string localName, string namespaceURI, XmlDocument document)
        : base(prefix, localName, namespaceURI, document)
    {
    }

    /// <summary>
    /// Index 18 is also read as text by ReadEighteenText, so both accessors look up the same name.
    /// </summary>
    public bool ReadEighteenFlag()
    {
        int index = 18;
        return this.GetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, false);
    }

    /// <summary>
    /// Index 0 is reached only through this setter.
    /// </summary>
    public void WriteZeroFlag(bool value)
    {
        int index = 0;
        this.SetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    public bool ReadFourteenFlag()
    {
        int index = 14;
        return this.GetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, false);
    }

    public void WriteTenFlag(bool value)
    {
        int index = 10;
        this.SetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    /// <summary>
    /// Index 13 is read both as a flag here and as text by ReadThirteenText.
    /// </summary>
    public bool ReadThirteenFlag()
    {
        int index = 13;
        return this.GetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, false);
    }

    public void WriteNineFlag(bool value)
    {
        int index = 9;
        this.SetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    /// <summary>
    /// Index 11 is written back by WriteElevenText, so the two form a read/write pair.
    /// </summary>
    public string ReadElevenText()
    {
        int index = 11;
        return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, "");
    }

    /// <summary>
    /// Index 15 has a writer here but no matching reader.
    /// </summary>
    public void WriteFifteenText(string value)
    {
        int index = 15;
        base.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    public string ReadThirteenText()
    {
        int index = 13;
        return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, "");
    }

    public void WriteThreeText(string value)
    {
        int index = 3;
        base.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    public string ReadEighteenText()
    {
        int index = 18;
        return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, "");
    }

    public void WriteElevenText(string value)
    {
        int index = 11;
        base.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    public string ReadSixteenText()
    {
        int index = 16;
        return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, "");
    }

    public void WriteSixText(string value)
    {
        int index = 6;
        base.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    public string ReadSeventeenText()
    {
        int index = 17;
        return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, "");
    }

    /// <summary>
    /// Index 10 is also set by WriteTenFlag and WriteTenTextFallback.
    /// </summary>
    public void WriteTenText(string value)
    {
        int index = 10;
        base.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    public string ReadFiveText()
    {
        int index = 5;
        return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, "");
    }

    public void WriteSevenText(string value)
    {
        int index = 7;
        base.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }

    public string ReadThreeText()
    {
        int index = 3;
        return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, "");
    }

    /// <summary>
    /// Has the same body as WriteTenText, so both set the same attribute.
    /// </summary>
    public void WriteTenTextFallback(string value)
    {
        int index = 10;
        base.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", index), this.NamespaceURI, value);
    }
}
