/*
 * Serializes workbook-level and sheet-level parts of a spreadsheet to XML. It covers book views,
 * links to external workbooks, row and column page breaks, and drawing extents. Book views read
 * the active sheet and displayed tab from aibg. External references register a package
 * relationship for each qualifying linked workbook. Page breaks are grouped by their row or
 * column, so they come out in ascending order no matter how the collection stores them. Each
 * writer method opens and closes its own element, so callers only choose where in the document it
 * appears.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter
{
    private void WriteBookViews(XmlWriter writer, List<Dictionary<string, string>> views)
    {
        // Only the first dictionary of a supplied list takes the sheet indices, and it is changed
        // in place, so the caller's list keeps the updated values.
        Dictionary<string, string> view = null;
        if (writer == null)
        {
            throw new ArgumentNullException("-xaq");
        }
        if (views == null)
        {
            view = new Dictionary<string, string>();
        }
        else
        {
            view = views[0];
        }
        // SetIntValue drops a key whose value is zero. With both indices at zero and no supplied
        // views, the dictionary stays empty and nothing is written.
        SetIntValue(view, "-xat", aibg.ActiveSheetIndex);
        SetIntValue(view, "-xau", aibg.DisplayedTab);
        // A list is built only when there is something to write. An existing list is written even
        // if its first dictionary ends up empty.
        if (views == null && view.Count != 0)
        {
            views = new List<Dictionary<string, string>>() { view };
        }
        if (views == null)
        {
            return;
        }
        writer.WriteStartElement("-xar");
        foreach (Dictionary<string, string> item in views)
        {
            WriteBookView(writer, item);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one view element with each dictionary entry as an attribute. A value holding '=' is
    /// split: the text before it becomes the attribute value and the text after it the namespace.
    /// For "a=b", the value is "a" and the namespace is "b"; any third piece is ignored.
    /// </summary>
    private void WriteBookView(XmlWriter writer, Dictionary<string, string> attributes)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("-xaq");
        }
        if (attributes == null)
        {
            throw new ArgumentNullException("-xau");
        }
        writer.WriteStartElement("-auz");
        foreach (KeyValuePair<string, string> pair in attributes)
        {
            string[] parts = pair.Value.Split(new char[] { '=' });
            if (parts.Length > 1)
            {
                writer.WriteAttributeString(pair.Key, parts[1], parts[0]);
            }
            else
            {
                // Values without '=' go through the shared helper with an empty string as the
                // default.
                WriteStringAttributeIfChanged(writer, pair.Key, pair.Value, string.Empty);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Keeps the dictionary free of zero entries: a nonzero value adds or overwrites the key, and
    /// zero removes it. Removing a missing key does nothing.
    /// </summary>
    private void SetIntValue(Dictionary<string, string> values, string key, int value)
    {
        if (value != 0)
        {
            if (values.ContainsKey(key))
            {
                values[key] = value.ToString();
            }
            else
            {
                values.Add(key, value.ToString());
            }
        }
        else
        {
            values.Remove(key);
        }
    }

    private void WriteExternalReferences(XmlWriter writer, RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("-w");
        }

        XlsExternBookCollection externBooks = aibg.ExternWorkbooks;
        XlsWorksheetCollection worksheets = aibg.Worksheets;
        bool isFirst = true;

        // The do-while needs this guard because its body runs once before the condition is
        // checked.
        if (externBooks.Count != 0)
        {
            int index = 0;
            int count = externBooks.Count;
            do
            {
                XlsExternWorkbook externBook = externBooks[index];
                // Internal references, add-in function books and books with no URL get no
                // relationship. In a do-while, continue jumps to the condition, so ++index still
                // advances past the skipped book.
                if (externBook.IsInternalReference || string.IsNullOrEmpty(externBook.URL) || externBook.IsAddInFunctions)
                {
                    continue;
                }

                // The wrapper element is opened lazily on the first book that qualifies, so a
                // workbook whose links are all skipped writes no empty wrapper.
                if (isFirst)
                {
                    isFirst = false;
                    writer.WriteStartElement("-xat");
                }
                WriteExternalReference(externBook, writer, relations);

            } while (++index < count);
        }

        if (!isFirst)
        {
            writer.WriteEndElement();
        }
    }

    private void WriteExternalReference(XlsExternWorkbook externBook, XmlWriter writer, RelationsCollection relations)
    {
        if (externBook == null)
        {
            throw new ArgumentNullException("-na");
        }
        
        if (writer == null)
        {
            throw new ArgumentNullException("-w");
        }

        string partName = aibg.DataHolder.GetExternWorkbookPartName(externBook);

        writer.WriteStartElement("-xaw");
        string relationId = relations.GenerateRelationId();
        // The leading '/' makes the target an absolute part path. Each call generates a new id and
        // stores the relationship in the collection, so it is written out with that collection.
        relations[relationId] = new PackageRelationship(
            '/' + partName, "-xax");
        writer.WriteAttributeString("-xav", "-xay", relationId);
        writer.WriteEndElement();
    }

    private void WritePageBreaks(XmlWriter writer, IWorksheet sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("-xaq");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("-ql");
        }

        // The "as" casts skip collections that are not these concrete types, and they write
        // nothing for them.
        XlsHPageBreaksCollection rowBreaks = sheet.HPageBreaks as XlsHPageBreaksCollection;
        if (rowBreaks != null)
        {
            WriteRowBreaks(writer, rowBreaks);
        }

        XlsVPageBreaksCollection columnBreaks = sheet.VPageBreaks as XlsVPageBreaksCollection;
        if (columnBreaks != null)
        {
            WriteColumnBreaks(writer, columnBreaks);
        }
    }

    private void WriteRowBreaks(XmlWriter writer, XlsHPageBreaksCollection breaks)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("-xaq");
        }
        if (breaks == null)
        {
            throw new ArgumentNullException("-xaq");
        }

        // An empty collection writes no element at all, not an empty container.
        int count = breaks.Count;
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement("-ls");
        WriteIntAttributeIfChanged(writer, "-xaz", count, 0);
        WriteIntAttributeIfChanged(writer, "-xba", breaks.ManualBreakCount, 0);

        // Grouping by row in a SortedList orders the output by row, while breaks that share a row
        // keep their original order. Breaks at rows 10, 3, 10 are written as 3, 10, 10.
        SortedList<int, List<XlsHPageBreak>> breaksByRow = new SortedList<int, List<XlsHPageBreak>>();
        for (int i = 0; i < count; ++i)
        {
            XlsHPageBreak pageBreak = breaks[i] as XlsHPageBreak;
            int cellRow = (int)pageBreak.HPageBreak.GetCellRow();

            List<XlsHPageBreak> rowList = null;
            if (!breaksByRow.TryGetValue(cellRow, out rowList))
            {
                rowList = new List<XlsHPageBreak>();
                breaksByRow.Add(cellRow, rowList);
            }
            rowList.Add(pageBreak);
        }
        for (int i = 0, groupCount = breaksByRow.Count; i < groupCount; ++i)
        {
            List<XlsHPageBreak> group = breaksByRow.Values[i];
            for (int j = 0, itemCount = group.Count; j < itemCount; ++j)
            {
                XlsHPageBreak pageBreak = group[j];
                HPageBreakAdapter.HPageBreakInfo info = pageBreak.HPageBreak;
                // For a row break, the id is the row and the range runs from its start column to
                // its end column.
                WriteBreak(
                    writer, 
                    (int)info.GetCellRow(), 
                    (int)info.GetCellColumn(), 
                    (int)info.GetEndCellColumn(),
                    pageBreak.Type);
            }
        }
        writer.WriteEndElement();
    }

    private void
        WriteColumnBreaks(XmlWriter writer, XlsVPageBreaksCollection breaks)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("-xaq");
        }
        if (breaks == null)
        {
            throw new ArgumentNullException("-xaq");
        }

        int count = breaks.Count;
        if (count == 0)
        {
            return;
        }

        writer.WriteStartElement("-xbb");
        WriteIntAttributeIfChanged(writer, "-xaz", count, 0);
        WriteIntAttributeIfChanged(writer, "-xba", breaks.ManualBreakCount, 0);

        // Mirrors the row-break grouping, keyed by column so the output is ordered by column.
        SortedList<int, List<XlsVPageBreak>> breaksByColumn = new SortedList<int, List<XlsVPageBreak>>();
        for (int i = 0; i < count; ++i)
        {
            XlsVPageBreak pageBreak = breaks[i] as XlsVPageBreak;
            int cellColumn = (int)pageBreak.VPageBreak.GetCellColumn();

            List<XlsVPageBreak> columnList = null;
            if (!breaksByColumn.TryGetValue(cellColumn, out columnList))
            {
                columnList = new List<XlsVPageBreak>();
                breaksByColumn.Add(cellColumn, columnList);
            }
            columnList.Add(pageBreak);
        }
        for (int i = 0, groupCount = breaksByColumn.Count; i < groupCount; ++i)
        {
            List<XlsVPageBreak> group = breaksByColumn.Values[i];
            for (int j = 0, itemCount = group.Count; j < itemCount; ++j)
            {
                XlsVPageBreak pageBreak = group[j];
                VPageBreakAdapter.VPageBreakInfo info = pageBreak.VPageBreak;
                // The axes are swapped compared with row breaks: the id is the column and the
                // range covers rows.
                WriteBreak(
                    writer, 
                    (int)info.GetCellColumn(), 
                    (int)info.GetCellRow(), 
                    (int)info.GetEndCellRow(),
                    pageBreak.Type);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Shared by both break kinds. The caller decides which axis id, min and max stand for. The
    /// last attribute marks manual breaks, and all four attributes are passed 0 or false as their
    /// defaults.
    /// </summary>
    private void WriteBreak(
        XmlWriter writer,
        int id,
        int min,
        int max,
        PageBreakType type)
    {
        writer.WriteStartElement("-lt");
        WriteIntAttributeIfChanged(writer, "-p", id, 0);
        WriteIntAttributeIfChanged(writer, "-dz", min, 0);
        WriteIntAttributeIfChanged(writer, "-ta", max, 0);
        WriteBoolAttributeIfChanged(writer, "-xck", type == MellaRio.PageBreakType.Manual, false);
            
        writer.WriteEndElement();
    }

    public static void WriteExtent(XmlWriter writer, Size size)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("-o");
        }

        int width = size.Width,
            height = size.Height;

        // The size comes in pixels and is converted to EMU before the check below, so a result of
        // zero or less is caught after conversion.
        width = (int)UnitConverter.ConvertFromPixel(width, MeasureUnits.EMU);
        height = (int)UnitConverter.ConvertFromPixel(height, MeasureUnits.EMU);

        writer.WriteStartElement("xdr:-dk", "-dk");
        // When the converted width or height is not positive, fixed fallback values are used so
        // the extent is never written with zero or negative dimensions.
        if (width <= 0)
        {
            width = 8666049;
        }

        if (height <= 0)
        {
            height = 6293304;
        }

        writer.WriteAttributeString("-cx", width.ToString());
        writer.WriteAttributeString("-cy", height.ToString());

        writer.WriteEndElement();
    }
}
