/*
 * An element whose attribute holds a flat list of integers, read and written as two-number pairs.
 * It also owns three section objects. One override builds them after the base setup. The other
 * hands this element to each of them before its base step, so none may be null by then.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation.Collections;

internal class PairListElement : XmlElementBase
{
    protected StyleWriter HeaderSection;
    protected BulletWriter FooterSection;
    protected ShadowWriter BorderSection;
    internal static readonly string TagName;

    public PairListElement(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    internal override void __ne7f6c011776e8db7cd330b54()
    {
        base.__ne7f6c011776e8db7cd330b54();
        HeaderSection = new StyleWriter(this);
        FooterSection = new BulletWriter(this);
        BorderSection = new ShadowWriter(this);
    }

    internal override void __n19581e27de7ced00ff1ce50b()
    {
        HeaderSection.atwm(this);
        FooterSection.bbkq(this);
        BorderSection.bbib(this);
        base.__n19581e27de7ced00ff1ce50b();
    }

    public StyleWriter Header
    {
        get { return HeaderSection; }
        set { HeaderSection = value; }
    }

    public BulletWriter Footer
    {
        get { return FooterSection; }
        set { FooterSection = value; }
    }

    public ShadowWriter Border
    {
        get { return BorderSection; }
        set { BorderSection = value; }
    }

    /// <summary>
    /// Splits on spaces and commas and takes the tokens two at a time, so "10,20 30,40" gives
    /// {10,20} and {30,40}. An empty value returns an empty list. An odd token count, or an empty
    /// or non-numeric token (as ", " produces), makes the indexing or Convert.ToInt32 throw.
    /// </summary>
    public ArrayList ParsePairs()
    {
        string text = GetAttribute(TextLineFormatCollection.b("", 16), NamespaceURI);
        ArrayList pairs = new ArrayList();
        if (text != "")
        {
            char[] separators = new char[] { ' ', ',' };
            string[] parts = text.Split(separators);
            for (int index = 0; index < parts.Length; index += 2)
            {
                int[] pair = new int[] { Convert.ToInt32(parts[index]), Convert.ToInt32(parts[index + 1]) };
                pairs.Add(pair);
            }
        }
        return pairs;
    }

    public void WritePairs(ArrayList pairs)
    {
        int key = 0;

        // An empty list writes nothing, so any existing attribute value stays as it was.
        if (pairs.Count > 0)
        {
            string text = "";
            // Each item must be an int[] with at least two entries, or the cast or the indexing
            // throws.
            foreach (int[] pair in pairs)
            {
                text = text + pair[0] + TextLineFormatCollection.b("", key) + pair[1] + TextLineFormatCollection.b("", key);
            }
            SetAttribute(TextLineFormatCollection.b("", key), NamespaceURI, text.Trim());
        }
    }

    static PairListElement()
    {
        TagName = TextLineFormatCollection.b("", 6);
    }
}
