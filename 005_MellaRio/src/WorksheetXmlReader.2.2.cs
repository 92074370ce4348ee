/*
 * Reads chartsheet XML into an XlsChart, and worksheet formatting attributes into an XlsWorksheet.
 * ReadPageSetup walks the children of the chartsheet root and dispatches each known element,
 * through the s_chartSheetElements table, to a section reader. The drawing reference goes to
 * ReadChartFrame, which opens the referenced drawing part and reads the chart size from it.
 * ParseChartPart then follows a second relationship to the chart part and hands it to ChartParser.
 * Relationship ids are removed from their collections once the parts they point to have been
 * opened. The attribute readers restore the reader to its element with MoveToElement, so callers
 * can continue from there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Charts;

internal partial class WorksheetXmlReader
{
    #region Private Fields
    /// <summary>
    /// Built once, when the type is initialized. It maps element local names to the integer cases
    /// switched on in ReadPageSetup, and any name not in the table is skipped there.
    /// </summary>
    private static readonly Dictionary<string, int> s_chartSheetElements = CreateChartSheetElements();
    #endregion
    #region Miscellaneous
    /// <summary>
    /// Builds the table of chart sheet element names.
    /// </summary>
    /// <returns>Element name to setting type.</returns>
    private static Dictionary<string, int> CreateChartSheetElements()
    {
        // The capacity of 9 matches the nine entries added below. Their values 0 to 8 are exactly
        // the non-default cases of the switch in ReadPageSetup.
        Dictionary<string, int> elements = new Dictionary<string, int>(9);
        elements.Add(RecordTableEnumerator.b("", 19), 0);
        elements.Add(RecordTableEnumerator.b("", 19), 1);
        elements.Add(RecordTableEnumerator.b("", 19), 2);
        elements.Add(RecordTableEnumerator.b("", 19), 3);
        elements.Add(RecordTableEnumerator.b("", 19), 4);
        elements.Add(RecordTableEnumerator.b("", 19), 5);
        elements.Add(RecordTableEnumerator.b("", 19), 6);
        elements.Add(RecordTableEnumerator.b("", 19), 7);
        elements.Add(RecordTableEnumerator.b("", 19), 8);
        return elements;
    }

    /// <summary>
    /// Applies the move flags named by the value.
    /// </summary>
    /// <param name="shape">Flag settings.</param>
    /// <param name="value">Value.</param>
    private void ApplyFlags(FlagSettings shape, string value)
    {
        // Both arguments are required; a null argument throws ArgumentNullException before shape
        // is touched.
        if (shape == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (value == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        // Three accepted values map to pairs of flag settings: the first sets both amxe and amxj
        // true, the second sets amxe only, and the third clears both. Any other string throws
        // XmlException and leaves shape unchanged.
        if (value == RecordTableEnumerator.b("", 16))
        {
            shape.amxe(true);
            shape.amxj(true);
        }
        else if (value == RecordTableEnumerator.b("", 16))
        {
            shape.amxe(true);
            shape.amxj(false);
        }
        else if (value == RecordTableEnumerator.b("", 16))
        {
            shape.amxe(false);
            shape.amxj(false);
        }
        else
        {
            throw new XmlException();
        }
    }
    #endregion

    #region Charts
    /// <summary>
    /// Deserializes the chartsheet.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="chart">Chart.</param>
    public void ReadPageSetup(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        XlsPageSetupBase pageSetup;
        bool useProperties;
        string name;
        int settingType;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

        // Steps over leading non-element nodes, such as the XML declaration or whitespace, so that
        // the root check below sees the first element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != RecordTableEnumerator.b("", 19))
            throw new XmlException(RecordTableEnumerator.b("", 19));

        // Moves from the root start tag to its first child node.
        reader.Read();
        pageSetup = chart.PageSetupBase;
        // Set before any child is read. The section readers in the loop can change it, and the
        // value they leave is what remains after the loop.
        pageSetup.IsSettingsNotValid = true;

        // The loop ends on the root's end tag. Each branch must leave the reader past the node it
        // handled, or the loop would not advance. Skip consumes non-element nodes and unknown
        // elements along with their whole subtree.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            name = reader.LocalName;
            if (name == null || !s_chartSheetElements.TryGetValue(name, out settingType))
            {
                reader.Skip();
                continue;
            }

            switch (settingType)
            {
                case 0:
                    ReadSheetProperties(reader, chart);
                    break;
                case 1:
                    ReadSheetViews(reader, chart);
                    break;
                case 2:
                    // Margins and header/footer reading are bracketed by a save and a restore of
                    // IsSettingsNotValid. Those two sections therefore never change the flag seen
                    // by later sections, while the other sections can.
                    useProperties = pageSetup.IsSettingsNotValid;
                    ReadPageMargins(reader, chart.PageSetup, new RecordNameTable());
                    pageSetup.IsSettingsNotValid = useProperties;
                    break;
                case 3:
                    // This calls the overload that takes the chart's XlsPageSetupBase, not this
                    // chartsheet method.
                    ReadPageSetup(reader, chart.PageSetupBase);
                    break;
                case 4:
                    useProperties = pageSetup.IsSettingsNotValid;
                    ReadPageSetupHeaderFooter(reader, chart.PageSetupBase);
                    pageSetup.IsSettingsNotValid = useProperties;
                    break;
                case 5:
                    ReadChartFrame(reader, chart);
                    break;
                case 6:
                    ReadInnerShapes(reader, chart);
                    break;
                case 7:
                    ReadHeaderFooterData(reader, chart, null);
                    break;
                case 8:
                    ReadSheetProtection(reader, chart, RecordTableEnumerator.b("", 19));
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Deserializes the chart.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="chart">Chart.</param>
    private void ReadChartFrame(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        RelationEntry relation;
        ChartSeriesCollection parts;
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection chartRelations;
        System.Xml.XmlReader chartReader;
        string id;
        string itemPath;
        string itemName;
        Size size;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        if (reader.LocalName != RecordTableEnumerator.b("", 3))
            throw new XmlException(RecordTableEnumerator.b("", 3));

        // The two-argument MoveToAttribute matches the attribute by local name and namespace URI.
        // Its value is the relationship id of the drawing part.
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)))
            throw new XmlException();

        id = reader.Value;
        // The id is removed from the collection as soon as it is looked up, so it is gone even
        // when the null check below then throws.
        relation = chart.bpa.umq()[id];
        chart.bpa.umq().Remove(id);

        if (relation == null)
            throw new XmlException();

        relation.aect();
        parts = chart.bpa.umj();
        itemName = chart.bpa.umk().amkz();
        // The itemPath from akja and the relation are passed to akjl, which returns a reader for
        // the next part and sets its name in itemName. That name then goes through akjb and akjn
        // to obtain the relations collection handed to ParseChartPart.
        ChartSeriesCollection.akja(itemName, out itemPath);
        chartReader = parts.akjl(relation, itemPath, out itemName);
        itemPath = ChartSeriesCollection.akjb(itemName);
        chartRelations = parts.akjn(itemPath);

        // Reads forward until chartReader sits on the element that ParseChartPart expects. On the
        // way, a matching element has its size read through ReadSize, and the result is copied to
        // chart.Width and chart.Height.
        while (chartReader.LocalName != RecordTableEnumerator.b("", 3))
        {
            if (chartReader.NodeType == XmlNodeType.Element && chartReader.LocalName == RecordTableEnumerator.b("", 3))
            {
                size = ReadSize(chartReader);
                chart.Width = size.Width;
                chart.Height = size.Height;
            }
            else
            {
                chartReader.Read();
            }
        }

        ParseChartPart(chartReader, chart, chartRelations, parts, itemName);
    }

    /// <summary>
    /// Deserializes the chart size.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <returns>Chart size.</returns>
    private Size ReadSize(XmlReader reader)
    {
        // Reads forward to the named element, then lets ReadOffsetSize build the Size from it.
        while (reader.LocalName != RecordTableEnumerator.b("", 12))
            reader.Read();

        return ReadOffsetSize(reader);
    }

    /// <summary>
    /// Parses the chart part referenced by the current element.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="chart">Chart.</param>
    /// <param name="relations">Relations of the current part.</param>
    /// <param name="parts">Package parts.</param>
    /// <param name="itemName">Name of the current part.</param>
    private void ParseChartPart(XmlReader reader, XlsChart chart, RelationsCollection relations, ChartSeriesCollection parts, string itemName)
    {
        RelationEntry relation;
        RelationsCollection chartRelations;
        XmlReader chartReader;
        string id;
        string itemPath;
        string partName;

        // A missing relationship-id attribute throws XmlException. The id is resolved in the
        // relations of the part the reader belongs to.
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19)))
            throw new XmlException();

        id = reader.Value;
        relation = relations[id];
        // Derives the next part's path in the same way ReadChartFrame does, here going from the
        // drawing part to the chart part.
        ChartSeriesCollection.akja(itemName, out itemPath);
        chartReader = parts.akjl(relation, itemPath, out partName);
        itemPath = ChartSeriesCollection.akjb(partName);
        chartRelations = parts.akjn(itemPath);

        // When the chart part has relations, each one is copied into chart.Relations by indexer
        // assignment, so an existing key is overwritten. The part's ItemPath is also adopted, so
        // that later lookups resolve relative to the chart part.
        if (chartRelations != null)
        {
            foreach (KeyValuePair<string, RelationEntry> pair in chartRelations)
                chart.Relations[pair.Key] = pair.Value;

            chart.Relations.ItemPath = chartRelations.ItemPath;
        }

        ChartParser parser = new ChartParser(workbook);
        parser.ParseChart(chartReader, chart, chartRelations);
        // These two steps run only after ParseChart returns. If parsing throws, itemName is not
        // passed to rts and the id stays in relations.
        parts.akjg().rts(itemName);
        relations.Remove(id);
    }
    #endregion
    #region XlsWorksheet
    /// <summary>
    /// Deserializes the default row and column properties.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="sheet">XlsWorksheet.</param>
    private void ReadColumnProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        double d;
        int width;

        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

        // Every attribute is optional, and an absent one leaves the sheet's current value.
        // CustomHeight is the exception: it is reset to false before its attribute is checked.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            sheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
        sheet.CustomHeight = false;

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            sheet.CustomHeight = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            sheet.OutlineLevelColumn = XmlConvert.ToByte(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            sheet.OutlineLevelRow = XmlConvert.ToByte(reader.Value);

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            // XmlConvert.ToInt16 throws FormatException on text that is not an integer, for
            // example "8.5". A base width of 0 leaves DefaultColumnWidth unchanged.
            sheet.BaseColumnWidth = (int)XmlConvert.ToInt16(reader.Value);
            if (sheet.BaseColumnWidth != 0)
            {
                d = XmlConvert.ToDouble(reader.Value);
                // Widths are handled in 1/256 units. For example, 8.43 × 256 = 2158.08 rounds to
                // 2158 before sheet.xq is applied. The result of xq is divided by 256.0, so an
                // unchanged 2158 gives 8.4296875.
                width = (int)Math.Round(d * 256);
                width = sheet.xq(width);
                sheet.DefaultColumnWidth = width / 256.0;
            }
        }
        // This block runs after the previous one, so when both attributes are present, the width
        // computed here is the one kept.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
        {
            d = XmlConvert.ToDouble(reader.Value);
            width = (int)Math.Round(d * 256);
            width = sheet.xq(width);
            sheet.DefaultColumnWidth = width / 256.0;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            sheet.IsThickBottom = XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 2)))
            sheet.IsThickTop = XmlConvert.ToBoolean(reader.Value);

        // Returns the reader from the last attribute it visited to the element node, so the caller
        // continues reading from the element.
        reader.MoveToElement();
    }

    /// <summary>
    /// Deserializes the zero height setting of the sheet.
    /// </summary>
    /// <param name="reader">XmlReader.</param>
    /// <param name="sheet">XlsWorksheet.</param>
    private void ReadSheetZeroHeight(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
        {
            // When the attribute is present, DefaultRowHeightFlag on the page setup is also
            // cleared. This needs sheet.PageSetup to be an XlsPageSetup, because the as cast
            // yields null otherwise.
            sheet.IsZeroHeight = XmlConvert.ToBoolean(reader.Value);
            (sheet.PageSetup as XlsPageSetup).DefaultRowHeightFlag = false;
        }

        reader.MoveToElement();
    }

    #endregion

    /// <summary>
    /// Reads the children of the expected element and passes each child element to ReadMergedCells,
    /// stepping over any other nodes. The loop relies on ReadMergedCells moving the reader past
    /// each element it handles.
    /// </summary>
    public void ReadWorksheetFormat(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        // On any other node the method returns without moving the reader, so the caller still owns
        // the current node.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 1))
            return;

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                ReadMergedCells(reader, sheet);
            }
            else
            {
                reader.Read();
            }
        }

        // Moves past the end tag, leaving the reader on the node after this element.
        reader.Read();
    }
}
