/*
 * Reads parts of a spreadsheet XML package with a forward-only XmlReader and stores what it finds
 * in the workbook model. It handles external workbook links and their sheet names, extra
 * attributes of external worksheets, horizontal and vertical page breaks, external link ids, and
 * cell and formula-result values. Each reader method first checks that it is positioned on the
 * expected element, then takes its values from attributes. Several of them advance the reader past
 * what they consumed so the caller's loop can go on. ResolveExternWorkbook and ReadDataHolderValue
 * write into the shared workbook field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Finds the external worksheet named by the element's integer id attribute and stores the rest
    /// of the element's attributes on it. If the workbook has no sheet with that id, the method
    /// returns with the reader still positioned on the id attribute.
    /// </summary>
    void ReadWorksheets(XmlReader reader, XlsExternWorkbook externWorkbook)
    {
        int id = 0;
        if (reader == null)
            throw new ArgumentException(RecordTableEnumerator.Item("1", 15));
        if (externWorkbook == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 15));
        if (reader.LocalName != RecordTableEnumerator.Item("", 15))
            throw new XmlException();

        if (!reader.MoveToAttribute(RecordTableEnumerator.Item("0", 15)))
            throw new XmlException();
        id = XmlConvert.ToInt32(reader.Value);

        if (!externWorkbook.Worksheets.ContainsKey(id))
            return;

        XlsExternWorksheet sheet = externWorkbook.Worksheets[id];
        // ReadAttributes needs the reader back on the element rather than on the id attribute.
        reader.MoveToElement();
        sheet.AdditionalAttributes = ReadAttributes(reader, sheet, null, RecordTableEnumerator.Item("2", 15));
    }

    /// <summary>
    /// Turns a relationship target into a directory and a file name and registers it as an external
    /// workbook. It returns the entry stored under the index that Add hands back.
    /// </summary>
    XlsExternWorkbook ResolveExternWorkbook(RelationsCollection relations, string id, List<string> sheets)
    {
        RelationEntry relation = relations[id];
        string path = relation.GetFilePath();
        // When the path begins with the tested prefix, a leading segment of that length is cut off
        // before unescaping.
        if (path.StartsWith(RecordTableEnumerator.Item("3", 8)))
        {
            path = path.Substring(RecordTableEnumerator.Item("4", 8).Length);
        }
        // Percent-escapes are decoded first, so a name such as "My%20Book.xlsx" becomes "My
        // Book.xlsx" before it is split.
        path = Uri.UnescapeDataString(path);
        string name = Path.GetFileName(path);
        // The directory keeps its trailing separator. For "data/sub/Book.xlsx", name is
        // "Book.xlsx" and dir is "data/sub/".
        string dir = path.Substring(0, path.Length - name.Length);
        int wbID = workbook.ExternWorkbooks.Add(dir, name, sheets, (string[])null);
        return workbook.ExternWorkbooks[wbID];
    }

    /// <summary>
    /// Collects one attribute value from each matching child element, in document order. An empty
    /// container element yields an empty list, never null.
    /// </summary>
    List<string> ReadStringItems(XmlReader reader)
    {
        List<string> sheets = null;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 10));
        if (reader.LocalName != RecordTableEnumerator.Item("5", 10))
            throw new XmlException(RecordTableEnumerator.Item("", 10));

        sheets = new List<string>();
        if (!reader.IsEmptyElement)
        {
            // The loop starts on the container element itself and reads node by node until it
            // meets an end tag. After MoveToAttribute, Read moves on to the next node.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.Item("7", 10))
                {
                    if (!reader.MoveToAttribute(RecordTableEnumerator.Item("8", 10)))
                        throw new XmlException();

                    string name = reader.Value;
                    sheets.Add(name);
                }
                reader.Read();
            }
        }
        // Moves past the closing tag, or past the container when it was an empty element.
        reader.Read();
        return sheets;
    }

    /// <summary>
    /// Parses digit text into an int, capping anything longer than ten characters at int.MaxValue
    /// instead of overflowing. Shorter text goes through TryParse, which leaves 0 on failure.
    /// </summary>
    int ParseIntSafe(string value)
    {
        int result = 0;
        if (value.Length > 10)
        {
            result = int.MaxValue;
        }
        else if (value.Length < 10)
        {
            int.TryParse(value, out result);
        }
        else
        {
            // For exactly ten digits, the text is compared digit by digit with int.MaxValue, and
            // the first differing digit decides. For example, "3000000000" gives 3 > 2 at the
            // first digit and returns int.MaxValue, while "1999999999" parses normally.
            string maxText = int.MaxValue.ToString();
            for (int i = 0; i < value.Length; i++)
            {
                int digit = int.Parse(value[i].ToString());
                int maxDigit = int.Parse(maxText[i].ToString());
                if (digit > maxDigit)
                    return int.MaxValue;
                if (digit < maxDigit)
                    return int.Parse(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Works like ParseIntSafe but returns a short and caps at 32767. Text shorter than ten
    /// characters goes through short.TryParse, which yields 0 when parsing fails.
    /// </summary>
    short ParseShortSafe(string value)
    {
        short result = 0;
        if (value.Length > 10)
        {
            result = 32767;
        }
        else if (value.Length < 10)
        {
            short.TryParse(value, out result);
        }
        else
        {
            string maxText = int.MaxValue.ToString();
            for (int i = 0; i < value.Length; i++)
            {
                int digit = int.Parse(value[i].ToString());
                int maxDigit = int.Parse(maxText[i].ToString());
                if (digit > maxDigit)
                    return 32767;
                if (digit < maxDigit)
                    return short.Parse(value);
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the children of the page-break container into the worksheet's horizontal page break
    /// collection.
    /// </summary>
    void ReadHorizontalPageBreaks(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 11));
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("34", 11));

        // Steps from the container onto its first child. Each pass then calls Skip, which moves to
        // the next sibling, until the container's end tag.
        reader.Read();
        XlsHPageBreaksCollection breaks = (XlsHPageBreaksCollection)worksheet.HPageBreaks;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.Item("37", 11))
            {
                int id = 0;
                int min = 0;
                int max = 0;
                // Attributes that are missing keep the default 0.
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("35", 11)))
                    id = ParseIntSafe(reader.Value);
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("", 11)))
                    min = XmlConvert.ToUInt16(reader.Value);
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("36", 11)))
                    max = ParseIntSafe(reader.Value);
                // The upper bound is clamped to the last valid column index. With MaxColumnCount
                // 16384, a max of 20000 becomes 16383.
                if (max >= worksheet.Workbook.MaxColumnCount)
                    max = worksheet.Workbook.MaxColumnCount - 1;
                // All three values are narrowed to ushort for the position record.
                HorizontalPageBreakTypes.HorizontalPageBreakPosition b = new HorizontalPageBreakTypes.HorizontalPageBreakPosition((ushort)id, (ushort)min, (ushort)max);
                HPageBreak hbreak = new HPageBreak(worksheet.AppImplementation as ApplicationImpl, worksheet, b);
                // The mere presence of this attribute marks the break as manual; its value is not
                // read.
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("", 11)))
                    hbreak.Type = PageBreakType.Manual;
                breaks.Add(hbreak);
            }
            reader.Skip();
        }
        // Moves past the container's end tag.
        reader.Skip();
    }

    /// <summary>
    /// Vertical counterpart of ReadHorizontalPageBreaks. It parses the three values with
    /// XmlConvert.ToInt32 and applies no upper-bound clamp.
    /// </summary>
    void ReadVerticalPageBreaks(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 4));
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("38", 4));

        reader.Read();
        XlsVPageBreaksCollection breaks = (XlsVPageBreaksCollection)worksheet.VPageBreaks;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == RecordTableEnumerator.Item("41", 4))
            {
                int id = 0;
                int min = 0;
                int max = 0;
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("39", 4)))
                    id = XmlConvert.ToInt32(reader.Value);
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("", 4)))
                    min = XmlConvert.ToInt32(reader.Value);
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("40", 4)))
                    max = XmlConvert.ToInt32(reader.Value);
                VerticalPageBreakTypes.VerticalPageBreakPosition b = new VerticalPageBreakTypes.VerticalPageBreakPosition((ushort)id, (ushort)min, (ushort)max);
                VPageBreak hbreak = new VPageBreak(worksheet.AppImplementation as ApplicationImpl, worksheet, b);
                if (reader.MoveToAttribute(RecordTableEnumerator.Item("", 4)))
                    hbreak.Type = PageBreakType.Manual;
                breaks.Add(hbreak);
            }
            reader.Skip();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads a container element and registers the link id found on each matching child element.
    /// </summary>
    void ReadRecordSection(XmlReader reader)
    {
        bool isEmpty = false;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 14));
        if (reader.LocalName != RecordTableEnumerator.Item("10", 14))
            throw new XmlException(RecordTableEnumerator.Item("11", 14));

        // IsEmptyElement must be captured before Read moves off the element.
        isEmpty = reader.IsEmptyElement;
        reader.Read();
        if (isEmpty)
            return;

        // After ReadDataHolderValue the reader sits on an attribute, so the next pass takes the
        // else branch, and Read moves on to the next node.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.Item("12", 14))
                ReadDataHolderValue(reader);
            else
                reader.Read();
        }
        reader.Read();
    }

    void ReadDataHolderValue(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 7));
        if (reader.LocalName != RecordTableEnumerator.Item("43", 7))
            throw new XmlException(RecordTableEnumerator.Item("", 7));
        // The attribute is looked up by local name plus namespace. A missing attribute throws.
        if (!reader.MoveToAttribute(RecordTableEnumerator.Item("44", 7), RecordTableEnumerator.Item("45", 7)))
            throw new XmlException();

        string linkId = reader.Value;
        workbook.DataHolder.AddExternalLinkId(linkId);
    }

    /// <summary>
    /// Stores a parsed cell value according to its type code. A null or empty value leaves the cell
    /// untouched.
    /// </summary>
    void SetCellValue(CellType3.CellType TValue, string value, XlsCellRecordCollection MyCells, int currentRow, int currentColumn, int SI)
    {
        if (value == null || value.Length == 0)
            return;
        if (MyCells == null)
            throw new ArgumentNullException(RecordTableEnumerator.Item("", 8));

        double number = 0d;
        // Numeric text that does not parse, such as "N/A" under type n, is stored as a string
        // instead.
        if (TValue == CellType3.CellType.n && !double.TryParse(value, out number))
        {
            MyCells.SetStringValue(currentRow, currentColumn, SI, value);
            return;
        }

        switch (TValue)
        {
            case CellType3.CellType.b:
                MyCells.SetBooleanValue(currentRow, currentColumn, XmlConvert.ToBoolean(value), SI);
                break;
            case CellType3.CellType.e:
                MyCells.SetErrorValue(currentRow, currentColumn, value, SI);
                break;
            // Both shared-string and inline types treat the value as an integer index.
            case CellType3.CellType.inlineStr:
            case CellType3.CellType.s:
                MyCells.SetSingleStringValue(currentRow, currentColumn, SI, XmlConvert.ToInt32(value));
                break;
            case CellType3.CellType.n:
                MyCells.SetNumberValue(currentRow, currentColumn, XmlConvert.ToDouble(value), SI);
                break;
            case CellType3.CellType.str:
                MyCells.SetStringValue(currentRow, currentColumn, SI, value);
                break;
        }
    }

    /// <summary>
    /// Stores a formula's cached result according to its type code. Type codes not listed in the
    /// switch, such as s, are ignored.
    /// </summary>
    void SetFormulaValue(IInternalWorksheet sheet, CellType3.CellType TValue, string value, int row, int column)
    {
        if (value == null)
            throw new NullReferenceException(RecordTableEnumerator.Item("42", 17));
        switch (TValue)
        {
            case CellType3.CellType.b:
                sheet.SetFormulaBoolValue(row, column, XmlConvert.ToBoolean(value));
                break;
            case CellType3.CellType.e:
                sheet.SetFormulaErrorValue(row, column, value);
                break;
            case CellType3.CellType.str:
                sheet.SetFormulaStringValue(row, column, value);
                break;
            case CellType3.CellType.n:
                sheet.SetFormulaNumberValue(row, column, XmlConvert.ToDouble(value));
                break;
        }
    }
}
