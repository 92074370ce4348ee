/*
 * Writes a workbook-level SpreadsheetML document from one `MatchedEntry` and the
 * `WorkbookContext2` it holds. `WriteDocument` is the entry point and fixes the element order. It
 * first fills `formatCodes`, a table of running numbers for range cells, then emits the header,
 * the optional raw and generated prefix, the `definedNames` body, cell content, markers and raw
 * suffix. After flushing the writer it calls `rod(false)` on the context. The private helpers
 * mostly skip their element when the source value is null.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Taken from the entry passed to the constructor; most writer methods read their data from it.
    /// </summary>
    private WorkbookContext2 sheetContext;
    private EvaluationContext styleTable;
    private MatchedEntry relationshipTable;
    /// <summary>
    /// Maps range-cell indexes to running numbers. It stays null when `roi().abbz()` is null, so
    /// code using it must allow for that.
    /// </summary>
    private System.Collections.Hashtable formatCodes;
    internal SheetXmlWriter2(MatchedEntry entry)
    {
        relationshipTable = entry;
        sheetContext = entry.ahov;
        styleTable = entry.ahpb.absw;
    }
    private void BuildIndexTable()
    {
        if (sheetContext.roi().abbz() == null)
        {
            formatCodes = null;
            return;
        }
        // Uses `Hashtable.Add`, which throws if a key appears twice, so each range index may match
        // at most one drawing object.
        formatCodes = new System.Collections.Hashtable();
        int num = 0;
        // Merged-range numbers continue after the range count. For example, with 3 range cells
        // they are numbered 3, 4, 5 and so on.
        int num2 = sheetContext.rpe().Count;
        CellRecordList cellRecordList = sheetContext.rpd();
        // The outer loop runs over drawing objects, so numbers follow drawing-object order, not
        // range order.
        for (int k = 0; k < cellRecordList.Count; k++)
        {
            DrawingObject drawingObject = cellRecordList.mjv(k);
            for (int i = 0; i < sheetContext.rpe().Count; i++)
            {
                RangeCell rangeCell = sheetContext.rpe().aksa(i);
                // A range cell counts only if it points to this exact object instance and has the
                // same kind.
                if ((object)rangeCell.auiq() != (object)drawingObject)
                {
                    continue;
                }
                if (rangeCell.GetCellKind() != drawingObject.ObjectKind())
                {
                    continue;
                }
                // With ranges at indexes 0, 1 and 2 where only 0 and 2 match, the table gets 0→0
                // and 2→1, and those numbers are also stored on the cells.
                formatCodes.Add(i, num);
                rangeCell.SetOutlineLevel(num);
                num++;
                if (rangeCell.aujt() == null)
                {
                    continue;
                }
                if (rangeCell.aujt().Count <= 0)
                {
                    continue;
                }
                for (int j = 0; j < rangeCell.MergedRanges().Count; j++)
                {
                    // Merged-range keys are shifted by the range count so they fall in a separate
                    // band from the plain range indexes 0 to Count−1.
                    formatCodes.Add(rangeCell.MergedRanges().hca(j).augv() + sheetContext.rpe().Count, num2++);
                }
            }
        }
    }
    internal void WriteDocument(System.Xml.XmlTextWriter writer)
    {
        // Must run before any output so `formatCodes` matches the current cells.
        BuildIndexTable();
        writer.WriteStartDocument(standalone: true);
        writer.WriteStartElement("workbook", null);
        writer.WriteAttributeString("xmlns", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        writer.WriteAttributeString("xmlns", "mc", null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
        usi(writer, "fileVersion", sheetContext.rps() ? "fileSharing" : "fileVersion");
        WriteRawPrefix(writer);
        if (sheetContext.rog() != null)
        {
            WriteTitle(writer);
        }
        WriteSheetBody(writer);
        usi(writer, sheetContext.rpi().rli());
        if (sheetContext.rpi().rkh() != null)
        {
            WriteCell(writer, sheetContext.rpi().rkh(), false, 0, null);
        }
        WriteEmptyMarker(writer);
        WriteRawSuffix(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
        // Runs only after a successful flush. If writing throws, this call is skipped.
        sheetContext.rod(false);
    }
    private void WriteRawPrefix(System.Xml.XmlTextWriter writer)
    {
        // Stored raw XML in `pfk` replaces the generated view block completely. `WriteRaw` emits
        // it unescaped.
        if (sheetContext.rlw != null)
        {
            if (sheetContext.rlw.pfk != null)
            {
                writer.WriteRaw(sheetContext.rlw.pfk);
                return;
            }
        }
        // A value of −1 means no view block is written at all.
        if (sheetContext.rnz() == -1)
        {
            return;
        }
        writer.WriteStartElement("bookViews");
        writer.WriteAttributeString("windowWidth", "14800");
        writer.WriteStartElement("workbookView");
        writer.WriteAttributeString("windowHeight", "11140");
        writer.WriteAttributeString("activeTab", "1");
        // The inner element gets the position plus 100, so a value of 5 gives 105, while the
        // second element gets the plain 5.
        usi(writer, "xWindow", ValueFormatter.anhq(sheetContext.rnz() + 100));
        writer.WriteEndElement();
        writer.WriteStartElement("bookViews");
        usi(writer, "xWindow", ValueFormatter.anhq(sheetContext.rnz()));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    private void WriteRawSuffix(System.Xml.XmlTextWriter writer)
    {
        if (sheetContext.rlw != null && sheetContext.rlw.pfl != null)
        {
            writer.WriteRaw(sheetContext.rlw.pfl);
        }
    }
    private void WriteTitle(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("extLst", null);
        writer.WriteStartElement("ext", null);
        // `WriteString` escapes the concatenated text, unlike the raw prefix and suffix.
        writer.WriteString("{7523E5D3-25F3-A5E0-1632-64F254C22452}" + sheetContext.rog());
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    private void WriteEmptyMarker(System.Xml.XmlTextWriter writer)
    {
        // Writes the marker only when the entry's `ahpa` is set, whatever its content.
        if (relationshipTable.ahpa != null)
        {
            writer.WriteStartElement("smartTagPr", null);
            writer.WriteAttributeString("embed", "false");
            writer.WriteEndElement();
        }
    }
    private void WriteSheetBody(System.Xml.XmlTextWriter writer)
    {
        string text;
        // Everything from here to the `WriteEndElement` at the end of this method is nested inside
        // this element.
        writer.WriteStartElement("definedNames", null);
        if (sheetContext.rpg() != null)
        {
            WriteElement(writer, sheetContext.rpg(), true);
        }
        WriteSheetProperties(writer);
        WriteSheetViews(writer);
        urw(writer);
        // The attribute is always written, with an empty value when `rop()` is false.
        if (sheetContext.rop())
        {
            text = "workbook";
            usi(writer, "definedName", text);
        }
        else
        {
            usi(writer, "definedName", "");
        }
        usi(writer, RecordTableEnumerator.b("", 6), ValueFormatter.angb(sheetContext.roo()));
        writer.WriteEndElement();
    }
    private void WriteSheetProperties(System.Xml.XmlTextWriter writer)
    {
        // The whole property group is skipped unless at least one drawing object qualifies.
        if (!HasPendingItems())
        {
            return;
        }
        // Fixed order: format, header section, selection, trailer. Each of the last three writes
        // nothing when its source is null.
        WriteSheetFormat(writer);
        WriteHeaderSection(writer);
        WriteSelection(writer);
        WriteTrailer(writer);
    }
    private void WriteSelection(System.Xml.XmlTextWriter writer)
    {
        RichText2 richText = sheetContext.rql();
        if (richText == null)
        {
            return;
        }
        writer.WriteStartElement("extLst", null);
        usi(writer, richText.orj());
        writer.WriteEndElement();
    }
    private void WriteTrailer(System.Xml.XmlTextWriter writer)
    {
        RichText2 richText = sheetContext.rqj();
        if (richText == null)
        {
            return;
        }
        writer.WriteStartElement("customWorkbookViews", null);
        usi(writer, richText.orj());
        writer.WriteEndElement();
    }
    private void WriteHeaderSection(System.Xml.XmlTextWriter writer)
    {
        ExtraSection arg = sheetContext.rqe();
        if (arg == null)
        {
            return;
        }
        writer.WriteStartElement("pivotCaches", null);
        usi(writer, arg.orj());
        writer.WriteEndElement();
    }
    private void WriteSheetFormat(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("functionGroups", null);
        usi(writer, RecordTableEnumerator.b("", 11), ValueFormatter.anhq(sheetContext.rqr()));
        // This attribute is omitted when `rqs()` is true. The other attributes are always written.
        if (!sheetContext.rqs())
        {
            usi(writer, "functionGroup", ValueFormatter.angb(sheetContext.rqt()));
        }
        usi(writer, RecordTableEnumerator.b("", 11), ValueFormatter.anhq(sheetContext.rqp()));
        usi(writer, RecordTableEnumerator.b("", 11), ValueFormatter.anhq(sheetContext.rqw()));
        if (sheetContext.rpw())
        {
            usi(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        else
        {
            usi(writer, RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        }
        usi(writer, RecordTableEnumerator.b("", 11), ValueFormatter.angb(sheetContext.rqu()));
        writer.WriteEndElement();
    }
    private bool HasPendingItems()
    {
        RecordKind item;
        CellRecordList cellRecordList = sheetContext.rpd();
        // Returns at the first qualifying object. An empty list gives false.
        for (int i = 0; i < cellRecordList.Count; i++)
        {
            DrawingObject drawingObject = cellRecordList.mjv(i);
            item = drawingObject.ObjectKind();
            if (!AttributeRules.amnf(item))
            {
                continue;
            }
            // EditBox objects are excluded even when `amnf` accepts their kind.
            if (item == RecordKind.EditBox)
            {
                continue;
            }
            return true;
        }
        return false;
    }
    private void WriteElement(System.Xml.XmlTextWriter writer, ShapeTextBox textBox, bool isNested)
    {
        // The outer attribute is written even when the method returns just below, so a nested call
        // always leaves a trace.
        if (isNested)
        {
            usi(writer, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), textBox.GetHasDefaultText() ? RecordTableEnumerator.b("", 14) : RecordTableEnumerator.b("", 14));
        }
        // A box with default text gets no element of its own.
        if (textBox.GetHasDefaultText())
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
        if (textBox.BuildText() != null)
        {
            WriteCommentInfo(writer, textBox);
        }
        bool flag = textBox.rkm() && textBox.rkr();
        string text = RecordTableEnumerator.b("", 14);
        // The attribute text is replaced only when both `rjs()` and `rju()` are true.
        if (textBox.rjs() && textBox.rju())
        {
            text = RecordTableEnumerator.b("", 14);
        }
        WriteAnchor(writer, textBox, text, true, flag, textBox.rjm());
        // The modified state is written only when `hasModifiedFlag` is set, so an unset flag is
        // different from "not modified".
        if (textBox.hasModifiedFlag)
        {
            if (textBox.GetIsModified())
            {
                usi(writer, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
            else
            {
                usi(writer, RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
            }
        }
        usi(writer, textBox.rli());
        // Cell content goes out when there is no built text, or when a display text exists. In
        // either case it also needs `rkh()` to be non-null.
        if (textBox.BuildText() == null || textBox.BuildDisplayText() != null)
        {
            if (textBox.rkh() != null)
            {
                WriteCell(writer, textBox.__n2c624232cdd221771294dfbb(), false, textBox.GetRotation(), null);
            }
        }
        writer.WriteEndElement();
    }
}
