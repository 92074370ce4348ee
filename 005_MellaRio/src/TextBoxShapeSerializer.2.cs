/*
 * Writes a text box or oval shape as DrawingML XML, for a worksheet drawing or for a drawing
 * inside a chart. Serialize opens the anchor element, writes its start and end position or size,
 * then calls SerializeTextBoxShape for the shape itself and closes the anchor.
 * SerializeTextBoxShape writes, in order, the non-visual properties, the geometry and fill,
 * optional style references and the text body. The text body splits the rich text into runs by
 * font and into paragraphs at line breaks, and each run's font becomes an rPr element. A linked
 * cell formula makes the body a single field holding the cell's displayed text.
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

internal class TextBoxShapeSerializer : ShapeWriter
{
	private const string DrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/main";

	private const string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

	private const string ChartDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing";

	/// <summary>
	/// Throws ArgumentNullException for a null writer or holder; relations is not used here, since
	/// the fill and line part takes its relations from the holder.
	/// </summary>
	public override void Serialize(XmlWriter writer, XlsShape shape, ChartDataHolder holder, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (holder == null)
		{
			throw new ArgumentNullException("holder");
		}
		XlsTextBoxShape textBox;
		// An oval goes into the same XlsTextBoxShape variable and is written exactly like a text
		// box; any other shape type leaves textBox null and is rejected below.
		if (shape is XlsOvalShape)
		{
			textBox = shape as XlsOvalShape;
		}
		else
		{
			textBox = shape as XlsTextBoxShape;
		}
		if (textBox == null)
		{
			throw new ArgumentOutOfRangeException("shape");
		}
		holder.GetWorkbookSerializer();
		// The namespace depends on whether the parent shape collection belongs to a worksheet;
		// otherwise the shape sits in a chart drawing.
		string drawingNamespace = (shape.ParentShapes.Worksheet != null) ? SpreadsheetDrawingNamespace : ChartDrawingNamespace;
		XlsWorksheet xlsWorksheet = shape.Worksheet as XlsWorksheet;
		// The anchor kind is picked in this order: no XlsWorksheet gives a relative-size anchor, a
		// one-cell client anchor gives oneCellAnchor, and anything else gives twoCellAnchor with
		// its editAs behaviour.
		if (xlsWorksheet == null)
		{
			writer.WriteStartElement("relSizeAnchor", drawingNamespace);
		}
		else if (shape.ClientAnchor.IsOneCellAnchor())
		{
			writer.WriteStartElement("oneCellAnchor", drawingNamespace);
		}
		else
		{
			writer.WriteStartElement("twoCellAnchor", drawingNamespace);
			writer.WriteAttributeString("editAs", ShapeWriter.GetEditAsValue(shape));
		}
		WriteAnchorPoint(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, xlsWorksheet, drawingNamespace);
		// A one-cell anchor stores only a size after its start cell; the pixel width and height
		// are converted to EMU and truncated to int.
		if (shape.ClientAnchor.IsOneCellAnchor())
		{
			writer.WriteStartElement("ext", drawingNamespace);
			int size = (int)UnitConverter.ConvertFromPixel(shape.Width, MeasureUnits.EMU);
			writer.WriteAttributeString("cx", size.ToString());
			size = (int)UnitConverter.ConvertFromPixel(shape.Height, MeasureUnits.EMU);
			writer.WriteAttributeString("cy", size.ToString());
			writer.WriteEndElement();
		}
		else if (!shape.IsRelative)
		{
			WriteAnchorPoint(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, xlsWorksheet, drawingNamespace);
		}
		else
		{
			WriteAnchorPoint(writer, "to", shape.ClientAnchor.GetRelativeColumn(), shape.ClientAnchor.GetRelativeColumnOffset(), shape.ClientAnchor.GetRelativeRow(), shape.ClientAnchor.GetRelativeRowOffset(), xlsWorksheet, drawingNamespace);
		}
		SerializeTextBoxShape(writer, shape, holder);
		// clientData is written only for worksheet anchors, so a chart's relSizeAnchor never gets
		// it.
		if (xlsWorksheet != null)
		{
			writer.WriteElementString("clientData", drawingNamespace, string.Empty);
		}
		// Closes whichever of the three anchor elements was opened above.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the sp element without an anchor. Serialize calls it, and it can also be called by
	/// itself; unlike Serialize it does not check for a null textBox.
	/// </summary>
	internal void SerializeTextBoxShape(XmlWriter writer, XlsShape shape, ChartDataHolder holder)
	{
		XlsTextBoxShape textBox;
		if (shape is XlsOvalShape)
		{
			textBox = shape as XlsOvalShape;
		}
		else
		{
			textBox = shape as XlsTextBoxShape;
		}
		string drawingNamespace = (shape.ParentShapes.Worksheet != null) ? SpreadsheetDrawingNamespace : ChartDrawingNamespace;
		writer.WriteStartElement("sp", drawingNamespace);
		WorksheetXmlWriter.WriteBooleanAttribute(writer, "anchorCtr", textBox.IsTextLocked, true);
		WorksheetXmlWriter.WriteStringAttributeIfChanged(writer, "id", textBox.FormulaLink, null);
		// The children follow the order the DrawingML sp element expects: nvSpPr, spPr, an
		// optional style, then txBody.
		SerializeNonVisualProperties(writer, textBox, holder, drawingNamespace);
		SerializeTextBoxShapeProperties(writer, textBox, holder.GetWorkbookSerializer(), holder.GetRelations(), drawingNamespace);
		if (textBox.HasStyleProperties)
		{
			SerializeStyleProperties(writer, textBox, drawingNamespace);
		}
		SerializeTextBody(writer, drawingNamespace, textBox);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The style element is in the drawing namespace of the caller, while every property element
	/// inside it uses the main DrawingML namespace.
	/// </summary>
	private void SerializeStyleProperties(XmlWriter writer, XlsTextBoxShape shape, string drawingNamespace)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		writer.WriteStartElement("style", drawingNamespace);
		foreach (KeyValuePair<string, StyleProperty> item in shape.StyleProperties)
		{
			SerializeStyleProperty(writer, item.Value, DrawingNamespace);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one style reference as an element named by the property, with its index as val. Each
	/// colour kind that is set (scheme, RGB differing from the default colour, preset) adds its own
	/// fill child, so more than one can be written.
	/// </summary>
	private void SerializeStyleProperty(XmlWriter writer, StyleProperty property, string propertyNamespace)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement(property.GetPropertyName(), propertyNamespace);
		writer.WriteAttributeString("val", property.GetIndex().ToString());
		if (property.GetSchemeColor() != string.Empty)
		{
			ChartTextWriter.WriteFillProperties(writer, property, "schemeClr");
		}
		if (property.GetColor() != ColorConstants.DefaultColor)
		{
			ChartTextWriter.WriteFillProperties(writer, property, "srgbClr");
		}
		if (property.GetPresetColor() != string.Empty)
		{
			ChartTextWriter.WriteFillProperties(writer, property, "prstClr");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes spPr in this order: the transform, the preset geometry, optional effects, then fill
	/// and line.
	/// </summary>
	private void SerializeTextBoxShapeProperties(XmlWriter writer, XlsTextBoxShape shape, WorkbookSerializer serializer, RelationsCollection relations, string drawingNamespace)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		writer.WriteStartElement("spPr", drawingNamespace);
		// A shape inside a group takes its position from its child anchor, and the size is the
		// difference of the edges; for example left 100 and right 400 give a width of 300.
		if (shape.IsGroupChild)
		{
			int num = shape.ChildAnchor.GetLeft();
			int num2 = shape.ChildAnchor.GetTop();
			int num3 = shape.ChildAnchor.GetRight() - shape.ChildAnchor.GetLeft();
			int num4 = shape.ChildAnchor.GetBottom() - shape.ChildAnchor.GetTop();
			ShapeWriter.SerializeShapeProperties(writer, "xfrm", DrawingNamespace, num, num2, num3, num4, shape);
		}
		else
		{
			Rectangle coordinates = shape.Coordinates2007;
			ShapeWriter.SerializeShapeProperties(writer, "xfrm", DrawingNamespace, coordinates.X, coordinates.Y, coordinates.Width, coordinates.Height, shape);
		}
		SerializePresetGeometry(writer, shape, serializer);
		// Effects are written only for preset-geometry shapes whose shadow has a custom style.
		if (shape.Shadow.HasCustomStyle && shape is XlsPrstGeomShape)
		{
			base.SerializeShapeEffects(writer, shape as XlsPrstGeomShape);
		}
		SerializeFillAndLine(writer, shape, serializer, relations);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The preset name is the enum member name with its first letter lower-cased, so a member named
	/// RoundRect becomes roundRect. An empty-named enum value would fail on chars[0].
	/// </summary>
	private void SerializePresetGeometry(XmlWriter writer, XlsTextBoxShape shape, WorkbookSerializer serializer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement("prstGeom", DrawingNamespace);
		char[] chars = shape.prstGomShapeType.ToString().ToCharArray();
		chars[0] = char.ToLower(chars[0]);
		string text = new string(chars);
		writer.WriteAttributeString("prst", text);
		// avLst is always written, and it stays empty when the shape has no adjust values.
		writer.WriteStartElement("avLst", DrawingNamespace);
		if (shape.AdjustValueList.Count > 0)
		{
			SerializeAdjustValues(writer, shape, serializer);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes each adjust value as a gd element with its name and formula, in list order.
	/// </summary>
	private void SerializeAdjustValues(XmlWriter writer, XlsTextBoxShape shape, WorkbookSerializer serializer)
	{
		if (writer == null)
		{
			throw new ArgumentException("writer");
		}
		if (shape == null)
		{
			throw new ArgumentException("shape");
		}
		if (shape.AdjustValueList.Count < 0)
		{
			throw new IndexOutOfRangeException("shape");
		}
		for (int i = 0; i < shape.AdjustValueList.Count; i++)
		{
			AdjustValue adjustValue = shape.AdjustValueList[i];
			writer.WriteStartElement("gd", DrawingNamespace);
			writer.WriteAttributeString("name", adjustValue.GetName());
			writer.WriteAttributeString("fmla", adjustValue.GetFormula());
			writer.WriteEndElement();
		}
	}

	private void SerializeNonVisualProperties(XmlWriter writer, XlsTextBoxShape shape, ChartDataHolder holder, string drawingNamespace)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		writer.WriteStartElement("nvSpPr", drawingNamespace);
		base.SerializeShapeNonVisual(writer, shape, holder, drawingNamespace);
		writer.WriteStartElement("cNvSpPr", drawingNamespace);
		// txBox="1" marks a real text box; ovals and other shape types get an empty cNvSpPr.
		if (shape.ShapeType == ExcelShapeType.TextBox)
		{
			writer.WriteAttributeString("txBox", "1");
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Public entry point for writing txBody from any TextBoxShapeBase. The rich text must be a
	/// RichTextString, or the cast throws.
	/// </summary>
	public static void SerializeTextBody(XmlWriter writer, string drawingNamespace, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		RichTextString richText = (RichTextString)shape.RichText;
		writer.WriteStartElement("txBody", drawingNamespace);
		SerializeBodyProperties(writer, richText, shape);
		SerializeListStyle(writer, richText);
		SerializeParagraphs(writer, richText, shape);
		writer.WriteEndElement();
	}

	private static void SerializeBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (richText == null)
		{
			throw new ArgumentNullException("richText");
		}
		writer.WriteStartElement("bodyPr", DrawingNamespace);
		// Body attributes that were kept from a loaded file are written back first, before vert
		// and anchor.
		Dictionary<string, string> unknownBodyProperties = shape.UnknownBodyProperties;
		if (unknownBodyProperties != null && unknownBodyProperties.Count > 0)
		{
			foreach (KeyValuePair<string, string> item in unknownBodyProperties)
			{
				writer.WriteAttributeString(item.Key, item.Value);
			}
		}
		SerializeTextRotation(writer, shape);
		SerializeVerticalAlignment(writer, shape);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Top alignment is the default, so anchor is omitted for it; any other value is written as the
	/// name of the matching XLSX enum member.
	/// </summary>
	private static void SerializeVerticalAlignment(XmlWriter writer, TextBoxShapeBase shape)
	{
		if (shape.VAlignment != CommentVAlignType.Top)
		{
			writer.WriteAttributeString("anchor", ((XLSXCommentVAlign)shape.VAlignment).ToString());
		}
	}

	/// <summary>
	/// A rotation of zero is left out; any other value is written as the name of the matching XLSX
	/// rotation enum member.
	/// </summary>
	private static void SerializeTextRotation(XmlWriter writer, TextBoxShapeBase shape)
	{
		if ((int)shape.TextRotation != 0)
		{
			writer.WriteAttributeString("vert", ((XLSXTextRotation)shape.TextRotation).ToString());
		}
	}

	/// <summary>
	/// The list style is always written as an empty lstStyle element; richText is checked but not
	/// otherwise used.
	/// </summary>
	private static void SerializeListStyle(XmlWriter writer, RichTextString richText)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (richText == null)
		{
			throw new ArgumentNullException("richText");
		}
		writer.WriteStartElement("lstStyle", DrawingNamespace);
		writer.WriteEndElement();
	}

	/// <summary>
	/// The first paragraph is opened here, and each line break inside a run closes it and opens the
	/// next one. The final WriteEndElement closes the last paragraph opened.
	/// </summary>
	private static void SerializeParagraphs(XmlWriter writer, RichTextString richText, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (richText == null)
		{
			throw new ArgumentNullException("richText");
		}
		writer.WriteStartElement("p", DrawingNamespace);
		RichTextString2 textObject = richText.TextObject;
		int startIndex = 0;
		XlsWorkbook workbook = richText.Workbook;
		XlsFontsCollection innerFonts = workbook.InnerFonts;
		string text = textObject.GetText();
		string fieldText = text;
		SerializeParagraphProperties(writer, workbook, shape);
		// A linked formula replaces all run handling: the paragraph holds only one field, written
		// with the font of the first run, and the method returns.
		if ((shape as XlsTextBoxShape).FormulaLink != null)
		{
			int fieldFontIndex = textObject.GetRunFontIndex(0);
			IFont fieldFont = innerFonts[fieldFontIndex];
			SerializeField(writer, shape, ref fieldText, fieldFont);
			writer.WriteEndElement();
			return;
		}
		// Text before the first run needs a font, so a cloned run list gets an extra run at
		// position 0 with the default font (or font 0). For example, text "Hello world" with one
		// run at 6 becomes runs at 0 and 6, covering "Hello " and "world". The clone leaves the
		// shape's own runs unchanged.
		if (textObject.GetRunCount() > 0 && textObject.GetRunPosition(0) != 0)
		{
			textObject = textObject.Clone();
			int defaultFontIndex = richText.DefaultFontIndex;
			SortedList<int, int> runs = textObject.GetRuns();
			runs[0] = (defaultFontIndex >= 0) ? defaultFontIndex : 0;
		}
		int runCount = textObject.GetRunCount();
		for (int run = 0; run < runCount; run++)
		{
			int fontIndex = textObject.GetRunFontIndex(run);
			// Each run ends just before the next run's position, and the last one ends at the end
			// of the text. startIndex carries over between runs, so run N always starts where run
			// N-1 ended.
			int nextPosition = (run != runCount - 1) ? textObject.GetRunPosition(run + 1) : text.Length;
			int endIndex = nextPosition - 1;
			IFont font = innerFonts[fontIndex];
			string runText = text.Substring(startIndex, endIndex - startIndex + 1);
			string[] lines;
			// Empty text still yields one empty line, but SerializeTextRun writes nothing for it,
			// so the paragraph holds only its pPr.
			if (text == string.Empty)
			{
				lines = new string[1] { "" };
			}
			else if (text == runText && runText.EndsWith("\n") && runText != "\n")
			{
				runText = runText.Substring(0, runText.Length - 1);
				lines = runText.Split(new char[1] { '\n' });
			}
			else
			{
				lines = runText.Split(new char[1] { '\n' });
			}
			for (int line = 0; line < lines.Length; line++)
			{
				SerializeTextRun(writer, font, "rPr", workbook, lines[line], shape);
				// Every line but the last closes the current paragraph with an endParaRPr in the
				// run's font and opens a new one. The last line stays open so the next run
				// continues in the same paragraph.
				if (line != lines.Length - 1)
				{
					SerializeRunProperties(writer, font, "endParaRPr", workbook, shape);
					writer.WriteEndElement();
					writer.WriteStartElement("p", DrawingNamespace);
					SerializeParagraphProperties(writer, workbook, shape);
				}
			}
			startIndex = endIndex + 1;
		}
		int defaultIndex = richText.DefaultFontIndex;
		if (defaultIndex < 0)
		{
			defaultIndex = 0;
		}
		IFont defaultFont = innerFonts[defaultIndex];
		// Text with no runs at all is written as one run in the default font, without splitting it
		// at line breaks.
		if (runCount == 0 && text != null && text.Length > 0)
		{
			SerializeTextRun(writer, defaultFont, "rPr", workbook, text, shape);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// text is passed by reference and set to the cell's displayed text when a worksheet range is
	/// used.
	/// </summary>
	private static void SerializeField(XmlWriter writer, TextBoxShapeBase shape, ref string text, IFont font)
	{
		XlsTextBoxShape textBox = shape as XlsTextBoxShape;
		if (textBox == null)
		{
			return;
		}
		string formulaLink = textBox.FormulaLink;
		if (formulaLink == null || formulaLink.Length <= 0)
		{
			return;
		}
		// Drops the first character of the link before the rest is used as a range address.
		formulaLink = formulaLink.Substring(1, formulaLink.Length - 1);
		IWorkbook workbook = textBox.Workbook;
		IWorksheet worksheet = textBox.Worksheet as IWorksheet;
		// Outside a worksheet there is no range to read, so the passed text is written as the
		// field value. Nothing is written if no font is given.
		if (worksheet == null)
		{
			if (font == null)
			{
				return;
			}
			string fieldId = textBox.TextFieldId;
			string fieldType = textBox.TextFieldType;
			if (fieldId == null)
			{
				// A missing field id becomes a new upper-case GUID in braces. It is not stored on
				// the shape, so each save makes a fresh one.
				Guid guid = Guid.NewGuid();
				fieldId = $"{{{guid.ToString().ToUpper()}}}";
			}
			if (fieldType == null)
			{
				// A missing field type falls back to a fixed default type string.
				fieldType = "SPIRE";
			}
			writer.WriteStartElement("fld", DrawingNamespace);
			writer.WriteAttributeString("id", fieldId);
			writer.WriteAttributeString("type", fieldType);
			SerializeRunProperties(writer, font, "rPr", workbook, shape);
			writer.WriteStartElement("t", DrawingNamespace);
			writer.WriteString(text);
			writer.WriteEndElement();
			writer.WriteEndElement();
			return;
		}
		XlsRange xlsRange = (XlsRange)worksheet.Range[formulaLink];
		// Without a run font, the linked cell's style font is used.
		if (font == null)
		{
			font = xlsRange.Style.Font;
		}
		string text1 = textBox.TextFieldId;
		string text2 = textBox.TextFieldType;
		// The formula engine is started, if the worksheet has none, before the cell's
		// DisplayedText is read below.
		if (worksheet.FormulaEngine == null && worksheet is XlsWorksheet)
		{
			(worksheet as XlsWorksheet).InitializeFormulaEngine();
		}
		if (text1 == null)
		{
			Guid guid = Guid.NewGuid();
			text1 = $"{{{guid.ToString().ToUpper()}}}";
		}
		if (text2 == null)
		{
			text2 = "SPIRE";
		}
		text = xlsRange.DisplayedText;
		writer.WriteStartElement("fld", DrawingNamespace);
		writer.WriteAttributeString("id", text1);
		writer.WriteAttributeString("type", text2);
		SerializeRunProperties(writer, font, "rPr", workbook, shape);
		writer.WriteStartElement("t", DrawingNamespace);
		writer.WriteString(xlsRange.DisplayedText);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private static void SerializeParagraphProperties(XmlWriter writer, IWorkbook workbook, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (workbook == null)
		{
			throw new ArgumentNullException("workbook");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		writer.WriteStartElement("pPr", DrawingNamespace);
		XLSXCommentHAlign alignment = (XLSXCommentHAlign)shape.HAlignment;
		XLSXCommentHAlign defaultAlignment = XLSXCommentHAlign.l;
		// algn is written only when the alignment differs from left.
		WorksheetXmlWriter.WriteStringAttributeIfChanged(writer, "algn", alignment.ToString(), defaultAlignment.ToString());
		// -1 means no line spacing is set; any larger value is truncated to int and written as a
		// spacing percentage.
		if (shape.LineSpacing > -1f)
		{
			writer.WriteStartElement("lnSpc", DrawingNamespace);
			writer.WriteStartElement("spcPct", DrawingNamespace);
			int lineSpacing = (int)shape.LineSpacing;
			writer.WriteAttributeString("val", lineSpacing.ToString());
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private static void SerializeTextRun(XmlWriter writer, IFont font, string elementName, IWorkbook workbook, string text, TextBoxShapeBase shape)
	{
		// Empty text writes no r element at all; callers rely on this for empty lines.
		if (text.Length > 0)
		{
			writer.WriteStartElement("r", DrawingNamespace);
			SerializeRunProperties(writer, font, elementName, workbook, shape);
			writer.WriteStartElement("t", DrawingNamespace);
			writer.WriteString(text);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes a font as a run-properties element named by elementName, such as rPr or endParaRPr,
	/// which is why the name must not be empty. The font must also be an IInternalFont.
	/// </summary>
	public static void SerializeRunProperties(XmlWriter writer, IFont font, string elementName, IWorkbook workbook, TextBoxShapeBase shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (font == null)
		{
			throw new ArgumentNullException("font");
		}
		if (elementName == null)
		{
			throw new ArgumentException("elementName");
		}
		if (elementName.Length == 0)
		{
			throw new ArgumentException("elementName");
		}
		writer.WriteStartElement(elementName, DrawingNamespace);
		IInternalFont internalFont = font as IInternalFont;
		if (internalFont.Font.Language != null)
		{
			writer.WriteAttributeString("lang", internalFont.Font.Language);
		}
		if (internalFont.Font.AltLanguage != null)
		{
			writer.WriteAttributeString("altLang", internalFont.Font.AltLanguage);
		}
		string bold = font.IsBold ? "1" : "0";
		string italic = font.IsItalic ? "1" : "0";
		// dirty is written only for workbooks whose version is not Excel 2007 and whose dirty flag
		// is on; it is "0" when the font has a custom font name.
		if (workbook.Version != ExcelVersion.Version2007 && ((XlsWorkbook)workbook).IsDirtyFlagEnabled)
		{
			string dirty = internalFont.Font.HasCustomFontName ? "0" : "1";
			writer.WriteAttributeString("dirty", dirty);
		}
		writer.WriteAttributeString("b", bold);
		writer.WriteAttributeString("i", italic);
		if (font.IsStrikethrough)
		{
			// Only "SingleLine" maps to a single strike; any other strikethrough type is written
			// as a double strike.
			if (font.StrikethroughType == "SingleLine")
			{
				writer.WriteAttributeString("strike", "sngStrike");
			}
			else
			{
				writer.WriteAttributeString("strike", "dblStrike");
			}
		}
		// sz is in hundredths of a point, so 11.5 pt becomes 1150, with any remainder truncated.
		int size = (int)(font.Size * 100d);
		writer.WriteAttributeString("sz", size.ToString());
		if (font.Underline != FontUnderlineType.None)
		{
			// Single underline maps to sng, and every other underline type maps to dbl.
			string underline = (font.Underline == FontUnderlineType.Single) ? "sng" : "dbl";
			writer.WriteAttributeString("u", underline);
		}
		int baseline = 0;
		if (font.IsSubscript)
		{
			baseline = -25000;
		}
		// Superscript is checked after subscript, so it wins if both are set. The values are in
		// thousandths of a percent: -25% for subscript and 30% for superscript.
		if (font.IsSuperscript)
		{
			baseline = 30000;
		}
		if (baseline != 0)
		{
			writer.WriteAttributeString("baseline", baseline.ToString());
		}
		// Preset-geometry shapes get a text fill only when IsTextHasFill is set, with the alpha
		// rounded to two decimals (A=128 gives 0.5). All other shapes always get a solid fill in
		// the plain font colour.
		if (shape is XlsPrstGeomShape)
		{
			if ((shape as XlsPrstGeomShape).IsTextHasFill)
			{
				writer.WriteStartElement("solidFill", DrawingNamespace);
				Color color = font.Color;
				double value = Math.Round((double)(color.A / 255f), 2);
				ChartTextWriter.WriteColorTransparency(writer, font.Color, value);
				writer.WriteEndElement();
			}
		}
		else
		{
			writer.WriteStartElement("solidFill", DrawingNamespace);
			ChartTextWriter.WriteColor(writer, font.Color);
			writer.WriteEndElement();
		}
		// At most one typeface element is written: latin first, else east Asian, else complex
		// script. The complex-script one is used when the workbook was first an Excel 97-2003 file
		// or the font has a complex-script font.
		if (internalFont.Font.HasLatin)
		{
			writer.WriteStartElement("latin", DrawingNamespace);
			// For en-US Latin fonts the inner font's name is used when it has one; otherwise the
			// public font name is used.
			if (internalFont.Font.Language != null && internalFont.Font.Language == "en-US" && internalFont.Font.FontName != null)
			{
				writer.WriteAttributeString("typeface", internalFont.Font.FontName);
			}
			else
			{
				writer.WriteAttributeString("typeface", font.FontName);
			}
			writer.WriteEndElement();
		}
		else if (internalFont.Font.HasEastAsianFont && font.FontName != null)
		{
			writer.WriteStartElement("ea", DrawingNamespace);
			writer.WriteAttributeString("typeface", font.FontName);
			writer.WriteEndElement();
		}
		else if (font.FontName != null && (((XlsFont)font).ParentWorkbook.OriginalVersion == ExcelVersion.Version97to2003 || internalFont.Font.HasCsFont))
		{
			writer.WriteStartElement("cs", DrawingNamespace);
			writer.WriteAttributeString("typeface", font.FontName);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
