/*
 * Registers an element with its owning document as the element is created. The constructor checks
 * the element's qualified name against a chain of names. On a match, it stores the new element in
 * one of the document's fields, so the document can reach it without searching its tree. It also
 * exposes a static table of names.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class AttributeMap : PresentationXmlElement2
{
    /// <summary>
    /// Static table of fifteen names, each produced by AnimationEffectCollection.b and built once
    /// when the type is initialized.
    /// </summary>
    internal static readonly string[] SupportedNames = new string[] {
        AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10),
        AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10),
        AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10),
        AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10),
        AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10),
        AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10),
        AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10),
        AnimationEffectCollection.b("", 10) };

    public AttributeMap(string prefixStr, string qname, string ns, XmlDocument doc)
        : base(prefixStr, qname, ns, doc)
    {
        // The branches are tested in order and only the first match runs, so one name assigns at
        // most one field. When nothing matches, the element is created but not recorded on the
        // document. The doc argument is cast to AnimationTimingPart only inside a matching branch,
        // so a document of another type throws InvalidCastException only when the name matches.
        if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nua = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).ntz = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nub = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nuc = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nud = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nue = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nuf = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nug = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nuh = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nuj = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nuk = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nul = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).num = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nun = this;
        }
        else if (qname == AnimationEffectCollection.b("", 19))
        {
            ((AnimationTimingPart)doc).nui = this;
        }
    }
}
