/*
 * Writes one worksheet element through an XmlTextWriter. WriteWorksheet first asks HasContent
 * whether anything is worth writing. It then lets the passed SheetXmlWriter5 write its records and
 * workbook section. After that it inserts stored raw XML fragments from sheet.lnd.aypd around the
 * block that WriteFormats builds from sheet.lro(). HasContent calls sheet.lro().tgb(), and
 * WriteWorksheet reads that collection only after this call. The PackageWriter2 given to the
 * constructor supplies the sheet.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class SheetXmlWriter8
{
    private WorkbookContext3 context;
    private Worksheet2 sheet;
    private PackageWriter2 packageWriter;

    /// <summary>
    /// Takes the sheet from the writer's Workbook property; nothing is written until WriteWorksheet
    /// is called.
    /// </summary>
    internal SheetXmlWriter8(PackageWriter2 writer)
    {
        packageWriter = writer;
        context = writer.ahnd;
        sheet = writer.Workbook;
    }

    internal void WriteWorksheet(XmlTextWriter writer, SheetXmlWriter5 sectionWriter)
    {
        // If there are no stored fragments, no formats and no formatted records, nothing is
        // emitted, not even an empty element.
        if (!HasContent())
            return;

        ObjectMap objects = null;
        // The fragment map is used only when it exists and its Table holds at least one entry;
        // otherwise objects stays null and every raw-fragment step below is skipped.
        if (sheet.lnd != null && sheet.lnd.aypd.Table.Count > 0)
        {
            objects = sheet.lnd.aypd;
        }

        // Order inside the element is fixed: section records, workbook section, prefix fragment,
        // formats, linked fragment, extension fragment, suffix fragment.
        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
        sectionWriter.WriteRecords(writer);
        sectionWriter.WriteWorkbookSection(writer);

        if (objects != null)
        {
            object header = objects.Fetch(ElementKind.PrefixXml);
            if (header != null)
            {
                // WriteRaw does not escape its input, so the stored string goes into the output as
                // markup exactly as held.
                writer.WriteRaw((string)header);
            }
        }

        WriteFormats(writer);

        if (objects != null)
        {
            object part = objects.Fetch(ElementKind.LinkedXml);
            if (part != null)
            {
                // This fragment is not written as stored; its attributes are first rewritten
                // against sheet.lnd.aypj.
                WriteRelinkedXml(writer, (string)part);
            }

            part = objects.Fetch(ElementKind.ExtensionXml);
            if (part != null)
            {
                writer.WriteRaw((string)part);
            }

            part = objects.Fetch(ElementKind.SuffixXml);
            if (part != null)
            {
                writer.WriteRaw((string)part);
            }
        }

        writer.WriteEndElement();
    }

    private void WriteRelinkedXml(XmlTextWriter writer, string xml)
    {
        // Parses the fragment and visits every element with the given name and namespace, changing
        // only its looked-up attribute. For example, a value of "a" becomes "b" when aypj holds a
        // part with abss "a" and abst "b".
        XmlDocument document = XmlHelper2.bayz(xml);
        XmlNodeList nodes = document.GetElementsByTagName(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        foreach (XmlNode node in nodes)
        {
            XmlElement element = (XmlElement)node;
            XmlAttribute idAttribute = XmlHelper2.bayz(element, RecordTableEnumerator.b("", 6), CodeTranslator.angt);
            // Elements without the attribute are left unchanged.
            if (idAttribute == null)
                continue;

            // The loop does not stop at a match, so each later part is compared with the already
            // replaced value and can change it again.
            foreach (PartInfo part in sheet.lnd.aypj)
            {
                if (part.abss == idAttribute.Value)
                {
                    idAttribute.Value = part.abst;
                }
            }
        }
        // The edited document passes through XmlHelper2.bazb and is written raw in place of the
        // stored string.
        writer.WriteRaw(XmlHelper2.bazb(document).OuterXml);
    }

    private bool HasContent()
    {
        // tgb is called on the format collection before its Count is read here and in
        // WriteFormats.
        sheet.lro().tgb();

        // Any one of three tests is enough, tried in this order: stored fragments, formats, then
        // the scan of record tables and cells.
        if (sheet.lnd != null && sheet.lnd.aypd.Table.Count > 0)
            return true;

        if (sheet.lro().Count > 0)
            return true;

        return HasFormattedRecords();
    }

    private bool HasFormattedRecords()
    {
        // One record table whose MatchRecordText(true) holds is enough to emit the sheet.
        for (int i = 0; i < sheet.lrl().Count; i++)
        {
            RecordTable table = sheet.lrl().aphq(i);
            if (table.MatchRecordText(true))
                return true;
        }

        // With no cells, the cell scan is skipped and the answer is false.
        if (sheet.lok().Count <= 0)
            return false;

        for (int i = 0; i < sheet.lok().Count; i++)
        {
            CellRecord14 cell = sheet.lok().tlb(i);
            RuleCollection3 rules = cell.Evaluator;
            // A cell counts only if it has a non-empty Evaluator whose rules report HasStateMatch
            // or HasFlaggedItem.
            if (rules == null || rules.Count == 0)
                continue;

            if (rules.HasStateMatch() || rules.HasFlaggedItem())
                return true;
        }
        return false;
    }

    private void WriteFormats(XmlTextWriter writer)
    {
        // Without formats, neither wrapper element is written.
        if (sheet.lro().Count == 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        foreach (CellFormat8 format in sheet.lro())
        {
            WriteFormat(writer, format);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteFormat(XmlTextWriter writer, CellFormat8 format)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
        WriteFormatAttributes(writer, format);
        // All eight colour children are always written after the attributes; each name is passed
        // to WriteColor as a suffix.
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zvh());
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zuz());
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zva());
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zvg());
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zvc());
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zve());
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zuv());
        WriteColor(writer, RecordTableEnumerator.b("", 8), format.zux());

        // The same text is read again in WriteFormatAttributes, where a non-null value also adds
        // an attribute.
        string text = format.zvn();
        if (text != null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 8), text);
        }

        // This list element is written even when zuq() yields nothing, leaving it empty.
        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
        foreach (CellEntry2 entry in format.zuq())
        {
            WriteEntry(writer, entry);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteEntry(XmlTextWriter writer, CellEntry2 entry)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        writer.WriteElementString(RecordTableEnumerator.b("", 9), entry.ajzl());
        // The second child holds the text that DateConverter.avgo builds from ajzo() and ajzm().
        writer.WriteElementString(RecordTableEnumerator.b("", 9), DateConverter.avgo(entry.ajzo(), entry.ajzm()));
        writer.WriteEndElement();
    }

    private void WriteColor(XmlTextWriter writer, string name, CellsColor cellsColor)
    {
        ColorValue color = cellsColor.bhk;
        // The element name is a fixed prefix joined to the name passed in.
        writer.WriteStartElement(RecordTableEnumerator.b("", 7) + name);

        // Theme kind writes Rgb() through anil. Rgb kind writes a prefix plus
        // ColorToHexWithoutAlpha of Color.FromArgb(Rgb()). Only these two kinds add a tint
        // attribute, and only when Amount() is non-zero.
        if (color.Kind() == BorderLineStyle.Theme)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), CodeTranslator.anil(color.Rgb()));
            if (color.Amount() != 0d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 7), FormatTint(color.Amount()));
            }
        }
        else if (color.Kind() == BorderLineStyle.Rgb)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7) + CodeTranslator.ColorToHexWithoutAlpha(Color.FromArgb(color.Rgb())));
            if (color.Amount() != 0d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 7), FormatTint(color.Amount()));
            }
        }
        else
        {
            // Any other kind uses cellsColor.Color instead of the ColorValue.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7) + CodeTranslator.ColorToHexWithoutAlpha(cellsColor.Color));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// A tint within 0.0001 of one of the listed constants returns RecordTableEnumerator.b("", 0)
    /// instead of angw text. For example, -0.4999 + 0.499984740745262 ≈ 0.0000847 matches, while
    /// -0.3 gives shifted ≈ 0.2 and |−0.3 + 0.249977| ≈ 0.05, so it falls through to angw.
    /// </summary>
    private string FormatTint(double tint)
    {
        double tolerance = 0.0001;
        if (tint < 0d)
        {
            double shifted = tint + 0.499984740745262;
            if (Math.Abs(shifted) < tolerance)
                return RecordTableEnumerator.b("", 0);

            // Only reached for tints above -0.499984740745262, since shifted must be positive.
            if (shifted > 0d && Math.Abs(tint + 0.249977111117893) < tolerance)
                return RecordTableEnumerator.b("", 0);
        }
        else
        {
            // Non-negative tints are split at 0.3999755851924192. Above it, 0.4999… and 0.7999…
            // are tested; below it, 0.3499… and 0.2499…. For example, 0.25 gives a negative offset
            // and |0.25 − 0.249977| ≈ 0.00002, so it matches.
            double offset = tint - 0.3999755851924192;
            if (Math.Abs(offset) < tolerance)
                return RecordTableEnumerator.b("", 0);

            if (offset > 0d)
            {
                offset = tint - 0.499984740745262;
                if (Math.Abs(offset) < tolerance)
                    return RecordTableEnumerator.b("", 0);

                if (offset > 0d && Math.Abs(tint - 0.7999816888943144) < tolerance)
                    return RecordTableEnumerator.b("", 0);
            }
            else
            {
                offset = tint - 0.3499862666707358;
                if (Math.Abs(offset) < tolerance)
                    return RecordTableEnumerator.b("", 0);

                if (offset < 0d && Math.Abs(tint - 0.249977111117893) < tolerance)
                    return RecordTableEnumerator.b("", 0);
            }
        }
        return CodeTranslator.angw(tint);
    }

    private void WriteFormatAttributes(XmlTextWriter writer, CellFormat8 format)
    {
        // Most attributes are written only when their value differs from a default, so an
        // unchanged format yields few attributes; their order is fixed.
        if (format.zvo() == CalcMode.Custom)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), CodeTranslator.angw(format.zvp()));
        }

        if (format.zun() == CalcMode.Custom)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), CodeTranslator.angw(format.zvl()));
        }

        // zvj is written only while zur() is zero and zvj is not 0.75. For example, zur 0 and zvj
        // 0.75 writes neither zvj nor zur.
        if (format.zur() == 0 && format.zvj() != 0.75)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), CodeTranslator.angw(format.zvj()));
        }

        // Once zur() is non-zero, it is written instead of zvj, and the check at 286 is skipped as
        // well.
        if (format.zur() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), CodeTranslator.angw(format.zur()));
        }

        if (format.zvn() != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zus() != PatternType.Default)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), CodeTranslator.angw(format.zus()));
        }

        if (format.zur() == 0 && format.zvf())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zuu())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zuw())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zvb())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zvd())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zuy())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zvk())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        if (format.zut())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }

        // zun() and zvo() are tested again here against zero, separately from the Custom tests at
        // the start.
        if (format.zun() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), CodeTranslator.angw(format.zun()));
        }

        if (format.zvo() != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), CodeTranslator.angw(format.zvo()));
        }

        if (format.zvi())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
        }
    }
}
