/*
 * Writes a chart element's fill, border, shadow and 3-D settings as XML through an XmlWriter.
 * WriteFillBorder and WriteFillBorderWithDefaults check their arguments and take the series data
 * and relations from the chart. They then hand off to WriteFillBorderContent, which opens one
 * wrapping element and writes the fill, line, shadow and 3-D parts in that order before closing
 * it. WriteShadow picks a single shadow kind to write. PatternRowsSecond is a shared static table
 * of preset shadow attribute values, and it must be filled before any non-custom inner shadow is
 * written.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartFormatSerializer
{
	/// <summary>
	/// Each row is read at indices 0, 1 and 2 by WriteShadowDetails, and rows are picked by the
	/// inner shadow enum value minus one.
	/// </summary>
	internal static string[][] PatternRowsSecond;

	/// <summary>
	/// Same as WriteFillBorderWithDefaults with lineExtraOption set to false.
	/// </summary>
	public static void WriteFillBorder(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool lineOption)
	{
		WriteFillBorderWithDefaults(writer, fillBorder, chart, lineOption, false);
	}

	/// <summary>
	/// A null writer or chart throws, but a null fillBorder returns before anything is written.
	/// </summary>
	public static void WriteFillBorderWithDefaults(XmlWriter writer, IChartFillBorder fillBorder, XlsChart chart, bool lineOption, bool lineExtraOption)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (chart == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (fillBorder == null)
		{
			return;
		}
		// The series data later supplies the workbook for the border, and the relations go to the
		// shape fill writer.
		ChartSeriesData seriesData = chart.DataHolder.GetSeriesData();
		RelationsCollection relationsCollection = chart.Relations;
		WriteFillBorderContent(writer, fillBorder, seriesData, relationsCollection, lineOption, lineExtraOption);
	}

	/// <summary>
	/// Only the writer is checked here, and a null fillBorder produces no element at all.
	/// </summary>
	public static void WriteFillBorderContent(XmlWriter writer, IChartFillBorder fillBorder, ChartSeriesData seriesData, RelationsCollection relations, bool lineOption, bool lineExtraOption)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (fillBorder == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
		if (fillBorder.HasInterior)
		{
			bool writeFill;
			// A default interior writes no fill, and any pattern other than None forces one. With
			// no pattern, a fill is written only when its type is neither Pattern nor SolidColor.
			// For example, Pattern None with FillType SolidColor gives writeFill false.
			if (fillBorder.Interior.UseDefaultFormat)
			{
				writeFill = false;
			}
			else if (fillBorder.Interior.Pattern != ExcelPatternType.None)
			{
				writeFill = true;
			}
			else
			{
				writeFill = fillBorder.Fill.FillType != ShapeFillType.Pattern && fillBorder.Fill.FillType != ShapeFillType.SolidColor;
			}
			if (writeFill)
			{
				ChartShapeFill shapeFill = null;
				try
				{
					// A fill that is not a ChartShapeFill is skipped, and any exception is caught
					// and ignored, so the later parts are still written.
					shapeFill = fillBorder.Fill as ChartShapeFill;
					if (shapeFill != null)
					{
						WriteShapeFill(writer, shapeFill, seriesData, relations);
					}
				}
				catch (Exception)
				{
				}
			}
			else if (fillBorder.Interior.Pattern == ExcelPatternType.None)
			{
				// An empty element is written when writeFill is false and the pattern is None. A
				// default interior that has a pattern writes nothing.
				writer.WriteElementString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), string.Empty);
			}
		}
		if (fillBorder.HasLineProperties)
		{
			XlsChartBorder lineProperties = null;
			try
			{
				lineProperties = fillBorder.LineProperties;
				// The border is written only when it is not the default format.
				if (!lineProperties.UseDefaultFormat)
				{
					WriteChartBorder(writer, lineProperties, lineOption, (IWorkbook)seriesData.GetWorkbook(), lineExtraOption);
				}
			}
			catch (Exception)
			{
			}
		}
		MellaRio.Core.Interfaces.IShadow shadow = fillBorder.Shadow;
		// The shadow is always written, and WriteShadow emits an empty element when there is no
		// shadow.
		WriteShadow(writer, shadow, fillBorder.Shadow.HasCustomStyle);
		if (fillBorder.HasFormat3D)
		{
			MellaRio.Core.Interfaces.IFormat3D format3D = fillBorder.Format3D;
			WriteFormat3D(writer, format3D);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Inner shadows win over outer ones, and outer over perspective. Inner and outer enum values
	/// are reduced by one to form the index, so inner value 3 selects row 2. The perspective value
	/// is passed unchanged.
	/// </summary>
	internal static void WriteShadow(XmlWriter writer, MellaRio.Core.Interfaces.IShadow shadow, bool isCustom)
	{
		if (shadow.ShadowInnerType == XLSXChartShadowInnerType.NoShadow && shadow.ShadowOuterType == XLSXChartShadowOuterType.NoShadow && shadow.ShadowPrespectiveType == XLSXChartPrespectiveType.NoShadow)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), string.Empty);
			return;
		}
		if (shadow.ShadowInnerType != XLSXChartShadowInnerType.NoShadow)
		{
			int innertype = (int)shadow.ShadowInnerType - 1;
			WriteShadowDetails(writer, innertype, isCustom, shadow);
			return;
		}
		if (shadow.ShadowOuterType != XLSXChartShadowOuterType.NoShadow)
		{
			int outertype = (int)shadow.ShadowOuterType - 1;
			WriteOuterShadow(writer, outertype, isCustom, shadow);
			return;
		}
		int prespectivetype = (int)shadow.ShadowPrespectiveType;
		WriteInnerShadow(writer, prespectivetype, isCustom, shadow);
	}

	/// <summary>
	/// Opens three nested elements and closes all three at the end. Custom shadows take Blur,
	/// Distance and Angle from the shadow, while others use the preset row.
	/// </summary>
	internal static void WriteShadowDetails(XmlWriter writer, int index, bool isCustom, MellaRio.Core.Interfaces.IShadow shadow)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		if (isCustom)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), shadow.Blur.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), shadow.Distance.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), shadow.Angle.ToString());
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), PatternRowsSecond[index][0].ToString());
			// The second and third preset values are written only when they differ from the given
			// comparison string.
			if (!PatternRowsSecond[index][1].Equals(RecordTableEnumerator.b("", 8)))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), PatternRowsSecond[index][1].ToString());
			}
			if (!PatternRowsSecond[index][2].Equals(RecordTableEnumerator.b("", 8)))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), PatternRowsSecond[index][2].ToString());
			}
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		// Masking with 0xFFFFFF drops the alpha byte, so 0x80FF0000 becomes 0xFF0000 before
		// formatting.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), (shadow.Color.ToArgb() & 0xFFFFFF).ToString(RecordTableEnumerator.b("", 8)));
		if (isCustom)
		{
			// A custom shadow gets a transparency child only when Transparency is nonzero.
			if (shadow.Transparency != 0)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 8), shadow.Transparency.ToString());
				writer.WriteEndElement();
			}
		}
		else if (index != 6)
		{
			// Every preset index except 6 gets this fixed-attribute child.
			writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
