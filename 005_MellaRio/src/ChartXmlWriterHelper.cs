/*
 * Writes chart color, gradient and border markup into a caller-supplied XmlWriter through static
 * helpers that share no state. The color helpers resolve each OColor against the workbook with
 * GetColor and feed the result, directly or via WriteColorWithTint, into WriteRgbColorDetails,
 * which emits the RGB element and its optional luminance, tint or saturation children. Each helper
 * closes every element it opens, so the writer is left at the nesting depth it was given. A
 * luminance factor of -1.0 means "write no luminance child".
 */
using System;
using System.Xml;
using MellaRio.Core;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriterHelper
{
	public static void WriteAttributeElement(XmlWriter writer, string uri, string name, string attributeValue)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		if (uri == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		// A null attributeValue writes nothing at all, so callers can pass optional values without
		// checking them; name itself is not checked.
		if (attributeValue != null)
		{
			writer.WriteStartElement(uri, name);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), attributeValue);
			writer.WriteEndElement();
		}
	}

	public static void WriteBooleanElement(XmlWriter writer, string uri, bool attributeValue)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (uri == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		writer.WriteStartElement(uri, RecordTableEnumerator.b("", 13));
		string value = attributeValue ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 13), value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Passes false for both flags of WriteBorder; the `as` cast hands WriteBorder null when the
	/// border is not an XlsChartBorder.
	/// </summary>
	public static void WriteChartBorder(XmlWriter writer, IChartBorder border, IWorkbook book)
	{
		ChartXmlWriterHelper.WriteBorder(writer, border as XlsChartBorder, false, book, false);
	}

	public static void WriteColorWithTintAndName(XmlWriter writer, Color oBorderColor, bool isAutoBorderColor, string attributeValue, string sBorderStyle, IWorkbook book, double updateLum)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		// A null or empty style writes a single tinted color. Otherwise it writes a choice element
		// whose end color comes from sprῥ.ᜁ, with one auto flag used for both colors. The named
		// attribute element is written last and is skipped when attributeValue is null.
		if (sBorderStyle == null || sBorderStyle.Length == 0)
		{
			ChartXmlWriterHelper.WriteOColorWithTint(writer, (OColor)oBorderColor, isAutoBorderColor, book, updateLum);
		}
		else
		{
			OColor endColor = new OColor(sprῥ.ᜁ);
			ChartXmlWriterHelper.WriteOColorChoice(writer, (OColor)oBorderColor, isAutoBorderColor, endColor, isAutoBorderColor, sBorderStyle, book, updateLum);
		}
		ChartXmlWriterHelper.WriteAttributeElement(writer, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), attributeValue);
	}

	public static void WriteOColorChoice(XmlWriter writer, OColor oStartColor, bool startAuto, OColor oEndColor, bool endAuto, string style, IWorkbook book, double updateLum)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		// The style is required here, and an empty one is rejected like a null one, though with
		// ArgumentOutOfRangeException.
		if (style == null || style.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 7), style);
		// An auto color writes no child element, so a choice with both colors auto carries only
		// the style attribute.
		if (!startAuto)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			ChartXmlWriterHelper.WriteColorWithTint(writer, oStartColor.GetColor(book), updateLum);
			writer.WriteEndElement();
		}
		if (!endAuto)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
			ChartXmlWriterHelper.WriteColorWithTint(writer, oEndColor.GetColor(book), updateLum);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	public static void WriteGradientFill(XmlWriter writer, OColor oStartColor, bool startAuto, OColor oEndColor, bool endAuto, GradientPatternType patternType, IWorkbook workbook)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		XLSXGradientPattern xLSXGradientPattern = (XLSXGradientPattern)patternType;
		// Enum.ToString gives the member name, or the number as text when the cast value has no
		// matching member.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 10), xLSXGradientPattern.ToString());
		if (!startAuto)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
			ChartXmlWriterHelper.WriteColor(writer, oStartColor.GetColor(workbook));
			writer.WriteEndElement();
		}
		if (!endAuto)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
			ChartXmlWriterHelper.WriteColor(writer, oEndColor.GetColor(workbook));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	public static void WriteOColorWithTint(XmlWriter writer, OColor oBorderColor, bool isAutoBorderColor, IWorkbook book, double updateLum)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		}
		// Two color values return before anything is written: the one converted from sprῥ.ᜂ, and
		// an Empty-typed color whose Value is 65.
		if (oBorderColor == (OColor)sprῥ.ᜂ)
		{
			return;
		}
		if (oBorderColor.ColorType == OColorType.Empty && oBorderColor.Value == 65)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
		// An auto color still writes the wrapper element, left empty.
		if (!isAutoBorderColor)
		{
			ChartXmlWriterHelper.WriteColorWithTint(writer, oBorderColor.GetColor(book), updateLum);
		}
		writer.WriteEndElement();
	}

	public static void WriteColor(XmlWriter writer, Color color)
	{
		// With -1.0 the luminance becomes -100000, which fails the range check in
		// WriteRgbColorDetails, so only the RGB element is written.
		ChartXmlWriterHelper.WriteColorWithTint(writer, color, -1.0);
	}

	public static void WritePaletteColor(XmlWriter writer, ExcelColors exColor, IWorkbook book)
	{
		ChartXmlWriterHelper.WriteColorWithTint(writer, book.GetPaletteColor(exColor), -1.0);
	}

	public static void WriteColorWithTint(XmlWriter writer, Color color, double updateLum)
	{
		// Scales a 0–1 factor to integer units, e.g. 0.75 → 75000. Convert.ToInt32 rounds to the
		// nearest integer, sending halves to the even one. A factor of 1.0 gives 100000, which
		// falls outside the written range.
		int lum = Convert.ToInt32(updateLum * 100000.0);
		ChartXmlWriterHelper.WriteRgbColorDetails(writer, color, lum, -1, -1);
	}

	public static void WriteRgbColorDetails(XmlWriter writer, Color color, int lum, int sat, int tint)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		XmlWriter xmlWriter = writer;
		string localName = RecordTableEnumerator.b("", 3);
		// Masking drops the alpha byte, e.g. ARGB 0x80FF8000 → 0xFF8000, and the value is
		// formatted with the format string given to ToString.
		int num = color.ToArgb() & 0xFFFFFF;
		xmlWriter.WriteAttributeString(localName, num.ToString(RecordTableEnumerator.b("", 3)));
		// Only values from 0 to 99999 are written, so full luminance and every negative value
		// produce no child.
		if (lum >= 0 && lum < 100000)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), lum.ToString());
			writer.WriteEndElement();
		}
		// Tint takes precedence over saturation, so both are never written together. Each is
		// written between two empty sibling elements. WriteColorWithTint passes -1 for both, so
		// only direct callers reach these branches.
		if (tint >= 0)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Empty);
			writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), tint.ToString());
			writer.WriteEndElement();
			writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Empty);
		}
		else if (sat >= 0)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Empty);
			writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), sat.ToString());
			writer.WriteEndElement();
			writer.WriteElementString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), string.Empty);
		}
		writer.WriteEndElement();
	}
}
