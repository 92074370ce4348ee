/*
 * Helper methods for reading spreadsheet XML. They map attribute strings to conditional-format and
 * comparison enums, read an element's text while moving the XmlReader past it, and replace _xHHHH_
 * escapes in text. Others scale a color's channels and copy an XlsFill onto a BorderWriter, as
 * either a gradient or a pattern fill.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Matching is exact and case-sensitive. An unrecognized name sets isKnown to false and returns
	/// CellValue, so callers must check isKnown to tell "cellIs" apart from an unknown type.
	/// </summary>
	private ConditionalFormatType ParseConditionalFormatType(string typeName, out bool isKnown)
	{
		isKnown = true;
		switch (typeName)
		{
		case "containsBlanks":
			return ConditionalFormatType.ContainsBlanks;
		case "notContainsBlanks":
			return ConditionalFormatType.NotContainsBlanks;
		case "containsErrors":
			return ConditionalFormatType.ContainsErrors;
		case "notContainsErrors":
			return ConditionalFormatType.NotContainsErrors;
		case "beginsWith":
			return ConditionalFormatType.BeginsWith;
		case "containsText":
			return ConditionalFormatType.ContainsText;
		case "dataBar":
			return ConditionalFormatType.DataBar;
		case "uniqueValues":
			return ConditionalFormatType.UniqueValues;
		case "duplicateValues":
			return ConditionalFormatType.DuplicateValues;
		case "cellIs":
			return ConditionalFormatType.CellValue;
		case "aboveAverage":
			return ConditionalFormatType.AboveAverage;
		case "timePeriod":
			return ConditionalFormatType.TimePeriod;
		case "endsWith":
			return ConditionalFormatType.EndsWith;
		case "top10":
			return ConditionalFormatType.Top10;
		case "expression":
			return ConditionalFormatType.Formula;
		case "colorScale":
			return ConditionalFormatType.ColorScale;
		case "iconSet":
			return ConditionalFormatType.IconSet;
		case "notContainsText":
			return ConditionalFormatType.NotContainsText;
		}
		isKnown = false;
		return ConditionalFormatType.CellValue;
	}

	/// <summary>
	/// Unlike the type parser, an unknown name throws rather than returning with isKnown false. On
	/// every normal return isKnown is true.
	/// </summary>
	private ComparisonOperatorType ParseComparisonOperator(string operatorName, out bool isKnown)
	{
		isKnown = true;
		switch (operatorName)
		{
		case "between":
			return ComparisonOperatorType.Between;
		case "notBetween":
			return ComparisonOperatorType.NotBetween;
		case "lessThanOrEqual":
			return ComparisonOperatorType.LessOrEqual;
		case "lessThan":
			return ComparisonOperatorType.Less;
		case "greaterThanOrEqual":
			return ComparisonOperatorType.GreaterOrEqual;
		case "greaterThan":
			return ComparisonOperatorType.Greater;
		case "equal":
			return ComparisonOperatorType.Equal;
		case "notEqual":
			return ComparisonOperatorType.NotEqual;
		case "NoComparison":
			return ComparisonOperatorType.None;
		}
		throw new ArgumentOutOfRangeException("operatorName");
	}

	/// <summary>
	/// Consumes the whole element and returns the value of its first child node. An empty tag like
	/// &lt;a/&gt; takes one Read. For &lt;a&gt;x&lt;/a&gt;, Read moves onto the text, Skip moves
	/// onto the end tag, and the final Skip moves past it. For &lt;a&gt;&lt;/a&gt;, Read lands
	/// straight on the end tag, which is then skipped.
	/// </summary>
	private string ReadElementText(System.Xml.XmlReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}
		reader.Read();
		string text;
		if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
		{
			text = string.Empty;
		}
		else
		{
			text = reader.Value;
			reader.Skip();
		}
		reader.Skip();
		return text;
	}

	internal System.Drawing.Color ScaleColor(System.Drawing.Color color, double factor)
	{
		// Every channel, alpha included, is multiplied by factor and truncated by the byte cast.
		// For example, R=200 with factor 0.5 gives 100.
		return System.Drawing.Color.FromArgb((byte)((double)color.A * factor), (byte)((double)color.R * factor), (byte)((double)color.G * factor), (byte)((double)color.B * factor));
	}

	private string ReplaceMarkers(string text)
	{
		// Each replacement is a plain substring match applied in this order over the whole text.
		text = text.Replace("_x0009_", "\t");
		text = text.Replace("_x000A_", "\n");
		text = text.Replace("_x000D_", "\r");
		text = text.Replace("_x007F_", "\0177");
		text = text.Replace("_x000D__x000A_", "\n");
		return text;
	}

	public static void MoveToElementContent(System.Xml.XmlReader reader)
	{
		// From an attribute, the reader must first return to its owning element so that Read steps
		// into that element's content, not past the next attribute.
		if (reader.NodeType == System.Xml.XmlNodeType.Attribute)
		{
			reader.MoveToElement();
		}
		reader.Read();
		// Only nodes of type Whitespace are skipped here. SignificantWhitespace, text or elements
		// stop the loop.
		while (reader.NodeType == System.Xml.XmlNodeType.Whitespace)
		{
			reader.Read();
		}
	}

	public static void ApplyFill(XlsFill fill, BorderWriter writer)
	{
		// The gradient branch gives the writer a new gradient shape fill and copies the style and
		// variant onto it. The back color comes from PatternColorObject and the fore color from
		// OColor.
		if (fill.FillType == ShapeFillType.Gradient)
		{
			writer.__n5feceb66ffc86f38d952786c(new MellaRio.Core.Spreadsheet.Shapes.XlsShapeFill((SpreadsheetApplication)writer.AppImplementation, writer, ShapeFillType.Gradient));
			MellaRio.Core.IGradient gradient = writer.kfz();
			gradient.GradientStyle = fill.GradientStyle;
			gradient.GradientVariant = fill.GradientVariant;
			gradient.BackColorObject.aho(fill.PatternColorObject, true);
			gradient.ForeColorObject.aho(fill.OColor, true);
			writer.kgb().adxn(4000);
			return;
		}
		// The non-gradient branch copies OColor and PatternColorObject into the two color objects
		// the writer returns, then applies the fill's pattern.
		writer.kfu(true);
		writer.kfx().aho(fill.OColor, true);
		writer.kfw().aho(fill.PatternColorObject, true);
		writer.__n5feceb66ffc86f38d952786c(fill.Pattern);
	}

	/// <summary>
	/// A handler receives the reader, an attribute name, a protection flag, a default value and the
	/// current protection, and returns a SheetProtectionType.
	/// </summary>
	private delegate MellaRio.SheetProtectionType ProtectionFlagHandler(System.Xml.XmlReader reader, string attributeName, MellaRio.SheetProtectionType flag, bool defaultValue, MellaRio.SheetProtectionType protection);
}
