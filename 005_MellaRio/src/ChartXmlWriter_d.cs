internal partial class ChartXmlWriter
{
    /// <summary>
    /// Writes the bar direction, the pivot chart type and, for cylinder, cone or pyramid types, a
    /// shape element. All three decisions come from the text of the pivot chart type's enum name,
    /// not from its numeric value.
    /// </summary>
    private void WriteChart(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        MellaRio.BaseFormatType baseType = default;
        MellaRio.TopFormatType topType = default;
        string typeName = default;
        MellaRio.ExcelChartType chartType = default;
        string direction;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException("chart");
        }

        writer.WriteStartElement("barDir", "barDir");
        // Because the enum name is matched as text, a type such as CylinderBarStacked gives the
        // "bar" direction here and also enters the shape branch below.
        typeName = chart.PivotChartType.ToString();
        direction = typeName.Contains("Bar") ? "bar" : "col";
        ChartTextWriter.WriteStringElement(writer, "val", direction);
        WritePivotChartType(writer, chart);

        // Only types whose names contain one of these three words get a shape element; any other
        // type ends after WritePivotChartType. Inside this branch, an enum member that contains
        // one of the words but is not listed in the switch raises ArgumentException.
        if (typeName.Contains("Cylinder") || typeName.Contains("Cone") || typeName.Contains("Pyramid"))
        {
            chartType = chart.PivotChartType;
            switch (chartType)
            {
                case MellaRio.ExcelChartType.CylinderClustered:
                case MellaRio.ExcelChartType.CylinderStacked:
                case MellaRio.ExcelChartType.Cylinder100PercentStacked:
                case MellaRio.ExcelChartType.CylinderBarClustered:
                case MellaRio.ExcelChartType.CylinderBarStacked:
                case MellaRio.ExcelChartType.CylinderBar100PercentStacked:
                case MellaRio.ExcelChartType.Cylinder3DClustered:
                    // The cylinder family has a circular base and a straight top, which
                    // WriteMarkerShape turns into "cyl".
                    baseType = MellaRio.BaseFormatType.Circle;
                    topType = MellaRio.TopFormatType.Straight;
                    break;

                case MellaRio.ExcelChartType.ConeClustered:
                case MellaRio.ExcelChartType.ConeStacked:
                case MellaRio.ExcelChartType.Cone100PercentStacked:
                case MellaRio.ExcelChartType.ConeBarClustered:
                case MellaRio.ExcelChartType.ConeBarStacked:
                case MellaRio.ExcelChartType.ConeBar100PercentStacked:
                case MellaRio.ExcelChartType.Cone3DClustered:
                    // The cone family has a circular base and a sharp top, which WriteMarkerShape
                    // turns into "cone".
                    baseType = MellaRio.BaseFormatType.Circle;
                    topType = MellaRio.TopFormatType.Sharp;
                    break;

                case MellaRio.ExcelChartType.PyramidClustered:
                case MellaRio.ExcelChartType.PyramidStacked:
                case MellaRio.ExcelChartType.Pyramid100PercentStacked:
                case MellaRio.ExcelChartType.PyramidBarClustered:
                case MellaRio.ExcelChartType.PyramidBarStacked:
                case MellaRio.ExcelChartType.PyramidBar100PercentStacked:
                case MellaRio.ExcelChartType.Pyramid3DClustered:
                    // The pyramid family has a rectangular base and a sharp top, which
                    // WriteMarkerShape turns into "pyramid".
                    baseType = MellaRio.BaseFormatType.Rectangle;
                    topType = MellaRio.TopFormatType.Sharp;
                    break;

                default:
                    throw new System.ArgumentException("Unsupported pivot chart type.");
            }

            this.WriteMarkerShape(writer, baseType, topType);
        }
    }

    /// <summary>
    /// Opens a "c" barChart element and fills it in a fixed order: the series of this serie's group
    /// (via WriteSerie), the gap width from the serie's format options, the chart's gap depth, the
    /// data-format shape and the axis ids. Only then is the element closed. Returns the number of
    /// series that WriteSerie reports as written.
    /// </summary>
    private int WriteChartGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        int written;
        MellaRio.Core.IChartFormat options;
        int gapWidth;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException("chart");
        }

        writer.WriteStartElement("barChart", "c");
        written = WriteSerie(writer, chart, serie);
        options = serie.Format.Options;
        gapWidth = options.GapWidth;
        // The gap width comes from the serie's own format options, so different chart groups can
        // carry different values.
        ChartTextWriter.WriteStringElement(writer, "gapWidth", gapWidth.ToString());
        WriteGapDepth(writer, chart);
        WriteDataFormat(writer, chart, serie);
        WriteAxisIds(writer, chart, serie);
        writer.WriteEndElement();
        return written;
    }

    /// <summary>
    /// The gap depth is read from the chart rather than the serie, so every bar chart group written
    /// for the same chart gets the same value.
    /// </summary>
    private void WriteGapDepth(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
    {
        int gapDepth;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }


        if (chart == null)
        {
            throw new System.ArgumentNullException("chart");
        }
        
        gapDepth = chart.GapDepth;
        ChartTextWriter.WriteStringElement(writer, "gapDepth", gapDepth.ToString());
    }

    /// <summary>
    /// Maps a base shape and a top shape to the shape text. For a circular base, Straight gives
    /// "cyl", while Sharp and Trunc both give "cone". For any other base, Straight gives "box",
    /// Sharp gives "pyramid" and Trunc gives "pyramidTrunc". If topType matches none of the cases,
    /// shape keeps its default and is passed to WriteStringElement unchanged.
    /// </summary>
    private void WriteMarkerShape(System.Xml.XmlWriter writer, MellaRio.BaseFormatType baseType, MellaRio.TopFormatType topType)
    {
        string shape = default;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (baseType == MellaRio.BaseFormatType.Circle)
        {
            switch (topType)
            {
                case MellaRio.TopFormatType.Straight:
                    shape = "cyl";
                    break;

                case MellaRio.TopFormatType.Sharp:
                    shape = "cone";
                    break;

                case MellaRio.TopFormatType.Trunc:
                    shape = "cone";
                    break;
            }
        }
        else
        {
            switch (topType)
            {
                case MellaRio.TopFormatType.Straight:
                    shape = "box";
                    break;

                case MellaRio.TopFormatType.Sharp:
                    shape = "pyramid";
                    break;

                case MellaRio.TopFormatType.Trunc:
                    shape = "pyramidTrunc";
                    break;
            }
        }

        ChartTextWriter.WriteStringElement(writer, "shape", shape);
    }

    /// <summary>
    /// Writes a shape element from the serie's data format, using the same base/top mapping as
    /// WriteMarkerShape with one difference: circle plus straight is written as "cylinder" here,
    /// not "cyl". For example, BarType Rectangle with BarTopType Trunc gives "pyramidTrunc".
    /// </summary>
    private void WriteDataFormat(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        string shape;
        MellaRio.BaseFormatType baseType = default;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException("chart");
        }

        // This step needs serie.Format to be an XlsChartSerieDataFormat. Otherwise the as-cast
        // yields null and reading BarTopType throws NullReferenceException.
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat format = serie.Format as MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat;
        MellaRio.TopFormatType topType = format.BarTopType;
        baseType = format.BarType;
        shape = null;
        switch (topType)
        {
            case MellaRio.TopFormatType.Straight:
                shape = baseType == MellaRio.BaseFormatType.Circle ? "cylinder" : "box";
                break;

            case MellaRio.TopFormatType.Sharp:
                shape = baseType == MellaRio.BaseFormatType.Circle ? "cone" : "pyramid";
                break;

            case MellaRio.TopFormatType.Trunc:
                shape = baseType == MellaRio.BaseFormatType.Circle ? "cone" : "pyramidTrunc";
                break;
        }

        ChartTextWriter.WriteStringElement(writer, "shape", shape);
    }

    /// <summary>
    /// Writes a direction flag, the serie shape and the vary-colors setting, then the group's
    /// series items, with WriteSeriesLabels as the per-series callback. Returns the count from
    /// WriteSeriesItems.
    /// </summary>
    private int WriteSerie(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        string serieType;
        string direction;
        int written;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException("chart");
        }

        serieType = serie.SerieType.ToString();
        // The flag is "1" when the serie type's enum name contains "Line" and "0" otherwise. For
        // example, a type named LineMarkers gives "1".
        if (serieType.Contains("Line"))
        {
            direction = "1";
        }
        else
        {
            direction = "0";
        }

        ChartTextWriter.WriteStringElement(writer, "barDir", direction);
        WriteSerieShape(writer, serie);
        WriteVaryColors(writer, serie);
        written = this.WriteSeriesItems(writer, chart, serie, new ChartSerieWriter(WriteSeriesLabels));
        return written;
    }

    /// <summary>
    /// Writes one serie, then every later entry of the chosen list that shares its ChartGroup,
    /// calling serieWriter once for each. Returns how many were written, which is at least 1 when
    /// it returns normally. For example, with list groups [0, 1, 0, 1] and a group-1 serie on the
    /// addition-order path, FindSerieIndex returns 1, entries 1 and 3 are written, and the result
    /// is 2.
    /// </summary>
    private int WriteSeriesItems(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, ChartSerieWriter serieWriter)
    {
        int chartGroup = default;
        System.Collections.Generic.IList<MellaRio.Core.IChartSerie> additionOrder = default;
        MellaRio.Core.IChartSeries series = default;
        System.Collections.Generic.IList<MellaRio.Core.IChartSerie> list = default;
        int index, written = default, i = default, count = default;
        MellaRio.Core.Spreadsheet.Charts.XlsChartSerie current = default;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (chart == null)
        {
            throw new System.ArgumentNullException("chart");
        }

        if (serie == null)
        {
            throw new System.ArgumentNullException("serie");
        }

        if (serieWriter == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        chartGroup = serie.ChartGroup;
        additionOrder = chart.Series.AdditionOrder;
        series = chart.Series;
        // When AdditionOrder and Series hold different counts, the Series collection itself is
        // used. Passing the same object on to FindSerieIndex is what makes it use serie.Index
        // directly.
        if (additionOrder.Count != chart.Series.Count)
        {
            list = chart.Series;
        }
        else
        {
            list = additionOrder;
        }

        index = this.FindSerieIndex(serie, list, series);
        // The serie is replaced by the entry at the found index. On the addition-order path this
        // is the first series of the group, not necessarily the one passed in.
        serie = list[index] as MellaRio.Core.Spreadsheet.Charts.XlsChartSerie;
        serieWriter(writer, serie);
        written = 1;

        // The loop starts after the start index, so entries before it are never written. When the
        // start is the group's first member, each member of the group is written exactly once.
        for (count = list.Count, i = index + 1; i < count; i++)
        {
            current = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerie)list[i];
            if (current.ChartGroup != chartGroup)
            {
                continue;
            }

            serieWriter(writer, current);
            written++;
        }

        return written;
    }

    /// <summary>
    /// When list is the very object passed as series, returns serie.Index without searching.
    /// Otherwise it scans list from the start and returns the position of the first entry whose
    /// ChartGroup equals the serie's, or -1 if none matches.
    /// </summary>
    private int FindSerieIndex(MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, System.Collections.Generic.IList<MellaRio.Core.IChartSerie> list, MellaRio.Core.IChartSeries series)
    {
        // This is a reference comparison: an AdditionOrder holding the same members in the same
        // order still takes the scanning branch.
        if (!object.ReferenceEquals(series, list))
        {
            for (var i = 0; i < list.Count; i++)
            {
                if ((list[i] as MellaRio.Core.Spreadsheet.Charts.XlsChartSerie).ChartGroup == serie.ChartGroup)
                {
                    return i;
                }
            }
        }
        else
        {
            return serie.Index;
        }

        return -1;
    }

    /// <summary>
    /// Writes a code from "0" to "3", under an element named "gapWidth", chosen by the serie type.
    /// </summary>
    private void WriteSerieShape(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
    {
        MellaRio.ExcelChartType serieType = default;
        string value;

        if (writer == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (serie == null)
        {
            throw new System.ArgumentNullException("serie");
        }

        serieType = serie.SerieType;
        // The three XlsChart checks are tried in order, and the first one that returns true picks
        // the code. If none returns true, the code is "3".
        if (MellaRio.Core.Spreadsheet.Charts.XlsChart.agf(serieType))
        {
            value = "0";
        }
        else if (MellaRio.Core.Spreadsheet.Charts.XlsChart.agg(serieType))
        {
            value = "1";
        }
        else if (MellaRio.Core.Spreadsheet.Charts.XlsChart.agh(serieType))
        {
            value = "2";
        }
        else
        {
            value = "3";
        }

        ChartTextWriter.WriteStringElement(writer, "gapWidth", value);
    }
}
