/*
 * Writes chart text areas as nested XML elements through an XmlWriter. WriteChartText is the entry
 * point: formula-backed text goes to WriteTextArea, and other text goes to WriteNamedTextArea.
 * WriteNamedTextArea writes rotation, an empty body element and then the text lines.
 * WriteTextLines writes the text either from the area's run array, with a font per run, or as one
 * styled run per newline-separated line. Each method closes every element it opens, so nesting
 * stays balanced for the caller.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class ChartDrawingSerializer
{
	// Writes a text body that carries only the default font properties.
	private static void WriteRichTextBody(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}

		if (workbook == null)
		{
			throw new ArgumentNullException("");
		}

		if (textArea == null)
		{
			// A null text area writes nothing and returns, unlike the other writers here, which
			// throw.
			return;
		}

		// Write the paragraph with its default run properties.
		writer.WriteStartElement("", "");
		WriteTextRotation(writer, textArea);
		writer.WriteStartElement("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", "");
		writer.WriteStartElement("", "");
		// The text area must also implement IFont, or this cast throws InvalidCastException.
		WriteFontProperties(writer, (IFont)textArea, "", workbook, scale);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	// Writes a chart text area either as a formula reference or as formatted text.
	internal static void WriteChartText(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}

		if (textArea == null)
		{
			throw new ArgumentNullException("");
		}

		writer.WriteStartElement("", "");
		// Data labels count as formula text when HasFormula is set; for other text areas, only an
		// XlsChartTextArea with IsFormula takes the formula path.
		bool flag = textArea is XlsChartDataLabels && (textArea as XlsChartDataLabels).HasFormula;
		if (textArea is XlsChartTextArea && (textArea as XlsChartTextArea).IsFormula || flag)
		{
			WriteTextArea(writer, textArea);
		}
		else
		{
			WriteNamedTextArea(writer, textArea, workbook, "", scale);
		}

		writer.WriteEndElement();
	}

	public static void WriteNamedTextArea(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, string tagName, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}

		if (textArea == null)
		{
			throw new ArgumentNullException("");
		}

		writer.WriteStartElement(tagName, "");
		WriteTextRotation(writer, textArea);
		WriteEmptyTextBody(writer, textArea);
		WriteTextLines(writer, textArea, workbook, scale);
		writer.WriteEndElement();
	}

	public static void WriteTextRotation(XmlWriter writer, IChartTextArea textArea)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}

		if (textArea == null)
		{
			throw new ArgumentNullException("");
		}

		writer.WriteStartElement("", "");
		ChartTextLayout layout = textArea as ChartTextLayout;
		if (layout.HasTextRotation)
		{
			// The stored angle is multiplied by 60000, so an angle of 90 is written as 5400000;
			// without HasTextRotation the element is written with no attribute.
			int num = layout.TextRotationAngle * 60000;
			writer.WriteAttributeString("", num.ToString());
		}

		writer.WriteEndElement();
	}

	private static void WriteEmptyTextBody(XmlWriter writer, IChartTextArea textArea)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}

		if (textArea == null)
		{
			throw new ArgumentNullException("");
		}

		writer.WriteStartElement("", "");
		writer.WriteEndElement();
	}

	private static void WriteTextLines(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}

		if (textArea == null)
		{
			throw new ArgumentNullException("");
		}

		// Runs are used only when the area is an XlsChartTextArea whose run array exists and is
		// non-empty; otherwise the plain Text is split.
		if (textArea is XlsChartTextArea && (textArea as XlsChartTextArea).ChartAlRuns != null && (textArea as XlsChartTextArea).ChartAlRuns.ᜀ() != null && (textArea as XlsChartTextArea).ChartAlRuns.ᜀ().Length > 0)
		{
			WriteTextRuns(writer, textArea, workbook, scale);
			return;
		}

		// Splitting empty Text yields one empty string, so one empty run is still written.
		string[] array = textArea.Text.Split(new char[1] { '\n' });
		int num = 0;
		int num2 = array.Length;
		while (num < num2)
		{
			WriteStyledRun(writer, textArea, array[num], workbook, scale);
			num++;
		}
	}

	// Writes each formatted run of a chart text area with its own font.
	private static void WriteTextRuns(XmlWriter writer, IChartTextArea textArea, IWorkbook workbook, double scale)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}

		if (textArea == null)
		{
			throw new ArgumentNullException("");
		}

		if (workbook == null)
		{
			throw new ArgumentNullException("");
		}

		writer.WriteStartElement("", "");
		writer.WriteStartElement("", "");
		writer.WriteStartElement("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();

		// Each run spans from its ᜂ() value to the next run's ᜂ(); the last run reaches the end of
		// Text. With values 0 and 5 and a 12-character Text, the substrings are (0,5) and (5,7).
		for (int i = 0; i < (textArea as XlsChartTextArea).ChartAlRuns.ᜀ().Length; i++)
		{
			writer.WriteStartElement("", "");
			int num = (textArea as XlsChartTextArea).ChartAlRuns.ᜀ()[i].ᜂ();
			int num2;
			if (i < (textArea as XlsChartTextArea).ChartAlRuns.ᜀ().Length - 1)
			{
				num2 = (textArea as XlsChartTextArea).ChartAlRuns.ᜀ()[i + 1].ᜂ() - num;
			}
			else
			{
				num2 = textArea.Text.Length - (textArea as XlsChartTextArea).ChartAlRuns.ᜀ()[i].ᜂ();
			}

			string text = textArea.Text.Substring(num, num2);
			(textArea as XlsChartTextArea).ᜀ((int)(textArea as XlsChartTextArea).ChartAlRuns.ᜀ()[i].ᜀ());
			WriteFontProperties(writer, (IFont)textArea, "", workbook, scale);
			writer.WriteStartElement("", "");
			writer.WriteString(text);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}

	private static void WriteStyledRun(XmlWriter writer, IChartTextArea textArea, string text, IWorkbook workbook, double scale)
	{
		writer.WriteStartElement("", "");
		writer.WriteStartElement("", "");
		writer.WriteStartElement("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteStartElement("", "");
		// Every line written here gets the same font properties from the text area, unlike the
		// per-run fonts in WriteTextRuns.
		WriteFontProperties(writer, (IFont)textArea, "", workbook, scale);
		writer.WriteStartElement("", "");
		writer.WriteString(text);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
