/*
 * Four classes here turn nested parts of an XML tree into objects and back again. Each Read method
 * narrows the given node to the one that dck returns for the class's static tag. It keeps some
 * child elements as raw nodes and creates a nested serializer only when dck finds that
 * serializer's own tag. Each Write method calls dcl with the same tag on the target, then emits
 * every non-null part in a fixed order and appends the kept raw nodes directly. The fields set by
 * Read are the only state Write uses, so any part Read did not find is left out of the output.
 */
using System;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class ParagraphSerializer
{
    /// <summary>
    /// Kept as a raw node and appended last by WriteContent, after every nested writer has run.
    /// </summary>
    internal XmlElementNode ParagraphElement;
    /// <summary>
    /// These nested parts stay null unless ReadContent finds their tag, and WriteContent skips any
    /// part that is null.
    /// </summary>
    internal BulletListSerializer BulletList;
    internal SlideWriter Writer;
    internal BlackWhiteModeAttribute BlackWhiteMode;
    internal HyperlinkSerializer Hyperlink;
    internal TextBodyParser SlideShape;
    /// <summary>
    /// The same tag is used to narrow the node in ReadContent and in WriteContent, so both sides
    /// work on the same container.
    /// </summary>
    internal static string TagName = TextLineFormatCollection.b("", 15);

    /// <summary>
    /// The reassigned node must not be null, because its NamespaceURI is read at once; every child
    /// lookup then reuses that container's namespace.
    /// </summary>
    internal void ReadContent(XmlElementNode node)
    {
        node = node.dck(TagName, node.NamespaceURI);
        ParagraphElement = node.dck(TextLineFormatCollection.b("", 0), node.NamespaceURI);
        // The presence check comes before construction so an absent part stays null; the nested
        // reader gets the container and narrows it again by its own tag.
        if (node.dck(BulletListSerializer.BulletListTagName, node.NamespaceURI) != null)
        {
            BulletList = new BulletListSerializer();
            BulletList.ReadBulletList(node);
        }
        if (node.dck(SlideWriter.adhj, node.NamespaceURI) != null)
        {
            Writer = new SlideWriter();
            Writer.adhk(node);
        }
        BlackWhiteMode = (BlackWhiteModeAttribute)(object)node.dck(TextLineFormatCollection.b("", 0), node.NamespaceURI);
        if (node.dck(HyperlinkSerializer.aguv, node.NamespaceURI) != null)
        {
            Hyperlink = new HyperlinkSerializer();
            Hyperlink.aguw(node);
        }
        if (node.dck(TextLineFormatCollection.b("", 0), node.NamespaceURI) != null)
        {
            // The parser is built without a slide, and the container and tag name are passed to
            // atoj explicitly.
            SlideShape = new TextBodyParser((IActiveSlide)null);
            SlideShape.atoj(node, TextLineFormatCollection.b("", 0), node.NamespaceURI);
        }
    }

    /// <summary>
    /// The output order (bullet list, hyperlink, writer, raw attribute node, text body, raw
    /// element) is not the order ReadContent looks parts up in, so reordering these blocks changes
    /// the child order of the written XML.
    /// </summary>
    internal void WriteContent(XmlElementNode node)
    {
        // Nested writers receive the node returned by dcl, so their output lands inside this
        // container rather than beside it.
        node = node.dcl(TagName, node.NamespaceURI);
        if (BulletList != null)
        {
            BulletList.WriteBulletList(node);
        }
        if (Hyperlink != null)
        {
            Hyperlink.agux(node);
        }
        if (Writer != null)
        {
            Writer.adhl(node);
        }
        if (BlackWhiteMode != null)
        {
            node.AppendChild((XmlNode)(object)BlackWhiteMode);
        }
        if (SlideShape != null)
        {
            SlideShape.atok(node, TextLineFormatCollection.b("", 15), node.NamespaceURI);
        }
        if (ParagraphElement != null)
        {
            node.AppendChild(ParagraphElement);
        }
    }
}

/// <summary>
/// Mirrors the pattern above for one container with two raw elements and an optional nested part.
/// </summary>
internal class TextRunSerializer
{
    internal XmlElementNode FirstElement;
    internal XmlElementNode TextElement;
    internal ParagraphIndentSerializer Indent;
    internal static string TextRunTagName = TextLineFormatCollection.b("", 4);

    /// <summary>
    /// As in ReadContent, the narrowed node must be non-null before its NamespaceURI is used for
    /// the child lookups.
    /// </summary>
    internal void ReadRuns(XmlElementNode node)
    {
        node = node.dck(TextRunTagName, node.NamespaceURI);
        FirstElement = node.dck(TextLineFormatCollection.b("", 4), node.NamespaceURI);
        TextElement = node.dck(TextLineFormatCollection.b("", 4), node.NamespaceURI);
        if (node.dck(ParagraphIndentSerializer.fsu, node.NamespaceURI) != null)
        {
            Indent = new ParagraphIndentSerializer();
            Indent.fsv(node);
        }
    }

    /// <summary>
    /// Writes TextElement first, then the nested part, then FirstElement.
    /// </summary>
    internal void WriteRuns(XmlElementNode node)
    {
        node = node.dcl(TextRunTagName, node.NamespaceURI);
        if (TextElement != null)
        {
            int found = TextElement.InnerText.IndexOf(TextLineFormatCollection.b("", 17));
            if (found == -1)
            {
                int position = TextElement.InnerText.IndexOf(TextLineFormatCollection.b("", 17));
                if (position > 0)
                {
                    TextElement.InnerText = TextElement.InnerText.Insert(position + 1, TextLineFormatCollection.b("", 17));
                }
            }
            // TextElement is appended after its inner text has been checked, and ahead of the
            // indent part.
            node.AppendChild(TextElement);
        }
        if (Indent != null)
        {
            Indent.fsw(node);
        }
        if (FirstElement != null)
        {
            node.AppendChild(FirstElement);
        }
    }
}

internal class BulletListSerializer
{
    internal XmlElementNode BulletElement;
    internal BulletCharSerializer BulletChar;
    internal static string BulletListTagName = TextLineFormatCollection.b("", 8);

    /// <summary>
    /// The bullet character part is created only when its own tag is present under the narrowed
    /// node.
    /// </summary>
    internal void ReadBulletList(XmlElementNode node)
    {
        node = node.dck(BulletListTagName, node.NamespaceURI);
        BulletElement = node.dck(TextLineFormatCollection.b("", 16), node.NamespaceURI);
        if (node.dck(BulletCharSerializer.toq, node.NamespaceURI) != null)
        {
            BulletChar = new BulletCharSerializer();
            BulletChar.tor(node);
        }
    }

    /// <summary>
    /// BulletChar is written before the raw BulletElement, so the kept element always ends up after
    /// it.
    /// </summary>
    internal void WriteBulletList(XmlElementNode node)
    {
        node = node.dcl(BulletListTagName, node.NamespaceURI);
        if (BulletChar != null)
        {
            BulletChar.tos(node);
        }
        if (BulletElement != null)
        {
            node.AppendChild(BulletElement);
        }
    }
}

internal class RunSerializer
{
    internal XmlElementNode RootElement;
    internal ShadowSerializer ShadowSettings;
    internal FontSerializer FontSettings;
    internal LineSpacingSerializer LineSpacingSettings;
    internal CharacterSpacingSerializer CharacterSpacing;
    internal BlackWhiteModeAttribute ParagraphProps;
    internal TextBodyParser SlideShape;
    internal static string ParagraphTagName = TextLineFormatCollection.b("", 0);

    /// <summary>
    /// Looks up shadow, font, line spacing and character spacing parts in that order, creating each
    /// only when its tag is found.
    /// </summary>
    internal void ReadParagraph(XmlElementNode node)
    {
        node = node.dck(ParagraphTagName, node.NamespaceURI);
        RootElement = node.dck(TextLineFormatCollection.b("", 6), node.NamespaceURI);
        if (node.dck(ShadowSerializer.pom, node.NamespaceURI) != null)
        {
            ShadowSettings = new ShadowSerializer();
            ShadowSettings.pon(node);
        }
        if (node.dck(FontSerializer.adhe, node.NamespaceURI) != null)
        {
            FontSettings = new FontSerializer();
            FontSettings.adhf(node);
        }
        if (node.dck(LineSpacingSerializer.asaf, node.NamespaceURI) != null)
        {
            LineSpacingSettings = new LineSpacingSerializer();
            LineSpacingSettings.asag(node);
        }
        if (node.dck(CharacterSpacingSerializer.bbfb, node.NamespaceURI) != null)
        {
            CharacterSpacing = new CharacterSpacingSerializer();
            CharacterSpacing.bbfc(node);
        }
        ParagraphProps = (BlackWhiteModeAttribute)(object)node.dck(TextLineFormatCollection.b("", 6), node.NamespaceURI);
        if (node.dck(TextLineFormatCollection.b("", 6), node.NamespaceURI) != null)
        {
            SlideShape = new TextBodyParser((IActiveSlide)null);
            SlideShape.atoj(node, TextLineFormatCollection.b("", 6), node.NamespaceURI);
        }
    }

    /// <summary>
    /// Emits shadow, character spacing, line spacing and then font, which differs from the read
    /// order, so the written child order follows this method rather than the source document.
    /// </summary>
    internal void WriteParagraph(XmlElementNode node)
    {
        node = node.dcl(ParagraphTagName, node.NamespaceURI);
        if (ShadowSettings != null)
        {
            ShadowSettings.poo(node);
        }
        if (CharacterSpacing != null)
        {
            CharacterSpacing.bbfd(node);
        }
        if (LineSpacingSettings != null)
        {
            LineSpacingSettings.asah(node);
        }
        if (FontSettings != null)
        {
            FontSettings.adhg(node);
        }
        if (ParagraphProps != null)
        {
            node.AppendChild((XmlNode)(object)ParagraphProps);
        }
        if (SlideShape != null)
        {
            SlideShape.atok(node, TextLineFormatCollection.b("", 8), node.NamespaceURI);
        }
        if (RootElement != null)
        {
            // RootElement is appended last, after all nested parts and the text body.
            node.AppendChild(RootElement);
        }
    }
}
