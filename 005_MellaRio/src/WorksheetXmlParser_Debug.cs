/*
 * Reads chart-sheet and worksheet settings from XML with XmlReader and maps elements and
 * attributes onto XlsChart, XlsWorksheet and the workbook's names. The chart-sheet reader sends
 * each child element through a name-to-index table to a per-element reader. Its drawing element
 * leads by relation id to a drawing part through ChartDataCache, and from there to the chart part,
 * which ChartParser parses. The format-property and zero-height readers copy optional attributes
 * onto the sheet and return the reader to the element. Defined names are gathered into parallel
 * lists and compared with the workbook's names, and a non-local name whose formula differs is set
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Charts;

internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Skips ahead to the first element and throws XmlException unless it has the expected name. It
    /// then steps inside and handles children until an end element, skipping non-element nodes and
    /// unknown names together with their subtrees.
    /// </summary>
    public void ReadChartPageSetup(XmlReader reader, XlsChart chart)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 7));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 7));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != FilePassRecord.b("", 7))
        {
            throw new XmlException(FilePassRecord.b("", 7));
        }

        reader.Read();
        XlsPageSetupBase pageSetupBase = chart.PageSetupBase;
        // The flag is raised before any child is read. The margin and header/footer cases save and
        // restore it, so those two reads leave it as the other children set it.
        pageSetupBase.IsSettingsNotValid = true;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == null)
            {
                reader.Skip();
                continue;
            }

            // The nine-entry table is built on first use, kept in a static field and reused on
            // later calls. The numbers 0 to 8 pick the switch cases below.
            if (LookupTables.baim == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                dictionary.Add(FilePassRecord.b("", 7), 0);
                dictionary.Add(FilePassRecord.b("", 7), 1);
                dictionary.Add(FilePassRecord.b("", 7), 2);
                dictionary.Add(FilePassRecord.b("", 7), 3);
                dictionary.Add(FilePassRecord.b("", 7), 4);
                dictionary.Add(FilePassRecord.b("", 7), 5);
                dictionary.Add(FilePassRecord.b("", 7), 6);
                dictionary.Add(FilePassRecord.b("", 7), 7);
                dictionary.Add(FilePassRecord.b("", 7), 8);
                LookupTables.baim = dictionary;
            }

            int elementIndex;
            if (!LookupTables.baim.TryGetValue(localName, out elementIndex))
            {
                reader.Skip();
                continue;
            }

            bool isSettingsNotValid;
            switch (elementIndex)
            {
                case 0:
                    ReadSheetProperties(reader, chart);
                    break;
                case 1:
                    ReadSheetViews(reader, chart);
                    break;
                case 2:
                    isSettingsNotValid = pageSetupBase.IsSettingsNotValid;
                    ReadPageMargins(reader, (IPageSetupBase)chart.PageSetup, (IPageSetupTarget)new FilePassNames());
                    pageSetupBase.IsSettingsNotValid = isSettingsNotValid;
                    break;
                case 3:
                    ReadPageSetupAttributes(reader, chart.PageSetupBase);
                    break;
                case 4:
                    isSettingsNotValid = pageSetupBase.IsSettingsNotValid;
                    ReadHeaderFooter(reader, chart.PageSetupBase);
                    pageSetupBase.IsSettingsNotValid = isSettingsNotValid;
                    break;
                case 5:
                    ReadChartData(reader, chart);
                    break;
                case 6:
                    ReadWorksheetEntry(reader, chart);
                    break;
                case 7:
                    ReadHeaderFooterShapes(reader, chart, null);
                    break;
                case 8:
                    ReadSheetProtection(reader, chart, FilePassRecord.b("", 7));
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Needs the reader on the expected element and its namespaced relation-id attribute, and
    /// throws XmlException if either is missing.
    /// </summary>
    private void ReadChartData(XmlReader reader, XlsChart chart)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 9));
        }
        if (chart == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 9));
        }
        if (reader.LocalName != FilePassRecord.b("", 9))
        {
            throw new XmlException(FilePassRecord.b("", 9));
        }
        if (!reader.MoveToAttribute(FilePassRecord.b("", 9), FilePassRecord.b("", 9)))
        {
            throw new XmlException();
        }

        string relationId = reader.Value;
        RelationEntry relation = chart.bku.aqsp()[relationId];
        // The id is removed from the chart's collection before the null check, so an unknown id is
        // dropped and then raises XmlException.
        chart.bku.aqsp().Remove(relationId);
        if (relation == null)
        {
            throw new XmlException();
        }

        relation.ahed();
        ChartDataCache cache = chart.bku.aqsi();
        // mym splits this item path and outputs a directory. mza opens a reader on the relation's
        // target from that directory and outputs the target's own path. That path, passed through
        // myn, gives the key under which myt returns the drawing's relations.
        string itemPath = chart.bku.aqsj().adrr();
        string directory;
        ChartDataCache.mym(itemPath, out directory);
        XmlReader drawingReader = cache.mza(relation, directory, out itemPath);
        string relationsPath = ChartDataCache.myn(itemPath);
        RelationsCollection relations = cache.myt(relationsPath);

        // Reads forward until the stopping element name. An element with the size name on the way
        // sets the chart's Width and Height. ReadSize advances the reader itself, so that branch
        // does no Read of its own.
        while (drawingReader.LocalName != FilePassRecord.b("", 9))
        {
            if (drawingReader.NodeType == XmlNodeType.Element && drawingReader.LocalName == FilePassRecord.b("", 9))
            {
                Size size = ReadSize(drawingReader);
                chart.Width = size.Width;
                chart.Height = size.Height;
            }
            else
            {
                drawingReader.Read();
            }
        }

        // The reader is now on the stopping element, whose relation-id attribute
        // ReadChartRelations reads.
        ReadChartRelations(drawingReader, chart, relations, cache, itemPath);
    }

    /// <summary>
    /// Reads forward to the first node with the expected local name, then lets ReadExtentSize build
    /// the Size from there.
    /// </summary>
    private Size ReadSize(XmlReader reader)
    {
        while (reader.LocalName != FilePassRecord.b("", 12))
        {
            reader.Read();
        }
        return ReadExtentSize(reader);
    }

    /// <summary>
    /// Resolves the relation id through the drawing's relations and opens the chart part the same
    /// way ReadChartData opened the drawing part.
    /// </summary>
    private void ReadChartRelations(XmlReader reader, XlsChart chart, RelationsCollection relations, ChartDataCache cache, string itemPath)
    {
        if (!reader.MoveToAttribute(FilePassRecord.b("", 14), FilePassRecord.b("", 14)))
        {
            throw new XmlException();
        }

        string relationId = reader.Value;
        RelationEntry relation = relations[relationId];
        string directory;
        ChartDataCache.mym(itemPath, out directory);
        string chartItemPath;
        XmlReader chartReader = cache.mza(relation, directory, out chartItemPath);
        string chartRelationsPath = ChartDataCache.myn(chartItemPath);
        RelationsCollection chartRelations = cache.myt(chartRelationsPath);

        // Every relation of the chart part is copied into chart.Relations before parsing, with a
        // later entry overwriting an earlier one under the same key. The item path is copied too.
        if (chartRelations != null)
        {
            IEnumerator enumerator = chartRelations.GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, RelationEntry> entry = (KeyValuePair<string, RelationEntry>)enumerator.Current;
                chart.Relations[entry.Key] = entry.Value;
            }
            chart.Relations.ItemPath = chartRelations.ItemPath;
        }

        ChartParser chartParser = new ChartParser(workbook);
        chartParser.ParseChart(chartReader, chart, chartRelations);
        // Only after parsing is the drawing path passed to qhg and the relation id removed from
        // the drawing's relations.
        cache.mys().qhg(itemPath);
        relations.Remove(relationId);
    }

    /// <summary>
    /// Every attribute is optional, and a missing one leaves its property as it was, except
    /// CustomHeight.
    /// </summary>
    private void ReadSheetFormatProperties(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 15));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 15));
        }

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            sheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
        }
        // CustomHeight is reset first, so a missing attribute means false, not a value left from
        // before.
        sheet.CustomHeight = false;

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            sheet.CustomHeight = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            sheet.OutlineLevelColumn = XmlConvert.ToByte(reader.Value);
        }

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            sheet.OutlineLevelRow = XmlConvert.ToByte(reader.Value);
        }

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            // ToInt16 throws FormatException on a fractional value such as "8.5". If the parsed
            // width is nonzero, the same text is read again as a double and becomes the default
            // column width.
            sheet.BaseColumnWidth = XmlConvert.ToInt16(reader.Value);
            if (sheet.BaseColumnWidth != 0)
            {
                double baseWidth = XmlConvert.ToDouble(reader.Value);
                // Widths are kept in 1/256 character units, passed through pb and divided back.
                // For example, 8.43 gives Math.Round(2158.08) = 2158, and if pb returns it
                // unchanged, 2158 / 256 = 8.4296875.
                int baseWidthUnits = (int)Math.Round(baseWidth * 256.0);
                baseWidthUnits = sheet.pb(baseWidthUnits);
                sheet.DefaultColumnWidth = baseWidthUnits / 256.0;
            }
        }

        // If this attribute is present, it overrides the width the base-width branch set above.
        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            double defaultWidth = XmlConvert.ToDouble(reader.Value);
            int defaultWidthUnits = (int)Math.Round(defaultWidth * 256.0);
            defaultWidthUnits = sheet.pb(defaultWidthUnits);
            sheet.DefaultColumnWidth = defaultWidthUnits / 256.0;
        }

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            sheet.IsThickBottom = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(FilePassRecord.b("", 15)))
        {
            sheet.IsThickTop = XmlConvert.ToBoolean(reader.Value);
        }

        // Returns the reader from the last attribute it visited to the element, so the caller
        // reads on from the element itself.
        reader.MoveToElement();
    }

    private void ReadZeroHeight(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 19));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 19));
        }

        // Sets IsZeroHeight only when the attribute is present, and in that case also clears
        // DefaultRowHeightFlag on the page setup.
        if (reader.MoveToAttribute(FilePassRecord.b("", 19)))
        {
            sheet.IsZeroHeight = XmlConvert.ToBoolean(reader.Value);
            (sheet.PageSetup as XlsPageSetup).DefaultRowHeightFlag = false;
        }

        reader.MoveToElement();
    }

    public void ReadSheetData(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 14));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 14));
        }

        // On any other node the method returns without moving the reader.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FilePassRecord.b("", 14))
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // ReadMergedCells must move the reader past the child element it handles, or this loop
            // makes no progress.
            if (reader.NodeType == XmlNodeType.Element)
            {
                ReadMergedCells(reader, sheet);
            }
            else
            {
                reader.Read();
            }
        }
        // Consumes the closing end element, leaving the reader on the next node.
        reader.Read();
    }

    public void ReadDefinedNames(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 12));
        }

        // On any other node the method returns without moving the reader, and an empty element
        // only gets the final Read.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FilePassRecord.b("", 12))
        {
            return;
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // These two lists run in parallel: index i in names pairs with index i in formulas, as
            // ReadDefinedName's two-element result gives them.
            List<string> names = new List<string>();
            List<string> formulas = new List<string>();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string[] definedName = ReadDefinedName(reader);
                    names.Add(definedName[0]);
                    formulas.Add(definedName[1]);
                }
                reader.Read();
            }

            foreach (XlsName name in workbook.Names)
            {
                // IndexOf finds the first match, so if a name appears twice, its first formula is
                // used. XML names with no workbook name are ignored.
                int index = names.IndexOf(name.Name);
                if (!name.IsLocal && index >= 0 && name.Value != formulas[index])
                {
                    // Only non-local names whose stored value differs from the XML formula are set
                    // again, with the formula passed through cig.
                    name.bmn(formulaUtil.cig(formulas[index]));
                }
            }
        }

        reader.Read();
    }
}
