/*
 * An XML element type with two getter and setter pairs for attributes. Each call passes the static
 * TextAttributeName as the attribute namespace. Both static names are set once in the static
 * constructor from the same lookup index.
 */
using System.Xml;

internal class TextAttributeElement2 : PresentationXmlElement2
{
    internal static readonly string TextElementName;
    internal static readonly string TextAttributeName;

    public TextAttributeElement2(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetTitle()
    {
        // The getters pass an empty string as the fallback value when the attribute is absent.
        return GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), TextAttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabel(string value)
    {
        // The value is written unchanged; nothing here checks it for null or empty.
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), TextAttributeName, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLabel()
    {
        return GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), TextAttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTitle(string value)
    {
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), TextAttributeName, value);
    }

    static TextAttributeElement2()
    {
        TextElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
        TextAttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
    }
}
