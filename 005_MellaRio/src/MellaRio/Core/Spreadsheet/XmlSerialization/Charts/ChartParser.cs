/*
 * Reads chart XML for a legend, its per-entry overrides, the 3-D view settings and a series' error
 * bars into the chart object model. Each method checks its arguments, confirms the reader is on
 * the expected element, and steps inside it. It then dispatches child elements by local name,
 * skipping non-element nodes and unknown names whole, and finishes with a Read past the closing
 * tag. Name-to-case dictionaries are built on first use and kept in LookupTables fields for reuse
 * by later calls. ParseLegend hands entry children to ParseLegendEntries, and both pass text
 * children to ParseTextArea with the same worksheet reader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Expects the reader on the legend's start element; children update the legend in place
        /// and nothing is returned.
        /// </summary>
        private void ParseLegend(XmlReader reader, IChartLegend legend, XlsChart chart, RelationsCollection relations)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (legend == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 19));
            }

            // A reader on any other element throws XmlException instead of reading another
            // element's children as legend data.
            if (reader.LocalName != RecordTableEnumerator.GetString("", 0))
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 19));
            }

            // IsEmptyElement has to be captured before Read, because Read moves the reader off the
            // start tag; an empty legend has no children, so the loop below is skipped.
            bool isEmpty = reader.IsEmptyElement;
            reader.Read();
            // Fetched once so that the entry parser and text-area parser read through the same
            // worksheet reader.
            WorksheetReader2 worksheetReader = chart.ParentWorkbook.DataHolder.GetReader();
            // The font name is cleared before the children are read; a text-area child parsed
            // later in the loop can set it again.
            legend.TextArea.FontName = "";
            if (!isEmpty)
            {
                // Each branch must consume its whole child element, by Skip or by a child parser,
                // or the reader would never reach the legend's end tag and the loop would not
                // advance.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }

                    string name = reader.LocalName;
                    // The table is built on the first call and reused afterwards; its six names
                    // map to 0 through 5, matching the switch cases below.
                    if (LookupTables.LegendKeys == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                        dictionary.Add(RecordTableEnumerator.GetString("", 7), 0);
                        dictionary.Add(RecordTableEnumerator.GetString("", 8), 1);
                        dictionary.Add(RecordTableEnumerator.GetString("", 9), 2);
                        dictionary.Add(RecordTableEnumerator.GetString("", 10), 3);
                        dictionary.Add(RecordTableEnumerator.GetString("", 11), 4);
                        dictionary.Add(RecordTableEnumerator.GetString("", 12), 5);
                        LookupTables.LegendKeys = dictionary;
                    }

                    int value;
                    // Names missing from the table, or a null name, are skipped together with
                    // their descendants.
                    if (name == null || !LookupTables.LegendKeys.TryGetValue(name, out value))
                    {
                        reader.Skip();
                        continue;
                    }

                    switch (value)
                    {
                        case 0:
                            {
                                string position = ChartBorderReader.ReadAttributeValue(reader);
                                // The attribute is parsed case-sensitively into XLSXLegendPosition
                                // and then cast by underlying value to LegendPositionType; an
                                // unknown name makes Enum.Parse throw ArgumentException.
                                legend.Position = (LegendPositionType)(XLSXLegendPosition)Enum.Parse(typeof(XLSXLegendPosition), position, false);
                                break;
                            }
                        case 1:
                            this.ParseLegendEntries(reader, legend, worksheetReader);
                            break;
                        case 2:
                            {
                                ChartTextArea2 textArea = legend.TextArea as ChartTextArea2;
                                this.ParseTextArea(reader, textArea, worksheetReader);
                                break;
                            }
                        case 3:
                            {
                                // Wraps the legend frame's existing border, interior, fill, shadow
                                // and 3-D objects in an adapter and passes it to the shared
                                // shape-fill reader.
                                IChartFrameFormat frameFormat = (legend as XlsChartLegend).FrameFormat;
                                ChartFrameFormat frame = new ChartFrameFormatAdapter(frameFormat.Border as XlsChartBorder, frameFormat.Interior as XlsChartInterior, frameFormat.Fill as IGradientFill, frameFormat.Shadow, frameFormat.Format3D);
                                ChartContext context = chart.ParentWorkbook.DataHolder;
                                ChartBorderReader.ReadShapeFill(reader, frame, context, relations);
                                break;
                            }
                        case 4:
                            {
                                // The layout values arrive as strings in a TextFields holder;
                                // parts 1 to 4 become X, Y, Width and Height, and parts 5 to 9
                                // become the mode flags.
                                TextFields layout = new TextFields();
                                ChartBorderReader.ReadShapeProperties(reader, layout, chart.ParentWorkbook.DataHolder);
                                XlsChartLegend chartLegend = legend as XlsChartLegend;
                                // Each coordinate is parsed with the invariant culture, so '.' is
                                // always the decimal separator, then scaled by 4000 and rounded by
                                // adding 0.5 before the truncating cast. For example, "0.25" gives
                                // 1000.5, stored as 1000, and "0.12345" gives 494.3, stored as
                                // 494. A missing or empty part leaves the existing value
                                // unchanged.
                                if (!string.IsNullOrEmpty(layout.TextPart1))
                                {
                                    chartLegend.X = (int)(double.Parse(layout.TextPart1, CultureInfo.InvariantCulture) * 4000.0 + 0.5);
                                }

                                if (!string.IsNullOrEmpty(layout.TextPart2))
                                {
                                    chartLegend.Y = (int)(double.Parse(layout.TextPart2, CultureInfo.InvariantCulture) * 4000.0 + 0.5);
                                }

                                if (!string.IsNullOrEmpty(layout.TextPart3))
                                {
                                    chartLegend.Width = (int)(double.Parse(layout.TextPart3, CultureInfo.InvariantCulture) * 4000.0 + 0.5);
                                }

                                if (!string.IsNullOrEmpty(layout.TextPart4))
                                {
                                    chartLegend.Height = (int)(double.Parse(layout.TextPart4, CultureInfo.InvariantCulture) * 4000.0 + 0.5);
                                }

                                // Each flag is computed by calling Equals on the fixed string, so
                                // a null part yields false rather than throwing. As a result, a
                                // missing part sets IsHMode and IsWMode to true and the other
                                // three flags to false.
                                chartLegend.InnerLayoutTarget = RecordTableEnumerator.GetString("", 2).Equals(layout.TextPart5);
                                chartLegend.IsHMode = !RecordTableEnumerator.GetString("", 3).Equals(layout.TextPart9);
                                chartLegend.IsWMode = !RecordTableEnumerator.GetString("", 4).Equals(layout.TextPart8);
                                chartLegend.IsXMode = RecordTableEnumerator.GetString("", 5).Equals(layout.TextPart6);
                                chartLegend.IsYMode = RecordTableEnumerator.GetString("", 6).Equals(layout.TextPart7);
                                break;
                            }
                        case 5:
                            // IncludeInLayout is stored as the inverse of the boolean that is
                            // read.
                            legend.IncludeInLayout = !ChartBorderReader.ReadBooleanValue(reader);
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
            }

            // Moves past the legend's end tag so the caller continues at the next sibling.
            reader.Read();
        }

        /// <summary>
        /// Child elements are applied in document order to the entry chosen by entryIndex, which
        /// starts at 0. Delete or text children that come before any index child therefore act on
        /// entry 0, and an index child redirects only the siblings after it.
        /// </summary>
        private void ParseLegendEntries(XmlReader reader, IChartLegend legend, WorksheetReader2 worksheetReader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 2));
            }

            if (legend == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 2));
            }

            if (reader.LocalName != RecordTableEnumerator.GetString("", 5))
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 2));
            }

            reader.Read();
            int entryIndex = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string text = reader.LocalName;
                if (text == RecordTableEnumerator.GetString("", 6))
                {
                    string indexText = ChartBorderReader.ReadAttributeValue(reader);
                    // Parsed with the current culture; non-numeric text throws FormatException,
                    // and the value is then used directly as an index into LegendEntries.
                    entryIndex = int.Parse(indexText);
                }
                else if (text == RecordTableEnumerator.GetString("", 3))
                {
                    bool isDeleted = ChartBorderReader.ReadBooleanValue(reader);
                    // Marks only the entry selected by the most recent index child as deleted or
                    // kept.
                    legend.LegendEntries[entryIndex].IsDeleted = isDeleted;
                }
                else if (text == RecordTableEnumerator.GetString("", 4))
                {
                    ChartTextArea2 textArea = legend.LegendEntries[entryIndex].TextArea as ChartTextArea2;
                    this.ParseTextArea(reader, textArea, worksheetReader);
                }
                else
                {
                    reader.Skip();
                }
            }

            reader.Read();
        }

        /// <summary>
        /// Builds a fresh Chart3D record from the view element's children and returns it; this
        /// method does not attach the record to the chart.
        /// </summary>
        private Chart3DRecord ParseChart3D(XmlReader reader, XlsChart chart)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 9));
            }

            if (chart == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 9));
            }

            if (reader.LocalName != RecordTableEnumerator.GetString("", 15))
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 9));
            }

            reader.Read();
            // The factory creates the record by its type code, and the result is cast to the
            // concrete record class.
            Chart3DRecord val = (Chart3DRecord)BiffRecordFactory.CreateRecord(TBIFFRecord.Chart3D);
            // The default of 15 is set before the children are read and stays in place unless a
            // height child overwrites it.
            val.HeightPercent = 15;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string text = reader.LocalName;
                if (LookupTables.Chart3DKeys == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                    dictionary.Add(RecordTableEnumerator.GetString("", 9), 0);
                    dictionary.Add(RecordTableEnumerator.GetString("", 10), 1);
                    dictionary.Add(RecordTableEnumerator.GetString("", 11), 2);
                    dictionary.Add(RecordTableEnumerator.GetString("", 12), 3);
                    dictionary.Add(RecordTableEnumerator.GetString("", 13), 4);
                    dictionary.Add(RecordTableEnumerator.GetString("", 14), 5);
                    LookupTables.Chart3DKeys = dictionary;
                }

                int value;
                if (text == null || !LookupTables.Chart3DKeys.TryGetValue(text, out value))
                {
                    reader.Skip();
                    continue;
                }

                switch (value)
                {
                    case 0:
                        {
                            string elevation = ChartBorderReader.ReadAttributeValue(reader);
                            // short.Parse accepts negative elevations, and values outside the
                            // short range throw OverflowException.
                            val.Elevation = short.Parse(elevation);
                            break;
                        }
                    case 1:
                        {
                            // A depth child also turns perspective off on the record, in addition
                            // to setting the depth.
                            val.HasPerspective = false;
                            string depth = ChartBorderReader.ReadAttributeValue(reader);
                            // ushort.Parse rejects negative text and values above 65535 by
                            // throwing, and rotation and gap width below behave the same way.
                            val.DepthPercent = ushort.Parse(depth);
                            break;
                        }
                    case 2:
                        {
                            string rotation = ChartBorderReader.ReadAttributeValue(reader);
                            val.Rotation = ushort.Parse(rotation);
                            break;
                        }
                    case 3:
                        {
                            string gapWidth = ChartBorderReader.ReadAttributeValue(reader);
                            val.GapWidth = ushort.Parse(gapWidth);
                            break;
                        }
                    case 4:
                        {
                            string rightAngleAxes = ChartBorderReader.ReadAttributeValue(reader);
                            // XmlConvert.ToBoolean accepts the XML Schema forms "true", "false",
                            // "1" and "0" and throws FormatException for anything else.
                            val.RightAngleAxes = XmlConvert.ToBoolean(rightAngleAxes);
                            break;
                        }
                    case 5:
                        {
                            string heightPercent = ChartBorderReader.ReadAttributeValue(reader);
                            // The height is halved with integer division before it is stored, so
                            // "100" becomes 50 and "75" becomes 37.
                            val.HeightPercent = (ushort)(int.Parse(heightPercent) / 2);
                            break;
                        }
                    default:
                        reader.Skip();
                        break;
                }
            }

            // Steps past the end tag before returning the record, so the caller resumes at the
            // next sibling.
            reader.Read();
            return val;
        }

        /// <summary>
        /// errorBars and errorBarsSource hold the bars that are currently being filled, and array
        /// holds the values returned by the most recent plus or minus range read.
        /// </summary>
        private void ParseErrorBars(XmlReader reader, XlsChartSerie serie, RelationsCollection relations)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 19));
            }

            if (serie == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
            }

            if (reader.LocalName != RecordTableEnumerator.GetString("", 17))
            {
                throw new XmlException(RecordTableEnumerator.GetString("", 19));
            }

            reader.Read();
            IChartErrorBars errorBars = null;
            XlsWorkbook xlsBook = serie.ParentBook;
            ChartContext dataHolder = xlsBook.DataHolder;
            object[] array = null;
            SeriesErrorBarsSource errorBarsSource = null;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                string text = reader.LocalName;
                if (LookupTables.ErrorBarsKeys == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                    dictionary.Add(RecordTableEnumerator.GetString("", 19), 0);
                    dictionary.Add(RecordTableEnumerator.GetString("", 20), 1);
                    dictionary.Add(RecordTableEnumerator.GetString("", 21), 2);
                    dictionary.Add(RecordTableEnumerator.GetString("", 22), 3);
                    dictionary.Add(RecordTableEnumerator.GetString("", 23), 4);
                    dictionary.Add(RecordTableEnumerator.GetString("", 24), 5);
                    dictionary.Add(RecordTableEnumerator.GetString("", 25), 6);
                    dictionary.Add(RecordTableEnumerator.GetString("", 26), 7);
                    LookupTables.ErrorBarsKeys = dictionary;
                }

                int value;
                if (text == null || !LookupTables.ErrorBarsKeys.TryGetValue(text, out value))
                {
                    reader.Skip();
                    continue;
                }

                switch (value)
                {
                    case 0:
                        {
                            string direction = ChartBorderReader.ReadAttributeValue(reader);
                            // Only the fixed direction string selects the X bars; any other value
                            // selects the Y bars. Either way the matching Has flag on the series
                            // is set first, and then its bars object is taken.
                            if (direction == RecordTableEnumerator.GetString("", 27))
                            {
                                serie.HasErrorBarsX = true;
                                errorBars = serie.ErrorBarsX;
                            }
                            else
                            {
                                serie.HasErrorBarsY = true;
                                errorBars = serie.ErrorBarsY;
                            }

                            errorBarsSource = errorBars as SeriesErrorBarsSource;
                            break;
                        }
                    case 1:
                        {
                            string include = ChartBorderReader.ReadAttributeValue(reader);
                            // An include child that arrives before any direction child defaults to
                            // the Y bars, so the cases after it have a target.
                            if (errorBars == null)
                            {
                                serie.HasErrorBarsY = true;
                                errorBars = serie.ErrorBarsY;
                                errorBarsSource = errorBars as SeriesErrorBarsSource;
                            }

                            // The include value is parsed case-insensitively here, whereas the
                            // type below is parsed case-sensitively.
                            errorBars.Include = (ErrorBarIncludeType)Enum.Parse(typeof(ErrorBarIncludeType), include, true);
                            break;
                        }
                    case 2:
                        {
                            string text2 = ChartBorderReader.ReadAttributeValue(reader);
                            // Cases 2, 3, 6 and 7 use errorBars directly, so they expect a
                            // direction or include child to have set it earlier. The parsed
                            // XLSXErrorBarType is cast by underlying value to ErrorBarType.
                            XLSXErrorBarType xLSXErrorBarType = (XLSXErrorBarType)Enum.Parse(typeof(XLSXErrorBarType), text2, false);
                            errorBars.Type = (ErrorBarType)xLSXErrorBarType;
                            break;
                        }
                    case 3:
                        // HasCap is stored as the inverse of the boolean that is read.
                        errorBars.HasCap = !ChartBorderReader.ReadBooleanValue(reader);
                        break;
                    case 4:
                        {
                            // ReadErrorBarRange returns the range and also passes back its values
                            // through array. The range is assigned only when the bars report no
                            // cached values, but the values are always passed to SetPlusValues.
                            IXLSRange plusRange = this.ReadErrorBarRange(reader, xlsBook, out array, errorBars);
                            if (!((SeriesErrorBarsSource)errorBars).HasCachedValues())
                            {
                                errorBars.PlusRange = plusRange;
                            }

                            errorBarsSource.SetPlusValues(array);
                            break;
                        }
                    case 5:
                        {
                            // Mirrors the plus case: the minus range is set only when there are no
                            // cached values, and the values are always passed to SetMinusValues.
                            IXLSRange minusRange = this.ReadErrorBarRange(reader, xlsBook, out array, errorBars);
                            if (!((SeriesErrorBarsSource)errorBars).HasCachedValues())
                            {
                                errorBars.MinusRange = minusRange;
                            }

                            errorBarsSource.SetMinusValues(array);
                            break;
                        }
                    case 6:
                        errorBars.NumberValue = ChartBorderReader.ReadDoubleValue(reader);
                        break;
                    case 7:
                        {
                            // Only the border, shadow and 3-D options are wrapped, and null is
                            // passed for the interior and fill slots of the adapter.
                            ChartFrameFormat frame = new ChartFrameFormatAdapter(errorBars.Border as XlsChartBorder, null, null, errorBars.Shadow as ChartShadow, errorBars.Chart3DOptions as Format3D);
                            ChartBorderReader.ReadShapeFill(reader, frame, dataHolder, relations, true);
                            // Passes the values left by the most recent range child as plus values
                            // again; this is null if no range child came before.
                            errorBarsSource.SetPlusValues(array);
                            break;
                        }
                    default:
                        reader.Skip();
                        break;
                }
            }

            // Receives whichever bars were selected, after every child element has been applied
            // and before the reader moves past the end tag.
            this.CompleteErrorBars(errorBars);
            reader.Read();
        }
    }
}
