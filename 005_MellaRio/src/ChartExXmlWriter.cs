/*
 * Serializes one chart's model into chartex XML and also builds the two companion style documents,
 * colorStyle and chartStyle. WriteDocument drives the main pass. It opens the cx:chartSpace root
 * and writes chartData, with one data element per series. It then writes the chart element (title,
 * plot area with series and axes, legend) before calling the inherited helpers. The series
 * position i is shared across the output: it is both the data id and the series dataId, and on
 * const_78 charts it is the ownerIdx of the extra line series, which sit on axis 2 while the
 * primary series sit on axis 1. WriteColorStyle and WriteChartStyle are separate entry points
 * backed by two lazily built caches, and WriteChartStyle temporarily changes some cached entries
 * and resets them after each one is written.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;


/// <summary>
/// Chart writer built on ChartXmlWriterBase. Every Write method here reads the chart through the
/// inherited class2010_0 (and class1580_0 in two places) rather than taking the model as a
/// parameter, so a writer instance is bound to the chart it was constructed for.
/// </summary>
internal class ChartExXmlWriter : ChartXmlWriterBase
{
	/// <summary>
	/// Filled by InitColorVariations on the first WriteColorStyle call and then kept for every
	/// later call. Each row holds one or two numbers: the first is written as lumMod, the second,
	/// when present, as lumOff.
	/// </summary>
	private double[][] colorVariations;

	/// <summary>
	/// Built once by InitChartStyles on the first WriteChartStyle call and kept across calls.
	/// Several keys point at the same entry object, and const_9 maps to null, which makes
	/// WriteChartStyle write a fixed marker element for that key.
	/// </summary>
	private Dictionary<ChartStyleElement, ChartStyleEntry> chartStyles;

	/// <summary>
	/// Maps exactly four InternalTickMark values to the type text of tick mark elements.
	/// WriteAxisContent indexes it directly for both major and minor marks, so any other value
	/// would throw KeyNotFoundException.
	/// </summary>
	protected Dictionary<InternalTickMark, string> TickMarkNames = new Dictionary<InternalTickMark, string>(4);

	/// <summary>
	/// Namespace URI of the chartex markup. The element writes below pass the same URI as a string
	/// literal instead of calling this method.
	/// </summary>
	internal override string GetNamespace()
	{
		return "http://schemas.microsoft.com/office/drawing/2014/chartex";
	}

	/// <summary>
	/// Returns "cx", the same prefix WriteDocument binds to the chartex namespace on the root
	/// element.
	/// </summary>
	internal virtual string GetPrefix()
	{
		return "cx";
	}

	/// <summary>
	/// TickMarkNames is filled here, before any write can run, because WriteAxisContent needs all
	/// four entries for every axis it writes.
	/// </summary>
	internal ChartExXmlWriter(ChartWriterContext context)
		: base(context)
	{
		TickMarkNames.Add(InternalTickMark.const_2, "none");
		TickMarkNames.Add(InternalTickMark.const_1, "in");
		TickMarkNames.Add(InternalTickMark.const_3, "out");
		TickMarkNames.Add(InternalTickMark.const_0, "cross");
	}

	/// <summary>
	/// Writes the whole chart part in a fixed order: chartData, then chart, then the method_75 and
	/// method_72 output, then method_5 and method_1. chartData comes before chart, and the data ids
	/// it writes are the numbers each series' dataId refers to. A null writer throws
	/// ArgumentNullException before anything is written.
	/// </summary>
	internal override void WriteDocument(XmlTextWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		method_0();
		writer.WriteStartDocument(standalone: true);
		// The root element has no matching WriteEndElement here; WriteEndDocument closes it,
		// together with any other element still open.
		writer.WriteStartElement("cx", "chartSpace", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// The three xmlns declarations bind cx, a and r on the root, so nested elements in these
		// namespaces reuse those prefixes instead of declaring them again.
		writer.WriteAttributeString("xmlns", "cx", null, "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
		WriteChartData(writer);
		WriteChart(writer);
		method_75(writer, class2010_0.method_58().method_64());
		// method_72 gets the method_25 value only when method_26 on the same method_58 object
		// returns more than zero; otherwise no call is made.
		if (class2010_0.method_58().method_26() > 0)
		{
			method_72(writer, class2010_0.method_58().method_25(), false, 0, null, false, false, ResultKind.Value0);
		}
		method_5(writer);
		method_1(writer);
		writer.WriteEndDocument();
		writer.Flush();
		// Runs after Flush, so it happens only once all output has been handed to the writer.
		class2010_0.method_87(false);
	}

	/// <summary>
	/// Writes the chart element with its three parts in this order: an optional title, the plot
	/// area, then an optional legend.
	/// </summary>
	private void WriteChart(XmlTextWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement("chart", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// A title from method_55 wins when it exists and is not auto-deleted. Only otherwise is
		// method_53 used, and only when bool_2 is set and class1580_0 reports layout mode const_6.
		// This includes the case where method_55 exists but is auto-deleted. If neither branch
		// holds, no title element is written.
		if (class2010_0.method_55() != null && !class2010_0.method_55().IsAutoTitleDeleted())
		{
			WriteTextArea(writer, class2010_0.method_55(), 18.0, "title", writeContent: true, writePosition: true);
		}
		else if (class2010_0.bool_2 && class1580_0.method_76() == ChartLayoutMode.const_6)
		{
			WriteTextArea(writer, class2010_0.method_53(), 18.0, "title", writeContent: true, writePosition: true);
		}
		WritePlotArea(writer);
		// The legend needs method_72 to be true and at least one series; with zero series it is
		// skipped even when method_72 is true.
		if (class2010_0.method_72() && class2010_0.method_52().Count > 0)
		{
			WriteLegend(writer, class2010_0.method_66());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes plotArea. plotAreaRegion wraps the optional plotSurface and every series. The axes
	/// follow as siblings of plotAreaRegion inside plotArea, unless method_182 is true, in which
	/// case no axis is written.
	/// </summary>
	private void WritePlotArea(XmlTextWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		ChartCommand chartType = class2010_0.method_47();
		// The same method_182 flag makes WriteSeriesData type the value dimension as "size"
		// instead of "val".
		bool isHierarchical = class2010_0.method_182();
		writer.WriteStartElement("plotArea", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteStartElement("plotAreaRegion", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// plotSurface appears only when method_57 returns an object; its content comes from
		// method_75 with that object's method_64.
		if (class2010_0.method_57() != null)
		{
			writer.WriteStartElement("plotSurface", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			method_75(writer, class2010_0.method_57().method_64());
			writer.WriteEndElement();
		}
		// When method_183 is true and a first series exists, that series' histogram format is
		// compared with the one from the method_59 axis. If they differ, the axis format is passed
		// to method_1 of the series format. WriteBinning reads the series format before the axis
		// one, which is why this has to run before the series loop below.
		if (class2010_0.method_183() && class2010_0.method_52().Count > 0)
		{
			HistogramAxisFormat seriesAxisFormat = class2010_0.method_52().method_2(0).method_14().get_HistogramAxisFormat();
			HistogramAxisFormat axisFormat = class2010_0.method_59().method_115();
			// A null series format is left as it is. WriteBinning then falls back to the axis
			// format on its own.
			if (seriesAxisFormat != null && !seriesAxisFormat.Equals(axisFormat))
			{
				seriesAxisFormat.method_1(axisFormat);
			}
		}
		// Series are written in model order, and the loop index becomes the dataId. It matches the
		// data id that WriteChartData wrote for the same position.
		for (int i = 0; i < class2010_0.method_52().Count; i++)
		{
			WriteSeries(writer, class2010_0.method_52().method_2(i), i, chartType);
		}
		// For const_78, a second pass adds one line series per primary series. These go inside
		// plotAreaRegion, after all the primary series.
		if (chartType == ChartCommand.const_78)
		{
			WriteParetoLineSeries(writer, chartType);
		}
		writer.WriteEndElement();
		// The first WriteEndElement above closed plotAreaRegion, so the axes land directly under
		// plotArea.
		if (!isHierarchical)
		{
			WriteAxes(writer, chartType);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Axis ids follow a fixed scheme: 0 for the method_59 axis, 1 for method_60 and 2 for
	/// method_61. For example, const_74 writes only axis 0, const_78 writes 0, 1 and 2, and any
	/// other type writes 0 and 1. Each getter must return an axis when it is used, because
	/// WriteAxis throws on null.
	/// </summary>
	private void WriteAxes(XmlTextWriter writer, ChartCommand chartType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		WriteAxis(writer, class2010_0.method_59(), 0);
		if (chartType != ChartCommand.const_74)
		{
			WriteAxis(writer, class2010_0.method_60(), 1);
			if (chartType == ChartCommand.const_78)
			{
				WriteAxis(writer, class2010_0.method_61(), 2);
			}
		}
	}

	/// <summary>
	/// Writes one axis element. The id alone chooses the scaling: id 0 gets catScaling and every
	/// other id gets valScaling, whatever kind of axis object is passed.
	/// </summary>
	private void WriteAxis(XmlTextWriter writer, ChartAxis3 axis, int axisId)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("axis");
		}
		writer.WriteStartElement("axis", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteAttributeString("id", axisId.ToString());
		// hidden="1" is written only when method_88 is false; when it is true the attribute is
		// left out, not written as "0".
		if (!axis.method_88())
		{
			writer.WriteAttributeString("hidden", "1");
		}
		if (axisId == 0)
		{
			writer.WriteStartElement("catScaling", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			// gapWidth comes from method_40 of the first method_49 entry, divided by 100. For
			// example, 150 becomes 1.5, which TextUtil.smethod_86 then formats. The first entry
			// must exist for axis 0 to be written.
			double gapWidth = class2010_0.method_49().method_2(0).method_40() / 100.0;
			writer.WriteAttributeString("gapWidth", TextUtil.smethod_86(gapWidth));
			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement("valScaling", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			// Each bound is written only when its paired flag is false: method_8 for min,
			// method_14 for max, method_25 for minorUnit and method_19 for majorUnit. With all
			// four flags true, valScaling is an empty element.
			if (!axis.method_8())
			{
				// min and max are formatted through method_50, while the two units go through
				// TextUtil.smethod_86.
				writer.WriteAttributeString("min", method_50(axis.method_10(), false));
			}
			if (!axis.method_14())
			{
				writer.WriteAttributeString("max", method_50(axis.method_17(), false));
			}
			if (!axis.method_25())
			{
				writer.WriteAttributeString("minorUnit", TextUtil.smethod_86(axis.method_28()));
			}
			if (!axis.method_19())
			{
				writer.WriteAttributeString("majorUnit", TextUtil.smethod_86(axis.method_22()));
			}
			writer.WriteEndElement();
		}
		// The remaining children follow the scaling element inside the same axis element.
		WriteAxisContent(writer, axis, axisId);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the axis children in this order: title, units, major and minor gridlines, both tick
	/// mark elements, tickLabels, numFmt, then shape and text properties through
	/// WriteAxisFormatting.
	/// </summary>
	private void WriteAxisContent(XmlTextWriter writer, ChartAxis3 axis, int axisId)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("axis");
		}
		if (axis.method_73() != null)
		{
			ChartTitle2 title = axis.method_73();
			title.IsTextEmpty();
			// The title is written if any one of the four checks holds. A title with no text, no
			// visible content and unchanged styles produces no title element.
			if (title.HasText() || title.Text() != null || title.HasVisibleContent() || title.StylesChanged())
			{
				// writePosition is false, so axis titles never get overlay, align or pos
				// attributes.
				WriteTextArea(writer, axis.method_73(), 18.0, "title", writeContent: true, writePosition: false);
			}
		}
		WriteAxisUnits(writer, axis, axisId);
		// Each gridline kind needs two things: the object from method_91 (or method_94) must
		// exist, and method_50 on method_93 (or method_96) must be true. Its shape properties come
		// from a third getter, method_101 or method_102.
		if (axis.method_91() != null && axis.method_93().method_50())
		{
			writer.WriteStartElement("majorGridlines", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			method_75(writer, axis.method_101());
			writer.WriteEndElement();
		}
		if (axis.method_94() != null && axis.method_96().method_50())
		{
			writer.WriteStartElement("minorGridlines", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			method_75(writer, axis.method_102());
			writer.WriteEndElement();
		}
		// Both tick mark elements are always written, even for const_2, which maps to "none".
		writer.WriteStartElement("majorTickMarks", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteAttributeString("type", TickMarkNames[axis.method_33()]);
		writer.WriteEndElement();
		writer.WriteStartElement("minorTickMarks", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteAttributeString("type", TickMarkNames[axis.method_35()]);
		writer.WriteEndElement();
		// tickLabels carries no attributes or text. It is left out only when method_37 returns
		// const_3.
		if (axis.method_37() != InternalTickLabelPosition.const_3)
		{
			writer.WriteElementString("tickLabels", "http://schemas.microsoft.com/office/drawing/2014/chartex", "");
		}
		writer.WriteStartElement("numFmt", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// formatCode comes from method_76 applied to the method_55 object. sourceLinked is "1" or
		// "0" from method_26 of that same object.
		string formatCode = method_76(axis.method_55());
		writer.WriteAttributeString("formatCode", formatCode);
		writer.WriteAttributeString("sourceLinked", axis.method_55().method_26() ? "1" : "0");
		writer.WriteEndElement();
		WriteAxisFormatting(writer, axis);
	}

	/// <summary>
	/// Writes the axis shape properties from method_100, then text properties only when the
	/// condition below holds.
	/// </summary>
	private void WriteAxisFormatting(XmlTextWriter writer, ChartAxis3 axis)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("axis");
		}
		method_75(writer, axis.method_100());
		// Text properties are written when smethod_13 returns false for the default font
		// (method_58().method_25()) and the axis font, or when method_15 is nonzero. If smethod_13
		// returns true and method_15 is zero, nothing more is written.
		if (!ChartXmlWriterBase.smethod_13(class2010_0.method_58().method_25(), axis.method_55().method_1()) || axis.method_55().method_15() != 0)
		{
			FontRecord font = axis.method_55().method_1();
			// With no axis font of its own but a nonzero method_15, method_0 supplies a font. When
			// method_1 is null and method_15 is zero, method_72 receives null.
			if (font == null && axis.method_55().method_15() != 0)
			{
				font = axis.method_55().method_0();
			}
			method_72(writer, font, axis.method_55().method_18(), axis.method_55().method_15(), null, axis.method_55().bool_0, axis.method_55().bool_1, axis.method_55().method_30());
		}
	}

	/// <summary>
	/// Three outcomes. (1) method_70 is true and method_66 is nonzero: units is written, with a
	/// unit name from TextUtil.smethod_196, except for const_11, which gives "percentage" on axis 2
	/// and no unit attribute elsewhere; a unitsLabel is added when method_68().method_129() is not
	/// null. (2) No such setting on axis 2: units "percentage" is still written. (3) No such
	/// setting on any other axis: nothing is written.
	/// </summary>
	private void WriteAxisUnits(XmlTextWriter writer, ChartAxis3 axis, int axisId)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (axis == null)
		{
			throw new ArgumentNullException("axis");
		}
		if (axis.method_70() && axis.method_66() != 0)
		{
			writer.WriteStartElement("units", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			if (axis.method_66() != DisplayUnitKind.const_11)
			{
				writer.WriteAttributeString("unit", TextUtil.smethod_196(axis.method_66()));
			}
			else if (axisId == 2)
			{
				writer.WriteAttributeString("unit", "percentage");
			}
			if (axis.method_68().method_129() != null)
			{
				WriteTextArea(writer, axis.method_68(), 18.0, "unitsLabel", writeContent: true, writePosition: false);
			}
			writer.WriteEndElement();
		}
		else if (axisId == 2)
		{
			writer.WriteStartElement("units", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			writer.WriteAttributeString("unit", "percentage");
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one extra series per model series, in the same order as the primary series. Each one
	/// points back through ownerIdx and sits on axis 2. These elements carry only their attributes,
	/// axisId and, when method_152 is not null, the styling from method_152().method_64(). They
	/// have no text, data points, labels, dataId or layoutPr.
	/// </summary>
	private void WriteParetoLineSeries(XmlTextWriter writer, ChartCommand chartType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		for (int i = 0; i < class2010_0.method_52().Count; i++)
		{
			ChartSeries4 serie = class2010_0.method_52().method_2(i);
			writer.WriteStartElement("series", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			// isParetoLine true sets layoutId to paretoLine and takes hidden and formatIdx from
			// method_153 and method_157 instead of the primary-series getters.
			WriteSeriesAttributes(writer, serie, chartType, i, isParetoLine: true);
			writer.WriteStartElement("axisId", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			writer.WriteAttributeString("val", "2");
			writer.WriteEndElement();
			if (serie.method_152() != null)
			{
				method_75(writer, serie.method_152().method_64());
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Child order inside series: tx, shape properties from method_150, dataPt entries, dataLabels,
	/// dataId, layoutPr, and for const_78 an axisId.
	/// </summary>
	private void WriteSeries(XmlTextWriter writer, ChartSeries4 serie, int index, ChartCommand chartType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		writer.WriteStartElement("series", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		WriteSeriesAttributes(writer, serie, chartType, index, isParetoLine: false);
		WriteSeriesText(writer, serie);
		if (serie.method_150() != null)
		{
			method_75(writer, serie.method_150());
		}
		WriteDataPoints(writer, serie);
		// dataLabels is written only when the inherited method_43 returns true for this series.
		if (method_43(serie))
		{
			WriteDataLabels(writer, serie);
		}
		writer.WriteStartElement("dataId", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// dataId equals the series position, which is also the id WriteSeriesData gave this
		// series' data element. The two loops must iterate the same collection in the same order.
		writer.WriteAttributeString("val", index.ToString());
		writer.WriteEndElement();
		WriteLayoutProperties(writer, serie);
		// On const_78, the primary series sit on axis 1, while the line series written by
		// WriteParetoLineSeries use axis 2.
		if (chartType == ChartCommand.const_78)
		{
			writer.WriteStartElement("axisId", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			writer.WriteAttributeString("val", "1");
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Always writes a layoutPr element, empty when no branch applies. Its children depend on the
	/// chart type, which is read again from method_47 rather than passed in: parentLabelLayout for
	/// const_79, visibility for const_75 and const_76, binning or aggregation when method_183 is
	/// true, statistics for const_76 and subtotals for const_75.
	/// </summary>
	private void WriteLayoutProperties(XmlTextWriter writer, ChartSeries4 serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		ChartCommand chartType = class2010_0.method_47();
		SeriesFormat format = serie.method_14();
		bool isHistogram = class2010_0.method_183();
		writer.WriteStartElement("layoutPr", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		if (chartType == ChartCommand.const_79)
		{
			writer.WriteStartElement("parentLabelLayout", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			// The value is the name of the label option's enum member, lowercased, so renaming
			// that enum's members changes the output.
			writer.WriteAttributeString("val", format.get_LabelOption().ToString().ToLower());
			writer.WriteEndElement();
		}
		if (chartType == ChartCommand.const_76 || chartType == ChartCommand.const_75)
		{
			writer.WriteStartElement("visibility", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			if (chartType == ChartCommand.const_75)
			{
				// For const_75, visibility carries only connectorLines, taken from get_ShowLabels.
				writer.WriteAttributeString("connectorLines", format.get_ShowLabels() ? "1" : "0");
			}
			else
			{
				writer.WriteAttributeString("meanLine", format.get_ShowMeanMarker() ? "1" : "0");
				writer.WriteAttributeString("meanMarker", format.get_ShowOutliers() ? "1" : "0");
				writer.WriteAttributeString("outliers", format.get_ShowMeanLine() ? "1" : "0");
				writer.WriteAttributeString("nonoutliers", format.get_IsInnerPointsVisible() ? "1" : "0");
			}
			writer.WriteEndElement();
		}
		if (isHistogram)
		{
			WriteBinning(writer, format);
		}
		if (chartType == ChartCommand.const_76)
		{
			writer.WriteStartElement("statistics", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			// Any nonzero quartile setting is written as "exclusive"; only zero gives "inclusive".
			writer.WriteAttributeString("quartileMethod", format.get_QuartileCalculation() != 0 ? "exclusive" : "inclusive");
			writer.WriteEndElement();
		}
		if (chartType == ChartCommand.const_75)
		{
			WriteSubtotals(writer, serie);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Lists the int_0 index of every point whose method_42 is true. With none, no subtotals
	/// element is written at all. For example, points with int_0 values 0, 3 and 7, of which 3 and
	/// 7 pass, give idx 3 then idx 7, in enumeration order.
	/// </summary>
	private void WriteSubtotals(XmlTextWriter writer, ChartSeries4 serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		ChartDataPointCollection points = serie.method_6();
		// method_3 only sizes the list's capacity; the list starts empty.
		List<int> subtotals = new List<int>(points.method_3());
		// The finally block disposes the enumerator when it implements IDisposable, even if the
		// cast to Axis3 throws part way through.
		IEnumerator enumerator = points.method_0();
		try
		{
			while (enumerator.MoveNext())
			{
				Axis3 point = (Axis3)enumerator.Current;
				if (point.method_42())
				{
					subtotals.Add(point.int_0);
				}
			}
		}
		finally
		{
			(enumerator as IDisposable)?.Dispose();
		}
		if (subtotals.Count <= 0)
		{
			return;
		}
		writer.WriteStartElement("subtotals", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		for (int i = 0; i < subtotals.Count; i++)
		{
			writer.WriteStartElement("idx", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			int pointIndex = subtotals[i];
			writer.WriteAttributeString("val", pointIndex.ToString());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes either aggregation or binning for one series. It uses the series' own histogram
	/// format when set, otherwise the axis format from method_59().method_115().
	/// </summary>
	private void WriteBinning(XmlTextWriter writer, SeriesFormat format)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		HistogramAxisFormat histogramAxisFormat = ((format.get_HistogramAxisFormat() != null) ? format.get_HistogramAxisFormat() : class2010_0.method_59().method_115());
		// Binning by category ends here: a single empty aggregation element replaces binning, and
		// none of the flag checks below run.
		if (histogramAxisFormat.IsBinningByCategory)
		{
			writer.WriteElementString("aggregation", "http://schemas.microsoft.com/office/drawing/2014/chartex", string.Empty);
			return;
		}
		writer.WriteStartElement("binning", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteAttributeString("intervalClosed", histogramAxisFormat.IsIntervalClosedinLeft ? "l" : "r");
		// Bits of FlagOptions gate the optional parts: 0x20 for underflow, 0x10 for overflow, 8
		// for binCount and 4 for binSize. Example: FlagOptions 0x2C with HasAutomaticBins false
		// writes underflow and binCount but no binSize, because binCount is tested first and the
		// two are exclusive.
		if ((histogramAxisFormat.FlagOptions & 0x20) == 32)
		{
			// With the bit set, "auto" is written unless IsNotAutomaticUnderFlowValue is true, in
			// which case UnderflowBinValue is written as a number. The overflow branch below
			// follows the same pattern with its own property pair.
			if (!histogramAxisFormat.IsNotAutomaticUnderFlowValue)
			{
				writer.WriteAttributeString("underflow", "auto");
			}
			else
			{
				writer.WriteAttributeString("underflow", TextUtil.smethod_86(histogramAxisFormat.UnderflowBinValue));
			}
		}
		if ((histogramAxisFormat.FlagOptions & 0x10) == 16)
		{
			if (!histogramAxisFormat.IsNotAutomaticOverFlowValue)
			{
				writer.WriteAttributeString("overflow", "auto");
			}
			else
			{
				writer.WriteAttributeString("overflow", TextUtil.smethod_86(histogramAxisFormat.OverflowBinValue));
			}
		}
		// With automatic bins, neither binCount nor binSize is written, even when their bits are
		// set.
		if (!histogramAxisFormat.HasAutomaticBins)
		{
			if ((histogramAxisFormat.FlagOptions & 8) == 8)
			{
				writer.WriteStartElement("binCount", "http://schemas.microsoft.com/office/drawing/2014/chartex");
				writer.WriteAttributeString("val", histogramAxisFormat.NumberOfBins.ToString());
				writer.WriteEndElement();
			}
			else if ((histogramAxisFormat.FlagOptions & 4) == 4)
			{
				writer.WriteStartElement("binSize", "http://schemas.microsoft.com/office/drawing/2014/chartex");
				writer.WriteAttributeString("val", TextUtil.smethod_86(histogramAxisFormat.BinWidth));
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes, in this order: the series-level label settings, one dataLabel per point whose labels
	/// differ from the series ones, then one dataLabelHidden per point whose labels ask to be
	/// cleared. The hidden entries always come after every dataLabel.
	/// </summary>
	private void WriteDataLabels(XmlTextWriter writer, ChartSeries4 serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		ChartDataPointCollection points = serie.method_6();
		ElementState seriesLabels = serie.method_58();
		writer.WriteStartElement("dataLabels", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		if (seriesLabels != null)
		{
			// pos is left out while the labels are pending or their mode is const_9. Otherwise the
			// LabelPositionKind value is cast to DataLabelPosition2, which keeps its number, and
			// written under that enum's member name.
			if (!seriesLabels.isPending && seriesLabels.EffectiveFillMode() != LabelPositionKind.const_9)
			{
				DataLabelPosition2 position = (DataLabelPosition2)seriesLabels.EffectiveFillMode();
				writer.WriteAttributeString("pos", position.ToString());
			}
			WriteDataLabelContent(writer, seriesLabels);
		}
		List<int> hiddenLabels = null;
		hiddenLabels = new List<int>();
		IEnumerator enumerator = points.method_0();
		try
		{
			while (enumerator.MoveNext())
			{
				Axis3 point = (Axis3)enumerator.Current;
				ElementState pointLabels = point.method_30();
				// A point produces nothing when it has no labels of its own or when MatchesState
				// says they equal the series labels. When the series has no labels, every point
				// that has labels is written.
				if (pointLabels != null && (seriesLabels == null || !seriesLabels.MatchesState(point.method_30())))
				{
					// A clear request is collected instead of written at once, so that all
					// dataLabelHidden elements follow the dataLabel ones. Example: points 2 and 5
					// cleared and point 4 customised give dataLabel idx 4, then dataLabelHidden
					// idx 2 and idx 5.
					if (pointLabels.IsClearRequested())
					{
						hiddenLabels.Add(point.int_0);
						continue;
					}
					writer.WriteStartElement("dataLabel", "http://schemas.microsoft.com/office/drawing/2014/chartex");
					// idx is the point's own int_0, not its position in the enumeration.
					writer.WriteAttributeString("idx", point.int_0.ToString());
					if (!pointLabels.isPending && pointLabels.EffectiveFillMode() != LabelPositionKind.const_9)
					{
						DataLabelPosition2 pointPosition = (DataLabelPosition2)pointLabels.EffectiveFillMode();
						writer.WriteAttributeString("pos", pointPosition.ToString());
					}
					WriteDataLabelContent(writer, pointLabels);
					writer.WriteEndElement();
				}
			}
		}
		finally
		{
			(enumerator as IDisposable)?.Dispose();
		}
		if (hiddenLabels != null)
		{
			for (int i = 0; i < hiddenLabels.Count; i++)
			{
				writer.WriteStartElement("dataLabelHidden", "http://schemas.microsoft.com/office/drawing/2014/chartex");
				int pointIndex = hiddenLabels[i];
				writer.WriteAttributeString("idx", pointIndex.ToString());
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one label set, series-level or per point, in this order: an optional numFmt,
	/// visibility, an optional separator, shape properties, then optional text properties.
	/// </summary>
	private void WriteDataLabelContent(XmlTextWriter writer, ElementState dataLabels)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (dataLabels == null)
		{
			throw new ArgumentNullException("dataLabels");
		}
		// A null Caption means no numFmt. A non-null one goes to WriteDataLabelNumberFormat, which
		// may still write nothing.
		if (dataLabels.Caption() != null)
		{
			WriteDataLabelNumberFormat(writer, dataLabels);
		}
		writer.WriteStartElement("visibility", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// Each visibility attribute is written only as "1"; a false flag leaves the attribute out
		// instead of writing "0". With all three false, visibility is an empty element.
		if (dataLabels.ResolveHidden())
		{
			writer.WriteAttributeString("value", "1");
		}
		if (dataLabels.ResolveDisabled())
		{
			writer.WriteAttributeString("seriesName", "1");
		}
		if (dataLabels.ResolveAnchored())
		{
			writer.WriteAttributeString("categoryName", "1");
		}
		writer.WriteEndElement();
		// separator needs both an alignment of its own and a nonzero raw value.
		// TextUtil.smethod_117 turns that raw value into the element text.
		if (dataLabels.HasOwnAlignment() && dataLabels.RawAlignment() != 0)
		{
			string separator = TextUtil.smethod_117(dataLabels.RawAlignment());
			writer.WriteElementString("separator", "http://schemas.microsoft.com/office/drawing/2014/chartex", separator);
		}
		method_75(writer, dataLabels.Shadow());
		// Text properties are written when RawText or ReadEncodedText is set, or when the rotation
		// is nonzero. If no font exists but the rotation is nonzero, BuildSurface provides one.
		// Otherwise the existing font, which may be null, goes to method_72.
		if (dataLabels.RawText() != null || dataLabels.ReadEncodedText() != null || dataLabels.CurrentRotation() != 0)
		{
			FontRecord font = dataLabels.ExistingSurface();
			if (font == null && dataLabels.CurrentRotation() != 0)
			{
				font = dataLabels.BuildSurface();
			}
			method_72(writer, font, false, dataLabels.CurrentRotation(), dataLabels, dataLabels.IsPinned, dataLabels.IsHighlighted, dataLabels.Mode());
		}
	}

	/// <summary>
	/// Writes numFmt unless the caption is exactly "General" and ReadEncodedText is set. In C#, !=
	/// on strings compares their contents, not references.
	/// </summary>
	private void WriteDataLabelNumberFormat(XmlTextWriter writer, ElementState dataLabels)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (dataLabels == null)
		{
			throw new ArgumentNullException("dataLabels");
		}
		bool isLinked = dataLabels.ReadEncodedText() != null;
		if (dataLabels.Caption() != "General" || !isLinked)
		{
			writer.WriteStartElement("numFmt", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			writer.WriteAttributeString("formatCode", dataLabels.Caption());
			// sourceLinked appears only when nothing is linked, and Convert.ToInt16(false) then
			// makes it "0". Example: caption "0.0%" with nothing linked gives formatCode "0.0%"
			// and sourceLinked "0"; the same caption when linked gives formatCode alone.
			if (!isLinked)
			{
				short linkedValue = Convert.ToInt16(isLinked);
				writer.WriteAttributeString("sourceLinked", linkedValue.ToString());
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one dataPt per point whose method_9 is false. It writes nothing at all when method_7
	/// is null.
	/// </summary>
	private void WriteDataPoints(XmlTextWriter writer, ChartSeries4 serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("ser");
		}
		if (serie.method_7() == null)
		{
			return;
		}
		ChartDataPointCollection points = serie.method_6();
		// Points are fetched by position through method_16 up to method_12, but idx is taken from
		// point.int_0, so the written indices can be sparse.
		for (int i = 0; i < points.method_12(); i++)
		{
			Axis3 point = points.method_16(i);
			if (!point.method_9())
			{
				writer.WriteStartElement("dataPt", "http://schemas.microsoft.com/office/drawing/2014/chartex");
				writer.WriteAttributeString("idx", point.int_0.ToString());
				method_75(writer, point.method_36());
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Writes the series name as tx/txData. A name starting with '=' is a formula, written to f
	/// without the '='. Any other name is a literal, written to v after TextUtil.smethod_4. A null
	/// or empty name writes no tx element.
	/// </summary>
	private void WriteSeriesText(XmlTextWriter writer, ChartSeries4 serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("ser");
		}
		string text = serie.method_20();
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		writer.WriteStartElement("tx", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteStartElement("txData", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		if (text[0] != '=')
		{
			// A literal starting with "[0]!" loses those four characters; for example, "[0]!Sales"
			// becomes "Sales".
			if (text.IndexOf("[0]!") == 0)
			{
				text = text.Remove(0, 4);
			}
			writer.WriteStartElement("v", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			writer.WriteString(TextUtil.smethod_4(text));
			writer.WriteEndElement();
		}
		else
		{
			// In a formula the prefix sits right after the '=', at index 1. For example, "=[0]!A1"
			// becomes "=A1", and Substring(1) then writes "A1".
			if (text.IndexOf("[0]!") == 1)
			{
				text = text.Remove(1, 4);
			}
			writer.WriteStartElement("f", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			writer.WriteString(text.Substring(1));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes layoutId, hidden, ownerIdx and formatIdx for either a primary series or its line
	/// series, as chosen by isParetoLine.
	/// </summary>
	private void WriteSeriesAttributes(XmlTextWriter writer, ChartSeries4 serie, ChartCommand chartType, int index, bool isParetoLine)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		// layoutId is the member name of the Excel2016Charttype value that
		// ChartEnumMapper.ToExcelChartType maps chartType to. For const_78 this is replaced by
		// paretoLine for the line series and clusteredColumn for the primary one.
		Excel2016Charttype layout = (Excel2016Charttype)ChartEnumMapper.ToExcelChartType(chartType);
		string value = layout.ToString();
		if (chartType == ChartCommand.const_78)
		{
			if (isParetoLine)
			{
				value = Excel2016Charttype.paretoLine.ToString();
			}
			else
			{
				value = Excel2016Charttype.clusteredColumn.ToString();
			}
		}
		writer.WriteAttributeString("layoutId", value);
		// hidden comes from method_153 for the line series and from method_155 for the primary
		// one. When false it is omitted rather than written as "0".
		if (isParetoLine && serie.method_153())
		{
			writer.WriteAttributeString("hidden", "1");
		}
		if (!isParetoLine && serie.method_155())
		{
			writer.WriteAttributeString("hidden", "1");
		}
		if (isParetoLine)
		{
			writer.WriteAttributeString("ownerIdx", index.ToString());
		}
		// formatIdx is omitted when the relevant getter returns -1; otherwise its value is written
		// unchanged. The getter is method_157 for the line series and method_4 for the primary
		// one.
		if (isParetoLine)
		{
			if (serie.method_157() != -1)
			{
				int formatIndex = serie.method_157();
				writer.WriteAttributeString("formatIdx", formatIndex.ToString());
			}
		}
		else if (serie.method_4() != -1)
		{
			int formatIndex = serie.method_4();
			writer.WriteAttributeString("formatIdx", formatIndex.ToString());
		}
	}

	/// <summary>
	/// Writes legend with overlay, align and pos, then shape properties from Shadow. Text
	/// properties follow only when smethod_13 returns false for the default font
	/// (method_58().method_25()) and the legend's ExistingSurface.
	/// </summary>
	private void WriteLegend(XmlTextWriter writer, ChartSeries3 legend)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (legend == null)
		{
			throw new ArgumentNullException("chartLegend");
		}
		writer.WriteStartElement("legend", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		InternalLegendPosition legendPosition = legend.GetMode();
		ushort position = legend.GetCode();
		// For every mode except const_3, the stored code is discarded and replaced by a fixed one;
		// const_3 keeps GetCode. A mode with no case leaves position at 0, which
		// WritePositionAttributes turns into its default pair.
		if (legendPosition != InternalLegendPosition.const_3)
		{
			position = 0;
			switch (legendPosition)
			{
			// position is reset to 0 just above, so each |= simply sets the code. Example: const_0
			// gives 72 = 0x48, which WritePositionAttributes splits into alignment 0x40 and
			// vertical position 0x08.
			case InternalLegendPosition.const_0:
				position |= 72;
				break;
			case InternalLegendPosition.const_1:
				position |= 20;
				break;
			case InternalLegendPosition.const_5:
				position |= 66;
				break;
			case InternalLegendPosition.const_4:
				position |= 68;
				break;
			case InternalLegendPosition.const_2:
				position |= 65;
				break;
			}
		}
		WritePositionAttributes(writer, position, legend.GetLocked());
		method_75(writer, legend.Shadow());
		if (!ChartXmlWriterBase.smethod_13(class2010_0.method_58().method_25(), legend.ExistingSurface()))
		{
			method_72(writer, legend.BuildSurface(), false, 0, null, false, false, ResultKind.Value0);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one text element named elementName: optional position attributes, then, when
	/// writeContent is true, text, shape properties and text properties. The fontSize argument is
	/// passed through to WriteTextAreaText.
	/// </summary>
	private void WriteTextArea(XmlTextWriter writer, ChartTitle2 textArea, double fontSize, string elementName, bool writeContent, bool writePosition)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement(elementName, "http://schemas.microsoft.com/office/drawing/2014/chartex");
		if (writePosition)
		{
			// The position comes from class2010_0.method_174 and method_176, not from textArea. In
			// this class, only the chart title calls pass writePosition as true.
			WritePositionAttributes(writer, class2010_0.method_174(), class2010_0.method_176());
		}
		if (writeContent)
		{
			// WriteTextAreaText is reached only when Text() is not null, so within this class it
			// never returns early.
			if (textArea.Text() != null)
			{
				WriteTextAreaText(writer, textArea, fontSize);
			}
			method_75(writer, textArea.Shadow());
			// Text properties are written when there is no plain text or there is rich text, and
			// only when ExistingSurface is not null. The font passed on is the one BuildSurface
			// returns.
			if (textArea.Text() == null || textArea.GetRichText() != null)
			{
				if (textArea.ExistingSurface() != null)
				{
					method_72(writer, textArea.BuildSurface(), false, textArea.Rotation(), null, textArea.IsLocked3, textArea.IsPinned, textArea.TitlePosition());
				}
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// overlay is always written. position 0 gives the fixed pair const_2 and const_1. Any other
	/// value is split into its high nibble for alignment and its low nibble for vertical position,
	/// each written as an enum name; a number with no named member is written as the number itself.
	/// </summary>
	private void WritePositionAttributes(XmlTextWriter writer, ushort position, bool overlay)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteAttributeString("overlay", overlay ? "1" : "0");
		if (position == 0)
		{
			writer.WriteAttributeString("align", TextHorizontalAlignment.const_2.ToString());
			writer.WriteAttributeString("pos", TextVerticalPosition.const_1.ToString());
			return;
		}
		// Example: 66 = 0x42 gives alignment 0x40 and vertical position 0x02. Bits above 0xFF in
		// the ushort are dropped by both masks.
		TextHorizontalAlignment alignment = (TextHorizontalAlignment)(position & 0xF0);
		TextVerticalPosition verticalPosition = (TextVerticalPosition)(position & 0xF);
		writer.WriteAttributeString("align", alignment.ToString());
		writer.WriteAttributeString("pos", verticalPosition.ToString());
	}

	/// <summary>
	/// Returns false without writing anything when there is neither rich text nor plain text.
	/// Otherwise it writes tx holding either rich, when CustomPoints has entries, or txData. Only
	/// the rich path returns true.
	/// </summary>
	private bool WriteTextAreaText(XmlTextWriter writer, ChartTitle2 textArea, double fontSize)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (textArea == null)
		{
			throw new ArgumentNullException("chartTextArea");
		}
		if (textArea.GetRichText() == null && textArea.Text() == null)
		{
			return false;
		}
		bool result = false;
		writer.WriteStartElement("tx", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		if (textArea.CustomPoints() != null && textArea.CustomPoints().Count > 0)
		{
			writer.WriteStartElement("rich", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			// The rich body is built from body properties via method_68, an empty list style, then
			// paragraphs that ChartTextFormatter.smethod_0 builds and ChartXmlWriterBase.smethod_2
			// writes.
			method_68(writer, textArea.SecondaryAlignment(), false, textArea.Rotation(), textArea.IsLocked3, textArea.IsPinned, textArea.TitlePosition(), true, false);
			writer.WriteElementString("a:lstStyle", null);
			ChartTextFormatter formatter = ChartTextFormatter.smethod_0(textArea, class1580_0);
			ChartXmlWriterBase.smethod_2(writer, formatter);
			writer.WriteEndElement();
			result = true;
		}
		else
		{
			writer.WriteStartElement("txData", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			// A non-null richTextBytes makes Text() go out as a formula in f; otherwise Text()
			// goes out as a literal in v.
			if (textArea.richTextBytes != null)
			{
				writer.WriteStartElement("f", "http://schemas.microsoft.com/office/drawing/2014/chartex");
				writer.WriteString(textArea.Text());
				writer.WriteEndElement();
			}
			else
			{
				writer.WriteStartElement("v", "http://schemas.microsoft.com/office/drawing/2014/chartex");
				writer.WriteString(textArea.Text());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		return result;
	}

	/// <summary>
	/// Writes chartData: an optional externalData reference, then one data element per series, in
	/// the same order WritePlotArea uses for the series.
	/// </summary>
	private void WriteChartData(XmlTextWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		ChartCommand chartType = class2010_0.method_47();
		writer.WriteStartElement("chartData", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// externalData needs both the method_111 flag reached through method_37().method_34() and
		// a non-null relationship id from method_180. The id attribute is written in the
		// relationships namespace, which the root declares as r.
		if (class2010_0.method_37().method_34().method_111() && class2010_0.method_180() != null)
		{
			writer.WriteStartElement("externalData", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", class2010_0.method_180());
			bool? autoUpdate = class2010_0.method_178();
			// autoUpdate is written only when method_178 has a value, "1" for true and "0" for
			// false; a null result leaves the attribute out.
			if (autoUpdate.HasValue)
			{
				autoUpdate = class2010_0.method_178();
				string autoUpdateValue = ((!autoUpdate.Value) ? "0" : "1");
				writer.WriteAttributeString("autoUpdate", "http://schemas.microsoft.com/office/drawing/2014/chartex", autoUpdateValue);
			}
			writer.WriteEndElement();
		}
		for (int i = 0; i < class2010_0.method_52().Count; i++)
		{
			WriteSeriesData(writer, class2010_0.method_52().method_2(i), i, chartType);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a data element whose id is the series index. It holds two dimensions: values as
	/// numDim, then categories as strDim or numDim.
	/// </summary>
	private void WriteSeriesData(XmlTextWriter writer, ChartSeries4 serie, int index, ChartCommand chartType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (serie == null)
		{
			throw new ArgumentNullException("serie");
		}
		bool isHierarchical = class2010_0.method_182();
		writer.WriteStartElement("data", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteAttributeString("id", index.ToString());
		writer.WriteStartElement("numDim", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// The value dimension is typed "size" when method_182 is true and "val" otherwise. The
		// same flag makes WritePlotArea skip the axes.
		string dimensionType = (isHierarchical ? "size" : "val");
		writer.WriteAttributeString("type", dimensionType);
		WriteDimension(writer, serie.method_31(), serie.method_161(), serie.method_163());
		writer.WriteEndElement();
		// Categories are written as numDim only when the inherited method_35 returns true for the
		// category data; otherwise they are strDim. With no category data, an empty strDim of type
		// cat is still written, because WriteDimension returns at once on null.
		if (serie.method_35() != null)
		{
			if (!method_35(serie.method_35()))
			{
				writer.WriteStartElement("strDim", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			}
			else
			{
				writer.WriteStartElement("numDim", "http://schemas.microsoft.com/office/drawing/2014/chartex");
			}
		}
		else
		{
			writer.WriteStartElement("strDim", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		}
		writer.WriteAttributeString("type", "cat");
		WriteDimension(writer, serie.method_35(), serie.method_159(), serie.method_165());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one dimension's f element and, when values are cached, a lvl element with one pt per
	/// non-empty value. A null data argument writes nothing, leaving the caller's element empty.
	/// </summary>
	private void WriteDimension(XmlTextWriter writer, IRecordBuffer data, bool byRow, string formatCode)
	{
		if (data == null)
		{
			return;
		}
		string formula = method_32(data);
		writer.WriteStartElement("f", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		// dir is written for every access mode except const_4. In const_4 mode there is no dir
		// attribute, and a leading "[0]!" is stripped instead; for example, "[0]!Sheet1!$B$2:$B$5"
		// becomes "Sheet1!$B$2:$B$5".
		if (data.GetAccessMode() != AccessMode3.const_4)
		{
			writer.WriteAttributeString("dir", byRow ? "row" : "col");
		}
		else if (formula != null && formula.IndexOf("[0]!") == 0)
		{
			formula = formula.Remove(0, 4);
		}
		writer.WriteString(formula);
		writer.WriteEndElement();
		// A null or empty value list ends the dimension right after f, with no lvl element.
		ArrayList values = data.GetItems();
		if (values == null)
		{
			return;
		}
		int count = values.Count;
		if (count <= 0)
		{
			return;
		}
		writer.WriteStartElement("lvl", "http://schemas.microsoft.com/office/drawing/2014/chartex");
		writer.WriteAttributeString("ptCount", count.ToString());
		// A null or empty format code becomes "General"; any other code is written unchanged.
		formatCode = ((formatCode == null || !(formatCode != string.Empty)) ? "General" : formatCode);
		writer.WriteAttributeString("formatCode", formatCode);
		// One NumberFormatInfo is shared by all points, and the separator assignment inside the
		// loop sets the same "." each time.
		NumberFormatInfo numberFormatInfo = new NumberFormatInfo();
		for (int i = 0; i < values.Count; i++)
		{
			object value = values[i];
			// Null values and values whose text is empty get no pt, but idx keeps each value's
			// original position and ptCount still counts them. Example: values 3, null, 5 give
			// ptCount 3, with pt idx 0 and idx 2.
			if (value != null && value.ToString().Length > 0)
			{
				writer.WriteStartElement("pt", "http://schemas.microsoft.com/office/drawing/2014/chartex");
				writer.WriteAttributeString("idx", i.ToString());
				double result = 0.0;
				// Text that parses as a double under the current culture is written back with "."
				// as decimal separator; any other value, such as category text, is written as its
				// ToString. Example: a double 2.5 formatted as "2,5" by a comma culture parses
				// back to 2.5 and is written as "2.5".
				if (double.TryParse(value.ToString(), out result))
				{
					numberFormatInfo.NumberDecimalSeparator = ".";
					writer.WriteString(result.ToString(numberFormatInfo));
				}
				else
				{
					writer.WriteString(value.ToString());
				}
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a standalone colorStyle document: six scheme colors, accent1 to accent6, then an
	/// empty variation, then one variation per colorVariations row. No value in it depends on the
	/// chart model.
	/// </summary>
	internal void WriteColorStyle(XmlWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("cs", "colorStyle", "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
		writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("xmlns", "cs", null, "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
		writer.WriteAttributeString("id", "10");
		writer.WriteAttributeString("meth", "cycle");
		writer.WriteStartElement("a", "schemeClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("val", "accent1");
		writer.WriteEndElement();
		writer.WriteStartElement("a", "schemeClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("val", "accent2");
		writer.WriteEndElement();
		writer.WriteStartElement("a", "schemeClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("val", "accent3");
		writer.WriteEndElement();
		writer.WriteStartElement("a", "schemeClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("val", "accent4");
		writer.WriteEndElement();
		writer.WriteStartElement("a", "schemeClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("val", "accent5");
		writer.WriteEndElement();
		writer.WriteStartElement("a", "schemeClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("val", "accent6");
		writer.WriteEndElement();
		// This empty variation comes first, so nine variation elements follow the six colors in
		// all.
		writer.WriteElementString("cs", "variation", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", "");
		// The table is built on first use and reused from the field on every later call.
		if (colorVariations == null)
		{
			InitColorVariations();
		}
		for (int i = 0; i < colorVariations.Length; i++)
		{
			writer.WriteStartElement("cs", "variation", "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
			writer.WriteStartElement("a", "lumMod", "http://schemas.openxmlformats.org/drawingml/2006/main");
			writer.WriteAttributeString("val", colorVariations[i][0].ToString());
			writer.WriteEndElement();
			// Rows of length two add lumOff after lumMod. Example: row 1, {80000, 20000}, gives
			// lumMod 80000 and lumOff 20000, while row 0, {60000}, gives lumMod 60000 alone.
			if (colorVariations[i].Length == 2)
			{
				writer.WriteStartElement("a", "lumOff", "http://schemas.openxmlformats.org/drawingml/2006/main");
				writer.WriteAttributeString("val", colorVariations[i][1].ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.Flush();
	}

	/// <summary>
	/// Writes a standalone chartStyle document with one child per cached key, in the numeric order
	/// of the ChartStyleElement values 0 to 31. Some cached entries are changed for this chart and
	/// reset after they are written.
	/// </summary>
	internal void WriteChartStyle(XmlWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("cs", "chartStyle", "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
		writer.WriteAttributeString("xmlns", "a", null, "http://schemas.openxmlformats.org/drawingml/2006/main");
		writer.WriteAttributeString("xmlns", "cs", null, "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
		writer.WriteAttributeString("id", "419");
		if (chartStyles == null)
		{
			InitChartStyles();
		}
		// Keys missing from the cache are skipped, so the loop bound only caps which enum values
		// are tried.
		for (int i = 0; i < 32; i++)
		{
			if (!chartStyles.ContainsKey((ChartStyleElement)i))
			{
				continue;
			}
			// const_31 serves as the "nothing to reset" marker. The cases below set restoreElement
			// whenever they change a cached entry, so the reset switch can undo that change after
			// the entry is written.
			ChartStyleElement restoreElement = ChartStyleElement.const_31;
			ChartStyleEntry style = chartStyles[(ChartStyleElement)i];
			if (style != null)
			{
				// When method_182 is true, the entries for const_3, const_0 and const_5 are
				// altered for this one write. const_0 gets a fresh StyleShapeProperties through
				// method_13, which its entry in InitChartStyles was built without.
				if (class2010_0.method_182())
				{
					switch ((ChartStyleElement)i)
					{
					case ChartStyleElement.const_3:
						style.method_10().method_5("lt1");
						style.method_10().method_9(-1.0);
						style.method_10().method_7(-1.0);
						restoreElement = ChartStyleElement.const_3;
						break;
					case ChartStyleElement.const_0:
						style.method_13(new StyleShapeProperties());
						style.method_12().method_5(SchemeColor.const_5);
						style.method_12().method_7("bg1");
						style.method_12().method_9(65000.0);
						style.method_12().method_3(19050.0);
						style.method_12().method_15(SchemeColor.const_5);
						style.method_12().method_17("bg1");
						restoreElement = ChartStyleElement.const_0;
						break;
					case ChartStyleElement.const_5:
						style.method_12().method_3(19050.0);
						style.method_12().method_17("lt1");
						restoreElement = ChartStyleElement.const_5;
						break;
					}
				}
				// For chart type const_74, the entry at i == 1 gets 0.0 through method_3 of its
				// shape properties, in place of the 9525 set in InitChartStyles; the reset below
				// uses const_1 for it.
				if (class2010_0.method_47() == ChartCommand.const_74 && i == 1)
				{
					style.method_12().method_3(0.0);
					restoreElement = ChartStyleElement.const_1;
				}
				// The child's local name is the ChartStyleElement member name from ToString, so
				// renaming those members changes the output.
				style.method_22(writer, ((ChartStyleElement)i).ToString());
			}
			else if (i == 9)
			{
				ChartStyleElement markerElement = ChartStyleElement.const_9;
				writer.WriteStartElement("cs", markerElement.ToString(), "http://schemas.microsoft.com/office/drawing/2012/chartStyle");
				writer.WriteAttributeString("size", "5");
				writer.WriteAttributeString("symbol", "circle");
				writer.WriteEndElement();
			}
			// The cache survives across calls, so every change above is reset here before the next
			// key; otherwise a later chart would start from values altered for this one. The reset
			// values are fixed literals, not copies of what was there before.
			if (restoreElement == ChartStyleElement.const_31)
			{
				continue;
			}
			switch (restoreElement)
			{
			case ChartStyleElement.const_3:
				style.method_10().method_5("tx1");
				style.method_10().method_9(75000.0);
				style.method_10().method_7(25000.0);
				break;
			case ChartStyleElement.const_1:
				style.method_12().method_3(9525.0);
				break;
			case ChartStyleElement.const_0:
				style.method_13(null);
				break;
			case ChartStyleElement.const_5:
				style.method_12().method_3(-1.0);
				style.method_12().method_17("");
				break;
			}
		}
		writer.WriteEndElement();
		writer.Flush();
	}

	/// <summary>
	/// Eight rows alternate between one and two values. Even rows hold only a lumMod; odd rows hold
	/// a lumMod and a lumOff, and each such pair sums to 100000.
	/// </summary>
	private void InitColorVariations()
	{
		colorVariations = new double[8][];
		colorVariations[0] = new double[1] { 60000.0 };
		colorVariations[1] = new double[2] { 80000.0, 20000.0 };
		colorVariations[2] = new double[1] { 80000.0 };
		colorVariations[3] = new double[2] { 60000.0, 40000.0 };
		colorVariations[4] = new double[1] { 50000.0 };
		colorVariations[5] = new double[2] { 70000.0, 30000.0 };
		colorVariations[6] = new double[1] { 70000.0 };
		colorVariations[7] = new double[2] { 50000.0, 50000.0 };
	}

	/// <summary>
	/// Builds 31 cache entries. Some ChartStyleEntry objects are added under more than one key, so
	/// any change to such an object shows up under all of its keys.
	/// </summary>
	private void InitChartStyles()
	{
		// Capacity 31 matches the number of keys added below. Dictionary.Add throws on a duplicate
		// key, so each key may appear only once.
		chartStyles = new Dictionary<ChartStyleElement, ChartStyleEntry>(31);
		ChartStyleEntry style = null;
		// Every entry starts from four StyleColor calls, method_3, method_9, method_7 and
		// method_11. Entries then differ in whether they get shape properties (method_13), font
		// properties (method_15) or text properties (method_17).
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_15(new StyleFontProperties());
		// Font settings go straight into the fields nullable_0, float_0, int_1 and int_0. int_1
		// and int_0 are -1 in every entry except const_25, which uses 0 and also sets nullable_1
		// to false.
		style.method_14().nullable_0 = 10f;
		style.method_14().float_0 = 12f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		chartStyles.Add(ChartStyleElement.const_0, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		// WriteChartStyle writes 9525 back here after setting 0.0 for chart type const_74, so that
		// reset value and this one must change together.
		style.method_12().method_3(9525.0);
		style.method_12().method_29(TinyCode.Item0);
		style.method_12().method_25(ShapeLineStyleType.LineSingle);
		style.method_12().method_31(false);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("tx1");
		style.method_12().method_19(15000.0);
		style.method_12().method_21(85000.0);
		style.method_12().method_27(true);
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 9f;
		style.method_14().float_0 = 12f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		chartStyles.Add(ChartStyleElement.const_1, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 9f;
		style.method_14().float_0 = -1f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		// The same object is stored under both const_27 and const_29.
		chartStyles.Add(ChartStyleElement.const_27, style);
		chartStyles.Add(ChartStyleElement.const_29, style);
		// This entry (const_2) and the shared const_21/const_22 entry are the only ones built with
		// SmallCode.Item3; every other entry uses SmallCode.Item0.
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item3);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_1(ShapeFillType.SolidColor);
		style.method_12().method_5(SchemeColor.const_5);
		style.method_12().method_7("bg1");
		style.method_12().method_3(9525.0);
		style.method_12().method_29(TinyCode.Item0);
		style.method_12().method_25(ShapeLineStyleType.LineSingle);
		style.method_12().method_31(false);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("tx1");
		style.method_12().method_19(15000.0);
		style.method_12().method_21(85000.0);
		style.method_12().method_27(true);
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 10f;
		style.method_14().float_0 = 12f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		chartStyles.Add(ChartStyleElement.const_2, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_3(9525.0);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("tx1");
		style.method_12().method_19(15000.0);
		style.method_12().method_21(85000.0);
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 9f;
		style.method_14().float_0 = -1f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		chartStyles.Add(ChartStyleElement.const_11, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 75000.0, 25000.0, -1.0, -1.0));
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 9f;
		style.method_14().float_0 = 12f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		// Text properties are set on only two entries, const_3 and const_4. Each gets four
		// integers through method_32 to method_38, a direction, a vertical alignment, and true
		// through method_15 and method_21.
		style.method_17(new StyleTextProperties());
		style.method_16().method_15(true);
		style.method_16().method_32(38100);
		style.method_16().method_34(19050);
		style.method_16().method_36(38100);
		style.method_16().method_38(19050);
		style.method_16().method_5(MellaRio.TextDirection.Horizontal);
		style.method_16().method_17(MellaRio.ExcelVerticalAlignment.Middle);
		style.method_16().method_21(true);
		// The const_3 reset in WriteChartStyle writes "tx1", 75000 and 25000, the same values
		// given to method_11 here, so both places must change together.
		chartStyles.Add(ChartStyleElement.const_3, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_1(ShapeFillType.SolidColor);
		style.method_12().method_5(SchemeColor.const_5);
		style.method_12().method_7("lt1");
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("dk1");
		style.method_12().method_19(25000.0);
		style.method_12().method_21(75000.0);
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 9f;
		style.method_14().float_0 = -1f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		style.method_17(new StyleTextProperties());
		style.method_16().method_15(true);
		style.method_16().method_32(36576);
		style.method_16().method_34(18288);
		style.method_16().method_36(36576);
		style.method_16().method_38(18288);
		style.method_16().method_5(MellaRio.TextDirection.Horizontal);
		style.method_16().method_17(MellaRio.ExcelVerticalAlignment.MiddleCentered);
		style.method_16().method_1(AlignMode3.Code0);
		style.method_16().method_3(AlignMode3.Code0);
		style.method_16().method_21(true);
		chartStyles.Add(ChartStyleElement.const_4, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		// const_5 is built with empty strings for method_7 and method_17. When method_182 is true,
		// WriteChartStyle passes 19050 and "lt1", then resets method_17 to "" and method_3 to
		// -1.0.
		style.method_3(new StyleColor(0, SchemeColor.const_7, "auto", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_7, "auto", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_5(SchemeColor.const_5);
		style.method_12().method_7("");
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("");
		chartStyles.Add(ChartStyleElement.const_5, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_7, "auto", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_5(SchemeColor.const_5);
		style.method_12().method_7("");
		chartStyles.Add(ChartStyleElement.const_6, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_7, "auto", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_3(28575.0);
		style.method_12().method_29(TinyCode.Item1);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("");
		style.method_12().method_27(true);
		chartStyles.Add(ChartStyleElement.const_7, style);
		// const_7 and const_10 share this entry, so a change to one shows under both.
		chartStyles.Add(ChartStyleElement.const_10, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_7, "auto", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_5(SchemeColor.const_5);
		style.method_12().method_7("");
		style.method_12().method_3(9525.0);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("lt1");
		chartStyles.Add(ChartStyleElement.const_8, style);
		// const_9 maps to null. WriteChartStyle writes its fixed marker element for this key
		// instead of calling method_22.
		chartStyles.Add(ChartStyleElement.const_9, null);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		// One colors-only entry, with no shape, font or text properties, is shared by six keys:
		// const_30, const_13, const_14, const_15, const_18 and const_19.
		chartStyles.Add(ChartStyleElement.const_30, style);
		chartStyles.Add(ChartStyleElement.const_13, style);
		chartStyles.Add(ChartStyleElement.const_14, style);
		chartStyles.Add(ChartStyleElement.const_15, style);
		chartStyles.Add(ChartStyleElement.const_18, style);
		chartStyles.Add(ChartStyleElement.const_19, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "dk1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_5(SchemeColor.const_5);
		style.method_12().method_7("dk1");
		// const_12 and the const_28 entry below are built the same way except for method_7, "dk1"
		// here and "lt1" there.
		chartStyles.Add(ChartStyleElement.const_12, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "dk1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_5(SchemeColor.const_5);
		style.method_12().method_7("lt1");
		chartStyles.Add(ChartStyleElement.const_28, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 9f;
		style.method_14().float_0 = 12f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		chartStyles.Add(ChartStyleElement.const_20, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item3);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		// const_21 and const_22 share one colors-only entry.
		chartStyles.Add(ChartStyleElement.const_21, style);
		chartStyles.Add(ChartStyleElement.const_22, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_3(9525.0);
		style.method_12().method_29(TinyCode.Item0);
		style.method_12().method_25(ShapeLineStyleType.LineSingle);
		style.method_12().method_31(false);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("tx1");
		style.method_12().method_19(15000.0);
		style.method_12().method_21(85000.0);
		style.method_12().method_27(true);
		// const_16 and the const_17 entry below share every line setting; const_17 adds only the
		// 10000 passed to method_23.
		chartStyles.Add(ChartStyleElement.const_16, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_3(9525.0);
		style.method_12().method_29(TinyCode.Item0);
		style.method_12().method_25(ShapeLineStyleType.LineSingle);
		style.method_12().method_31(false);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("tx1");
		style.method_12().method_19(15000.0);
		style.method_12().method_21(85000.0);
		style.method_12().method_23(10000.0);
		style.method_12().method_27(true);
		chartStyles.Add(ChartStyleElement.const_17, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 14f;
		style.method_14().nullable_1 = false;
		style.method_14().float_0 = 12f;
		style.method_14().int_1 = 0;
		style.method_14().int_0 = 0;
		chartStyles.Add(ChartStyleElement.const_25, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", -1.0, -1.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_3(19050.0);
		style.method_12().method_29(TinyCode.Item1);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("");
		chartStyles.Add(ChartStyleElement.const_26, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_3(9525.0);
		style.method_12().method_29(TinyCode.Item0);
		style.method_12().method_25(ShapeLineStyleType.LineSingle);
		style.method_12().method_31(false);
		style.method_12().method_15(SchemeColor.const_5);
		style.method_12().method_17("tx1");
		style.method_12().method_19(15000.0);
		style.method_12().method_21(85000.0);
		style.method_12().method_27(true);
		style.method_15(new StyleFontProperties());
		style.method_14().nullable_0 = 9f;
		style.method_14().float_0 = -1f;
		style.method_14().int_1 = -1;
		style.method_14().int_0 = -1;
		// const_23 repeats the line settings of const_1 and its font size 9, but uses -1 for
		// float_0 where const_1 uses 12.
		chartStyles.Add(ChartStyleElement.const_23, style);
		style = new ChartStyleEntry("cs", "http://schemas.microsoft.com/office/drawing/2012/chartStyle", SmallCode.Item0);
		style.method_3(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_9(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_7(new StyleColor(0, SchemeColor.const_0, "", -1.0, -1.0, -1.0, -1.0));
		style.method_11(new StyleColor(1, SchemeColor.const_5, "tx1", 65000.0, 35000.0, -1.0, -1.0));
		style.method_13(new StyleShapeProperties());
		style.method_12().method_3(9525.0);
		style.method_12().method_29(TinyCode.Item0);
		// const_24 is the only entry whose method_15 gets SchemeColor.const_2; all other entries
		// that call method_15 use const_5.
		style.method_12().method_15(SchemeColor.const_2);
		style.method_12().method_17("");
		style.method_12().method_27(true);
		chartStyles.Add(ChartStyleElement.const_24, style);
	}
}
