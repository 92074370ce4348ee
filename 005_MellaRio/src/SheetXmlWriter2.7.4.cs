/*
 * Serializes spreadsheet cell data to XML through an XmlTextWriter, with nested child elements
 * whose text comes from CellData2 accessors formatted by ValueFormatter. WriteRecord and
 * WriteCellDifference each open an outer element, write the first cell's hash code, and call
 * WriteCellElement and WriteCellContent for it. They then write the second cell's hash code and
 * value and close the element. FormatValue turns doubles and dates into numeric text, and
 * ResolveCellValue picks a value string from boolean flags. Each method closes every element it
 * opens, so calls can be nested in any order without unbalancing the writer.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes one wrapper element with a fixed sequence of children; isPercent only affects the two
    /// values passed through FormatValue.
    /// </summary>
    private void WriteCellElement(XmlTextWriter writer, CellData2 cell, bool isPercent)
    {
        int key = 14;
        // The default text is replaced when txx() is true; either way it is written as a child
        // below.
        string text = RecordTableEnumerator.b("", key);
        if (cell.txx())
        {
            text = RecordTableEnumerator.b("", key);
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // This optional child comes before the always-written text child, so element order depends
        // on txw().
        if (cell.txw())
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(cell.txv()));
        }
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), text);
        // The txg() and txa() values are written only when txf() and twx() respectively are false.
        if (!cell.txf())
        {
            string content2 = FormatValue(cell.txg(), isPercent);
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content2);
        }
        if (!cell.twx())
        {
            string content3 = FormatValue(cell.txa(), isPercent);
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content3);
        }
        // Closes the wrapper opened above; every path reaches this line, so the element count
        // stays balanced.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Converts a cell value to its XML text; value must not be null, because the fallback calls
    /// ToString on it.
    /// </summary>
    private string FormatValue(object value, bool isPercent)
    {
        if (value is double)
        {
            double number = (double)value;
            // Percent values are stored as whole numbers and written as fractions, e.g. 50 becomes
            // 0.5.
            if (isPercent)
            {
                number *= 0.01;
            }
            return ValueFormatter.anfl(number);
        }
        // Dates are written as OLE Automation day numbers, e.g. 2000-01-01 at midnight becomes
        // 36526.
        if (value is DateTime)
        {
            DateTime date = (DateTime)value;
            return ValueFormatter.anfl(date.ToOADate());
        }
        return value.ToString();
    }

    /// <summary>
    /// Writes the body shared by WriteRecord and WriteCellDifference: an optional nested cell, up
    /// to two wrapped style elements, a reference or plain element, three numeric values, a style,
    /// and finally a content element unless it matches the workbook default.
    /// </summary>
    private void WriteCellContent(XmlTextWriter writer, CellData2 cell)
    {
        int key = 15;
        string text = null;
        CellInfo3 info = null;
        // The nested cell is always written without percent scaling.
        if (cell.txl() != null)
        {
            WriteCellElement(writer, cell.txl(), false);
        }
        // The first style wrapper is also forced when angk(workbook.rom()) is true, even if tyn()
        // is null.
        if ((cell.tyn() != null && cell.tyo().arfj()) || ValueFormatter.angk(workbook.rom()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            WriteStyleElement(writer, cell.tyt());
            writer.WriteEndElement();
        }
        if (cell.twt() != null && cell.typ().arfj())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            WriteStyleElement(writer, cell.tyu());
            writer.WriteEndElement();
        }
        // Both branches write the same GetRangeReference text; only the second attribute differs,
        // depending on akrh().
        if (cell.tym())
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            if (cell.txz().akrh())
            {
                string reference = GetRangeReference(cell.txz());
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), reference);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else
            {
                string reference2 = GetRangeReference(cell.txz());
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), reference2);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            writer.WriteEndElement();
        }
        else
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        // txo(), txp() and txq() are written in this order as three separate children.
        string content = ValueFormatter.anfl(cell.txo());
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content);
        content = ValueFormatter.anfl(cell.txp());
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content);
        text = ValueFormatter.anfl(cell.txq());
        // The Count check must stay before mjg(0) so an empty rly collection is never indexed.
        if (ValueFormatter.angk(workbook.rom()) && (int)cell.tws() == 0 && workbook.rly.Count > 0 && !workbook.rly.mjg(0).akur())
        {
            text = RecordTableEnumerator.b("", key);
        }
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), text);
        WriteStyleElement(writer, cell.tys());
        // Skips the content element when the range's akqv() equals the workbook default and akrd()
        // is zero, so defaults produce no output.
        if (AreEquivalent(workbook.ros().rjs(), cell.txz().akqv()) && cell.txz().akrd() == 0)
        {
            return;
        }
        info = cell.txz().akqv();
        // Falls back to akqu() only for a nonzero akrd(); with a zero akrd() a null akqv() is
        // passed on as null.
        if (info == null && cell.txz().akrd() != 0)
        {
            info = cell.txz().akqu();
        }
        WriteContentElement(writer, info, cell.txz().akre(), cell.txz().akrd(), null);
    }

    /// <summary>
    /// Writes one record pairing the workbook cells from roy() and rou(); unlike
    /// WriteCellDifference it never scales by percent and writes a fixed string where the resolved
    /// value would go.
    /// </summary>
    private void WriteRecord(XmlTextWriter writer)
    {
        int key = 15;
        CellData2 cell = workbook.roy();
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // The cell's hash code is written as a number, and the second cell's hash code appears
        // later in the same element.
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell.GetHashCode()));
        WriteCellElement(writer, cell, false);
        string content = RecordTableEnumerator.b("", key);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content);
        WriteCellContent(writer, cell);
        CellData2 cell2 = workbook.rou();
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell2.GetHashCode()));
        // Numeric cells write their txr() number; other cells write their txt() value type
        // instead.
        if (cell2.txt() == CellValueType.Number)
        {
            double num = cell2.txr();
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(num));
        }
        else
        {
            string content3 = ValueFormatter.anfl(cell2.txt());
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content3);
        }
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell.twz()));
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell.tyd()));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Like WriteRecord but for an explicit pair of cells, choosing the outer element by whether
    /// cell is an array and adding type-dependent trailing children.
    /// </summary>
    private void WriteCellDifference(XmlTextWriter writer, CellData2 cell, CellData2 other, bool isPercent, bool includeBounds)
    {
        int key = 11;
        if (cell.tyc() != CellDataType2.Array)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        }
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell.GetHashCode()));
        WriteCellElement(writer, cell, false);
        // useOwnKind is false here, so only includeBounds and other.txx() decide the text.
        string text = ResolveCellValue(cell, other, false, includeBounds);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), text);
        WriteCellContent(writer, cell);
        WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(other.GetHashCode()));
        if (other.txt() == CellValueType.Number)
        {
            double number = other.txr();
            // The same 0.01 scaling as FormatValue, e.g. 25 becomes 0.25.
            if (isPercent)
            {
                number *= 0.01;
            }
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(number));
        }
        else
        {
            string content = ValueFormatter.anfl(other.txt());
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content);
        }
        // Written only when twe is set; the text depends on whether tyc() is None.
        if (cell.twe)
        {
            if (cell.tyc() != CellDataType2.None)
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
        }
        // Non-array cells write akrf(), then twz() unless tyb(), then tyd() only when it differs
        // from 1, so 1 is the implied value.
        if (cell.tyc() != CellDataType2.Array)
        {
            WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell.txz().akrf()));
            if (!cell.tyb())
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell.twz()));
            }
            if (cell.tyd() != 1)
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(cell.tyd()));
            }
        }
        else
        {
            // Array cells instead write up to three groups, each skipped when its guard (tyj, txe,
            // txc) is true.
            if (!cell.tyj())
            {
                string content2 = ValueFormatter.anfl(cell.tyi());
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content2);
            }
            if (!cell.txe())
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(cell.txi()));
                string content3 = ValueFormatter.anfl(cell.tyk());
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content3);
            }
            if (!cell.txc())
            {
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anfl(cell.txk()));
                string content4 = ValueFormatter.anfl(cell.tyl());
                WriteSimpleElement(writer, RecordTableEnumerator.b("", key), content4);
            }
        }
        string elementName = RecordTableEnumerator.b("", key);
        // This closing flag child is always the last child, written from tyr().
        string flag = cell.tyr() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
        WriteSimpleElement(writer, elementName, flag);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Picks one of ten strings: useOwnKind and a zero tws() choose the branch, useSecond breaks
    /// ties, and other.txx() picks between each branch's pair.
    /// </summary>
    private string ResolveCellValue(CellData2 cell, CellData2 other, bool useOwnKind, bool useSecond)
    {
        int key = 18;
        if (!useOwnKind)
        {
            if (!useSecond)
            {
                return other.txx() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
            }
            return other.txx() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
        }
        // With useOwnKind true, a zero tws() takes precedence and useSecond is ignored.
        if ((int)cell.tws() == 0)
        {
            return other.txx() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
        }
        if (!useSecond)
        {
            return other.txx() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
        }
        return other.txx() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
    }
}
