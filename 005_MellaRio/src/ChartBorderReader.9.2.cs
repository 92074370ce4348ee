/*
 * Reads chart shadow and gradient formatting from XML and turns raw attribute values and table
 * matches into enum choices. ReadShadowInnerType first looks up the blur, distance and angle
 * strings in a preset table and falls back to ReadShadowElement, which stores the converted
 * numbers on the ChartShadow and walks the element's children for colour and alpha.
 * ReadShadowElement hands nested alpha reading to ReadShadowEffect. The gradient helpers classify
 * stops by colour count and pick a shading variant from the style, a rotate flag and the stops'
 * doubled flag.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;
using System.Xml;

internal partial class ChartBorderReader
{
    /// <summary>
    /// Sentinel of -1 returned by GetGradientColorType when the stops fit neither the one-colour
    /// nor the two-colour case.
    /// </summary>
    private const GradientColorType UnknownGradientColorType = (GradientColorType)(-1);

    /// <summary>
    /// The reader must be on the expected element, or an XmlException is thrown. Its children are
    /// scanned for one alpha-bearing child, and the final Read moves past the end tag, or past the
    /// element itself when it is empty.
    /// </summary>
    internal static void ReadShadowEffect(XmlReader reader, ChartShadow shadow)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			throw new XmlException(RecordTableEnumerator.b("", 7));
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string value = reader.LocalName;
				if (value == null || value != RecordTableEnumerator.b("", 7))
				{
					reader.Skip();
					continue;
				}
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
				{
					// The alpha is in thousandths of a percent and becomes a transparency
					// percentage with truncating division, for example 38500 gives 100 - 38 = 62.
					shadow.Transparency = 100 - XmlConvert.ToInt32(reader.Value) / 1000;
				}
			}
		}
		reader.Read();
	}

    /// <summary>
    /// Returns null when the attribute is absent. When the attribute is found, the reader is left
    /// positioned on it.
    /// </summary>
    internal static string ReadAttributeValue(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		string result = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
		{
			result = reader.Value;
		}
		return result;
	}

    /// <summary>
    /// A missing attribute counts as true. XmlConvert.ToBoolean accepts "true", "false", "1" and
    /// "0" and throws a FormatException on anything else.
    /// </summary>
    internal static bool ReadBooleanAttribute(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 13));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
		{
			return XmlConvert.ToBoolean(reader.Value);
		}
		return true;
	}

	/// <summary>
	/// Returns the index of the first table row whose eight columns all equal the arguments, cast
	/// to the enum, or None when no row matches.
	/// </summary>
	internal static XLSXChartPrespectiveType FindPerspectiveType(string value0, string value4, string value3, string value5, string value2, string value1, string value6, string value7)
	{
		XLSXChartPrespectiveType result = XLSXChartPrespectiveType.None;
		for (int num = 0; num < ChartEnumTables.ayiq.GetLength(0); num++)
		{
			// Each argument has Equals called on it directly, so a null argument throws a
			// NullReferenceException.
			if (value0.Equals(ChartEnumTables.ayiq[num][0]) && value4.Equals(ChartEnumTables.ayiq[num][4]) && value3.Equals(ChartEnumTables.ayiq[num][3]) && value5.Equals(ChartEnumTables.ayiq[num][5]) && value2.Equals(ChartEnumTables.ayiq[num][2]) && value1.Equals(ChartEnumTables.ayiq[num][1]) && value6.Equals(ChartEnumTables.ayiq[num][6]) && value7.Equals(ChartEnumTables.ayiq[num][7]))
			{
				result = (XLSXChartPrespectiveType)num;
				break;
			}
		}
		return result;
	}

	internal static XLSXChartShadowInnerType ReadShadowInnerType(string blur, string distance, string angle, XmlReader reader, ChartShadow shadow, ChartParseContext context)
	{
		// When all three values equal the same default string, no table lookup or element read
		// happens.
		if (blur.Equals(RecordTableEnumerator.b("", 0)) && distance.Equals(RecordTableEnumerator.b("", 0)) && angle.Equals(RecordTableEnumerator.b("", 0)))
		{
			return XLSXChartShadowInnerType.None;
		}
		int checkedRows = 0;
		XLSXChartShadowInnerType result = XLSXChartShadowInnerType.None;
		for (int num2 = 0; num2 < ChartEnumTables.ayip.GetLength(0); num2++)
		{
			checkedRows++;
			if (blur.Equals(ChartEnumTables.ayip[num2][0]) && distance.Equals(ChartEnumTables.ayip[num2][1]) && angle.Equals(ChartEnumTables.ayip[num2][2]))
			{
				// The row index is offset by one, so row 0 yields enum value 1.
				result = (XLSXChartShadowInnerType)(num2 + 1);
				break;
			}
		}
		// checkedRows reaches the row count when no row matched, and also when the match was on
		// the last row. In both cases the element is read and its result replaces the table
		// result.
		if (checkedRows == ChartEnumTables.ayip.GetLength(0))
		{
			result = ReadShadowElement(blur, distance, angle, shadow, reader, true, context);
		}
		return result;
	}

	/// <summary>
	/// Always returns InsideBottom, whatever the children contain. The reader must be on the shadow
	/// element, and it ends just past that element.
	/// </summary>
	internal static XLSXChartShadowInnerType ReadShadowElement(string blur, string distance, string angle, ChartShadow shadow, XmlReader reader, bool hasCustomStyle, ChartParseContext context)
	{
		XLSXChartShadowInnerType result = XLSXChartShadowInnerType.InsideBottom;
		shadow.HasCustomStyle = hasCustomStyle;
		// Blur and distance are divided by 12700 EMUs per point, for example 38100 gives 3. The
		// angle is in 60000ths of a degree, so 5400000 gives 90.
		shadow.Blur = Convert.ToInt32(blur) / 12700;
		shadow.Distance = Convert.ToInt32(distance) / 12700;
		shadow.Angle = Convert.ToInt32(angle) / 60000;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string text = reader.LocalName;
			if (text == null)
			{
				reader.Skip();
				continue;
			}
			if (text == RecordTableEnumerator.b("", 16))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
				{
					shadow.Color = context.arhs(reader.Value);
				}
				// Returning from the attribute to the element lets ReadShadowEffect check the
				// element name and read its children.
				reader.MoveToElement();
				ReadShadowEffect(reader, shadow);
			}
			else if (text == RecordTableEnumerator.b("", 16))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
				{
					shadow.Color = context.arhs(reader.Value);
				}
				reader.MoveToElement();
				ReadShadowEffect(reader, shadow);
			}
			else if (text == RecordTableEnumerator.b("", 16))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
				{
					// The hex text becomes an integer colour, for example "FF0000" gives 16711680.
					// Text that is not hex throws a FormatException.
					int hex = int.Parse(reader.Value, NumberStyles.HexNumber, null);
					shadow.Color = ColorConverter.fac(hex);
				}
				reader.MoveToElement();
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					while (reader.NodeType != XmlNodeType.EndElement)
					{
						if (reader.NodeType != XmlNodeType.Element)
						{
							reader.Skip();
							continue;
						}
						string text3 = reader.LocalName;
						if (text3 == null || text3 != RecordTableEnumerator.b("", 16))
						{
							reader.Skip();
							continue;
						}
						if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
						{
							shadow.Transparency = 100 - Convert.ToInt32(reader.Value) / 1000;
						}
						else
						{
							shadow.Transparency = 100000;
						}
					}
				}
				// Moves past this child's end tag, or past the child itself when it is empty.
				reader.Read();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return result;
	}

	/// <summary>
	/// Two stops count as one colour when both match. Three stops count as one colour when all
	/// match and two colours when only the outer pair matches. Any other stop count, or outer stops
	/// that differ, yields the sentinel.
	/// </summary>
	private static GradientColorType GetGradientColorType(GradientStops stops)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		GradientColorType result = UnknownGradientColorType;
		int count = stops.Count;
		if (count == 2)
		{
			XlsGradientStop oColor = stops[0];
			XlsGradientStop oColor2 = stops[1];
			result = oColor.OColor == oColor2.OColor ? GradientColorType.OneColor : GradientColorType.TwoColor;
		}
		else if (count == 3)
		{
			XlsGradientStop oColor3 = stops[0];
			XlsGradientStop oColor4 = stops[1];
			XlsGradientStop oColor5 = stops[2];
			if (oColor3.OColor == oColor5.OColor)
			{
				result = oColor3.OColor == oColor4.OColor ? GradientColorType.OneColor : GradientColorType.TwoColor;
			}
		}
		return result;
	}

	/// <summary>
	/// Styles not listed in the switch keep ShadingVariants1.
	/// </summary>
	private static GradientVariantsType GetGradientVariants(GradientStops stops, GradientStyleType style, GradientColorType colorType, bool rotate)
	{
		if (stops == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		GradientVariantsType result = GradientVariantsType.ShadingVariants1;
		bool flag = ResolveGradientRotateFlag(stops, colorType, rotate);
		bool isDoubled = stops.IsDoubled;
		switch (style)
		{
		case GradientStyleType.Horizontal:
		case GradientStyleType.Vertical:
		case GradientStyleType.Diagonl_Up:
			result = ResolveShadingVariantPair(flag, isDoubled);
			break;
		case GradientStyleType.Diagonl_Down:
			result = ResolveShadingVariant(flag, isDoubled);
			break;
		case GradientStyleType.From_Corner:
			result = FindFillRectVariant(stops.FillToRect);
			break;
		case GradientStyleType.From_Center:
		{
			// The rotate flag selects raw enum value 1, otherwise 2.
			int variant = flag ? 1 : 2;
			result = (GradientVariantsType)variant;
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// This differs from ResolveShadingVariantPair only when the stops are not doubled, where
	/// variants 1 and 2 swap.
	/// </summary>
	private static GradientVariantsType ResolveShadingVariant(bool flag, bool isDoubled)
	{
		if (flag)
		{
			return isDoubled ? GradientVariantsType.ShadingVariants4 : GradientVariantsType.ShadingVariants1;
		}
		return isDoubled ? GradientVariantsType.ShadingVariants3 : GradientVariantsType.ShadingVariants2;
	}

	private static GradientVariantsType ResolveShadingVariantPair(bool flag, bool isDoubled)
	{
		if (flag)
		{
			return isDoubled ? GradientVariantsType.ShadingVariants4 : GradientVariantsType.ShadingVariants2;
		}
		return isDoubled ? GradientVariantsType.ShadingVariants3 : GradientVariantsType.ShadingVariants1;
	}

	/// <summary>
	/// Returns the position of the first preset rectangle equal to rect, cast to the enum, or
	/// ShadingVariants1 when none match.
	/// </summary>
	private static GradientVariantsType FindFillRectVariant(System.Drawing.Rectangle rect)
	{
		System.Drawing.Rectangle[] ekv = XlsShapeFill.ekv;
		GradientVariantsType result = GradientVariantsType.ShadingVariants1;
		int num2 = ekv.Length;
		for (int num = 0; num < num2; num++)
		{
			// Rectangle equality compares X, Y, Width and Height.
			if (ekv[num] == rect)
			{
				result = (GradientVariantsType)num;
				break;
			}
		}
		return result;
	}
}
