/*
 * Reads a run from the child found by ParagraphTagName, keeping its header and text nodes as found
 * and building RunProperties only when that element exists. Writing adds a child of the same name
 * with text, run properties and header in that order, skipping any that is null.
 */
using System;

using Collections = Spire.Presentation.Collections;

internal class TextRunElement
{
    #region 字段
    internal static string ParagraphTagName = Collections.TextLineFormatCollection.b("㙣㽥⹧Ⱪ㙫䭭㵯♱敳", 5);
    #endregion

    #region 属性

    internal XmlElementNode HeaderNode
    {
        get;

        set;
    }

    internal XmlElementNode TextNode
    {
        get;

        set;
    }

    internal RunProperties RunProperties
    {
        get;

        set;
    }
    #endregion

    #region 方法
    internal void ReadRun(XmlElementNode node)
    {
        node = node.ᜀ(ParagraphTagName, node.NamespaceURI);
        this.HeaderNode = (XmlElementNode)node.ᜀ(Collections.TextLineFormatCollection.b("℀", 2), node.NamespaceURI);
        this.TextNode = (XmlElementNode)node.ᜀ(Collections.TextLineFormatCollection.b("℀", 2), node.NamespaceURI);

        if (node.ᜀ(RunProperties.ᜃ, node.NamespaceURI) != null)
        {
            RunProperties = new RunProperties();
            RunProperties.ᜁ(node);
        }
    }

    internal void WriteRun(XmlElementNode node)
    {
        node = node.ᜇ(ParagraphTagName, node.NamespaceURI);

        if (TextNode != null)
        {
            int num = TextNode.InnerText.IndexOf(Collections.TextLineFormatCollection.b("‾", 1));
            // The insert happens only when the search string is found past index 0. Found at index
            // 5, the second string goes in at index 6. At index 0 or when missing (-1), the text
            // is left unchanged.
            if (num > 0)
            {
                TextNode.InnerText = TextNode.InnerText.Insert(num + 1, Collections.TextLineFormatCollection.b("⁀", 1));
            }
            node.AppendChild(TextNode);
        }

        if (RunProperties != null)
            RunProperties.ᜀ(node);

        if (HeaderNode != null)
            node.AppendChild(HeaderNode);
    }
    #endregion
}
