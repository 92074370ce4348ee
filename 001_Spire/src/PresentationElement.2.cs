/*
 * Wraps an XML element and exposes its attributes and child elements as typed properties. Value
 * and Title read the name and fontAlgn attributes, and Style maps the rtlCol attribute to a Level
 * through the AttributeNames table. Bullet, Color, Shading and Spacing each look up the first
 * child with a fixed local name and cast it to a wrapper type, giving null when there is no such
 * child. Setting Parent also rewrites the name attribute, so Parent and Value share that
 * attribute. The four Remove methods append a child only when the lookup finds none.
 */
using System.Xml;

internal class PresentationElement : XmlElementBase
{
    public PresentationElement Sibling;
    
    /// <summary>
    /// Conversion table that Style passes to the converted-attribute helpers to convert between the
    /// rtlCol attribute and the int behind a Level.
    /// </summary>
    internal static readonly AttributeNameList AttributeNames;
    
    internal static readonly string DefaultName;
    
    private PresentationElement parent;
    
    public PresentationElement(string prefix, string localName, string namespaceUri, XmlDocument document)        : 
            base(prefix, localName, namespaceUri, document)
    {
    }
    
    public string Value
    {
        get
        {
            return this.GetAttribute("name", this.NamespaceURI);
        }
        set
        {
            this.SetAttribute("name", this.NamespaceURI, value);
        }
    }
    
    public Level Style
    {
        get
        {
            return ((Level)(this.GetConvertedAttribute(AttributeNames, "rtlCol", this.NamespaceURI, 9)));
        }
        set
        {
            this.SetConvertedAttribute(AttributeNames, "rtlCol", this.NamespaceURI, ((int)(value)));
        }
    }
    
    public string Title
    {
        get
        {
            return this.GetAttribute("fontAlgn", this.NamespaceURI);
        }
    }
    
    public PresentationElement Parent
    {
        get
        {
            return this.parent;
        }
        set
        {
            this.parent = value;
            // This overwrites the element's own name with the parent's, so Value then returns the
            // parent's name. A null value is stored in the field first and then throws
            // NullReferenceException here.
            this.SetAttribute("name", this.NamespaceURI, value.Value);
        }
    }
    
    public BulletElement2 Bullet
    {
        get
        {
            XmlElementBase element = this.FindFirstChildElement("defRPr", this.NamespaceURI);
            if ((element != null))
            {
                // Explicit cast: if the found child is not a BulletElement2, this throws
                // InvalidCastException instead of returning null.
                return ((BulletElement2)(element));
            }
            return null;
        }
    }
    
    public ColorElement2 Color
    {
        get
        {
            XmlElementBase element = this.FindFirstChildElement("extLst", this.NamespaceURI);
            if ((element != null))
            {
                return ((ColorElement2)(element));
            }
            return null;
        }
    }
    
    public ShadingElement Shading
    {
        get
        {
            XmlElementBase element = this.FindFirstChildElement("lvl1pPr", this.NamespaceURI);
            if ((element != null))
            {
                return ((ShadingElement)(element));
            }
            return null;
        }
    }
    
    public SpacingElement3 Spacing
    {
        get
        {
            XmlElementBase element = this.FindFirstChildElement("lvl2pPr", this.NamespaceURI);
            if ((element != null))
            {
                return ((SpacingElement3)(element));
            }
            return null;
        }
    }
    
    internal void RemoveParentAttribute()
    {
        XmlElementBase element = this.FindFirstChildElement("", this.NamespaceURI);
        // A child is appended only when the lookup returns null, so a child that already exists is
        // left as it is.
        if ((element == null))
        {
            this.AppendNewElement("", this.NamespaceURI);
        }
    }
    
    internal void RemoveNestedAttribute()
    {
        XmlElementBase element = this.FindFirstChildElement("", this.NamespaceURI);
        if ((element == null))
        {
            this.AppendNewElement("", this.NamespaceURI);
        }
    }
    
    internal void RemoveStyleAttribute()
    {
        XmlElementBase element = this.FindFirstChildElement("", this.NamespaceURI);
        if ((element == null))
        {
            this.AppendNewElement("", this.NamespaceURI);
        }
    }
    
    internal void RemoveColorAttribute()
    {
        XmlElementBase element = this.FindFirstChildElement("", this.NamespaceURI);
        if ((element == null))
        {
            this.AppendNewElement("", this.NamespaceURI);
        }
    }
    
    static PresentationElement()
    {
        AttributeNames = new AttributeNameList(new string[] {
                    "unset",
                    "0",
                    "1",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "",
                    ""});
        // DefaultName holds the same text as the attribute name that Style reads and writes.
        DefaultName = "rtlCol";
    }
}
