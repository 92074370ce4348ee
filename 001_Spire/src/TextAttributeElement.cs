/*
 * Gives access to two string attributes of an XML element through getter and setter pairs. Each
 * accessor passes AttributeName as the namespace argument instead of NamespaceURI. Missing
 * attributes read as an empty string.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class TextAttributeElement : PresentationXmlElement2
{
    internal static readonly string DefaultAttributeName = AnimationEffectCollection.b("", 1);
    internal static readonly string AttributeName = AnimationEffectCollection.b("", 1);

    public TextAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetPrimaryValue()
    {
        // With "" as the default, callers cannot tell an absent attribute from an empty one.
        return this.GetStringAttribute(AnimationEffectCollection.b("", 3), AttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrimaryValue(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 13), AttributeName, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSecondaryValue()
    {
        return this.GetStringAttribute(AnimationEffectCollection.b("", 5), AttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondaryValue(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 14), AttributeName, value);
    }
}
