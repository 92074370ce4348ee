/*
 * Writes spreadsheet data as XML through an XmlTextWriter. WriteRows2 and WriteSpans each wrap a
 * set of CellRange2 ranges in two nested elements and pass every range for which azvv(true) holds
 * to WriteElement. The private helpers write one cell from a CellCursor. WriteValueAttributes
 * writes the cell's attributes, then its content, then, in detailed mode, a trailing style
 * element. It calls ResolveCellType for the type attribute and WriteItems for rich text, and
 * WriteItems uses WriteCellElement. The field position is shared state and is reassigned from
 * CountRows() before each group of ranges is written.
 */
using System.Xml;

internal partial class SheetWriter2
{
    internal void WriteRows2(XmlTextWriter writer)
    {
        // With no snapshots the method returns before writing anything, so no empty wrapper
        // elements appear in the output.
        if (agso.lht().Count == 0)
        {
            return;
        }
        for (int snapshotIndex = 0; snapshotIndex < agso.lht().Count; snapshotIndex++)
        {
            GridSnapshot snapshot = agso.lht().tbt(snapshotIndex);
            CellContext context = snapshot.ContextCache;
            // A snapshot with a null or empty ContextCache is skipped entirely, so it produces no
            // wrapper elements and does not touch position.
            if (context == null || context.Count == 0)
            {
                continue;
            }
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䵌㹷㹪渴", 0x002D));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䵌㹷㹪湴", 0x002D), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("破湴", 0x002D));
            // This is the same attribute name and value that WriteSpans writes on its outer
            // element.
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("湷档٪ܬਮਯ㭰㹱㽲⁳⹴㕵", 0x0025), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("嵶㵷嵸桹", 0x002D));
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䵌㹷㹪湴", 0x002D));
            // Reassigned for every snapshot, so any value left by the previous snapshot's ranges
            // is overwritten before this group is written.
            this.position = this.CountRows();
            for (int itemIndex = 0; itemIndex < context.Count; itemIndex++)
            {
                CellRange2 range = context.aplc(itemIndex).acmk;
                // Only ranges for which azvv(true) is true reach WriteElement; the others are
                // dropped silently.
                if (range.azvv(true))
                {
                    this.WriteElement(writer, range, true);
                }
            }
            // The two end calls close the inner element and then the outer one, matching the two
            // start calls above; removing either would leave the XML unbalanced for the next
            // snapshot.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    internal void WriteSpans(XmlTextWriter writer)
    {
        // Unlike WriteRows2, all ranges from agso.lkt() go into one pair of wrapper elements,
        // which is omitted when the list is empty.
        if (agso.lkt().Count == 0)
        {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䵌㹷㹪⹫洭", 0x002D));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("湷档٪ܬਮਯ㭰㹱㽲⁳⹴㕵", 0x0025), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("嵶㵷嵸桹", 0x002D));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䵌㹷㹪⹫汭", 0x002D), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("慦畲敤へ潳敲ౙⵚ", 0x0028));
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("䵌㹷㹪⹫汭", 0x002D));
        this.position = this.CountRows();
        for (int rangeIndex = 0; rangeIndex < agso.lkt().Count; rangeIndex++)
        {
            CellRange2 range = agso.lkt().aodb(rangeIndex);
            if (range.azvv(true))
            {
                this.WriteElement(writer, range, true);
            }
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private string ResolveCellType(CellCursor cursor)
    {
        // The kind comes from xay(), not from the wzu field that WriteValueAttributes switches on.
        RecordKind kind = cursor.xay();
        // A Value cell with an Unspecified data type matches none of the checks below and gets
        // null.
        if (kind == RecordKind.Value && cursor.wzt != DataType2.Unspecified)
        {
            return ValueFormatter.amep(cursor.wzt);
        }
        if (kind == RecordKind.Formula)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜾脿亂", 0x002A);
        }
        if (kind == RecordKind.ArrayFormula)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜾脿亅", 0x002A);
        }
        if (kind == RecordKind.SharedFormula)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("虾脿亅", 0x0028);
        }
        if (kind == RecordKind.DataTableFormula)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜾脿亂", 0x002A);
        }
        // A null result makes WriteValueAttributes leave the type attribute out.
        return null;
    }

    private string BuildRangeReference(CellRange2 range)
    {
        // Both start at their highest values, so any bound lowers them. With an empty azvp the
        // reference is built from these starting values.
        int column = 16383;
        int row = 1048575;
        for (int boundsIndex = 0; boundsIndex < range.azvp.Count; boundsIndex++)
        {
            // The cast throws InvalidCastException if an item in azvp is not a Bounds2.
            Bounds2 bounds = (Bounds2)range.azvp[boundsIndex];
            // The row is the smallest of adff and adfg across all bounds, and the column is the
            // smallest of adfi and adfh. For example, bounds with adff=4, adfg=6, adfi=2 and
            // adfh=3 give row 4 and column 2.
            if (bounds.adff < row)
            {
                row = bounds.adff;
            }
            if (bounds.adfg < row)
            {
                row = bounds.adfg;
            }
            if (bounds.adfi < column)
            {
                column = bounds.adfi;
            }
            if (bounds.adfh < column)
            {
                column = bounds.adfh;
            }
        }
        string columnName = DateConverter.auac(column);
        // The zero-based row is shifted by one, so row 4 becomes amge(5), appended to the column
        // text from auac.
        string reference = columnName + ValueFormatter.amge(row + 1);
        return reference;
    }

    //Записывает ячейку
    private void WriteValueAttributes(XmlTextWriter writer, CellCursor cursor, string reference, int index, bool detailed)
    {
        RecordKind kind = cursor.wzu;
        if (detailed)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        else
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueFormatter.amep(kind));
        string style = cursor.xam();
        // The style string from xam() is used only when xbi() holds in detailed mode; otherwise a
        // nonzero xau() wins, and the index argument is the fallback.
        if (cursor.xbi() && detailed)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), style);
        }
        else if (cursor.xau() != 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueFormatter.amge(cursor.xau()));
        }
        else
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueFormatter.amge(index));
        }
        // xav() is written as an attribute only in compact mode; in detailed mode it decides the
        // trailing style element instead.
        if (cursor.xav() != -1 && !detailed)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueFormatter.amge(cursor.xav()));
        }
        string cellType = this.ResolveCellType(cursor);
        if (cellType != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cellType);
        }
        if (cursor.xal())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }

        switch (kind)
        {
            case RecordKind.Element:
                {
                    ElementInfo element = cursor.xbf();
                    if (element.awss() != 0)
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueFormatter.amge(element.awss()));
                    }
                    if (element.awsq())
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    }
                    if (element.awsr())
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    }
                    break;
                }
            case RecordKind.Formula:
            case RecordKind.ArrayFormula:
            case RecordKind.SharedFormula:
            case RecordKind.DataTableFormula:
                {
                    string formula = cursor.xbh();
                    // The formula attribute is left out only when the text starts with '=' and is
                    // longer than one character. For example, "=A1" is skipped, while "=" or text
                    // without a leading '=' is written.
                    if (formula == null || formula.Length <= 1 || formula[0] != '=')
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), formula);
                    }
                    break;
                }
            case RecordKind.Lookup:
                {
                    string text = ValueFormatter.amep(cursor.xaz());
                    writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), text);
                    break;
                }
            case RecordKind.Formatted:
                {
                    NumberFormat2 format = cursor.xbg();
                    if (!format.mdg())
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    }
                    if (format.mdh())
                    {
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
                    }
                    if (format.mdf() != 0)
                    {
                        // The value is read again through cursor.xbg() rather than the format
                        // local.
                        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ValueFormatter.amge(cursor.xbg().mdf()));
                    }
                    break;
                }
        }

        switch (kind)
        {
            case RecordKind.Value:
            case RecordKind.SharedValue:
                this.agtb(writer, cursor.xaq(), detailed);
                // Text and InlineText values get a second content write from xas() after the xaq()
                // value.
                if (cursor.wzt == DataType2.Text || cursor.wzt == DataType2.InlineText)
                {
                    this.agtb(writer, cursor.xas(), detailed);
                }
                break;
            case RecordKind.Number:
                this.agtb(writer, cursor);
                break;
            case RecordKind.Date:
                this.agtb(writer, cursor, detailed);
                // Compact mode writes the date a second time with the style string read earlier.
                if (!detailed)
                {
                    this.agtb(writer, cursor, style);
                }
                break;
            case RecordKind.RichText:
                this.WriteItems(writer, cursor, detailed);
                break;
            default:
                {
                    string value = cursor.xaq();
                    this.agtb(writer, value, detailed);
                    // In detailed mode the formula text from xbh() is always written as content,
                    // even when the attribute step above skipped it.
                    if (detailed && (kind == RecordKind.Formula || kind == RecordKind.ArrayFormula || kind == RecordKind.SharedFormula || kind == RecordKind.DataTableFormula))
                    {
                        value = cursor.xbh();
                        this.agtb(writer, value, detailed);
                    }
                    break;
                }
        }

        if (detailed)
        {
            // The style element comes after the value content. When xav() is -1, an empty element
            // takes its place, so detailed output always ends with one of the two.
            if (cursor.xav() == -1)
            {
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("蜾脶亰", 0x002A), "");
            }
            else
            {
                agsw.WriteStyleRecord(writer, cursor.xax(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
        }
        writer.WriteEndElement();
    }

    private void WriteItems(XmlTextWriter writer, CellCursor cursor, bool detailed)
    {
        RowData rowData = cursor.xbc();
        if (detailed)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        else
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        // A true ojd() replaces the ojc() value with a fixed attribute; ojd() is checked again
        // below to decide whether style elements follow.
        if (cursor.xbc().ojd())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        else
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), ValueFormatter.ameq(rowData.ojc()));
        }
        if (!rowData.oje())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if (rowData.ojf())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        // Items are written in list order, each with the last agtb argument set to false. All of
        // them come before any style elements.
        for (int itemIndex = 0; itemIndex < rowData.ojb().Count; itemIndex++)
        {
            CellData item = rowData.ojb().aszp(itemIndex);
            this.agtb(writer, item, detailed, false);
        }
        // StyleInfo2 entries from oix are written only when ojd() is true and the output is
        // detailed.
        if (rowData.ojd() && detailed)
        {
            for (int styleIndex = 0; styleIndex < rowData.oix.Count; styleIndex++)
            {
                StyleInfo2 style = rowData.oix.azvm(styleIndex);
                this.WriteCellElement(writer, style);
            }
        }
        writer.WriteEndElement();
    }

    private void WriteCellElement(XmlTextWriter writer, StyleInfo2 style)
    {
        // Writes one element with two attributes: jyz() formatted by ameq and jyy() formatted by
        // amge.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("湷档٪ܬਮਯ㭰㹱㽲⁳⹴㕵", 0x0025));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("湷档٪ܬਮਯ㭰㹱㽲⁳⹴㕵", 0x0025), ValueFormatter.ameq(style.jyz()));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("湷档٪ܬਮਯ㭰㹱㽲⁳⹴㕵", 0x0025), ValueFormatter.amge(style.jyy()));
        writer.WriteEndElement();
    }
}
