/*
 * Reads a chart text body (txPr) into a text area, moving forward through the XML with the reader.
 * ReadTextBody walks the children of txPr: bodyPr supplies the rotation, lstStyle is skipped, and
 * each paragraph goes to ReadChartSize. ReadChartSize takes default run settings from pPr and
 * passes them, together with a running list of runs, to ReadRichTextRuns for each r element. Each
 * reader method expects the reader on its own start element and returns with the reader past that
 * element's end, so callers can keep looping over siblings. ResolveThemeFontName relies on the
 * static workbook field for theme fonts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.TrendLine;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.XmlReaders;

internal partial class ChartReader2
{
	private static void ReadTextBody(XmlReader reader, IChartTextArea2 textarea, ReadContext context, float? elementSize)
	{
		bool firstParagraph;

		if (reader == null)
			throw new ArgumentNullException("reader");
		if (textarea == null)
			throw new ArgumentNullException("textarea");
		if (reader.LocalName != "txPr")
			throw new XmlException("");
		// Steps inside txPr; the loop below ends at txPr's own end tag, and the final Read moves
		// past it.
		reader.Read();
		firstParagraph = true;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == "bodyPr")
				{
					ChartReader2.ReadTextRotation(reader, (IChartTextArea)textarea);
				}
				else if (localName == "lstStyle")
				{
					ChartReader2.ReadTextAreaProperties(reader, (IChartTextArea)textarea);
				}
				else if (localName == "p")
				{
					// Paragraphs are joined with a single newline, so three p elements add two
					// line breaks to Text.
					if (firstParagraph)
						firstParagraph = false;
					else
						textarea.Text = textarea.Text + '\n';
					ChartReader2.ReadChartSize(reader, textarea, context, elementSize);
				}
				else
					reader.Skip();
			}
			else
				reader.Skip();
		}
		reader.Read();
	}

	private static void ReadTextRotation(XmlReader reader, IChartTextArea textarea)
	{
		int r;

		if (reader == null)
			throw new ArgumentNullException("reader");
		if (textarea == null)
			throw new ArgumentNullException("textarea");
		if (reader.LocalName != "bodyPr")
			throw new XmlException("");
		if (reader.MoveToAttribute("rot"))
		{
			r = XmlConvert.ToInt32(reader.Value);
			// Rotation is stored in sixty-thousandths of a degree and this is integer division, so
			// rot="5400000" gives 90 and any fraction is dropped.
			textarea.TextRotationAngle = r / 60000;
			// The reader must return to the element before Skip, otherwise Skip would act on the
			// attribute node rather than the whole bodyPr element.
			reader.MoveToElement();
		}
		reader.Skip();
	}

	private static void ReadTextAreaProperties(XmlReader reader, IChartTextArea textarea)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (textarea == null)
			throw new ArgumentNullException("textarea");
		if (reader.LocalName != "lstStyle")
			throw new XmlException("");
		reader.Skip();
	}

	private static void ReadChartSize(XmlReader reader, IChartTextArea2 textarea, ReadContext context, float? elementSize)
	{
		TextSettings settings;
		List<RecordType4176.ChartRun> runs;
		string name;

		if (reader == null)
			throw new ArgumentNullException("reader");
		if (textarea == null)
			throw new ArgumentNullException("textarea");
		if (reader.LocalName != "p")
			throw new XmlException("");
		reader.Read();
		settings = null;
		runs = null;
		// The run list starts from the runs the area already holds, when it is an XlsChartTextArea
		// that has them.
		if (textarea is XlsChartTextArea && (textarea as XlsChartTextArea).ChartAlRuns != null)
			runs = new List<RecordType4176.ChartRun>((textarea as XlsChartTextArea).ChartAlRuns.GetCharAIRuns());
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			name = reader.LocalName;
			if (name == "pPr")
				settings = ChartReader2.ReadDefaultRunProperties(reader, context, elementSize);
			else if (name == "r")
				runs = ChartReader2.ReadRichTextRuns(reader, textarea, context, settings, runs);
			else
				reader.Skip();
		}
		reader.Read();
	}

	private static TextSettings ReadDefaultRunProperties(XmlReader reader, ReadContext context, float? elementSize)
	{
		TextSettings setting;

		if (reader == null)
			throw new ArgumentNullException("reader");
		setting = null;
		// An empty pPr consumes itself and returns null, so the runs get no default settings.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return setting;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "defRPr")
				setting = ChartReader2.ReadTextSettings(reader, context, elementSize);
			else
				reader.Skip();
		}
		reader.Read();
		return setting;
	}

	internal static TextSettings ReadRunProperties(XmlReader reader, ReadContext context)
	{
		return ChartReader2.ReadTextSettings(reader, context, null);
	}

	internal static TextSettings ReadTextSettings(XmlReader reader, ReadContext context, float? fontScale)
	{
		TextSettings settings;
		OColor underlineColor;
		string localName;

		if (reader == null)
			throw new ArgumentNullException("reader");

		settings = new TextSettings();
		// The passed size acts as a default that an sz attribute overrides; ReadRunProperties
		// passes null, so there is no default.
		settings.FontSize = fontScale;

		if (reader.MoveToAttribute("sz"))
		{
			// sz is in hundredths of a point, so sz="1100" gives 11.
			settings.FontSize = XmlConvert.ToSingle(reader.Value) / 100;
			reader.MoveToElement();
		}
		if (reader.MoveToAttribute("b"))
		{
			settings.Bold = XmlConvert.ToBoolean(reader.Value);
			reader.MoveToElement();
		}
		if (reader.MoveToAttribute("i"))
		{
			settings.Italic = XmlConvert.ToBoolean(reader.Value);
			reader.MoveToElement();
		}
		if (reader.MoveToAttribute("u"))
		{
			// A u attribute with no value leaves Underline unset.
			if (reader.Value != null && reader.Value != "")
			{
				settings.Underline = true;
				settings.UnderlineType = reader.Value;
			}
			reader.MoveToElement();
		}
		if (reader.MoveToAttribute("strike"))
		{
			// Any strike value other than noStrike counts as struck, and that value is kept as the
			// strike type.
			settings.Striked = reader.Value != "noStrike";
			if (settings.Striked.Value)
				settings.StrikeType = reader.Value;
			reader.MoveToElement();
		}
		if (reader.MoveToAttribute(""))
		{
			settings.Language = reader.Value;
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return settings;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			localName = reader.LocalName;
			if (localName == "")
			{
				settings.HasLatin = true;
				if (reader.MoveToAttribute(""))
				{
					settings.ActualFontName = reader.Value;
					// The raw value is kept as ActualFontName, while FontName gets the
					// theme-resolved name.
					settings.FontName = ChartReader2.ResolveThemeFontName(reader.Value);
				}
				reader.MoveToElement();
				reader.Skip();
			}
			else if (localName == "solidFill")
				ChartReader2.ReadFontColor(reader, settings, context);
			else if (localName == "")
			{
				// The colour starts as Color.Empty and is converted to ARGB only when the context
				// has a workbook; otherwise UnderlineColor is left unset.
				underlineColor = (OColor)Color.Empty;
				ChartReader2.ReadColorOpacity(reader, context, underlineColor);
				if (context.GetWorkbook().Workbook != null)
					settings.UnderlineColor = underlineColor.ToArgb(context.GetWorkbook().Workbook);
			}
			else
				reader.Skip();
		}
		reader.Read();
		return settings;
	}

	internal static string ResolveThemeFontName(string fontName)
	{
		XlsFont font = null;

		// Only the three major theme font tokens are looked up; any other name, such as a minor
		// token, is returned unchanged.
		if (fontName == "+mj-lt" || fontName == "+mj-cs" || fontName == "+mj-ea")
		{
			// Splitting "+mj-lt" on '-' gives "+mj" and "lt", and the second part selects which
			// MajorFonts lookup runs.
			string[] fonts = fontName.Split('-');
			if (fonts[0] == "+mj")
			{
				string fontType = fonts[1];
				if (fontType == "lt")
					ChartReader2.workbook.MajorFonts.TryGetValue("", out font);
				else if (fontType == "cs")
					ChartReader2.workbook.MajorFonts.TryGetValue("", out font);
				else if (fontType == "ea")
					ChartReader2.workbook.MajorFonts.TryGetValue("", out font);
			}
			// If the lookup finds no font, the token itself is returned.
			return font != null ? font.FontName : fontName;
		}
		return fontName;
	}

	private static void ReadFontColor(XmlReader reader, TextSettings settings, ReadContext context)
	{
		string name;

		// An empty solidFill is consumed and leaves FontColor as it was.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				name = reader.LocalName;
				if (name == "")
					settings.FontColor = ChartReader2.ReadColor2(reader, context);
				else
					reader.Skip();
			}
			else
				reader.Skip();
		}
		reader.Read();
	}
}
