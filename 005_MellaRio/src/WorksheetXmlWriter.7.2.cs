/*
 * Writes a workbook's style sheet as XML and supplies the string helpers it relies on: colors,
 * conditional formats, borders, alignment, filter conditions and cell values.
 * __n5feceb66ffc86f38d952786c writes the XML declaration and hands off to WriteWorkbook.
 * WriteWorkbook opens the styleSheet element, collects merge records from the worksheets, and
 * passes them to WriteCellFormat. It then writes book views, names and worksheets, in that order.
 * XfIndexByCell is shared state that is cleared at both ends of a run, and two reusable
 * StringBuilders are handed out through GetFirstBuffer and GetSecondBuffer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter : BaseXmlWriter {

    /// <summary>
    /// Validates both arguments, then emits everything inside one styleSheet element, so each step
    /// below must leave the writer at the same nesting depth it found.
    /// </summary>
    private void WriteWorkbook(System.Xml.XmlWriter writer, IWorkbook book) {
        List<BorderWriter> formats;
        if ((writer == null)) {
            throw new ArgumentNullException("writer");
        }
        if ((book == null)) {
            throw new ArgumentNullException("workbook");
        }
        // The cast requires the concrete XlsWorkbook; any other IWorkbook implementation throws
        // InvalidCastException here.
        XlsWorkbook workbook = ((XlsWorkbook)(book));
        // Clearing before and after the run keeps index entries from one workbook from leaking
        // into the next call that shares this writer.
        this.XfIndexByCell.Clear();
        writer.WriteStartElement("styleSheet", null);
        writer.WriteAttributeString("xmlns", null, null, "");
        writer.WriteAttributeString("xmlns", "mc", null, "");
        writer.WriteAttributeString("xmlns", "x14ac", null, "");
        writer.WriteAttributeString("xmlns", "x16r2", null, "");
        // The Ignorable attribute refers to the mc, x14ac and x16r2 prefixes, so those xmlns
        // declarations must come first on the element.
        writer.WriteAttributeString("mc", "Ignorable", null, "x14ac x16r2");
        // Formats are gathered before the style check, so worksheets are scanned even when no cell
        // formats end up written.
        formats = this.CollectMergeRecords(book.Worksheets);
        // With zero styles, the cell format section is skipped entirely.
        if ((book.Styles.Count > 0)) {
            this.WriteCellFormat(writer, workbook.InnerExtFormats, formats);
        }
        this.WriteBookView(writer, ((XlsWorkbook)(book)));
        this.WriteNames(writer, book.Names, false);
        this.WriteWorksheets(writer, book.Worksheets);
        this.XfIndexByCell.Clear();
        writer.WriteEndElement();
    }
    
    public void __n5feceb66ffc86f38d952786c(System.Xml.XmlWriter writer, IWorkbook workbook) {
        if ((writer == null)) {
            throw new ArgumentNullException("writer");
        }
        if ((workbook == null)) {
            throw new ArgumentNullException("workbook");
        }
        // WriteRaw bypasses the writer's own declaration handling, so this must run before any
        // element is started to land at the top of the output.
        writer.WriteRaw("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
        writer.WriteRaw("");
        this.WriteWorkbook(writer, workbook);
    }
    
    private System.Text.StringBuilder GetFirstBuffer() {
        return this.ResetBuffer(ref this.aydr);
    }
    
    private System.Text.StringBuilder GetSecondBuffer() {
        return this.ResetBuffer(ref this.ayds);
    }
    
    /// <summary>
    /// Creates the builder on first use and otherwise truncates it to zero length, keeping its
    /// capacity. The ref parameter lets the backing field be assigned on that first call. Each
    /// caller therefore gets the same instance back every time, and earlier contents are lost on
    /// the next request.
    /// </summary>
    private System.Text.StringBuilder ResetBuffer(ref System.Text.StringBuilder buffer) {
        if ((buffer == null)) {
            buffer = new System.Text.StringBuilder();
        }
        else {
            buffer.Length = 0;
        }
        return buffer;
    }
    
    /// <summary>
    /// ToArgb packs the color as 0xAARRGGBB, and the mask 16777215 (0xFFFFFF) drops alpha. X6 then
    /// pads to six uppercase hex digits. For example, Blue gives 0xFF0000FF, masked to 0x0000FF,
    /// which becomes "#0000FF".
    /// </summary>
    private string FormatColor(System.Drawing.Color color) {
        string result = "#";
        int rgb = (color.ToArgb() & 16777215);
        result = (result + rgb.ToString("X6"));
        return result;
    }
    
    /// <summary>
    /// The prefix goes at the end of formatBuilder while the suffix goes at the front of
    /// ruleBuilder, so successive calls nest. Calls with ("a","A") then ("b","B") leave "ab" and
    /// "BA".
    /// </summary>
    private void AppendWrapped(string prefix, string suffix, System.Text.StringBuilder formatBuilder, System.Text.StringBuilder ruleBuilder) {
        if ((formatBuilder == null)) {
            throw new ArgumentNullException("formatBuilder");
        }
        if ((ruleBuilder == null)) {
            throw new ArgumentNullException("ruleBuilder");
        }
        formatBuilder.Append(prefix);
        ruleBuilder.Insert(0, suffix);
    }
    
    /// <summary>
    /// Appends a bracketed pair to formatBuilder; for example, ("color","red") yields
    /// "[color=red]".
    /// </summary>
    private void AppendQuoted(string name, string value, System.Text.StringBuilder formatBuilder, System.Text.StringBuilder ruleBuilder) {
        if ((formatBuilder == null)) {
            throw new ArgumentNullException("formatBuilder");
        }
        if ((ruleBuilder == null)) {
            throw new ArgumentNullException("ruleBuilder");
        }
        formatBuilder.Append("[");
        formatBuilder.Append(name);
        formatBuilder.Append("=");
        formatBuilder.Append(value);
        formatBuilder.Append("]");
    }
    
    /// <summary>
    /// Concatenates font, then pattern, then border parts. Each part is written only when its
    /// IsXxxPresent flag is set, so a format with no flags set returns an empty string.
    /// </summary>
    private string FormatConditionalFormat(MellaRio.Core.IConditionalFormat format) {
        if ((format == null)) {
            throw new ArgumentNullException("format");
        }
        string result = "";
        if (format.IsFontFormatPresent) {
            if (format.IsFontColorPresent) {
                string fontColor = this.FormatColor(format.FontColor);
                result = (result + "color" + fontColor + "");
            }
            string weight;
            if (format.IsBold) {
                weight = "bold";
            }
            else {
                weight = "";
            }
            // The "b" part is written whether or not the font is bold; only the text after it
            // changes.
            result = (result + "b" + weight + "");
            if (format.IsItalic) {
                result = (result + "i");
            }
            // Uses the enum member's name as produced by ToString.
            string underline = ((object)(format.Underline)).ToString();
            result = (result + "u" + underline + "");
            if (format.IsStrikeThrough) {
                result = (result + "strike");
            }
        }
        if (format.IsPatternFormatPresent) {
            if (format.IsBackgroundColorPresent) {
                string backColor = this.FormatColor(format.BackColor);
                result = (result + "bgColor" + backColor + "");
            }
            // The fill pattern's integer value indexes fillPatternNames, so that array needs an
            // entry for every value that can occur, or an IndexOutOfRangeException follows.
            int pattern = ((int)(format.FillPattern));
            string fill = (this.fillPatternNames[pattern] + "" + this.FormatColor(format.Color));
            result = (result + "bgColor" + fill + "");
        }
        // Sides are appended in the fixed order top, left, bottom, right, each only if modified.
        if (format.IsBorderFormatPresent) {
            if (format.IsTopBorderModified) {
                result = (result + this.FormatBorder("top", format.TopBorderColor, format.TopBorderStyle));
            }
            if (format.IsLeftBorderModified) {
                result = (result + this.FormatBorder("left", format.LeftBorderColor, format.LeftBorderStyle));
            }
            if (format.IsBottomBorderModified) {
                result = (result + this.FormatBorder("bottom", format.BottomBorderColor, format.BottomBorderStyle));
            }
            if (format.IsRightBorderModified) {
                result = (result + this.FormatBorder("right", format.RightBorderColor, format.RightBorderStyle));
            }
        }
        return result;
    }
    
    /// <summary>
    /// Joins the side name, the aydi entry at the style's integer value, and the color in "#RRGGBB"
    /// form.
    /// </summary>
    private string FormatBorder(string name, System.Drawing.Color color, LineStyleType style) {
        string result = "";
        result = (result + name + "");
        result = (result + "" + this.aydi[((int)(style))]);
        result = (result + "" + this.FormatColor(color) + "");
        return result;
    }
    
    /// <summary>
    /// General is mapped to "left"; every other value uses its enum member name.
    /// </summary>
    private string FormatHorizontalAlign(MellaRio.HorizontalAlignType alignment) {
        if (alignment == MellaRio.HorizontalAlignType.General) {
            return "left";
        }
        string result = ((object)(alignment)).ToString();
        return result;
    }
    
    private string FormatVerticalAlign(MellaRio.VerticalAlignType alignment) {
        string result = ((object)(alignment)).ToString();
        return result;
    }
    
    private string FormatFont(MellaRio.Core.IFont font) {
        if ((font == null)) {
            throw new ArgumentNullException("font");
        }
        string result = "";
        if (font.IsSuperscript) {
            result = "";
        }
        else {
            if (font.IsSubscript) {
                result = "";
            }
            else {
                result = "";
            }
        }
        return result;
    }
    
    /// <summary>
    /// Returns one string per filter data type. The byte and double values format with the current
    /// culture, unlike GetCellValue, which uses XmlConvert. Any other data type throws
    /// ArgumentException.
    /// </summary>
    private string FormatFilterCondition(MellaRio.Core.IAutoFilterCondition condition) {
        if ((condition == null)) {
            throw new ArgumentNullException("condition");
        }
        switch (condition.DataType) {
            case MellaRio.FilterDataType.Boolean:
                if (condition.Boolean) {
                    return "true";
                }
                else {
                    return "false";
                }
            case MellaRio.FilterDataType.ErrorCode:
                byte errorCode = condition.ErrorCode;
                return errorCode.ToString();
            case MellaRio.FilterDataType.FloatingPoint:
                double number = condition.Double;
                return number.ToString();
            case MellaRio.FilterDataType.String:
                return condition.String;
            default:
                throw new ArgumentException("Unsupported filter condition");
        }
    }
    
    /// <summary>
    /// Probes the cell in a fixed order: text, number, date, error, then boolean. The first probe
    /// that yields a value sets cellType and returns. double.MinValue and DateTime.MinValue act as
    /// the "no value" markers for the number and date probes. If every probe misses,
    /// ApplicationException is thrown.
    /// </summary>
    private string GetCellValue(XlsCellRecordCollection cellRecords, long cellIndex, out MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType cellType) {
        if ((cellRecords == null)) {
            throw new ArgumentNullException("cellRecords");
        }
        string text = cellRecords.GetText(cellIndex);
        if ((text != null)) {
            cellType = MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType.String;
            return text;
        }
        double number = cellRecords.GetNumberWithoutFormula(cellIndex);
        if ((number != double.MinValue)) {
            cellType = MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType.Number;
            // XmlConvert gives a culture-invariant form, so 1.5 is written as "1.5" in every
            // locale.
            return System.Xml.XmlConvert.ToString(number);
        }
        DateTime date = cellRecords.GetDateTime(cellIndex);
        if ((date != DateTime.MinValue)) {
            cellType = MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType.DateTime;
            // Milliseconds are written as three digits, followed by a literal Z.
            return System.Xml.XmlConvert.ToString(date, "yyyy-MM-ddTHH:mm:ss.fffZ");
        }
        string error = cellRecords.GetError(cellIndex);
        if ((error != null)) {
            cellType = MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType.Error;
            return error;
        }
        bool boolValue;
        if ((false == cellRecords.GetBool(cellIndex, out boolValue))) {
            throw new ApplicationException("Failed to get cell record type");
        }
        cellType = MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType.Boolean;
        if (boolValue) {
            return "";
        }
        return "";
    }
    
    /// <summary>
    /// Writes an empty element by passing a null value.
    /// </summary>
    private void WriteElement(System.Xml.XmlWriter writer, string prefix, string localName) {
        this.WriteNamedElement(writer, prefix, localName, null);
    }
    
    /// <summary>
    /// Both names must be non-empty, or ArgumentNullException is thrown. A null value produces an
    /// empty element; otherwise WriteString escapes the text.
    /// </summary>
    private void WriteNamedElement(System.Xml.XmlWriter writer, string prefix, string localName, string value) {
        if ((writer == null)) {
            throw new ArgumentNullException("writer");
        }
        if (((localName == null) 
                    || (localName.Length == 0))) {
            throw new ArgumentNullException("ns");
        }
        if (((prefix == null) 
                    || (prefix.Length == 0))) {
            throw new ArgumentNullException("name");
        }
        writer.WriteStartElement(prefix, localName, null);
        if ((value != null)) {
            writer.WriteString(value);
        }
        writer.WriteEndElement();
    }
}
