/*
 * Paragraph-like element node that gathers its text and serializes it back as inner XML.
 * ExtractInnerText runs the base extraction, picks the first "style:text-properties" element whose
 * anff() equals this element's office:value attribute, then appends child text and spacing to
 * collectedText. FormatInnerXml escapes InnerText, turns its leading and trailing spaces into
 * text:s wrappers and turns vertical tabs into paragraph breaks.
 */
using System;
using System.Collections;
using System.Xml;

internal class PrettyXmlElement : DocumentNode
{
    private string collectedText;

    internal ItemRef currentItem;

    internal static readonly string prefixName = @"text:p text:style-name=""P0"" style-name=";
    internal static readonly string localNameKey = @"text:p text:style-name=""P0"" style-name=";
    internal static readonly string namespaceUri = @"text:p text:style-name=""P0"" style-name=";

    public PrettyXmlElement(string prefix, string localname, string ns, XmlDocument doc)
        : base(prefix, localname, ns, doc)
    {
    }

    internal override void ExtractInnerText()
    {
        base.ExtractInnerText();

        // The lookup runs only for a non-empty office:value; if nothing matches, currentItem keeps
        // its previous value.
        if (AttributeValue != "")
        {
            XmlNodeList styles = OwnerDocument.GetElementsByTagName("style:text-properties", namespaceUri);

            // Each found node is cast to ItemRef, so a node of another type throws
            // InvalidCastException.
            foreach (ItemRef item in styles)
            {
                if (item.anff() == AttributeValue)
                {
                    currentItem = item;

                    break;
                }
            }
        }

        IEnumerator enumerator = ChildNodes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XmlNode node = (XmlNode)enumerator.Current;

                // collectedText is never reset here, so repeated calls keep appending; a null
                // start concatenates as empty.
                if (node.NodeType == XmlNodeType.Text || node.NodeType == XmlNodeType.Whitespace)
                {
                    collectedText += node.InnerText;
                }
                else if (node.Name == "style:text-properties")
                {
                    IndentedNode indented = (IndentedNode)node;

                    // Adds as many spaces as ayfw() returns.
                    if (indented != null)
                        collectedText += new string(' ', indented.ayfw());
                }
                else if (node.Name == "style:paragraph-properties")
                {
                    collectedText += "";
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
                disposable.Dispose();
        }
    }

    internal override void FormatInnerXml()
    {
        // Escaping comes first so the text:s and text:p markup added below stays unescaped.
        string text = System.Security.SecurityElement.Escape(InnerText);

        int space = 0, lineBrearkCount = 0;

        // Example: "  ab " gives space=2 and lineBrearkCount=1, leaving "ab".
        while (text.Length > 0 && text[0] == ' ')
        {
            space++;

            text = text.Remove(0, 1);
        }

        while (text.Length > 0 && text[text.Length - 1] == ' ')
        {
            lineBrearkCount++;

            text = text.Remove(text.Length - 1, 1);
        }

        if (space > 0)
            text = String.Format("<text:s text:c=\"{0}\">{1}</text:s>", space, text);

        // The trailing count wraps the already-wrapped text, e.g. <text:s text:c="1"><text:s
        // text:c="2">ab</text:s></text:s>.
        if (lineBrearkCount > 0)
            text = String.Format("<text:s text:c=\"{0}\">{1}</text:s>", lineBrearkCount, text);
        // Each vertical tab (\x0b) closes the current text:p and opens a new one with style P0.
        InnerXml = text.Replace("\x0b", @"</text:p><text:p text:style-name=""P0"">");
    }

    public string AttributeDisplayName
    {
        get
        {
            return drr("text:style-name", NamespaceURI, "");
        }
        set
        {
            SetAttribute("text:style-name", NamespaceURI, value);
        }
    }

    public string AttributeValue
    {
        get
        {
            return drr("office:value", NamespaceURI, "");
        }
    }

    public ItemRef CurrentItem
    {
        get
        {
            return (currentItem);
        }
        // The setter only writes office:value and leaves currentItem unchanged, so the getter
        // changes only after ExtractInnerText runs again.
        set
        {
            SetAttribute("office:value", NamespaceURI, value.anff());
        }
    }

    public string CollectedText
    {
        get
        {
            return collectedText;
        }
        // ExtractInnerText appends to this value rather than replacing it.
        set
        {
            collectedText = value;
        }
    }
}
