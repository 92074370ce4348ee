/*
 * Serializes chart font settings and chart text into XML through an XmlWriter, within the
 * ChartTextWriter partial class. WriteFont opens one element named by tagName, writes its
 * attributes first and then its child elements, and closes it. WriteChartText wraps a text area's
 * text in tx, v and layout elements. WriteChartLayout copies a stored layout stream into the
 * writer.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Interfaces;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ChartTextWriter
{
	/// <summary>
	/// Writes font.
	/// </summary>
	/// <param name="writer">Xml writer.</param>
	/// <param name="font">Font.</param>
	/// <param name="tagName">Tag name.</param>
	public static void WriteFont(XmlWriter writer, IFont font, string tagName, IWorkbook book, double scale)
	{
		// The writer, font and tagName are all checked before the start element is written, so a
		// rejected argument leaves the output untouched.
		if (writer != null)
		{
			if (font == null)
				throw new ArgumentNullException("font");

			if (tagName == null)
			{
				throw new ArgumentException("tagName");
			}

			if (tagName.Length == 0)
				throw new ArgumentException("tagName");

			else
				writer.WriteStartElement(tagName, "rPr");
		}
		else
		{
			throw new ArgumentNullException("writer");
		}

		// All attributes must be written before the first child element, because XmlWriter only
		// accepts attributes directly after a start element.
		string boldValue = font.IsBold ? "true" : "false";
		string italicValue = font.IsItalic ? "true" : "false";

		IInternalFont internalFont = font as IInternalFont;

		if (internalFont != null)
		{
			string language = internalFont.Font.Language;
			if (language != null)
				writer.WriteAttributeString("lang", language);
		}

		writer.WriteAttributeString("b", boldValue);

		// Italic is written when it is on, or when the underlying font sets an italic value
		// explicitly, so "false" appears only in that explicit case.
		if (font.IsItalic || (internalFont.Font.bgu != null && internalFont.Font.bgu.Italic.HasValue))
		{
			writer.WriteAttributeString("i", italicValue);
		}

		if (font.IsStrikethrough)
		{
			string sz = font.StrikethroughType;

			// Only the exact string "None" gives noStrike; any other strike type gives sngStrike.
			if (sz == "None")
				writer.WriteAttributeString("strike", "noStrike");
			else
				writer.WriteAttributeString("strike", "sngStrike");
		}

		// Size is stored in hundredths of a point and truncated, so 10.5 becomes 1050 and 10.555
		// becomes 1055.
		int intSize = (int)(font.Size * 100);
		writer.WriteAttributeString("sz", intSize.ToString());

		if (font.Underline != FontUnderlineType.None)
		{
			// Any underline type other than Single is written as "double".
			string underlineValue = font.Underline == FontUnderlineType.Single ? "single" : "double";

			writer.WriteAttributeString("u", underlineValue);
		}
		else if (internalFont.Font.HasUnderLineFill && internalFont.Font.UnderLineType != null)
		{
			writer.WriteAttributeString("charset", internalFont.Font.UnderLineType);
		}

		int vertAlign = 0;
		// Superscript is tested second, so a font flagged both ways gets 30000.
		if (font.IsSubscript)
			vertAlign = -25000;
		if (font.IsSuperscript)
			vertAlign = 30000;

		if (vertAlign != 0)
			writer.WriteAttributeString("baseline", vertAlign.ToString());

		if (!font.IsAutoColor)
		{
			writer.WriteStartElement("color", "val");
			WriteColor(writer, font.Color);
			writer.WriteEndElement();
		}

		if (internalFont.Font.HasUnderLineFill)
		{
			writer.WriteStartElement("u", "val");
			writer.WriteStartElement("uFill", "val");
			WriteColor(writer, internalFont.Font.UnderLineColor);

			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		// A Calibri font at size 10 writes no name elements; an empty name writes a single rFont
		// with an empty value.
		if (font.FontName != "")
		{
			if (font.FontName != "Calibri" || font.Size != 10)
			{
				writer.WriteStartElement("rFont", "val");
				writer.WriteAttributeString("val", font.FontName);
				writer.WriteEndElement();

				writer.WriteStartElement("name", "val");
				writer.WriteAttributeString("val", font.FontName);
				writer.WriteEndElement();

				writer.WriteStartElement("family", "val");
				writer.WriteAttributeString("val", font.FontName);
				writer.WriteEndElement();
			}
		}
		else
		{
			writer.WriteStartElement("rFont", "val");
			writer.WriteAttributeString("val", font.FontName);
			writer.WriteEndElement();
		}

		// Closes the element opened with tagName.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes tag from the chart text area.
	/// </summary>
	/// <param name="writer">Xml writer.</param>
	/// <param name="textArea">Chart text area object.</param>
	private static void WriteChartText(XmlWriter writer, IChartTextArea textArea)
	{
		string strText = textArea.Text;

		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}

		// Text beginning with '=' is passed through UtilityMethods.bwe before it is written.
		if (strText[0] == '=')
		{
			strText = UtilityMethods.bwe(strText);
		}

		writer.WriteStartElement("tx", "tx");
		writer.WriteElementString("v", "v", strText);
		writer.WriteElementString("layout", "layout", string.Empty);
		writer.WriteEndElement();
	}

	internal static void WriteChartLayout(XmlWriter writer, IChartTextArea textArea)
	{
		ChartLayoutSource layoutSource = textArea as ChartLayoutSource;
		Stream layoutStream = layoutSource.LayoutStream;

		if (layoutStream != null)
		{
			// Rewinding lets the whole stored layout be copied even if the stream was read before.
			layoutStream.Position = 0;
			ShapeParser.WriteNodeFromStream(writer, layoutStream);
		}
	}
}
