/*
 * Reads spreadsheet XML through an XmlReader positioned on an element: a cell's typed value with
 * its format, a merge span that becomes a merged range of blank cells, and style nodes whose
 * children fill in a CellFormat3. Each reader method reads its attributes first, returns to the
 * element with MoveToElement, then walks children with Read and Skip until the closing tag. The
 * reader is left on the element's end tag, and the caller's Skip moves past it. The cell and style
 * paths both go through the workbook's InnerExtFormats collection.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Parser;
using MellaRio.Core.Spreadsheet.Charts.Parser.RecordsImpl;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Converter;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Drawing.DataStorage;
using MellaRio.Core.Spreadsheet.Excel2003XML;
using MellaRio.Core.Spreadsheet.Excel95;
using MellaRio.Core.Spreadsheet.Fonts;
using MellaRio.Core.Spreadsheet.OLE;
using MellaRio.Core.Spreadsheet.Formulas;
using MellaRio.Core.Spreadsheet.HtmlScript;
using MellaRio.Core.Spreadsheet.Lbl;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Sparklines;
using MellaRio.Core.Spreadsheet.Storage;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCommon;
using MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationWorkbook;
using MellaRio.Core.Taskbar;

internal partial class PageBreakReader : MellaRio.Core.Spreadsheet.XlsObject
{
    /// <summary>
    /// Builds the returned format from the extended format at xfIndex and reads the type attribute
    /// into cellType. A missing attribute throws XmlFormatException; an empty element returns null
    /// with both out values still set.
    /// </summary>
    private string ReadCellValue(XmlReader reader, XlsCellRecordCollection XlsCells, int xfIndex, out XmlSerializationCellType cellType, out CellFormat7 format)
    {
        string text = null;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        string value = null;
        _ = acys.InnerFonts;
        // xfIndex must be a valid position in InnerExtFormats, since the new CellFormat7 is built
        // from the value found there.
        int num = acys.InnerExtFormats.lge(xfIndex).kzh();
        format = new CellFormat7(num);
        if (reader.MoveToAttribute(null, ""))
        {
            text = reader.Value;
            // Matching ignores case, and a name that is not a member of the enum throws
            // ArgumentException.
            cellType = (XmlSerializationCellType)Enum.Parse(typeof(XmlSerializationCellType), text, ignoreCase: true);
            // This puts the reader back on the element, so IsEmptyElement below describes the cell
            // element rather than the attribute.
            reader.MoveToElement();
        }
        else
        {
            throw new XmlFormatException("", "");
        }
        if (!reader.IsEmptyElement)
        {
            value = ReadRichTextRun(reader, xfIndex, format);
        }
        return value;
    }

    /// <summary>
    /// Reads how many extra columns and extra rows the cell spans, then returns the extra column
    /// count, or 0 when neither attribute is present or both are zero.
    /// </summary>
    private int ReadMergeSpan(XmlReader reader, XlsWorksheet sheet, int row, int column, int xfIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        int result = 0;
        int num = 0;
        if (reader.MoveToAttribute(null, ""))
        {
            result = XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(null, ""))
        {
            num = XmlConvert.ToInt32(reader.Value);
        }
        // row and column are zero-based, while cell records take one-based positions, hence the
        // +1. For example, row 2, column 3, one extra column and two extra rows gives a merge of
        // rows 2..4 and columns 3..4, and six blank records at one-based rows 3..5 and columns
        // 4..5.
        if (result != 0 || num != 0)
        {
            XlsCellRecordCollection cellRecords = sheet.CellRecords;
            sheet.MergeCells.njb(row, row + num, column, column + result, MergeOperationType.Leave);
            for (int i = row; i <= row + num; i++)
            {
                int num2 = column;
                while (num2 <= column + result)
                {
                    cellRecords.SetBlank(i + 1, num2 + 1, xfIndex);
                    num2++;
                }
            }
            // The top-left record is removed after the loop, so only the other cells of the range
            // keep blank records.
            cellRecords.Remove(row + 1, column + 1);
        }
        return result;
    }

    private void ReadWorkbookNode(XmlReader reader, XlsWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (workbook == null)
        {
            throw new ArgumentNullException("workbook");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Moves onto the first child, so the loop sees children and stops at this element's end
        // tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "xfs" && reader.NamespaceURI == "http://schemas.microsoft.com/office/excel/2006/main")
            {
                ReadWorkbookElements(reader, workbook);
            }
            // Skip moves to the next sibling whether or not the child matched, so unrecognised
            // children are passed over.
            reader.Skip();
        }
    }

    private void ReadWorkbookElements(XmlReader reader, XlsWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (workbook == null)
        {
            throw new ArgumentNullException("workbook");
        }
        CellFormatCollection formats = workbook.InnerExtFormats;
        string text = null;
        string text2 = null;
        string text3 = null;
        CellFormat3 format = null;
        if (reader.MoveToAttribute(null, ""))
        {
            text = reader.Value;
        }
        if (reader.MoveToAttribute(null, ""))
        {
            text2 = reader.Value;
        }
        if (reader.MoveToAttribute(null, ""))
        {
            text3 = reader.Value;
        }
        // The format is found or created from the first and third attribute values and the second.
        format = GetOrAddExtFormat(formats, text, text3, text2);
        if (text == "xlContinuous")
        {
            format.__n5feceb66ffc86f38d952786c(BooleanOption.FormatFlag.knz);
        }
        reader.MoveToElement();
        // An empty element has no children, so the style is applied here regardless of the first
        // attribute; only the non-empty path below treats "xlContinuous" differently.
        if (reader.IsEmptyElement)
        {
            ApplyStyle(workbook, formats, format, text, text3);
            return;
        }
        reader.Read();
        // When the third attribute is present, six flags are turned on before any child is read.
        if (text3 != null)
        {
            format.__n6b51d431df5d7f141cbececc(true);
            format.__ne629fa6598d732768f7c726b(true);
            format.kzm(true);
            format.__n4a44dc15364204a80fe80e90(true);
            format.__ne7f6c011776e8db7cd330b54(true);
            format.__n4b227777d4dd1fc61c6f884f(true);
        }
        // The checks are not chained with else, so each child is tested against every name before
        // Skip advances.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "numFmt" && reader.NamespaceURI == "http://schemas.microsoft.com/office/excel/2006/main")
            {
                ReadAlignment(reader, format);
            }
            if (reader.LocalName == "xf" && reader.NamespaceURI == "http://schemas.microsoft.com/office/excel/2006/main")
            {
                ReadFont(reader, format);
            }
            if (reader.LocalName == "font" && reader.NamespaceURI == "http://schemas.microsoft.com/office/excel/2006/main")
            {
                ReadPatternFill(reader, format);
            }
            if (reader.LocalName == "" && reader.NamespaceURI == "http://schemas.microsoft.com/office/excel/2006/main")
            {
                ReadMappedValue(reader, format);
            }
            if (reader.LocalName == "border" && reader.NamespaceURI == "http://schemas.microsoft.com/office/excel/2006/main")
            {
                ReadFlagAttributes(reader, format);
            }
            if (reader.LocalName == "fill" && reader.NamespaceURI == "http://schemas.microsoft.com/office/excel/2006/main")
            {
                ReadBorders(reader, format);
            }
            reader.Skip();
        }
        // For "xlContinuous" the style is not applied; the format only receives a second flag,
        // after the one set before the children.
        if (text != "xlContinuous")
        {
            ApplyStyle(workbook, formats, format, text, text3);
        }
        else
        {
            format.__n5feceb66ffc86f38d952786c(BooleanOption.FormatFlag.kvm);
        }
    }
}
