/*
 * Helpers for reading worksheet XML: they resolve an external workbook from a relationship id,
 * collect its sheet names and extra sheet attributes, read horizontal and vertical page breaks,
 * record data-holder relationship ids, and store typed cell values. The XmlReader methods share
 * one cursor rule: they start on an element, and most finish past its closing tag, so a caller's
 * loop can go straight on to the next sibling. Numeric attributes either parse strictly through
 * XmlConvert, which throws on bad text, or go through the clamping parsers that cap oversized
 * digit strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Attaches extra attributes to an external worksheet already registered in the book, found by
    /// the element's integer id attribute.
    /// </summary>
    private void ReadWorksheetExtras(XmlReader reader, XlsExternWorkbook book)
    {
        int sheetId = 0;
        XlsExternWorksheet sheet;
        if (reader == null)
        {
            throw new System.ArgumentException("id");
        }

        if (book == null)
        {
            throw new ArgumentNullException("");
        }

        if (reader.LocalName != "")
        {
            throw new XmlException();
        }

        if (!reader.MoveToAttribute("id"))
        {
            throw new XmlException();
        }

        // XmlConvert.ToInt32 throws FormatException on non-integer text, so a malformed id stops
        // the read here.
        sheetId = XmlConvert.ToInt32(reader.Value);
        // An id with no registered sheet is ignored, and the reader stays on the id attribute.
        if (!book.Worksheets.ContainsKey(sheetId))
        {
            return;
        }

        sheet = book.Worksheets[sheetId];
        // MoveToAttribute left the cursor on the id attribute, so it must go back to the element
        // before the attribute map is read from it.
        reader.MoveToElement();
        sheet.AdditionalAttributes = ReadAttributeMap(reader, sheet, null, "id");
    }

    private XlsExternWorkbook ReadWorksheetExtras(RelationsCollection rels, string id, List<string> sheetNames)
    {
        RelationEntry item;
        string file, fileName, filePath;
        int i_book;
        item = rels[id];
        file = item.afdn();
        if (file.StartsWith("file:///"))
        {
            file = file.Substring("file:///".Length);
        }

        //extern workbook are stored in relation file
        file = Uri.UnescapeDataString(file);
        fileName = Path.GetFileName(file);
        // The directory is whatever precedes the file name, trailing separator included.
        filePath = file.Substring(0, file.Length - fileName.Length);
        // Add returns the index of the new entry, which is then used to return the stored
        // workbook.
        i_book = asmd.ExternWorkbooks.Add(filePath, fileName, sheetNames, null);
        return asmd.ExternWorkbooks[i_book];
    }

    /// <summary>
    /// Collects the name attribute of every externalSheetName child in document order, keeping
    /// duplicates.
    /// </summary>
    private List<string> ReadValueList(XmlReader reader)
    {
        List<string> list;
        string name_string;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (reader.LocalName != "externalSheetNames")
        {
            throw new XmlException("externalSheetNames");
        }

        list = new List<string>();
        // A self-closing element has no children or end tag, so one Read moves past it and the
        // list stays empty.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return list;
        }

        // The first pass sees the externalSheetNames element itself, which doesn't match and is
        // just read past.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "externalSheetName")
            {
                // A child without a name attribute throws rather than adding a blank entry.
                if (!reader.MoveToAttribute("name"))
                {
                    throw new XmlException();
                }

                name_string = reader.Value;
                list.Add(name_string);
            }

            // From an attribute, Read moves on to the next node in the document, so there is no
            // need to return to the element first.
            reader.Read();
        }

        // Consumes the closing tag so the caller continues at the next sibling.
        reader.Read();
        return list;
    }

    /// <summary>
    /// Parses a digit string and caps anything larger than int.MaxValue (2147483647) at that value.
    /// </summary>
    private int ParseClampedInt(string text)
    {
        int result = 0;
        // More than ten characters can't fit, e.g. "12345678901" gives int.MaxValue.
        if (text.Length > 10)
        {
            result = int.MaxValue;
            return result;
        }

        if (text.Length < 10)
        {
            // Shorter strings parse normally; text that fails to parse leaves result at 0.
            int.TryParse(text, out result);
            return result;
        }

        int length = text.Length;
        string maxText = int.MaxValue.ToString();
        // For exactly ten digits, the first digit that differs from "2147483647" decides:
        // "2147483648" differs at the last position, 8 > 7, and is capped, while "2000000000" has
        // 0 < 1 at the second position and is parsed as is. A non-digit character makes int.Parse
        // throw.
        for (int i = 0; i < length; i++)
        {
            int digit = int.Parse(text[i].ToString());
            int maxDigit = int.Parse(maxText[i].ToString());
            if (digit > maxDigit)
            {
                return int.MaxValue;
            }

            if (digit < maxDigit)
            {
                return int.Parse(text);
            }
        }

        // Every digit matched, so the text equals int.MaxValue.
        return int.MaxValue;
    }

    private short ParseClampedShort(string text)
    {
        short result = 0;
        // Inputs over ten characters are capped at short.MaxValue (32767).
        if (text.Length > 10)
        {
            result = 32767;
            return result;
        }

        if (text.Length < 10)
        {
            // TryParse leaves 0 both for non-numeric text and for values outside the short range,
            // so "40000" gives 0.
            short.TryParse(text, out result);
            return result;
        }

        int length = text.Length;
        string maxText = int.MaxValue.ToString();
        for (int i = 0; i < length; i++)
        {
            int digit = int.Parse(text[i].ToString());
            int maxDigit = int.Parse(maxText[i].ToString());
            if (digit > maxDigit)
            {
                return 32767;
            }

            if (digit < maxDigit)
            {
                return short.Parse(text);
            }
        }

        return result;
    }

    /// <summary>
    /// Adds one horizontal page break for each brk child of the current element.
    /// </summary>
    private void ReadHorizontalPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        XlsHPageBreaksCollection rb;
        HPageBreak hpb;
        int val, id, endRow;
        spr11087.HorizontalPageBreakPosition range;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        // Steps from the container element onto its first child.
        reader.Read();
        rb = (XlsHPageBreaksCollection)sheet.HPageBreaks;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "brk")
            {
                if (reader.MoveToAttribute(""))
                {
                    val = ParseClampedInt(reader.Value);
                }
                else
                {
                    val = 0;
                }

                if (reader.MoveToAttribute("id"))
                {
                    id = XmlConvert.ToUInt16(reader.Value);
                }
                else
                {
                    id = 0;
                }

                if (reader.MoveToAttribute("max"))
                {
                    endRow = ParseClampedInt(reader.Value);
                }
                else
                {
                    endRow = 0;
                }

                // The end position is capped at one below the workbook's MaxColumnCount.
                if (endRow >= sheet.Workbook.MaxColumnCount)
                {
                    endRow = sheet.Workbook.MaxColumnCount - 1;
                }

                range = new spr11087.HorizontalPageBreakPosition((ushort)val, (ushort)id, (ushort)endRow);
                hpb = new HPageBreak(sheet.AppImplementation as ExcelObjectFactory, sheet, range);
                if (reader.MoveToAttribute(""))
                {
                    hpb.Type = PageBreakType.Manual;
                }

                rb.ell((XlsHPageBreak)hpb);
            }

            // Skip moves to the next sibling whether or not the child was a brk.
            reader.Skip();
        }

        // Consumes the container's closing tag.
        reader.Skip();
    }

    /// <summary>
    /// Unlike the horizontal reader, these attributes parse strictly with XmlConvert.ToInt32, which
    /// throws on non-integer text, and max isn't capped.
    /// </summary>
    private void ReadVerticalPageBreaks(XmlReader reader, XlsWorksheet sheet)
    {
        XlsVPageBreaksCollection cb;
        VPageBreak br;
        int val, id, endColumn;
        spr335.VerticalPageBreakPosition range;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        reader.Read();
        cb = (XlsVPageBreaksCollection)sheet.VPageBreaks;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "brk")
            {
                if (reader.MoveToAttribute(""))
                {
                    val = XmlConvert.ToInt32(reader.Value);
                }
                else
                {
                    val = 0;
                }

                if (reader.MoveToAttribute("id"))
                {
                    id = XmlConvert.ToInt32(reader.Value);
                }
                else
                {
                    id = 0;
                }

                if (reader.MoveToAttribute("max"))
                {
                    endColumn = XmlConvert.ToInt32(reader.Value);
                }
                else
                {
                    endColumn = 0;
                }

                range = new spr335.VerticalPageBreakPosition((ushort)val, (ushort)id, (ushort)endColumn);
                br = new VPageBreak(sheet.AppImplementation as ExcelObjectFactory, sheet, range);
                if (reader.MoveToAttribute(""))
                {
                    br.Type = PageBreakType.Manual;
                }

                cb.eha((XlsVPageBreak)br);
            }

            reader.Skip();
        }

        reader.Skip();
    }

    /// <summary>
    /// Walks the section's children and passes each "is" element to ReadDataHolderEntry; every
    /// other node is read past.
    /// </summary>
    private void ReadWorksheetSection(XmlReader reader)
    {
        bool isEmpty;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (reader.LocalName != "")
        {
            throw new XmlException("");
        }

        // IsEmptyElement has to be captured before Read, because after Read it describes the next
        // node.
        isEmpty = reader.IsEmptyElement;
        reader.Read();
        if (isEmpty)
        {
            return;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "is")
            {
                // The entry leaves the cursor on its attribute, which is neither an element nor an
                // end tag, so the next loop pass reads past it.
                ReadDataHolderEntry(reader);
            }
            else
            {
                reader.Read();
            }
        }

        reader.Read();
    }

    private void ReadDataHolderEntry(XmlReader reader)
    {
        string idTemp;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (reader.LocalName != "")
        {
            throw new XmlException("");
        }

        // The id must sit in the relationships namespace; an id with no namespace or another one
        // is treated as missing and throws.
        if (!reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
        {
            throw new XmlException();
        }

        idTemp = reader.Value;
        // The entry doesn't advance the reader itself; the caller's loop does.
        asmd.DataHolder.alnn(idTemp);
    }

    /// <summary>
    /// Stores one cell value according to its declared type. Null or empty text writes nothing, and
    /// a type not matched by the switch also writes nothing.
    /// </summary>
    private void SetCellValueByType(AttributePairWriter.CellType cellType, string value, XlsCellRecordCollection cells, int row, int column, int formatIndex)
    {
        double number;
        DateTime date;
        double dateValue;
        if (value == null)
        {
            return;
        }

        if (value.Length == 0)
        {
            return;
        }

        if (cells == null)
        {
            throw new ArgumentNullException("");
        }

        number = 0d;
        // Number text that doesn't parse as a double, such as "N/A", is stored through the string
        // path instead of throwing.
        if (cellType == AttributePairWriter.CellType.Number && !double.TryParse(value, out number))
        {
            cells.eqn(row, column, formatIndex, value);
            return;
        }

        switch (cellType)
        {
            case AttributePairWriter.CellType.Boolean:
                // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws on anything
                // else.
                cells.SetBooleanValue(row, column, XmlConvert.ToBoolean(value), formatIndex);
                return;
            case AttributePairWriter.CellType.Error:
                cells.SetErrorValue(row, column, value, formatIndex);
                return;
            case AttributePairWriter.CellType.SharedString:
            case AttributePairWriter.CellType.InlineString:
                // Shared and inline strings both carry an integer index here, not the text itself.
                cells.SetSingleStringValue(row, column, formatIndex, XmlConvert.ToInt32(value));
                return;
            case AttributePairWriter.CellType.Number:
                cells.SetNumberValue(row, column, XmlConvert.ToDouble(value), formatIndex);
                return;
            case AttributePairWriter.CellType.String:
                cells.eqn(row, column, formatIndex, value);
                return;
            case AttributePairWriter.CellType.Date:
                date = DateTime.MinValue;
                // A date that fails to parse stays DateTime.MinValue, and ToOADate turns that into
                // 0.
                DateTime.TryParse(value, out date);
                dateValue = date.ToOADate();
                asmd.InnerExtFormats.lfj(formatIndex).__n5feceb66ffc86f38d952786c("");
                cells.SetNumberValue(row, column, dateValue, formatIndex);
                return;
        }
    }
}
