/*
 * Writes a chart series' error bars, trend lines and a text-area frame as XML through an
 * XmlWriter, as part of ChartSeriesWriter. Each method opens an element, writes child values
 * mostly through ChartXmlHelper.ayfe, and closes the element, so start and end calls must stay
 * paired and in order. WriteTrendLines walks a collection and hands each item to WriteTrendLine,
 * which may pass its label on to WriteTextAreaFrame or WriteDataLabels. Element and namespace
 * names come from RecordTableEnumerator.b.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;


internal partial class ChartSeriesWriter
	{
		/// <summary>
		/// A null writer throws, a null errorBars writes nothing at all, and a null or empty
		/// direction throws before any output, so no half-open element is left behind.
		/// </summary>
		private void WriteErrorBars( XmlWriter writer,  IChartErrorBars errorBars,  string direction,
			 IWorkbook workbook,  XlsChartSerie serie)
		{
			if( writer == null )
			{
				throw new ArgumentNullException( RecordTableEnumerator.b( "DL]DJK",4 ) );
			}
			if( errorBars == null )
			{
				return;
			}
			if( direction == null || direction.Length == 0 )
			{
				throw new ArgumentOutOfRangeException( RecordTableEnumerator.b( "",4 ) );
			}

			writer.WriteStartElement( RecordTableEnumerator.b( "OaZDf\\^\\Zolk",4 ), RecordTableEnumerator.b( "DL]DJK",4 ) );
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b( "a^kI",4 ), direction);

			MellaRio.ErrorBarIncludeType eIncludeType = errorBars.Include;
			// The enum member name is lowercased before writing, so for example Both is written as
			// "both".
			string strInclude = eIncludeType.ToString().ToLower();
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b( "P\\^W8wT]]",4 ), strInclude);

			CustomErrorBarSource errBar = errorBars as CustomErrorBarSource;
			// Type is cast to XLSXErrorBarType and its member name is written as text, so those
			// member names must match the output values exactly.
			MellaRio.XLSXErrorBarType errType = (MellaRio.XLSXErrorBarType)errorBars.Type;
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b( "PjLWVoZ",4 ), errType.ToString());

			// The value written is the negation of HasCap, so a bar that has caps writes false.
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b( "Ob^gddg",4 ),
				         !errorBars.HasCap);

			// Custom values are written only for the cust type. The plus block is written for Plus
			// or Both and the minus block for Minus or Both. Each block uses literal values
			// through WriteValues when scr() or sct() is true, and otherwise uses the matching
			// range through WriteSeriesAddresses, with the values from scy() or scs().
			if(errType == MellaRio.XLSXErrorBarType.cust)
			{
				if(eIncludeType == MellaRio.ErrorBarIncludeType.Plus || eIncludeType == MellaRio.ErrorBarIncludeType.Both)
				{
					writer.WriteStartElement( RecordTableEnumerator.b( "Ob^{j^hwfi",4 ), RecordTableEnumerator.b( "DL]DJK",4 ) );
					if (errBar.scr())
					    this.WriteValues(writer, errBar.scy(), false);
					else
					    this.WriteSeriesAddresses(writer, errorBars.PlusRange, errBar.scy(), serie);
					writer.WriteEndElement();
				}

				if(eIncludeType == MellaRio.ErrorBarIncludeType.Minus || eIncludeType == MellaRio.ErrorBarIncludeType.Both)
				{
					writer.WriteStartElement( RecordTableEnumerator.b( "Rgb",4 ), RecordTableEnumerator.b( "DL]DJK",4 ) );
					if(errBar.sct())
					    this.WriteValues(writer, errBar.scs(), false);
					else
					    this.WriteSeriesAddresses(writer, errorBars.MinusRange, errBar.scs(), serie);
					writer.WriteEndElement();
				}
			}

			// XmlConvert formats the number the same way whatever the current culture is.
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b( "CoWx]\\QW",4 ), XmlConvert.ToString( errorBars.NumberValue ));

			IChartBorder border = errorBars.Border;

			// A border is written only when one exists and is not left at its default format.
			if( border != null && !border.UseDefaultFormat )
			{
                writer.WriteStartElement(RecordTableEnumerator.b("KSAQVfQVM]V]S", 4), RecordTableEnumerator.b("DL]DJK", 4));

				ChartXmlHelper.ayfe(writer, border, workbook);
				writer.WriteEndElement();
			}

			// Closes the element opened at the start of the method.
			writer.WriteEndElement();

		}

		/// <summary>
		/// A null writer throws and a null collection writes nothing. Count is read once and the
		/// items are written in index order.
		/// </summary>
		private void WriteTrendLines( XmlWriter writer,  IChartTrendLines trendLines,  IWorkbook workbook,
			 MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
		{
			if(writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("DL]DJK", 15));
			}

			if(trendLines == null)
				return;

			for(int i = 0, n = trendLines.Count; i < n; i++)
			{
				IChartTrendLine trendLine = trendLines[i];
				this.WriteTrendLine(writer, trendLine, workbook, chart);
			}
		}

		/// <summary>
		/// Both writer and trendLine are required, and either being null throws before anything is
		/// written.
		/// </summary>
		private void WriteTrendLine( XmlWriter writer,  IChartTrendLine trendLine,  IWorkbook workbook,
			 MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
		{
			if(writer == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("DL]DJK", 15));
			}

			if(trendLine == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
			}

			writer.WriteStartElement(RecordTableEnumerator.b("NnU[j", 15), RecordTableEnumerator.b("DL]DJK", 15));

			//write Name
			string name = trendLine.Name;
			// The name is written only when it was set explicitly rather than generated.
			if(name != null && !trendLine.NameIsAuto)
			{
				writer.WriteElementString(RecordTableEnumerator.b("NnU[j",15), RecordTableEnumerator.b("DL]DJK",15), name);
			}

			IChartBorder border = trendLine.Border;
			if(border != null && !border.UseDefaultFormat)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
				ChartXmlHelper.ayfe(writer, trendLine.Border, workbook);
				writer.WriteEndElement();
			}

			//write LineType
			name = RecordTableEnumerator.b("o^kZMnW", 15);
			MellaRio.XLSXTrendlineType sxType = (MellaRio.XLSXTrendlineType)trendLine.Type;
			ChartXmlHelper.ayfe(writer, name, sxType.ToString());

			// name is reused here and reset to null, so the order value is written only for
			// Polynomial or Moving_Average and is skipped for every other type.
			name = null;
			if(trendLine.Type == MellaRio.TrendLineType.Polynomial)
			{
				name = RecordTableEnumerator.b("NnU[j",15);
			}
			else if(trendLine.Type == MellaRio.TrendLineType.Moving_Average)
			{
				name = RecordTableEnumerator.b("",15);
			}

			if(name != null)
			{
				ChartXmlHelper.ayfe(writer, name, trendLine.Order.ToString());
			}

			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("",15), XmlConvert.ToString(trendLine.Forward));
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("",15), XmlConvert.ToString(trendLine.Backward));

			// The intercept is written only when it is not automatic.
			if(!trendLine.InterceptIsAuto)
			{
				name = RecordTableEnumerator.b("ObLWlo^\\_h",15);
				ChartXmlHelper.ayfe(writer, name, XmlConvert.ToString(trendLine.Intercept));
			}

			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("",15), trendLine.DisplayRSquared);
			ChartXmlHelper.ayfe(writer, RecordTableEnumerator.b("",15), trendLine.DisplayEquation);

			// A label is written only when the R-squared value or the equation is shown.
			if(trendLine.DisplayRSquared || trendLine.DisplayEquation)
			{
				TrendLineLabelSource serBar = trendLine as TrendLineLabelSource;
				ChartTextProperties textProperties = null;
				if(serBar != null)
				{
					textProperties = serBar.acap();
				}

				// The frame path is taken only for a TrendLineLabelSource whose text properties
				// have an acav() result with both avfu and avfv set. Any other case falls back to
				// plain data labels.
				if(textProperties != null && textProperties.acav() != null
					&& textProperties.acav().avfu != null && textProperties.acav().avfv != null)
				{
					this.WriteTextAreaFrame(writer, trendLine.DataLabel, serBar.acap(), chart);
				}
				else
				{
					this.WriteDataLabels(writer, trendLine.DataLabel, chart);
				}
			}

			//add end element
			writer.WriteEndElement();
		}

		/// <summary>
		/// Both arguments are required. An empty child element and an element carrying two
		/// attributes come first, and then the frame format is written with the rounded-corner
		/// flag, inside one outer element.
		/// </summary>
		private void WriteTextArea( XmlWriter writer,  IChartTextArea textArea,
			 MellaRio.Core.Spreadsheet.Charts.XlsChart chart)
		{
			if( writer == null )
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("DL]DJK",4));
			}
			if( textArea == null )
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("DL]DJK",4));
			}
			writer.WriteStartElement( RecordTableEnumerator.b("KXncUbZh",4), RecordTableEnumerator.b("DL]DJK",4) );
			writer.WriteElementString( RecordTableEnumerator.b("KXncUbZh",4), RecordTableEnumerator.b("DL]DJK",4), string.Empty );
			writer.WriteStartElement( RecordTableEnumerator.b("KXncUbZh",4), RecordTableEnumerator.b("DL]DJK",4) );

			writer.WriteAttributeString( RecordTableEnumerator.b("dV",4), RecordTableEnumerator.b("DL]DJK",4) );
			writer.WriteAttributeString( RecordTableEnumerator.b("aVX",4), RecordTableEnumerator.b("DL]DJK",4) );
			writer.WriteEndElement();

			ChartXmlHelper.ayfe( writer, (IChartFillBorder)textArea.FrameFormat, chart, textArea.FrameFormat.IsBorderCornersRound );

			writer.WriteEndElement();
		}
	}
