/*
 * Passes its prefix, name, namespace and document to ShapeTextFontAdapter unchanged, and fills
 * static ResourceText once, from AnimationEffectCollection.b, when the type is first used.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ConfigStrings : ShapeTextFontAdapter
{
    internal static readonly string ResourceText;

    public ConfigStrings(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    static ConfigStrings()
    {
        ResourceText = AnimationEffectCollection.b("", 13);
    }
}
