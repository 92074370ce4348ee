/*
 * Two node wrappers that expose XML attributes and children as typed members. ChildListElement
 * collects its matching child nodes into a ListItem array when InitializeChildren runs, and
 * exposes that array through Items. Its ValueText falls back to an empty string when the attribute
 * is absent. StyleAttributeElement maps four string properties onto attributes. The namespaces
 * both types use are assigned once, in static constructors or field initializers.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ChildListElement : DocumentNode {
    /// <summary>
    /// Stays null until InitializeChildren runs, so Items returns null before then.
    /// </summary>
    private ListItem[] items;
    internal static readonly string ListNamespace = TextLineFormatCollection.DecodeString("", 1);
    /// <summary>
    /// Assigned in the static constructor, which runs before any instance or static member of the
    /// type is used.
    /// </summary>
    internal static readonly string ItemNamespace;

    public ChildListElement(string prefix, string localName, string ns, XmlDocument doc) : base(prefix, localName, ns, doc) {
    }

    /// <summary>
    /// The base runs first, then each matching child in ItemNamespace is copied into the array in
    /// the order GetChildren returns. If there are no matches, the array is empty, and a child that
    /// is not a ListItem makes the cast throw.
    /// </summary>
    internal override void InitializeChildren() {
        base.InitializeChildren();

        DocumentNode[] nodes = GetChildren(TextLineFormatCollection.DecodeString("", 19), ItemNamespace);
        items = new ListItem[nodes.Length];

        int i = 0;
        foreach (DocumentNode node in nodes) {
            items[i] = (ListItem)node;
            i++;
        }
    }

    public string ValueText {
        // Returns "" rather than null when the attribute is missing.
        get { return this.GetAttributeOrDefault(TextLineFormatCollection.DecodeString("", 5), this.NamespaceURI, ""); }
        set { this.SetAttribute(TextLineFormatCollection.DecodeString("", 8), this.NamespaceURI, value); }
    }

    public ListItem[] Items {
        get { return items; }
    }

    static ChildListElement() {
        ItemNamespace = TextLineFormatCollection.DecodeString("", 1);
    }
}

internal class StyleAttributeElement : DocumentNode {
    internal static readonly string DefaultNamespace;
    internal static readonly string AttributeNamespace;

    public StyleAttributeElement(string prefix, string localName, string ns, XmlDocument doc) : base(prefix, localName, ns, doc) {
    }

    public string Style {
        get { return this.GetAttribute(TextLineFormatCollection.DecodeString("", 12), this.NamespaceURI); }
        set { this.SetAttribute(TextLineFormatCollection.DecodeString("", 1), AttributeNamespace, value); }
    }

    public string Title {
        get { return this.GetAttribute(TextLineFormatCollection.DecodeString("", 8), AttributeNamespace); }
        set { this.SetAttribute(TextLineFormatCollection.DecodeString("", 3), this.NamespaceURI, value); }
    }

    public string Description {
        get { return this.GetAttribute(TextLineFormatCollection.DecodeString("", 8), this.NamespaceURI); }
        set { this.SetAttribute(TextLineFormatCollection.DecodeString("", 15), AttributeNamespace, value); }
    }

    public string Identifier {
        get { return this.GetAttribute(TextLineFormatCollection.DecodeString("", 0), AttributeNamespace); }
        set { this.SetAttribute(TextLineFormatCollection.DecodeString("", 9), this.NamespaceURI, value); }
    }

    /// <summary>
    /// Runs once before the first use of the type, so both namespace fields are set before any
    /// property reads them.
    /// </summary>
    static StyleAttributeElement() {
        DefaultNamespace = TextLineFormatCollection.DecodeString("", 14);
        AttributeNamespace = TextLineFormatCollection.DecodeString("", 14);
    }
}
