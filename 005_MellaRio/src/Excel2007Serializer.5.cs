/*
 * Converts the workbook's colors, borders and cell formats into spreadsheet styles XML through an
 * XmlWriter. WriteColor picks one of three color writers from the color's ColorType. WriteBorders
 * writes the diagonal flags, then hands each edge to WriteBorder, which looks up the element name
 * and style name. WriteCellFormats runs first and writes the parentless formats. Its index map
 * then goes to WriteCellFormatList, so each child format's xfId can point at its parent's written
 * position. WriteCellFormat writes one xf element, with alignment and protection children.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

using Excel = MellaRio;

/// <summary>
/// work with xls to xlsx
/// </summary>
internal partial class Excel2007Serializer
{
    #region Private Methods

    #region Color

    private void WriteExcelColor(XmlWriter writer, string wrapper, ExcelColors color)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (wrapper == null)
            throw new ArgumentOutOfRangeException(nameof(wrapper));
        if (wrapper.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(wrapper));

        writer.WriteStartElement(wrapper);

        // Color values above 65 become auto="1", and all others are written as their number. For
        // example, 64 gives indexed="64" and 66 gives auto="1".
        if ((int)color > 65)
        {
            writer.WriteAttributeString("auto", "1");
        }
        else
        {
            int index = (int)color;
            writer.WriteAttributeString("indexed", index.ToString());
        }

        writer.WriteEndElement();
    }

    private void WriteIndexedColor(XmlWriter writer, string colorType, OColor color)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (colorType == null)
            throw new ArgumentOutOfRangeException(nameof(colorType));
        if (colorType.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(colorType));

        // The value is written as eight uppercase hex digits. For example, 255 becomes "000000FF".
        int value = color.Value;

        writer.WriteStartElement(colorType);
        writer.WriteAttributeString("rgb", value.ToString("X8"));
        WriteDoubleProperty(writer, "tint", color.Tint, 0d);

        writer.WriteEndElement();

    }

    private void WriteRgbColor(XmlWriter writer, string colorType, OColor color)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        if (colorType == null)
            throw new ArgumentOutOfRangeException(nameof(colorType));

        if (colorType.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(colorType));

        writer.WriteStartElement(colorType);

        // The color's value is written as a decimal theme index, not as hex.
        int value = (int)color.Value;

        writer.WriteAttributeString("theme", value.ToString());
        WriteDoubleProperty(writer, "tint", color.Tint, 0d);
        writer.WriteEndElement();
    }



    private void WriteColor(XmlWriter writer, string wrapper, OColor color)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));
        if (wrapper == null)
            throw new ArgumentOutOfRangeException(nameof(wrapper));
        if (wrapper.Length == 0)
            throw new ArgumentOutOfRangeException(nameof(wrapper));

        // RGB colors go to WriteIndexedColor, which writes an rgb attribute. Theme colors go to
        // WriteRgbColor, which writes a theme attribute. Any other ColorType throws.
        switch (color.ColorType)
        {
            case Excel.ColorType.Known:
                WriteExcelColor(writer, wrapper, (ExcelColors)color.Value);
                break;

            case Excel.ColorType.RGB:
                WriteIndexedColor(writer, wrapper, color);
                break;

            case Excel.ColorType.Theme:
                WriteRgbColor(writer, wrapper, color);
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(color));
        }
    }

    #endregion

    #region Border
    private void 
        WriteBorders(XmlWriter writer, XlsBordersCollection borders)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        if (borders == null)
            throw new ArgumentNullException(nameof(borders));

        writer.WriteStartElement("border");


        {
            // XmlWriter needs attributes before any child element, so both diagonal flags must be
            // written before the first WriteBorder call.
            WriteBooleanProperty(writer, "diagonalUp", borders[Excel.BordersLineType.DiagonalUp].ShowDiagonalLine, false);
            WriteBooleanProperty(writer, "diagonalDown", borders[Excel.BordersLineType.DiagonalDown].ShowDiagonalLine , false);
        }
        WriteBorder(writer, (XlsBorder)borders[Excel.BordersLineType.EdgeLeft]);
        WriteBorder(writer, (XlsBorder)borders[Excel.BordersLineType.EdgeRight]);
        WriteBorder(writer, (XlsBorder)borders[Excel.BordersLineType.EdgeTop]);
        WriteBorder(writer, (XlsBorder)borders[Excel.BordersLineType.EdgeBottom]);
        // The diagonal element is taken from the DiagonalUp border alone. The DiagonalDown border
        // only adds its flag above.
        WriteBorder(writer, (XlsBorder)borders[Excel.BordersLineType.DiagonalUp]);




        writer.WriteEndElement();
    }

    private void 
        WriteBorder(XmlWriter writer, XlsBorder border)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        if (border == null)
            throw new ArgumentNullException(nameof(border));

        // A null name means the border index maps to none. The method then returns before opening
        // an element, so nothing is written and no end element is needed.
        string borderIndex = GetBorderIndexName(border.BorderIndex);

        if (borderIndex == null)
            return;

        writer.WriteStartElement(borderIndex);
        
        {
            // With no line style, the element is closed empty, with neither a style attribute nor
            // a color child.
            if (border.LineStyle != MellaRio.LineStyleType.None)
            {
                writer.WriteAttributeString("style", GetBorderStyleName(border));
                WriteColor(writer, ("color"), border.OColor);
            }

            writer.WriteEndElement();
        }
    }

    private static string 
        GetBorderIndexName(MellaRio.BordersLineType borderIndex)
    {
        string index = null;

        // The element name is the name of the cast enum member. If the value has no named member,
        // ToString returns the number as text.
        MellaRio.XLSXBorderIndex xlsxIndex = (MellaRio.XLSXBorderIndex)borderIndex;

        if (xlsxIndex != MellaRio.XLSXBorderIndex.none)
        {
            index = xlsxIndex.ToString();
        }


        return index;


    }

    private string GetBorderStyleName(XlsBorder border) {

        { 


            // The line style is cast to the XLSX enum, and that member's name is passed through
            // getBordersBackStyle to get the final attribute value.
            MellaRio.XLSXBorderLineStyle borderStyle = (MellaRio.XLSXBorderLineStyle)border.LineStyle;
    

            string value = borderStyle.ToString();



            return getBordersBackStyle(value);

        }
    }
    #endregion

    #region FormatCollection
    private Dictionary<int, int> WriteCellFormats(
            XmlWriter writer, int[] fillIds
           , int[] borderIds)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        if (fillIds == null)
            throw new ArgumentNullException(nameof(fillIds));

        if (borderIds == null)
            throw new ArgumentNullException(nameof(borderIds));

        // Each parentless format is written here in collection order. The returned map links a
        // record's own index to its position in this list.
        writer.WriteStartElement("cellStyleXfs");

        StyleCollection formats
            = this.workbook.InnerExtFormats;

        // The count attribute comes from workbook.Styles, not from how many records the loop below
        // writes.
        int count = this.workbook.Styles.Count;

        writer.WriteAttributeString("count", count.ToString());


        Dictionary<int, int> dic = new Dictionary<int, int>();

        int index = 0;
        int i = 0;
        int len = formats.Count;

        while (i < len)
        {
            CellStyle4 record = formats.GetAt(i);
            // Records that have a parent are skipped here and are written by WriteCellFormatList
            // instead.
            if (record.HasParentXf())
            {
                i++;
                continue;
            }
            WriteCellFormat(writer, fillIds, borderIds, record, null, true);
            // Dictionary.Add throws if two parentless records share an index. For example,
            // parentless records with indices 0 and 3 give {0:0, 3:1}.
            dic.Add(record.GetIndex(), index);
            index++;
            i++;
        }



        writer.WriteEndElement();

        return dic;
    }



    private Dictionary<int, int> WriteCellFormatList(
            XmlWriter writer, int[] fillIds
           , int[] borderIds
        , Dictionary<int, int> exportedFormats)
    {
        StyleCollection formats
            = this.workbook.InnerExtFormats;

        writer.WriteStartElement("cellXfs");

        int index = 0;

        Dictionary<int, int> dic = new Dictionary<int, int>();



        int i = 0;
        int len = formats.Count;

        while (i < len)
        {
            CellStyle4 record = formats.GetAt(i);
            // Only records with a parent are written here, which is the opposite of the filter in
            // WriteCellFormats.
            if (!record.HasParentXf())
            {
                i++;
                continue;
            }

            // A record index already written is skipped, so each index appears once in cellXfs and
            // keeps its first position.
            if (dic.ContainsKey(record.GetIndex()))
            {
                i++;
                continue;
            }

            dic.Add(record.GetIndex(), index);
            // exportedFormats is the map returned by WriteCellFormats. It lets WriteCellFormat
            // turn a parent's record index into its position in cellStyleXfs.
            WriteCellFormat(writer, fillIds, borderIds, record, exportedFormats, false);
            index++;
            i++;
        }

        writer.WriteEndElement();

        return dic;
    }






    private void WriteCellFormat(XmlWriter writer, int[] fillIds, int[] borderIds, CellStyle4 record, Dictionary<int, int> exportedFormats, bool exportAsSingle)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        if (fillIds == null)
            throw new ArgumentNullException(nameof(fillIds));

        if (borderIds == null)
            throw new ArgumentNullException(nameof(borderIds));

        if (record == null)
            throw new ArgumentNullException(nameof(record));

        // The record's own index selects its entries in fillIds and borderIds, so both arrays must
        // be longer than any record index.
        int index = record.GetIndex();

        writer.WriteStartElement("xf");
        {
            writer.WriteAttributeString("numFmtId", record.GetNumberFormatIndex().ToString());

            writer.WriteAttributeString("fontId", record.GetFontIndex().ToString());

            writer.WriteAttributeString("fillId", fillIds[index].ToString());

            writer.WriteAttributeString("borderId", borderIds[index].ToString());

            if (record.HasParentXf())
            {
                int parentIndex;
                // This runs only for records with a parent. Those records come from
                // WriteCellFormatList, which supplies a map, so a null map from WriteCellFormats
                // is never read here. A parent missing from the map falls back to its raw index.
                // For example, parent 3 mapped to 1 gives xfId="1".
                if (!exportedFormats.TryGetValue(record.GetParentIndex(), out parentIndex))
                    parentIndex = record.GetParentIndex();

                writer.WriteAttributeString("xfId", parentIndex.ToString());
            }
        }

        // The last argument is exportAsSingle, which is true for cellStyleXfs and false for
        // cellXfs.
        WriteBooleanProperty(writer, "applyNumberFormat", record.IncludeNumberFormat(), exportAsSingle);
        WriteBooleanProperty(writer, "applyFont", record.IncludeFont(), exportAsSingle);
        WriteBooleanProperty(writer, "applyFill", record.IncludeFill(), exportAsSingle);
        WriteBooleanProperty(writer, "applyBorder", record.IncludeBorder(), exportAsSingle);
        WriteBooleanProperty(writer, "applyAlignment", record.IncludeAlignment(), exportAsSingle);
        WriteBooleanProperty(writer, "applyProtection", record.IncludeProtection(), exportAsSingle);
        WriteBooleanProperty(writer, "quotePrefix", record.IsQuotePrefix(), false);

        {
            // Alignment and protection are child elements, so they come after every xf attribute
            // has been written.
            this.WriteAlignment(writer, record);

            this.WriteProtection(writer, record);
        }

        writer.WriteEndElement();
    }





    private void WriteAlignment(XmlWriter writer, CellStyle4 format)
    {
        if (writer == null)
            throw new ArgumentNullException(nameof(writer));

        if (format == null)
            throw new ArgumentNullException(nameof(format));

        // The method returns without writing anything when HasAlignment reports that every
        // alignment value is at its default.
        if (HasAlignment(format))
            return;

        {
            writer.WriteStartElement("alignment");

            // A horizontal value of 0 is left out. Any other value is written as the name of the
            // matching HAlign2007 member.
            if ((int)format.GetHorizontalAlignment() != 0)
            {
                string horizontal = ((MellaRio.HAlign2007)format.GetHorizontalAlignment()).ToString();
                writer.WriteAttributeString("horizontal", horizontal);
            }

            // Bottom vertical alignment is left out. Any other value is written as the name of the
            // matching VAlign2007 member.
            if (format.GetVerticalAlignment() != MellaRio.VerticalAlignType.Bottom)
            {
                string vertical = ((MellaRio.VAlign2007)format.GetVerticalAlignment()).ToString();

                writer.WriteAttributeString("vertical", vertical);
            }

            WriteIntProperty(writer, ("textRot"), format.GetRotation(), 0);
            WriteBooleanProperty(writer, ("wrapText"), format.IsWrapText(), false);
            WriteIntProperty(writer, ("indent"), format.GetIndent(), 0);
            WriteBooleanProperty(writer, ("justifyLastLine"), format.IsJustifyLastLine(), false);
            WriteBooleanProperty(writer, ("shrinkToFit"), format.IsShrinkToFit(), false);
            WriteIntProperty(writer, ("readingOrder"), (int)format.GetReadingOrder(), 0);



            writer.WriteEndElement();
        }
    }

    private bool HasAlignment(CellStyle4 a)
    {

        // This returns true only when horizontal alignment, indent, reading order and rotation are
        // all 0, the wrap, shrink and justify-last-line flags are off, and vertical alignment is
        // Bottom. For example, a format with indent 2 returns false, so WriteAlignment writes the
        // element.
        if (
            (int)a.GetHorizontalAlignment() == 0
            && a.GetIndent() == 0
            && !a.IsJustifyLastLine()
            && (int)a.GetReadingOrder() == 0
            && !a.IsShrinkToFit()
            && a.GetRotation() == 0
            && !a.IsWrapText()
            )
            return a.GetVerticalAlignment() == MellaRio.VerticalAlignType.Bottom;

        else
            return false;


    }

    #endregion

    #endregion
}
