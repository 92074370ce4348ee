/*
 * Fills an XlsChart from a chart element of spreadsheet chart XML by reading the same buffered
 * node several times. ParseChartCore copies the chart node into a stream. It then rewinds the
 * stream and opens a new reader for each of three passes: GetAxisIds collects scatter axis ids,
 * ParseChart reads the chart using those ids, and ParsePlotArea sends each plot-area child to a
 * parser for its chart type. The chart-type parsers share a series-index map, which is applied to
 * chart.Series at the end. For 100-percent-stacked chart types, the value axis units and set
 * limits are then multiplied by 100.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    partial class ChartParser
    {
        #region Methods

        #region Private
        /// <summary>
        /// Walks sibling elements until an end element and counts the recognized chart-type
        /// elements. Only scatterChart adds entries: the ids from GetScatterLine, followed by the
        /// ScatterMarkers type. Every other element is skipped whole. For example, barChart
        /// followed by scatterChart gives a count of 2, so the scatter entries are kept. A lone
        /// scatterChart gives a count of 1, so an empty collection is returned.
        /// </summary>
        private AxisIdCollection GetAxisIds(XmlReader reader)
        {
            int chartTypesCount = 0;
            AxisIdCollection axisIds = new AxisIdCollection();
            // Starts at the enum default and is overwritten by each match; only the scatter case
            // reads it back.
            ExcelChartType destinationType = new ExcelChartType();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "bubbleChart":
                            chartTypesCount += 1;
                            destinationType = ExcelChartType.Bubble;
                            reader.Skip();
                            break;
                        case "scatterChart":
                            chartTypesCount += 1;
                            destinationType = ExcelChartType.ScatterMarkers;
                            // No Skip follows, so GetScatterLine has to move the reader past the
                            // scatterChart element for the loop to advance.
                            axisIds.Add(GetScatterLine(reader));
                            axisIds.Add(destinationType);
                            break;
                        case "areaChart":
                            chartTypesCount += 1;
                            destinationType = ExcelChartType.AreaStacked;
                            reader.Skip();
                            break;
                        case "barChart":
                            chartTypesCount += 1;
                            destinationType = ExcelChartType.BarClustered;
                            reader.Skip();
                            break;
                        case "lineChart":
                            chartTypesCount += 1;
                            destinationType = ExcelChartType.Line;
                            reader.Skip();
                            break;
                        case "pieChart":
                            chartTypesCount += 1;
                            destinationType = ExcelChartType.Pie;
                            reader.Skip();
                            break;
                        case "surfaceChart":
                            chartTypesCount += 1;
                            destinationType = ExcelChartType.SurfaceContour;
                            reader.Skip();
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
            }

            // With fewer than two chart-type elements the collected ids are discarded and a new
            // empty collection is returned in their place.
            if (chartTypesCount < 2)
            {
                axisIds = new AxisIdCollection();
            }

            return axisIds;
        }

        /// <summary>
        /// Checks the arguments, then makes three passes over a buffered copy of the chart node.
        /// The order matters: axis ids are gathered before ParseChart needs them, and the percent
        /// scaling runs last, after the plot-area parsers have set the axes and the chart type.
        /// </summary>
        private void ParseChartCore(XmlReader reader, XlsChart chart, RelationsCollection relations, WorksheetReader2 converters)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            if (chart == null)
            {
                throw new ArgumentNullException("chart");
            }
            // The reader must already sit on the chart element; any other element name raises an
            // XmlException.
            if (reader.LocalName != "chart")
            {
                throw new XmlException("Unexpected xml tag.");
            }

            ExcelChartType destinationType = default(ExcelChartType);
            XlsChartValueAxis valueAxis = default(XlsChartValueAxis);
            // Buffering the node lets it be read more than once. Each pass resets Position to 0
            // and builds a fresh reader, so no pass depends on where an earlier one stopped.
            Stream stream = ShapeParser.ReadNodeAsStream(reader);
            stream.Position = 0;
            reader = UtilityMethods.CreateReader(stream);
            // Moves the new reader onto the first node of the buffered XML before a pass starts.
            reader.Read();
            AxisIdCollection axisIds = this.GetAxisIds(reader);
            stream.Position = 0;
            reader = UtilityMethods.CreateReader(stream);
            reader.Read();
            // Passes the ids from the first pass; when the chart has a single chart type this
            // collection is empty.
            this.ParseChart(reader, chart, relations, converters, axisIds);
            stream.Position = 0;
            reader = UtilityMethods.CreateReader(stream);
            reader.Read();
            this.ParsePlotArea(reader, chart, relations, converters);
            // Read only after ParseChart and ParsePlotArea have both run, so it reflects the type
            // they set on the chart.
            destinationType = chart.DestinationType;
            // Only the fourteen 100-percent-stacked types listed fall through to the scaling
            // below; every other type returns with the axes unchanged.
            switch (destinationType)
            {
                case ExcelChartType.Bar100PercentStacked:
                case ExcelChartType.Bar3D100PercentStacked:
                case ExcelChartType.Column100PercentStacked:
                case ExcelChartType.Column3D100PercentStacked:
                case ExcelChartType.Line100PercentStacked:
                case ExcelChartType.LineMarkers100PercentStacked:
                case ExcelChartType.Area100PercentStacked:
                case ExcelChartType.Area3D100PercentStacked:
                case ExcelChartType.Cone100PercentStacked:
                case ExcelChartType.ConeBar100PercentStacked:
                case ExcelChartType.Pyramid100PercentStacked:
                case ExcelChartType.PyramidBar100PercentStacked:
                case ExcelChartType.Cylinder100PercentStacked:
                case ExcelChartType.CylinderBar100PercentStacked:
                    break;
                default:
                    return;
            }
            XlsChartValueAxis primary = chart.PrimaryValueAxis as XlsChartValueAxis;
            if (primary != null)
            {
                // Each value that is set is multiplied by 100; for example, a MajorUnit of 0.25
                // becomes 25. Units of zero or below stay as read.
                if (primary.MajorUnit > 0d)
                {
                    primary.MajorUnit = 100d * primary.MajorUnit;
                }
                if (primary.MinorUnit > 0d)
                {
                    primary.MinorUnit = 100d * primary.MinorUnit;
                }
                // CrossesAt is scaled only when the crossing point is fixed and nonzero; a
                // CrossesAt of 0 stays 0 either way.
                if (!primary.IsAutoCross && primary.CrossesAt != 0d)
                {
                    primary.CrossesAt = 100d * primary.CrossesAt;
                }
                // MaxValue and MinValue are scaled only when they are not automatic.
                if (!primary.IsAutoMax)
                {
                    primary.MaxValue = 100d * primary.MaxValue;
                }
                if (!primary.IsAutoMin)
                {
                    primary.MinValue = 100d * primary.MinValue;
                }
            }
            // Applies the same scaling rules to the secondary value axis, using the valueAxis
            // local.
            valueAxis = chart.SecondaryValueAxis as XlsChartValueAxis;
            if (valueAxis != null)
            {
                if (valueAxis.MajorUnit > 0d)
                {
                    valueAxis.MajorUnit = 100d * valueAxis.MajorUnit;
                }
                if (valueAxis.MinorUnit > 0d)
                {
                    valueAxis.MinorUnit = 100d * valueAxis.MinorUnit;
                }
                if (!valueAxis.IsAutoCross && valueAxis.CrossesAt != 0d)
                {
                    valueAxis.CrossesAt = 100d * valueAxis.CrossesAt;
                }
                if (!valueAxis.IsAutoMax)
                {
                    valueAxis.MaxValue = 100d * valueAxis.MaxValue;
                }
                if (!valueAxis.IsAutoMin)
                {
                    valueAxis.MinValue = 100d * valueAxis.MinValue;
                }
            }
        }

        /// <summary>
        /// Reads the plot-area children in document order until it reaches an end element or runs
        /// out of nodes. Each case hands the element to its parser, which is expected to consume
        /// it. The chart-type parsers all write into the shared seriesIndexes map, which is applied
        /// once after the loop.
        /// </summary>
        private void ParsePlotArea(XmlReader reader, XlsChart chart, RelationsCollection relations, WorksheetReader2 provider)
        {
            IChartFrameFormat frame = chart.PlotArea;
            ChartContext context = chart.DataHolder.GetChartContext();
            Dictionary<int, int> seriesIndexes = new Dictionary<int, int>();
            // Taken before HasPlotArea is reset below, so the layout and spPr cases can write the
            // rounded-corner flag back onto the plot area.
            bool roundCorners = chart.PlotArea != null ? chart.PlotArea.IsBorderCornersRound : false;
            // The plot area counts as present only if a layout or spPr element turns it on again.
            chart.HasPlotArea = false;
            bool hasShapeProperties = false;

            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                // Skipping each non-element node lets the loop advance past whitespace and other
                // nodes that are not elements.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case "layout":
                        if (!chart.HasPlotArea)
                        {
                            chart.HasPlotArea = true;
                        }
                        chart.PlotArea.IsBorderCornersRound = roundCorners;
                        // The manual layout is reached through a cast to XlsChartPlotArea, so
                        // PlotArea must be of that type at this point.
                        ChartBorderReader.ReadShapeProperties(reader, (chart.PlotArea as XlsChartPlotArea).ManualLayout, chart.ParentWorkbook.DataHolder);
                        break;
                    case "dateAx":
                        ParseDateAxis(reader, chart);
                        break;
                    case "spPr":
                        hasShapeProperties = true;
                        if (!chart.HasPlotArea)
                        {
                            chart.HasPlotArea = true;
                        }
                        // Read again after HasPlotArea is set, so the adapter wraps the current
                        // plot area's border, interior, fill, shadow and 3-D format.
                        frame = chart.PlotArea;
                        chart.PlotArea.IsBorderCornersRound = roundCorners;
                        ChartFrameFormatAdapter adapter = new ChartFrameFormatAdapter(frame.Border as XlsChartBorder, frame.Interior as XlsChartInterior, frame.Fill as IGradientFill, frame.Shadow, frame.Format3D);
                        ChartBorderReader.ReadShapeFill(reader, adapter, context, relations);
                        break;
                    case "areaChart":
                        ParseAreaChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "area3DChart":
                        ParseArea3DChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "barChart":
                        ParseBarChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "bar3DChart":
                        ParseBar3DChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "lineChart":
                        ParseLineChart(reader, chart, relations, seriesIndexes, provider);
                        break;
                    case "line3DChart":
                        ParseLine3DChart(reader, chart, relations, seriesIndexes, provider);
                        break;
                    case "pieChart":
                    // The 2-D and 3-D pie elements share one parser.
                    case "pie3DChart":
                        ParsePieChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "doughnutChart":
                        ParseDoughnutChart(reader, chart, relations, seriesIndexes);
                        break;
                    // ofPieChart is sent to the doughnut parser as well.
                    case "ofPieChart":
                        ParseDoughnutChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "surfaceChart":
                        ParseSurfaceChart(reader, chart, relations, seriesIndexes, provider);
                        break;
                    case "surface3DChart":
                        ParseSurface3DChart(reader, chart, relations, seriesIndexes, provider);
                        break;
                    case "bubbleChart":
                        ParseBubbleChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "scatterChart":
                        ParseScatterChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "radarChart":
                        ParseRadarChart(reader, chart, relations, seriesIndexes);
                        break;
                    case "catAx":
                        ParseCategoryAxis(reader, chart, relations, seriesIndexes);
                        break;
                    case "valAx":
                        ParseValueAxis(reader, chart, relations, seriesIndexes, provider);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }

            // When no spPr was present, an opaque white fill is replaced with
            // ColorConstants.EmptyColor. When an spPr was present, its white fill is kept.
            if (!hasShapeProperties && chart.PlotArea.Fill != null && chart.PlotArea.Fill.ForeColor == Color.FromArgb(255, 255, 255, 255))
            {
                chart.PlotArea.Fill.ForeColor = ColorConstants.EmptyColor;
            }

            XlsChartSeries series = chart.Series;
            // Applied only after every chart-type element has added its entries to the map.
            series.Update(seriesIndexes);
        }

        /// <summary>
        /// Overload that reads the chart with an empty axis id collection.
        /// </summary>
        private void ParseChart(XmlReader reader, XlsChart chart, RelationsCollection relations, WorksheetReader2 converters)
        {
            ParseChart(reader, chart, relations, converters, new AxisIdCollection());
        }
        #endregion

        #endregion
    }
}
