/*
 * Helpers for reading shape and format XML. They map a comparison-operator string to an enum
 * value, read the text of a simple element, move the reader to the next content node, scale a
 * colour's channels, rewrite text through a fixed series of substitutions, and copy an XlsFill
 * onto a CellFormat4. Only ParseComparisonOperator keeps shared state: a lookup table in
 * LookupTables that it builds once and then reuses.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.CellParser;
using MellaRio.Core.Filtering;
using MellaRio.Core.ModelImporter;
using MellaRio.Core.OOXML_Transitional.Import;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.Formatting;
using MellaRio.Core.Spreadsheet.Charts.Gradient;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.CustomeInterface;
using MellaRio.Core.Spreadsheet.DataValidations;
using MellaRio.Core.Spreadsheet.Fonts;
using MellaRio.Core.Spreadsheet.HtmlRender;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Charts;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Utilities;
using MellaRio.Core.Subset;
using MellaRio.Core.Subset.OpenType;
using MellaRio.Core.Subset.OpenType.Tables;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

internal partial class ShapeXmlReader
{
	private MellaRio.ComparisonOperatorType ParseComparisonOperator(string value, out bool hasOperator)
	{
		hasOperator = true;
		if (value == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
		}
		// The 13-entry table is built on the first call and kept in a static field, so later calls
		// only do a lookup; a string not in the table throws.
		if (LookupTables.bcxo == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(13);
			dictionary.Add(RecordTableEnumerator.b("", 8), 0);
			dictionary.Add(RecordTableEnumerator.b("", 8), 1);
			dictionary.Add(RecordTableEnumerator.b("", 8), 2);
			dictionary.Add(RecordTableEnumerator.b("", 8), 3);
			dictionary.Add(RecordTableEnumerator.b("", 8), 4);
			dictionary.Add(RecordTableEnumerator.b("", 8), 5);
			dictionary.Add(RecordTableEnumerator.b("", 8), 6);
			dictionary.Add(RecordTableEnumerator.b("", 8), 7);
			dictionary.Add(RecordTableEnumerator.b("", 8), 8);
			dictionary.Add(RecordTableEnumerator.b("", 8), 9);
			dictionary.Add(RecordTableEnumerator.b("", 8), 10);
			dictionary.Add(RecordTableEnumerator.b("", 8), 11);
			dictionary.Add(RecordTableEnumerator.b("", 8), 12);
			LookupTables.bcxo = dictionary;
		}
		int index;
		if (!LookupTables.bcxo.TryGetValue(value, out index))
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
		}
		switch (index)
		{
		case 0:
			return MellaRio.ComparisonOperatorType.Between;
		case 1:
			return MellaRio.ComparisonOperatorType.Equal;
		case 2:
			return MellaRio.ComparisonOperatorType.Greater;
		case 3:
			return MellaRio.ComparisonOperatorType.GreaterOrEqual;
		case 4:
			return MellaRio.ComparisonOperatorType.Less;
		case 5:
			return MellaRio.ComparisonOperatorType.LessOrEqual;
		case 6:
			return MellaRio.ComparisonOperatorType.None;
		case 7:
			return MellaRio.ComparisonOperatorType.NotBetween;
		case 8:
			return MellaRio.ComparisonOperatorType.NotEqual;
		// The last four strings are recognised but name no operator. They clear hasOperator and
		// return Between, so callers must check the flag before using the result.
		case 9:
		case 10:
		case 11:
		case 12:
			hasOperator = false;
			return MellaRio.ComparisonOperatorType.Between;
		}
		throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
	}

	/// <summary>
	/// Reads a text-only element and leaves the reader past its end tag. For &lt;v&gt;12&lt;/v&gt;,
	/// Read reaches the text node and its value is kept, the first Skip reaches &lt;/v&gt;, and the
	/// second moves beyond it. Both &lt;v/&gt; and &lt;v&gt;&lt;/v&gt; yield an empty string. Only
	/// the first child node's Value is returned.
	/// </summary>
	private string ReadElementValue(XmlReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}
		reader.Read();
		string result;
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			result = string.Empty;
		}
		else
		{
			result = reader.Value;
			reader.Skip();
		}
		reader.Skip();
		return result;
	}

	internal Color ScaleColor(Color color, double factor)
	{
		// Each channel, alpha included, is multiplied and then truncated by the byte cast: R 255
		// with factor 0.5 gives 127. Factors from 0 to 1 keep every channel within 0 to 255.
		byte a_ = (byte)(color.A * factor);
		byte r_ = (byte)((double)color.R * factor);
		byte g_ = (byte)((double)color.G * factor);
		byte b_ = (byte)((double)color.B * factor);
		return Color.FromArgb((int)a_, (int)r_, (int)g_, (int)b_);
	}

	private string NormalizeText(string text)
	{
		// The replacements run in sequence, so each one sees the output of those before it; a null
		// text throws.
		text = text.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		text = text.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		text = text.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		text = text.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		text = text.Replace(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		return text;
	}

	/// <summary>
	/// Leaves an attribute for its element first, then reads once and skips plain Whitespace nodes.
	/// It stops on any other node type, such as text or an end tag.
	/// </summary>
	public static void AdvanceToContent(XmlReader reader)
	{
		if (reader.NodeType == XmlNodeType.Attribute)
		{
			reader.MoveToElement();
		}
		reader.Read();
		if (reader.NodeType == XmlNodeType.Element)
		{
			return;
		}
		while (reader.NodeType == XmlNodeType.Whitespace)
		{
			reader.Read();
		}
	}

	public static void ApplyFill(XlsFill fill, CellFormat4 format)
	{
		// A gradient installs a new gradient shape fill and copies style, variant and colours. The
		// fill's pattern colour becomes the gradient's back colour, and its OColor becomes the
		// fore colour.
		if (fill.FillType == ShapeFillType.Gradient)
		{
			format.__n5feceb66ffc86f38d952786c(new XlsShapeFill((ApplicationHost)format.AppImplementation, format, ShapeFillType.Gradient));
			IGradient igradient = format.GetGradient();
			igradient.GradientStyle = fill.GradientStyle;
			igradient.GradientVariant = fill.GradientVariant;
			igradient.BackColorObject.akd(fill.PatternColorObject, true);
			igradient.ForeColorObject.akd(fill.OColor, true);
			format.GetFormatRecord().afll((ushort)4000);
		}
		else
		{
			format.kyc(true);
			format.GetOColor().akd(fill.OColor, true);
			format.GetPatternOColor().akd(fill.PatternColorObject, true);
			format.__n5feceb66ffc86f38d952786c(fill.Pattern);
		}
	}

	private delegate SheetProtectionType ProtectionReader(XmlReader reader, string attributeName, SheetProtectionType protection, bool defaultValue, SheetProtectionType flag);
}
