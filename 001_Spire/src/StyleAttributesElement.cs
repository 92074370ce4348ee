/*
 * Gives get and set access to one element's attributes. Four accessors use the element's own
 * NamespaceURI and four use the static StyleNamespaceName. Each accessor builds its attribute name
 * again on every call.
 */
using System.Xml;

using Spire.Presentation.Collections;

class StyleAttributesElement : XmlElementBase
{
    internal static readonly string StylePrefixName;
    internal static readonly string StyleNamespaceName;

    public StyleAttributesElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3) { }
    /// <summary>
    /// The Local accessors use NamespaceURI, so they follow whatever namespace the element was
    /// built with.
    /// </summary>
    public string GetLocalValue()
    {
        return GetAttribute(TextLineFormatCollection.b("", 7), NamespaceURI);
    }
    public void SetLocalValue(string A_0)
    {
        SetAttribute(TextLineFormatCollection.b("", 5), NamespaceURI, A_0);
    }
    public string GetLocalFlag()
    {
        return GetAttribute(TextLineFormatCollection.b("", 13), NamespaceURI);
    }
    public void SetLocalFlag(string A_0)
    {
        SetAttribute(TextLineFormatCollection.b("", 14), NamespaceURI, A_0);
    }
    /// <summary>
    /// The Qualified accessors use StyleNamespaceName, which is the same for every instance.
    /// </summary>
    public string GetQualifiedValue()
    {
        return GetAttribute(TextLineFormatCollection.b("", 10), StyleNamespaceName);
    }
    public void SetQualifiedFlag(string A_0)
    {
        SetAttribute(TextLineFormatCollection.b("", 12), StyleNamespaceName, A_0);
    }
    public string GetQualifiedText()
    {
        return GetAttribute(TextLineFormatCollection.b("", 7), StyleNamespaceName);
    }
    public void SetQualifiedText(string A_0)
    {
        SetAttribute(TextLineFormatCollection.b("", 8), StyleNamespaceName, A_0);
    }
    /// <summary>
    /// Runs once before the type is first used, so StyleNamespaceName is set before any Qualified
    /// accessor reads it.
    /// </summary>
    static StyleAttributesElement()
    {
        StylePrefixName = TextLineFormatCollection.b("", 2);
        StyleNamespaceName = TextLineFormatCollection.b("", 2);
    }
}
