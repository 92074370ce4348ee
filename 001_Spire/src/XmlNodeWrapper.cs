/*
 * Wraps an XML element node with typed accessors for a number and a boolean flag, calling the base
 * class helpers with an empty namespace.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class XmlNodeWrapper : ElementNode
{
    internal static readonly string DefaultLabel = AnimationEffectCollection.b("뫣ꦢヲ", 12);

    public XmlNodeWrapper(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    internal int GetNumericValue()
    {
        // Reads the number only when the value is present and returns 0 when it is absent.
        if (base.bbg(AnimationEffectCollection.b("뫣ꦢヲ", 15), "") != null)
        {
            return base.bbi(AnimationEffectCollection.b("뫣ꦢヲ", 15), "", 0);
        }
        return 0;
    }

    internal void SetNumericValue(int value)
    {
        base.bbg(AnimationEffectCollection.b("뫣ꦢヲ", 8), "", value);
    }

    internal bool GetFlag()
    {
        return base.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("뫣ꦢヲ", 2), "", false);
    }
}
