/*
 * Carries print header and footer settings: six optional strings for odd, even and first pages,
 * plus three boolean switches. ReadFromXml takes the switches from attributes and the strings from
 * child elements, and ToXmlString writes them back the same way into the shared Builder.
 * WriteBinary emits the strings first and then the switches, under fixed element ids. A null field
 * is left out of the XML.
 */
using System.Security;
using System.Xml;

class HeaderFooter : ChartElement
{
    /// <summary>
    /// Null means the child element was absent. Otherwise the field holds the element's InnerText.
    /// </summary>
    internal string OddHeader = null;
    internal string OddFooter = null;
    internal string EvenHeader = null;
    internal string EvenFooter = null;
    internal string FirstHeader = null;
    internal string FirstFooter = null;
    /// <summary>
    /// These stay null when their attribute is absent, and that alone decides whether ToXmlString
    /// writes the attribute.
    /// </summary>
    internal BooleanValue AlignWithMargins = null;
    internal BooleanValue DifferentOddEven = null;
    internal BooleanValue DifferentFirst = null;
    internal HeaderFooter() : base()
    {
    }

    internal override byte[] WriteBinary()
    {
        // The strings go out in the order odd, even, first, with each header before its footer.
        WriteString(ElementIds.HeaderFooterOddHeader, this.OddHeader);
        WriteString(ElementIds.HeaderFooterOddFooter, this.OddFooter);
        WriteString(ElementIds.HeaderFooterEvenHeader, this.EvenHeader);
        WriteString(ElementIds.HeaderFooterEvenFooter, this.EvenFooter);
        WriteString(ElementIds.HeaderFooterFirstHeader, this.FirstHeader);
        WriteString(ElementIds.HeaderFooterFirstFooter, this.FirstFooter);
        // The switches go through WriteChild, unlike the strings, which use WriteString.
        this.WriteChild(ElementIds.HeaderFooterAlignWithMargins, AlignWithMargins);
        this.WriteChild(ElementIds.HeaderFooterDifferentOddEven, DifferentOddEven);
        this.WriteChild(ElementIds.HeaderFooterDifferentFirst, DifferentFirst);
        return this.Writer.ToArray();
    }

    internal override void ReadFromXml(XmlNode node)
    {
        base.ReadFromXml(node);
        foreach (XmlAttribute attribute in node.Attributes){
            // Attributes with other local names, including namespace declarations, fall through
            // the switch and are ignored.
            switch (attribute.LocalName){
                case "alignWithMargins":
                    {
                        // A fresh BooleanValue is made for each matching attribute, so a repeated
                        // attribute replaces the earlier one.
                        AlignWithMargins = new BooleanValue();
                        AlignWithMargins.ParseValue(attribute.Value);
                    }
                    break;
                case "differentOddEven":
                    {
                        DifferentOddEven = new BooleanValue();
                        DifferentOddEven.ParseValue(attribute.Value);
                    }
                    break;
                case "differentFirst":
                    {
                        DifferentFirst = new BooleanValue();
                        DifferentFirst.ParseValue(attribute.Value);
                    }
                    break;
            }
        }

        foreach (XmlNode child in node.ChildNodes){
            // Children are matched by local name only, so the prefix doesn't matter. A repeated
            // child overwrites the earlier text, and unknown children are skipped.
            switch (child.LocalName) {
                case "oddHeader":
                    {
                        // InnerText joins the text of all descendants, so any markup inside the
                        // element is lost.
                        this.OddHeader = child.InnerText;
                    }
                    break;
                case "oddFooter":
                    {
                        this.OddFooter = child.InnerText;
                    }
                    break;
                case "evenHeader":
                    {
                        this.EvenHeader = child.InnerText;
                    }
                    break;
                case "evenFooter":
                    {
                        this.EvenFooter = child.InnerText;
                    }
                    break;
                case "firstHeader":
                    {
                        this.FirstHeader = child.InnerText;
                    }
                    break;
                case "firstFooter":
                    {
                        this.FirstFooter = child.InnerText;
                    }
                    break;
            }
        }
    }

    internal override string ToXmlString(string tagName)
    {
        Builder.Append("<");
        Builder.Append(tagName);
        // Attributes are written in the fixed order alignWithMargins, differentOddEven,
        // differentFirst, whatever order the input had.
        if (this.AlignWithMargins != null) {
            Builder.Append(" alignWithMargins=\"");
            Builder.Append(this.AlignWithMargins.ToText());
            Builder.Append("\"");
        }

        if (this.DifferentOddEven != null) {
            Builder.Append(" differentOddEven=\"");
            Builder.Append(this.DifferentOddEven.ToText());
            Builder.Append("\"");
        }

        if (this.DifferentFirst != null) {
            Builder.Append(" differentFirst=\"");
            Builder.Append(this.DifferentFirst.ToText());
            Builder.Append("\"");
        }

        Builder.Append(">");

        // An empty string is still written, as an empty element, because only null is skipped.
        if (this.OddHeader != null) {
            // Text containing a space or newline, such as "Page 1", is marked
            // xml:space="preserve", while "Draft" gets the plain tag. The same test is repeated
            // for each of the six strings.
            if (-1 == this.OddHeader.IndexOf(' ') && -1 == this.OddHeader.IndexOf('\n')) {
                Builder.Append("<c:oddHeader>");
            } else {
                Builder.Append("<c:oddHeader xml:space=\"preserve\">");
            }

            // Escape turns <, >, &, quotes and apostrophes into entities before the text goes
            // between the tags.
            Builder.Append(SecurityElement.Escape(this.OddHeader));
            Builder.Append("</c:oddHeader>");
        }

        if (this.OddFooter != null) {
            if (-1 == this.OddFooter.IndexOf(' ') && -1 == this.OddFooter.IndexOf('\n')) {
                Builder.Append("<c:oddFooter>");
            } else {
                Builder.Append("<c:oddFooter xml:space=\"preserve\">");
            }

            Builder.Append(SecurityElement.Escape(this.OddFooter));
            Builder.Append("</c:oddFooter>");
        }

        if (this.EvenHeader != null) {
            if (-1 == this.EvenHeader.IndexOf(' ') && -1 == this.EvenHeader.IndexOf('\n')) {
                Builder.Append("<c:evenHeader>");
            } else {
                Builder.Append("<c:evenHeader xml:space=\"preserve\">");
            }

            Builder.Append(SecurityElement.Escape(this.EvenHeader));
            Builder.Append("</c:evenHeader>");
        }

        if (this.EvenFooter != null) {
            if (-1 == this.EvenFooter.IndexOf(' ') && -1 == this.EvenFooter.IndexOf('\n')) {
                Builder.Append("<c:evenFooter>");
            } else {
                Builder.Append("<c:evenFooter xml:space=\"preserve\">");
            }

            Builder.Append(SecurityElement.Escape(this.EvenFooter));
            Builder.Append("</c:evenFooter>");
        }

        if (this.FirstHeader != null) {
            if (-1 == this.FirstHeader.IndexOf(' ') && -1 == this.FirstHeader.IndexOf('\n')) {
                Builder.Append("<c:firstHeader>");
            } else {
                Builder.Append("<c:firstHeader xml:space=\"preserve\">");
            }

            Builder.Append(SecurityElement.Escape(this.FirstHeader));
            Builder.Append("</c:firstHeader>");
        }

        if (this.FirstFooter != null) {
            if (-1 == this.FirstFooter.IndexOf(' ') && -1 == this.FirstFooter.IndexOf('\n')) {
                Builder.Append("<c:firstFooter>");
            } else {
                Builder.Append("<c:firstFooter xml:space=\"preserve\">");
            }

            Builder.Append(SecurityElement.Escape(this.FirstFooter));
            Builder.Append("</c:firstFooter>");
        }
        // The child elements come out in the fixed order odd header, odd footer, even header, even
        // footer, first header, first footer.
        Builder.Append("</");
        Builder.Append(tagName);
        Builder.Append(">");
        return Builder.ToString();
    }
}
