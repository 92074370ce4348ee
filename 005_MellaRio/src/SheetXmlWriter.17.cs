/*
 * Writes parts of a spreadsheet's XML through an XmlWriter: table style entries that point at
 * differential formats, the list of differential formats built from conditional format border
 * sets, a custom color palette, merged runs of column settings, and data validation lists. The
 * shared aido field supplies the application object, the palette and the column limit that these
 * writers read. Most methods reject a null writer with ArgumentNullException, while missing or
 * empty data collections usually produce no output at all.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ConditionalFormatting.Parameters;
using MellaRio.Core.Spreadsheet.Charts.TrendLines;
using MellaRio.Core.Spreadsheet.DataValidation;
using MellaRio.Core.Spreadsheet.Charts.PlotArea;
using MellaRio.Core.Spreadsheet.Collections.MultipleSheets;
using MellaRio.Core.Spreadsheet.Collections.ParametersCollection;
using MellaRio.Core.Spreadsheet.Escher.Records;
using MellaRio.Core.Spreadsheet.Escher;
using MellaRio.Core.Spreadsheet.Charts.Parser;
using MellaRio.Core.Spreadsheet.FormatParser;
using MellaRio.Core.Spreadsheet.Charts.Parser.AreaFormats;
using MellaRio.Core.Spreadsheet.Charts.Parser.LineFormats;
using MellaRio.Core.Spreadsheet.SummingCalculationInfo;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.DataValidation.HtmlComment;
using MellaRio.Core.Spreadsheet.Collections.FormattingCollections;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.XmlSerialization;

using MellaRio.Core.Exceptions;
using MellaRio.Core.Spreadsheet.Authority;
using MellaRio.Core.Spreadsheet.CFDataProvider;
using MellaRio.Charts.Formatting;


internal partial class SheetXmlWriter
{
    private void SaveDifferentialStyles(XmlWriter writer, string tagName, CustomTableStyle tableStyle)
    {
        if (writer == null)
            throw new ArgumentNullException("xmlWriter");

        if (tagName == null)
            throw new ArgumentNullException("tagName");

        if (tableStyle == null)
            throw new ArgumentNullException("tableStyle");

        // The count attribute is taken from the same Styles collection the loop walks, so it
        // always equals the number of tableStyleElement children written.
        writer.WriteStartElement("");
        writer.WriteAttributeString("", tagName);
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("count", tableStyle.Styles.Count.ToString());

        foreach (KeyValuePair<PivotTableElement, PivotStyle> element in tableStyle.Styles)
        {
            writer.WriteStartElement("tableStyleElement");
            // The type attribute is the enum member name of the PivotTableElement key, and dxfId
            // refers to a differential format entry by its index.
            writer.WriteAttributeString("type", element.Key.ToString());
            writer.WriteAttributeString("dxfId", element.Value.DxfId.ToString());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    private void SaveConditionalFormats(XmlWriter writer, List<BorderSet> xlsConditionalFormats)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (xlsConditionalFormats == null)
            throw new ArgumentNullException("xlsConditionalFormats");

        writer.WriteStartElement("dxfs", "");
        writer.WriteAttributeString("count", xlsConditionalFormats.Count.ToString());

        // The dxfId counter starts at zero and rises once per border set, so the i-th list entry
        // is written as differential format i; the count attribute is the list length.
        int dxfId = 0;
        for (int i = 0; i < xlsConditionalFormats.Count; i++)
        {
            // A new conditional format is created for each border set, added to that set and
            // disposed once it is written, so nothing from one entry carries over to the next.
            XlsConditionalFormat format = new XlsConditionalFormat(aido.AppImplementation, aido);
            xlsConditionalFormats[i].Add(format);
            SaveDXFConditionalFormat(writer, format, xlsConditionalFormats[i], dxfId);
            format.Dispose();
            dxfId++;
        }
        writer.WriteEndElement();
    }

    private void WriteColorPalette(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // When the workbook palette still matches the default one, no colors element is written at
        // all.
        if (IsDefaultPalette())
            return;

        writer.WriteStartElement("colors");
        WritePaletteColors(writer);
        writer.WriteEndElement();
    }

    private void WritePaletteColors(XmlWriter writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.WriteStartElement("");

        Color[] colors = aido.Palette;
        for (int i = 0; i < colors.Length; i++)
        {
            Color color = colors[i];
            // Each palette entry is converted to OColor and written as an rgbColor element, in
            // palette order.
            WriteRgbColor(writer, "rgbColor", (OColor)color);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Compares the workbook's inner palette with the default palette entry by entry using ARGB
    /// values and stops at the first mismatch; an empty inner palette counts as default.
    /// </summary>
    private bool IsDefaultPalette()
    {
        List<Color> innerPaletter = aido.InnerPalette;
        Color[] colors = XlsWorkbook.DefaultPalette;

        bool areIndexedColors = true;

        int i = 0;
        int count = innerPaletter.Count;
        while (i < count)
        {
            if (innerPaletter[i].ToArgb() != colors[i].ToArgb())
            {
                areIndexedColors = false;
                break;
            }
            i++;
        }

        return areIndexedColors;
    }

    private void SaveColumnProperties(XmlWriter writer, XlsWorksheet worksheet, Dictionary<int, int> dxfIds)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (worksheet == null)
            throw new ArgumentNullException("worksheet");

        if (dxfIds == null)
            throw new ArgumentNullException("dxfIds");

        ColumnInfo[] columnInfo = worksheet.ColumnInformation;
        // The wrapping element is opened only when the first non-null column entry is found, so a
        // sheet with no column information writes nothing.
        bool fSkip = true;
        double dDefaultColumWidth = worksheet.DefaultColumnWidth;
        for (int columnIndex = 1, rightColumn = aido.MaxColumnCount; columnIndex <= rightColumn; )
        {
            ColumnInfo currentColumn = columnInfo[columnIndex];
            if (currentColumn != null)
            {
                if (fSkip)
                    writer.WriteStartElement("");

                // The overload writes one element for a run of matching columns and returns the
                // last column of that run; scanning then resumes right after it, so each column is
                // covered at most once.
                int lastColumn = SaveColumnProperties(writer, currentColumn, dxfIds, dDefaultColumWidth, worksheet);

                fSkip = false;

                columnIndex = lastColumn + 1;
            }
            else
                columnIndex++;
        }

        if (!fSkip)
            writer.WriteEndElement();
    }

    private int SaveColumnProperties(XmlWriter writer, ColumnInfo currentColumn, Dictionary<int, int> dxfIds, double dDefaultColumWidth, XlsWorksheet worksheet)
    {
        // A null column yields int.MaxValue, which would end the caller's loop.
        if (currentColumn == null)
            return int.MaxValue;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (dxfIds == null)
            throw new ArgumentNullException("dxfIds");

        // The run starts at the column's LastColumn plus one, and GetLastColumn extends it across
        // following columns with the same settings.
        int lastColumn = GetLastColumn(worksheet, currentColumn.LastColumn + 1);
        writer.WriteStartElement("cols");
        writer.WriteAttributeString("min", (currentColumn.LastColumn + 1).ToString());
        writer.WriteAttributeString("max", lastColumn.ToString());

        // Column widths are stored in 1/256ths of a character, so for example 2560 becomes a width
        // of 10.
        double dWidth = worksheet.GetColumnWidth(currentColumn.ColumnWidth) / 256.0;
        // The invariant culture keeps a period as the decimal separator whatever the machine's
        // locale is.
        writer.WriteAttributeString("width", dWidth.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));


        // A style attribute is written only for columns whose format differs from the workbook
        // default; the index is remapped through dxfIds when it has an entry, otherwise the raw
        // format index is used.
        if (currentColumn.XFormat != worksheet.ParentWorkbook.DefaultXFIndex)
        {
            int xfIndex;
            if (!dxfIds.TryGetValue(currentColumn.XFormat, out xfIndex))
                xfIndex = currentColumn.XFormat;
            writer.WriteAttributeString("style", xfIndex.ToString());
        }

        WriteAttribute(writer, "hidden", currentColumn.IsColumnHidden, false);
        WriteAttribute(writer, "", currentColumn.IsBestFit, false);
        WriteAttribute(writer, "", currentColumn.IsPhonetic, false);
        // customWidth is set when the column is flagged as custom or when its width differs from
        // the sheet's default width.
        WriteAttribute(writer, "customWidth", currentColumn.IsCustomWidth || dWidth != dDefaultColumWidth, false);
        WriteAttribute(writer, "collapsed", currentColumn.IsCollapsed, false);
        WriteIntAttribute(writer, "outlineLevel", currentColumn.OutlineLevel, 0);

        writer.WriteEndElement();
        return lastColumn;
    }

    /// <summary>
    /// Extends a run of columns from firstColumn while the next entry exists and matches in format,
    /// width, hidden state, outline level and collapsed state. For example, if columns 3 to 5 match
    /// and column 6 has another width, it returns 5. Best fit, phonetic and custom width flags are
    /// not compared.
    /// </summary>
    private int GetLastColumn(XlsWorksheet worksheet, int firstColumn)
    {
        ColumnInfo[] columnInfo = worksheet.ColumnInformation;

        ColumnInfo firstFromPair = columnInfo[firstColumn];
        ColumnInfo secondFromPair;

        int lastColumn = firstColumn;
        // The scan never passes the workbook's maximum column count.
        while (lastColumn < aido.MaxColumnCount)
        {
            secondFromPair = columnInfo[lastColumn + 1];

            if (secondFromPair == null)
                break;

            if (firstFromPair.XFormat != secondFromPair.XFormat)
                break;

            if (firstFromPair.ColumnWidth != secondFromPair.ColumnWidth)
                break;

            if (firstFromPair.IsColumnHidden != secondFromPair.IsColumnHidden)
                break;

            if (firstFromPair.OutlineLevel != secondFromPair.OutlineLevel)
                break;

            if (firstFromPair.IsCollapsed != secondFromPair.IsCollapsed)
                break;

            lastColumn++;
        }
        return lastColumn;
    }

    private void SaveDataValidationTable(XmlWriter writer, XlsDataValidationTable dataValidationTable)
    {
        if (writer == null)
            throw new ArgumentNullException("xmlWriter");

        // A null or empty table writes nothing; otherwise each collection is written in table
        // order.
        if (dataValidationTable == null)
            return;

        if (dataValidationTable.Count == 0)
            return;

        int i = 0;
        int count = dataValidationTable.Count;
        while (i < count)
        {
            XlsDataValidationCollection collection = dataValidationTable[i];
            SaveDataValidationCollection(writer, collection);
            i++;
        }
    }

    private void SaveDataValidationCollection(XmlWriter writer, XlsDataValidationCollection collection)
    {
        if (writer == null)
            throw new ArgumentNullException("xmlWriter");

        // A null or empty collection produces no dataValidations element.
        if (collection == null)
            return;

        if (collection.Count == 0)
            return;

        writer.WriteStartElement("dataValidations");

        int count = collection.Count;
        WriteIntAttribute(writer, "count", count, 0);

        // The disablePrompts attribute takes the collection's IsPromptBoxVisible value.
        WriteAttribute(writer, "disablePrompts", collection.IsPromptBoxVisible, false);

        // The prompt box window offsets are written only when the box position is fixed.
        if (collection.IsPromptBoxPositionFixed)
        {
            WriteIntAttribute(writer, "yWindow", collection.PromptBoxVPosition, 0);
            WriteIntAttribute(writer, "xWindow", collection.PromptBoxHPosition, 0);
        }

        int i = 0;
        while (i < count)
        {
            // Each validation is written in collection order as a child of the dataValidations
            // element.
            SaveDataValidationElement(writer, collection[i]);
            i++;
        }

        writer.WriteEndElement();
    }
}
