/*
 * Writes three parts of a spreadsheet's XML: the workbook colour palette, the per-sheet column
 * definitions and the data validation rules, each through the XmlWriter the caller passes in. The
 * palette is compared with the default palette, and its colours are emitted only if they differ.
 * Column entries are read from the sheet's column array, and runs of adjacent columns with
 * matching format are merged into one range element. Validation collections are walked in order,
 * and each rule's enum values are turned into schema strings by the converter methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class SheetXmlWriter4
{

    #region Write Palette
    /// <summary>
    /// Emits a colors element holding one palette element, but only if some colour differs from the
    /// default palette; otherwise nothing is written.
    /// </summary>
    private void WritePalette(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // HasCustomPalette returns true when every colour matches the default, so returning here
        // leaves out a palette identical to the default.
        if (HasCustomPalette())
            return;

        writer.WriteStartElement("colors");
        WritePaletteColors(writer);
        writer.WriteEndElement();
    }

    private void WritePaletteColors(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement("palette");
        // Every entry of workbook.Palette is written in order as an RGB color element.
        Color[] palette = workbook.Palette;
        for (int i = 0, count = palette.Length; i < count; i++)
        {
            Color clr = palette[i];

            WriteRgbColor(writer, "color", (OColor)clr);
        }


        writer.WriteEndElement();
    }

    /// <summary>
    /// Compares each colour of the inner palette with the default palette by ARGB value and returns
    /// false at the first mismatch; an empty inner palette gives true.
    /// </summary>
    private bool HasCustomPalette()
    {
        List<Color> palette = workbook.InnerPalette;
        Color[] defaultPalette = XlsWorkbook.DefaultPalette;

        bool res = true;

        for (int i = 0, count = palette.Count; i < count; i++)
        {
            if (palette[i].ToArgb() != defaultPalette[i].ToArgb())
            {
                res = false;
                break;
            }
        }

        return res;
    }
    #endregion

    #region Write Col Info
    /// <summary>
    /// Writes a cols element only if the sheet has at least one column entry, so a sheet without
    /// column entries produces no empty cols element.
    /// </summary>
    private void WriteColumnInformation(XmlWriter writer, XlsWorksheet sheet, Dictionary<int, int> xfTable)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (xfTable == null)
            throw new ArgumentNullException("xfTable");

        ColumnInfo[] cols = sheet.ColumnInformation;
        bool firstIteration = true;

        double defColumnWidth = sheet.DefaultColumnWidth;



        // The column array is walked from index 1 up to and including MaxColumnCount.
        for (int i = 1, end = workbook.MaxColumnCount; i <= end; i++)
        {
            ColumnInfo info = cols[i];

            if (info == null)
                continue;

            if (firstIteration)
                writer.WriteStartElement("cols");

            // The loop index jumps to the last column of the run just written, so the loop's
            // increment resumes right after that run and no merged column is written twice.
            i = WriteColumnInfo(writer, info, xfTable, defColumnWidth, sheet);

            firstIteration = false;
        }

        if (!firstIteration)
            writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one col element for a run of columns and returns the run's last column number; a null
    /// entry returns int.MaxValue, which would end the caller's loop.
    /// </summary>
    private int WriteColumnInfo(XmlWriter writer, ColumnInfo info,
        Dictionary<int, int> xfTable, double defColumnWidth, XlsWorksheet sheet)
    {
        if (info == null)
            return int.MaxValue;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (xfTable == null)
            throw new ArgumentNullException("xfTable");

        // The run is found from the 1-based first column; for example, if entries 3, 4 and 5 match
        // and entry 6 is null, min is 3 and max is 5.
        int maxLastColumn = GetMaxLastColumn(sheet, info.GetFirstColumn() + 1);

        writer.WriteStartElement("col");
        writer.WriteAttributeString("min", (info.GetFirstColumn() + 1).ToString());
        writer.WriteAttributeString("max", maxLastColumn.ToString());

        // GetColWidth's result is divided by 256, so a value of 2560 is written as a width of 10.
        double colWidth = (sheet.GetColWidth((int)info.GetWidth())) / 256.0;
        writer.WriteAttributeString("width", colWidth.ToString(NumberFormatInfo.InvariantInfo));

        // A style attribute appears only for a non-default XF index. The index goes through
        // xfTable, and if it has no mapping the index is kept as it is.
        if (info.GetXFIndex() != sheet.ParentWorkbook.DefaultXFIndex)
        {
            int xfIndex;
            if (!xfTable.TryGetValue(info.GetXFIndex(), out xfIndex))
                xfIndex = info.GetXFIndex();
            writer.WriteAttributeString("style", xfIndex.ToString());
        }

        WriteBoolAttribute(writer, "hidden", info.IsHidden(), false);
        WriteBoolAttribute(writer, "bestFit", info.IsBestFit(), false);
        WriteBoolAttribute(writer, "phonetic", info.IsPhonetic(), false);
        // The width counts as custom if it was set by the user or if it differs from the sheet's
        // default column width.
        bool customWidth = info.IsUserSet() || defColumnWidth != colWidth;
        WriteBoolAttribute(writer, "customWidth", customWidth, false);
        WriteBoolAttribute(writer, "collapsed", info.IsCollapsed(), false);
        WriteIntAttribute(writer, "outlineLevel", (int)info.GetOutlineLevel(), 0);
        writer.WriteEndElement();
        return maxLastColumn;
    }

    /// <summary>
    /// Starting at the given index, steps forward while the next entry exists and has the same XF
    /// index, width, collapsed, hidden and outline level as the first. Returns the last matching
    /// index, or MaxColumnCount if the run reaches the end.
    /// </summary>
    private int GetMaxLastColumn(XlsWorksheet sheet, int index)
    {
        ColumnInfo[] cols = sheet.ColumnInformation;
        ColumnInfo firstInfo = cols[index];
        ColumnInfo info;
        for (; index < workbook.MaxColumnCount; index++)
        {

            info = cols[index + 1];

            if (info == null
                || info.GetXFIndex() != firstInfo.GetXFIndex()
                || info.GetWidth() != firstInfo.GetWidth()
                || info.IsCollapsed() != firstInfo.IsCollapsed()
                || info.IsHidden() != firstInfo.IsHidden()
                || info.GetOutlineLevel() != firstInfo.GetOutlineLevel())
                break;
        }
        return index;
    }
    #endregion

    #region Write Data Validation
    /// <summary>
    /// Writes each validation collection in the table in order; a null or empty table writes
    /// nothing.
    /// </summary>
    private void WriteDataValidationTable(XmlWriter writer,
        XlsDataValidationTable dataValidation)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (dataValidation == null || dataValidation.Count == 0)
            return;

        for (int i = 0, count = dataValidation.Count; i < count; i++)
        {
            XlsDataValidationCollection coll = dataValidation[i];

            WriteDataValidation(writer, coll);
        }
    }

    /// <summary>
    /// Writes an element carrying the rule count and the prompt box settings, then one child
    /// element for each validation rule. Null or empty collections are skipped.
    /// </summary>
    private void WriteDataValidation(XmlWriter writer,
        XlsDataValidationCollection coll)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (coll == null || coll.Count == 0)
            return;

        writer.WriteStartElement("dataValidation");
        int count = coll.Count;

        WriteIntAttribute(writer, "count", count, 0);
        WriteBoolAttribute(writer, "promptBoxFixPosition", coll.IsPromptBoxVisible, false);

        // The window coordinates are written only if the prompt box position is fixed.
        if (coll.IsPromptBoxPositionFixed)
        {
            WriteIntAttribute(writer, "yWindow", coll.PromptBoxVPosition, 0);
            WriteIntAttribute(writer, "xWindow", coll.PromptBoxHPosition, 0);
        }

        for (int i = 0; i < count; i++)
        {
            WriteDataValidationItem(writer, coll[i]);
        }


        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one validation rule. Type, errorStyle and operator are left out when they hold Any,
    /// Stop and Between respectively.
    /// </summary>
    private void WriteDataValidationItem(XmlWriter writer,
        XlsValidation validation)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (validation == null)
            throw new ArgumentNullException("validation");

        writer.WriteStartElement("dataValidation");

        CellDataType dataType = validation.AllowType;

        if (dataType != CellDataType.Any)
            writer.WriteAttributeString("type", ConvertFromValidationType(dataType));

        AlertStyleType alertStyle = validation.AlertStyle;

        if (alertStyle != AlertStyleType.Stop)
            writer.WriteAttributeString("errorStyle", ConvertFromAlertStyle(alertStyle));

        ValidationComparisonOperator opType = validation.CompareOperator;

        if (opType != ValidationComparisonOperator.Between)
            writer.WriteAttributeString("operator", ConvertFromOperatorType(opType));

        WriteBoolAttribute(writer, "allowBlank", validation.IgnoreBlank, false);

        WriteBoolAttribute(writer, "showDropDown", validation.IsSuppressDropDownArrow, false);
        WriteBoolAttribute(writer, "showInputMessage", validation.ShowInput, false);
        WriteBoolAttribute(writer, "showErrorMessage", validation.ShowError, false);
        WriteStringAttribute(writer, "errorTitle", validation.ErrorTitle, string.Empty);
        WriteStringAttribute(writer, "error", validation.ErrorMessage, string.Empty);
        WriteStringAttribute(writer, "promptTitle", validation.InputTitle, string.Empty);
        WriteStringAttribute(writer, "prompt", validation.InputMessage, string.Empty);

        // The rule's ranges are joined with commas to form the sqref value; with no ranges the
        // result is an empty string.
        string ranges = string.Join(",", validation.DVRanges);

        WriteStringAttribute(writer, "sqref", ranges, null);

        // Passing true asks for the first formula and false for the second; null or empty results
        // add no child element.
        string formula1 = validation.GetFirstSecondFormula(formulaUtil, true);
        string formula2 = validation.GetFirstSecondFormula(formulaUtil, false);

        if (formula1 != null && formula1 != string.Empty)
        {

            // Null characters in the formula text become commas, so a list value stored as "a\0b"
            // is written as "a,b".
            formula1 = formula1.Replace((char)0, ',');

            writer.WriteElementString("formula1", formula1);
        }

        if (formula2 != null && formula2 != string.Empty)
        {
            formula2 = formula2.Replace((char)0, ',');
            writer.WriteElementString("formula2", formula2);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps a validation data type to its schema name. Any, TextLength and Formula all map to
    /// custom, and any other value throws.
    /// </summary>
    private string ConvertFromValidationType(CellDataType dataType)
    {
        switch (dataType)
        {
            case CellDataType.Any:
                return "custom";
            case CellDataType.Integer:
                return "whole";
            case CellDataType.Decimal:
                return "decimal";
            case CellDataType.User:
                return "list";
            case CellDataType.Date:
                return "date";
            case CellDataType.Time:
                return "time";
            case CellDataType.TextLength:
                return "custom";
            case CellDataType.Formula:
                return "custom";
            default:
                throw new ArgumentOutOfRangeException("dataType");
        }
    }

    /// <summary>
    /// Maps an alert style to its schema name, with Info written as information; unlisted values
    /// throw ArgumentOutOfRangeException.
    /// </summary>
    private string ConvertFromAlertStyle(AlertStyleType style)
    {
        switch (style)
        {
            case AlertStyleType.Stop:
                return "stop";
            case AlertStyleType.Warning:
                return "warning";
            case AlertStyleType.Info:
                return "information";
            default:
                throw new ArgumentOutOfRangeException("errorStyle");
        }
    }
    #endregion
}
