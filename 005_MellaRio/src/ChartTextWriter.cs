/*
 * Writes a chart element's fill, border line, shadow and 3D format as DrawingML XML. Each public
 * overload fills in false for the flags it omits and ends in WriteChartFillBorderDataFull. The
 * chart-based entry points first take the workbook serializer and relations from the chart. All
 * output goes inside one "a:ln" element. The shadow is written as a single effect list, chosen by
 * a fixed priority among the shadow's settings.
 */
#region ChartTextWriter.cs
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;

internal partial class ChartTextWriter
{
	/// <summary>
	/// Rows are indexed by a shadow preset index and read at columns 0, 1 and 2 as strings, so each
	/// row used needs at least three entries. A value of "0" in column 1 or 2 means that attribute
	/// is left out.
	/// </summary>
	internal static string[][] ShadowPresetTable;

	public static void WriteChartFillBorder(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool borderFlag)
	{
		WriteChartFillBorderDetailed(writer, fillBorder, chart, borderFlag, false);
	}

	public static void WriteChartFillBorderDetailed(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool borderFlag, bool borderOption)
	{
		WriteChartFillBorderFull(writer, fillBorder, chart, borderFlag, borderOption, false);
	}

	/// <summary>
	/// Null writer or chart throws, while a null fillBorder writes nothing at all.
	/// </summary>
	public static void WriteChartFillBorderFull(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool borderFlag, bool borderOption, bool borderExtra)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (chart == null)
		{
			throw new ArgumentNullException("chart");
		}
		if (fillBorder == null)
		{
			return;
		}
		WorksheetDataHolder dataHolder = chart.DataHolder;
		WorkbookSerializer chartData = dataHolder.uwz();
		RelationsCollection relations = chart.Relations;
		WriteChartFillBorderDataFull(writer, fillBorder, chartData, relations, borderFlag, borderOption, borderExtra);
	}

	public static void WriteChartFillBorderData(XmlWriter writer, IChartFillBorder fillBorder, WorkbookSerializer chartData, RelationsCollection relations, bool borderFlag, bool borderOption)
	{
		WriteChartFillBorderDataFull(writer, fillBorder, chartData, relations, borderFlag, borderOption, false);
	}

	public static void WriteChartFillBorderDataFull(XmlWriter writer, IChartFillBorder fillBorder, WorkbookSerializer chartData, RelationsCollection relations, bool borderFlag, bool borderOption, bool borderExtra)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (fillBorder == null)
		{
			return;
		}
		// Every part below is written inside this element, which is closed only at the end of the
		// method.
		writer.WriteStartElement("a", "ln");
		if (fillBorder.HasInterior)
		{
			// A full shape fill is written when the interior has its own format and a pattern, or
			// when the fill type is neither pattern nor solid color. Otherwise an interior with no
			// pattern becomes an empty noFill element.
			if (!fillBorder.Interior.UseDefaultFormat && (fillBorder.Interior.Pattern != ExcelPatternType.None || (fillBorder.Fill.FillType != ShapeFillType.Pattern && fillBorder.Fill.FillType != ShapeFillType.SolidColor)))
			{
				FillFormat fill = null;
				// Any exception while writing the fill is swallowed, so a failed fill can leave
				// partial output and writing goes on with the border.
				try
				{
					fill = fillBorder.Fill as FillFormat;
					if (fill != null)
					{
						WriteShapeFill(writer, fill, chartData, relations);
					}
				}
				catch (Exception)
				{
				}
			}
			else if (fillBorder.Interior.Pattern == ExcelPatternType.None)
			{
				writer.WriteElementString("a", "noFill", string.Empty);
			}
		}
		if (fillBorder.HasLineProperties)
		{
			try
			{
				MellaRio.Core.Spreadsheet.Charts.XlsChartBorder border = fillBorder.LineProperties;
				if (!border.UseDefaultFormat)
				{
					// Border errors are swallowed the same way. A border that uses the default
					// format writes nothing here.
					WriteChartBorderDetails(writer, border, borderFlag, (IWorkbook)chartData.almf(), borderOption, borderExtra);
				}
			}
			catch (Exception)
			{
			}
		}
		IShadow shadow = fillBorder.Shadow;
		// Unlike fill and border, the shadow is always written, and nothing here checks for a null
		// shadow. With no effect set, it still produces an empty effectLst.
		WriteShadow(writer, shadow, fillBorder.Shadow.HasCustomStyle);
		if (fillBorder.HasFormat3D)
		{
			IFormat3D format3D = fillBorder.Format3D;
			Write3DFormat(writer, format3D);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Only the first effect that is set is written, in this order: inner shadow, outer shadow,
	/// perspective, soft edge. Inner and outer types are shifted down by one to index presets,
	/// because value 0 means no shadow. The perspective value is passed unshifted.
	/// </summary>
	internal static void WriteShadow(XmlWriter writer, IShadow shadow, bool customStyle)
	{
		if (shadow.ShadowInnerType != XLSXChartShadowInnerType.NoShadow)
		{
			int innerIndex = (int)shadow.ShadowInnerType - 1;
			WriteShadowEffect(writer, innerIndex, customStyle, shadow);
			return;
		}
		if (shadow.ShadowOuterType != XLSXChartShadowOuterType.NoShadow)
		{
			int outerIndex = (int)shadow.ShadowOuterType - 1;
			WriteShadow(writer, outerIndex, customStyle, shadow);
			return;
		}
		if (shadow.ShadowPrespectiveType != XLSXChartPrespectiveType.NoShadow)
		{
			int perspectiveIndex = (int)shadow.ShadowPrespectiveType;
			WriteGlow(writer, perspectiveIndex, customStyle, shadow);
			return;
		}
		if (shadow.SoftEdge != 0)
		{
			int softEdge = shadow.SoftEdge;
			WriteShadowType(writer, softEdge, shadow);
			return;
		}
		writer.WriteElementString("a", "effectLst", string.Empty);
	}

	/// <summary>
	/// The caller passes a nonzero soft edge, so rad is normally present. Its value is read again
	/// from the shadow, not taken from the argument.
	/// </summary>
	internal static void WriteShadowType(XmlWriter writer, int softEdge, IShadow shadow)
	{
		writer.WriteStartElement("a", "effectLst");
		writer.WriteStartElement("a", "softEdge");
		if (softEdge != 0)
		{
			int radius = shadow.SoftEdge;
			writer.WriteAttributeString("rad", radius.ToString());
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	internal static void WriteShadowEffect(XmlWriter writer, int presetIndex, bool customStyle, IShadow shadow)
	{
		writer.WriteStartElement("a", "effectLst");
		writer.WriteStartElement("a", "innerShdw");
		// A custom style takes blur, distance and angle from the shadow. Otherwise they come from
		// the preset row.
		if (customStyle)
		{
			int blur = shadow.Blur;
			writer.WriteAttributeString("blurRad", blur.ToString());
		}
		else
		{
			writer.WriteAttributeString("dir", ShadowPresetTable[presetIndex][0].ToString());
		}
		if (customStyle)
		{
			int distance = shadow.Distance;
			writer.WriteAttributeString("dist", distance.ToString());
		}
		else if (!ShadowPresetTable[presetIndex][1].Equals("0"))
		{
			writer.WriteAttributeString("dist", ShadowPresetTable[presetIndex][1].ToString());
		}
		if (customStyle)
		{
			int angle = shadow.Angle;
			writer.WriteAttributeString("dir", angle.ToString());
		}
		else if (!ShadowPresetTable[presetIndex][2].Equals("0"))
		{
			writer.WriteAttributeString("blurRad", ShadowPresetTable[presetIndex][2].ToString());
		}
		writer.WriteStartElement("a", "srgbClr");
		Color color = shadow.Color;
		// Masking drops the alpha byte. "X" formatting is unpadded hex, so pure blue 0x0000FF is
		// written as "FF".
		int rgb = color.ToArgb() & 0xFFFFFF;
		writer.WriteAttributeString("val", rgb.ToString("X"));
		if (customStyle)
		{
			if (shadow.Transparency != 0)
			{
				writer.WriteStartElement("a", "alpha");
				int transparency = shadow.Transparency;
				writer.WriteAttributeString("val", transparency.ToString());
				writer.WriteEndElement();
			}
		}
		else if (presetIndex != 6)
		{
			writer.WriteStartElement("a", "prstClr");
			writer.WriteAttributeString("val", "black");
			writer.WriteEndElement();
		}
		// These three calls close srgbClr, innerShdw and effectLst. The alpha or prstClr child has
		// already been closed.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
#endregion
