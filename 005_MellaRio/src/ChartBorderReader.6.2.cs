/*
 * Reads gradient-fill markup from chart XML into GradientStops and then applies those stops to a
 * shape fill. The readers use a forward-only XmlReader: each method expects the reader on a given
 * element and leaves it past the nodes it consumed, so callers must call them in document order.
 * ReadGradientStopList calls ReadGradientStop for each matching child, which in turn calls
 * ReadStopColor. ApplyGradientFill then picks a colour type (detected, preset, or a two-colour
 * fallback) and sets the style, variant and angle. ApplyChartTextStyle and ReadRelations are small
 * helpers for chart text and shape fills.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartBorderReader
{
	private static void ReadGradientFillRect(XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.GradientStops stops)
	{
		bool isEmptyElement = reader.IsEmptyElement;
		// The gradient type is parsed case-insensitively by Enum.Parse, which throws if the value
		// names no member.
		reader.MoveToAttribute(RecordTableEnumerator.b("", 2));
		stops.GradientType = (MellaRio.Core.Spreadsheet.Shapes.GradientType)Enum.Parse(typeof(MellaRio.Core.Spreadsheet.Shapes.GradientType), reader.Value, true);
		// A self-closing element has no child rectangle, so only the type is set.
		if (isEmptyElement)
		{
			return;
		}
		reader.Read();
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			return;
		}
		// Each missing edge attribute defaults to 0, so a bare child element yields an empty
		// rectangle at the origin.
		int left = reader.MoveToAttribute(RecordTableEnumerator.b("", 2)) ? int.Parse(reader.Value) : 0;
		int top = reader.MoveToAttribute(RecordTableEnumerator.b("", 2)) ? int.Parse(reader.Value) : 0;
		int right = reader.MoveToAttribute(RecordTableEnumerator.b("", 2)) ? int.Parse(reader.Value) : 0;
		int bottom = reader.MoveToAttribute(RecordTableEnumerator.b("", 2)) ? int.Parse(reader.Value) : 0;
		stops.FillToRect = Rectangle.FromLTRB(left, top, right, bottom);
		// The two reads step past the child element and then past the parent's end tag.
		reader.Read();
		reader.Read();
	}

	private static MellaRio.Core.Spreadsheet.Shapes.GradientStops ReadGradientStopList(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, XmlReader reader, ChartParseContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			throw new XmlException(RecordTableEnumerator.b("", 8));
		}
		reader.Read();
		// Parsed stops are added to a clone of the given list, or to a new list when null is
		// passed.
		MellaRio.Core.Spreadsheet.Shapes.GradientStops result = stops == null
			? new MellaRio.Core.Spreadsheet.Shapes.GradientStops()
			: stops.Clone();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Whitespace, comments and other non-element nodes are stepped over one node at a time
			// until the parent's end tag.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string text = reader.LocalName;
			if (text != null && text == RecordTableEnumerator.b("", 8))
			{
				// ReadGradientStop advances the reader itself, so no extra Read is needed on this
				// branch.
				MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop value = ReadGradientStop(reader, context);
				result.Add(value);
			}
			else
			{
				reader.Read();
			}
		}
		// Consumes the list's end tag so the caller resumes at the next sibling.
		reader.Read();
		return result;
	}

	private static MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop ReadGradientStop(XmlReader reader, ChartParseContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 8))
		{
			throw new XmlException(RecordTableEnumerator.b("", 8));
		}
		// The position stays -1 when the attribute is absent; a non-integer value makes XmlConvert
		// throw.
		int position = -1;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
		{
			position = XmlConvert.ToInt32(reader.Value);
		}
		ChartParseContext.arht(reader);
		int red;
		int green;
		int blue;
		// The channel out-values stay -1 unless the colour element sets them.
		Color color = ReadStopColor(reader, out red, out green, out blue, context);
		// Steps past the colour node so the stop ends after its content.
		reader.Read();
		MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop result = new MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop((OColor)color, position, red, green, blue);
		return result;
	}

	private static Color ReadStopColor(XmlReader reader, out int red, out int green, out int blue, ChartParseContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		// These defaults are returned unchanged when the element is unrecognised and skipped.
		Color result = ColorConverter.ezr;
		red = -1;
		green = -1;
		blue = -1;
		string text = reader.LocalName;
		if (text == null)
		{
			reader.Skip();
		}
		else if (text == RecordTableEnumerator.b("", 3))
		{
			result = ReadColorWithIndices(reader, out red, out green, out blue, context);
		}
		else if (text == RecordTableEnumerator.b("", 3))
		{
			result = ReadColorWithIndex(reader, out red, context);
		}
		else if (text == RecordTableEnumerator.b("", 3))
		{
			result = ReadThemeColor(reader, out red, context);
		}
		else
		{
			reader.Skip();
		}
		return result;
	}

	internal static void ApplyGradientFill(MellaRio.Core.Spreadsheet.Shapes.GradientStops stops, ShapeFillTarget fill)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (fill == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		GradientPresetType gradType = GradientPresetType.GradBrass;
		bool flag = false;
		GradientColorType gradientColorType = GetGradientColorType(stops);
		fill.IsGradientSupported = true;
		// A negative colour type means the stops matched no known colour layout, so a matching
		// preset is tried next.
		if (gradientColorType < 0)
		{
			gradType = FindMatchingPresetType(stops, out flag);
			if (gradType >= 0)
			{
				gradientColorType = GradientColorType.Preset;
				((IShapeFill)fill).PresetGradient(gradType);
			}
		}
		// With no layout and no preset found, the fill falls back to two colours and is marked as
		// not supported.
		if (gradientColorType < 0)
		{
			gradientColorType = GradientColorType.TwoColor;
			fill.IsGradientSupported = false;
		}
		if (gradientColorType != GradientColorType.Preset)
		{
			// For non-preset fills, only the first and last stops set the two end colours; inner
			// stops are not copied here.
			ApplyStopTint(fill.__n6b86b273ff34fce19d6b804e(), stops[0]);
			ApplyStopTint(fill.__n5feceb66ffc86f38d952786c(), stops[stops.Count - 1]);
			fill.FillType = ShapeFillType.Gradient;
			fill.GradientColorType = gradientColorType;
		}
		GradientStyleType gradientStyle;
		fill.FillType = ShapeFillType.Gradient;
		// The style is computed first because the variant depends on it.
		fill.GradientStyle = (gradientStyle = GetGradientStyle(stops));
		fill.GradientVariant = GetGradientVariants(stops, gradientStyle, gradientColorType, flag);
		ApplyGradientDegree(stops, gradientColorType, (IShapeFill)fill);
	}

	internal static void ApplyChartTextStyle(MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea textArea)
	{
		bool hasLanguage = textArea.Font.Language != null;
		bool hasFontName = textArea.FontName != RecordTableEnumerator.b("", 4);
		// 10.0 is treated as the default size; for example, a size of 12 makes hasSize true.
		bool hasSize = textArea.Size != 10.0;
		bool isBold = textArea.IsBold;
		bool isItalic = textArea.IsItalic;
		bool hasUnderline = textArea.Underline != FontUnderlineType.None;
		bool isSuperscript = textArea.IsSuperscript;
		bool isSubscript = textArea.IsSubscript;
		bool isStrikethrough = textArea.IsStrikethrough;
		bool hasLatin = textArea.Font.HasLatin;
		bool notAutoColor = !textArea.IsAutoColor;
		// Any single non-default property switches the paragraph type to Default.
		if (hasLanguage || hasFontName || hasSize || isBold || isItalic || hasUnderline || isSuperscript || isSubscript || isStrikethrough || hasLatin || notAutoColor)
		{
			((ChartTextFormat)textArea).ParagraphType = ChartParagraphType.Default;
		}
	}

	private static void ApplyStopTint(OColor target, MellaRio.Core.Spreadsheet.Shapes.XlsGradientStop stop)
	{
		OColor color = stop.OColor;
		int tint = stop.Tint;
		// A negative tint leaves the stop colour unchanged.
		if (tint >= 0)
		{
			// Tint is scaled by 100000, so a tint of 50000 becomes 0.5 before it is applied.
			double tintValue = tint / 100000.0;
			color = (OColor)ChartParseContext.arht(color.aqy((IWorkbook)null), tintValue);
		}
		target.aqz(color, true);
	}

	internal static void ReadRelations(XmlReader reader, ChartShape shape, ChartReadContext readContext, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		// Delegates to ReadShapeFill with its last flag set to false.
		ReadShapeFill(reader, shape, readContext, relations, false);
	}
}
