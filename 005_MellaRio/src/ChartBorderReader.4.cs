/*
 * Reads DrawingML text formatting from chart XML into chart text objects: a font fill colour, the
 * runs of a rich-text paragraph and each run's properties. ReadRichTextRuns first applies the
 * shared TextSettings to the text area. It then hands each "rPr" child to ReadRunFont and appends
 * each "t" child's text, recording a run of start offset and font index. Each method leaves the
 * reader past the element it was given, so callers can go on reading siblings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;

internal partial class ChartBorderReader
{
	private static void ReadFontColor(XmlReader reader, TextSettings settings, WorksheetReader2 worksheetReader)
	{
		// An empty element has no fill children, so one Read consumes it and FontColor stays
		// unchanged.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		// The loop ends only because every branch moves the reader forward. A later fill child
		// overwrites the colour set by an earlier one.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "solidFill")
			{
				settings.FontColor = new Color?(ReadColor(reader, worksheetReader));
			}
			else if (localName == "noFill")
			{
				settings.FontColor = new Color?(ReadColorValue(reader, worksheetReader));
			}
			else
			{
				reader.Skip();
			}
		}
		// Moves past the parent's end tag.
		reader.Read();
	}

	private static List<ChartRunContainer.ChartRun> ReadRichTextRuns(XmlReader reader, ChartTextArea2 textArea, WorksheetReader2 worksheetReader, TextSettings settings, List<ChartRunContainer.ChartRun> runs)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (textArea == null)
		{
			throw new ArgumentNullException("Application");
		}
		// The reader must be positioned on an "r" element; the method returns the same list it was
		// given.
		if (reader.LocalName != "r")
		{
			throw new XmlException("br");
		}
		reader.Read();
		// With an active worksheet the settings are applied against its workbook; otherwise they
		// are applied without one.
		if (worksheetReader.ActiveWorksheet() != null)
		{
			IWorkbook workbook = worksheetReader.ActiveWorksheet().Workbook;
			ApplyFontSettings((IInternalFont)textArea, settings, workbook);
		}
		else
		{
			ReadFontSettings((IInternalFont)textArea, settings);
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "rPr")
			{
				ReadRunFont(reader, textArea, worksheetReader, settings);
			}
			else if (localName == "t")
			{
				// The run starts at the text length before appending, e.g. Text "Sales " (6 chars)
				// plus "Q1" gives a run starting at 6 and Text "Sales Q1".
				ushort start = 0;
				if (textArea.Text != null)
				{
					start = (ushort)textArea.Text.Length;
				}
				textArea.Text += reader.ReadElementContentAsString();
				if (runs != null)
				{
					// The font index is read after any preceding "rPr" was applied, so the run
					// records the font in effect for this text.
					runs.Add(new ChartRunContainer.ChartRun(start, (ushort)textArea.Font.Index));
					XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
					if (chartTextArea != null && chartTextArea.ChartAlRuns != null)
					{
						// Adds a snapshot array of all runs collected so far, one per "t" element.
						chartTextArea.ChartAlRuns.Add(runs.ToArray());
					}
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
		return runs;
	}

	public static void ReadRunFont(XmlReader reader, ChartTextArea2 textArea, WorksheetReader2 worksheetReader, TextSettings settings)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (textArea == null)
		{
			throw new ArgumentNullException("textArea");
		}
		// Shared settings are applied first so the attributes below override them.
		ReadFontSettings((IInternalFont)textArea, settings);
		if (reader.MoveToAttribute("lang"))
		{
			textArea.Font.Language = reader.Value;
			XlsFont xlsFont = null;
			if (currentWorkbook.MinorFonts != null && currentWorkbook.MinorFonts.TryGetValue("", out xlsFont))
			{
				if (textArea.FontName == null)
				{
					textArea.FontName = xlsFont.FontName;
				}
			}
		}
		if (reader.MoveToAttribute("b"))
		{
			textArea.IsBold = XmlConvert.ToBoolean(reader.Value);
		}
		else if (settings == null)
		{
			textArea.IsBold = false;
		}
		if (reader.MoveToAttribute("i"))
		{
			textArea.IsItalic = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute("strike"))
		{
			// Any value other than "noStrike", e.g. "sngStrike", turns strikethrough on and keeps
			// the raw value as its type.
			textArea.IsStrikethrough = reader.Value != "noStrike";
			if (textArea.IsStrikethrough)
			{
				textArea.StrikethroughType = reader.Value;
			}
		}
		if (reader.MoveToAttribute("sz"))
		{
			// "sz" is in hundredths of a point: "1200" gives 12.0. A non-integer value makes
			// int.Parse throw.
			textArea.Size = int.Parse(reader.Value) / 100d;
		}
		if (reader.MoveToAttribute("u"))
		{
			if (reader.Value == "sng")
			{
				textArea.Underline = FontUnderlineType.Single;
			}
			else if (reader.Value == "dbl")
			{
				textArea.Underline = FontUnderlineType.Double;
			}
			else if (reader.Value != null)
			{
				textArea.Font.UnderLineType = reader.Value;
			}
		}
		// Returns from the attribute node to the element so IsEmptyElement and the child reads
		// apply to "rPr" itself.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "latin")
			{
				textArea.Font.HasLatin = true;
				if (reader.MoveToAttribute("typeface"))
				{
					// The typeface is stored as written, while FontName gets the ResolveFontName
					// result.
					textArea.Font.ActualFontName = reader.Value;
					textArea.FontName = ResolveFontName(reader.Value);
					reader.MoveToElement();
				}
				reader.Skip();
			}
			else if (localName == "solidFill")
			{
				OColor color = textArea.OColor;
				ReadOColorDefault(reader, worksheetReader, color);
				// Prefers the chart's parent workbook, then the active worksheet's. With neither,
				// the fill is read but Color is left unchanged.
				IWorkbook workbook = null;
				XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
				if (chartTextArea != null)
				{
					workbook = chartTextArea.ParentWorkbook;
				}
				else if (worksheetReader.ActiveWorksheet() != null)
				{
					workbook = worksheetReader.ActiveWorksheet().Workbook;
				}
				if (workbook != null)
				{
					textArea.Color = color.GetColor(workbook);
				}
				if (chartTextArea != null)
				{
					// An explicit fill turns off automatic colouring for the chart text.
					chartTextArea.IsAutoColor = false;
				}
			}
			else if (localName == "uLn")
			{
				textArea.Font.HasUnderLineFill = true;
				OColor underlineColor = (OColor)Color.Empty;
				ReadColorElement(reader, worksheetReader, underlineColor);
				IWorkbook workbook = null;
				XlsChartTextArea chartTextArea = textArea as XlsChartTextArea;
				if (chartTextArea != null)
				{
					workbook = chartTextArea.ParentWorkbook;
				}
				else if (worksheetReader.ActiveWorksheet() != null)
				{
					workbook = worksheetReader.ActiveWorksheet().Workbook;
				}
				if (workbook != null)
				{
					textArea.Font.UnderLineColor = underlineColor.GetColor(workbook);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// The reader is on the "rPr" end tag here; Skip moves past it.
		reader.Skip();
	}

	internal static void ReadFontSettings(IInternalFont font, TextSettings settings)
	{
		ApplyFontSettings(font, settings, null);
	}
}
