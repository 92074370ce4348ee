/*
 * Writes parts of a chart's plot area as XML: wall or floor blocks, the plot area with its chart
 * groups, a pivot chart variant, bar chart groups and axis id references. WritePlotArea drives the
 * flow. It writes the optional manual layout, then the series group by group through
 * WriteChartSeries, then axes, the data table and the plot area's fill and border. Axis ids
 * written as references are added to the chart's SerializedAxisIds, so the chart keeps a record of
 * which axes have been referenced. Element names and namespaces come from RecordTableEnumerator.b
 * lookups.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;

internal partial class ChartXmlWriter
{
	/// <summary>
	/// Writes one wall or floor element under the caller's tag name. The interface is cast to
	/// XlsChartWallOrFloor, so any other implementation throws InvalidCastException.
	/// </summary>
	private void WriteWallOrFloor(XmlWriter writer, IChartWallOrFloor wallOrFloor, string tagName, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (wallOrFloor == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (tagName == null || tagName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10));
		}
		XlsChartWallOrFloor chartWallOrFloor = (XlsChartWallOrFloor)wallOrFloor;
		writer.WriteStartElement(tagName, RecordTableEnumerator.b("", 10));
		// Fill and border are written only when shape properties were set, and no rounded corners
		// are requested.
		if (chartWallOrFloor.HasShapeProperties)
		{
			ChartTextWriter.WriteChartFillBorder(writer, (IChartFillBorder)wallOrFloor, chart, false);
		}
		// A thickness of -1 is treated as unset and gives no child element. Any other value,
		// including 0, is written as its decimal string.
		int thickness = chartWallOrFloor.Thickness;
		if (thickness != -1)
		{
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 10), thickness.ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the plot area element. Chart groups come first, then axes, data table and fill,
	/// except for a pivot chart with no series, which is handed off entirely.
	/// </summary>
	private void WritePlotArea(XmlWriter writer, XlsChart chart, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
		// A manual layout is written only when a plot area exists and that plot area carries one.
		if (chart.HasPlotArea && ((XlsChartPlotArea)chart.PlotArea).HasManualLayout)
		{
			ChartTextWriter.WriteManualLayout(writer, ((XlsChartPlotArea)chart.PlotArea).ManualLayout);
		}
		int serieCount = chart.Series.Count;
		int writtenCount = 0;
		int groupIndex = 0;
		XlsChartSeries series = chart.Series;
		int pieGroup = 0;
		bool hasSecondaryPie = false;
		// Finds the first pie serie on a secondary axis. Its chart group is held back so it can be
		// written after the other groups.
		for (int i = 0; i < series.Count; i++)
		{
			XlsChartSerie serie = (XlsChartSerie)series[i];
			if (serie.SerieType == ExcelChartType.Pie && !serie.UsePrimaryAxis)
			{
				pieGroup = serie.ChartGroup;
				hasSecondaryPie = true;
				break;
			}
		}
		int doughnutCount = 0;
		int pieCount = 0;
		for (int j = 0; j < series.Count; j++)
		{
			if (series[j].SerieType == ExcelChartType.Doughnut)
			{
				doughnutCount++;
			}
			if (series[j].SerieType == ExcelChartType.Pie)
			{
				pieCount++;
			}
		}
		// The reordering applies only when every serie is a pie or a doughnut. Otherwise groups go
		// out in plain index order.
		if (hasSecondaryPie && doughnutCount + pieCount == series.Count)
		{
			// The loop stops one short of the total, leaving one serie for the held-back pie
			// group. For example, with 3 series, pieGroup 0 and group 1 holding two series:
			// groupIndex 0 is bumped to 1, group 1 adds 2, and the loop ends at 2. Group 0 then
			// adds the last serie for a total of 3.
			while (writtenCount != serieCount - 1)
			{
				if (groupIndex == pieGroup)
				{
					groupIndex++;
				}
				writtenCount += WriteChartSeries(writer, chart, groupIndex);
				groupIndex++;
			}
			writtenCount += WriteChartSeries(writer, chart, pieGroup);
		}
		else
		{
			// Groups are visited from 0 upward until the counts returned by WriteChartSeries add
			// up to the number of series. With no series, the body never runs.
			while (writtenCount != serieCount)
			{
				writtenCount += WriteChartSeries(writer, chart, groupIndex);
				groupIndex++;
			}
		}
		// With nothing written and no pivot table, a placeholder chart element still refers to the
		// primary category and value axes. Both of their ids are recorded as serialized.
		if (writtenCount == 0 && !chart.HasPivotTable)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
			XlsChartAxis xlsChartAxis = (XlsChartAxis)chart.PrimaryCategoryAxis;
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 19), xlsChartAxis.AxisId.ToString());
			chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
			xlsChartAxis = (XlsChartAxis)chart.PrimaryValueAxis;
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 19), xlsChartAxis.AxisId.ToString());
			chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
			writer.WriteEndElement();
		}
		else if (serieCount == 0 && chart.HasPivotTable)
		{
			// WritePivotPlotArea writes its own axes, data table, fill and end elements, so the
			// shared tail below is skipped.
			WritePivotPlotArea(writer, chart, relations);
			return;
		}
		// Axes, data table and plot area fill follow the chart groups in this order inside the
		// same element.
		WriteChartAxes(writer, chart, relations);
		WriteDataTable(writer, chart);
		if (chart.HasPlotArea)
		{
			IChartFrameFormat plotArea = chart.PlotArea;
			ChartTextWriter.WriteChartFillBorder(writer, (IChartFillBorder)plotArea, chart, plotArea.IsBorderCornersRound);
		}
		writer.WriteEndElement();
	}

	private void WritePivotPlotArea(XmlWriter writer, XlsChart chart, RelationsCollection relations)
	{
		WritePivotChartStart(writer, chart);
		// The pivot chart type's enum name is tested by substring. On a match, no axis id
		// references are written, and WritePrimaryAxes and WriteDataTable are skipped.
		string text = chart.PivotChartType.ToString();
		bool flag = text.Contains(RecordTableEnumerator.b("", 11));
		bool flag2 = text.Contains(RecordTableEnumerator.b("", 11));
		if (!flag && !flag2)
		{
			XlsChartAxis xlsChartAxis = (XlsChartAxis)chart.PrimaryCategoryAxis;
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 11), xlsChartAxis.AxisId.ToString());
			xlsChartAxis = (XlsChartAxis)chart.PrimaryValueAxis;
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 11), xlsChartAxis.AxisId.ToString());
			// A further substring match adds the primary serie axis id as a third reference.
			if (text.Contains(RecordTableEnumerator.b("", 11)))
			{
				xlsChartAxis = (XlsChartAxis)chart.PrimarySerieAxis;
				ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 11), xlsChartAxis.AxisId.ToString());
			}
		}
		writer.WriteEndElement();
		if (!flag && !flag2)
		{
			WritePrimaryAxes(writer, chart, relations);
			WriteDataTable(writer, chart);
		}
		if (chart.HasPlotArea)
		{
			IChartFrameFormat plotArea = chart.PlotArea;
			ChartTextWriter.WriteChartFillBorder(writer, (IChartFillBorder)plotArea, chart, plotArea.IsBorderCornersRound);
		}
		writer.WriteEndElement();
	}

	private void WritePivotChartHeader(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
		string text = chart.PivotChartType.ToString();
		// One of two values is chosen by whether the pivot type name contains a marker.
		// WritePivotChartType then adds the type-specific content.
		ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 18), text.Contains(RecordTableEnumerator.b("", 18)) ? RecordTableEnumerator.b("", 18) : RecordTableEnumerator.b("", 18));
		WritePivotChartType(writer, chart);
	}

	/// <summary>
	/// Writes one bar chart group element around the serie and returns WriteSerie's result
	/// unchanged.
	/// </summary>
	private int WriteBarChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
		int result = WriteSerie(writer, chart, serie);
		IChartFormat options = serie.Format.Options;
		int gapWidth = options.GapWidth;
		// Gap width is always written, even when it is 0.
		ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 19), gapWidth.ToString());
		int overlap = options.Overlap;
		// -65436 is replaced by 100 before the zero check. An overlap of 0 leaves the element out.
		if (overlap == -65436)
		{
			overlap = 100;
		}
		if (overlap != 0)
		{
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 19), overlap.ToString());
		}
		WriteAxisIds(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Writes the category and value axis id references for the axis group the serie uses: the
	/// primary axes when UsePrimaryAxis is set, the secondary ones otherwise.
	/// </summary>
	private void WriteAxisIds(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (serie == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		bool usePrimaryAxis = serie.UsePrimaryAxis;
		IChartCategoryAxis categoryAxis;
		if (usePrimaryAxis)
		{
			categoryAxis = chart.PrimaryCategoryAxis;
		}
		else
		{
			categoryAxis = chart.SecondaryCategoryAxis;
		}
		XlsChartAxis xlsChartAxis = (XlsChartAxis)categoryAxis;
		// Only the category axis is checked, so a missing secondary category axis raises
		// ArgumentNullException rather than a null reference.
		if (xlsChartAxis == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 5), xlsChartAxis.AxisId.ToString());
		chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
		IChartValueAxis chartValueAxis;
		if (usePrimaryAxis)
		{
			chartValueAxis = chart.PrimaryValueAxis;
		}
		else
		{
			chartValueAxis = chart.SecondaryValueAxis;
		}
		xlsChartAxis = (XlsChartAxis)chartValueAxis;
		ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 5), xlsChartAxis.AxisId.ToString());
		chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
		// The serie axis reference always comes from the primary serie axis, whichever axis group
		// the serie uses.
		if (chart.IsSeriesAxisAvail)
		{
			XlsChartAxis serieAxis = (XlsChartAxis)chart.PrimarySerieAxis;
			ChartTextWriter.WriteStringElement(writer, RecordTableEnumerator.b("", 5), serieAxis.AxisId.ToString());
		}
	}
}
