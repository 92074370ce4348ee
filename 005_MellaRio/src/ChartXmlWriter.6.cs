/*
 * Writes chart color and border markup to an XmlWriter. Palette colors pass from WriteIndexedColor
 * to WriteTintedColor, which scales a fractional alpha to an integer and hands off to
 * WriteColorElement. That method opens one color element, writes its RGB hex, and may nest an
 * alpha child and either a lumMod or a tint child before closing it. WriteBorderAttributes writes
 * a separate element named by the caller's key, and WriteChartBorder forwards to WriteBorder.
 */
using System;
using System.Xml;
using System.Drawing;
using MellaRio.Core.IO;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio;

internal partial class ChartXmlWriter
{
	//  Methods
	public static void WriteIndexedColor(XmlWriter writer, ExcelColors color, IWorkbook book)
	{
		// Passing -1.0 becomes -100000 after scaling, so palette colors get no alpha child.
		WriteTintedColor(writer, book.GetPaletteColor(color), -1.0);
	}

	public static void WriteTintedColor(XmlWriter writer, Color color, double alpha)
	{
		// Scales a fraction to parts per 100000: for example, 0.5 gives 50000. Convert.ToInt32
		// rounds to the nearest integer.
		int intAlpha = Convert.ToInt32(alpha * 100000);
		WriteColorElement(writer, color, intAlpha, -1, -1);
	}

	public static void WriteColorElement(XmlWriter writer, Color color, int alpha, int tint, int lumMod)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		// Masking with 0xffffff drops the alpha byte so only RGB is written, as lowercase hex
		// without leading zeros: pure blue gives "ff".
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), (color.ToArgb() & 0xffffff).ToString("x"));

		// Negative values and values of 100000 or more write no alpha child.
		if (alpha >= 0 && alpha < 100000)
		{
			writer.WriteStartElement("alpha", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), alpha.ToString());
            writer.WriteEndElement();
		}

		// lumMod takes precedence: when both lumMod and tint are non-negative, tint is not
		// written.
		if (lumMod >= 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), string.Empty);
			writer.WriteStartElement("lumMod", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), lumMod.ToString());
		    writer.WriteEndElement();
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), string.Empty);
		}
		else if (tint >= 0)
		{
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), string.Empty);
			writer.WriteStartElement("tint", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), tint.ToString());
			writer.WriteEndElement();
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), string.Empty);
		}
		// Closes the color element opened at the start, after any children.
		writer.WriteEndElement();
	}

	public static void WriteBorderAttributes(XmlWriter writer, StyleProperty format, string srgbKey)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		writer.WriteStartElement(srgbKey, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));

		// Either of these two keys takes its attribute text from format.lck() instead of a hex
		// color.
		if (srgbKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) || srgbKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))
		{
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), format.lck());
		}
		else
		{
			// Starts from ColorConstants.fak, so the written color is whatever lci() returns, with
			// the alpha byte masked off below.
			Color color = ColorConstants.fak;
			if (format.lci() != ColorConstants.fak)
				color = format.lci();

			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), (color.ToArgb() & 0xffffff).ToString("x"));
		}

		// A zero lcj() writes no child. string.Concat formats the double with the current culture.
		if (format.lcj() != 0.0)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), string.Concat(format.lcj()));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private static void WriteChartBorder(XmlWriter writer, XlsChartBorder border, bool updateRoundTrip, IWorkbook book, bool extended)
	{
		// Forwards every argument unchanged and adds false as the final argument to WriteBorder.
		WriteBorder(writer, border, updateRoundTrip, book, extended, false);
	}
} //ended class
