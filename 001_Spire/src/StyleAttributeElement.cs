/*
 * Exposes two string attributes of an XML element through getter and setter pairs. Every accessor
 * passes SharedAttributeName as the namespace argument rather than NamespaceURI. Getters fall back
 * to an empty string.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class StyleAttributeElement : PresentationXmlElement2
{
    internal static readonly string FirstAttributeName = AnimationEffectCollection.b("", 11);
    internal static readonly string SecondAttributeName = AnimationEffectCollection.b("", 11);
    internal static readonly string SharedAttributeName = AnimationEffectCollection.b("", 11);

    public StyleAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetFirstValue()
    {
        // Because the default is "", an absent attribute and one set to "" read the same.
        return this.GetStringAttribute(AnimationEffectCollection.b("", 8), SharedAttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondValue(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 0x13), SharedAttributeName, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSecondValue()
    {
        return this.GetStringAttribute(AnimationEffectCollection.b("", 2), SharedAttributeName, "");
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFirstValue(string value)
    {
        this.SetAttribute(AnimationEffectCollection.b("", 0x12), SharedAttributeName, value);
    }
}
