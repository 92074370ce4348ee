/*
 * Writes chart XML fragments through an XmlWriter: text-area layout frames, wall or floor
 * thickness, the plot-area body, pivot-chart axis lists and the pivot source name. WriteChartBody
 * drives the body. It writes the series groups, putting a secondary-axis pie group last, then axis
 * ids, axes, the data table and plot-area formatting. For a pivot chart with no series it hands
 * off to WriteChartAxes instead. Axis ids written in the body are also added to
 * chart.SerializedAxisIds, which is state kept on the chart. Most methods check their arguments
 * and throw before anything is written.
 */
using System;
using System.Xml;
using System.Linq;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Escher;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartSeriesWriter
{
    /// <summary>
    /// Writes a manual layout for a text area, using the x and y values taken from
    /// textProperties.acav(), an overlay flag of 0, and then the frame's fill and border. The
    /// arguments are checked in the order writer, textArea, textProperties, so a null
    /// textProperties throws before any element is started.
    /// </summary>
    private void WriteTextAreaFrame(XmlWriter writer, MellaRio.Core.IChartTextArea textArea, ChartTextProperties textProperties,
                    MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if(writer != null)
        {
            if(textArea != null)
            {
                if(textProperties != null)
                {
                    writer.WriteStartElement("", "");
                    // The layout, manualLayout and x/y elements are closed by the three end calls
                    // that follow, which leaves only the first element open until the end of the
                    // method.
                    writer.WriteStartElement("c", "layout");
                    writer.WriteStartElement("c", "manualLayout");
                    writer.WriteStartElement("c", "x");
                    writer.WriteAttributeString("val", textProperties.acav().avfu);
                    writer.WriteEndElement();
                    writer.WriteStartElement("c", "y");
                    writer.WriteAttributeString("val", textProperties.acav().avfv);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("c", "overlay");
                    writer.WriteAttributeString("val", "0");
                    writer.WriteAttributeString("", "");
                    writer.WriteEndElement();
                }
                else
                    throw new ArgumentNullException("");
                // FrameFormat is cast both to IChartFillBorder and to IChartFrameFormat, so it
                // must implement both interfaces, or an InvalidCastException is thrown midway
                // through the output.
                ChartXmlHelper.ayfe(writer, (MellaRio.Core.IChartFillBorder)textArea.FrameFormat, chart, ((MellaRio.Core.IChartFrameFormat)textArea.FrameFormat).IsBorderCornersRound);
                // Closes the element opened first in this method, after the layout, the overlay
                // and the frame formatting have been written inside it.
                writer.WriteEndElement();
            }
            else
                throw new ArgumentNullException("");
        }
        else
            throw new ArgumentNullException("");
    }

    /// <summary>
    /// Writes one thickness element for a wall or floor under the given prefix, with the shape
    /// properties when present and the thickness value when set. A null or empty prefix throws
    /// ArgumentOutOfRangeException rather than ArgumentNullException.
    /// </summary>
    private void WriteWallOrFloor(XmlWriter writer, 
                      MellaRio.Core.IChartWallOrFloor wallOrFloor, string prefix,
                      MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if(writer != null)
        {
            if(wallOrFloor != null)
            {
                if(prefix != null && prefix.Length != 0)
                {
                    // The interface is cast to the concrete XlsChartWallOrFloor class, so any
                    // other implementation throws InvalidCastException here.
                    MellaRio.Core.Spreadsheet.Charts.XlsChartWallOrFloor walloffloor = (MellaRio.Core.Spreadsheet.Charts.XlsChartWallOrFloor)wallOrFloor;

                    writer.WriteStartElement(prefix, "thickness");
                    if(walloffloor.HasShapeProperties)
                        ChartXmlHelper.ayfe(writer, (MellaRio.Core.IChartFillBorder)wallOrFloor, chart, false);
                    // A Thickness of -1 means the value is left out; any other value, including 0,
                    // is written as its decimal string.
                    if(walloffloor.Thickness != -1)
                    {
                        int thickness;
                        ChartXmlHelper.ayfe(writer, "val", (thickness = walloffloor.Thickness).ToString());
                    }
                    writer.WriteEndElement();
                }
                else
                    throw new ArgumentOutOfRangeException("");
            }
            else
                throw new ArgumentNullException("");
        }
        else
            throw new ArgumentNullException("");
    }

    /// <summary>
    /// Writes the plot-area body. An optional manual layout comes first, then each series group,
    /// then either fallback axis ids or, for an empty pivot chart, the pivot axis path. After that
    /// come the axes, the data table and the plot-area fill and border, and the element opened at
    /// the start is then closed.
    /// </summary>
    private void WriteChartBody(XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, 
                RelationsCollection relations)
    {
        if(writer != null)
        {
            if(chart != null)
            {
                writer.WriteStartElement("", "");
                if(chart.HasPlotArea && (((MellaRio.Core.Spreadsheet.Charts.XlsChart)chart).PlotArea as MellaRio.Core.Spreadsheet.Charts.XlsChartPlotArea).HasManualLayout)
                    ChartXmlHelper.ayfe(writer, (((MellaRio.Core.Spreadsheet.Charts.XlsChart)chart).PlotArea as MellaRio.Core.Spreadsheet.Charts.XlsChartPlotArea).ManualLayout);
                int seriescount = chart.Series.Count, writtenseries = 0, groupindex = 0;
                MellaRio.Core.Spreadsheet.Charts.XlsChartSeries series = chart.Series;
                int piegroup = 0;
                bool hasSecondaryPie = false;
                // Finds the first pie series that is not on the primary axis. Its chart group is
                // held back so it can be written after the other groups.
                for(int index = 0; index < series.Count; ++index)
                {
                    MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerie)series[index];
                    if(serie.SerieType == MellaRio.ExcelChartType.Pie && !serie.UsePrimaryAxis)
                    {
                        piegroup = serie.ChartGroup;
                        hasSecondaryPie = true;
                        break;
                    }
                }
                int doughnutcount = 0, piecount = 0;
                for(int index = 0; index < series.Count; ++index)
                {
                    if(series[index].SerieType == MellaRio.ExcelChartType.Doughnut)
                        ++doughnutcount;
                    if(series[index].SerieType == MellaRio.ExcelChartType.Pie)
                        ++piecount;
                }
                // The reordering applies only when every series is a pie or a doughnut. Example:
                // with three series and piegroup 0, groupindex 0 is skipped to 1. If group 1
                // returns 2, the running total reaches 3 - 1 and the loop stops, and group 0 is
                // written last.
                if(hasSecondaryPie && doughnutcount + piecount == series.Count)
                {
                    // The loop stops only when the total returned by WriteSeriesGroup equals
                    // exactly seriescount - 1. This requires the other groups to account for every
                    // series but one.
                    while(writtenseries != seriescount - 1)
                    {
                        if(groupindex == piegroup)
                            ++groupindex;
                        writtenseries += this.WriteSeriesGroup(writer, chart, groupindex);
                        ++groupindex;
                    }
                    writtenseries += this.WriteSeriesGroup(writer, chart, piegroup);
                }
                else
                {
                    while(writtenseries != seriescount)
                    {
                        writtenseries += this.WriteSeriesGroup(writer, chart, groupindex);
                        ++groupindex;
                    }
                }
                // With no series written and no pivot table, an axId element is still written. It
                // holds two fixed literal values followed by the primary category and value axis
                // ids, and both ids are recorded as serialized.
                if(writtenseries == 0 && !chart.HasPivotTable)
                {
                    writer.WriteStartElement("c", "axId");
                    ChartXmlHelper.ayfe(writer, "val", "314677560");
                    ChartXmlHelper.ayfe(writer, "val", "314680120");
                    MellaRio.Core.Spreadsheet.Charts.XlsChartAxis axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryCategoryAxis;
                    ChartXmlHelper.ayfe(writer, "val", ((MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)axis).AxisId.ToString());
                    chart.SerializedAxisIds.Add(((MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)axis).AxisId);
                    axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryValueAxis;
                    ChartXmlHelper.ayfe(writer, "val", ((MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)axis).AxisId.ToString());
                    chart.SerializedAxisIds.Add(((MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)axis).AxisId);
                    writer.WriteEndElement();
                }
                else if(seriescount == 0 && chart.HasPivotTable)
                {
                    // The early return skips WriteAxes, WriteDataTable, the plot-area formatting
                    // and the closing call below. WriteChartAxes writes its own plot-area
                    // formatting and end elements.
                    this.WriteChartAxes(writer, chart, relations);
                    return;
                }
                this.WriteAxes(writer, chart, relations);
                this.WriteDataTable(writer, chart);
                if(chart.HasPlotArea)
                {
                    MellaRio.Core.IChartFrameFormat plotArea = chart.PlotArea;
                    ChartXmlHelper.ayfe(writer, (MellaRio.Core.IChartFillBorder)plotArea, chart, plotArea.IsBorderCornersRound);
                }
                writer.WriteEndElement();
            }
            else
                throw new ArgumentNullException("");
        }
        else
            throw new ArgumentNullException("");
    }

    /// <summary>
    /// Writes the pivot chart element, then the axis ids when the pivot type string passes both
    /// checks, and a series axis id when the third check passes. Primary axes and the data table
    /// follow under the same condition. It finishes with the plot-area formatting and two end
    /// elements, and it does no argument checks of its own.
    /// </summary>
    private void WriteChartAxes(System.Xml.XmlWriter writer,
                MellaRio.Core.Spreadsheet.Charts.XlsChart chart, RelationsCollection relations)
    {
        this.WritePivotChartElement(writer, chart);
        string pivotType = chart.PivotChartType.ToString();
        bool firstNoAxisType = pivotType.Contains("");
        bool secondNoAxisType = pivotType.Contains("");
        if(!firstNoAxisType && !secondNoAxisType)
        {
            MellaRio.Core.Spreadsheet.Charts.XlsChartAxis axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryCategoryAxis;
            ChartXmlHelper.ayfe(writer, "", axis.AxisId.ToString());
            axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimaryValueAxis;
            ChartXmlHelper.ayfe(writer, "", axis.AxisId.ToString());
            if(pivotType.Contains(""))
            {
                axis = (MellaRio.Core.Spreadsheet.Charts.XlsChartAxis)chart.PrimarySerieAxis;
                ChartXmlHelper.ayfe(writer, "", axis.AxisId.ToString());
            }
        }
        writer.WriteEndElement();
        if(!firstNoAxisType && !secondNoAxisType)
        {
            this.WritePrimaryAxes(writer, chart, relations);
            this.WriteDataTable(writer, chart);
        }
        if(chart.HasPlotArea)
        {
            MellaRio.Core.IChartFrameFormat plotArea = chart.PlotArea;
            ChartXmlHelper.ayfe(writer, (MellaRio.Core.IChartFillBorder)plotArea, chart, plotArea.IsBorderCornersRound);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Starts a pivotSource element and chooses its name from the pivot chart type's string. A type
    /// whose name contains "Pane" gives "_ChartPane", and any other type gives "_Chart". The chart
    /// type attribute is then written through WriteChartTypeAttribute.
    /// </summary>
    private void WritePivotChartType(System.Xml.XmlWriter writer,
            MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        if(writer != null)
        {
            if(chart != null)
            {
                writer.WriteStartElement("c", "pivotSource");
                string pivotName = ((MellaRio.Core.Spreadsheet.Charts.XlsChart)chart).PivotChartType.ToString();
                if(pivotName.Contains("Pane"))
                    ChartXmlHelper.ayfe(writer, "name", "_ChartPane");
                else
                    ChartXmlHelper.ayfe(writer, "name", "_Chart");
                this.WriteChartTypeAttribute(writer, chart);
            }
            else
                throw new ArgumentNullException("");
        }
        else
            throw new ArgumentNullException("");
    }
}
