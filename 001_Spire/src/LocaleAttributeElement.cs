/*
 * An XML element type whose accessors read and write attributes on itself by name. The attribute
 * names come from AnimationEffectCollection.b lookups. The prefix, local-name and culture
 * accessors use the element's own NamespaceURI as the attribute namespace, while the rest use
 * AttributeName. ElementName and AttributeName are set once in the static constructor, before any
 * instance exists.
 */
using System.Xml;

internal class LocaleAttributeElement : PresentationXmlElement2
{
    internal static readonly string ElementName;
    internal static readonly string AttributeName;

    /// <summary>
    /// All construction work is passed to PresentationXmlElement2 with the same four arguments.
    /// </summary>
    public LocaleAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetPrefix()
    {
        // The namespace passed is the element's own namespace, so only attributes qualified with
        // that namespace are matched.
        return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocalName(string value)
    {
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetCulture()
    {
        return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), this.NamespaceURI);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCulture(string value)
    {
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLocalName()
    {
        // From here on, the static AttributeName is passed as the attribute namespace instead of
        // the element's namespace.
        return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), AttributeName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocale(string value)
    {
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), AttributeName, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetNamespaceAlias()
    {
        return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), AttributeName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSchema(string value)
    {
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), AttributeName, Spire.Presentation.Collections.AnimationEffectCollection.b("", 8));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLanguage()
    {
        return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), AttributeName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetNamespaceAlias(string value)
    {
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17), AttributeName, Spire.Presentation.Collections.AnimationEffectCollection.b("", 17));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetSchema()
    {
        return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 18), AttributeName);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrefix(string value)
    {
        SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), AttributeName, Spire.Presentation.Collections.AnimationEffectCollection.b("", 11));
    }

    static LocaleAttributeElement()
    {
        // Both static names are filled from the same lookup index, so they hold equal strings.
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
        AttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
    }
}
