/*
 * Wraps a list element. LoadChildren copies the children that match two names into Entries, and
 * the three properties read and write values through the base class helpers. Nothing clears
 * Entries, so each further call to LoadChildren appends the matching children again.
 */
using System.Collections;
using System.Xml;

using Spire.Presentation.Collections;

class BulletListElement : XmlElementBase
{
    internal static readonly string ListNamespaceName;
    internal static readonly string ListPrefixName;
    /// <summary>
    /// Holds each loaded child as an object, so callers must cast each entry back to
    /// XmlElementBase.
    /// </summary>
    ArrayList entries = new ArrayList();

    public BulletListElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3) { }
    internal override void LoadChildren()
    {
        // The base children load first, and then the matching children are added in the order drn
        // returns them.
        base.LoadChildren();
        XmlElementBase[] fillNodes = drn(
            new string[] { TextLineFormatCollection.b("", 5), TextLineFormatCollection.b("", 5) },
            NamespaceURI);
        foreach (XmlElementBase element in fillNodes)
        {
            entries.Add(element);
        }
    }
    public string Text
    {
        get
        {
            return GetAttribute(TextLineFormatCollection.b("", 2), ListNamespaceName);
        }
        set
        {
            SetAttribute(TextLineFormatCollection.b("", 7), ListNamespaceName, value);
        }
    }
    public string Title
    {
        get
        {
            return GetAttribute(TextLineFormatCollection.b("", 9), ListNamespaceName);
        }
        set
        {
            SetAttribute(TextLineFormatCollection.b("", 11), ListNamespaceName, value);
        }
    }
    /// <summary>
    /// The getter passes false as the third drn argument, and the setter goes through dro. Both use
    /// the element's own namespace, not ListNamespaceName.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return drn(TextLineFormatCollection.b("", 15), NamespaceURI, false);
        }
        set
        {
            dro(TextLineFormatCollection.b("", 8), NamespaceURI, value);
        }
    }
    public ArrayList Entries
    {
        get
        {
            return entries;
        }
    }
    /// <summary>
    /// Runs once before the type is first used, so both names are set before any property reads
    /// ListNamespaceName.
    /// </summary>
    static BulletListElement()
    {
        ListNamespaceName = TextLineFormatCollection.b("", 12);
        ListPrefixName = TextLineFormatCollection.b("", 12);
    }
}
