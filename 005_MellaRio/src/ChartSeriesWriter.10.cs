/*
 * Emits chart parts as XML through a caller-supplied XmlWriter. The methods open an element and
 * write child values through ChartXmlHelper.SaveValueTag. The type-specific option writers route
 * series output through WriteSerieDataLabels and return whatever value it passes back from
 * WriteSeriesInGroup. WriteSeriesCollection instead writes every series of the chart itself and
 * returns the series count. WriteDataLabels writes the per-point labels of one series before its
 * series-wide labels.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartSeriesWriter
{
	private void WriteChartHeader(System.Xml.XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new System.ArgumentNullException("writer");

		if (chart == null)
			throw new System.ArgumentNullException("chart");

		writer.WriteStartElement("RoundedCorners", "");
		ChartXmlHelper.SaveValueTag(writer, "RoundedCorners", true);
	}

	/// <summary>
	/// Wraps the output of WriteSerieDataLabels in one element and returns its result unchanged.
	/// WriteEndElement comes after that call so the series content lands inside the element.
	/// </summary>
	private int WriteWrappedSerie(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new System.ArgumentNullException("writer");

		int value;
		if (chart == null)
			throw new System.ArgumentNullException("chart");

		writer.WriteStartElement("", "");
		value = WriteSerieDataLabels(writer, chart, serie);

		writer.WriteEndElement();
		return value;
	}

	private void WriteChartGrouping(System.Xml.XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new System.ArgumentNullException("writer");

		string value;
		if (chart == null)
			throw new System.ArgumentNullException("chart");

		writer.WriteStartElement("", "");

		// Only a pivot chart type of PieOfPie yields "1". Every other chart type yields "0".
		if (chart.PivotChartType != ExcelChartType.PieOfPie)
			value = "0";
		else
			 value = "1";

		ChartXmlHelper.SaveValueTag(writer, "AutoTitleDeleted", value);
		ChartXmlHelper.SaveValueTag(writer, "AutoTitleDeleted", true);
	}

	private int WriteBarOfPieOptions(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		string type;
		int value;
		int splitValue;
		IChartFormat format;
		if (writer == null)
			throw new System.ArgumentNullException("writer");

		if (chart == null)
			throw new System.ArgumentNullException("chart");

		writer.WriteStartElement("Overlap", "");

		if (serie.SerieType == ExcelChartType.PieOfPie)
			type = "";
		else
			type = "";
		ChartXmlHelper.SaveValueTag(writer, "Overlap", type);

		// Series output is placed after the leading value tag and before the format options, so
		// the children keep that order.
		value = WriteSerieDataLabels(writer, chart, serie);

		// Gap width, split and second-size values come from the series format options, not from
		// the chart.
		format = serie.Format.Options;
		ChartXmlHelper.SaveValueTag(writer, "Gapwidth", format.GapWidth.ToString());

		splitValue = format.SplitValue;
		// A split value of zero omits both split tags. Any other value writes the split type, cast
		// to XLSXSplitType and written by name, followed by the value; for example, 3 writes "3".
		if (splitValue != 0)
		{
			ChartXmlHelper.SaveValueTag(writer, "", ((XLSXSplitType)format.SplitType).ToString());
			ChartXmlHelper.SaveValueTag(writer, "", splitValue.ToString());
		}

		// The second pie size is written whether or not a split was written.
		ChartXmlHelper.SaveValueTag(writer, "", format.PieSecondSize.ToString());
		writer.WriteElementString("//a:MellaRio.Base.Drawing.Chart.MaxX//a:MellaRio.Base.Drawing.Chart.MaxY//a:MellaRio.Base.Drawing.Chart.MinX//a:MellaRio.Base.Drawing.Chart.MinY//a:MellaRio.Base.Drawing.Chart.PieSharpExplosion", "", string.Empty);
		writer.WriteEndElement();
		return value;
	}

	private void WriteVaryColors(System.Xml.XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
			throw new System.ArgumentNullException("writer");

		if (chart == null)
			throw new System.ArgumentNullException("chart");

		writer.WriteStartElement("/ProCessProperty", "");
		ChartXmlHelper.SaveValueTag(writer, "/ProCessProperty", true);
		ChartXmlHelper.SaveValueTag(writer, "/ProCessProperty", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
	}

	private int WriteSeriesCollection(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int count;
		XlsChartSeries series;
		bool value;
		XlsChartFormat format;

		if (writer == null)
			throw new System.ArgumentNullException("writer");

		if (chart == null)
			throw new System.ArgumentNullException("chart");

		writer.WriteStartElement("a:MellaRio.Base.Drawing.Chart.UpDownBars", "");

		series = chart.Series;
		count = series.Count;
		// Every series in the chart is written, in index order, regardless of the serie argument,
		// which is used only for the drop bars and axis ids.
		for (int i = 0; i < count; i++)
			WriteLineSeries(writer, (XlsChartSerie)series[i]);

		// Only the first primary format decides whether the extra element is written. It must be a
		// chart line whose line style is HiLow, so a line format with any other drop-line style
		// writes nothing here.
		format = chart.PrimaryFormats[0];
		value = (format.IsChartChartLine && format.LineStyle == DropLineStyleType.HiLow);

		if (value)
		{
			writer.WriteElementString("a:MellaRio.Base.Drawing.Chart.GapWidth", "", string.Empty);
		}

		// Drop bars and then axis ids follow the series inside the same element.
		WriteDropBars(writer, chart, serie);
		WriteAxisIds(writer, chart, serie);

		writer.WriteEndElement();
		return series.Count;
	}

	private int WriteDoughnutOptions(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int sliceAngle;
		IChartFormat format;
		int donutHoleSize;

		if (writer == null)
			throw new System.ArgumentNullException("writer");

		if (chart == null)
			throw new System.ArgumentNullException("chart");

		writer.WriteStartElement("", "");

		// Series output comes first, then the first slice angle and the hole size, each written as
		// integer text.
		int totalCount = WriteSerieDataLabels(writer, chart, serie);

		format = serie.Format.Options;
		sliceAngle = format.FirstSliceAngle;
		ChartXmlHelper.SaveValueTag(writer, "FirstSliceAngle", sliceAngle.ToString());

		donutHoleSize = format.DoughnutHoleSize;
		ChartXmlHelper.SaveValueTag(writer, "DoughnutHoleSize", donutHoleSize.ToString());

		writer.WriteEndElement();
		return totalCount;
	}

	private int WriteSerieDataLabels(System.Xml.XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new System.ArgumentNullException("writer");

		if (chart == null)
			throw new System.ArgumentNullException("chart");

		// Vary-colors output for the series comes before the grouped series, which
		// WriteSeriesInGroup writes using WriteSeriesPercent as its per-series callback.
		WriteVaryColors(writer, serie);
		return WriteSeriesInGroup(writer, chart, serie, new SerieWriteCallback(WriteSeriesPercent));
	}

	private void WriteDataLabels(System.Xml.XmlWriter writer, IChartDataLabels labels, XlsChartSerie serie)
	{
		XlsChart chart;
		XlsChartDataPointsCollection points;
		XlsChartDataLabels defaultLabels;
		int count;
		System.Collections.IEnumerator enumerator;
		System.IDisposable disposable;
		int index;
		XlsChartDataPoint dataLabels;

		if (writer == null)
			throw new System.ArgumentNullException("writer");

		if (labels == null)
			throw new System.ArgumentNullException("");

		if (serie == null)
			throw new System.ArgumentNullException("");

		writer.WriteStartElement("DLblS", "");

		chart = serie.ParentChart;
		points = (XlsChartDataPointsCollection)serie.DataPoints;
		defaultLabels = (XlsChartDataLabels)points.DefaultDataPoint.DataLabels;
		// When defined points exist, a non-default point that has labels writes its own labels.
		// Otherwise, if the default labels have a manual layout, the default labels are written at
		// that point's index. A point matching neither case writes nothing.
		count = points.DeninedDPCount;
		if (count > 0)
		{
			enumerator = points.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					dataLabels = (XlsChartDataPoint)enumerator.Current;

					if (!dataLabels.IsDefault && dataLabels.HasDataLabels)
						WriteDataLabels(writer, dataLabels.DataLabels, dataLabels.Index, chart);
					else if (defaultLabels.HasManualLayout)
						WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, dataLabels.Index, chart);
				}
			}
			finally
			{
				// Disposes the enumerator only if it implements IDisposable, which is the same
				// step foreach takes.
				disposable = enumerator as System.IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}
		else if (defaultLabels.HasManualLayout)
		{
			// With no defined points, the default labels are written once per value index, so 4
			// values write indexes 0 to 3; with no values, nothing is written.
			if (serie.Values.Count > 0)
			{
				for (index = 0; index < serie.Values.Count; ++index)
					WriteDataLabels(writer, serie.DataPoints.DefaultDataPoint.DataLabels, index, chart);
			}
		}

		// Whether the number format is written depends on the default labels, not on the labels
		// argument.
		if (defaultLabels.NumberFormat != null)
		{
			WriteSeriesLabelFormat(writer, serie);
		}

		// The labels argument is written last, after every per-point entry and before the element
		// closes.
		WriteDataLabels(writer, labels, chart);
		writer.WriteEndElement();
	}
}
