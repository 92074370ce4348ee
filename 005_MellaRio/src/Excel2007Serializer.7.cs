using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;

internal partial class Excel2007Serializer
{
    /// <summary>
    /// Writes a text run with an optional font to the XML stream.
    /// </summary>
    /// <param name="wr">The writer where the run will be written.</param>
    /// <param name="col">Indexed font collection in which a font can
    /// be found by its index.</param>
    /// <param name="name">Text of the run.</param>
    /// <param name="fontId">Index of a font, -1 if the run has no font.</param>
    private void WriteFontEntry(XmlWriter wr, XlsFontsCollection col, string name, int fontId)
    {
        #region Statement
        if (wr == null) throw new ArgumentNullException("wr");
        if (col == null) throw new ArgumentNullException("");
        if (name == null) throw new ArgumentNullException("name");
        #endregion

        name = name.Replace("", "");
        wr.WriteStartElement("");

        if (fontId != -1)
        {
            IFont font = col[fontId];
            WriteFont(wr, font, "");
        }

        wr.WriteStartElement("");
        int length = name.Length;
        if (length > 0)
        {
            char last = name[length - 1];
            if (name[0] == ' ' || last == ' '
                || name.StartsWith("") || name.EndsWith("")
                || name.EndsWith("") || name.StartsWith(""))
                wr.WriteAttributeString("", "", null, "");
        }
        wr.WriteValue(name);
        wr.WriteEndElement();
        wr.WriteEndElement();
    }
    /// <summary>
    /// Writes the custom table styles of the workbook.
    /// </summary>
    /// <param name="wr">XML stream writer.</param>
    private void WriteTableStyles(XmlWriter wr)
    {
        if (wr == null) throw new ArgumentNullException("");

        wr.WriteStartElement("");
        wr.WriteAttributeString("", workbook.CustomTableStyles.Count.ToString());
        wr.WriteAttributeString("", workbook.DefaultTableStyleName);
        wr.WriteAttributeString("", workbook.DefaultPivotStyleName);

        foreach (KeyValuePair<string, CustomTableStyle> pair in workbook.CustomTableStyles)
        {
            WriteTableStyle(wr, pair.Key, pair.Value);
        }

        wr.WriteEndElement();
    }
    /// <summary>
    /// Writes a single table style with its elements.
    /// </summary>
    /// <param name="wr">XML stream writer.</param>
    /// <param name="name">Name of the style.</param>
    /// <param name="style">The style that should be written.</param>
    private void WriteTableStyle(XmlWriter wr, string name, CustomTableStyle style)
    {
        if (wr == null) throw new ArgumentNullException("");
        if (name == null) throw new ArgumentNullException("");
        if (style == null) throw new ArgumentNullException("");

        wr.WriteStartElement("");
        wr.WriteAttributeString("", name);
        wr.WriteAttributeString("", "");
        wr.WriteAttributeString("", style.Styles.Count.ToString());

        foreach (KeyValuePair<PivotTableElement, PivotStyle> pair in style.Styles)
        {
            wr.WriteStartElement("");
            wr.WriteAttributeString("", pair.Key.ToString());
            wr.WriteAttributeString("", pair.Value.DxfId.ToString());
            wr.WriteEndElement();
        }

        wr.WriteEndElement();
    }
    /// <summary>
    /// Writes the differential formats of conditional format entries.
    /// </summary>
    /// <param name="wr">XML stream writer.</param>
    /// <param name="entries">Entries that should be written.</param>
    private void WriteConditionalFormats(XmlWriter wr, List<ConditionalFormatEntry> entries)
    {
        if (wr == null) throw new ArgumentNullException("");
        if (entries == null) throw new ArgumentNullException("");

        wr.WriteStartElement("");
        wr.WriteAttributeString("", entries.Count.ToString());

        for (int i = 0; i < entries.Count; i++)
        {
            XlsConditionalFormat format = new XlsConditionalFormat((AppContext)workbook.AppImplementation, workbook);
            entries[i].CopyTo(format);
            WriteFormatRule(wr, format, entries[i]);
            format.Dispose();
        }

        wr.WriteEndElement();
    }
    /// <summary>
    /// Writes the custom color palette if it differs from the default one.
    /// </summary>
    /// <param name="wr">XML stream writer.</param>
    private void WriteCustomPalette(XmlWriter wr)
    {
        if (wr == null) throw new ArgumentNullException("");
        if (IsDefaultPalette()) return;
        wr.WriteStartElement("");
        WritePaletteColors(wr);
        wr.WriteEndElement();
    }
    /// <summary>
    /// Dumps custom indexed color palette.
    /// </summary>
    /// <param name="wr">XML stream writer.</param>
    private void WritePaletteColors(XmlWriter wr)
    {
        Color[] palette = workbook.Palette;
        int i = 0;
        int count = palette.Length;

        #region Statement
        if (wr == null) throw new ArgumentNullException("wr");
        #endregion

        wr.WriteStartElement("");
        while (i < count)
        {
            Color color = palette[i];
            WriteIndexedColor(wr, "", color);

            ++i;
        }
        wr.WriteEndElement();
    }
    /// <summary>
    /// Checks whether the color palette equals the default one.
    /// </summary>
    /// <returns>True if yes, false otherwise.</returns>
    private bool IsDefaultPalette()
    {
        List<Color> inner = workbook.InnerPalette;
        Color[] clList = XlsWorkbook.DefaultPalette;
        int i = 0;
        int count = inner.Count;

        while (i < count)
        {
            if (inner[i].ToArgb() != clList[i].ToArgb())
                return false;

            ++i;
        }

        return true;
    }
    /// <summary>
    /// Writes a column block.
    /// </summary>
    /// <param name="wr">A writer which should dump the element data.</param>
    /// <param name="sheet">A worksheet whose columns are written.</param>
    /// <param name="styles">A dictionary of shared styles.</param>
    private void WriteColumns(XmlWriter wr, XlsWorksheet sheet, Dictionary<int, int> styles)
    {
        #region Statement
        if (wr == null)
            throw new ArgumentNullException("wr");
        if (sheet == null)
            throw new ArgumentNullException("");
        if (styles == null)
            throw new ArgumentNullException("");
        #endregion

        BiffRecord125[] columnInformation = sheet.ColumnInformation;
        bool isColumn = true;
        double defaultWidth = sheet.DefaultColumnWidth;

        int i = 1, count = workbook.MaxColumnCount;
        while (i <= count)
        {
            BiffRecord125 columnData = columnInformation[i];
            if (columnData != null)
            {
                if (isColumn)
                    wr.WriteStartElement("");

                i = WriteColumn(wr, columnData, styles, defaultWidth, sheet);
                isColumn = false;
            }

            ++i;
        }

        if (!isColumn)
            wr.WriteEndElement();
    }
    /// <summary>
    /// Writes the whole column element. 
    /// </summary>
    /// <param name="wr">A writer which should dump the element data.</param>
    /// <param name="col">A column information structure.</param>
    /// <param name="hash">A shared for columns dictionary.</param>
    /// <param name="defaultWidth">A default worksheet column width.</param>
    /// <param name="sheet">A worksheet which contains column settings.</param>
    /// <returns>Index of the last column that shares the settings.</returns>
    private int WriteColumn(XmlWriter wr, BiffRecord125 col, Dictionary<int, int> hash, double defaultWidth, XlsWorksheet sheet)
    {
        #region Statement
        if (col == null)
            return int.MaxValue;
        if (wr == null)
            throw new ArgumentNullException("wr");
        if (hash == null)
            throw new ArgumentNullException("hash");
        #endregion

        int retIndex = FindColumnRunEnd(sheet, col.GetFirstColumn() + 1);
        int styleID;

        wr.WriteStartElement("");
        wr.WriteAttributeString("", (col.GetFirstColumn() + 1).ToString());
        wr.WriteAttributeString("", retIndex.ToString());

        double width = sheet.EvaluateColumnWidth(col.GetWidth()) / 256.0;
        wr.WriteAttributeString("", width.ToString(NumberFormatInfo.InvariantInfo));

        if (col.GetExtendedFormatIndex() != sheet.ParentWorkbook.DefaultXFIndex)
        {
            int xfIndex = col.GetExtendedFormatIndex();
            if (!hash.TryGetValue(xfIndex, out styleID))
                styleID = xfIndex;
            wr.WriteAttributeString("", styleID.ToString());
        }

        WriteBoolAttribute(wr, "", col.IsHidden(), false);
        WriteBoolAttribute(wr, "", col.IsBestFit(), false);
        WriteBoolAttribute(wr, "", col.IsPhonetic(), false);
        WriteBoolAttribute(wr, "", col.IsUserSet() || width != defaultWidth, false);
        WriteBoolAttribute(wr, "", col.IsCollapsed(), false);
        WriteIntAttribute(wr, "", col.GetOutlineLevel(), 0);

        wr.WriteEndElement();

        return retIndex;
    }
    /// <summary>
    /// Gets the last index of a run of columns with equal settings.
    /// </summary>
    /// <param name="sheet">A worksheet
    /// where a value should be searched for.</param>
    /// <param name="index">The index of the first column of the run.</param>
    /// <returns>Last index of the run.</returns>
    private int FindColumnRunEnd(XlsWorksheet sheet, int index)
    {
        BiffRecord125[] columns = sheet.ColumnInformation;
        BiffRecord125 currCol = columns[index];
        while (index < workbook.MaxColumnCount)
        {
            int compIndex = index + 1;
            BiffRecord125 compCol = columns[compIndex];

            if (compCol != null
                && currCol.GetOutlineLevel() == compCol.GetOutlineLevel()
                && currCol.IsHidden() == compCol.IsHidden()
                && currCol.GetExtendedFormatIndex() == compCol.GetExtendedFormatIndex()
                && currCol.IsCollapsed() == compCol.IsCollapsed() && currCol.GetWidth() == compCol.GetWidth())
            {
                ++index;
            }
            else
                break;
        }
        return index;
    }
    /// <summary>
    /// Writes all data validation collections of a table.
    /// </summary>
    /// <param name="wr">An XML writer
    /// where the validations should be stored.</param>
    /// <param name="table">A table which contains the validations.</param>
    private void WriteDataValidations(XmlWriter wr, XlsDataValidationTable table)
    {
        #region Statement
        if (wr == null) throw new ArgumentNullException("wr");
        #endregion

        if (table == null) return;
        if (table.Count == 0) return;

        int i = 0;
        int count = table.Count;

        while (i < count)
        {
            XlsDataValidationCollection collection = table[i];
            WriteDataValidations(wr, collection);
            ++i;
        }
    }
}
