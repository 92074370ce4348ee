/*
 * Writes chart formatting (shadows, 3-D lighting, material and bevels, fills and text areas) as
 * nested XML through a caller-supplied XmlWriter. Preset values come from four static jagged
 * string tables, indexed by a preset number or by an enum value. None of these tables is assigned
 * in these members, yet every method that reads one indexes it directly, so each table must hold
 * rows before those methods run. Each element-writing method closes every element it opens, so the
 * writer ends at the depth where it started. The small helpers only add attributes, so they must
 * run while a start tag is still open.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interface;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Interfaces;

internal partial class sprᾥ
{
	/// <summary>
	/// Shadow preset rows, indexed by the preset index given to WriteShadow and read by column
	/// position 0 to 7; columns 2 to 6 can hold a sentinel string that suppresses the attribute,
	/// and column 7 is always written.
	/// </summary>
	internal static string[][] AttributeTable;

	/// <summary>
	/// Bevel rows of three columns, indexed directly by the bevel enum value and shared by both
	/// bevel writers.
	/// </summary>
	internal static string[][] BevelNames;

	/// <summary>
	/// Material rows, indexed by the material enum value minus one.
	/// </summary>
	internal static string[][] MaterialNames;

	/// <summary>
	/// Lighting rows, indexed directly by the lighting enum value; row 0 is also written when
	/// lighting is None.
	/// </summary>
	internal static string[][] LightingNames;

	/// <summary>
	/// Opens an outer element, then a child that carries geometry attributes, then a color element.
	/// When isCustom is true the blur, angle, distance and size come from shadow; otherwise they
	/// come from row index of AttributeTable. Columns 5 to 7 come from the table in both modes, so
	/// index must be a valid row even for a custom shadow.
	/// </summary>
	internal static void WriteShadow(System.Xml.XmlWriter writer, int index, bool isCustom, MellaRio.Core.Interfaces.IShadow shadow)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		// A preset always writes columns 0 and 1; unlike the later columns, they are not checked
		// against the sentinel.
		if (isCustom)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), shadow.Blur.ToString());
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), shadow.Angle.ToString());
		}
		else
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][0].ToString());
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][1].ToString());
		}
		// A custom shadow always writes its distance, while a preset writes column 2 only when it
		// differs from the sentinel string.
		if (isCustom)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), shadow.Distance.ToString());
		}
		else if (!AttributeTable[index][2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][2].ToString());
		}
		// The same Size value is written for two separate attributes.
		if (isCustom)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), shadow.Size.ToString());
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), shadow.Size.ToString());
		}
		else
		{
			if (!AttributeTable[index][3].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][3].ToString());
			}
			if (!AttributeTable[index][4].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][4].ToString());
			}
		}
		// These table reads happen whatever isCustom is.
		if (!AttributeTable[index][5].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][5].ToString());
		}
		if (!AttributeTable[index][6].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][6].ToString());
		}
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), AttributeTable[index][7].ToString());
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		// The mask keeps only the red, green and blue bytes, so Color.FromArgb(128, 255, 0, 0)
		// gives 0x80FF0000 & 0xFFFFFF = 0xFF0000.
		int rgb = shadow.Color.ToArgb() & 0xFFFFFF;
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), rgb.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)));
		if (isCustom)
		{
			// A zero transparency writes no child element, so the color element stays empty of
			// children.
			if (shadow.Transparency != 0)
			{
				writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), shadow.Transparency.ToString());
				writer.WriteEndElement();
			}
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			// A preset always gets this child, and only the attribute value depends on whether
			// index equals 4.
			if (index == 4)
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			else
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			writer.WriteEndElement();
		}
		// These three calls close, in order, the color element, the geometry child and the outer
		// element opened first.
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns with nothing written when both bevels and the material are None, even if lighting is
	/// set. Otherwise it writes a first group that carries the lighting attribute, then a second
	/// element that holds the material attribute and the optional bevel children.
	/// </summary>
	internal static void WriteFormat3D(System.Xml.XmlWriter writer, MellaRio.Core.Interfaces.IFormat3D format)
	{
		bool noBevelBottom = format.BevelBottomType == MellaRio.XLSXChartBevelType.None;
		bool noBevelTop = format.BevelTopType == MellaRio.XLSXChartBevelType.None;
		bool noMaterial = format.MaterialType == MellaRio.XLSXChartMaterialType.None;
		if (noBevelBottom && noBevelTop && noMaterial)
		{
			return;
		}
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		writer.WriteEndElement();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		// The lighting attribute goes onto the element opened just above, so it must be written
		// before that element is closed.
		if (format.LightingType == MellaRio.XLSXChartLightingType.None)
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), LightingNames[0][0].ToString());
		}
		else
		{
			int lightingIndex = (int)format.LightingType;
			WriteLightingType(writer, lightingIndex);
		}
		// The two end calls close the lighting element and the first group.
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		writer.WriteEndElement();
		writer.WriteEndElement();
		// Both branches open an element that is closed by the final end call. An enum value of 1
		// maps to MaterialNames row 0. The material attribute is written before the bevel
		// children, because XmlWriter throws InvalidOperationException for an attribute written
		// after child content.
		if (format.MaterialType == MellaRio.XLSXChartMaterialType.None)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
		else
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
			int materialIndex = (int)format.MaterialType - 1;
			WriteMaterialType(writer, materialIndex);
		}
		// The top bevel is written before the bottom bevel. Each uses its enum value directly as
		// the BevelNames row.
		if (format.BevelTopType != MellaRio.XLSXChartBevelType.None)
		{
			int topIndex = (int)format.BevelTopType;
			WriteBevelTop(writer, topIndex);
		}
		if (format.BevelBottomType != MellaRio.XLSXChartBevelType.None)
		{
			int bottomIndex = (int)format.BevelBottomType;
			WriteBevelBottom(writer, bottomIndex);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Adds one attribute to whichever start tag is open, using column 0 of the row.
	/// </summary>
	internal static void WriteLightingType(System.Xml.XmlWriter writer, int index)
	{
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), LightingNames[index][0].ToString());
	}

	/// <summary>
	/// The caller passes an index already shifted by one, so this method reads the row as given.
	/// </summary>
	internal static void WriteMaterialType(System.Xml.XmlWriter writer, int index)
	{
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MaterialNames[index][0].ToString());
	}

	/// <summary>
	/// Opens a child element and adds up to three attributes from the BevelNames row, skipping any
	/// column equal to the sentinel string. It then closes the element, so the caller's depth is
	/// unchanged.
	/// </summary>
	internal static void WriteBevelTop(System.Xml.XmlWriter writer, int index)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		if (!BevelNames[index][0].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), BevelNames[index][0].ToString());
		}
		if (!BevelNames[index][1].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), BevelNames[index][1].ToString());
		}
		if (!BevelNames[index][2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), BevelNames[index][2].ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Has the same row layout and skip rule as WriteBevelTop and reads the same table, but passes
	/// different strings for its element and attribute names.
	/// </summary>
	internal static void WriteBevelBottom(System.Xml.XmlWriter writer, int index)
	{
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		if (!BevelNames[index][0].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), BevelNames[index][0].ToString());
		}
		if (!BevelNames[index][1].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), BevelNames[index][1].ToString());
		}
		if (!BevelNames[index][2].Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), BevelNames[index][2].ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A null writer throws, and a null fill writes nothing. Otherwise the method dispatches on
	/// FillType, and any value not listed throws NotSupportedException.
	/// </summary>
	internal static void WriteFill(System.Xml.XmlWriter writer, sprṨ fill, ChartContext chartData, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		if (fill == null)
		{
			return;
		}
		switch (fill.FillType)
		{
		// Opacity is derived from transparency, so Transparency 0.25 is passed as 0.75. The solid
		// and pattern cases both use GradientTo() as the main color.
		case MellaRio.ShapeFillType.SolidColor:
			WriteOColorWithTint(writer, fill.GradientTo(), false, chartData.rfp(), 1.0 - fill.Transparency);
			return;
		case MellaRio.ShapeFillType.Pattern:
			WriteGradientFill(writer, fill.GradientTo(), false, fill.GradientFrom(), false, fill.Pattern, chartData.rfp());
			return;
		case MellaRio.ShapeFillType.Texture:
			WriteShapeFill(writer, fill, chartData, relations);
			return;
		case MellaRio.ShapeFillType.Picture:
			WriteImageFill(writer, fill.Picture, chartData, relations, fill);
			return;
		case MellaRio.ShapeFillType.Gradient:
			WriteGradientFill(writer, fill, chartData.rfp());
			return;
		default:
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Throws for a null writer or textArea, and reads workbook.DataHolder, so workbook must be
	/// non-null. Inside one element it writes, in order, data labels (only when HasText is true),
	/// layout, overlay and border. The text body follows only for the Default paragraph type.
	/// HasText and ParagraphType are read through the XlsChartTextArea view of textArea.
	/// </summary>
	public static void WriteTextArea(System.Xml.XmlWriter writer, MellaRio.Core.IChartTextArea textArea, MellaRio.Core.Spreadsheet.XlsWorkbook workbook, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, double scale)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		if (textArea == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea chartTextArea = textArea as MellaRio.Core.Spreadsheet.Charts.XlsChartTextArea;
		ChartContext chartData = workbook.DataHolder;
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		if (chartTextArea.HasText)
		{
			WriteDataLabels(writer, textArea, workbook, scale);
		}
		WriteLayoutStream(writer, textArea);
		WriteOverlayStream(writer, textArea);
		SerializeChartBorderData(writer, textArea.FrameFormat, chartData, relations, false, false);
		if (chartTextArea.ParagraphType == MellaRio.ChartParagraphType.Default)
		{
			WriteChartTextArea(writer, textArea, workbook, scale);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Forwards to WriteAttributeElement, with a fixed string in the third position between name
	/// and value.
	/// </summary>
	public static void WriteAttribute(System.Xml.XmlWriter writer, string name, string value)
	{
		WriteAttributeElement(writer, name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), value);
	}
}
