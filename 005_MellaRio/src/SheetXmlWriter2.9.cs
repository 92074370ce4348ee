/*
 * Serializes chart text, fonts, run formatting, anchor properties and shape positions into XML
 * through a caller-supplied XmlTextWriter. WriteRichText splits a ChartFormatter's string into
 * font runs and emits each piece through WriteGuidElement, which in turn calls WriteValueElement
 * for the font's attributes. The instance methods feed the same helpers with the instance's
 * styleSheet, workbookContext and optionSet. Each method closes every element it opens, so callers
 * can nest the calls freely inside their own open elements.
 */
using System;
using System.Globalization;
using System.Xml;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes ayrb as consecutive run segments, each wrapped by WriteGuidElement, then appends any
    /// raw markup and flushes. Runs are read as (start = amls, length = amlt) into ayrb. For
    /// example, a 10-character text with a single run at start 2 and length 5 yields three
    /// segments: [0,2) in the default font, [2,7) in the run's font, and [7,10) in the default font
    /// again.
    /// </summary>
    internal static void WriteRichText(XmlTextWriter writer, ChartFormatter text)
    {
        writer.WriteStartElement("", "", null);
        WriteNamedAttribute(writer, text.ayqy, text.ayqz);
        FontInfo4 defaultFont = text.ayra;
        // With no runs, the whole string goes out as one segment in the default font ayra.
        if (text.ayrc == null || text.ayrc.Count == 0)
        {
            WriteGuidElement(writer, defaultFont, text.ayrb, text.ayrd, text.ayre);
        }
        else
        {
            int count = text.ayrc.Count;
            for (int index = 0; index < count; index++)
            {
                TextRun2 run = (TextRun2)text.ayrc[index];
                // Text before the first run is emitted only once, on the first pass, and only when
                // that run does not begin at 0.
                if (index == 0 && run.amls() != 0)
                {
                    WriteGuidElement(writer, defaultFont, text.ayrb.Substring(0, run.amls()), text.ayrd, text.ayre);
                }

                FontInfo4 runFont = run.amlv();
                // A run without its own font falls back to the formatter's default font.
                if (runFont == null)
                {
                    runFont = defaultFont;
                }

                string part = text.ayrb.Substring(run.amls(), run.amlt());
                WriteGuidElement(writer, runFont, part, text.ayrd, text.ayre);
                // Text after the last run's end is written in the default font. Runs whose end
                // reaches the string length produce no trailing segment.
                if (index == count - 1 && run.amls() + run.amlt() < text.ayrb.Length)
                {
                    WriteGuidElement(writer, defaultFont, text.ayrb.Substring(run.amls() + run.amlt()), text.ayrd, text.ayre);
                }
            }
        }

        if (text.ayrf != null)
        {
            // The raw entry is cast to string and inserted unescaped, so it must already be
            // well-formed XML.
            object raw = text.ayrf.ayqc(ElementKind.Raw);
            if (raw != null)
            {
                writer.WriteRaw((string)raw);
            }
        }

        writer.WriteEndElement();
        writer.Flush();
    }

    /// <summary>
    /// Writes the same named attribute as WriteRichText, but only the default font's properties and
    /// no text runs.
    /// </summary>
    internal static void WriteRichTextBody(XmlTextWriter writer, ChartFormatter text)
    {
        writer.WriteStartElement("", "", null);
        WriteNamedAttribute(writer, text.ayqy, text.ayqz);
        WriteValueElement(writer, text.ayra, "", text.ayrd);
        writer.WriteEndElement();
        writer.Flush();
    }

    /// <summary>
    /// Writes nothing when both aebw and aebx are null. When aebx is null, aebw is rendered as rich
    /// text through a formatter built from the options and the styleSheet. Otherwise aebx is
    /// written as a string array, with aebw as its only value, or null.
    /// </summary>
    private void WriteRunProperties(XmlTextWriter writer, BorderOptions options)
    {
        if (options.aebw() == null && options.aebx() == null)
        {
            return;
        }

        writer.WriteStartElement("", null);
        if (options.aebx() == null)
        {
            writer.WriteStartElement("", null);
            WriteAlignmentAttributes(writer, options.aebo(), false, options.aebr());
            writer.WriteElementString("", null);
            ChartFormatter formatter = ChartFormatter.ayrg(options, styleSheet);
            WriteRichText(writer, formatter);
            writer.WriteEndElement();
        }
        else
        {
            string value = options.aebw();
            string[] values = value == null ? null : new string[] { value };
            WriteStringArray(writer, options.aebx(), values);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// A null font produces no output at all. A null options object falls back to
    /// LineStyle3.Standard alignment and skips the optional attributes.
    /// </summary>
    private void WriteCellElement(XmlTextWriter writer, FontInfo4 font, bool flag, int level, BorderOptions options)
    {
        if (font == null)
        {
            return;
        }

        writer.WriteStartElement("", null);
        LineStyle3 style = LineStyle3.Standard;
        if (options != null)
        {
            style = options.aebo();
        }

        WriteAlignmentAttributes(writer, style, flag, level);
        writer.WriteElementString("", null);
        // Three elements are opened here (including the one above) and closed by the three
        // WriteEndElement calls at the end. The font element nests inside the innermost one.
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (options != null)
        {
            if (options.aebl() != LineStyle3.None)
            {
                string kindName = CodeTranslator.GetValueKindName(options.aebl());
                writer.WriteAttributeString("", kindName);
            }

            if (options.aeby() == ProtectionKind.Hidden)
            {
                writer.WriteAttributeString("", "");
            }
        }

        WriteValueElement(writer, font, "", styleSheet);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// With withId, the opening element carries a freshly generated braced GUID, so output differs
    /// on every call. The font properties come first, then the text run, after it passes through
    /// CodeTranslator.angy.
    /// </summary>
    private static void WriteGuidElement(XmlTextWriter writer, FontInfo4 font, string text, WorkbookContext3 context, bool withId)
    {
        if (withId)
        {
            writer.WriteStartElement("", "", null);
            writer.WriteAttributeString("", "{" + Guid.NewGuid().ToString(null, CultureInfo.InvariantCulture) + "}");
            writer.WriteAttributeString("", "");
        }
        else
        {
            writer.WriteStartElement("", "", null);
        }

        WriteValueElement(writer, font, "", context);
        writer.WriteStartElement("", "", null);
        writer.WriteString(CodeTranslator.angy(text));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Always writes one fixed attribute. With a null font, the element holds nothing else. Flagged
    /// properties are written only when their CellFlag is set, for example xrh() * 5 when Baseline
    /// is set, so a value of 24 is written as 120.
    /// </summary>
    private static void WriteValueElement(XmlTextWriter writer, FontInfo4 font, string localName, WorkbookContext3 context)
    {
        writer.WriteStartElement("", localName, null);
        writer.WriteAttributeString("", "");
        if (font != null)
        {
            if (font.xqm(CellFlag.Baseline))
            {
                writer.WriteAttributeString("", CodeTranslator.anil(font.xrh() * 5));
            }

            if (font.xqm(CellFlag.Italic))
            {
                writer.WriteAttributeString("", font.xqs() ? "" : "");
            }

            if (font.xqm(CellFlag.Bold))
            {
                writer.WriteAttributeString("", font.xqr() ? "" : "");
            }

            writer.WriteAttributeString("", CodeTranslator.angw(font.xrc()));
            if (font.xqv())
            {
                writer.WriteAttributeString("", "");
            }

            writer.WriteAttributeString("", CodeTranslator.anil(GetPriorityBound(font)));
            // The nested child is written only when hai() is false. asgy receives -1 as its third
            // argument.
            if (!font.xpx.hai())
            {
                writer.WriteStartElement("", "", null);
                ElementWriter2.asgy(writer, font.xpx, -1, context);
                writer.WriteEndElement();
            }

            // The same font name xrd() is written into three sibling elements.
            if (font.xqm(CellFlag.FontName))
            {
                WriteElementWithAttribute(writer, "", "", "", font.xrd());
                WriteElementWithAttribute(writer, "", "", "", font.xrd());
                WriteElementWithAttribute(writer, "", "", "", font.xrd());
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Each of the nine anchor fields is written, in this fixed order, only when it is non-null, as
    /// a child of the two nested elements.
    /// </summary>
    private void WriteDocumentProperties(XmlTextWriter writer, AnchorData anchor)
    {
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (anchor.ahjo != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjo);
        }

        if (anchor.ahjp != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjp);
        }

        if (anchor.ahjq != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjq);
        }

        if (anchor.ahjr != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjr);
        }

        if (anchor.ahjs != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjs);
        }

        if (anchor.ahjt != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjt);
        }

        if (anchor.ahju != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahju);
        }

        if (anchor.ahjv != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjv);
        }

        if (anchor.ahjw != null)
        {
            WriteNamedAttribute(writer, "", anchor.ahjw);
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Anchor data in rja takes priority over every flag and writes document properties instead.
    /// Next, forceEmpty, or a workbook dimension of zero or less from fwf/fwk, yields a single
    /// empty element. Otherwise position and optional size are written divided by 4000, so 8000
    /// becomes 2.
    /// </summary>
    private void WritePositionedShape(XmlTextWriter writer, BlockContext block, string name, bool omitSize, bool forceEmpty, bool useExtendedAnchor)
    {
        ExtendedAnchor extended = (object)block as ExtendedAnchor;
        bool isExtended = extended != null;
        if (block.rja != null)
        {
            WriteDocumentProperties(writer, block.rja);
            return;
        }

        if (forceEmpty || workbookContext.roy().fwf() <= 0d || workbookContext.roy().fwk() <= 0d)
        {
            writer.WriteElementString("", null);
            return;
        }

        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (useExtendedAnchor)
        {
            WriteNamedAttribute(writer, "", "");
        }

        WriteNamedAttribute(writer, "", name);
        WriteNamedAttribute(writer, "", name);
        // The extended coordinates are used only when the caller requests them and the block
        // really is an ExtendedAnchor. If either condition fails, the base block coordinates are
        // used.
        if (useExtendedAnchor && isExtended)
        {
            WriteNamedAttribute(writer, "", CodeTranslator.angw(extended.__nd4735e3a265e16eee03f5971() / 4000d));
            WriteNamedAttribute(writer, "", CodeTranslator.angw(extended.abbo() / 4000d));
        }
        else
        {
            WriteNamedAttribute(writer, "", CodeTranslator.angw(block.rlr() / 4000d));
            WriteNamedAttribute(writer, "", CodeTranslator.angw(block.rlt() / 4000d));
        }

        if (!omitSize)
        {
            double width = block.rlv() / 4000d;
            double height = block.__n6b51d431df5d7f141cbececc() / 4000d;
            if (useExtendedAnchor && isExtended)
            {
                WriteNamedAttribute(writer, "", CodeTranslator.angw(extended.abbq() / 4000d));
                WriteNamedAttribute(writer, "", CodeTranslator.angw(extended.__n4e07408562bedb8b60ce05c1() / 4000d));
            }
            else
            {
                WriteNamedAttribute(writer, "", CodeTranslator.angw(width));
                WriteNamedAttribute(writer, "", CodeTranslator.angw(height));
            }
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Delegates to ElementWriter2.asgy with the instance's optionSet and returns its result
    /// unchanged.
    /// </summary>
    private bool WriteOptions(XmlTextWriter writer, DataLabelCollection labels)
    {
        return ElementWriter2.asgy(writer, optionSet, labels);
    }

    /// <summary>
    /// Writes an element, not just an attribute: its local name is the prefix joined with name, it
    /// has one attribute holding value, and it is closed immediately.
    /// </summary>
    private static void WriteNamedAttribute(XmlTextWriter writer, string name, string value)
    {
        writer.WriteStartElement("" + name, null);
        writer.WriteAttributeString("", value);
        writer.WriteEndElement();
    }
}
