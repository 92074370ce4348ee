/*
 * Finds or creates the chart group for a series format, and rebuilds the chart's series builder
 * from its XML model. AddSeriesEntry reuses a group in ChartData.Groups whose chart type and
 * secondary-axis flag both match. Otherwise it fills a template from Entries, loads it into a new
 * ChartXmlModel and appends that model's first group. RebuildSeries returns at once when
 * HasPlotArea is set, and sets it when it finishes. In between it builds ActiveBuilder from merged
 * XML groups, or from a document part sized to the rows the series formulas reach, or from a
 * combined fallback with hidden axes, and then feeds every series into it.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart
{
    /// <summary>
    /// Returns an index into ChartData.Groups.Items. A group is reused only when both its chart
    /// type and UseSecondAxis match, so a Line series on the secondary axis gets its own Line group
    /// rather than joining a primary-axis one.
    /// </summary>
    internal int AddSeriesEntry(ChartSeriesDataFormat format)
    {
        ChartType type = format.Type;
        foreach (ChartGroup group in ChartData.Groups.Items)
        {
            if (group.GetChartType() != type)
            {
                continue;
            }
            if (format.UseSecondAxis != group.UseSecondAxis)
            {
                continue;
            }
            return ChartData.Groups.Items.IndexOf(group);
        }

        ChartXmlModel model = null;
        // Each Entries row holds a chart type in slot 0 and a format template in slot 1. The first
        // row with the wanted type is used, and its three placeholders are filled with the same
        // TextLineFormatCollection value.
        foreach (object[] entry in Entries)
        {
            if ((ChartType)entry[0] != type)
            {
                continue;
            }
            string template = (string)entry[1];
            TextReader textReader = new StringReader(string.Format(template,
                TextLineFormatCollection.Get("", 6),
                TextLineFormatCollection.Get("", 6),
                TextLineFormatCollection.Get("", 6)));
            XmlReader xmlReader = new XmlTextReader(textReader);
            // The model is bound to the presentation's global document, and Initialize runs only
            // after Load has read the XML.
            model = new ChartXmlModel(Presentation.Global.Document);
            model.Load(xmlReader);
            model.Initialize();
            break;
        }

        // Only the template chart's first group is taken. Its UseSecondAxis is set from the format
        // so that the search at the top matches this group on a later call.
        ChartGroup newGroup = (ChartGroup)model.Chart.ChartPart.Commands.Groups.Items[0];
        newGroup.UseSecondAxis = format.UseSecondAxis;
        // For the three line chart types, the caller's format object is changed in place so that
        // its markers are off.
        if (format.Type == ChartType.Line
            || format.Type == ChartType.Line100PercentStacked
            || format.Type == ChartType.LineStacked)
        {
            format.MarkerStyle = ChartMarkerType.None;
        }
        ChartData.Groups.Items.Add(newGroup);
        return ChartData.Groups.Items.IndexOf(newGroup);
    }

    internal void RebuildSeries(bool fromGroups)
    {
        if (HasPlotArea)
        {
            return;
        }

        if (fromGroups)
        {
            PresentationPackage package = new PresentationPackage();
            // MergeGroup returns the package it was given or a replacement, which is passed into
            // the next call, so the groups accumulate in their XML order.
            for (int i = 0; i < XmlModel.Chart.ChartPart.Commands.Groups.Items.Count; i++)
            {
                package = ChartData2.MergeGroup((ChartGroup)XmlModel.Chart.ChartPart.Commands.Groups.Items[i], package);
            }
            ActiveBuilder = new ChartData2(this, package);
        }
        else
        {
            // Only properties with the name given by TextLineFormatCollection are used. The key of
            // such a property selects the part in Document.Parts that backs the new builder.
            foreach (PropertyEntry entry in XmlModel.GetProperties())
            {
                if (entry.GetName() != TextLineFormatCollection.Get("", 14))
                {
                    continue;
                }
                try
                {
                    // rowCount ends as one past the highest row a formula reaches. A title
                    // reference sets it directly, while values, categories and x-values only raise
                    // it: a title ending at row 0 gives 1, values ending at row 4 give 5, and
                    // categories ending at row 3 leave it at 5.
                    int rowCount = 0;
                    foreach (ChartGroup group in ChartData.Groups.Items)
                    {
                        foreach (ChartSeries3 series in group.Series)
                        {
                            string reference;
                            ArrayList parsed;
                            ArrayList rows;

                            if (series.Title != null && series.Title.Reference != null)
                            {
                                reference = series.Title.Reference.FormulaNode.InnerText;
                                parsed = ChartData2.ParseReference(reference);
                                // ParseReference yields entries whose slot 1 is a list of row
                                // indices; the last index is taken as the extent of the reference.
                                rows = (ArrayList)((object[])parsed[0])[1];
                                rowCount = (int)rows[rows.Count - 1] + 1;
                            }

                            CellTableContext values = series.GetValues();
                            if (values != null)
                            {
                                reference = values.GetFormula();
                                if (!string.IsNullOrEmpty(reference))
                                {
                                    parsed = ChartData2.ParseReference(reference);
                                    rows = (ArrayList)((object[])parsed[0])[1];
                                    if (rowCount < (int)rows[rows.Count - 1] + 1)
                                    {
                                        rowCount = (int)rows[rows.Count - 1] + 1;
                                    }
                                }
                            }

                            CellReference2 categories = series.GetCategories();
                            if (categories != null)
                            {
                                reference = categories.GetFormula();
                                if (!string.IsNullOrEmpty(reference))
                                {
                                    parsed = ChartData2.ParseReference(reference);
                                    rows = (ArrayList)((object[])parsed[0])[1];
                                    if (rowCount < (int)rows[rows.Count - 1] + 1)
                                    {
                                        rowCount = (int)rows[rows.Count - 1] + 1;
                                    }
                                }
                            }

                            CellReference2 xValues = series.GetXValues();
                            if (xValues != null)
                            {
                                reference = xValues.GetFormula();
                                if (!string.IsNullOrEmpty(reference))
                                {
                                    parsed = ChartData2.ParseReference(reference);
                                    rows = (ArrayList)((object[])parsed[0])[1];
                                    if (rowCount < (int)rows[rows.Count - 1] + 1)
                                    {
                                        rowCount = (int)rows[rows.Count - 1] + 1;
                                    }
                                }
                            }
                        }
                    }

                    // The builder reads the chosen part and covers rowCount rows.
                    ActiveBuilder = new ChartData2(this, (PartEntry)Presentation.Global.Document.Parts[entry.GetKey()], rowCount);
                    foreach (ChartGroup group in ChartData.Groups.Items)
                    {
                        foreach (ChartSeries3 series in group.Series)
                        {
                            // A series that cannot be added clears ActiveBuilder, which leads to
                            // the combined fallback below.
                            if (!ActiveBuilder.TryAddSeries(series))
                            {
                                ActiveBuilder = null;
                                break;
                            }
                        }
                    }
                    // Processing stops after the first matching property whose processing did not
                    // throw.
                    break;
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop moves on to the next property, so
                    // ActiveBuilder may stay null and the fallback runs.
                    ErrorLogger.Log(ex);
                }
            }
        }

        // Fallback: the axes are hidden and a combined builder is made from the merged XML groups,
        // in the same way as in the fromGroups branch.
        if (ActiveBuilder == null)
        {
            if (AxisX != null)
            {
                AxisX.Visible = false;
            }
            if (AxisZ != null)
            {
                AxisZ.Visible = false;
            }
            if (AxisY != null)
            {
                AxisY.Visible = false;
            }
            if (SecondaryAxis != null)
            {
                SecondaryAxis.Visible = false;
            }

            PresentationPackage package = new PresentationPackage();
            for (int i = 0; i < XmlModel.Chart.ChartPart.Commands.Groups.Items.Count; i++)
            {
                package = ChartData2.MergeGroup((ChartGroup)XmlModel.Chart.ChartPart.Commands.Groups.Items[i], package);
            }
            ActiveBuilder = new ChartData2(this, package);
            ActiveBuilder.IsCombined = true;
        }

        // Every series is added with its group's chart type. A series without a Format takes the
        // group's default, and an unlinked series in a ChartItem group takes that group's values.
        foreach (ChartGroup group in ChartData.Groups.Items)
        {
            foreach (ChartSeries3 series in group.Series)
            {
                if (series.Format == null)
                {
                    series.Format = group.DefaultFormat;
                }
                if (series.GetLinkedData() == null && group is ChartItem)
                {
                    series.SetValues(((ChartItem)group).Values);
                }
                ActiveBuilder.AddSeries(series, group.GetChartType());
                // These lines rely on AddSeries having just appended this series' format, so index
                // Count - 1 addresses it.
                ActiveBuilder.SeriesFormats()[ActiveBuilder.SeriesFormats().Count - 1].varyColors = group.GetVaryColors();
                ActiveBuilder.SeriesFormats()[ActiveBuilder.SeriesFormats().Count - 1].firstSliceAngle = group.GetFirstSliceAngle();
                ActiveBuilder.SeriesFormats()[ActiveBuilder.SeriesFormats().Count - 1].seriesLines = group.GetSeriesLines();
            }
        }

        // Set last, so that a later call returns at the top instead of adding the series a second
        // time.
        HasPlotArea = true;
    }
}
