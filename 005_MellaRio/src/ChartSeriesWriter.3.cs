/*
 * Writes a chart's legend, its legend entries, pivot 3D chart info and 3D view settings as XML
 * through an XmlWriter. Each method checks its arguments for null, opens one element, fills it
 * with child values through ChartXmlHelper.ayfe overloads and closes it. WriteLegend hands each
 * legend entry to WriteLegendEntry and the legend's text to WriteTextArea. WriteChartInfo and
 * WriteView3D write nothing when the chart is not a pivot 3D chart or not a 3D chart.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartSeriesWriter
{
    /// <summary>
    /// Writes children in a fixed order: position, entries, layout, the include-in-layout flag,
    /// frame format, then text area. The legend is repeatedly cast to XlsChartLegend, so any other
    /// IChartLegend implementation throws InvalidCastException.
    /// </summary>
    private void WriteLegend(XmlWriter writer, IChartLegend legend, XlsChart chart)
    {
        LegendPositionType position;
        LegendData legendData;
        string positionName;
        IChartLegendEntries entries;
        IWorkbook workbook;
        int index, count;

        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        if (legend == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));

        position = legend.Position;
        switch (position)
        {
            case LegendPositionType.NotDocked:
                // Reads chart.Legend here rather than the legend argument. If the legend data or
                // its fap array is null, no position child is written.
                legendData = ((XlsChartLegend)chart.Legend).dgz;
                if (legendData == null || legendData.fap == null)
                {
                    break;
                }

                // Byte 16 of fap is shifted right by one to drop its low bit. For example, fap[16]
                // = 6 gives 3, which maps to r. An array of 16 bytes or fewer writes no position.
                if (legendData.fap.Length > 16)
                {
                    int placement = legendData.fap[16] >> 1;

                    switch (placement)
                    {
                        case 0:
                            positionName = XLSXLegendPosition.b.ToString();
                            break;

                        case 1:
                            positionName = XLSXLegendPosition.tr.ToString();
                            break;

                        case 2:
                            positionName = XLSXLegendPosition.t.ToString();
                            break;

                        case 3:
                            positionName = XLSXLegendPosition.r.ToString();
                            break;

                        case 4:
                            positionName = XLSXLegendPosition.l.ToString();
                            break;

                        // Any placement above 4 falls back to the same r value as case 3.
                        default:
                            positionName = XLSXLegendPosition.r.ToString();
                            break;

                    }
                    ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 7), positionName);
                }
                break;
            default:
                // The cast keeps the numeric value, so the name written is whichever
                // XLSXLegendPosition member shares the underlying value of the LegendPositionType.
                XLSXLegendPosition xlsxPosition = (XLSXLegendPosition)position;
                ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 7), xlsxPosition.ToString());
                break;
        }

        entries = legend.LegendEntries;
        workbook = chart.Workbook;
        // The count is read once before the loop. Each entry is passed its zero-based index, which
        // WriteLegendEntry writes out as the entry's identifier.
        for (index = 0, count = entries.Count; index < count; index++)
        {
            this.WriteLegendEntry(writer, entries[index], index, workbook);
        }

        // An auto-positioned legend gets an empty element. Otherwise a ManualLayout is built from
        // the legend's stored coordinates.
        if (((XlsChartLegend)legend).AutoPosition)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
            writer.WriteEndElement();
        }
        else
        {
            ManualLayout layout = new ManualLayout();

            if (((XlsChartLegend)legend).InnerLayoutTarget)
            {
                layout.avfp = RecordTableEnumerator.b("", 7);
            }

            // Each coordinate is set only when non-negative and is divided by 4000 to form a
            // fraction. For example, Height 1000 becomes "0.25". The invariant culture keeps '.'
            // as the decimal separator whatever the thread culture is.
            if (((XlsChartLegend)legend).Height >= 0)
            {
                layout.avfx = (((XlsChartLegend)legend).Height / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (((XlsChartLegend)legend).Width >= 0)
            {
                layout.avfw = (((XlsChartLegend)legend).Width / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (((XlsChartLegend)legend).X >= 0)
            {
                layout.avfu = (((XlsChartLegend)legend).X / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (((XlsChartLegend)legend).Y >= 0)
            {
                layout.avfv = (((XlsChartLegend)legend).Y / 4000d).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // The height and width mode strings are set when IsHMode or IsWMode is false, but the
            // X and Y mode strings are set when IsXMode or IsYMode is true. Each also requires its
            // coordinate to be non-negative.
            if (!((XlsChartLegend)legend).IsHMode && ((XlsChartLegend)legend).Height >= 0)
            {
                layout.avft = RecordTableEnumerator.b("", 7);
            }

            if (!((XlsChartLegend)legend).IsWMode && ((XlsChartLegend)legend).Width >= 0)
            {
                layout.avfs = RecordTableEnumerator.b("", 7);
            }

            if (((XlsChartLegend)legend).IsXMode && ((XlsChartLegend)legend).X >= 0)
            {
                layout.avfq = RecordTableEnumerator.b("", 7);
            }

            if (((XlsChartLegend)legend).IsYMode && ((XlsChartLegend)legend).Y >= 0)
            {
                layout.avfr = RecordTableEnumerator.b("", 7);
            }

            ChartXmlHelper.ayfe(writer, layout);
        }

        // The same element is written in both branches; only the constant value passed differs.
        if (legend.IncludeInLayout)
        {
            ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        else
        {
            ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }

        // The frame format is cast to IChartFillBorder and written with false as the final
        // argument.
        ChartXmlHelper.ayfe(writer, (IChartFillBorder)((XlsChartLegend)legend).FrameFormat, chart, false);

        bool isDefaultParagraph = ((ChartTextArea)legend.TextArea).ParagraphType == ChartParagraphType.Default;

        // Text properties are written only for a text area whose paragraph type is Default; 10 is
        // passed as the numeric argument.
        if (isDefaultParagraph)
        {
            this.WriteTextArea(writer, legend.TextArea, workbook, 10d);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Entries that are neither deleted nor formatted produce no output at all. The rest get an
    /// element carrying their index, a deleted flag when deleted, and their text area when
    /// formatted.
    /// </summary>
    private void WriteLegendEntry(XmlWriter writer, IChartLegendEntry entry, int index, IWorkbook workbook)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }

        if (entry == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }

        if (entry.IsDeleted || entry.IsFormatted)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
            ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 19), index.ToString());

            if (entry.IsDeleted)
            {
                ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 19), true);
            }

            if (entry.IsFormatted)
            {
                this.WriteTextArea(writer, entry.TextArea, workbook, 10d);
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns without writing unless the chart is a pivot 3D chart. The three string values each
    /// depend on the same test of whether the pivot chart type is one of the two Surface3D types.
    /// </summary>
    private void WriteChartInfo(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }

        if (chart.IsPivot3DChart == false)
        {
            return;
        }

        string first;
        if (chart.PivotChartType == ExcelChartType.Surface3D || chart.PivotChartType == ExcelChartType.Surface3DNoColor)
        {
            first = RecordTableEnumerator.b("", 14);
        }
        else
        {
            first = RecordTableEnumerator.b("", 14);
        }

        string second;
        if (chart.PivotChartType == ExcelChartType.Surface3D || chart.PivotChartType == ExcelChartType.Surface3DNoColor)
        {
            second = RecordTableEnumerator.b("", 14);
        }
        else
        {
            second = RecordTableEnumerator.b("", 14);
        }

        string third;
        if (chart.PivotChartType == ExcelChartType.Surface3D || chart.PivotChartType == ExcelChartType.Surface3DNoColor)
        {
            third = RecordTableEnumerator.b("", 14);
        }
        else
        {
            third = RecordTableEnumerator.b("", 14);
        }

        // Writes the children in this order: first, second, a false flag, then third.
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 14), first);
        ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 14), second);
        ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 14), false);
        ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 14), third);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns without writing anything for charts that are not 3D.
    /// </summary>
    private void WriteView3D(XmlWriter writer, XlsChart chart)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        if (chart == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }

        XlsChartFormat format;
        int rotation, elevation, heightPercent, depthPercent, perspective;
        if (chart.IsChart3D == false)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        format = chart.XlsChartFormat;

        // Elevation is written only when the format's elevation is not the default. Height percent
        // is written only when auto-scaling is off, and rotation only when the rotation is not the
        // default.
        if (!format.IsDefaultElevation)
        {
            elevation = chart.Elevation;
            ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 12), elevation.ToString());
        }

        if (!chart.AutoScaling)
        {
            heightPercent = chart.HeightPercent;
            ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 12), heightPercent.ToString());
        }

        if (!format.IsDefaultRotation)
        {
            rotation = chart.Rotation;
            ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 12), rotation.ToString());
        }

        // Depth percent, the right-angle-axes flag and perspective are written for every 3D chart.
        depthPercent = chart.DepthPercent;
        ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 12), depthPercent.ToString());
        ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 12), chart.RightAngleAxes);
        // The stored perspective is doubled before writing. For example, 15 is written as "30".
        perspective = chart.Perspective * 2;
        ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("", 12), perspective.ToString());

        writer.WriteEndElement();
    }
}
