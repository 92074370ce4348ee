/*
 * Writes a worksheet's conditional formatting as XML. ToXMLFormat turns a format type into its
 * rule type string. SerializeConditionnalFormats builds two XML streams in memory: one wraps the
 * incoming data, the other holds the conditional formattings list. It passes both writers, plus
 * shared index and priority counters, to SerializeConditionalFormatingRule for each format
 * collection. The dxf helpers write a differential format record in a fixed order: placeholder,
 * font, number format, fill, then borders.
 */
using System;

using System.Xml;

using System.IO;

using System.Runtime.CompilerServices;





using System.Collections;



using MellaRio;

using MellaRio.Core;

using MellaRio.Core.Spreadsheet;

using MellaRio.Core.Spreadsheet.Collections;


internal partial class SheetXmlWriter
{
	#region #SerializationHelperMethods Private methods
			
	/// <summary>
	/// Any value not listed here returns an empty string rather than throwing, so the caller writes
	/// an empty type value. Average and TopBottom map to "aboveAverage" and "top10", so the name
	/// alone does not say above or below.
	/// </summary>
	private string ToXMLFormat(ConditionalFormatType conType)
    {
        switch(conType)
        {
            case ConditionalFormatType.CellValue:
                return "cellIs";
            case ConditionalFormatType.Formula:
                return "expression";
            case ConditionalFormatType.ColorScale:
                return "colorScale";
            case ConditionalFormatType.DataBar:
                return "dataBar";
            case ConditionalFormatType.IconSet:
                return "iconSet";
            case ConditionalFormatType.Average:
                return "aboveAverage";
            case ConditionalFormatType.BeginsWith:
                return "beginsWith";
            case ConditionalFormatType.ContainsBlanks:
                return "containsBlanks";
            case ConditionalFormatType.ContainsErrors:
                return "containsErrors";
            case ConditionalFormatType.ContainsText:
                return "containsText";
            case ConditionalFormatType.DuplicateValues:
                return "duplicateValues";
            case ConditionalFormatType.EndsWith:
                return "endsWith";
            case ConditionalFormatType.NotContainsBlanks:
                return "notContainsBlanks";
            case ConditionalFormatType.NotContainsErrors:
                return "notContainsErrors";
            case ConditionalFormatType.NotContainsText:
                return "notContainsText";
            case ConditionalFormatType.TimePeriod:
                return "timePeriod";
            case ConditionalFormatType.TopBottom:
                return "top10";
            case ConditionalFormatType.UniqueValues:
                return "uniqueValues";
            default:
                return "";
        }
    }

	#endregion

	#region #SerializationConditionalFormating

	/// <summary>
	/// Serializes the conditionnal formats.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <param name="dxfStyles">The conditionalFormats.</param>
	/// <param name="index">The index.</param>
	/// <returns></returns>
	public Stream SerializeConditionnalFormats(ref Stream data, XlsWorksheetConditionalFormats dxfStyles, ref int index)
	{
		if (dxfStyles == null)
			throw new ArgumentNullException("conditionalFormats");

		int count;
		int n;
		int priority;

		MemoryStream preData;
		XmlWriter preWriter;
		Stream result;
		XmlWriter writer;


		count = dxfStyles.Count;
		// An empty collection returns null and leaves both data and index unchanged, so callers
		// must handle a null result.
		if (count == 0)
			return null;

		// There are two independent buffers. preData gets the wrapped data, and result gets the
		// formattings list. Each rule receives both writers and can add to either one.
		preData = new MemoryStream();
		StreamWriter preDataWriter = new StreamWriter(preData);
		preWriter = UtilityMethods.CreateXmlWriter(preDataWriter);

		result = new MemoryStream();
		StreamWriter resultWriter = new StreamWriter(result);
		writer = UtilityMethods.CreateXmlWriter(resultWriter);

		preWriter.WriteStartElement(TAG_COND_FORMATTING, TAG_NAMESPACE_URI);
		preWriter.WriteStartElement(TAG_CONDITIONAL_FORMATTING);
		
		// The incoming data is written inside the wrapper before any rule output, so anything a
		// rule writes to preWriter comes after it.
		SerializeStream(preWriter, data, TAG_DATA_ROOT);
		
		writer.WriteStartElement(TAG_CONDITIONAL_FORMATTINGS, TAG_NAMESPACE_URI);
					
		// int.MinValue means no earlier index, and then numbering starts at 1. Otherwise it
		// continues after the index, so an index of 4 gives a first priority of 5. Both counters
		// go by ref, so numbering carries across collections and back to the caller.
		priority = 1;
		if (index != int.MinValue)
			priority = index + 1;

		for (n = 0; n < count; n++)
		{
			XlsConditionalFormats cFormats = dxfStyles[n];
			SerializeConditionalFormatingRule(writer, preWriter, cFormats, ref index, ref priority);
		}

        writer.WriteEndElement();
		writer.Flush();

		// These two calls close the inner and then the outer wrapper element, in the reverse order
		// of opening.
		preWriter.WriteEndElement();
		preWriter.WriteEndElement();
		
		// Flushing the XmlWriter pushes its output into the StreamWriter and memory stream.
		// Neither stream is rewound, so both are left positioned at their end.
		preWriter.Flush();

		// Replace data by preData here.
		data = preData;
			
		return result;
	}

	/// <summary>
	/// Serializes the conditionnal formats dxf.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="conFormat">The conditional format.</param>
	/// <param name="borders">The borders.</param>
	/// <param name="index">The index.</param>
	private void SerializeConditionalFormtDxf(XmlWriter writer, ConditionalFormatEntry conFormat, BorderSet borders, int index)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		 if(conFormat == null)
        {
            throw new ArgumentNullException("conFormat");
        }

		writer.WriteStartElement(TAG_DXF, TAG_NAMESPACE_URI);

		// The empty-format element is written only when a border set exists, it has no number
		// format, and the entry has no pattern, border or font format. If borders is null, no
		// placeholder is written even when nothing else follows.
		if (borders != null && (borders.GetFormat() == null || borders.GetFormat().GetNumberFormat() == null)
			&& !conFormat.IsPatternFormatPresent && !conFormat.IsBorderFormatPresent && !conFormat.IsFontFormatPresent)
		{
			writer.WriteStartElement(TAG_EMPTY_FORMAT);
			writer.WriteEndElement();
		}

		SerializeConditionalFormtDxfFont(writer, conFormat);
		
		// The number format comes from the border set's format, not from the entry itself.
		if (borders != null && borders.GetFormat() != null && borders.GetFormat().GetNumberFormat() != null)
			SerializeConditionalFormtDxfNumberFotmat(writer, borders.GetFormat().GetNumberFormat());

		WritePatternFill(writer, conFormat);
		SerializeConditionalFormtDxfBordor(writer, conFormat, borders);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Serializes the conditionnal formats DXF pattern.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="pattern">The conditional format.</param>
	private void WritePatternFill(XmlWriter writer, ConditionalFormatEntry pattern)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (pattern == null)
			throw new ArgumentNullException("pattern");

		if (!pattern.IsPatternFormatPresent)
			return;

		OColor foreColor = pattern.OColor;
		OColor backColor = pattern.BackColorObject;

		writer.WriteStartElement(TAG_FILL);
		writer.WriteStartElement(TAG_PATTERN_FILL);
		// Pattern None writes an explicit "none" only with indexed foreground 65 and indexed
		// background 64. Pattern None with any other colors writes no pattern attribute at all.
		// Any other pattern writes its lower-cased name.
		if (pattern.FillPattern == ExcelPatternType.None
			&& foreColor.ColorType == ColorType.Indexed && foreColor.Value == 65
			&& backColor.ColorType == ColorType.Indexed && backColor.Value == 64)
		{
			writer.WriteAttributeString(TAG_PATTERN, this.ToLower(ExcelPatternType.None));
		}
		else if (pattern.FillPattern != ExcelPatternType.None)
		{
			writer.WriteAttributeString(TAG_PATTERN, this.ToLower(pattern.FillPattern));
		}

		// The foreground color is left out only when it is indexed 65. The background color is
		// always written.
		if (foreColor.ColorType != ColorType.Indexed || foreColor.Value != 65)
			SerializeColor(writer, TAG_FOREGROUND_COLOR, foreColor);
		SerializeColor(writer, TAG_BACKGROUND_COLOR, backColor);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Serializes the conditionnal formats DXF borders.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="border">The conditional format.</param>
	/// <param name="borders">The borders.</param>
	private void SerializeConditionalFormtDxfBordor(XmlWriter writer, ConditionalFormatEntry border, BorderSet borders)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		if (border == null)
			throw new ArgumentNullException("border");

		if (!border.IsBorderFormatPresent)
			return;
		writer.WriteStartElement(TAG_BORDER);

		this.SerializeConditionalFormatBordor(writer, BorderIndex2007.left, border.LeftBorderStyle, border.LeftBorderColorObject);
		this.SerializeConditionalFormatBordor(writer, BorderIndex2007.right, border.RightBorderStyle, border.RightBorderColorObject);
		this.SerializeConditionalFormatBordor(writer, BorderIndex2007.top, border.TopBorderStyle, border.TopBorderColorObject);
		this.SerializeConditionalFormatBordor(writer, BorderIndex2007.bottom, border.BottomBorderStyle, border.BottomBorderColorObject);

		// Edges 6 and 7 of the border set become the vertical and horizontal inner borders. They
		// are written only when the entry has a border format, because the method returns earlier
		// otherwise.
		if (borders != null && borders.GetBorders() != null)
		{
			CollectionBase<IBorder> edges = borders.GetBorders();
			if (edges[6] != null)
				this.SerializeConditionalFormatBordor(writer, BorderIndex2007.vertical, edges[6].LineStyle, edges[6].OColor);
			if (edges[7] != null)
				this.SerializeConditionalFormatBordor(writer, BorderIndex2007.horizontal, edges[7].LineStyle, edges[7].OColor);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Serializes the conditional format bordor.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="borderIndex">Index of the border.</param>
	/// <param name="lineStyle">The line style.</param>
	/// <param name="color">The color.</param>
	private void SerializeConditionalFormatBordor(XmlWriter writer, BorderIndex2007 borderIndex, LineStyleType lineStyle, OColor color)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		// A side with style None writes no element at all, not an empty one.
		if(lineStyle == LineStyleType.None)
        {
            return;
        }
        string styleValue;

		// The element name is the enum name itself, for example "left". The style value is the
		// line style's enum name in camel case.
		writer.WriteStartElement(borderIndex.ToString());
		styleValue = lineStyle.ToString();
		styleValue = ToCamelCase(styleValue);
		writer.WriteAttributeString(TAG_STYLE, styleValue);
        this.SerializeColor(writer, TAG_COLOR, color);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Serializes the conditionnal formats DXF font.
	/// </summary>
	/// <param name="writer">The writer.</param>
	/// <param name="font">The conditional format.</param>
	private void SerializeConditionalFormtDxfFont(XmlWriter writer, ConditionalFormatEntry font)
	{
		string underline;
		FontUnderlineType underlineValue;

		if (writer == null)
			throw new ArgumentNullException("writer");
		
        if(font == null)
        {
            throw new ArgumentNullException("font");
        }

		if (!font.IsFontFormatPresent)
			return;

		writer.WriteStartElement(TAG_FONT);
		
		if (font.IsBold)
			writer.WriteElementString(TAG_BOLD, string.Empty);
        
		if (font.IsItalic)
			writer.WriteElementString(TAG_FONT_ITALIC, string.Empty);

		underlineValue = font.Underline;
		if (underlineValue != FontUnderlineType.None)
		{
			writer.WriteStartElement(TAG_FONT_UNDERLINE);

			// An undefined underline value, such as an out-of-range cast, falls back to Single.
			// Without this, ToString would give a number instead of a valid name.
			if (!Enum.IsDefined(typeof(FontUnderlineType), underlineValue))
			{
				underlineValue = FontUnderlineType.Single;
			}

			underline = underlineValue.ToString();
			underline = ToCamelCase(underline);
			writer.WriteAttributeString(TAG_VALUE, underline);
			writer.WriteEndElement();
		}
        
		if (font.IsStrikeThrough)
			writer.WriteElementString(TAG_FONT_STRIKE, string.Empty);

		ExcelColors fontColor = font.FontKnownColor;
		// The known color only decides whether a color is written: it is skipped for -1 and None.
		// The color actually written comes from FontColorObject.
		if ((int)fontColor != -1 && fontColor != ExcelColors.None)
		{
			SerializeColor(writer, TAG_FONT_COLOR, font.FontColorObject);
		}
        
		writer.WriteEndElement();
	}

	#endregion
}
