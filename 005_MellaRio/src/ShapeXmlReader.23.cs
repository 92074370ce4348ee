/*
 * Turns spreadsheet XML read through an XmlReader into workbook and worksheet records.
 * ReadColorsSection hands each palette element to ReadColorPalette, which fills palette slots in
 * order. ReadColumnsSection hands child elements to ReadColumnElement, which builds a column-info
 * record from its attributes. ReadFormulaCell builds formula cells, and ParsePatternKind maps
 * function names to enum values through a lazily built static table. SwitchToStreamWriter replaces
 * the caller's XmlWriter once, through ref parameters.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Maps a name to its enum value through the static table LookupTables.bcxc, which is built on
    /// the first call and reused after that. Lookup is case-sensitive. For example "LEN" finds
    /// index 2 and returns LEN, while "NA" returns NOT_YET_SUPPORT. A null or unknown name throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static AttributeWriter.CellDataType2 ParsePatternKind(string value)
    {
        string text = value;
        if (text == null)
        {
            throw new ArgumentOutOfRangeException();
        }
        if (LookupTables.bcxc == null)
        {
            // The key "ISERRO" is matched exactly as written and maps to ISERROR_FUNC.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add("TYPE", 0);
            dictionary.Add("ISBLANK", 1);
            dictionary.Add("LEN", 2);
            dictionary.Add("VALUE", 3);
            dictionary.Add("NA", 4);
            dictionary.Add("ISNA", 5);
            dictionary.Add("ISERRO", 6);
            LookupTables.bcxc = dictionary;
        }
        int num2;
        if (!LookupTables.bcxc.TryGetValue(text, out num2))
        {
            throw new ArgumentOutOfRangeException();
        }
        switch (num2)
        {
            case 0:
                return AttributeWriter.CellDataType2.TYPE_FUNC;

            case 1:
                return AttributeWriter.CellDataType2.ISBLANK;

            case 2:
                return AttributeWriter.CellDataType2.LEN;

            case 3:
                return AttributeWriter.CellDataType2.VALUE_FUNC;

            case 4:
                return AttributeWriter.CellDataType2.NOT_YET_SUPPORT;

            case 5:
                return AttributeWriter.CellDataType2.ISNA_FUNC;

            case 6:
                return AttributeWriter.CellDataType2.ISERROR_FUNC;
        }
        throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Expects the reader on an "f" element, reads its optional attributes, then builds the cell
    /// according to the formula type; row and column arrive 1-based.
    /// </summary>
    private void ReadFormulaCell(XmlReader reader, IInternalWorksheet sheet, int row, int column, int xfIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }
        if (reader.LocalName != "f")
        {
            throw new XmlException("f element is missing");
        }
        string text = null;
        string text2 = "f";
        uint num = 0;
        XLSXFormulaType normal = XLSXFormulaType.normal;
        XlsCellRecordCollection cellRecords = sheet.CellRecords;
        bool flag = false;
        if (reader.MoveToAttribute("Type"))
        {
            // Enum.Parse is called with ignoreCase false, so the Type value must match an
            // XLSXFormulaType member name exactly or an ArgumentException is thrown.
            normal = (XLSXFormulaType)Enum.Parse(typeof(XLSXFormulaType), reader.Value, false);
        }
        if (reader.MoveToAttribute("SharedIndex"))
        {
            num = XmlConvert.ToUInt32(reader.Value);
        }
        if (reader.MoveToAttribute("Ref"))
        {
            text = reader.Value;
        }
        if (reader.MoveToAttribute("SharedFormula"))
        {
            flag = XmlConvert.ToBoolean(reader.Value);
        }
        // Moves back from the attribute to the element so that IsEmptyElement and Read act on the
        // "f" element itself.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            // Reads the first child node, which holds the formula text; an empty or self-closed
            // element leaves text2 as its starting value.
            reader.Read();
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                text2 += reader.Value;
                if (text2.Substring(0, 2) == "=")
                {
                    text2 = text2.Substring(1, text2.Length - 1);
                }
            }
        }
        XLSXFormulaType type = normal;
        switch (type)
        {
            case XLSXFormulaType.normal:
                // Only a non-empty result yields a record, so an empty normal formula adds no
                // cell.
                text2 = UtilityMethods.buq(text2);
                if (text2.Length > 0)
                {
                    FormulaRecord3 operation = (FormulaRecord3)RecordFactory.npe(TBIFFRecord.Formula);
                    operation.viu(this.aslo.cmt(text2, sheet, null));
                    // The record stores 0-based positions, so 1 is subtracted here, while the
                    // collection is still keyed by the 1-based row and column.
                    operation.__n4e07408562bedb8b60ce05c1(row - 1);
                    operation.__n4b227777d4dd1fc61c6f884f(column - 1);
                    operation.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
                    operation.viz(flag);
                    cellRecords.epz(row, column, operation);
                }
                break;

            case XLSXFormulaType.shared:
                // Shared formulas also take the shared index, the Ref range and the flag, and need
                // the sheet as an XlsWorksheet.
                this.SetSharedOrFormula(sheet as XlsWorksheet, text2, text, num, row, column, xfIndex, flag);
                break;

            case XLSXFormulaType.array:
                this.SetArrayFormula(sheet as XlsWorksheet, text2, text, xfIndex);
                break;

            // Data-table formulas are read but produce no record.
            case XLSXFormulaType.dataTable:
                break;
        }
        // When reading stopped inside the element, Skip moves past what remains of it.
        if (reader.LocalName != "f")
        {
            reader.Skip();
        }
    }

    /// <summary>
    /// Assigns palette colors in document order, so the first "color" child fills slot 0, the next
    /// slot 1 and so on.
    /// </summary>
    private void ReadColorPalette(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Unexpected xml tag.");
        }
        if (reader.LocalName != "palette")
        {
            throw new XmlException("Unexpected xml tag.");
        }
        reader.Read();
        int num = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "color"))
            {
                reader.MoveToAttribute("color");
                // The attribute is parsed as hexadecimal, so "FF0000" gives 16711680 before
                // conversion to a Color.
                int num2 = int.Parse(reader.Value, NumberStyles.HexNumber);
                Color color = ColorConverter.ezl(num2);
                this.workbook.SetPaletteColor(num, color);
                num++;
            }
            reader.Read();
            // Steps over a closing "color" tag so the loop test meets the closing "palette" tag
            // and stops there.
            if ((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == "color"))
            {
                reader.Read();
            }
        }
    }

    private void ReadColorsSection(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Unexpected xml tag.");
        }
        if (reader.LocalName != "colors")
        {
            throw new XmlException("Unexpected xml tag.");
        }
        // A self-closed colors element has no children and no end tag, so reading further would go
        // past the section.
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "palette"))
            {
                // ReadColorPalette returns with the reader on the palette end tag, which the Read
                // below then moves past.
                this.ReadColorPalette(reader);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Takes the style index list so that child records can turn a stored style number into a
    /// workbook format index.
    /// </summary>
    private void ReadColumnsSection(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("wsheet");
        }
        if (styleIndexes == null)
        {
            throw new ArgumentNullException("list");
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Row element is missing");
        }
        if (reader.LocalName != "Row")
        {
            throw new XmlException("Row element is missing");
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "Row"))
            {
                this.ReadColumnElement(reader, sheet, styleIndexes);
            }
            // Skip moves past the whole current node with its children, so content nested in a
            // child is never read again by this loop.
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds one column-info record from whichever attributes are present and adds it to the
    /// sheet; absent attributes leave the record's defaults.
    /// </summary>
    private void ReadColumnElement(XmlReader reader, XlsWorksheet sheet, List<int> styleIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new ArgumentNullException("wsheet");
        }
        if (styleIndexes == null)
        {
            throw new ArgumentNullException("list");
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException("Unexpected xml tag.");
        }
        if (reader.LocalName != "sheetData")
        {
            throw new XmlException("Unexpected xml tag.");
        }
        ColumnInfoRecord row = (ColumnInfoRecord)RecordFactory.npe(TBIFFRecord.ColumnInfo);
        if (reader.MoveToAttribute("ht"))
        {
            // The values of "ht" and "max" are 1-based in the XML and are stored less one, so a
            // value of 1 becomes 0.
            row.zlw((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
        }
        if (reader.MoveToAttribute("max"))
        {
            row.zly((ushort)(XmlConvert.ToUInt16(reader.Value) - 1));
        }
        if (reader.MoveToAttribute("outlineLevel"))
        {
            double num = XmlConvert.ToDouble(reader.Value);
            // The value is scaled by 256 and rounded, so 8.43 becomes 2158.08 and is stored as
            // 2158.
            int num2 = (int)Math.Round(num * 256.0);
            row.zma((ushort)num2);
        }
        if (reader.MoveToAttribute("r"))
        {
            int num3 = int.Parse(reader.Value);
            // The attribute is a position in styleIndexes, and List indexing throws
            // ArgumentOutOfRangeException when that position lies outside the list.
            num3 = styleIndexes[num3];
            row.__n6b86b273ff34fce19d6b804e((ushort)num3);
        }
        else
        {
            // Without the attribute, the column falls back to the workbook's default format index.
            row.__n6b86b273ff34fce19d6b804e((ushort)this.workbook.DefaultXFIndex);
        }
        if (reader.MoveToAttribute("s"))
        {
            row.zlu(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("collapsed"))
        {
            row.zmd(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("hidden"))
        {
            row.zma(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("ps"))
        {
            row.zly(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute("level"))
        {
            row.__n5feceb66ffc86f38d952786c(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute("phonetic"))
        {
            row.__n4e07408562bedb8b60ce05c1(XmlConvert.ToBoolean(reader.Value));
        }
        // Adds the finished record to the sheet, with false passed as the second argument.
        sheet.rt(row, false);
    }

    /// <summary>
    /// Runs at most once, tracked by the switched flag. It closes the open element, flushes, and
    /// then sets writer and streamWriter through ref parameters to a new writer over the same
    /// stream. The flush has to happen first so that the old writer's buffered output reaches the
    /// stream before the new writer starts adding to it.
    /// </summary>
    private void SwitchToStreamWriter(ref bool switched, ref XmlWriter writer, ref StreamWriter streamWriter, Stream stream)
    {
        if (switched)
        {
            return;
        }
        switched = true;
        writer.WriteEndElement();
        writer.Flush();
        streamWriter = new StreamWriter(stream);
        writer = UtilityMethods.buq(streamWriter);
        // Opens a new element with local name "ss" in the namespace "ss" as the starting point for
        // output from the new writer.
        writer.WriteStartElement("ss", "ss");
    }
}
