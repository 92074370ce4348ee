/*
 * Writes the chart XML for a series and its chart: a range formula with optional cached values,
 * the chart's axes, the series marker with its fill, line and effects, solid-fill colours with an
 * alpha value, and drop bars. Every method writes into the caller's XmlWriter and closes each
 * element it opens before it returns, so the caller must already be positioned inside the right
 * parent element. The methods keep no state of their own and hand the detailed output to
 * AxisWriter, GradientWriter, ChartXmlHelper and ShapeParser.
 */
using System;
using System.Linq;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System.Drawing;
using System.Xml;

internal partial class ChartSeriesWriter
{
	/// <summary>
	/// Takes the formula from RangeGlobalAddress2007 when the range is an ICombinedRange and from
	/// RangeGlobalAddress otherwise. It throws on a null writer or range, and writes an empty
	/// element in place of values when ranges is null.
	/// </summary>
	private void WriteRangeElements(XmlWriter writer, IXLSRange range, object[] ranges)
	{
		string strFormula;
		ICombinedRange rangeA;
		if (writer == null)
			throw new ArgumentNullException("manager");
		if (range == null)
			throw new ArgumentNullException("range");
		rangeA = range as ICombinedRange;
		if (rangeA != null)
			strFormula = rangeA.RangeGlobalAddress2007;
		else
			strFormula = range.RangeGlobalAddress;

		writer.WriteStartElement("c", "f");
		writer.WriteElementString("c", "f", strFormula);
		if (ranges != null)
			this.WriteValues(writer, ranges, true);
		else
			writer.WriteElementString("c", "f", string.Empty);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes up to five axes in a fixed order: primary category, primary value, secondary
	/// category, secondary value, then series. The first four are written only if their AxisId is
	/// in SerializedAxisIds. For example, if only the primary ids are listed, the secondary axes
	/// are skipped even when available. Each of those four axes must be an XlsChartAxis, because
	/// the result of the as cast is dereferenced.
	/// </summary>
	private void WriteAxes(XmlWriter writer, XlsChart chart, RelationsCollection relations)
	{
		AxisWriter axisWriter = new AxisWriter();
		if (chart.IsCategoryAxisAvail)
		{
			if (Array.IndexOf(chart.SerializedAxisIds.ToArray(), (chart.PrimaryCategoryAxis as XlsChartAxis).AxisId) >= 0)
			{
				axisWriter.abvs(writer, chart.PrimaryCategoryAxis, relations);
			}
		}

		if (chart.IsValueAxisAvail)
		{
			if (Array.IndexOf(chart.SerializedAxisIds.ToArray(), (chart.PrimaryValueAxis as XlsChartAxis).AxisId) >= 0)
			{
				axisWriter.abvs(writer, chart.PrimaryValueAxis, relations);
			}
		}

		if (chart.IsSecondaryCategoryAxisAvail)
		{
			if (Array.IndexOf(chart.SerializedAxisIds.ToArray(), (chart.SecondaryCategoryAxis as XlsChartAxis).AxisId) >= 0)
			{
				axisWriter.abvs(writer, chart.SecondaryCategoryAxis, relations);
			}
		}

		if (chart.IsSecondaryValueAxisAvail)
		{
			if (Array.IndexOf(chart.SerializedAxisIds.ToArray(), (chart.SecondaryValueAxis as XlsChartAxis).AxisId) >= 0)
			{
				axisWriter.abvs(writer, chart.SecondaryValueAxis, relations);
			}
		}

		// The series axis is written whenever it is available, with no id check.
		if (chart.IsSeriesAxisAvail)
		{
			axisWriter.abvs(writer, chart.PrimarySerieAxis, relations);
		}
	}

	/// <summary>
	/// Unlike WriteAxes, this filters no axes by id, and it writes the series axis only for a pivot
	/// 3D chart.
	/// </summary>
	private void WritePrimaryAxes(XmlWriter writer, XlsChart chart, RelationsCollection relations)
	{
		AxisWriter axisWriter = new AxisWriter();
		if (chart.IsCategoryAxisAvail)
		{
			axisWriter.abvs(writer, chart.PrimaryCategoryAxis, relations);
		}

		if (chart.IsValueAxisAvail)
		{
			axisWriter.abvs(writer, chart.PrimaryValueAxis, relations);
		}

		if (chart.IsPivot3DChart)
		{
			axisWriter.abvs(writer, chart.PrimarySerieAxis, relations);
		}
	}

	private void WriteSeriesFormat(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException("manager");

		if (serie == null)
			throw new ArgumentNullException("serie");

		// Throws InvalidCastException if the series format is not an XlsChartSerieDataFormat.
		XlsChartSerieDataFormat format = (XlsChartSerieDataFormat)serie.Format;
		this.WriteMarker(writer, format);
	}

	/// <summary>
	/// Has three outcomes. An unsupported marker writes nothing. A supported marker that is turned
	/// off writes a marker with symbol none. Otherwise it writes the symbol, a size unless the
	/// symbol is auto, and an optional spPr block.
	/// </summary>
	private void WriteMarker(XmlWriter writer, XlsChartSerieDataFormat format)
	{
		XLSXChartMarkerType markerType;
		IWorkbook workbook;
		if (!format.IsMarkerSupported || !format.IsMarker)
		{
			if (format.IsMarkerSupported)
			{
				writer.WriteStartElement("c", "marker");
				ChartXmlHelper.ayfe(writer, "symbol", XLSXChartMarkerType.none.ToString());
				writer.WriteEndElement();
			}
			return;
		}

		writer.WriteStartElement("c", "marker");
		markerType = (XLSXChartMarkerType)format.MarkerStyle;
		ChartXmlHelper.ayfe(writer, "symbol", markerType.ToString());
		if (markerType != XLSXChartMarkerType.auto)
		{
			ChartXmlHelper.ayfe(writer, "size", format.MarkerSize.ToString());
		}

		if (!format.MarkerFormat.ayrj())
		{
			writer.WriteStartElement("c", "spPr");
			workbook = format.ParentXlsChart.ParentWorkbook;
			// Picks at most one fill. An effect list or a true ayre() suppresses the other fills,
			// then a picture fill is tried, then a gradient or solid fill. The last applies only
			// when the colours differ or the symbol is a filled shape. For example, an x marker
			// with equal colours still gets a fill.
			if (format.EffectListStream != null || format.MarkerFormat.ayre())
			{
				if (format.MarkerFormat.ayre())
				{
					writer.WriteElementString("c", "marker", string.Empty);
				}
			}
			else if (format.IsSupportFill && format.Fill != null && format.Fill.FillType == ShapeFillType.Picture)
			{
				ChartXmlHelper.ayfe(writer, format.Fill.Picture, format.ParentXlsChart.DataHolder.ulk(), format.ParentXlsChart.Relations, format.Fill);
			}
			else if (format.MarkerBackgroundColor != format.MarkerForegroundColor || markerType == XLSXChartMarkerType.square || markerType == XLSXChartMarkerType.triangle || markerType == XLSXChartMarkerType.diamond || markerType == XLSXChartMarkerType.circle || markerType == XLSXChartMarkerType.x)
			{
				if (format.MarkerGradient != null)
				{
					new GradientWriter().eqn(writer, format.MarkerGradient, workbook);
				}
				else
				{
					// Converts transparency to alpha: a transparency of 0.25 gives 0.75, and an
					// unsupported fill gives 1.
					double transparency = format.IsSupportFill ? format.Fill.Transparency : 0d;
					ChartXmlHelper.ayfe(writer, format.MarkerBackColorObject, false, workbook, 1 - transparency);
				}
			}

			if (format.MarkerLineStream != null)
			{
				// Rewinds the stream so the whole stored node is copied even if it was read
				// before.
				format.MarkerLineStream.Position = 0L;
				ShapeParser.WriteNodeFromStream(writer, format.MarkerLineStream);
			}
			else
			{
				WriteColorWithTransparency(writer, format.MarkerForegroundColor, workbook, format.MarkerFormat.ayrk(), format.MarkerTransparencyValue);
			}

			if (format.EffectListStream != null)
			{
				// The effect list is copied last inside spPr, without rewinding the stream.
				ShapeParser.WriteNodeFromStream(writer, format.EffectListStream);
			}

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	internal static void WriteColor(XmlWriter writer, Color color, IWorkbook workbook)
	{
		WriteColorOptional(writer, color, workbook, false);
	}

	/// <summary>
	/// When writeEmpty is true, an empty srgbClr is written in place of the colour.
	/// </summary>
	internal static void WriteColorWithTransparency(XmlWriter writer, Color color, IWorkbook workbook, bool writeEmpty, double alpha)
	{
		writer.WriteStartElement("c", "solidFill");
		if (writeEmpty)
		{
			writer.WriteElementString("c", "srgbClr", string.Empty);
		}
		else
		{
			ChartXmlHelper.ayfe(writer, (OColor)color, false, workbook, alpha);
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Uses alpha 1, so the colour is fully opaque.
	/// </summary>
	internal static void WriteColorOptional(XmlWriter writer, Color color, IWorkbook workbook, bool writeEmpty)
	{
		WriteColorWithTransparency(writer, color, workbook, writeEmpty, 1);
	}

	/// <summary>
	/// Writes only when the series' chart format has drop bars. The gap width comes from the first
	/// drop bar alone, which is written as downBar, and the second is written as upBar.
	/// </summary>
	private void WriteDropBars(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		XlsChartFormat chartFormat;
		IChartDropBar firstDropBar;
		IChartDropBar secondDropBar;
		if (writer == null)
			throw new ArgumentNullException("manager");
		if (chart == null)
			throw new ArgumentNullException("chart");

		chartFormat = (XlsChartFormat)serie.Format.Options;

		if (chartFormat.IsDropBar)
		{
			firstDropBar = chartFormat.FirstDropBar;
			secondDropBar = chartFormat.SecondDropBar;
			writer.WriteStartElement("c", "dropLines");
			ChartXmlHelper.ayfe(writer, "gapWidth", firstDropBar.GapWidth.ToString());
			this.WriteDropBar(writer, firstDropBar, "downBar", chart);
			this.WriteDropBar(writer, secondDropBar, "upBar", chart);
			writer.WriteEndElement();
		}
	}

	private void WriteDropBar(XmlWriter writer, IChartDropBar dropBar, string tagName, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException("manager");
		if (dropBar == null)
			throw new ArgumentNullException("format");
		// A null or empty tag name is rejected before any element is written.
		if (tagName == null || tagName.Length == 0)
			throw new ArgumentOutOfRangeException("dropBarTagName");

		writer.WriteStartElement(tagName, "c");
		ChartXmlHelper.ayfe(writer, (IChartFillBorder)dropBar, chart, false);
		writer.WriteEndElement();
	}
}
