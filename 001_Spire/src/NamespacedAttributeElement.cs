/*
 * Wraps a presentation XML element whose properties read and write attributes through the base
 * class's string helpers, passing an empty string as the read default. Most attributes sit in the
 * element's own namespace, while Notes, ThemeReference and ChildElements use RelationshipNamespace
 * instead. ContentPart and ThemeReference keep the assigned object in a field and write only its
 * serialized form, so their getters return that field rather than reading the attribute back.
 */
using System.Xml;

internal class NamespacedAttributeElement : PresentationXmlElement2
{
    private AnimationNode themeReference;
    private StyleElement contentPart;
    internal static readonly string DefaultPrefix;
    internal static readonly string RelationshipNamespace;
    internal bool IsLoaded;

    public NamespacedAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
    }

    public string Caption
    {
        get
        {
            return this.GetStringAttribute("xdr", this.NamespaceURI, "");
        }
        set
        {
            this.SetAttribute("xdr", this.NamespaceURI, value);
        }
    }

    public string CaptionText
    {
        get
        {
            return this.GetStringAttribute("xdr", this.NamespaceURI, "");
        }
    }

    public string Summary
    {
        get
        {
            return this.GetStringAttribute("xdr", this.NamespaceURI, "");
        }
        set
        {
            this.SetAttribute("xdr", this.NamespaceURI, value);
        }
    }

    public StyleElement ContentPart
    {
        get
        {
            return this.contentPart;
        }
        set
        {
            // The field is set before GetValue is called, so a null value still replaces the
            // cached part before the call throws.
            this.contentPart = value;
            this.SetAttribute("xdr", this.NamespaceURI, value.GetValue());
        }
    }

    public string Notes
    {
        get
        {
            return this.GetStringAttribute("xdr", RelationshipNamespace, "");
        }
    }

    public AnimationNode ThemeReference
    {
        get
        {
            return this.themeReference;
        }
        set
        {
            this.themeReference = value;
            this.SetAttribute("xdr", RelationshipNamespace, value.cwh());
        }
    }

    public string Title
    {
        get
        {
            return this.GetStringAttribute("xdr", this.NamespaceURI, "");
        }
        set
        {
            this.SetAttribute("xdr", this.NamespaceURI, value);
        }
    }

    public ShapeStyleElement2[] ChildElements
    {
        get
        {
            // Builds a new array on every read and casts each child to ShapeStyleElement2, so a
            // child of any other type makes the getter throw.
            var elements = this.GetChildElements("xdr", RelationshipNamespace);
            var result = new ShapeStyleElement2[elements.Length];
            for (var i = 0; i < elements.Length; i++)
            {
                result[i] = (ShapeStyleElement2) (object) elements[i];
            }
            return result;
        }
    }

    static NamespacedAttributeElement()
    {
        DefaultPrefix = "xdr";
        RelationshipNamespace = "xdr";
    }
}
