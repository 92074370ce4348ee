/*
 * Serializes a series' error bars and its trend lines into chart XML through an XmlWriter. Each
 * method opens an element, writes child elements for the object's settings and closes it again, so
 * the writer's nesting stays balanced. WriteTrendLines hands each trend line to WriteTrendLine,
 * which calls WriteStyledTextArea or WriteTextArea for the label when R-squared or the equation is
 * shown. Border and fill output goes to static ChartXmlWriter helpers, which are given the
 * workbook or chart. A null writer throws ArgumentNullException, while a null error-bar set or a
 * null trend-line collection writes nothing.
 */
using System;
using System.Xml;
using Spire.License;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter2
{
	/// <summary>
	/// Writes one error-bar element for the given direction. A null errorBars returns before the
	/// direction check, so an empty direction only raises ArgumentOutOfRangeException when bars
	/// exist.
	/// </summary>
	private void WriteErrorBars(XmlWriter writer, IChartErrorBars errorBars, string direction, IWorkbook workbook, XlsChartSerie serie)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("娱屧嘫紭", 6));
		}
		if (errorBars == null)
		{
			return;
		}
		if (direction != null && direction.Length > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("娱屧嘫紭", 6), RecordTableEnumerator.b("娱屧嘫紭", 6));
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("娱屧嘫紭", 6), direction);
			ErrorBarIncludeType errorBarIncludeType = errorBars.Include;
			// The include enum's name is lowercased, so Both is written as "both".
			string value = errorBarIncludeType.ToString().ToLower();
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("娱屧嘫紭", 6), value);
			// The custom branch below reads plus and minus values through this cast, so custom
			// error bars are expected to be of this type.
			SeriesErrorBarsSource errorBarsSource = errorBars as SeriesErrorBarsSource;
			// The type is cast between enums and written by name, so the two enums' numeric values
			// must line up.
			XLSXErrorBarType xlsxErrorBarType = (XLSXErrorBarType)errorBars.Type;
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("娱屧嘫紭", 6), xlsxErrorBarType.ToString());
			// The flag is passed inverted: a bar with a cap gives false.
			ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("娱屧嘫紭", 6), !errorBars.HasCap);
			// Only the custom type carries explicit values. Plus is written for Plus or Both and
			// minus for Minus or Both, so Both writes two children, plus first.
			if (xlsxErrorBarType == XLSXErrorBarType.cust)
			{
				if (errorBarIncludeType == ErrorBarIncludeType.Plus || errorBarIncludeType == ErrorBarIncludeType.Both)
				{
					writer.WriteStartElement(RecordTableEnumerator.b("娱屧嘫紭", 6), RecordTableEnumerator.b("娱屧嘫紭", 6));
					// Inline literal values take precedence. Otherwise a range reference is
					// written with the cached plus values and the owning series.
					if (errorBarsSource.HasPlusLiterals())
					{
						this.WriteNumberLiterals(writer, errorBarsSource.GetPlusValues(), false);
					}
					else
					{
						this.WriteRangeReference(writer, errorBars.PlusRange, errorBarsSource.GetPlusValues(), serie);
					}
					writer.WriteEndElement();
				}
				if (errorBarIncludeType == ErrorBarIncludeType.Minus || errorBarIncludeType == ErrorBarIncludeType.Both)
				{
					writer.WriteStartElement(RecordTableEnumerator.b("娱屧嘫紭", 6), RecordTableEnumerator.b("娱屧嘫紭", 6));
					if (errorBarsSource.HasMinusLiterals())
					{
						this.WriteNumberLiterals(writer, errorBarsSource.GetMinusValues(), false);
					}
					else
					{
						this.WriteRangeReference(writer, errorBars.MinusRange, errorBarsSource.GetMinusValues(), serie);
					}
					writer.WriteEndElement();
				}
			}
			// XmlConvert formats the number culture-invariantly, and it is written for every type,
			// custom included.
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("娱屧嘫紭", 6), XmlConvert.ToString(errorBars.NumberValue));
			IChartBorder border = errorBars.Border;
			// A border element is emitted only for a present border that does not use the default
			// format.
			if (border != null)
			{
				if (!border.UseDefaultFormat)
				{
					writer.WriteStartElement(RecordTableEnumerator.b("娱屧嘫紭", 6), RecordTableEnumerator.b("娱屧嘫紭", 6));
					ChartXmlWriter.WriteChartBorder(writer, border, workbook);
					writer.WriteEndElement();
				}
			}
			// Closes the element opened for this direction before returning.
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("娱屧嘫紭", 6));
	}

	/// <summary>
	/// Writes the trend lines in index order from 0 to Count-1. A null item is not skipped, because
	/// WriteTrendLine throws on it.
	/// </summary>
	private void WriteTrendLines(XmlWriter writer, IChartTrendLines trendLines, IWorkbook workbook, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("娱屧丹倥쑬焯栲", 12));
		}
		if (trendLines == null)
		{
			return;
		}
		for (int i = 0; i < trendLines.Count; i++)
		{
			this.WriteTrendLine(writer, trendLines[i], workbook, chart);
		}
	}

	/// <summary>
	/// Children are written in a fixed order: name, border, type, order, forward, backward,
	/// intercept, the two display flags, then the label.
	/// </summary>
	private void WriteTrendLine(XmlWriter writer, IChartTrendLine trendLine, IWorkbook workbook, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10));
		}
		if (trendLine == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10));
		string text = trendLine.Name;
		if (text != null && !trendLine.NameIsAuto)
		{
			writer.WriteElementString(RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), text);
		}
		IChartBorder border = trendLine.Border;
		if (border != null && !border.UseDefaultFormat)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10));
			ChartXmlWriter.WriteChartBorder(writer, trendLine.Border, workbook);
			writer.WriteEndElement();
		}
		// The trend type is cast to the XLSX enum and written by its name, so the enum values must
		// correspond.
		XLSXTrendlineType xlsxTrendlineType = (XLSXTrendlineType)trendLine.Type;
		ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), xlsxTrendlineType.ToString());
		string name = null;
		// Only polynomial and moving-average lines carry Order, each under its own element name;
		// every other type skips it.
		if (trendLine.Type == TrendLineType.Polynomial)
		{
			name = RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10);
		}
		else if (trendLine.Type == TrendLineType.Moving_Average)
		{
			name = RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10);
		}
		if (name != null)
		{
			ChartXmlWriter.WriteElement(writer, name, trendLine.Order.ToString());
		}
		// Forward and backward periods are always written, even when zero.
		ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), XmlConvert.ToString(trendLine.Forward));
		ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), XmlConvert.ToString(trendLine.Backward));
		// The intercept is written only when it was set explicitly.
		if (!trendLine.InterceptIsAuto)
		{
			ChartXmlWriter.WriteElement(writer, RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), XmlConvert.ToString(trendLine.Intercept));
		}
		ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), trendLine.DisplayRSquared);
		ChartXmlWriter.WriteOptionalElement(writer, RecordTableEnumerator.b("你屨嘪絨焺枾檀欂橄檆", 10), trendLine.DisplayEquation);
		// A label is written only when R-squared or the equation is displayed.
		if (trendLine.DisplayRSquared || trendLine.DisplayEquation)
		{
			TrendLineSource trendLineSource = trendLine as TrendLineSource;
			TextAreaStyle labelStyle = null;
			if (trendLineSource != null)
			{
				labelStyle = trendLineSource.GetDataLabelStyle();
			}
			// The styled path needs a source object, a style, a format and both format values. Any
			// null falls back to the plain text area.
			if (labelStyle != null && labelStyle.GetFormat() != null && labelStyle.GetFormat().FirstValue != null && labelStyle.GetFormat().SecondValue != null)
			{
				this.WriteStyledTextArea(writer, trendLine.DataLabel, trendLineSource.GetDataLabelStyle(), chart);
			}
			else
			{
				this.WriteTextArea(writer, trendLine.DataLabel, chart);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a label whose text child is empty, followed by one child element with two fixed
	/// attributes. The frame fill is written last, taking its rounded-corner flag from the frame
	/// format.
	/// </summary>
	private void WriteTextArea(XmlWriter writer, IChartTextArea textArea, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10));
		// The empty string gives the label text element no content.
		writer.WriteElementString(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10), string.Empty);
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10));
		writer.WriteAttributeString(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10));
		writer.WriteAttributeString(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 10));
		writer.WriteEndElement();
		ChartXmlWriter.WriteChartFill(writer, textArea.FrameFormat, chart, textArea.FrameFormat.IsBorderCornersRound);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Like WriteTextArea, but the empty text is replaced by three nested elements holding two
	/// children. The children carry the style format's FirstValue and SecondValue as attributes,
	/// which the caller has already checked are non-null.
	/// </summary>
	private void WriteStyledTextArea(XmlWriter writer, IChartTextArea textArea, TextAreaStyle style, XlsChart chart)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		}
		if (textArea == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		}
		if (style == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteAttributeString(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), style.GetFormat().FirstValue);
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteAttributeString(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), style.GetFormat().SecondValue);
		writer.WriteEndElement();
		// These two ends close the nesting opened for the style values, so the following element
		// is a sibling again.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteAttributeString(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteAttributeString(RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13), RecordTableEnumerator.b("你屨嘪玬牮倓栲攴攰", 13));
		writer.WriteEndElement();
		// The frame fill follows the text elements, as in WriteTextArea, before the outer element
		// closes.
		ChartXmlWriter.WriteChartFill(writer, textArea.FrameFormat, chart, textArea.FrameFormat.IsBorderCornersRound);
		writer.WriteEndElement();
	}
}
