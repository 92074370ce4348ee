internal partial class ChartFormatSerializer
{
	/// <summary>
	/// Maps each line pattern to a pair of strings. Gradient-filled borders use only the Key, while
	/// solid-colored patterned borders pass both Key and Value to WriteColorElement. Indexing it
	/// with a pattern that has no entry throws KeyNotFoundException.
	/// </summary>
	private static System.Collections.Generic.Dictionary<MellaRio.ChartLinePatternType, System.Collections.Generic.KeyValuePair<string, string>> LinePatternLookup;

	/// <summary>
	/// Passes alpha -1.0, which the alpha overload turns into -100000. That fails the 0 to 99999
	/// check, so no alpha child is written.
	/// </summary>
	public static void WriteColor(System.Xml.XmlWriter writer, System.Drawing.Color color)
	{
		ChartFormatSerializer.WriteColor(writer, color, -1.0);
	}

	/// <summary>
	/// The palette entry is resolved through workbook.GetPaletteColor before writing, so workbook
	/// must be non-null; no alpha is written.
	/// </summary>
	public static void WriteColor(System.Xml.XmlWriter writer, MellaRio.ExcelColors color, MellaRio.Core.IWorkbook workbook)
	{
		ChartFormatSerializer.WriteColor(writer, workbook.GetPaletteColor(color), -1.0);
	}

	/// <summary>
	/// Scales an opacity fraction to whole units of 1/100000 with Convert.ToInt32 rounding: 0.5
	/// gives 50000, 0.75 gives 75000, and 1.0 gives 100000, which is outside the accepted range and
	/// so omits the alpha child. Passing -1 for both modifiers means neither modifier block is
	/// written.
	/// </summary>
	public static void WriteColor(System.Xml.XmlWriter writer, System.Drawing.Color color, double alpha)
	{
		int alphaValue = System.Convert.ToInt32(alpha * 100000.0);
		ChartFormatSerializer.WriteColorTransform(writer, color, alphaValue, -1, -1);
	}

	/// <summary>
	/// Writes one color element holding the RGB value, then optional child elements for alpha and a
	/// modifier, and closes it. Child order follows the write order below. A modifier block is an
	/// empty element, a valued element and another empty element.
	/// </summary>
	public static void WriteColorTransform(System.Xml.XmlWriter writer, System.Drawing.Color color, int alpha, int firstModifier, int secondModifier)
	{
		int key = 9;
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// Masking with 0xFFFFFF drops the alpha byte of the ARGB value. For example, 0x80FF0000
		// becomes 0xFF0000 (16711680).
		int value = color.ToArgb() & 16777215;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
		// Only values from 0 through 99999 produce an alpha child; negative values and 100000 or
		// more are skipped.
		if (alpha < 100000 && alpha >= 0)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), alpha.ToString());
			writer.WriteEndElement();
		}
		// secondModifier takes precedence. When both modifiers are non-negative, only
		// secondModifier is written, and firstModifier is used only when secondModifier is
		// negative.
		if (secondModifier >= 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), secondModifier.ToString());
			writer.WriteEndElement();
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
		}
		else if (firstModifier >= 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), firstModifier.ToString());
			writer.WriteEndElement();
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens an element named by the caller. For two specific element names it writes the name from
	/// format.GetName(); for any other name it writes the RGB value of format.GetColor() with the
	/// alpha byte removed.
	/// </summary>
	public static void WriteNamedColor(System.Xml.XmlWriter writer, ColorFormat format, string elementName)
	{
		int key = 0;
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		writer.WriteStartElement(elementName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) || elementName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), format.GetName());
		}
		else
		{
			System.Drawing.Color color = ColorHelper.Transparent;
			if (format.GetColor() != ColorHelper.Transparent)
			{
				color = format.GetColor();
			}
			int value = color.ToArgb() & 16777215;
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when border is null. Otherwise the outer element is always written, but its
	/// attributes and children are added only when the border does not use the default format or
	/// forceWrite is set. Width and compound attributes come first, then the fill or dash content,
	/// and the join is written last.
	/// </summary>
	private static void WriteChartBorder(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border, bool option, MellaRio.Core.IWorkbook workbook, bool forceWrite)
	{
		int key = 10;
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (border == null)
		{
			return;
		}
		MellaRio.Core.Spreadsheet.Charts.XlsChartBorder xlsChartBorder = border;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		if (!xlsChartBorder.UseDefaultFormat || forceWrite)
		{
			// Weight is read through a short cast, and -1 means no width attribute unless a custom
			// weight is set.
			int weight = (short)border.Weight;
			// A positive custom weight overrides Weight and is multiplied by 12700 and truncated:
			// 1.5 gives 19050.
			if (xlsChartBorder.CustomLineWeight > 0f)
			{
				int customWidth = (int)(xlsChartBorder.CustomLineWeight * 12700f);
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), customWidth.ToString());
			}
			else if (weight != -1)
			{
				// The stored weight is offset by one before scaling, so Weight 0 gives 12700 and
				// Weight 2 gives 38100.
				weight = ((short)border.Weight + 1) * 12700;
				if (weight == 0)
				{
					weight = 12700;
				}
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), weight.ToString());
			}
			if (border.CompoundLineType != null)
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), border.CompoundLineType);
			}
			MellaRio.ChartLinePatternType chartLinePatternType = border.Pattern;
			// With a gradient fill, the gradient replaces the solid color. A dash element is still
			// added for any pattern other than None and Solid, using only the lookup Key.
			if (xlsChartBorder.HasGradientFill)
			{
				ChartFormatSerializer.WriteGradientFill(writer, (MellaRio.Core.IShapeFill)xlsChartBorder.Fill, workbook);
				if (chartLinePatternType != MellaRio.ChartLinePatternType.None && chartLinePatternType != MellaRio.ChartLinePatternType.Solid)
				{
					string presetDash = LinePatternLookup[chartLinePatternType].Key;
					writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), presetDash);
					writer.WriteEndElement();
				}
			}
			else if (chartLinePatternType == MellaRio.ChartLinePatternType.None)
			{
				writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), string.Empty);
			}
			else if (chartLinePatternType != MellaRio.ChartLinePatternType.Solid)
			{
				System.Collections.Generic.KeyValuePair<string, string> pattern = LinePatternLookup[chartLinePatternType];
				string patternKey = pattern.Key;
				string patternValue = pattern.Value;
				ChartFormatSerializer.WriteColorElement(writer, border.Color, border.UseDefaultLineColor, patternKey, patternValue, workbook, 1.0 - border.Transparency);
			}
			else
			{
				// The solid pattern writes the color value first, then a fixed-valued element,
				// then the optional head and tail end elements.
				ChartFormatSerializer.WriteColorValue(writer, (MellaRio.OColor)border.Color, border.UseDefaultLineColor, workbook, 1.0 - border.Transparency);
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				writer.WriteEndElement();
				if (border.HeadEnd != null)
				{
					writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), border.HeadEnd);
					writer.WriteEndElement();
				}
				// The tail end is skipped when IsUserTaiend is true, even if TailEnd is set.
				if (border.TailEnd != null && !border.IsUserTaiend)
				{
					writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), border.TailEnd);
					writer.WriteEndElement();
				}
			}
			// The join is written for every non-default border, whatever fill branch ran above.
			ChartFormatSerializer.WriteBorderJoin(writer, xlsChartBorder.JoinType);
		}
		writer.WriteEndElement();
	}
}
