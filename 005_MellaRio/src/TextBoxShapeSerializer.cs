/*
 * Writes a text box or oval shape as drawing XML. The outer element is an anchor holding a start
 * point, then an end point or a pixel-derived extent. Inside it comes the shape element:
 * non-visual properties, shape properties (transform, preset geometry, optional effects, fill and
 * line), optional style references and the text body. The body's paragraphs and runs are built
 * from the rich text's font runs, or from a linked cell when a formula link is set. Control runs
 * from the public SerializeClientAnchor to the internal overload, then to Serialize(writer, ns,
 * textBox) and on to the paragraph, run and font writers. Every helper closes each element it
 * opens, so the nesting of the output follows the call order, and SerializeParagraphs closes and
 * reopens paragraph elements inside its loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class TextBoxShapeSerializer : ShapeDrawingWriter
{
	/// <summary>
	/// Entry point for one shape. writer and holder must be non-null, and the shape must be an oval
	/// or a text box, or ArgumentOutOfRangeException is thrown. Which opening element is used
	/// depends on two things: whether the shape has a worksheet, and whether its anchor is
	/// one-cell. Only the two-cell form carries the edit-as attribute from GetEditAsValue.
	/// </summary>
	public override void SerializeClientAnchor(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (holder == null)
			throw new ArgumentNullException(string.Empty);
		XlsTextBoxShape textBox;
		// The oval result is stored in an XlsTextBoxShape variable, so the oval type converts to
		// the text box type and both are handled by the same code.
		if (shape is XlsOvalShape)
			textBox = shape as XlsOvalShape;
		else
			textBox = shape as XlsTextBoxShape;
		if (textBox == null)
			throw new ArgumentOutOfRangeException(string.Empty);
		holder.GetChartData();
		string ns;
		if (shape.ParentShapes.Worksheet != null)
			ns = string.Empty;
		else
			ns = string.Empty;
		XlsWorksheet worksheet = shape.Worksheet as XlsWorksheet;
		if (worksheet == null)
		{
			writer.WriteStartElement(string.Empty, ns);
		}
		else if (shape.ClientAnchor.IsOneCellAnchor())
		{
			writer.WriteStartElement(string.Empty, ns);
		}
		else
		{
			writer.WriteStartElement(string.Empty, ns);
			writer.WriteAttributeString(string.Empty, GetEditAsValue(shape));
		}
		// The start point always comes from the shape's left column, top row and their offsets,
		// whatever the anchor form.
		WriteAnchorPoint(writer, string.Empty, shape.LeftColumn,
		                 shape.LeftColumnOffset,
		                 shape.TopRow,
		                 shape.TopRowOffset, worksheet, ns);
		// A one-cell anchor has no end cell, so width and height are written instead, converted
		// from pixels to EMU and truncated toward zero by the int cast.
		if (shape.ClientAnchor.IsOneCellAnchor())
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			int size = (int)UnitConverter.ConvertFromPixel(shape.Width, MeasureUnits.EMU);
			writer.WriteAttributeString(string.Empty, size.ToString());
			size = (int)UnitConverter.ConvertFromPixel(shape.Height, MeasureUnits.EMU);
			writer.WriteAttributeString(string.Empty, size.ToString());
			writer.WriteEndElement();
		}
		else if (!shape.IsRelative)
		{
			WriteAnchorPoint(writer, string.Empty,
			                 shape.RightColumn,
			                 shape.RightColumnOffset,
			                 shape.BottomRow,
			                 shape.BottomRowOffset, worksheet, ns);
		}
		else
		{
			WriteAnchorPoint(writer, string.Empty,
			                 shape.ClientAnchor.GetToColumn(),
			                 shape.ClientAnchor.GetToColumnOffset(),
			                 shape.ClientAnchor.GetToRow(),
			                 shape.ClientAnchor.GetToRowOffset(), worksheet, ns);
		}
		// The shape element itself must be written inside the anchor, after both position children
		// and before the anchor is closed.
		SerializeClientAnchor(writer, shape, holder);
		if (worksheet != null)
			writer.WriteElementString(string.Empty, ns, string.Empty);
		// Closes whichever of the three anchor elements was opened above.
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes the shape element and its children in a fixed order: non-visual properties, shape
	/// properties, optional style, then the text body. There are no null checks, so the caller must
	/// pass an oval or a text box; otherwise textBox is null and the first property access throws
	/// NullReferenceException.
	/// </summary>
	internal void SerializeClientAnchor(XmlWriter writer, XlsShape shape, WorksheetDataHolder holder)
	{
		XlsTextBoxShape textBox;
		if (shape is XlsOvalShape)
			textBox = shape as XlsOvalShape;
		else
			textBox = shape as XlsTextBoxShape;
		string ns;
		if (shape.ParentShapes.Worksheet != null)
			ns = string.Empty;
		else
			ns = string.Empty;
		writer.WriteStartElement(string.Empty, ns);
		// The last argument is the default handed to AttributePairWriter: true for the text lock
		// flag and null for the formula link.
		AttributePairWriter.WriteAttribute(writer,
		                                   string.Empty,
		                                   textBox.IsTextLocked,
		                                   true);
		AttributePairWriter.WriteAttribute(writer,
		                                   string.Empty,
		                                   textBox.FormulaLink,
		                                   null);
		SerializeNonVisualProperties(writer, textBox, holder, ns);
		SerializeShapeProperties(writer, textBox, holder.GetChartData(),
		                         holder.GetRelations(), ns);
		// The style element is written only when the shape reports style properties, so shapes
		// without them get no empty style wrapper.
		if (textBox.HasStyleProperties)
			SerializeStyleProperties(writer, textBox, ns);
		Serialize(writer, ns, textBox);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes one child per entry in StyleProperties, in the dictionary's enumeration order. Only
	/// the values are used; the keys are ignored.
	/// </summary>
	private void SerializeStyleProperties(XmlWriter writer, XlsTextBoxShape textBox, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (textBox == null)
			throw new ArgumentNullException(string.Empty);
		writer.WriteStartElement(string.Empty, ns);
		foreach (KeyValuePair<string, ChartLineFormat> pair in textBox.StyleProperties)
			SerializeStyleProperty(writer, pair.Value, string.Empty);
		writer.WriteEndElement();
	}
	private void SerializeStyleProperty(XmlWriter writer, ChartLineFormat format,
	                                    string tag)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		// The element name comes from the format itself and tag is passed as the namespace
		// argument. The format's index is written as an attribute before any colour is.
		writer.WriteStartElement(format.GetElementName(), tag);
		writer.WriteAttributeString(string.Empty,
		                            format.GetIndex().ToString());
		// Each colour kind (scheme, explicit RGB, preset) adds a line-format write only when that
		// kind is set on the format.
		if (format.GetSchemeColor() != string.Empty)
			ChartTextWriter.WriteLineFormat(writer, format, string.Empty);
		if (format.GetColor() != DefaultColors.Empty)
			ChartTextWriter.WriteLineFormat(writer, format, string.Empty);
		if (format.GetPresetColor() != string.Empty)
			ChartTextWriter.WriteLineFormat(writer, format, string.Empty);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes the transform, geometry, optional effect list and fill and line, in that order. Group
	/// children take their box from ChildAnchor, where size is the difference of the edges: left
	/// 100 and right 350 give width 250. Top-level shapes use the Coordinates2007 rectangle as it
	/// is.
	/// </summary>
	private void SerializeShapeProperties(XmlWriter writer, XlsTextBoxShape textBox, WorkbookSerializer chartData, RelationsCollection relations, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (textBox == null)
			throw new ArgumentNullException(string.Empty);
		writer.WriteStartElement(string.Empty, ns);
		if (textBox.IsGroupChild)
		{
			int left = textBox.ChildAnchor.GetLeft();
			int top = textBox.ChildAnchor.GetTop();
			int width = textBox.ChildAnchor.GetRight() - textBox.ChildAnchor.GetLeft();
			int height = textBox.ChildAnchor.GetBottom() - textBox.ChildAnchor.GetTop();
			WriteTransform(writer, string.Empty, string.Empty, left, top, width, height, textBox);
		}
		else
		{
			Rectangle bounds = textBox.Coordinates2007;
			WriteTransform(writer, string.Empty, string.Empty, bounds.X, bounds.Y, bounds.Width, bounds.Height, textBox);
		}
		SerializePresetGeometry(writer, textBox, chartData);
		// The effect list needs both a custom shadow style and a preset-geometry shape; plain text
		// boxes never get one.
		if (textBox.Shadow.HasCustomStyle && textBox is XlsPrstGeomShape)
			SerializeEffectList(writer, textBox as XlsPrstGeomShape);
		SerializeFillAndLine(writer, textBox, chartData, relations);
		writer.WriteEndElement();
	}
	/// <summary>
	/// The enum name of the preset type is written with its first character lowercased, so an enum
	/// name RoundRect would become roundRect. The inner adjust-list element is always written, and
	/// it is empty when AdjustValueList has no entries.
	/// </summary>
	private void SerializePresetGeometry(XmlWriter writer, XlsTextBoxShape textBox, WorkbookSerializer chartData)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		writer.WriteStartElement(string.Empty, string.Empty);
		char[] chars = textBox.prstGomShapeType.ToString().ToCharArray();
		chars[0] = char.ToLower(chars[0]);
		string prstGomShapeType = new string(chars);
		writer.WriteAttributeString(string.Empty, prstGomShapeType);
		writer.WriteStartElement(string.Empty, string.Empty);
		if (textBox.AdjustValueList.Count > 0)
			SerializeAdjustedValueLst(writer, textBox, chartData);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	private void SerializeAdjustedValueLst(XmlWriter writer, XlsTextBoxShape textBox, WorkbookSerializer chartData)
	{
		if (writer == null)
			throw new ArgumentException(string.Empty);
		if (textBox == null)
			throw new ArgumentException(string.Empty);
		// One element per adjust value, in list order, carrying that value's name and formula as
		// attributes.
		for (int index = 0; index < textBox.AdjustValueList.Count; index++)
		{
			AdjustValue value = textBox.AdjustValueList[index];
			writer.WriteStartElement(string.Empty, string.Empty);
			writer.WriteAttributeString(string.Empty,
			                            value.GetName());
			writer.WriteAttributeString(string.Empty,
			                            value.GetFormula());
			writer.WriteEndElement();
		}
	}
	/// <summary>
	/// Writes the non-visual wrapper, its drawing properties, then a shape-specific child. That
	/// child gets its extra attribute only when ShapeType is ExcelShapeType.TextBox, so ovals get
	/// the bare element.
	/// </summary>
	private void SerializeNonVisualProperties(XmlWriter writer, XlsTextBoxShape textBox, WorksheetDataHolder holder, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (textBox == null)
			throw new ArgumentNullException(string.Empty);
		writer.WriteStartElement(string.Empty, ns);
		SerializeNonVisualDrawingProperties(writer, textBox, holder, ns);
		writer.WriteStartElement(string.Empty, ns);
		if (textBox.ShapeType == ExcelShapeType.TextBox)
			writer.WriteAttributeString(string.Empty, string.Empty);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes the text body as body properties, list style and paragraphs, in that order. RichText
	/// is cast to RichTextString, so any other implementation throws InvalidCastException here.
	/// </summary>
	public static void Serialize(XmlWriter writer, string ns, TextBoxShapeBase textBox)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (textBox == null)
			throw new ArgumentNullException(string.Empty);
		RichTextString richText = (RichTextString) textBox.RichText;
		writer.WriteStartElement(string.Empty, ns);
		SerializeBodyProperties(writer, richText, textBox);
		SerializeListStyle(writer, richText);
		SerializeParagraphs(writer, richText, textBox);
		writer.WriteEndElement();
	}
	private static void SerializeBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase textBox)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (richText == null)
			throw new ArgumentNullException(string.Empty);
		writer.WriteStartElement(string.Empty, string.Empty);
		// Every stored unknown body property is written back as an attribute, keyed by name.
		// Rotation and vertical alignment follow, and each is written only when it differs from
		// its default.
		Dictionary<string, string> properties = textBox.UnknownBodyProperties;
		if (properties != null && properties.Count > 0)
		{
			foreach (KeyValuePair<string, string> pair in properties)
				writer.WriteAttributeString(pair.Key, pair.Value);
		}
		SerializeTextRotation(writer, textBox);
		SerializeVerticalAlignment(writer, textBox);
		writer.WriteEndElement();
	}
	private static void SerializeVerticalAlignment(XmlWriter writer, TextBoxShapeBase textBox)
	{
		// Top is the default and is left out. The value is written as the name of the
		// XLSXCommentVAlign member with the same numeric value, so the two enums must keep
		// matching values.
		if (textBox.VAlignment != CommentVAlignType.Top)
			writer.WriteAttributeString(string.Empty,
			                            ((XLSXCommentVAlign) textBox.VAlignment).ToString());
	}
	private static void SerializeTextRotation(XmlWriter writer, TextBoxShapeBase textBox)
	{
		// Left-to-right is the default and is left out. The same cast-to-name approach as vertical
		// alignment applies, so TextRotationType and XLSXTextRotation must share numeric values.
		if (textBox.TextRotation != TextRotationType.LeftToRight)
			writer.WriteAttributeString(string.Empty,
			                            ((XLSXTextRotation) textBox.TextRotation).ToString());
	}
	private static void SerializeListStyle(XmlWriter writer, RichTextString richText)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (richText == null)
			throw new ArgumentNullException(string.Empty);
		// The list style element is always written empty.
		writer.WriteStartElement(string.Empty, string.Empty);
		writer.WriteEndElement();
	}
	/// <summary>
	/// Opens the first paragraph and writes its properties. With a formula link, the whole body is
	/// one field using the first run's font, and the method returns early. Otherwise each font run
	/// is split on newlines, and every newline closes the current paragraph and opens a new one.
	/// </summary>
	private static void SerializeParagraphs(XmlWriter writer, RichTextString richText,
	                                        TextBoxShapeBase textBox)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (richText == null)
			throw new ArgumentNullException(string.Empty);
		writer.WriteStartElement(string.Empty, string.Empty);
		CellAttributes textObject = richText.TextObject;
		int start = 0;
		XlsWorkbook workbook = richText.Workbook;
		XlsFontsCollection fonts = workbook.InnerFonts;
		string text = textObject.GetText();
		string fieldText = text;
		SerializeParagraphProperties(writer, workbook, textBox);
		if ((textBox as XlsTextBoxShape).FormulaLink != null)
		{
			int fieldFontIndex = textObject.GetRunFontIndex(0);
			IFont fieldFont = fonts[fieldFontIndex];
			SerializeTextField(writer, textBox, ref fieldText, fieldFont);
			writer.WriteEndElement();
			return;
		}
		// When the first run does not start at 0, the runs are cloned so the shared text object is
		// not changed. A run at key 0 is then set to the default font index, with negative values
		// clamped to 0. Example: runs {5:2} with default 1 become {0:1, 5:2}, so characters 0 to 4
		// use font 1.
		if (textObject.GetRunCount() > 0 && textObject.GetRunStart(0) != 0)
		{
			textObject = textObject.Clone();
			int defaultIndex = richText.DefaultFontIndex;
			SortedList<int, int> runs = textObject.GetRuns();
			runs[0] = defaultIndex >= 0 ? defaultIndex : 0;
		}
		int runCount = textObject.GetRunCount();
		for (int runIndex = 0; runIndex < runCount; runIndex++)
		{
			int fontIndex = textObject.GetRunFontIndex(runIndex);
			int nextStart;
			// A run ends one character before the next run's start; the last run reaches the end
			// of the text.
			if (runIndex != runCount - 1)
				nextStart = textObject.GetRunStart(runIndex + 1);
			else
				nextStart = text.Length;
			int end = nextStart - 1;
			IFont runFont = fonts[fontIndex];
			// Example: text "Hello\nWorld" with runs {0:1, 5:2} gives "Hello" for font 1 and
			// "\nWorld" for font 2.
			string runText = text.Substring(start, end - start + 1);
			string[] lines;
			// Empty text yields one empty line, so the loop runs once but SerializeTextRun writes
			// nothing.
			if (text == string.Empty)
			{
				lines = new string[] { "" };
			}
			else if (text == runText && runText.EndsWith(string.Empty) && runText != string.Empty)
			{
				runText = runText.Substring(0, runText.Length - 1);
				lines = runText.Split(new char[] { '\n' });
			}
			else
			{
				lines = runText.Split(new char[] { '\n' });
			}
			// "\nWorld" splits into "" and "World". The empty part writes no run but still ends
			// the paragraph, and "World" goes into the newly opened paragraph.
			for (int line = 0; line < lines.Length; line++)
			{
				SerializeTextRun(writer, runFont, string.Empty, workbook, lines[line], textBox);
				if (line != lines.Length - 1)
				{
					// Before a paragraph is closed, the run's font is written once more as the
					// closing run properties. A fresh paragraph with the same paragraph properties
					// is then opened.
					Serialize(writer, runFont, string.Empty, workbook, textBox);
					writer.WriteEndElement();
					writer.WriteStartElement(string.Empty, string.Empty);
					SerializeParagraphProperties(writer, workbook, textBox);
				}
			}
			// Moves to the first character of the next run.
			start = end + 1;
		}
		int defaultFontIndex = richText.DefaultFontIndex;
		if (defaultFontIndex < 0)
			defaultFontIndex = 0;
		IFont font = fonts[defaultFontIndex];
		// Text with no runs at all is written as one run in the default font, with a negative
		// index clamped to 0.
		if (runCount == 0 && text != null && text.Length > 0)
			SerializeTextRun(writer, font, string.Empty, workbook, text, textBox);
		// Closes the last paragraph opened, either the one from the top of the method or the last
		// one reopened in the loop.
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes a text field tied to the linked cell. It returns without writing when the shape is
	/// not a text box or the link is null or empty. The link's first character is dropped before it
	/// is used as a range address, so a 4-character link becomes a 3-character address.
	/// </summary>
	private static void SerializeTextField(XmlWriter writer, TextBoxShapeBase textBox, ref string text, IFont font)
	{
		XlsTextBoxShape textBoxShape = textBox as XlsTextBoxShape;
		if (textBoxShape == null)
			return;
		string linkRange = textBoxShape.FormulaLink;
		if (linkRange == null || linkRange.Length <= 0)
			return;
		linkRange = linkRange.Substring(1, linkRange.Length - 1);
		IWorkbook workbook = textBoxShape.Workbook;
		IWorksheet sheet = textBoxShape.Worksheet as IWorksheet;
		string fldid;
		string fldtype;
		// With a worksheet, the linked range supplies the displayed text and, when no font was
		// passed in, the font from its style. The formula engine is created before DisplayedText
		// is read. The ref text is also updated to that displayed text.
		if (sheet != null)
		{
			XlsRange range = (XlsRange) sheet.Range[linkRange];
			if (font == null)
				font = range.Style.Font;
			fldid = textBoxShape.TextFieldId;
			fldtype = textBoxShape.TextFieldType;
			if (sheet.FormulaEngine == null && sheet is XlsWorksheet)
				(sheet as XlsWorksheet).CreateFormulaEngine();
			// With no stored field id, a new GUID is uppercased and formatted into one, so each
			// such write gets a different id.
			if (fldid == null)
			{
				Guid guid = Guid.NewGuid();
				fldid = string.Format(string.Empty, guid.ToString().ToUpper());
			}
			if (fldtype == null)
				fldtype = string.Empty;
			text = range.DisplayedText;
			writer.WriteStartElement(string.Empty, string.Empty);
			writer.WriteAttributeString(string.Empty, fldid);
			writer.WriteAttributeString(string.Empty, fldtype);
			Serialize(writer, font, string.Empty, workbook, textBox);
			writer.WriteStartElement(string.Empty, string.Empty);
			writer.WriteString(range.DisplayedText);
			writer.WriteEndElement();
			writer.WriteEndElement();
			return;
		}
		// Without a worksheet there is no range to fall back on, so a font must be passed in. The
		// caller's text is written as it is.
		if (font == null)
			return;
		fldid = textBoxShape.TextFieldId;
		fldtype = textBoxShape.TextFieldType;
		if (fldid == null)
		{
			Guid guid = Guid.NewGuid();
			fldid = string.Format(string.Empty, guid.ToString().ToUpper());
		}
		if (fldtype == null)
			fldtype = string.Empty;
		writer.WriteStartElement(string.Empty, string.Empty);
		writer.WriteAttributeString(string.Empty, fldid);
		writer.WriteAttributeString(string.Empty, fldtype);
		Serialize(writer, font, string.Empty, workbook, textBox);
		writer.WriteStartElement(string.Empty, string.Empty);
		writer.WriteString(text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	/// <summary>
	/// Writes a paragraph's alignment and optional spacing. The horizontal alignment is cast to
	/// XLSXCommentHAlign and compared with the default l.
	/// </summary>
	private static void SerializeParagraphProperties(XmlWriter writer, IWorkbook workbook,
	                                                 TextBoxShapeBase textBox)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (workbook == null)
			throw new ArgumentNullException(string.Empty);
		if (textBox == null)
			throw new ArgumentNullException(string.Empty);
		writer.WriteStartElement(string.Empty, string.Empty);
		XLSXCommentHAlign hAlign = (XLSXCommentHAlign) textBox.HAlignment;
		XLSXCommentHAlign defaultHAlign = XLSXCommentHAlign.l;
		AttributePairWriter.WriteAttribute(writer,
		                                   string.Empty,
		                                   hAlign.ToString(),
		                                   defaultHAlign.ToString());
		// -1 or less means no line spacing is set. Other values are truncated, so 150.7 is written
		// as 150.
		if (textBox.LineSpacing > -1f)
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			writer.WriteStartElement(string.Empty, string.Empty);
			int spacing = (int) textBox.LineSpacing;
			writer.WriteAttributeString(string.Empty, spacing.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// Empty text writes nothing, which is how the empty pieces left by splitting on newlines
	/// produce no run.
	/// </summary>
	private static void SerializeTextRun(XmlWriter writer, IFont font,
	                                     string tag, IWorkbook workbook, string text,
	                                     TextBoxShapeBase textBox)
	{
		if (text.Length > 0)
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			Serialize(writer, font, tag, workbook, textBox);
			writer.WriteStartElement(string.Empty, string.Empty);
			writer.WriteString(text);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
	/// <summary>
	/// Writes run properties from a font. font must also be an IInternalFont, because its inner
	/// Font is read without a null check. Only one font-face child is chosen: Latin first, then
	/// East Asian, then complex-script when the font has one or its workbook was originally
	/// 97-2003.
	/// </summary>
	public static void Serialize(XmlWriter writer, IFont font,
	                             string tag, IWorkbook workbook, TextBoxShapeBase textBox)
	{
		if (writer == null)
			throw new ArgumentNullException(string.Empty);
		if (font == null)
			throw new ArgumentNullException(string.Empty);
		if (tag == null || tag.Length == 0)
			throw new ArgumentException(string.Empty);
		writer.WriteStartElement(tag, string.Empty);
		IInternalFont intfont = font as IInternalFont;
		if (intfont.Font.Language != null)
			writer.WriteAttributeString(string.Empty, intfont.Font.Language);
		if (intfont.Font.AltLanguage != null)
			writer.WriteAttributeString(string.Empty, intfont.Font.AltLanguage);
		string bold;
		if (font.IsBold)
			bold = string.Empty;
		else
			bold = string.Empty;
		string italic;
		if (font.IsItalic)
			italic = string.Empty;
		else
			italic = string.Empty;
		// Extended font info is written only for workbooks whose version is not 2007 and that
		// report HasExtendedFontInfo. The workbook must therefore be an XlsWorkbook.
		if (workbook.Version != ExcelVersion.Version2007 && ((XlsWorkbook) workbook).HasExtendedFontInfo)
		{
			string fontInfo;
			if (intfont.Font.HasCustomFontName)
				fontInfo = string.Empty;
			else
				fontInfo = string.Empty;
			writer.WriteAttributeString(string.Empty, fontInfo);
		}
		writer.WriteAttributeString(string.Empty, bold);
		writer.WriteAttributeString(string.Empty, italic);
		if (font.IsStrikethrough)
		{
			if (font.StrikethroughType == string.Empty)
				writer.WriteAttributeString(string.Empty, string.Empty);
			else
				writer.WriteAttributeString(string.Empty, "sngStrike");
		}
		// The point size is scaled by 100 and truncated: 11 gives 1100 and 10.5 gives 1050.
		int size = (int) (font.Size * 100d);
		writer.WriteAttributeString(string.Empty, size.ToString());
		if (font.Underline != FontUnderlineType.None)
		{
			string underline;
			if (font.Underline == FontUnderlineType.Single)
				underline = string.Empty;
			else
				underline = string.Empty;
			writer.WriteAttributeString(string.Empty, underline);
		}
		int baseline = 0;
		if (font.IsSubscript)
			baseline = -25000;
		// Superscript is checked after subscript, so a font with both flags gets 30000. The
		// attribute is left out when neither flag is set.
		if (font.IsSuperscript)
			baseline = 30000;
		if (baseline != 0)
			writer.WriteAttributeString(string.Empty, baseline.ToString());
		// Shapes other than preset-geometry shapes always get a colour fill. Preset-geometry
		// shapes get one only when IsTextHasFill is set, and then with opacity.
		if (!(textBox is XlsPrstGeomShape))
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			ChartTextWriter.WriteColor(writer, font.Color);
			writer.WriteEndElement();
		}
		else if ((textBox as XlsPrstGeomShape).IsTextHasFill)
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			Color fontColor = font.Color;
			// Alpha is the colour's A channel over 255, rounded to two places. For example, A of
			// 128 gives 0.50.
			double alpha = Math.Round(fontColor.A / 255f, 2);
			ChartTextWriter.WriteColorOpacity(writer, font.Color, alpha);
			writer.WriteEndElement();
		}
		if (intfont.Font.HasLatin)
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			// The inner font's name is used when the Language check passes and that name is set;
			// otherwise the public FontName is written.
			if (intfont.Font.Language != null && intfont.Font.Language == string.Empty &&
				intfont.Font.FontName != null)
				writer.WriteAttributeString(string.Empty, intfont.Font.FontName);
			else
				writer.WriteAttributeString(string.Empty, font.FontName);
			writer.WriteEndElement();
		}
		else if (intfont.Font.HasEastAsianFont && font.FontName != null)
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			writer.WriteAttributeString(string.Empty, font.FontName);
			writer.WriteEndElement();
		}
		else if (font.FontName != null &&
		         (((XlsFont) font).ParentWorkbook.OriginalVersion == ExcelVersion.Version97to2003 ||
		          intfont.Font.HasCsFont))
		{
			writer.WriteStartElement(string.Empty, string.Empty);
			writer.WriteAttributeString(string.Empty, font.FontName);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
