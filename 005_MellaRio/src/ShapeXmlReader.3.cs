/*
 * Reads chart-sheet and worksheet XML into the spreadsheet object model. ReadPageSetup walks the
 * children of a chart sheet's root element and hands each child to a reader chosen by its local
 * name. One branch goes through ReadChartPart and then ParseChartRelations: it follows a
 * relationship id from the sheet to a drawing item, and from there to the chart item, opening each
 * with ChartDataRecords and passing the chart XML to ChartParser. The smaller helpers copy
 * attributes of the current element onto a worksheet and then move the reader back to that
 * element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Charts;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Maps one of three accepted values onto the two flags of settings; for example "x1" sets the
    /// primary flag and clears the secondary one. Any other value changes no flag and throws
    /// XmlException.
    /// </summary>
    private void ApplyProtection(ProtectionSettings settings, string value)
    {
        if (settings == null) throw new ArgumentNullException("x");
        if (value == null) throw new ArgumentNullException("x");

        switch (value)
        {
            case "x0":
                settings.SetPrimaryFlag(true);
                settings.SetSecondaryFlag(true);
                return;
            case "x1":
                settings.SetPrimaryFlag(true);
                settings.SetSecondaryFlag(false);
                return;
            case "x2":
                settings.SetPrimaryFlag(false);
                settings.SetSecondaryFlag(false);
                return;
        }

        throw new XmlException();
    }

    /// <summary>
    /// Skips to the first element, requires its name, then dispatches children until the closing
    /// tag. The loop only moves forward through Skip or the child readers, so each child reader
    /// must consume its whole element.
    /// </summary>
    public void ReadPageSetup(XmlReader reader, XlsChart chart)
    {
        XlsPageSetupBase pageSetup = null;
        bool isSettingsNotValid;

        if (reader == null) throw new ArgumentNullException("x");
        if (chart == null) throw new ArgumentNullException("x");

        while (reader.NodeType != XmlNodeType.Element) reader.Read();

        if (reader.LocalName != "x") throw new XmlException("x");

        reader.Read();
        pageSetup = chart.PageSetupBase;
        // The flag is set before any child is read. The margins and header/footer branches save it
        // and put it back afterwards, so reading those sections leaves its value unchanged.
        pageSetup.IsSettingsNotValid = true;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "x0":
                    ReadSheetProperties(reader, chart);
                    break;
                case "x1":
                    ReadSheetViews(reader, chart);
                    break;
                case "x2":
                    isSettingsNotValid = pageSetup.IsSettingsNotValid;
                    ReadPageMargins(reader, chart.PageSetup, new DefaultPageSetupWriter());
                    pageSetup.IsSettingsNotValid = isSettingsNotValid;
                    break;
                case "chartSpace":
                    ReadPageSetup(reader, chart.PageSetupBase);
                    break;
                case "x4":
                    isSettingsNotValid = pageSetup.IsSettingsNotValid;
                    ReadHeaderFooter(reader, chart.PageSetupBase);
                    pageSetup.IsSettingsNotValid = isSettingsNotValid;
                    break;
                case "x5":
                    ReadChartPart(reader, chart);
                    break;
                case "x6":
                    ReadCustomSheetViews(reader, chart);
                    break;
                case "x7":
                    ReadLegacyDrawing(reader, chart, null);
                    break;
                case "x8":
                    ReadSheetProtection(reader, chart, "x");
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// The relation is taken from the chart's collection and removed from it, then resolved. Its
    /// target item is opened relative to the chart sheet's directory. That item's own relations are
    /// loaded so the chart reference found inside it can be resolved.
    /// </summary>
    private void ReadChartPart(XmlReader reader, XlsChart chart)
    {
        if (reader == null) throw new ArgumentNullException("x");
        if (chart == null) throw new ArgumentNullException("x");

        if (reader.LocalName != "x") throw new XmlException("x");
        if (!reader.MoveToAttribute("x", "x")) throw new XmlException();

        string relationId = reader.Value;
        RelationEntry relation = chart.DataHolder.GetRelations()[relationId];
        chart.DataHolder.GetRelations().Remove(relationId);
        if (relation == null) throw new XmlException();

        relation.Resolve();
        ChartDataRecords dataRecords = chart.DataHolder.GetDataRecords();
        string itemPath = chart.DataHolder.GetArchiveItem().GetItemPath();
        string directory;
        // The directory of the chart sheet's archive item is the base against which the relation
        // target is resolved.
        ChartDataRecords.SplitPath(itemPath, out directory);
        // itemPath is overwritten with the path of the opened drawing item, so the relations path
        // below belongs to the drawing and not to the sheet.
        XmlReader drawingReader = dataRecords.OpenItemReader(relation, directory, out itemPath);
        string relationsPath = ChartDataRecords.GetRelationsPath(itemPath);
        RelationsCollection drawingRelations = dataRecords.ReadRelations(relationsPath);

        // Steps forward one node at a time until the chart reference element appears. When the
        // size element is met, ReadChartSize does the reading and its width and height are copied
        // onto the chart.
        while (drawingReader.LocalName != "x1")
        {
            if (drawingReader.NodeType == XmlNodeType.Element && drawingReader.LocalName == "x2")
            {
                Size size = ReadChartSize(drawingReader);
                chart.Width = size.Width;
                chart.Height = size.Height;
            }
            else
            {
                drawingReader.Read();
            }
        }

        ParseChartRelations(drawingReader, chart, drawingRelations, dataRecords, itemPath);
    }

    /// <summary>
    /// Advances until the named node is reached, then ParseSize builds the Size from there.
    /// </summary>
    private Size ReadChartSize(XmlReader reader)
    {
        while (reader.LocalName != "x") reader.Read();
        return ParseSize(reader);
    }

    /// <summary>
    /// The reader is positioned on the element that carries the chart's relation id, and relations
    /// holds the drawing item's relations. The chart item's relations are merged into
    /// chart.Relations before parsing. Only after the parse are the drawing item removed from the
    /// archive and the id removed from the drawing relations.
    /// </summary>
    private void ParseChartRelations(XmlReader reader, XlsChart chart, RelationsCollection relations, ChartDataRecords dataRecords, string parentPath)
    {
        if (!reader.MoveToAttribute("x", "x")) throw new XmlException();

        string relationId = reader.Value;
        RelationEntry relation = relations[relationId];
        string directory;
        ChartDataRecords.SplitPath(parentPath, out directory);
        string itemPath;
        XmlReader chartReader = dataRecords.OpenItemReader(relation, directory, out itemPath);
        string relationsPath = ChartDataRecords.GetRelationsPath(itemPath);
        RelationsCollection chartRelations = dataRecords.ReadRelations(relationsPath);

        if (chartRelations != null)
        {
            foreach (KeyValuePair<string, RelationEntry> pair in chartRelations)
            {
                // The indexer replaces an existing entry with the same key instead of throwing.
                chart.Relations[pair.Key] = pair.Value;
            }
            chart.Relations.ItemPath = chartRelations.ItemPath;
        }

        ChartParser parser = new ChartParser(workbook);
        parser.ParseChart(chartReader, chart, chartRelations);
        dataRecords.GetArchive().RemoveItem(parentPath);
        relations.Remove(relationId);
    }

    /// <summary>
    /// Reads attributes of the current element. A missing attribute leaves its property unchanged,
    /// except CustomHeight, which is reset first.
    /// </summary>
    private void ReadSheetFormat(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null) throw new ArgumentNullException("x");
        if (sheet == null) throw new ArgumentNullException("x");

        if (reader.MoveToAttribute("x"))
        {
            sheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
        }
        // Reset so that a missing custom-height attribute means false rather than a value kept
        // from earlier.
        sheet.CustomHeight = false;

        if (reader.MoveToAttribute("x"))
        {
            sheet.CustomHeight = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("x"))
        {
            sheet.OutlineLevelColumn = XmlConvert.ToByte(reader.Value);
        }

        if (reader.MoveToAttribute("x"))
        {
            sheet.OutlineLevelRow = XmlConvert.ToByte(reader.Value);
        }

        if (reader.MoveToAttribute("x"))
        {
            // A zero base width leaves DefaultColumnWidth alone. A nonzero one is re-read as a
            // double and converted through 1/256 units.
            sheet.BaseColumnWidth = (int)XmlConvert.ToInt16(reader.Value);
            if (sheet.BaseColumnWidth != 0)
            {
                double baseWidth = XmlConvert.ToDouble(reader.Value);
                // Example: a width of 8.5 gives 8.5 * 256 = 2176 units. ConvertColumnWidth adjusts
                // the unit count, and dividing by 256 turns it back into a width.
                int baseWidthUnits = (int)Math.Round(baseWidth * 256);
                baseWidthUnits = sheet.ConvertColumnWidth(baseWidthUnits);
                sheet.DefaultColumnWidth = baseWidthUnits / 256.0;
            }
        }

        // When both width attributes are present, this one is read later and overwrites the
        // DefaultColumnWidth set from the base width.
        if (reader.MoveToAttribute("x"))
        {
            double defaultWidth = XmlConvert.ToDouble(reader.Value);
            int defaultWidthUnits = (int)Math.Round(defaultWidth * 256);
            defaultWidthUnits = sheet.ConvertColumnWidth(defaultWidthUnits);
            sheet.DefaultColumnWidth = defaultWidthUnits / 256.0;
        }

        if (reader.MoveToAttribute("x"))
        {
            sheet.IsThickBottom = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute("x"))
        {
            sheet.IsThickTop = XmlConvert.ToBoolean(reader.Value);
        }

        // Returns the reader from the attributes to the element, so the caller continues from the
        // element itself.
        reader.MoveToElement();
    }

    /// <summary>
    /// Only when the attribute is present is IsZeroHeight set and the page setup's
    /// DefaultRowHeightFlag cleared.
    /// </summary>
    private void ReadZeroHeight(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null) throw new ArgumentNullException("x");
        if (sheet == null) throw new ArgumentNullException("x");

        if (reader.MoveToAttribute("x"))
        {
            sheet.IsZeroHeight = XmlConvert.ToBoolean(reader.Value);
            (sheet.PageSetup as XlsPageSetup).DefaultRowHeightFlag = false;
        }

        reader.MoveToElement();
    }

    /// <summary>
    /// Does nothing unless the reader is on an element with the expected name. Otherwise it steps
    /// inside, passes each child element to ReadMergedRanges, which must advance the reader, and
    /// steps over other nodes.
    /// </summary>
    public void ReadWorksheet(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null) throw new ArgumentNullException("x");
        if (sheet == null) throw new ArgumentNullException("x");

        if (reader.NodeType != XmlNodeType.Element) return;
        if (reader.LocalName != "sheetFormatPr") return;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                ReadMergedRanges(reader, sheet);
            }
            else
            {
                reader.Read();
            }
        }
        // Consumes the closing tag so the caller resumes after this element.
        reader.Read();
    }
}
