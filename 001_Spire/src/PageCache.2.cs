/*
 * Models an XML element with two attributes, bwMode and href, kept as a PageKeyValue and an
 * unsigned index. ReadXml reads the attributes, then skips every child element until the matching
 * end tag, so child content is dropped. WriteXml always writes bwMode and writes href only when
 * the index is nonzero. ResetDefaults sets the values that stand when an attribute is absent.
 */
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation.Collections;

internal class PageCache : XmlElementBase2
{
    public delegate PageCache PageFactory();
    public delegate void PageAction(PageCache page);
    public delegate void PageHandler(PageCache page);

    public const uint UnsetId = 0u;

    private PageKeyValue pageKey;

    private uint pageIndex;

    /// <summary>
    /// After reader.Skip the reader already sits on the next node, so the skipped flag stops
    /// another Read that would jump past it; at EOF the Read runs anyway so the loop can end.
    /// </summary>
    protected override void ReadXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement) {
            return;
        }
        bool skipped = false;
        while (true) {
            if (!skipped || reader.EOF) {
                if (!reader.Read()) {
                    return;
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName) {
                return;
            }
            skipped = false;
            if (reader.NodeType == XmlNodeType.Element) {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        while (reader.MoveToNextAttribute()) {
            // Attributes with this prefix are passed over and never reach the name switch.
            if (reader.Prefix == TextLineFormatCollection.b("", 17)) {
                continue;
            }
            string name = ᜂ(reader);
            switch (name) {
                case "bwMode":
                    pageKey = PageKeyConverter.ᜀ(reader.Value);
                    break;
                case "href":
                    // The text is parsed as a 64-bit integer and then cast to uint; in an
                    // unchecked context out-of-range values wrap, for example "-1" becomes
                    // 4294967295.
                    pageIndex = ((uint)(XmlConvert.ToInt64(reader.Value)));
                    break;
            }
        }
        // Returns the reader from the last attribute to the element, so the IsEmptyElement check
        // and later Read calls act on the element itself.
        reader.MoveToElement();
    }

    public PageCache(XmlReader reader) : 
            base(reader)
    {
    }

    public PageCache()
    {
    }

    protected override void ResetDefaults()
    {
        pageKey = PageKeyValue.ᜀ;
        pageIndex = 0;
    }

    protected override void PrepareState()
    {
    }

    protected override void FinishState()
    {
    }

    public override void WriteXml(string localName, XmlWriter writer, string namespaceUri)
    {
        writer.WriteStartElement(localName, namespaceUri);
        writer.WriteAttributeString("bwMode", PageKeyConverter.ᜀ(pageKey));
        // An index of zero, equal to UnsetId, counts as unset and is not written; reading such
        // output leaves pageIndex at 0 through ResetDefaults.
        if ((pageIndex != 0)) {
            writer.WriteAttributeString("href", XmlConvert.ToString(pageIndex));
        }
        writer.WriteEndElement();
    }

    internal PageKeyValue PageKey()
    {
        return this.pageKey;
    }

    internal void SetPageKey(PageKeyValue value)
    {
        this.pageKey = value;
    }

    public uint PageIndex()
    {
        return this.pageIndex;
    }

    public void SetPageIndex(uint value)
    {
        this.pageIndex = value;
    }
}
