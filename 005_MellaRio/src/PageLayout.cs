/*
 * Groups a chart's print settings: a header/footer block, page margins and page setup. ReadFromXml
 * creates each part when its child element appears and delegates parsing to it. WriteBinary passes
 * the parts to WriteChild under fixed ids, in the same order the XML uses.
 */
using System.Xml;

partial class PageLayout : ChartElement
{
    /// <summary>
    /// Each part stays null until its element is read, and a null part is left out of the XML.
    /// </summary>
    internal HeaderFooter HeaderFooter = null;
    internal PageMargins PageMargins = null;
    internal PageSetup PageSetup = null;

    internal PageLayout() : base()
    {
    }

    internal override byte[] WriteBinary()
    {
        // Parts are passed in the order header/footer, margins, setup, matching the order of the
        // XML output.
        WriteChild(ElementIds.PageLayoutHeaderFooter, this.HeaderFooter);
        WriteChild(ElementIds.PageLayoutPageMargins, this.PageMargins);
        WriteChild(ElementIds.PageLayoutPageSetup, this.PageSetup);
        return this.Writer.ToArray();
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        foreach (XmlNode child in node.ChildNodes){
            // Matching is by local name only. A repeated element replaces the part read before it,
            // and any other child is ignored.
            switch (child.LocalName){
                case "headerFooter":
                    {
                        this.HeaderFooter = new HeaderFooter();
                        this.HeaderFooter.ReadFromXml(child);
                    }
                    break;
                    case "pageMargins":
                    {
                        this.PageMargins = new PageMargins();
                        this.PageMargins.ReadFromXml(child);
                    }
                    break;
                case "pageSetup":
                    {
                        this.PageSetup = new PageSetup();
                        this.PageSetup.ReadFromXml(child);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The header/footer, page margins and page setup are written as XML, each only when present.
    /// The header/footer comes first.
    /// </summary>
    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);
        // With no parts set, the result is just the opening and closing tag pair.
        Builder.Append(">");
        if (this.HeaderFooter != null)
        {
            Builder.Append(this.HeaderFooter.ToXmlString("c:headerFooter"));
        }

        if (this.PageMargins != null)
        {
            Builder.Append(this.PageMargins.ToXmlString("c:pageMargins"));
        }

        if (this.PageSetup != null)
        {
            Builder.Append(this.PageSetup.ToXmlString("c:pageSetup"));
        }

        Builder.Append("</");
        Builder.Append(tagName);
        Builder.Append(">");
        return Builder.ToString();
    }
}
