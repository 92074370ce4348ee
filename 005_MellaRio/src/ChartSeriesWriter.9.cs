/*
 * Writes chart-group XML for a spreadsheet chart by choosing a writer from the chart type.
 * WriteSeriesGroup finds the first series whose ChartGroup matches the requested group and
 * dispatches on that series' SerieType. WritePivotChartElement dispatches on the chart's
 * PivotChartType, and only when the chart has a pivot table. Each of the five writers here opens
 * an element whose local name and namespace both come from the same RecordTableEnumerator.b call,
 * then passes a value to ChartXmlHelper.ayfe. The series writers go on to write vary-colors, the
 * group's series through WriteSeriesInGroup with a per-series callback, then the axis ids, and
 * close the element; their integer result travels back unchanged through WriteSeriesGroup.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartSeriesWriter
{
	/// <summary>
	/// Only the first series in chartGroup picks the writer, so a group that mixes types is written
	/// by the writer for its first series' type. For example, if the series are [group 0 Line,
	/// group 1 Pie, group 1 Area] and chartGroup is 1, the Pie series is chosen and
	/// WriteFirstSliceAngle runs. The method returns 0 without writing anything when no series
	/// matches, and otherwise returns whatever the chosen writer returns.
	/// </summary>
	private int WriteSeriesGroup(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, int chartGroup)
	{
		if (writer == null)
		{
			// Both guards throw ArgumentNullException with the same message argument. serie is not
			// a parameter here; it is located from chart.Series below.
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂\u10e9ᤷᤩ᥿ṩ᝟", 14));
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂\u10e9ᤷᤩ᥿ṩ᝟", 14));
		}

		MellaRio.Core.Spreadsheet.Charts.XlsChartSeries series = chart.Series;
		MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie = null;
		// The count is read once before the scan, so the loop covers the series present at that
		// moment.
		int count = series.Count;
		for (int i = 0; i < count; i++)
		{
			// The explicit cast throws InvalidCastException if an entry in the collection is not
			// an XlsChartSerie.
			MellaRio.Core.Spreadsheet.Charts.XlsChartSerie current = (MellaRio.Core.Spreadsheet.Charts.XlsChartSerie)series[i];
			if (current.ChartGroup == chartGroup)
			{
				serie = current;
				// Breaking at the first match means later series in the same group never affect
				// which writer is used.
				break;
			}
		}
		if (serie == null)
		{
			return 0;
		}

		// Each case group maps one family of chart types to one writer, and the 2D and 3D forms of
		// a family go to different writers. For example, Pie and PieExploded go to
		// WriteFirstSliceAngle, while Pie3D and Pie3DExploded go to WriteWrappedSerie.
		switch (serie.SerieType)
		{
			case ExcelChartType.ColumnClustered:
			case ExcelChartType.ColumnStacked:
			case ExcelChartType.Column100PercentStacked:
			case ExcelChartType.BarClustered:
			case ExcelChartType.BarStacked:
			case ExcelChartType.Bar100PercentStacked:
				return WriteBarChart(writer, chart, serie);
			case ExcelChartType.Column3DClustered:
			case ExcelChartType.Column3DStacked:
			case ExcelChartType.Column3D100PercentStacked:
			case ExcelChartType.Column3D:
			case ExcelChartType.Bar3DClustered:
			case ExcelChartType.Bar3DStacked:
			case ExcelChartType.Bar3D100PercentStacked:
			case ExcelChartType.CylinderClustered:
			case ExcelChartType.CylinderStacked:
			case ExcelChartType.Cylinder100PercentStacked:
			case ExcelChartType.CylinderBarClustered:
			case ExcelChartType.CylinderBarStacked:
			case ExcelChartType.CylinderBar100PercentStacked:
			case ExcelChartType.Cylinder3DClustered:
			case ExcelChartType.ConeClustered:
			case ExcelChartType.ConeStacked:
			case ExcelChartType.Cone100PercentStacked:
			case ExcelChartType.ConeBarClustered:
			case ExcelChartType.ConeBarStacked:
			case ExcelChartType.ConeBar100PercentStacked:
			case ExcelChartType.Cone3DClustered:
			case ExcelChartType.PyramidClustered:
			case ExcelChartType.PyramidStacked:
			case ExcelChartType.Pyramid100PercentStacked:
			case ExcelChartType.PyramidBarClustered:
			case ExcelChartType.PyramidBarStacked:
			case ExcelChartType.PyramidBar100PercentStacked:
			case ExcelChartType.Pyramid3DClustered:
				return WriteBar3DChart(writer, chart, serie);
			case ExcelChartType.Line:
			case ExcelChartType.LineStacked:
			case ExcelChartType.Line100PercentStacked:
			case ExcelChartType.LineMarkers:
			case ExcelChartType.LineMarkersStacked:
			case ExcelChartType.LineMarkers100PercentStacked:
				return WriteSerieWithDropLines(writer, chart, serie);
			case ExcelChartType.Line3D:
				return WriteChartGroupData(writer, chart, serie);
			case ExcelChartType.Pie:
			case ExcelChartType.PieExploded:
				return WriteFirstSliceAngle(writer, chart, serie);
			case ExcelChartType.Pie3D:
			case ExcelChartType.Pie3DExploded:
				return WriteWrappedSerie(writer, chart, serie);
			case ExcelChartType.PieOfPie:
			case ExcelChartType.PieBar:
				return WriteBarOfPieOptions(writer, chart, serie);
			case ExcelChartType.ScatterMarkers:
			case ExcelChartType.ScatterSmoothedLineMarkers:
			case ExcelChartType.ScatterSmoothedLine:
			case ExcelChartType.ScatterLineMarkers:
			case ExcelChartType.ScatterLine:
				return WriteScatterSeries(writer, chart, serie);
			case ExcelChartType.Area:
			case ExcelChartType.AreaStacked:
			case ExcelChartType.Area100PercentStacked:
				return WriteSerieEntry(writer, chart, serie);
			case ExcelChartType.Area3D:
			case ExcelChartType.Area3DStacked:
			case ExcelChartType.Area3D100PercentStacked:
				return WriteSerieElement(writer, chart, serie);
			case ExcelChartType.Doughnut:
			case ExcelChartType.DoughnutExploded:
				return WriteDoughnutOptions(writer, chart, serie);
			case ExcelChartType.Radar:
			case ExcelChartType.RadarMarkers:
			case ExcelChartType.RadarFilled:
				return WriteRadarSeries(writer, chart, serie);
			case ExcelChartType.Surface3D:
			case ExcelChartType.Surface3DNoColor:
				return WriteChartGroup(writer, chart, serie);
			case ExcelChartType.SurfaceContour:
			case ExcelChartType.SurfaceContourNoColor:
				return WriteSerieGroup(writer, chart, serie);
			case ExcelChartType.Bubble:
			case ExcelChartType.Bubble3D:
				return WriteBubbleSerie(writer, chart, serie);
			case ExcelChartType.StockHighLowClose:
			case ExcelChartType.StockOpenHighLowClose:
			case ExcelChartType.StockVolumeHighLowClose:
			case ExcelChartType.StockVolumeOpenHighLowClose:
				return WriteSeriesCollection(writer, chart, serie);
		}
		// A type with no case above ends here with 0, the same value an empty group returns, so
		// the caller cannot tell these two outcomes apart from the result.
		return 0;
	}

	/// <summary>
	/// Chooses the pivot chart's group writer from chart.PivotChartType instead of from any series
	/// type. These writers take only the chart, and none of them returns a count. Scatter, bubble
	/// and stock types have no case here, unlike in WriteSeriesGroup, so a pivot chart of those
	/// types writes nothing.
	/// </summary>
	private void WritePivotChartElement(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂\u10e9ᤷᤩ᥿ṩ᝟", 11));
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂\u10e9ᤷᤩ᥿ṩ᝟", 11));
		}
		// Charts without a pivot table return before PivotChartType is read, so nothing is written
		// for them.
		if (!chart.HasPivotTable)
		{
			return;
		}

		MellaRio.ExcelChartType pivotChartType = chart.PivotChartType;
		switch (pivotChartType)
		{
			case ExcelChartType.ColumnClustered:
			case ExcelChartType.ColumnStacked:
			case ExcelChartType.Column100PercentStacked:
			case ExcelChartType.BarClustered:
			case ExcelChartType.BarStacked:
			case ExcelChartType.Bar100PercentStacked:
				WritePivotChartType(writer, chart);
				return;
			case ExcelChartType.Column3DClustered:
			case ExcelChartType.Column3DStacked:
			case ExcelChartType.Column3D100PercentStacked:
			case ExcelChartType.Column3D:
			case ExcelChartType.Bar3DClustered:
			case ExcelChartType.Bar3DStacked:
			case ExcelChartType.Bar3D100PercentStacked:
			case ExcelChartType.CylinderClustered:
			case ExcelChartType.CylinderStacked:
			case ExcelChartType.Cylinder100PercentStacked:
			case ExcelChartType.CylinderBarClustered:
			case ExcelChartType.CylinderBarStacked:
			case ExcelChartType.CylinderBar100PercentStacked:
			case ExcelChartType.Cylinder3DClustered:
			case ExcelChartType.ConeClustered:
			case ExcelChartType.ConeStacked:
			case ExcelChartType.Cone100PercentStacked:
			case ExcelChartType.ConeBarClustered:
			case ExcelChartType.ConeBarStacked:
			case ExcelChartType.ConeBar100PercentStacked:
			case ExcelChartType.Cone3DClustered:
			case ExcelChartType.PyramidClustered:
			case ExcelChartType.PyramidStacked:
			case ExcelChartType.Pyramid100PercentStacked:
			case ExcelChartType.PyramidBarClustered:
			case ExcelChartType.PyramidBarStacked:
			case ExcelChartType.PyramidBar100PercentStacked:
			case ExcelChartType.Pyramid3DClustered:
				WriteChartShape(writer, chart);
				return;
			case ExcelChartType.Line:
			case ExcelChartType.LineStacked:
			case ExcelChartType.Line100PercentStacked:
			case ExcelChartType.LineMarkers:
			case ExcelChartType.LineMarkersStacked:
			case ExcelChartType.LineMarkers100PercentStacked:
				WriteChartRootElement(writer, chart);
				return;
			case ExcelChartType.Line3D:
				WriteChartPlotElement(writer, chart);
				return;
			case ExcelChartType.Pie:
			case ExcelChartType.PieExploded:
				WriteVaryColors2(writer, chart);
				return;
			case ExcelChartType.Pie3D:
			case ExcelChartType.Pie3DExploded:
				WriteChartHeader(writer, chart);
				return;
			case ExcelChartType.PieOfPie:
			case ExcelChartType.PieBar:
				WriteChartGrouping(writer, chart);
				return;
			case ExcelChartType.Area:
			case ExcelChartType.AreaStacked:
			case ExcelChartType.Area100PercentStacked:
				WriteChartGroupElement(writer, chart);
				return;
			case ExcelChartType.Area3D:
			case ExcelChartType.Area3DStacked:
			case ExcelChartType.Area3D100PercentStacked:
				WriteChartTypeElement(writer, chart);
				return;
			case ExcelChartType.Doughnut:
			case ExcelChartType.DoughnutExploded:
				WriteVaryColors(writer, chart);
				return;
			case ExcelChartType.Radar:
			case ExcelChartType.RadarMarkers:
			case ExcelChartType.RadarFilled:
				WriteRadarChart(writer, chart);
				return;
			case ExcelChartType.Surface3D:
			case ExcelChartType.Surface3DNoColor:
				WriteContourChart(writer, chart);
				return;
			case ExcelChartType.SurfaceContour:
			case ExcelChartType.SurfaceContourNoColor:
				WriteSurfaceChart(writer, chart);
				return;
		}
	}

	/// <summary>
	/// Opens the radar element and passes the pivot chart type, cast to XLSXRadarStyle, as text to
	/// ChartXmlHelper.ayfe.
	/// </summary>
	private void WriteRadarChart(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂\u10e9ᤷᤩ᥿ṩ᝟", 14));
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂\u10e9ᤷᤩ᥿ṩ᝟", 14));
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"\u2234♳⏯⩟", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"\u2234♳⏯⩟", 14));
		// The cast keeps the numeric value of the ExcelChartType. ToString then yields an
		// XLSXRadarStyle member name only if that value is defined in XLSXRadarStyle; otherwise it
		// yields the number as digits.
		XLSXRadarStyle radarStyle = (XLSXRadarStyle)chart.PivotChartType;
		ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"\u2234♳⏯⩟", 14), radarStyle.ToString());
	}

	/// <summary>
	/// Writes a radar group for one series in this order: the opening element, the radar style from
	/// serie.SerieType, vary-colors, the group's series, and the axis ids, then closes the element.
	/// The int it returns is the one WriteSeriesInGroup produced.
	/// </summary>
	private int WriteRadarSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂⡔\u2e71↯ᾁ", 2));
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂⡔\u2e71↯ᾁ", 2));
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∂⡔\u2e71↯ᾁ", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∂⡔\u2e71↯ᾁ", 2));
		// The style comes from the series rather than from the pivot type, unlike WriteRadarChart.
		// The same enum-cast rule applies: an undefined value is written as digits.
		XLSXRadarStyle radarStyle = (XLSXRadarStyle)serie.SerieType;
		ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∂⡔\u2e71↯ᾁ", 2), radarStyle.ToString());
		WriteVaryColors(writer, serie);
		// The callback handed to WriteSeriesInGroup is WriteBarSeries. It writes each series
		// inside the radar element.
		int result = WriteSeriesInGroup(writer, chart, serie, new SerieWriteCallback(WriteBarSeries));
		// The axis ids follow the series and come before WriteEndElement, so they end up inside
		// the group element.
		WriteAxisIds(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Follows the same sequence as WriteRadarSeries, but takes the scatter style from
	/// serie.SerieType and adds WriteDropBars between the series and the axis ids.
	/// </summary>
	private int WriteScatterSeries(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂євⴿ䩳nn^零", 16));
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∂євⴿ䩳nn^零", 16));
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∂євⴿ䩳nn^零", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∂євⴿ䩳nn^零", 16));
		XLSXScatterStyle scatterStyle = (XLSXScatterStyle)serie.SerieType;
		ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∂євⴿ䩳nn^零", 16), scatterStyle.ToString());
		WriteVaryColors(writer, serie);
		// The delegate binds to the WriteScatterSeries overload whose signature matches
		// SerieWriteCallback. That overload writes each series of the group.
		int result = WriteSeriesInGroup(writer, chart, serie, new SerieWriteCallback(WriteScatterSeries));
		// Drop bars are written after all series and before the axis ids, so they sit between
		// those two parts within the element.
		WriteDropBars(writer, chart, serie);
		WriteAxisIds(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Handles plain and exploded pie pivot charts. The value passed to ChartXmlHelper.ayfe is the
	/// constant true, so what is written here does not depend on the chart's contents.
	/// </summary>
	private void WriteVaryColors2(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∰ḶᐎḈ", 4));
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∰ḶᐎḈ", 4));
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∰ḶᐎḈ", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∰ḶᐎḈ", 4));
		ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∰ḶᐎḈ", 4), true);
	}

	/// <summary>
	/// Writes a 2D pie group: the data labels and series through WriteSerieDataLabels, then the
	/// first-slice angle, and finally closes the element.
	/// </summary>
	private int WriteFirstSliceAngle(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∰Ⴤ㢟⎔᭏\u0f1a", 12));
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
				"∰Ⴤ㢟⎔᭏\u0f1a", 12));
		}

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∰Ⴤ㢟⎔᭏\u0f1a", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∰Ⴤ㢟⎔᭏\u0f1a", 12));
		// The result of WriteSerieDataLabels is kept and returned unchanged, so this method's
		// return value comes entirely from that call.
		int result = WriteSerieDataLabels(writer, chart, serie);
		IChartFormat options = serie.Format.Options;
		// The angle comes from the series format options and is written with int.ToString, so an
		// angle of 90 is passed as "90".
		int firstSliceAngle = options.FirstSliceAngle;
		ChartXmlHelper.ayfe(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
			"∰Ⴤ㢟⎔᭏\u0f1a", 12), firstSliceAngle.ToString());
		writer.WriteEndElement();
		return result;
	}
}
