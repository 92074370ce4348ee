/*
 * Writes chart and series elements for an XlsChart through an XmlWriter. Each method first rejects
 * a null writer or chart with ArgumentNullException. Element names and most fixed values come from
 * RecordTableEnumerator.b, called with string.Empty and a key local to the method. WriteChart,
 * WriteChartGroup, WriteChartSection and WriteNamedChart open an element and write a chart-type
 * value from WriteChartType3 into it, and they return with that element still open. The series
 * methods open an element and fill it with series content and then the WriteSeriesAxes output.
 * They close the element and return the integer from the callback-driven WriteSeries overload.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System;
using System.Xml;

internal partial class ChartXmlWriter2
{
	/// <summary>
	/// Picks one of four values from chart.PivotChartType and writes it as a single element. The
	/// tests run in order, so a type that passes IsPivotScatterLines is never tested against the
	/// scatter checks. A type that fails all three tests gets the last value.
	/// </summary>
	private void WriteChartType3(XmlWriter writer, XlsChart chart)
	{
		// Every name and value in this method comes from RecordTableEnumerator.b called with this
		// key.
		int stringKey = 6;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		ExcelChartType chartType = chart.PivotChartType;
		string value;
		if (XlsChart.IsPivotScatterLines(chartType))
		{
			value = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		else if (XlsChart.IsScatterMarkers(chartType))
		{
			value = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		else if (XlsChart.IsScatterLines(chartType))
		{
			value = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		else
		{
			value = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b(string.Empty, stringKey), value);
	}

	/// <summary>
	/// Opens an element with a namespace and writes the chart-type element as its first child. No
	/// end element is written, so the element is still open on return and later writes go inside
	/// it.
	/// </summary>
	private void WriteChart(XmlWriter writer, XlsChart chart)
	{
		int stringKey = 6;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		WriteChartType3(writer, chart);
	}

	/// <summary>
	/// Wraps the output of WriteSeriesBody and then WriteSeriesAxes in one element. It closes that
	/// element and returns the value WriteSeriesBody produced.
	/// </summary>
	private int WriteSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int stringKey = 15;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		int result = WriteSeriesBody(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Follows the same steps as WriteChart under its own key: it opens an element, writes the
	/// chart type, and returns with the element open.
	/// </summary>
	private void WriteChartGroup(XmlWriter writer, XlsChart chart)
	{
		int stringKey = 1;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		WriteChartType3(writer, chart);
	}

	/// <summary>
	/// Matches WriteSeries step for step under its own key: body, then axes, then end element. This
	/// order places the axes inside the element after the body.
	/// </summary>
	private int WriteSeriesEntry(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int stringKey = 17;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		int result = WriteSeriesBody(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Writes the series type and vary-colors content, then passes the series to the four-argument
	/// WriteSeries overload with WritePieSeries as the callback. That overload's return value is
	/// passed back unchanged. No element is opened here, so the caller supplies the wrapper.
	/// </summary>
	private int WriteSeriesBody(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int stringKey = 1;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		WriteSerieType(writer, serie);
		WriteVaryColors(writer, serie);
		int result = this.WriteSeries(writer, chart, serie, new SerieWriteCallback(WritePieSeries));
		return result;
	}

	/// <summary>
	/// Works like WriteSeriesBody but uses WriteLineSeries as the callback. When chart.IsChartStock
	/// is true, it skips the series type and vary-colors content.
	/// </summary>
	private int WriteStockSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int stringKey = 10;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (!chart.IsChartStock)
		{
			WriteSerieType(writer, serie);
			WriteVaryColors(writer, serie);
		}
		int result = this.WriteSeries(writer, chart, serie, new SerieWriteCallback(WriteLineSeries));
		return result;
	}

	/// <summary>
	/// Opens an element, writes the chart type, then writes a second fixed element. The opened
	/// element is left open on return.
	/// </summary>
	private void WriteChartSection(XmlWriter writer, XlsChart chart)
	{
		int stringKey = 15;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		WriteChartType3(writer, chart);
		ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
	}

	/// <summary>
	/// Wraps the WriteStockSeries output and the axes in one element and returns the
	/// WriteStockSeries result.
	/// </summary>
	private int WriteSeriesGroup(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int stringKey = 9;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		int result = WriteStockSeries(writer, chart, serie);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Uses the same sequence as WriteChartSection under its own key; the outer element stays open
	/// on return.
	/// </summary>
	private void WriteNamedChart(XmlWriter writer, XlsChart chart)
	{
		int stringKey = 19;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		string elementName = RecordTableEnumerator.b(string.Empty, stringKey);
		writer.WriteStartElement(elementName, RecordTableEnumerator.b(string.Empty, stringKey));
		WriteChartType3(writer, chart);
		ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
	}

	/// <summary>
	/// Writes one series block whose element name depends on chart.IsChartStock. Inside it, in
	/// order, come the WriteStockSeries output, the series properties, optional marker, hi-low and
	/// drop-line content, and the axes.
	/// </summary>
	private int WriteSeriesFormat(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int stringKey = 5;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		string elementName;
		if (chart.IsChartStock)
		{
			elementName = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		else
		{
			elementName = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		writer.WriteStartElement(elementName, RecordTableEnumerator.b(string.Empty, stringKey));
		int result = WriteStockSeries(writer, chart, serie);
		this.WriteSeriesProperties(writer, chart, serie);
		// serie.Format must be an XlsChartSerieDataFormat, or the cast throws
		// InvalidCastException. When IsMarker is true, one fixed element is added.
		XlsChartSerieDataFormat dataFormat = (XlsChartSerieDataFormat)serie.Format;
		if (dataFormat.IsMarker)
		{
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		}
		// The Options cast follows the same InvalidCastException rule. An empty element is written
		// only when the format is a chart line and its LineStyle is HiLow; any other combination
		// writes nothing here.
		XlsChartFormat chartFormat = (XlsChartFormat)serie.Format.Options;
		if (chartFormat.IsChartChartLine && chartFormat.LineStyle == DropLineStyleType.HiLow)
		{
			writer.WriteElementString(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey), string.Empty);
		}
		if (chart.DropLinesStream != null)
		{
			// Rewinding to 0 makes the copy start at the beginning of the stream even if it was
			// read before, so repeated calls write the same content. A null stream adds nothing.
			chart.DropLinesStream.Position = 0L;
			ShapeParser.WriteNodeFromStream(writer, chart.DropLinesStream, true);
		}
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Opens a series element, writes vary-colors content, and writes the series through the
	/// callback overload. It then writes the bubble options read from serie.Format.Options and the
	/// axes, and closes the element.
	/// </summary>
	private int WriteBubbleSeries(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		int stringKey = 19;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, stringKey));
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		WriteVaryColors(writer, serie);
		int result = this.WriteSeries(writer, chart, serie, new SerieWriteCallback(WriteBubbleSeries));
		IChartFormat options = serie.Format.Options;
		int bubbleScale = options.BubbleScale;
		// A scale of 100 produces no element. Any other scale is written as its integer text; for
		// example, 150 becomes "150".
		if (bubbleScale != 100)
		{
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b(string.Empty, stringKey), bubbleScale.ToString());
		}
		if (options.ShowNegativeBubbles)
		{
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b(string.Empty, stringKey), RecordTableEnumerator.b(string.Empty, stringKey));
		}
		BubbleSizeType sizeRepresents = options.SizeRepresents;
		string sizeValue;
		// Area selects the first value, and every other BubbleSizeType selects the second, so a
		// newly added enum member would also take the second branch.
		if (sizeRepresents == BubbleSizeType.Area)
		{
			sizeValue = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		else
		{
			sizeValue = RecordTableEnumerator.b(string.Empty, stringKey);
		}
		ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b(string.Empty, stringKey), sizeValue);
		WriteSeriesAxes(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}
}
