/*
 * Writes spreadsheet chart formatting (shape fills, colors, color choices, pattern fills, chart
 * text areas and small attribute-only elements) to an XmlWriter. Element and attribute names all
 * come from RecordTableEnumerator.Decode calls. The three static string tables are shared state
 * read by index in the row writers, so they must be filled before those writers run.
 * WriteShapeFill chooses a writer from the fill type, and WriteColorElement picks WriteColorChoice
 * or WriteColorValue. Those writers open and close their own elements, while
 * WriteSingleValueAttribute and WriteAttributeRow only add attributes and so need an element
 * already open on the writer.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class XmlSerializeUtils
{
	/// <summary>
	/// Rows indexed by styleType; WriteIndexedElementA and WriteIndexedElementB read columns 0 to
	/// 2, so each row needs at least three entries. With no initializer the field is null until
	/// assigned, and indexing it then throws NullReferenceException.
	/// </summary>
	internal static string[][] ElementRows;
	/// <summary>
	/// Rows indexed by themeValue; only column 0 is read.
	/// </summary>
	internal static string[][] AttributeRows;
	/// <summary>
	/// Rows indexed by borderPostion; only column 0 is read.
	/// </summary>
	internal static string[][] DefaultPatternRows;
	
	/// <summary>
	/// Adds the attribute to the element currently open on writer; an index outside
	/// DefaultPatternRows throws IndexOutOfRangeException.
	/// </summary>
	internal static void WriteSingleValueAttribute(XmlWriter writer, int borderPostion)
	{
		writer.WriteAttributeString(RecordTableEnumerator.Decode("起", 6), DefaultPatternRows[borderPostion][0].ToString());
	}

	/// <summary>
	/// Same shape as WriteSingleValueAttribute, but the value comes from column 0 of AttributeRows.
	/// </summary>
	internal static void WriteAttributeRow(XmlWriter writer, int themeValue)
	{
		writer.WriteAttributeString(RecordTableEnumerator.Decode("涥", 17), AttributeRows[themeValue][0].ToString());
	}
	
	/// <summary>
	/// Writes one complete element and adds an attribute for each of the first three columns whose
	/// value differs from the decoded comparison string. For example, a row {x, comparison, y}
	/// yields two attributes.
	/// </summary>
	internal static void WriteIndexedElementA(XmlWriter writer, int styleType)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("圮", 14), RecordTableEnumerator.Decode("圮", 14));
		if (!ElementRows[styleType][0].Equals(RecordTableEnumerator.Decode("圮", 14)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("圮", 14), ElementRows[styleType][0].ToString());
		}
		if (!ElementRows[styleType][1].Equals(RecordTableEnumerator.Decode("圮", 14)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("圮", 14), ElementRows[styleType][1].ToString());
		}
		if (!ElementRows[styleType][2].Equals(RecordTableEnumerator.Decode("圮", 14)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("圮", 14), ElementRows[styleType][2].ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same logic as WriteIndexedElementA with another Decode argument; a row whose three columns
	/// all equal the comparison string produces an empty element.
	/// </summary>
	internal static void WriteIndexedElementB(XmlWriter writer, int styleType)
	{
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 15), RecordTableEnumerator.Decode("", 15));
		if (!ElementRows[styleType][0].Equals(RecordTableEnumerator.Decode("", 15)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 15), ElementRows[styleType][0].ToString());
		}
		if (!ElementRows[styleType][1].Equals(RecordTableEnumerator.Decode("", 15)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 15), ElementRows[styleType][1].ToString());
		}
		if (!ElementRows[styleType][2].Equals(RecordTableEnumerator.Decode("", 15)))
		{
			writer.WriteAttributeString(RecordTableEnumerator.Decode("", 15), ElementRows[styleType][2].ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A null writer throws, but a null fill writes nothing. The Gradient, Pattern and SolidColor
	/// cases call dataHolder.GetWorkbook(), so dataHolder must be non-null for them. Any other
	/// FillType throws NotImplementedException.
	/// </summary>
	internal static void WriteShapeFill(XmlWriter writer, ExcelShapeFill fill, ChartSeriesData dataHolder, RelationsCollection innerRelations)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("烩", 2));
		if (fill == null) return;
		switch (fill.FillType)
		{
			case ShapeFillType.Picture:
				WriteImageFillRelation(writer, fill.Picture, dataHolder, innerRelations, fill);
				break;
			case ShapeFillType.Gradient:
				WriteGradientFill(writer, fill, dataHolder.GetWorkbook());
				break;
			case ShapeFillType.Texture:
				WriteFillPicture(writer, fill, dataHolder, innerRelations);
				break;
			case ShapeFillType.Pattern:
				// Both alpha flags are false, so both color children of the pattern element are
				// written.
				WriteGradientPattern(writer, fill.GetColor(), false, fill.GetForeColor(), false, fill.Pattern, dataHolder.GetWorkbook());
				break;
			case ShapeFillType.SolidColor:
				// The opacity passed on is 1 - Transparency; for example, a Transparency of 0.25
				// gives 0.75.
				WriteColorValue(writer, fill.GetColor(), false, dataHolder.GetWorkbook(), 1 - fill.Transparency);
				break;
			default:
				throw new NotImplementedException();
		}
	}

	/// <summary>
	/// Children are written in a fixed order: optional text, layout, format, frame fill and border,
	/// then the rich text body. data must be an XlsChartTextArea, because HasText and ParagraphType
	/// are read from the as-cast result.
	/// </summary>
	public static void WriteChartTextArea(XmlWriter writer, IChartTextArea data, XlsWorkbook book, RelationsCollection innerRelation, double pointSize)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("烩", 18));
		if (data == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("", 18));
		var textArea = data as XlsChartTextArea;
		var book_a = book.DataHolder;
		writer.WriteStartElement(RecordTableEnumerator.Decode("烄", 18), RecordTableEnumerator.Decode("烄", 18));
		if (textArea.HasText)
		{
			WriteChartText(writer, data, book, pointSize);
		}
		WriteChartLayout(writer, data);
		WriteTextAreaFormat(writer, data);
		// The frame format uses the workbook's DataHolder rather than the workbook itself.
		WriteFillBorderContent(writer, data.FrameFormat, book_a, innerRelation, false, false);
		if (textArea.ParagraphType == ChartParagraphType.Default)
		{
			WriteRichTextBody(writer, data, book, pointSize);
		}
            
		writer.WriteEndElement();
	}

	/// <summary>
	/// Passes a fixed decoded string as the namespace argument of WriteElementWithAttribute.
	/// </summary>
	public static void WriteNamedElement(XmlWriter writer, string name, string value)
	{
		WriteElementWithAttribute(writer, name, RecordTableEnumerator.Decode("", 18), value);
	}

	/// <summary>
	/// Writes an empty element named shape in namespace borders with a single attribute holding
	/// color. A null shape or color throws ArgumentNullException; borders is passed through
	/// unchecked.
	/// </summary>
	public static void WriteElementWithAttribute(XmlWriter writer, string shape, string borders, string color)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("烩", 0));
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.Decode("煨", 0));
		}
		if (color == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.Decode("煨", 0));
		}
		writer.WriteStartElement(shape, borders);
		writer.WriteAttributeString(RecordTableEnumerator.Decode("煨", 0), color);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The attribute text is picked by value from one of two Decode results; a null writer or name
	/// throws.
	/// </summary>
	public static void WriteBooleanElement(XmlWriter writer, string name, bool value)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("", 2));
		if (name == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 2));
		}
		writer.WriteStartElement(name, RecordTableEnumerator.Decode("", 2));
		string text = value ? RecordTableEnumerator.Decode("", 2) : RecordTableEnumerator.Decode("", 2);
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 2), text);
		writer.WriteEndElement();
	}

	/// <summary>
	/// A non-empty alpha writes a choice element with white as the back color, and bTrans sets both
	/// alpha flags. Otherwise a single color is written. The trailing element is always written, so
	/// transValue must be non-null or WriteElementWithAttribute throws.
	/// </summary>
	public static void WriteColorElement(XmlWriter writer, Color color, bool bTrans, string transValue, string alpha, IWorkbook book, double Transparency)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("烩", 0));
		if (alpha != null && alpha.Length != 0)
		{
			OColor m = new OColor(ColorConstants.White);
			WriteColorChoice(writer, (OColor)color, bTrans, m, bTrans, alpha, book, Transparency);
		}
		else
		{
			WriteColorValue(writer, (OColor)color, bTrans, book, Transparency);
		}
		WriteElementWithAttribute(writer, RecordTableEnumerator.Decode("烍", 0), RecordTableEnumerator.Decode("烍", 0), transValue);
	}

	/// <summary>
	/// A null or empty alpha throws ArgumentOutOfRangeException rather than ArgumentNullException.
	/// Each color child is written only when its alpha flag is false, and both children share the
	/// same Transparency.
	/// </summary>
	public static void WriteColorChoice(XmlWriter writer, OColor textColor, bool bTextAlpha, OColor backColor, bool bBackAlpha, string alpha, IWorkbook book, double Transparency)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("烩", 1));
		if (alpha == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("烫", 1));
		}
		if (alpha.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("烫", 1));
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 1), RecordTableEnumerator.Decode("", 1));
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 1), alpha);
		if (!bTextAlpha)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("烊", 1), RecordTableEnumerator.Decode("烊", 1));
			WriteColor(writer, textColor.ValueAsIndexedColor(book), Transparency);
			writer.WriteEndElement();
		}
		if (!bBackAlpha)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("烿", 1), RecordTableEnumerator.Decode("烿", 1));
			WriteColor(writer, backColor.ValueAsIndexedColor(book), Transparency);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	public static void WriteChartBorder(XmlWriter writer, IChartBorder pattern, IWorkbook book)
	{
		// Forwards to the five-argument overload with both flags set to false.
		WriteChartBorder(writer, pattern as XlsChartBorder, false, book, false);
	}

	/// <summary>
	/// The attribute value is the ToString of the enum after casting patternType to
	/// XLSXGradientPattern, so it gives the member name, or the number when the value is undefined.
	/// Unlike WriteColorChoice, the color children are written without a transparency argument.
	/// </summary>
	public static void WriteGradientPattern(XmlWriter writer, OColor foreColor, bool bForeAlpha, OColor backColor, bool bBackAlpha, GradientPatternType patternType, IWorkbook book)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("", 16));
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16));
		XLSXGradientPattern pattern = (XLSXGradientPattern)patternType;
		writer.WriteAttributeString(RecordTableEnumerator.Decode("", 16), pattern.ToString());
		if (!bForeAlpha)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16));
			WriteColor(writer, foreColor.ValueAsIndexedColor(book));
			writer.WriteEndElement();
		}
		if (!bBackAlpha)
		{
			writer.WriteStartElement(RecordTableEnumerator.Decode("", 16), RecordTableEnumerator.Decode("", 16));
			WriteColor(writer, backColor.ValueAsIndexedColor(book));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Nothing at all is written for the transparent constant or for an indexed color whose Value
	/// is 65. When bAlpha is true the element is written empty, with no color inside.
	/// </summary>
	public static void WriteColorValue(XmlWriter writer, OColor color, bool bAlpha, IWorkbook book, double Transparency)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.Decode("烩", 14));
		if (color == (OColor)ColorConstants.Transparent)
		{
			return;
		}
		if (color.ColorType == ColorType.Indexed && color.Value == 65)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14));
		if (!bAlpha)
		{
			WriteColor(writer, color.ValueAsIndexedColor(book), Transparency);
		}
		writer.WriteEndElement();
	}
}
