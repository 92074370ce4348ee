/*
 * Wraps one XML element and exposes its attributes as properties that read or write through
 * GetAttribute and SetAttribute. Plain string properties go straight to the XML: one group uses
 * the element's own namespace URI, and another uses the static NameKey as namespace. The three
 * object-valued properties keep the object in a private field and write only a string taken from
 * it into an attribute. Their getters therefore return the cached object, never one rebuilt from
 * the XML.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ElementAttributes : PresentationXmlElement2
{
    /// <summary>
    /// Cache behind Container2, filled only by its setter. It stays null on a freshly loaded
    /// element even when the matching attribute is already in the XML.
    /// </summary>
    private AnimationNode container;

    private EffectListElement layout;

    private NamespacedAttributeElement background;

    internal static readonly string TagName = AnimationEffectCollection.b("", 6);

    internal static readonly string PrefixName = AnimationEffectCollection.b("", 6);

    internal static readonly string ValueTag = AnimationEffectCollection.b("", 6);

    internal static readonly string NameKey = AnimationEffectCollection.b("", 6);

    internal static readonly string ValueKey = AnimationEffectCollection.b("", 6);

    public ElementAttributes(string prefixStr, string qname, string ns, XmlDocument doc)
        : base(prefixStr, qname, ns, doc)
    {
    }

    public string Href
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 0), this.NamespaceURI);
        }
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 4), this.NamespaceURI, value);
        }
    }

    public string Id
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 10), this.NamespaceURI);
        }
    }

    public AnimationNode Container2
    {
        get
        {
            return this.container;
        }
        set
        {
            this.container = value;
            // The field is assigned before value.cwh() runs, so passing null leaves the field null
            // and then throws NullReferenceException without writing the attribute.
            this.SetAttribute(AnimationEffectCollection.b("", 17), this.NamespaceURI, value.cwh());
        }
    }

    public string Name
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 6), this.NamespaceURI);
        }
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 2), this.NamespaceURI, value);
        }
    }

    public NamespacedAttributeElement Background2
    {
        get
        {
            return this.background;
        }
        set
        {
            this.background = value;
            this.SetAttribute(AnimationEffectCollection.b("", 17), this.NamespaceURI, value.Caption);
        }
    }

    public string Alias
    {
        get
        {
            // Read-only properties like this one use NameKey as the namespace URI instead of the
            // element's own, so they find only attributes declared in that namespace.
            return this.GetAttribute(AnimationEffectCollection.b("", 15), NameKey);
        }
    }

    public EffectListElement Layout2
    {
        get
        {
            return this.layout;
        }
        set
        {
            this.layout = value;
            // Same pattern as Container2: only the label from GetLabel reaches the XML, while the
            // whole object stays in the field.
            this.SetAttribute(AnimationEffectCollection.b("", 10), NameKey, value.GetLabel());
        }
    }

    public string Tag
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 2), NameKey);
        }
    }

    public string Value2
    {
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 15), NameKey, value);
        }
    }

    public string Text
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 18), NameKey);
        }
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 5), NameKey, value);
        }
    }

    public string Value
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 14), NameKey);
        }
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 12), NameKey, value);
        }
    }

    public string Label
    {
        get
        {
            return this.GetAttribute(AnimationEffectCollection.b("", 11), this.NamespaceURI);
        }
        set
        {
            this.SetAttribute(AnimationEffectCollection.b("", 6), this.NamespaceURI, value);
        }
    }
}
