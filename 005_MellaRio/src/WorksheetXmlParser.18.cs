/*
 * Reads worksheet XML with an XmlReader and turns its elements into BIFF-style records on a
 * worksheet or on the workbook. Each reader method first checks that the reader sits on the
 * element it expects, then reads that element's attributes and walks its child nodes until it
 * reaches an end element. Formulas are handled by their type: normal ones are parsed into formula
 * records, while array and shared ones go to their own helpers. Column definitions map their
 * format index through a caller-supplied list, palette colors are stored in document order, and
 * data validations build one collection item and then read its children.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlParser
{
    /// <summary>
    /// The reader must be on a "formula" element. Row and column are taken as one-based, so row 3
    /// becomes record row 2.
    /// </summary>
    private void ReadCell(XmlReader reader, IInternalWorksheet sheet, int row, int column, int xfIndex)
    {
        #region Validation.
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        #endregion

        if (reader.LocalName != "formula")
            throw new XmlException("formula");

        string reference = null;
        string formula = string.Empty;
        uint sharedIndex = 0;
        XLSXFormulaType formulaType = XLSXFormulaType.normal;
        XlsCellRecordCollection cellRecords = sheet.CellRecords;
        bool calculate = false;

        //	Parse attributes
        if (reader.MoveToAttribute("type"))
        {
            // Parsing is case-sensitive, so a type value that does not exactly match an enum
            // member throws.
            formulaType = (XLSXFormulaType)Enum.Parse(typeof(XLSXFormulaType), reader.Value, false);
        }

        if (reader.MoveToAttribute("sharedIndex"))
        {
            sharedIndex = XmlConvert.ToUInt32(reader.Value);
        }

        if (reader.MoveToAttribute("refCell"))
        {
            reference = reader.Value;
        }

        if (reader.MoveToAttribute("calculate"))
        {
            calculate = XmlConvert.ToBoolean(reader.Value);
        }

        // Returns from the last attribute to the element, so the empty check and the Read below
        // act on the element itself.
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            // Only the first child node's value becomes the formula text. For
            // "<formula></formula>" the next node is the end element, so the text stays empty.
            reader.Read();

            if (reader.NodeType != XmlNodeType.EndElement)
                formula += reader.Value;
        }

        // Data-table formulas and any other type add nothing to the sheet.
        switch (formulaType)
        {
            case XLSXFormulaType.array:
                ApplyRangeFormula(sheet as XlsWorksheet, formula, reference, xfIndex);
                break;

            case XLSXFormulaType.dataTable:
                break;

            case XLSXFormulaType.normal:
                formula = UtilityMethods.DecodeName(formula);
                // An empty decoded formula creates no record, so the cell keeps whatever record it
                // already had.
                if (formula.Length > 0)
                {
                    FormulaRecord3 record = (FormulaRecord3)RecordFactory.GetRecord(TBIFFRecord.Formula);
                    record.ParsedExpression = adui.ParseString(formula, (IWorksheet)sheet, null);
                    record.Row = row - 1;
                    record.Column = column - 1;
                    // The format index is cast to ushort and stored as given. It is not mapped
                    // through a shared list here.
                    record.ExtendedFormatIndex = (ushort)xfIndex;
                    record.CalculateOnOpen = calculate;
                    cellRecords.SetCellRecord(row, column, record);
                }
                break;

            case XLSXFormulaType.shared:
                AddCellFormula(sheet as XlsWorksheet, formula, reference, sharedIndex, row, column, xfIndex, calculate);
                break;

            default:
                break;
        }

        // When the Read above has moved the reader onto the formula's content, Skip moves it past
        // that node.
        if (reader.LocalName != "formula")
            reader.Skip();
    }

    /// <summary>
    /// The reader must be on a "palette" element. Each "color" child takes the next palette slot,
    /// starting at 0, so the third color sets index 2.
    /// </summary>
    private void ReadPalette(XmlReader reader)
    {
        #region Validation.
        if (reader == null)
            throw new ArgumentNullException("reader");

        #endregion

        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException("elements");

        if (reader.LocalName != "palette")
            throw new XmlException("elements");

        // The loop stops at the first end element it meets, which leaves the reader on the
        // palette's closing tag for the caller to move past.
        reader.Read();
        int index = 0;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "color")
            {
                reader.MoveToAttribute("rgb");
                // The rgb text is read as hex into an int. Eight digits with the top bit set give
                // a negative value, for example "FFFF0000" gives -65536.
                int argb = int.Parse(reader.Value, NumberStyles.HexNumber);
                Color color = ColorConverter2.FromArgb(argb);
                workbook.SetPaletteColor(index, color);
                index++;
            }

            reader.Read();
        }
    }

    private void ReadColors(XmlReader reader)
    {
        #region Validation.
        if (reader == null)
            throw new ArgumentNullException("reader");

        #endregion

        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException("elements");

        if (reader.LocalName != "colors")
            throw new XmlException("elements");

        // An empty "colors" element has no children and no end tag, so the method returns with the
        // reader still on it.
        if (reader.IsEmptyElement)
            return;

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "palette")
                ReadPalette(reader);

            // After ReadPalette the reader sits on the palette's end element, and this Read moves
            // past it before the loop checks again.
            reader.Read();
        }
    }

    /// <summary>
    /// Reads a "columns" element and passes each "column" child to ReadColumnInfo. The shared list
    /// maps format indexes in the file to the values stored on records.
    /// </summary>
    private void ReadRow(XmlReader reader, XlsWorksheet sheet, List<int> shared)
    {
        #region Validation.
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (shared == null)
            throw new ArgumentNullException("arraySegments");

        #endregion

        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException("elements");

        if (reader.LocalName != "columns")
            throw new XmlException("elements");

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "column")
                ReadColumnInfo(reader, sheet, shared);

            // Skip moves past each child along with its subtree, so any child that is not a
            // "column" is ignored.
            reader.Skip();
        }
    }

    private void ReadColumnInfo(XmlReader reader, XlsWorksheet sheet, List<int> shared)
    {
        #region Validation.
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (shared == null)
            throw new ArgumentNullException("arraySegments");

        #endregion

        if (reader.NodeType != XmlNodeType.Element)
            throw new XmlException("elements");

        if (reader.LocalName != "column")
            throw new XmlException("elements");

        ColumnInfoRecord record = (ColumnInfoRecord)RecordFactory.GetRecord(TBIFFRecord.ColumnInfo);

        //	Parse attributes
        if (reader.MoveToAttribute("firstColumn"))
        {
            // Converts the one-based column in the file to the zero-based column in the record, so
            // "1" becomes 0.
            record.FirstColumn = (ushort)(XmlConvert.ToUInt16(reader.Value) - 1);
        }

        if (reader.MoveToAttribute("lastColumn"))
        {
            record.LastColumn = (ushort)(XmlConvert.ToUInt16(reader.Value) - 1);
        }

        if (reader.MoveToAttribute("columnWidth"))
        {
            double width = XmlConvert.ToDouble(reader.Value);
            // Width is held in 1/256 units, so 8.43 gives 2158.08, which rounds to 2158.
            int widthValue = (int)Math.Round(width * 256d);
            record.ColumnWidth = (ushort)widthValue;
        }

        if (reader.MoveToAttribute("xfIndex"))
        {
            int index = int.Parse(reader.Value);
            // The file's index selects an entry from the shared list, so "2" with [15, 16, 17]
            // gives 17. An index past the end of the list throws.
            index = shared[index];
            record.ExtendedFormatIndex = (ushort)index;
        }
        else
        {
            // A column with no xfIndex attribute gets the workbook's default format.
            record.ExtendedFormatIndex = (ushort)workbook.DefaultXFIndex;
        }

        if (reader.MoveToAttribute("isHidden"))
        {
            record.IsHidden = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("isBestFit"))
        {
            record.IsBestFit = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("isUserSet"))
        {
            record.IsUserSet = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("isPhonetic"))
        {
            record.IsPhonetic = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("level"))
        {
            record.OutlineLevel = XmlConvert.ToUInt16(reader.Value);
        }

        if (reader.MoveToAttribute("isCollapsed"))
        {
            record.IsCollapsed = XmlConvert.ToBoolean(reader.Value);
        }

        sheet.AddColumnInfo(record, false);
    }

    /// <summary>
    /// Runs only once for each restarted flag. It closes the open element, flushes, and then
    /// replaces the caller's stream writer and XmlWriter through ref with new ones on the same
    /// stream, opening a "root" element in the "root" namespace.
    /// </summary>
    private void RestartWriter(ref bool restarted, ref XmlWriter writer, ref StreamWriter streamWriter, Stream stream)
    {
        if (restarted)
            return;

        restarted = true;
        writer.WriteEndElement();
        writer.Flush();
        streamWriter = new StreamWriter(stream);
        writer = UtilityMethods.CreateWriter(streamWriter);
        writer.WriteStartElement("root", "root");
    }

    public void ReadDataValidations( XmlReader xmlReader, XlsWorksheet sheet )
    {
        #region Validation.
        if (xmlReader == null)
            throw new ArgumentNullException("xmlReader");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        #endregion

        // The reader must be on a "dVal" element. Its three attributes fill one validation record,
        // which becomes a new item in the sheet's validation table.
        if (xmlReader.LocalName != "dVal")
            throw new XmlException("dVal");

        XlsDataValidationCollection multiValidation;
        DataValidationRecord record = (DataValidationRecord)RecordFactory.GetRecord(TBIFFRecord.DVal);

        // Attributes.
        if( xmlReader.MoveToAttribute("disablePrompts") )
            record.DisablePromptBox = XmlConvert.ToBoolean(xmlReader.Value);

        if( xmlReader.MoveToAttribute("xWindow") )
            record.XWindow = XmlConvert.ToInt32(xmlReader.Value);

        if( xmlReader.MoveToAttribute("yWindow") )
            record.YWindow = XmlConvert.ToInt32(xmlReader.Value);

        //  Parse records.
        multiValidation = sheet.DVTable.CreateItem( record );

        xmlReader.Read();

        // Each "dValItem" child is read into the new collection, and any other node is skipped.
        // The loop depends on that call moving the reader forward.
        while (xmlReader.NodeType != XmlNodeType.EndElement)
        if ( xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "dValItem" )
            ReadDataValidations( xmlReader, multiValidation );
        else
            xmlReader.Skip();

        // Moves past the dVal end element the loop stopped on.
        xmlReader.Skip();
    }
}
