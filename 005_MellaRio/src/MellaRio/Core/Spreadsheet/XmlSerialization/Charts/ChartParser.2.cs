/*
 * Reads one chart series element from chart XML into a new XlsChartSerie, which is added to the
 * given chart and returned. Each of the four methods adds the serie to chart.Series first, lets
 * ParseSeriesHeader read its opening part, then walks the child elements and hands each known
 * local name to a helper parser or a ParseValues call. Unknown elements and non-element nodes are
 * skipped, and the loop ends on the first end element, which is then consumed so the caller
 * continues at the next sibling. Each helper must move the reader past the element it handled, or
 * the loop would dispatch on the same node again.
 */
using MellaRio.Core.Spreadsheet.Charts;
using System.Xml;
using System;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts {
    public partial class ChartParser {
        /// <summary>
        /// Dispatches a fixed set of child names to fill, marker, label, trendline, error bar,
        /// value and data point readers, for any chart type given by the caller.
        /// </summary>
        private XlsChartSerie ParseSeries(XmlReader reader, XlsChart chart, ExcelChartType chartType, RelationsCollection rels, WorksheetReader2 drawings)
        {
            // Both null checks pass ChartTextConstants.SerieNode rather than the parameter's own
            // name as the exception argument, so the message does not tell reader and chart apart.
            if (reader == null)
                throw new System.ArgumentNullException(ChartTextConstants.SerieNode);
            if (chart == null)
                throw new System.ArgumentNullException(ChartTextConstants.SerieNode);
            // The serie is added to the chart before any parsing, so it stays in chart.Series even
            // if a later step throws; the cast throws InvalidCastException if Add returns another
            // series type.
            XlsChartSerie serie = (XlsChartSerie)chart.Series.Add(chartType);
            ParseSeriesHeader(reader, serie, rels);
            // The book's data holder is fetched once and shared by the fill and marker readers
            // below.
            ChartContext holder = serie.ParentBook.DataHolder;
            // Reused as the out target of every ParseValues call; each call assigns it again, so a
            // value from an earlier element never leaks into a later branch.
            object[] enteredValues = null;
            // Stops at the first end element, normally the series' closing tag; an end element
            // nested deeper would have to be consumed by a helper or reader.Skip first.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case ChartTextConstants.Idx:
                            {
                                // The adapter exposes only the line, shadow and 3D parts of the
                                // series format to the shape fill reader; the two null arguments
                                // leave the other parts out.
                                ChartFrameFormatAdapter format = new ChartFrameFormatAdapter(serie.Format.LineProperties, null, null, serie.Format.Shadow, serie.Format.Format3D);
                                ChartBorderReader.ReadShapeFill(reader, format, holder, rels);
                                break;
                            }
                        case ChartTextConstants.Order:
                            this.ParseSeriesMarker(reader, serie, drawings, holder, rels);
                            break;
                        case ChartTextConstants.Tx:
                            ParseDataLabels(reader, serie);
                            break;
                        case ChartTextConstants.SpPr:
                            ParseTrendline(reader, serie, rels);
                            break;
                        case ChartTextConstants.Marker:
                            ParseErrorBars(reader, serie, rels);
                            break;
                        case ChartTextConstants.DPt:
                            serie.CategoryLabels = this.ParseValues(reader, serie, out enteredValues);
                            // Category labels and their directly entered array are both stored
                            // whenever present, so a series can hold a reference and literal
                            // labels at once.
                            if (enteredValues != null)
                                serie.EnteredDirectlyCategoryLabels = enteredValues;
                            break;
                        case ChartTextConstants.DLbls:
                            serie.Values = this.ParseValues(reader, serie, out enteredValues);
                            // Literal values are kept only when ParseValues found no reference, so
                            // a reference wins when both appear.
                            if (enteredValues != null && serie.Values == null)
                                serie.EnteredDirectlyValues = enteredValues;
                            break;
                        case ChartTextConstants.Trendline:
                            ParseDataPoint(reader, serie, rels);
                            break;
                        case ChartTextConstants.ErrBars:
                            {
                                // The boolean is written straight to IsSmoothedLine, so false
                                // clears smoothing as well as true setting it; the cast throws if
                                // the series format is not an XlsChartSerieDataFormat.
                                bool bbb = ChartBorderReader.ReadBooleanValue(reader);
                                XlsChartSerieDataFormat format = (XlsChartSerieDataFormat)serie.Format;
                                format.IsSmoothedLine = bbb;
                                break;
                            }
                        default:
                            // Skip moves past the whole element with its children, which keeps the
                            // loop advancing on names it does not know.
                            reader.Skip();
                            break;
                    }
                }
                else
                    reader.Skip();
            }
            // Consumes the end element that stopped the loop, leaving the reader on the node after
            // the series.
            reader.Read();
            return serie;
        }

        /// <summary>
        /// Always creates a Bubble series and, unlike the other methods, first checks that the
        /// reader sits on an element named ChartTextConstants.LabelRef, throwing XmlException
        /// otherwise.
        /// </summary>
        private XlsChartSerie ParseBubbleSeries(XmlReader reader, XlsChart chart, RelationsCollection rels)
        {
            // Shared out target for the three ParseValues calls; each call overwrites it.
            object[] holder = null;
            if (reader == null)
                throw new ArgumentNullException(ChartTextConstants.SerieNode);
            if (chart == null)
                throw new ArgumentNullException(ChartTextConstants.SerieNode);
            // The name check runs before the series is added, so a wrong starting element leaves
            // chart.Series unchanged.
            if (reader.LocalName != ChartTextConstants.LabelRef)
                throw new XmlException(ChartTextConstants.SerieNode);
            XlsChartSerie serie = (XlsChartSerie)chart.Series.Add(ExcelChartType.Bubble);
            ParseSeriesHeader(reader, serie, rels);
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case ChartTextConstants.Idx:
                            ParseDataLabels(reader, serie);
                            break;
                        case ChartTextConstants.Order:
                            ParseTrendline(reader, serie, rels);
                            break;
                        case ChartTextConstants.Tx:
                            ParseErrorBars(reader, serie, rels);
                            break;
                        case ChartTextConstants.SpPr:
                            // Here and in the next case the directly entered array is stored
                            // whenever non-null, even when a reference was also returned.
                            serie.CategoryLabels = this.ParseValues(reader, serie, out holder);
                            if (holder != null)
                                serie.EnteredDirectlyCategoryLabels = holder;
                            break;
                        case ChartTextConstants.InvertIfNegative:
                            serie.Values = this.ParseValues(reader, serie, out holder);
                            if (holder != null)
                                serie.EnteredDirectlyValues = holder;
                            break;
                        case ChartTextConstants.Bubble3D:
                            // Bubble sizes are parsed with the same ParseValues routine as values
                            // and categories and stored in serie.Bubbles.
                            serie.Bubbles = this.ParseValues(reader, serie, out holder);
                            if (holder != null)
                                serie.EnteredDirectlyCategoryLabels = holder;
                            break;
                        case ChartTextConstants.DLbls:
                            // Only a true value changes the format; false leaves Is3DBubbles as it
                            // already was.
                            bool bbb = ChartBorderReader.ReadBooleanValue(reader);
                            if (bbb)
                                serie.Format.Is3DBubbles = true;
                            break;
                        case ChartTextConstants.Trendline:
                            ParseDataPoint(reader, serie, rels);
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
                else
                    reader.Skip();
            }
            // Moves past the closing element so the caller resumes at the next sibling.
            reader.Read();
            return serie;
        }

        /// <summary>
        /// Same loop as ParseSeries, but fill is read through an adapter over the whole data
        /// format, the data holder is fetched per use, and the ParseValues calls get an extra name
        /// argument.
        /// </summary>
        private XlsChartSerie ParseSeriesWithBook(XmlReader reader, XlsChart chart, ExcelChartType chartType, RelationsCollection rels, WorksheetReader2 drawings)
        {
            object[] holder = null;
            if (reader == null)
                throw new System.ArgumentNullException(ChartTextConstants.SerieNode);
            if (chart == null)
                throw new System.ArgumentNullException(ChartTextConstants.SerieNode);
            XlsChartSerie serie = (XlsChartSerie)chart.Series.Add(chartType);
            ParseSeriesHeader(reader, serie, rels);
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case ChartTextConstants.Idx:
                            {
                                // This cast throws if the series format is not an
                                // XlsChartSerieDataFormat, before any fill is read.
                                XlsChartSerieDataFormat dataFormat = (XlsChartSerieDataFormat)serie.Format;
                                ChartContext context = serie.ParentBook.DataHolder;
                                // Unlike ParseSeries, the adapter wraps the whole data format
                                // rather than chosen parts of it.
                                ChartSeriesDataFormatAdapter format = new ChartSeriesDataFormatAdapter(dataFormat);
                                ChartBorderReader.ReadShapeFill(reader, format, context, rels);
                                break;
                            }
                        case ChartTextConstants.Order:
                            this.ParseSeriesMarker(reader, serie, drawings, serie.ParentBook.DataHolder, rels);
                            break;
                        case ChartTextConstants.Tx:
                            ParseDataLabels(reader, serie);
                            break;
                        case ChartTextConstants.SpPr:
                            ParseTrendline(reader, serie, rels);
                            break;
                        case ChartTextConstants.Marker:
                            ParseErrorBars(reader, serie, rels);
                            break;
                        case ChartTextConstants.DLbls:
                            // ChartTextConstants.LabelRef and, below, ChartTextConstants.Value are
                            // passed to the four-argument ParseValues overload, which the other
                            // methods do not use.
                            serie.CategoryLabels = this.ParseValues(reader, serie, out holder, ChartTextConstants.LabelRef);
                            if (holder != null)
                                serie.EnteredDirectlyCategoryLabels = holder;
                            break;
                        case ChartTextConstants.Trendline:
                            serie.Values = this.ParseValues(reader, serie, out holder, ChartTextConstants.Value);
                            // Literal values are stored whenever present here, even when a
                            // reference was returned too, unlike ParseSeries and ParseSeriesCore.
                            if (holder != null)
                                serie.EnteredDirectlyValues = holder;
                            break;
                        case ChartTextConstants.ErrBars:
                            {
                                // As in ParseSeries, the value read replaces IsSmoothedLine in
                                // both directions.
                                bool bbb = ChartBorderReader.ReadBooleanValue(reader);
                                XlsChartSerieDataFormat format2 = (XlsChartSerieDataFormat)serie.Format;
                                format2.IsSmoothedLine = bbb;
                                break;
                            }
                        case ChartTextConstants.Smooth:
                            ParseDataPoint(reader, serie, rels);
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
                else
                    reader.Skip();
            }
            // Consumes the series end element before returning.
            reader.Read();
            return serie;
        }

        /// <summary>
        /// Smallest of the four readers, handling only marker, data labels, category labels, values
        /// and data points; every other child is skipped, so fill, trendline and error bar elements
        /// are ignored here.
        /// </summary>
        private XlsChartSerie ParseSeriesCore(XmlReader reader, XlsChart chart, ExcelChartType chartType, RelationsCollection rels, WorksheetReader2 drawings)
        {
            object[] holder = null;
            if (reader == null)
                throw new System.ArgumentNullException(ChartTextConstants.SerieNode);
            if (chart == null)
                throw new System.ArgumentNullException(ChartTextConstants.SerieNode);
            XlsChartSerie serie = (XlsChartSerie)chart.Series.Add(chartType);
            ParseSeriesHeader(reader, serie, rels);
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case ChartTextConstants.Marker:
                            // The data holder is read from the parent book at each marker element
                            // rather than cached.
                            this.ParseSeriesMarker(reader, serie, drawings, serie.ParentBook.DataHolder, rels);
                            break;
                        case ChartTextConstants.DLbls:
                            ParseDataLabels(reader, serie);
                            break;
                        case ChartTextConstants.LabelRef:
                            // A null holder leaves any earlier EnteredDirectlyCategoryLabels in
                            // place, so a second label element only replaces the literals when it
                            // supplies some.
                            serie.CategoryLabels = this.ParseValues(reader, serie, out holder);
                            if (holder != null)
                                serie.EnteredDirectlyCategoryLabels = holder;
                            break;
                        case ChartTextConstants.Value:
                            serie.Values = this.ParseValues(reader, serie, out holder);
                            // As in ParseSeries, literal values are kept only when no reference
                            // was parsed; for example, a reference plus cached numbers sets Values
                            // and leaves EnteredDirectlyValues unchanged.
                            if (holder != null && serie.Values == null)
                                serie.EnteredDirectlyValues = holder;
                            break;
                        case ChartTextConstants.DPt:
                            ParseDataPoint(reader, serie, rels);
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
                else
                    reader.Skip();
            }
            // Reads past the end element so the caller's loop sees the next sibling.
            reader.Read();
            return serie;
        }
    }
}
