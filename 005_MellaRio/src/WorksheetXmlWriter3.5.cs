/*
 * Serializes parts of a worksheet to XML through a shared XmlWriter: a formatted rich-text run,
 * the conditional formatting attached to sheet ranges, and the sheet's vertical and horizontal
 * page breaks. The run is written as raw markup, with its opening and closing markup built in two
 * separate StringBuilders. Conditional formatting goes from the sheet collection to each range's
 * formats and then to each single format, each level writing elements nested inside the one above.
 * Every writer method rejects a null writer or a null model object before it writes anything.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Chart;
using System;
using MellaRio.Core;
using System.Drawing;
using System.Xml;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;


internal partial class WorksheetXmlWriter3 : BaseRecordWriter {
	private void WriteRichTextRun(System.Xml.XmlWriter writer, MellaRio.Core.IFont font, string text) {
		if (writer == null) {
			throw new System.ArgumentNullException();
		}

		if (font == null) {
			throw new System.ArgumentNullException("font");
		}

		// The text must not be null because Length is read before any other use, and empty text
		// returns before anything is written, so a run with no text leaves no markup at all.
		if (text.Length == 0) {
			return;
		}

		System.Text.StringBuilder openTags = this.GetPrimaryBuilder();
		System.Text.StringBuilder closeTags = this.GetSecondaryBuilder();
		if (font.IsBold) {
			this.AppendAndPrepend("<b>", "</b>", openTags, closeTags);
		}

		if (font.IsItalic) {
			this.AppendAndPrepend("<i>", "</i>", openTags, closeTags);
		}

		if (font.Underline == MellaRio.FontUnderlineType.Single) {
			this.AppendAndPrepend("", "", openTags, closeTags);
		}

		if (font.IsStrikethrough) {
			this.AppendAndPrepend("", "", openTags, closeTags);
		}

		if (font.IsSubscript) {
			this.AppendAndPrepend("", "", openTags, closeTags);
		}

		openTags.Append("");
		closeTags.Insert(0, "");
		this.AppendValuePair("", this.FormatColor(font.Color), openTags, closeTags);
		this.AppendValuePair("", font.FontName, openTags, closeTags);
		this.AppendValuePair("", font.Size.ToString(), openTags, closeTags);
		openTags.Append('>');
		// WriteRaw skips the escaping XmlWriter would otherwise do, so the text reaches the output
		// with only the two Replace calls applied.
		writer.WriteRaw(openTags.ToString());
		text = text.Replace("", "");
		text = text.Replace("", "");
		writer.WriteRaw(text);
		writer.WriteRaw(closeTags.ToString());
	}

	private void WriteDataValidationTable(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Collections.XlsDataValidationTable table) {
		if (writer == null) {
			throw new System.ArgumentNullException("objWriter");
		}

		if (table == null) {
			throw new System.ArgumentNullException("objWriter");
		}
	}

	private void WriteDataValidation(System.Xml.XmlWriter writer, MellaRio.Core.IDataValidation validation) {
		if (writer == null) {
			throw new System.ArgumentNullException("objWriter");
		}

		if (validation == null) {
			throw new System.ArgumentNullException("validation");
		}
	}

	private void WriteWorksheetConditionalFormats(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Collections.XlsWorksheetConditionalFormats sheetFormats) {
		if (writer == null) {
			throw new System.ArgumentNullException("objWriter");
		}

		if (sheetFormats == null) {
			throw new System.ArgumentNullException("");
		}

		int index;
		MellaRio.Core.IConditionalFormats formats;
		// Each range gets one outer element that holds its R1C1 address element followed by all of
		// its formats. The outer element is closed only after WriteConditionalFormats returns.
		for (index = 0; index < sheetFormats.Count; index++) {
			MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats rangeFormats = sheetFormats[index];
			writer.WriteStartElement("", "ConditionalFormatting", null);
			writer.WriteStartElement("", "Range", null);
			writer.WriteString(rangeFormats.AddressR1C1);
			writer.WriteEndElement();
			formats = rangeFormats;
			this.WriteConditionalFormats(writer, formats);
			writer.WriteEndElement();
		}
	}

	private void WriteConditionalFormats(System.Xml.XmlWriter writer, MellaRio.Core.IConditionalFormats formats) {
		if (writer == null) {
			throw new System.ArgumentNullException("objWriter");
		}

		if (formats == null) {
			throw new System.ArgumentNullException("");
		}

		int index;
		for (index = 0; index < formats.Count; index++) {
			MellaRio.Core.IConditionalFormat format = formats[index];
			this.WriteConditionalFormat(writer, format);
		}
	}

	private void WriteConditionalFormat(System.Xml.XmlWriter writer, MellaRio.Core.IConditionalFormat format) {
		if (writer == null) {
			throw new System.ArgumentNullException("objWriter");
		}

		if (format == null) {
			throw new System.ArgumentNullException("");
		}

		writer.WriteStartElement("", "", null);
		string firstFormula = format.FirstFormulaR1C1;
		string secondFormula = format.SecondFormulaR1C1;
		// The operator is written only for cell-value formats.
		if (format.FormatType == MellaRio.ConditionalFormatType.CellValue) {
			writer.WriteStartElement("", "", null);
			writer.WriteString(format.Operator.ToString());
			writer.WriteEndElement();
		}

		// A formula element is written only when that formula is non-null and non-empty.
		if (firstFormula != null && firstFormula.Length > 0) {
			writer.WriteStartElement("", "", null);
			writer.WriteString(firstFormula);
			writer.WriteEndElement();
		}

		if (secondFormula != null && secondFormula.Length > 0) {
			writer.WriteStartElement("", "", null);
			writer.WriteString(secondFormula);
			writer.WriteEndElement();
		}

		writer.WriteStartElement("", "", null);
		writer.WriteAttributeString("", "", null, this.SerializeConditionalFormat(format));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WritePageBreaks(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet) {
		if (writer == null) {
			throw new System.ArgumentNullException("");
		}

		if (sheet == null) {
			throw new System.ArgumentNullException("");
		}

		// The container element is always written, even when the sheet has no breaks of either
		// kind.
		writer.WriteStartElement("", "");
		if (sheet.VPageBreaks != null && sheet.VPageBreaks.Count > 0) {
			writer.WriteStartElement("", "");
			foreach (MellaRio.Core.Spreadsheet.XlsVPageBreak columnBreak in sheet.VPageBreaks) {
				writer.WriteStartElement("", "");
				// The column is written minus one, for example column 5 becomes 4.
				writer.WriteElementString("", "", System.Convert.ToString(columnBreak.Column - 1));
				// Start and end rows are written only within 2 to 65536 and are shifted down by
				// one, so row 10 is written as 9. A row of 1 or anything outside that range is
				// left out.
				if (columnBreak.StartRow > 1 && columnBreak.StartRow <= 65536) {
					writer.WriteElementString("", "", System.Convert.ToString(columnBreak.StartRow - 1));
				}

				if (columnBreak.EndRow > 1 && columnBreak.EndRow <= 65536) {
					writer.WriteElementString("", "", System.Convert.ToString(columnBreak.EndRow - 1));
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		if (sheet.HPageBreaks != null && sheet.HPageBreaks.Count > 0) {
			writer.WriteStartElement("", "");
			foreach (MellaRio.Core.Spreadsheet.XlsHPageBreak rowBreak in sheet.HPageBreaks) {
				writer.WriteStartElement("", "");
				// The row is written as stored, without the minus-one shift used for the other
				// values.
				writer.WriteElementString("", "", rowBreak.Row.ToString());
				// Start and end columns are written only within 2 to 256 and are shifted down by
				// one, so column 3 is written as 2.
				if (rowBreak.StartColumn > 1 && rowBreak.StartColumn <= 256) {
					writer.WriteElementString("", "", System.Convert.ToString(rowBreak.StartColumn - 1));
				}

				if (rowBreak.EndColumn > 1 && rowBreak.EndColumn <= 256) {
					writer.WriteElementString("", "", System.Convert.ToString(rowBreak.EndColumn - 1));
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		writer.WriteEndElement();
	}
}
