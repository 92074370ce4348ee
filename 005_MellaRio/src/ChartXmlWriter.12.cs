/*
 * Serializes parts of a spreadsheet chart model into chart XML on a caller-supplied XmlWriter: a
 * range reference with its cached values, the chart's axes, a series' marker formatting, solid
 * colour fills with alpha, and up/down bars. The methods open and close their own elements, so the
 * caller must have the writer positioned inside the parent element that should receive them. Axis
 * output goes through a new AxisWriter per call, while fills and outlines go to ChartTextWriter,
 * GradientStopsWriter and ShapeParser. The colour helpers chain: WriteColor calls
 * WriteColorWithFlag, which calls WriteColorWithTransparency with alpha 1.
 */
using System;
using System.Linq;
using System.Xml;
using System.Drawing;

using MellaRio;
using MellaRio.Charts;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlWriters.Charts.Base;
using MellaRio.Core.Spreadsheet;

internal partial class ChartXmlWriter
{
	/// <summary>
	/// Writes the cell range reference element.
	/// </summary>
	/// <param name="writer">The XML writer.</param>
	/// <param name="range">The range.</param>
	/// <param name="values">The cached values, or null to write an empty cache.</param>
	private void WriteRangeAddress(XmlWriter writer, IXLSRange range, object[] values)
	{
		if (writer == null)
			throw new ArgumentNullException(ChartConsts.ChartWriter);
		if (range == null)
			throw new ArgumentNullException(ChartConsts.ObjectDataIsIncorrect);
		ICombinedRange dataAsCombinedRange = range as ICombinedRange;

		// Combined ranges supply their address through RangeGlobalAddress2007, and plain ranges
		// through RangeGlobalAddress.
		string dataRange = dataAsCombinedRange == null
				? range.RangeGlobalAddress
				: dataAsCombinedRange.RangeGlobalAddress2007;
		// This outer element wraps both the address and the cache and is closed at the end, so
		// WriteValues must leave the writer balanced.
		writer.WriteStartElement(ChartConsts.Formula);
		writer.WriteElementString(ChartConsts.Formula, dataRange);
		// A null values array produces an empty NumCache element in place of cached points.
		if (values != null)
			this.WriteValues(writer, values, true);
		else
			writer.WriteElementString(ChartConsts.NumCache, string.Empty);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the axes whose ids were serialized with the chart.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="chart">The chart.</param>
	/// <param name="relations">The relations.</param>
	private void WriteChartAxes(XmlWriter writer, XlsChart chart, RelationsCollection relations)
	{
		AxisWriter axisWriter = new AxisWriter();

		// An axis is written only if it exists and its AxisId appears in SerializedAxisIds, in
		// this order: primary category, primary value, secondary category, secondary value,
		// series. SerializedAxisIds is converted to a new array for each check.
		if (chart.IsCategoryAxisAvail)
		{
			if (System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), ((XlsChartAxis)chart.PrimaryCategoryAxis).AxisId) >= 0)
				axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.PrimaryCategoryAxis, relations);
		}
		if (chart.IsValueAxisAvail)
		{
			if (System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), ((XlsChartAxis)chart.PrimaryValueAxis).AxisId) >= 0)
				axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.PrimaryValueAxis, relations);
		}
		if (chart.IsSecondaryCategoryAxisAvail)
		{
			if (System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), ((XlsChartAxis)chart.SecondaryCategoryAxis).AxisId) >= 0)
			{
				axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.SecondaryCategoryAxis, relations);
			}
		}
		if (chart.IsSecondaryValueAxisAvail)
		{
			if (System.Array.IndexOf<int>(chart.SerializedAxisIds.ToArray(), ((XlsChartAxis)chart.SecondaryValueAxis).AxisId) >= 0)
			{
				axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.SecondaryValueAxis, relations);
			}
		}
		// The series axis skips the id check and is written whenever it is available.
		if (chart.IsSeriesAxisAvail)
		{
			axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.PrimarySerieAxis, relations);
		}
	}

	/// <summary>
	/// Writes the primary axes.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="chart">The chart.</param>
	/// <param name="relations">The relations.</param>
	private void WritePrimaryAxes(XmlWriter writer, XlsChart chart, RelationsCollection relations)
	{
		// Unlike WriteChartAxes, nothing is filtered by serialized id, and the series axis is
		// written only for pivot 3D charts, not whenever it is available.
		AxisWriter axisWriter = new AxisWriter();

		if (chart.IsCategoryAxisAvail)
		{
			axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.PrimaryCategoryAxis, relations);
		}
		if (chart.IsValueAxisAvail)
		{
			axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.PrimaryValueAxis, relations);
		}
		if (chart.IsPivot3DChart)
		{
			axisWriter.WriteXlsAxes(writer, (IChartAxis)chart.PrimarySerieAxis, relations);
		}
	}

	/// <summary>
	/// Writes the format of the serie.
	/// </summary>
	/// <param name="writer">The XML writer.</param>
	/// <param name="serie">The serie.</param>
	private void WriteSerieFormat(XmlWriter writer, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(ChartConsts.ChartWriter);
		if (serie == null)
			throw new ArgumentNullException(ChartConsts.ObjectDataIsIncorrect);
		// The cast throws InvalidCastException if the series format is not an
		// XlsChartSerieDataFormat.
		XlsChartSerieDataFormat format = (XlsChartSerieDataFormat)serie.Format;

		this.WriteMarkerFormat(writer, format);
	}

	/// <summary>
	/// Writes the marker element.
	/// </summary>
	/// <param name="writer">The XML writer.</param>
	/// <param name="format">The format.</param>
	private void WriteMarkerFormat(XmlWriter writer, XlsChartSerieDataFormat format)
	{
		XLSXChartMarkerType type;
		IWorkbook workBook;
		GradientStopsWriter gradientWriter;
		double transparency;
		int intMarkerSize;

		// There are three outcomes: a shown marker gets a full marker element, a supported but
		// hidden marker gets a marker with symbol none, and an unsupported marker writes nothing.
		if (format.IsMarkerSupported && format.IsMarker)
		{
			//<c:marker>
			writer.WriteStartElement(ChartConsts.Marker);

			//marker type
			type = (XLSXChartMarkerType)format.MarkerStyle;
			// The symbol text is the enum member name, so XLSXChartMarkerType names must match the
			// values expected in the output.
			ChartTextWriter.WriteStringElement(writer, "symbol", type.ToString());

			//marker size
			if (type != XLSXChartMarkerType.auto)
			{
				// Size is written only for non-auto markers, because an auto marker leaves its
				// size to the consumer.
				intMarkerSize = format.MarkerSize;
				ChartTextWriter.WriteStringElement(writer, "size", intMarkerSize.ToString());
			}

			// Shape properties are written only when the marker colour is not automatic; otherwise
			// the marker carries just symbol and size.
			if (!format.MarkerFormat.IsAutoColor())
			{
				writer.WriteStartElement(ChartConsts.SpPr);
				workBook = format.ParentXlsChart.ParentWorkbook;

				//Write fills
				if (format.EffectListStream != null || format.MarkerFormat.IsNotShowInterior())
				{
					// When an effect list stream exists, no fill is produced here except noFill
					// for a hidden interior, and the effect list itself is copied after the
					// outline.
					if (format.MarkerFormat.IsNotShowInterior())
						writer.WriteElementString(ChartConsts.NoFill, string.Empty);
				}
				else if (format.IsSupportFill && format.Fill != null && format.Fill.FillType == ShapeFillType.Picture)
				{
					ChartTextWriter.WritePictureFill(writer, format.Fill.Picture, format.ParentXlsChart.DataHolder.GetMasterDataHolder(), format.ParentXlsChart.Relations, format.Fill);
				}
				else if (format.MarkerBackgroundColor != format.MarkerForegroundColor
						|| type == XLSXChartMarkerType.square
						|| type == XLSXChartMarkerType.triangle
						|| type == XLSXChartMarkerType.diamond
						|| type == XLSXChartMarkerType.circle
						|| type == XLSXChartMarkerType.x)
				{
					// A fill is written when background and foreground colours differ or the
					// symbol is one of the five filled shapes, so a marker outside those shapes
					// with equal colours gets no fill element.
					if (format.MarkerGradient != null)
					{
						gradientWriter = new GradientStopsWriter();
						gradientWriter.WriteGradient(writer, format.MarkerGradient, workBook);
					}
					else
					{
						// Alpha is 1 minus transparency: a fill transparency of 0.25 gives alpha
						// 0.75, and formats without fill support are written opaque with alpha 1.
						transparency = format.IsSupportFill ? format.Fill.Transparency : 0;
						ChartTextWriter.WriteColorWithAlpha(writer, format.MarkerBackColorObject, false, workBook, 1 - transparency);
					}
				}

				//Write outline
				if (format.MarkerLineStream != null)
				{
					// The stream is rewound so the stored outline is copied from its start even if
					// it was read before.
					format.MarkerLineStream.Position = 0;
					ShapeParser.WriteNodeFromStream(writer, format.MarkerLineStream);
				}
				else
				{
					// Without a stored outline, one is built from the foreground colour, using
					// noFill when the border is hidden and MarkerTransparencyValue as the alpha
					// otherwise.
					WriteColorWithTransparency(
							writer,
							format.MarkerForegroundColor,
							workBook,
							format.MarkerFormat.IsNotShowBorder(),
							format.MarkerTransparencyValue);
				}
				if (format.EffectListStream != null)
				{
					// The effect list is copied last, after fill and outline, inside the same
					// shape-properties element.
					ShapeParser.WriteNodeFromStream(writer, format.EffectListStream);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		else if (format.IsMarkerSupported)
		{
			writer.WriteStartElement(ChartConsts.Marker);
			// A marker that is supported but switched off is written explicitly as symbol none.
			ChartTextWriter.WriteStringElement(writer, "symbol", XLSXChartMarkerType.none.ToString());
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Always writes an opaque colour and never noFill.
	/// </summary>
	internal static void WriteColor(XmlWriter writer, Color color, IWorkbook workbookAdapter)
	{
		WriteColorWithFlag(writer, color, workbookAdapter, false);
	}

	/// <summary>
	/// Writes a ChartConsts.SpPr element holding either noFill, when isNoFill is true regardless of
	/// colour, or the colour converted to OColor with the given alpha.
	/// </summary>
	internal static void WriteColorWithTransparency(XmlWriter writer, Color color, IWorkbook workbookAdapter, bool isNoFill, double alpha)
	{
		writer.WriteStartElement(ChartConsts.SpPr);
		if (isNoFill)
			writer.WriteElementString(ChartConsts.NoFill, string.Empty);
		else
			ChartTextWriter.WriteColorWithAlpha(writer, (MellaRio.OColor)color, false, workbookAdapter, alpha);
		writer.WriteEndElement();
	}

	internal static void WriteColorWithFlag(XmlWriter writer, Color color, IWorkbook workbookAdapter, bool isNoFill)
	{
		// An alpha of 1 makes the colour fully opaque.
		WriteColorWithTransparency(writer, color, workbookAdapter, isNoFill, 1);
	}

	/// <summary>
	/// Writes the drop bars element.
	/// </summary>
	/// <param name="writer">The XML writer.</param>
	/// <param name="chart">The chart.</param>
	/// <param name="serie">The serie.</param>
	private void WriteChartDropBars(XmlWriter writer, XlsChart chart, XlsChartSerie serie)
	{
		if (writer == null)
			throw new ArgumentNullException(ChartConsts.ChartWriter);
		if (chart == null)
			throw new ArgumentNullException(ChartConsts.ObjectDataIsIncorrect);
		// Whether drop bars exist is decided by the series format's options, and chart is checked
		// for null only to be passed on for fill output.
		XlsChartFormat options = (XlsChartFormat)serie.Format.Options;

		// A chart without drop bars writes nothing, not even an empty up/down bars element.
		if (!options.IsDropBar)
			return;

		IChartDropBar bar = options.FirstDropBar;
		IChartDropBar bar2 = options.SecondDropBar;

		writer.WriteStartElement(ChartConsts.UpDownBars);
		// The gap width comes from the first bar only and is shared by both.
		ChartTextWriter.WriteStringElement(writer, ChartConsts.GapWidth, bar.GapWidth.ToString());
		// The first bar is written as the down bars and the second as the up bars.
		this.WriteDropBar(writer, bar, ChartConsts.DownBars, chart);
		this.WriteDropBar(writer, bar2, ChartConsts.UpBars, chart);
		writer.WriteEndElement(); // </c:upDownBars>
	}

	private void WriteDropBar(XmlWriter writer, IChartDropBar properties, string element, XlsChart chart)
	{
		if (writer == null)
			throw new ArgumentNullException(ChartConsts.ChartWriter);
		if (properties == null)
			throw new ArgumentNullException(ChartConsts.BarPropertiesNullMsg);
		// An empty or null element name is rejected because WriteStartElement needs a name.
		if (element == null || element.Length == 0)
			throw new ArgumentOutOfRangeException(ChartConsts.BarPropertiesInvalidMsg);

		writer.WriteStartElement(element);
		// The cast requires the bar object to implement IChartFillBorder, and its fill and border
		// become the element's content.
		ChartTextWriter.WriteChartFillBorder(writer, (IChartFillBorder)properties, chart, false);

		writer.WriteEndElement();
	}
}
