/*
 * Writes a workbook-level XML block into a caller-supplied XmlTextWriter, and skips it entirely
 * when there is nothing to emit. WriteWorksheet is the entry point. It first asks HasContent,
 * which prepares the workbook's cell formats and checks auxiliary storage, formats, cell tables
 * and format options. It then writes, in order: columns and rows through the passed
 * SheetXmlWriter3, raw stored parts, the cell-format block and remapped items. The cell-format
 * block nests one element per CellFormat8, and each of those carries attributes, colour children
 * and entry children.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

partial class SheetWriter3 {
    EvaluationContext evaluationContext;

    WorkbookContext workbook;

    WorkbookContext4 owner;

    /// <summary>
    /// Caches the context's Evaluation and Workbook so later calls do not go back through the
    /// owner.
    /// </summary>
    internal SheetWriter3(WorkbookContext4 context) {
        this.owner = context;
        this.evaluationContext = context.Evaluation;
        this.workbook = context.Workbook;
    }

    internal void WriteWorksheet(XmlTextWriter writer, SheetXmlWriter3 sheetWriter) {
        // HasContent also calls Prepare on the cell formats, so that call runs before anything is
        // written, even on the path that returns here.
        if (!this.HasContent()) {
            return;
        }
        // Storage stays null unless auxiliary data exists and holds at least one part, so every
        // later storage lookup sits behind a null check.
        AuxStorage storage = null;
        if (this.workbook.Auxiliary != null && this.workbook.Auxiliary.Storage.Parts.Count > 0) {
            storage = this.workbook.Auxiliary.Storage;
        }
        writer.WriteStartElement("sst");
        sheetWriter.WriteColumns(writer);
        // Columns go before rows, and both go before any stored part. The order of the calls below
        // fixes the order of the XML output.
        sheetWriter.WriteRows2(writer);
        if (storage != null) {
            object header = storage.GetPart(PartKind.Header);
            if (header != null) {
                // Each stored part is cast to string and written raw, without escaping. A part of
                // any other type would raise InvalidCastException.
                writer.WriteRaw((string)header);
            }
        }
        this.WriteCellFormats(writer);
        if (storage != null) {
            object part = storage.GetPart(PartKind.Items);
            if (part != null) {
                // The items part is not written as-is. It is parsed and rewritten through the
                // style mappings first.
                this.WriteMappedItems(writer, (string)part);
            }
            part = storage.GetPart(PartKind.Extension);
            if (part != null) {
                writer.WriteRaw((string)part);
            }
            part = storage.GetPart(PartKind.Footer);
            if (part != null) {
                writer.WriteRaw((string)part);
            }
        }
        // This closes the element opened by WriteStartElement above. Every branch between the two
        // is balanced.
        writer.WriteEndElement();
    }

    void WriteMappedItems(XmlTextWriter writer, string xml)
    {
        // Finds every si element in the SpreadsheetML main namespace. Elements without the
        // namespaced "t" attribute are left untouched.
        XmlDocument document = XmlNodeHelper.Load(xml);
        XmlNodeList items = document.GetElementsByTagName("si", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        foreach (XmlNode node in items) {
            XmlElement element = (XmlElement)node;
            XmlAttribute attribute = XmlNodeHelper.GetAttribute(element, "t", ValueFormatter.Namespace);
            if (attribute == null) {
                continue;
            }
            // Every mapping is tested against the attribute's current value, so mappings chain.
            // With A→B followed by B→C, an attribute holding A ends as C, because the second
            // comparison sees B.
            foreach (CellInfo3 mapping in this.workbook.Auxiliary.StyleMappings) {
                if (mapping.OldValue == attribute.Value) {
                    attribute.Value = mapping.NewValue;
                }
            }
        }
        // The whole modified document root is written raw, including elements that had no match.
        writer.WriteRaw(XmlNodeHelper.GetRoot(document).OuterXml);
    }

    bool HasContent()
    {
        // Prepare runs before either count is read. Both this method's Count check and the later
        // WriteCellFormats see the prepared collection.
        this.workbook.GetCellFormats().Prepare();
        if (this.workbook.Auxiliary != null && this.workbook.Auxiliary.Storage.Parts.Count > 0) {
            return true;
        }
        if (this.workbook.GetCellFormats().Count > 0) {
            return true;
        }
        // This is reached only when there is no auxiliary part and no cell format.
        return this.HasFormattedCells();
    }

    bool HasFormattedCells()
    {
        for (int i = 0; i < this.workbook.GetCellTables().Count; i++) {
            CellTable table = this.workbook.GetCellTables().GetItem(i);
            // Returns at the first table whose ValidateCells(true) is true, so later tables are
            // not checked.
            if (table.ValidateCells(true)) {
                return true;
            }
        }
        for (int i = 0; i < this.workbook.GetFormatOptions().Count; i++) {
            FormatOptions options = this.workbook.GetFormatOptions().GetItem(i);
            EntryCollection3 entries = options.Cache2;
            // Option sets with a null or empty Cache2 are skipped rather than counted as content.
            if (entries == null || entries.Count == 0) {
                continue;
            }
            if (entries.HasActiveEntry() || entries.HasMatchingEntry()) {
                return true;
            }
        }
        return false;
    }

    void WriteCellFormats(XmlTextWriter writer)
    {
        // With no formats, nothing is written, not even the empty container.
        if (this.workbook.GetCellFormats().Count == 0) {
            return;
        }
        writer.WriteStartElement("cellXfs");
        writer.WriteAttributeString("count", "");
        writer.WriteAttributeString("applyNumberFormat", "true");
        // All formats share one xf wrapper. The two WriteEndElement calls below close xf and then
        // cellXfs.
        writer.WriteStartElement("xf");
        writer.WriteAttributeString("count", "");
        foreach (CellFormat8 format in this.workbook.GetCellFormats()) {
            this.WriteCellFormat(writer, format);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    void WriteCellFormat(XmlTextWriter writer, CellFormat8 format)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        // Attributes have to be written before any child element. XmlTextWriter rejects attributes
        // once element content has started.
        this.WriteFormatAttributes(writer, format);
        // The eight colour children always appear in this fixed order: font, fill, pattern, then
        // the top, bottom, left, right and diagonal borders.
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetFontColor());
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetFillColor());
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetPatternColor());
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetTopBorderColor());
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetBottomBorderColor());
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetLeftBorderColor());
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetRightBorderColor());
        this.WriteColor(writer, RecordTableEnumerator.b("", 16), format.GetDiagonalBorderColor());
        string note = format.GetNote();
        if (note != null) {
            // The note element is written only when GetNote is non-null. WriteFormatAttributes
            // applies the same null test to add its matching attribute.
            writer.WriteElementString(RecordTableEnumerator.b("", 16), note);
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        // The entry container is written even when GetEntries yields nothing, and stays empty in
        // that case.
        foreach (Border3 entry in format.GetEntries()) {
            this.WriteEntry(writer, entry);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    void WriteEntry(XmlTextWriter writer, Border3 entry)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 4));
        writer.WriteElementString(RecordTableEnumerator.b("", 4), entry.GetText());
        // The date is formatted using the entry's own date system, so two entries with the same
        // stored date can produce different text.
        writer.WriteElementString(RecordTableEnumerator.b("", 4), DateConverter.Format(entry.GetDate(), entry.GetDateSystem()));
        writer.WriteEndElement();
    }

    void WriteColor(XmlTextWriter writer, string suffix, CellsColor color)
    {
        ThemeColor theme = color.Theme;
        // The element name is a fixed prefix joined to the caller's suffix, so each colour slot
        // gets its own element name.
        writer.WriteStartElement(RecordTableEnumerator.b("", 15) + suffix);
        if (theme.Kind() == AttributeId.Theme) {
            // For theme colours, Rgb() is written as an index value rather than as a colour.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), ValueFormatter.FormatIndex(theme.Rgb()));
            if (theme.Brightness() != 0d) {
                // A tint attribute is added only when brightness is nonzero.
                writer.WriteAttributeString(RecordTableEnumerator.b("", 15), this.FormatTint(theme.Brightness()));
            }
        }
        else if (theme.Kind() == AttributeId.Rgb) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15) + ValueFormatter.Format(Color.FromArgb(theme.Rgb())));
            if (theme.Brightness() != 0d) {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 15), this.FormatTint(theme.Brightness()));
            }
        }
        else {
            // This is the fallback for any kind other than Theme or Rgb. It uses color.Color and
            // never writes a tint.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15) + ValueFormatter.Format(color.Color));
        }
        writer.WriteEndElement();
    }

    string FormatTint(double tint)
    {
        // Tint is compared with fixed constants, within 0.0001. A near match returns a fixed
        // string, and anything else is formatted numerically. For example, a tint of -0.5 gives
        // shifted ≈ -0.000015, which is inside the tolerance, so the fixed string is returned.
        double tolerance = 0.0001;
        if (tint < 0d) {
            double shifted = tint + 0.499984740745262;
            if (Math.Abs(shifted) < tolerance) {
                return RecordTableEnumerator.b("", 5);
            }
            // The second constant is only checked when shifted is positive, meaning the tint lies
            // above the first constant.
            if (shifted > 0d && Math.Abs(tint + 0.249977111117893) < tolerance) {
                return RecordTableEnumerator.b("", 5);
            }
            return ValueFormatter.Format(tint);
        }
        // A non-negative tint is first compared with the middle constant. The sign of delta then
        // decides whether the higher or the lower pair of constants is tried.
        double delta = tint - 0.3999755851924192;
        if (Math.Abs(delta) < tolerance) {
            return RecordTableEnumerator.b("", 5);
        }
        if (delta > 0d) {
            delta = tint - 0.499984740745262;
            if (Math.Abs(delta) < tolerance) {
                return RecordTableEnumerator.b("", 5);
            }
            if (delta > 0d && Math.Abs(tint - 0.7999816888943144) < tolerance) {
                return RecordTableEnumerator.b("", 5);
            }
            return ValueFormatter.Format(tint);
        }
        // This is reached when the tint is below the middle constant. The lowest constant is
        // checked only if delta is negative.
        delta = tint - 0.3499862666707358;
        if (Math.Abs(delta) < tolerance) {
            return RecordTableEnumerator.b("", 5);
        }
        if (delta < 0d && Math.Abs(tint - 0.249977111117893) < tolerance) {
            return RecordTableEnumerator.b("", 5);
        }
        return ValueFormatter.Format(tint);
    }

    void WriteFormatAttributes(XmlTextWriter writer, CellFormat8 format)
    {
        if (format.GetLineStyle() == LineStyle2.Custom) {
            // The width is written only for the Custom line style. The style itself is written
            // separately further down, under the "shadow" name.
            writer.WriteAttributeString("size", ValueFormatter.Format(format.GetLineWidth()));
        }
        if (format.GetAltLineStyle() == LineStyle2.Custom) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.Format(format.GetAltLineWidth()));
        }
        // The scale is written only when alignment is zero and the scale differs from 0.75. For
        // example, alignment 0 with scale 1.0 writes it, while scale 0.75 omits it.
        if (format.GetAlignment() == 0 && format.GetScale() != 0.75) {
            writer.WriteAttributeString("firstColumn", ValueFormatter.Format(format.GetScale()));
        }
        if (format.GetAlignment() != 0) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.Format(format.GetAlignment()));
        }
        if (format.GetNote() != null) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.GetFrameType() != FrameType.Default) {
            writer.WriteAttributeString("outline", ValueFormatter.Format(format.GetFrameType()));
        }
        // The wrapped flag is written only when alignment is zero, mirroring the scale condition
        // above.
        if (format.GetAlignment() == 0 && format.IsWrapped()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.IsLocked()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.IsHidden()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.IsBold()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.IsItalic()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.IsStrikeout()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.IsShrink()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        if (format.IsVertical()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
        // A style value of zero means nothing is written. Custom styles pass this test too, so
        // they emit both the width and the style.
        if (format.GetAltLineStyle() != 0) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.Format(format.GetAltLineStyle()));
        }
        if (format.GetLineStyle() != 0) {
            writer.WriteAttributeString("shadow", ValueFormatter.Format(format.GetLineStyle()));
        }
        if (format.IsDefault()) {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
        }
    }
}
