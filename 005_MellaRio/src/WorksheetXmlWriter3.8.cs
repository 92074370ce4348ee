/*
 * Helpers for a worksheet XML writer: they turn conditional formats, borders, fonts, alignment,
 * auto-filter conditions and cell values into text, and write simple XML elements. GetMergeRanges
 * walks every worksheet's merged cells and gives each range a format number, keyed by sheet and
 * top-left cell, in the shared ExtendedFormatIndexes map. WriteMergeCells then hands each format
 * in a list to WriteCellStyle in list order. Most string builders return an empty string when
 * nothing applies, so callers can concatenate their results unconditionally.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Text;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlWriter3 : BaseRecordWriter
{
    #region methods

    /// <summary>
    /// Appends the pair padded with spaces on both sides, e.g. prefix "ss:Width" and value "10"
    /// give ` ss:Width="10" `; the value is not escaped, so it must already be valid inside a
    /// double-quoted attribute.
    /// </summary>
    private void AppendValuePair(string prefix, string value, StringBuilder builder, StringBuilder secondaryBuilder)
    {
        if (builder == null)
        {
            throw new ArgumentNullException("builder");
        }
        if (secondaryBuilder == null)
        {
            throw new ArgumentNullException("secondaryBuilder");
        }
        builder.Append(" ");
        builder.Append(prefix);
        builder.Append("=\"");
        builder.Append(value);
        builder.Append("\" ");
    }

    /// <summary>
    /// Builds the text in a fixed order (font, then pattern, then borders), adding each section
    /// only when its present flag is set; a format with no flags set yields an empty string.
    /// </summary>
    private string SerializeConditionalFormat(IConditionalFormat format)
    {
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }
        string str = "";
        if (format.IsFontFormatPresent)
        {
            if (format.IsFontColorPresent)
            {
                string value1 = this.FormatColor(format.FontColor);
                str = str + " " + value1 + " ";
            }
            string weight;
            if (format.IsBold)
            {
                weight = "";
            }
            else
            {
                weight = "";
            }
            str = str + " " + weight + " ";
            if (format.IsItalic)
            {
                str = str + " ";
            }
            // The underline kind is written as the enum member's name, not its number.
            string value2 = format.Underline.ToString();
            str = str + " " + value2 + " ";
            if (format.IsStrikeThrough)
            {
                str = str + " ";
            }
        }
        if (format.IsPatternFormatPresent)
        {
            if (format.IsBackgroundColorPresent)
            {
                string value = this.FormatColor(format.BackColor);
                str = str + " " + value + " ";
            }
            // The fill pattern's integer value indexes fillPatternNames, so a value beyond that
            // array's bounds throws IndexOutOfRangeException.
            int fillPattern = (int)format.FillPattern;
            string value3 = fillPatternNames[fillPattern] + " " + this.FormatColor(format.Color);
            str = str + " " + value3 + " ";
        }
        if (format.IsBorderFormatPresent)
        {
            // Sides are emitted top, left, bottom, right, and only those marked modified.
            if (format.IsTopBorderModified)
            {
                str += this.SerializeBorder("border-top", format.TopBorderColor, format.TopBorderStyle);
            }
            if (format.IsLeftBorderModified)
            {
                str += this.SerializeBorder("border-left", format.LeftBorderColor, format.LeftBorderStyle);
            }
            if (format.IsBottomBorderModified)
            {
                str += this.SerializeBorder("border-bottom", format.BottomBorderColor, format.BottomBorderStyle);
            }
            if (format.IsRightBorderModified)
            {
                str += this.SerializeBorder("border-right", format.RightBorderColor, format.RightBorderStyle);
            }
        }
        return str;
    }

    /// <summary>
    /// Produces " name: style color", e.g. " border-top: " followed by the entry of lineStyleNames
    /// at the style's integer value and the formatted color.
    /// </summary>
    private string SerializeBorder(string name, Color color, LineStyleType style)
    {
        string str = " ";
        str = str + name + ":";
        str = str + " " + lineStyleNames[(int)style];
        str = str + " " + this.FormatColor(color) + "";
        return str;
    }

    /// <summary>
    /// General maps to an empty string so no alignment text is emitted; every other value uses its
    /// enum member name.
    /// </summary>
    private string SerializeHorizontalAlign(HorizontalAlignType type)
    {
        string str;
        if (type == HorizontalAlignType.General)
        {
            return "";
        }
        else
        {
            str = type.ToString();
        }
        return str;
    }

    private string SerializeVerticalAlign(VerticalAlignType type)
    {
        string aName = type.ToString();
        return aName;
    }

    /// <summary>
    /// Superscript is checked last, so a font with both flags set yields "superscript"; with
    /// neither it yields an empty string.
    /// </summary>
    private string SerializeFont(IFont font)
    {
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        string str = String.Empty;
        if (font.IsSubscript)
        {
            str = "subscript";
        }
        if (font.IsSuperscript)
        {
            str = "superscript";
        }
        return str;
    }

    /// <summary>
    /// Chooses the text by the condition's DataType; a DataType outside the four handled cases
    /// throws ArgumentException.
    /// </summary>
    private string SerializeFilterValue(IAutoFilterCondition condition)
    {
        double number;
        byte errorValue;
        if (condition == null)
        {
            throw new ArgumentNullException("condition");
        }
        switch (condition.DataType)
        {
            case FilterDataType.Boolean:
                {
                    if (!condition.Boolean)
                    {
                        return "";
                    }
                    else
                    {
                        return "";
                    }
                }
            case FilterDataType.ErrorCode:
                {
                    errorValue = condition.ErrorCode;
                    // The error code is written as its decimal byte value.
                    return errorValue.ToString();
                }
            case FilterDataType.FloatingPoint:
                {
                    number = condition.Double;
                    // double.ToString uses the current culture, so the decimal separator can vary
                    // between machines.
                    return number.ToString();
                }
            case FilterDataType.String:
                {
                    return condition.String;
                }
        }
        throw new ArgumentException("Wrong condition type.");
    }

    /// <summary>
    /// Probes the cell in a fixed order (text, number, date/time, error, boolean) and returns the
    /// first kind present, reporting it through cellType. Absence is signalled by null,
    /// double.MinValue or DateTime.MinValue, so a cell with text is never reported as a number.
    /// </summary>
    private string GetCellValueText(XlsCellRecordCollection cell, long cellIndex, out XmlSerializationCellType cellType)
    {
        bool boolValue;

        if (cell == null)
        {
            throw new ArgumentNullException("cell");
        }
        string text = cell.GetText(cellIndex);
        if (text != null)
        {
            cellType = XmlSerializationCellType.String;
            return text;
        }
        // XmlConvert gives culture-invariant output; a stored value exactly equal to
        // double.MinValue is treated as no number and falls through to the later checks.
        double codeValue = cell.GetNumberWithoutFormula(cellIndex);
        if (codeValue != double.MinValue)
        {
            cellType = XmlSerializationCellType.Number;
            return XmlConvert.ToString(codeValue);
        }
        DateTime dateTime = cell.GetDateTime(cellIndex);
        if (dateTime != DateTime.MinValue)
        {
            cellType = XmlSerializationCellType.DateTime;
            // Written with millisecond precision and a literal Z suffix.
            return XmlConvert.ToString(dateTime, "yyyy-MM-ddTHH:mm:ss.fffZ");
        }
        string errorValue = cell.GetError(cellIndex);
        if (errorValue != null)
        {
            cellType = XmlSerializationCellType.Error;
            return errorValue;
        }
        // Reaching this point with no boolean means the cell holds none of the five kinds, which
        // is treated as an error.
        if (!cell.GetBool(cellIndex, out boolValue))
        {
            throw new ApplicationException("");
        }
        cellType = XmlSerializationCellType.Boolean;
        if (boolValue)
        {
            return "1";
        }
        else
        {
            return "0";
        }
    }

    /// <summary>
    /// Passing a null value makes WriteElementWithValue write an element with no text.
    /// </summary>
    private void WriteElement(XmlWriter writer, string prefix, string localName)
    {
        this.WriteElementWithValue(writer, prefix, localName, null);
    }

    /// <summary>
    /// A null namespace makes XmlWriter resolve the prefix against namespaces already in scope; the
    /// value goes through WriteString, so markup characters are escaped.
    /// </summary>
    private void WriteElementWithValue(XmlWriter writer, string prefix, string localName, string value)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (localName == null || localName.Length == 0)
        {
            throw new ArgumentNullException("localName");
        }
        if (prefix == null || prefix.Length == 0)
        {
            throw new ArgumentNullException("prefix");
        }
        writer.WriteStartElement(prefix, localName, null);
        if (value != null)
        {
            writer.WriteString(value);
        }
        writer.WriteEndElement();
    }

    private void WriteMergeCells(XmlWriter writer, List<CellFormat3> mergedRangeCells)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        if (mergedRangeCells == null)
        {
            throw new ArgumentNullException("mergedRangeCells");
        }

        for (int i = 0; i < mergedRangeCells.Count; i++)
        {
            WriteCellStyle(writer, mergedRangeCells[i]);
        }
    }

    /// <summary>
    /// Collects the merged ranges of every worksheet into one list and registers each in
    /// ExtendedFormatIndexes. Each worksheet must be an XlsWorksheet or the cast throws
    /// InvalidCastException.
    /// </summary>
    private List<CellFormat3> GetMergeRanges(IWorksheets worksheets)
    {
        List<CellFormat3> dataXSheetAll = new List<CellFormat3>();
        if (worksheets == null)
        {
            throw new ArgumentNullException("worksheets");
        }
        for (int x = 0; x < worksheets.Count; x++)
        {
            XlsWorksheet worksheet = (XlsWorksheet)worksheets[x];

            MergeCellCollection ranges = worksheet.MergeCells;

            IList<CellFormat3> dataXSheet = ranges.ToValueMerge();
            for (int i = 0; i < dataXSheet.Count; i++)
            {
                CellFormat3 data = dataXSheet[i];
                // The rectangle at position i is taken to describe the same range as item i of the
                // list from ToValueMerge.
                Rectangle rect = ranges.GetRectangle(i);
                // The rectangle's zero-based X and Y are shifted by one to form the cell index.
                long rowCol = CellReference.GetCellIndex(rect.X + 1, rect.Y + 1);
                long dataIndex = GetNameMerge(worksheet.Index, rowCol);

                // Numbers run sequentially from 5000 across all sheets, e.g. with an empty map the
                // first range gets 5000 and the second 5001; the ushort cast wraps once the number
                // passes 65535.
                int number = 5000 + ExtendedFormatIndexes.Count;
                data.SetIndex((ushort)number);

                ExtendedFormatIndexes.Add(dataIndex, number);
            }

            dataXSheetAll.AddRange(dataXSheet);
        }

        return dataXSheetAll;
    }

    /// <summary>
    /// A null or empty value throws ArgumentNullException rather than being returned unchanged.
    /// </summary>
    private string RemoveTrailingSeparator(string value)
    {
        if (value == null || value.Length == 0)
        {
            throw new ArgumentNullException("value");
        }
        if (value.EndsWith(""))
        {
            return "";
        }
        return value;
    }

    #endregion
}
