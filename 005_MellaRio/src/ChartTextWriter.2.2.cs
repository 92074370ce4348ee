/*
 * Writes a chart element's fill, line, shadow and 3D format as a c:spPr XML element. The public
 * WriteFillBorder overloads fill in false for any omitted flags and pass through to the fullest
 * form. The chart-based form takes its serializer and relations from the chart before delegating.
 * Inside spPr, WriteShadow picks one kind of shadow effect, and the helpers below it write that
 * effect's elements.
 */
using MellaRio;
using MellaRio.Core;

internal partial class ChartTextWriter
{
	/// <summary>
	/// Rows are indexed by the shadow's inner type minus one, and columns 0 to 2 are read by
	/// WriteShadowEffects, so each used row needs at least three entries.
	/// </summary>
	internal static string[][] ShadowPresets;

	public static void WriteFillBorder(System.Xml.XmlWriter writer, MellaRio.Core.IChartFillBorder fillBorder, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, bool firstFlag)
	{
		WriteFillBorder(writer, fillBorder, chart, firstFlag, secondFlag: false);
	}

	public static void WriteFillBorder(System.Xml.XmlWriter writer, MellaRio.Core.IChartFillBorder fillBorder, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, bool firstFlag, bool secondFlag)
	{
		WriteFillBorder(writer, fillBorder, chart, firstFlag, secondFlag, thirdFlag: false);
	}

	public static void WriteFillBorder(System.Xml.XmlWriter writer, MellaRio.Core.IChartFillBorder fillBorder, MellaRio.Core.Spreadsheet.Charts.XlsChart chart, bool firstFlag, bool secondFlag, bool thirdFlag)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (chart == null)
		{
			throw new System.ArgumentNullException("chart");
		}
		// A null fillBorder writes nothing at all, not even an empty spPr element, while a null
		// writer or chart throws.
		if (fillBorder == null)
		{
			return;
		}
		// The serializer comes from the chart's data holder and the relations from the chart
		// itself, so every other overload can work without a chart.
		ChartDataHolder holder = chart.DataHolder;
		WorkbookSerializer serializer = holder.umg();
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = chart.Relations;
		WriteFillBorder(writer, fillBorder, serializer, relations, firstFlag, secondFlag, thirdFlag);
	}

	public static void WriteFillBorder(System.Xml.XmlWriter writer, MellaRio.Core.IChartFillBorder fillBorder, WorkbookSerializer serializer, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, bool firstFlag, bool secondFlag)
	{
		WriteFillBorder(writer, fillBorder, serializer, relations, firstFlag, secondFlag, thirdFlag: false);
	}

	public static void WriteFillBorder(System.Xml.XmlWriter writer, MellaRio.Core.IChartFillBorder fillBorder, WorkbookSerializer serializer, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, bool firstFlag, bool secondFlag, bool thirdFlag)
	{
		// A null fillBorder returns before spPr is opened, so no half-written element is left
		// behind.
		string text = "prstDash";
		string text2 = "val";
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (fillBorder == null)
		{
			return;
		}
		writer.WriteStartElement("c:spPr", "c:spPr");
		if (fillBorder.HasInterior)
		{
			// With the default format, output appears only when the pattern is None, where the
			// empty element stands in for the fill.
			if (fillBorder.Interior.UseDefaultFormat)
			{
				if (fillBorder.Interior.Pattern == FillPatternStyle.None)
				{
					writer.WriteElementString(text, text2, string.Empty);
				}
			}
			else if (fillBorder.Interior.Pattern == FillPatternStyle.None && (fillBorder.Fill.FillType == ShapeFillType.Pattern || fillBorder.Fill.FillType == ShapeFillType.SolidColor))
			{
				writer.WriteElementString(text, text2, string.Empty);
			}
			else
			{
				// Any exception while writing the fill is swallowed, so line, shadow and 3D output
				// still follow inside spPr.
				try
				{
					ShapeFill shapeFill = fillBorder.Fill as ShapeFill;
					if (shapeFill != null)
					{
						WriteShapeFill(writer, shapeFill, serializer, relations);
					}
				}
				catch (System.Exception)
				{
				}
			}
		}
		if (fillBorder.HasLineProperties)
		{
			try
			{
				MellaRio.Core.Spreadsheet.Charts.XlsChartBorder lineProperties = fillBorder.LineProperties;
				// Lines are written only when the border is not default-formatted, and failures
				// are swallowed like the fill's.
				if (!lineProperties.UseDefaultFormat)
				{
					WriteLineBorder(writer, lineProperties, firstFlag, (MellaRio.Core.IWorkbook)serializer.akix(), secondFlag, thirdFlag);
				}
			}
			catch (System.Exception)
			{
			}
		}
		// The shadow is written unconditionally, since WriteShadow emits an empty effect list when
		// no shadow kind is set.
		MellaRio.Core.Interfaces.IShadow shadow = fillBorder.Shadow;
		WriteShadow(writer, shadow, fillBorder.Shadow.HasCustomStyle);
		if (fillBorder.HasFormat3D)
		{
			MellaRio.Core.Interfaces.IFormat3D format3D = fillBorder.Format3D;
			WriteFormat3D(writer, format3D);
		}
		// Closes spPr, which must come after every child writer above so that they nest inside it.
		writer.WriteEndElement();
	}

	internal static void WriteShadow(System.Xml.XmlWriter writer, MellaRio.Core.Interfaces.IShadow shadow, bool hasCustomStyle)
	{
		string effectList = "a:effectLst";
		// Checks inner, outer and perspective types, then soft edge, in that order, and only the
		// first one set is written. For example, with both inner and outer types set, only the
		// inner branch runs.
		if (shadow.ShadowInnerType != XLSXChartShadowInnerType.NoShadow)
		{
			// The enum value is shifted down by one to index ShadowPresets, so a cast value of 3
			// selects row 2.
			int innerIndex = (int)shadow.ShadowInnerType - 1;
			WriteShadowEffects(writer, innerIndex, hasCustomStyle, shadow);
		}
		else if (shadow.ShadowOuterType != XLSXChartShadowOuterType.NoShadow)
		{
			int outerIndex = (int)shadow.ShadowOuterType - 1;
			WriteOuterShadow(writer, outerIndex, hasCustomStyle, shadow);
		}
		else if (shadow.ShadowPrespectiveType != XLSXChartPrespectiveType.NoShadow)
		{
			// Unlike the inner and outer branches, the perspective value is passed without
			// subtracting one.
			int perspectiveIndex = (int)shadow.ShadowPrespectiveType;
			WriteInnerShadow(writer, perspectiveIndex, hasCustomStyle, shadow);
		}
		else if (shadow.SoftEdge != 0)
		{
			int softEdge = shadow.SoftEdge;
			WriteShadowType(writer, softEdge, shadow);
		}
		else
		{
			writer.WriteElementString(effectList, effectList, string.Empty);
		}
	}

	internal static void WriteShadowType(System.Xml.XmlWriter writer, int softEdge, MellaRio.Core.Interfaces.IShadow shadow)
	{
		string softEdgeName = "a:softEdge";
		string text = "rad";
		writer.WriteStartElement("a:effectLst", "a:effectLst");
		writer.WriteStartElement(softEdgeName, softEdgeName);
		// WriteShadow calls this only when SoftEdge is non-zero, so rad is then always written.
		// The attribute takes shadow.SoftEdge rather than the parameter.
		if (softEdge != 0)
		{
			writer.WriteAttributeString(text, shadow.SoftEdge.ToString());
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	internal static void WriteShadowEffects(System.Xml.XmlWriter writer, int presetIndex, bool hasCustomStyle, MellaRio.Core.Interfaces.IShadow shadow)
	{
		string glow = "a:glow";
		writer.WriteStartElement(glow, glow);
		writer.WriteStartElement(glow, glow);
		// Without a custom style, the values come from preset row presetIndex, and columns 1 and 2
		// are skipped when they equal the element name. With a custom style, Blur, Distance and
		// Angle are used directly.
		if (!hasCustomStyle)
		{
			writer.WriteAttributeString(glow, ShadowPresets[presetIndex][0].ToString());
		}
		else
		{
			writer.WriteAttributeString(glow, shadow.Blur.ToString());
		}
		if (!hasCustomStyle)
		{
			if (!ShadowPresets[presetIndex][1].Equals(glow))
			{
				writer.WriteAttributeString(glow, ShadowPresets[presetIndex][1].ToString());
			}
		}
		else
		{
			writer.WriteAttributeString(glow, shadow.Distance.ToString());
		}
		if (!hasCustomStyle)
		{
			if (!ShadowPresets[presetIndex][2].Equals(glow))
			{
				writer.WriteAttributeString(glow, ShadowPresets[presetIndex][2].ToString());
			}
		}
		else
		{
			writer.WriteAttributeString(glow, shadow.Angle.ToString());
		}
		writer.WriteStartElement(glow, glow);
		// Masking with 0xFFFFFF drops the alpha byte, so ARGB 0xFF336699 becomes 0x336699.
		writer.WriteAttributeString(glow, (shadow.Color.ToArgb() & 0xFFFFFF).ToString(glow));
		if (!hasCustomStyle)
		{
			// Preset row 6 gets no extra child, and custom styles get one only for a non-zero
			// Transparency.
			if (presetIndex != 6)
			{
				writer.WriteStartElement(glow, glow);
				writer.WriteAttributeString(glow, glow);
				writer.WriteEndElement();
			}
		}
		else if (shadow.Transparency != 0)
		{
			writer.WriteStartElement(glow, glow);
			writer.WriteAttributeString(glow, shadow.Transparency.ToString());
			writer.WriteEndElement();
		}
		// The three closes end the color element and then the two elements opened at the start, in
		// reverse order.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
