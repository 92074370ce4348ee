/*
 * Writes the XML for bar-style chart groups of an XlsChart through an XmlWriter. WriteBarChart and
 * WriteBar3DChart each open one element, call WriteSeriesHeader for the shared series content, add
 * their own spacing and shape settings, then call WriteAxisIds and close the element, so the axis
 * ids come last inside the group. WriteSeriesHeader hands the series to WriteSeriesInGroup with
 * WriteSerieGroup as the callback and passes its integer result back up through both chart
 * writers. WriteAxisIds adds the category and value axis ids it writes to chart.SerializedAxisIds,
 * which is the state these methods share with the chart.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class ChartSeriesWriter
{
	/// <summary>
	/// Returns the value from WriteSeriesHeader unchanged. serie, serie.Format and
	/// serie.Format.Options must be non-null, since they are used directly.
	/// </summary>
	private int WriteBarChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15), RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15));
		// The series header is written right after the start element, so the series content comes
		// before the gap width, overlap and axis ids inside the group.
		int result = this.WriteSeriesHeader(writer, chart, serie);
		IChartFormat options = serie.Format.Options;
		int gapWidth = options.GapWidth;
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15), gapWidth.ToString());
		int overlap = options.Overlap;
		// The stored value -65436 is replaced by 100 before writing, so a stored -65436 is written
		// as "100".
		if (overlap == -65436)
		{
			overlap = 100;
		}
		// A zero overlap is not written at all; only non-zero values such as -20 or 100 are passed
		// to ayfe.
		if (overlap != 0)
		{
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15), overlap.ToString());
		}
		this.WriteAxisIds(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Writes the category axis id, then the value axis id, and a third id from PrimarySerieAxis
	/// when IsSeriesAxisAvail is true. UsePrimaryAxis picks primary or secondary for both of the
	/// first two axes.
	/// </summary>
	private void WriteAxisIds(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 14));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 14));
		}
		if (serie == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 14));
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
		// Casting null leaves null, so a missing category axis reaches the ArgumentNullException
		// below; an axis object of another type throws InvalidCastException at this cast.
		XlsChartAxis xlsChartAxis = (XlsChartAxis)categoryAxis;
		if (xlsChartAxis == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 14));
		}
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 14), xlsChartAxis.AxisId.ToString());
		// Each category and value axis id written here is added to chart.SerializedAxisIds; the
		// series axis id written at the end is not added.
		chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
		IChartValueAxis @as;
		if (usePrimaryAxis)
		{
			@as = chart.PrimaryValueAxis;
		}
		else
		{
			@as = chart.SecondaryValueAxis;
		}
		xlsChartAxis = (XlsChartAxis)@as;
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 14), xlsChartAxis.AxisId.ToString());
		chart.SerializedAxisIds.Add(xlsChartAxis.AxisId);
		if (!chart.IsSeriesAxisAvail)
		{
			return;
		}
		xlsChartAxis = (XlsChartAxis)chart.PrimarySerieAxis;
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 14), xlsChartAxis.AxisId.ToString());
	}

	/// <summary>
	/// Writes a shape element for the whole chart: one value chosen by a substring test on the
	/// PivotChartType name, then the chart type attribute. Types whose name contains none of the
	/// three later-tested substrings stop after the type attribute; the rest get a shape setting
	/// from WriteShape.
	/// </summary>
	private void WriteChartShape(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3), RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3));
		string typeName = chart.PivotChartType.ToString();
		string text;
		if (typeName.Contains(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3)))
		{
			text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3);
		}
		else
		{
			text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3);
		}
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3), text);
		this.WriteChartTypeAttribute(writer, chart);
		if (!typeName.Contains(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3)) && !typeName.Contains(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3)) && !typeName.Contains(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3)))
		{
			return;
		}
		BaseFormatType baseFormatType;
		TopFormatType topType;
		// Maps cylinder types to a Circle base with a Straight top, cone types to a Circle base
		// with a Sharp top, and pyramid types to a Rectangle base with a Sharp top. A type that
		// passes the substring test but is not listed here throws ArgumentException.
		switch (chart.PivotChartType)
		{
		case ExcelChartType.CylinderClustered:
		case ExcelChartType.CylinderStacked:
		case ExcelChartType.Cylinder100PercentStacked:
		case ExcelChartType.CylinderBarClustered:
		case ExcelChartType.CylinderBarStacked:
		case ExcelChartType.CylinderBar100PercentStacked:
		case ExcelChartType.Cylinder3DClustered:
			baseFormatType = BaseFormatType.Circle;
			topType = TopFormatType.Straight;
			break;
		case ExcelChartType.ConeClustered:
		case ExcelChartType.ConeStacked:
		case ExcelChartType.Cone100PercentStacked:
		case ExcelChartType.ConeBarClustered:
		case ExcelChartType.ConeBarStacked:
		case ExcelChartType.ConeBar100PercentStacked:
		case ExcelChartType.Cone3DClustered:
			baseFormatType = BaseFormatType.Circle;
			topType = TopFormatType.Sharp;
			break;
		case ExcelChartType.PyramidClustered:
		case ExcelChartType.PyramidStacked:
		case ExcelChartType.Pyramid100PercentStacked:
		case ExcelChartType.PyramidBarClustered:
		case ExcelChartType.PyramidBarStacked:
		case ExcelChartType.PyramidBar100PercentStacked:
		case ExcelChartType.Pyramid3DClustered:
			baseFormatType = BaseFormatType.Rectangle;
			topType = TopFormatType.Sharp;
			break;
		default:
			throw new ArgumentException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 3));
		}
		this.WriteShape(writer, baseFormatType, topType);
	}

	/// <summary>
	/// Works like WriteBarChart but writes no overlap. After the gap width it writes the chart's
	/// GapDepth and the series' bar shape, then the axis ids, and returns the WriteSeriesHeader
	/// result.
	/// </summary>
	private int WriteBar3DChart(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 5));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 5));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 5), RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 5));
		int result = this.WriteSeriesHeader(writer, chart, serie);
		IChartFormat options = serie.Format.Options;
		int gapWidth = options.GapWidth;
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 5), gapWidth.ToString());
		this.WriteGapDepth(writer, chart);
		this.WriteBarShape(writer, chart, serie);
		this.WriteAxisIds(writer, chart, serie);
		writer.WriteEndElement();
		return result;
	}

	private void WriteGapDepth(XmlWriter writer, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15));
		}
		// GapDepth is read from the chart, not from the series, so it is the same for any series
		// of that chart.
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 15), chart.GapDepth.ToString());
	}

	/// <summary>
	/// Chooses one of six values from the top type and from whether the base is Circle. Any base
	/// other than Circle takes the second value of its pair. A top type other than Straight, Sharp
	/// or Trunc leaves text null when it is passed on.
	/// </summary>
	private void WriteShape(XmlWriter writer, BaseFormatType baseType, TopFormatType topType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8));
		}
		string text = null;
		TopFormatType topFormatType = topType;
		switch (topFormatType)
		{
		case TopFormatType.Straight:
			if (baseType == BaseFormatType.Circle)
			{
				text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8);
			}
			else
			{
				text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8);
			}
			break;
		case TopFormatType.Sharp:
			if (baseType == BaseFormatType.Circle)
			{
				text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8);
			}
			else
			{
				text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8);
			}
			break;
		case TopFormatType.Trunc:
			if (baseType == BaseFormatType.Circle)
			{
				text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8);
			}
			else
			{
				text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8);
			}
			break;
		}
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 8), text);
	}

	/// <summary>
	/// Makes the same top-and-base choice as WriteShape, but reads BarTopType and BarType from the
	/// series' data format instead of deriving them from the chart type. serie.Format must be an
	/// XlsChartSerieDataFormat, because the result of the as cast is used directly.
	/// </summary>
	private void WriteBarShape(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9));
		}
		XlsChartSerieDataFormat format = serie.Format as XlsChartSerieDataFormat;
		TopFormatType topType = format.BarTopType;
		BaseFormatType barType = format.BarType;
		string data = null;
		switch (topType)
		{
		case TopFormatType.Straight:
			if (barType == BaseFormatType.Circle)
			{
				data = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9);
			}
			else
			{
				data = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9);
			}
			break;
		case TopFormatType.Sharp:
			if (barType == BaseFormatType.Circle)
			{
				data = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9);
			}
			else
			{
				data = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9);
			}
			break;
		case TopFormatType.Trunc:
			if (barType == BaseFormatType.Circle)
			{
				data = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9);
			}
			else
			{
				data = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9);
			}
			break;
		}
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 9), data);
	}

	/// <summary>
	/// Writes one value picked by whether the SerieType name contains the tested substring, then
	/// the serie type attribute and the vary-colors setting. It then writes the series through
	/// WriteSeriesInGroup, with WriteSerieGroup as the per-series callback, and returns that call's
	/// integer result unchanged.
	/// </summary>
	private int WriteSeriesHeader(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 12));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 12));
		}
		string serieType = serie.SerieType.ToString();
		string text;
		if (serieType.Contains(RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 12)))
		{
			text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 12);
		}
		else
		{
			text = RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 12);
		}
		ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("公儆姰嫲帴嚶嘸", 12), text);
		this.WriteSerieTypeAttribute(writer, serie);
		this.WriteVaryColors(writer, serie);
		int result = this.WriteSeriesInGroup(writer, chart, serie, new ChartSeriesWriter.SerieWriteCallback(WriteSerieGroup));
		return result;
	}
}
