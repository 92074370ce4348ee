/*
 * Wraps an XML element node that exposes a kind, a value and a label. The kind is read and written
 * through bbg and bbi against the shared AttributeNames list. The value is held as the inner text
 * of a child element in the node's own namespace, and the label is an attribute with an empty
 * namespace. The static constructor sets ElementName and AttributeNames before any instance method
 * can run.
 */
using System;
using System.Xml;

internal class PresentationNode : ElementNode
{
    internal static readonly string ElementName;

    internal static readonly NamedIndexList AttributeNames;

    public PresentationNode(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument doc) : 
            base(prefix, localName, namespaceURI, doc)
    {
    }

    /// <summary>
    /// The result of bbg is cast through sbyte to AttributeKind, which matches SetKind storing the
    /// kind as an sbyte.
    /// </summary>
    internal AttributeKind GetKind()
    {
        return ((AttributeKind)(sbyte)(this.bbg(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("\x0006\u0003\a\x0006\t\b\x0007\x000e\x0003\a\x0002\x0002\u0002\u0003\x0002\x0013\n\x000b\u0004", 14), "\x0001", 3)));
    }

    internal void SetKind(AttributeKind value)
    {
        // NotDefined is never written, so any stored kind stays as it was and a later GetKind
        // still returns the earlier value.
        if ((value == AttributeKind.NotDefined))
        {
            return;
        }
        this.bbi(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("\x0006\u0003\a\x0006\t\b\x0007\x000e\x0003\a\x0002\x0002\u0002\u0003\x0002\x0013\n\x000b\u0004", 16), "\x0001", ((sbyte)(value)));
    }

    internal object GetValue()
    {
        ElementNode node = this.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("\x0013\f\u0003\x0017\u0003\x0013\u0006\x0002\x0002", 0), this.NamespaceURI);
        // Returns null when no matching child exists and otherwise its text, so the object result
        // is always a string or null.
        if ((node != null))
        {
            return node.InnerText;
        }
        return null;
    }

    internal void SetValue(object value)
    {
        ElementNode node = __n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("\n\u0003\u0005\u000b\u0011\f\n\u0005\r\u001a\f\u0007\u0002\n\u0005\u0003\u0002", 12), this.NamespaceURI);
        // With the invariant culture the stored text does not depend on the current culture, so
        // 1.5 is written as "1.5" and never as "1,5".
        node.InnerText = System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    internal string GetLabel()
    {
        return this.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("\x0006\u0003\a\x0006\t\b\x0007\x000e\x0003\a\x0002\x0002\u0002", 16), "");
    }

    internal void SetLabel(string value)
    {
        this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("\x0006\u0003\a\x0006\t\b\x0007\x000e\x0003\a\x0002\x0002\u0002", 19), "", value);
    }

    static PresentationNode()
    {
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("\x0002\x0002\x0002\x0002\x0002", 2);
        // The six entries are filled in index order and wrapped into the NamedIndexList that
        // GetKind and SetKind share.
        string[] names = new string[6];
        int key = 2;
        names[0] = Spire.Presentation.Collections.AnimationEffectCollection.b("\x0002\x0002\x0002\x0002\x0002", key);
        names[1] = Spire.Presentation.Collections.AnimationEffectCollection.b("\x0002\x0002\x0002\x0002\x0002", key);
        names[2] = Spire.Presentation.Collections.AnimationEffectCollection.b("\x0002\x0002\x0002\x0002\x0002", key);
        names[3] = Spire.Presentation.Collections.AnimationEffectCollection.b("\x0002\x0002\x0002\x0002\x0002", key);
        names[4] = Spire.Presentation.Collections.AnimationEffectCollection.b("\x0002\x0002\x0002\x0002\x0002", key);
        names[5] = Spire.Presentation.Collections.AnimationEffectCollection.b("\x0002\x0002\x0002\x0002\x0002", key);
        AttributeNames = new NamedIndexList(names);
    }
}
