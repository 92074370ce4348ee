/*
 * Builds an in-memory text box from an XML stream. ReadTextBox walks the shape element's children
 * and hands each recognized child to a reader for text content, shape properties, non-visual
 * properties or style references, skipping the rest. Paragraphs append to the shape's shared
 * RichTextString, each run, break or field with a font built by ReadFont, and TextObject.Complete
 * runs once the body is done. A font built for a preset-geometry shape takes its color from
 * StyleProperties entries already stored, so only style elements read before the text affect text
 * color. Name-to-index tables are built on first use in static LookupTables fields and reused by
 * every later call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 1591

/// <summary>
/// Static-only reader with no instance state. All state it works on is the XmlReader position, the
/// shape being filled and the shared LookupTables fields.
/// </summary>
internal class TextBoxSerializer
{
	/// <summary>
	/// Entry point; expects the reader on the shape element. The loop stops only when NodeType
	/// becomes None, which XmlReader reports at end of input, not at the shape's end tag, because
	/// end tags are passed over by the non-element branch.
	/// </summary>
	public static void ReadTextBox(MellaRio.Core.ITextBox textBox, XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string partPath, List<string> paths, ChartContext context, WorksheetReader2 worksheetReader)
	{
		if (textBox == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		// Moves off the shape element onto its first child or the whitespace before it.
		reader.Read();
		MellaRio.Core.Spreadsheet.Shapes.XlsShape shape = textBox as MellaRio.Core.Spreadsheet.Shapes.XlsShape;
		// Line and fill start cleared and stay so unless a later handler sets them; the as-cast
		// means a text box that does not derive from XlsShape reaches these lines as null.
		shape.HasLineFormat = false;
		shape.HasFill = false;
		while (reader.NodeType != XmlNodeType.None)
		{
			// Whitespace, comments and end tags advance one node at a time.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			// A handler must move the reader past its element, or this loop would see the same
			// element again; an unmatched element is skipped with its whole subtree.
			string localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 17))
				ReadTextBody(reader, worksheetReader, textBox);
			else if (localName == RecordTableEnumerator.b("", 17))
				ReadShapeProperties(textBox, reader, worksheetReader, relations, context);
			else if (localName == RecordTableEnumerator.b("", 17))
				ReadNonVisualProperties(textBox as MellaRio.Core.IShape, reader, relations, partPath, paths, context, worksheetReader);
			else if (localName == RecordTableEnumerator.b("", 17))
				ReadStyle(textBox, reader, worksheetReader);
			else
				reader.Skip();
		}
	}

	/// <summary>
	/// Collects style references into the text box's StyleProperties, each under a fixed key per
	/// element kind, with an index read from an attribute and, for non-empty elements, a color or
	/// nested reference read by ReadStyleReference. The loop stops at the enclosing end tag and
	/// leaves it for ReadTextBox to step over.
	/// </summary>
	private static void ReadStyle(MellaRio.Core.ITextBox textBox, XmlReader reader, WorksheetReader2 worksheetReader)
	{
		reader.Read();
		// Hard cast: a text box that is not an XlsTextBoxShape throws InvalidCastException here.
		MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape txtbox = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
		StyleProperty shape = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 1))
			{
				shape = new StyleProperty(RecordTableEnumerator.b("", 1));
				reader.MoveToAttribute(RecordTableEnumerator.b("", 1));
				shape.SetIndex(reader.Value);
				if (!reader.IsEmptyElement)
					ReadStyleReference(shape, reader, worksheetReader, txtbox);
				txtbox.StyleProperties.Add(RecordTableEnumerator.b("", 1), shape);
				reader.Read();
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape = new StyleProperty(RecordTableEnumerator.b("", 1));
				reader.MoveToAttribute(RecordTableEnumerator.b("", 1));
				shape.SetIndex(reader.Value);
				// MoveToElement returns from the attribute so IsEmptyElement reports on the
				// element itself; while on an attribute node it is always false.
				reader.MoveToElement();
				if (!reader.IsEmptyElement)
					ReadStyleReference(shape, reader, worksheetReader, txtbox);
				// Added after ReadStyleReference so the stored object already carries its color.
				txtbox.StyleProperties.Add(RecordTableEnumerator.b("", 1), shape);
				// Moves past the empty element or past where ReadStyleReference stopped.
				reader.Read();
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape = new StyleProperty(RecordTableEnumerator.b("", 1));
				reader.MoveToAttribute(RecordTableEnumerator.b("", 1));
				shape.SetIndex(reader.Value);
				reader.MoveToElement();
				if (!reader.IsEmptyElement)
					ReadStyleReference(shape, reader, worksheetReader, txtbox);
				txtbox.StyleProperties.Add(RecordTableEnumerator.b("", 1), shape);
				reader.Read();
			}
			else if (localName == RecordTableEnumerator.b("", 1))
			{
				shape = new StyleProperty(RecordTableEnumerator.b("", 1));
				reader.MoveToAttribute(RecordTableEnumerator.b("", 1));
				shape.SetIndex(reader.Value);
				reader.MoveToElement();
				if (!reader.IsEmptyElement)
					ReadStyleReference(shape, reader, worksheetReader, txtbox);
				txtbox.StyleProperties.Add(RecordTableEnumerator.b("", 1), shape);
				reader.Read();
			}
			else
				reader.Skip();
		}
	}

	/// <summary>
	/// Reads the first content child of a style reference and sets a color on lfItemName: a value
	/// taken from an attribute, a color parsed by ChartBorderReader.ReadColor, or a preset color
	/// name. Two other child kinds instead create a further StyleProperty with its own index and
	/// add it to the text box's StyleProperties. A following element of one name can then supply a
	/// numeric value through SetColorValue's double overload.
	/// </summary>
	private static void ReadStyleReference(StyleProperty lfItemName, XmlReader reader, WorksheetReader2 fromXmlContext, MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape txtBoxShape)
	{
		if (lfItemName == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		if (fromXmlContext == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		// The branches below dispatch on LocalName, so this relies on AdvanceToContent leaving the
		// reader on the first child element.
		WorksheetReader2.AdvanceToContent(reader);
		StyleProperty shape = null;
		string localName = reader.LocalName;
		if (localName == RecordTableEnumerator.b("", 13))
		{
			reader.MoveToAttribute(RecordTableEnumerator.b("", 13));
			lfItemName.SetColorValue(reader.Value);
		}
		else if (localName == RecordTableEnumerator.b("", 13))
		{
			// Returns at once, so the trailing numeric element is never looked for after this kind
			// of child.
			lfItemName.SetColorValue(ChartBorderReader.ReadColor(reader, fromXmlContext));
			return;
		}
		else if (localName == RecordTableEnumerator.b("", 13))
		{
			reader.MoveToAttribute(RecordTableEnumerator.b("", 13));
			lfItemName.SetPresetColor(reader.Value);
		}
		else if (localName == RecordTableEnumerator.b("", 13))
		{
			shape = new StyleProperty(RecordTableEnumerator.b("", 13));
			reader.MoveToAttribute(RecordTableEnumerator.b("", 13));
			shape.SetIndex(reader.Value);
			txtBoxShape.StyleProperties.Add(RecordTableEnumerator.b("", 13), shape);
		}
		else if (localName == RecordTableEnumerator.b("", 13))
		{
			shape = new StyleProperty(RecordTableEnumerator.b("", 13));
			reader.MoveToAttribute(RecordTableEnumerator.b("", 13));
			shape.SetIndex(reader.Value);
			reader.MoveToElement();
			txtBoxShape.StyleProperties.Add(RecordTableEnumerator.b("", 13), shape);
		}
		// If the next content node does not have the expected name, the method returns with the
		// reader positioned there.
		WorksheetReader2.AdvanceToContent(reader);
		if (reader.LocalName != RecordTableEnumerator.b("", 13))
			return;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13)))
			lfItemName.SetColorValue(XmlConvert.ToDouble(reader.Value));
		// Skip passes this element, so LocalName below belongs to the next sibling or the parent's
		// end tag; one more element of a fixed name is skipped if it comes next.
		reader.Skip();
		if (reader.LocalName == RecordTableEnumerator.b("", 13))
			reader.Skip();
	}

	/// <summary>
	/// Passes each matching child to WorksheetReader2.ReadShapeContent with the shape as an
	/// XlsShape and a null last argument; other children are skipped with their subtree. For an
	/// empty element the final Read steps over the element itself; otherwise it consumes the end
	/// tag.
	/// </summary>
	private static void ReadNonVisualProperties(MellaRio.Core.IShape shape, XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string partPath, List<string> paths, ChartContext context, WorksheetReader2 worksheetReader)
	{
		if (shape == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		if (worksheetReader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 1))
					WorksheetReader2.ReadShapeContent(reader, shape as MellaRio.Core.Spreadsheet.Shapes.XlsShape, relations, partPath, context, paths, null);
				else
					reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Reads shape-level children through a name-to-index table into the text box's Fill, Line,
	/// rotation, flips, coordinates, adjust values and gradient. The loop ends on the enclosing end
	/// tag without consuming it; ReadTextBox then steps over it.
	/// </summary>
	private static void ReadShapeProperties(MellaRio.Core.ITextBox textBox, XmlReader reader, WorksheetReader2 fromXmlContext, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, ChartContext context)
	{
		reader.Read();
		MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape txtbox = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == null)
			{
				reader.Skip();
				continue;
			}
			// Built once on first use and kept in a static field shared by all later calls; seven
			// names map to cases 0 to 6.
			if (LookupTables.ShapePropertyNames == null)
			{
				LookupTables.ShapePropertyNames = new Dictionary<string, int>(7)
				{
					{RecordTableEnumerator.b("", 11), 0},
					{RecordTableEnumerator.b("", 11), 1},
					{RecordTableEnumerator.b("", 11), 2},
					{RecordTableEnumerator.b("", 11), 3},
					{RecordTableEnumerator.b("", 11), 4},
					{RecordTableEnumerator.b("", 11), 5},
					{RecordTableEnumerator.b("", 11), 6}
				};
			}
			int index;
			// Names outside the table are skipped with their subtree.
			if (!LookupTables.ShapePropertyNames.TryGetValue(localName, out index))
			{
				reader.Skip();
				continue;
			}
			switch (index)
			{
				case 0:
					{
						// Reads a color into the fill's fore color and also returns its alpha.
						// Only preset-geometry shapes turn that alpha into Transparency: alpha
						// 75000 gives (100000 - 75000) / 100000 = 0.25, alpha 100000 gives 0.
						IGradientFill fill = txtbox.Fill as IGradientFill;
						int alpha;
						ChartBorderReader.ReadOColorIndexed(reader, fromXmlContext, fill.GetForeColorObject(), out alpha);
						if (textBox is MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape)
							fill.Transparency = (100000d - alpha) / 100000d;
						break;
					}
				case 1:
					{
						MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat line = (MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat)txtbox.Line;
						ReadLineFormat(reader, line, false, fromXmlContext);
						// A solid black line with zero width that is not marked no-fill is given
						// width 1 instead of 0; a line whose reader set NoFill keeps width 0.
						if (line.DashStyle == MellaRio.ShapeDashLineStyleType.Solid
							&& line.ForeColor == Color.FromArgb(255, 0, 0, 0)
							&& line.Weight == 0d
							&& !line.NoFill)
							line.Weight = 1d;
						break;
					}
				case 2:
					// Rotation is divided by 60000 with integer truncation: 5400000 gives 90, and
					// 5430000 also gives 90. Convert.ToInt64 throws on non-numeric text.
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
						txtbox.Rotation = (int)(Convert.ToInt64(reader.Value) / 60000L);
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
						txtbox.IsFlipH = XmlConvert.ToBoolean(reader.Value);
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
						txtbox.IsFlipV = XmlConvert.ToBoolean(reader.Value);
					// ReadTransform consumes the element and returns offset and size, or
					// Rectangle.Empty when the element has no children.
					txtbox.Coordinates2007 = ReadTransform(reader);
					break;
				case 3:
					ChartBorderReader.ReadShapeFill(reader, txtbox.Fill, relations, context);
					break;
				case 4:
					ReadPresetGeometry(reader, textBox, fromXmlContext, context);
					break;
				case 5:
					{
						// A new stop list is typed linear before ReadGradientStops fills it; the
						// result is then applied to the fill, which must implement IGradientFill
						// or the cast throws.
						MellaRio.Core.Spreadsheet.Shapes.GradientStops stops = new MellaRio.Core.Spreadsheet.Shapes.GradientStops();
						stops.GradientType = MellaRio.Core.Spreadsheet.Shapes.GradientType.Liniar;
						MellaRio.Core.Spreadsheet.Shapes.GradientStops result = ChartBorderReader.ReadGradientStops(stops, reader, fromXmlContext);
						ChartBorderReader.ApplyGradientFill(result, (IGradientFill)txtbox.Fill);
						break;
					}
				case 6:
					// Nothing is read from this element, so Skip is what moves the reader past it.
					txtbox.Fill.FillType = MellaRio.ShapeFillType.NoFill;
					reader.Skip();
					break;
			}
		}
	}

	/// <summary>
	/// Throws ArgumentException unless the reader is on the expected element and the text box is
	/// non-null. After stepping inside, a first child of the adjust-values kind goes to
	/// ReadAdjustValues; an empty one is skipped. The final Read is left out when the current node
	/// already has the expected name, so that node stays for the caller.
	/// </summary>
	private static void ReadPresetGeometry(XmlReader reader, MellaRio.Core.ITextBox textBox, WorksheetReader2 fromXmlContext, ChartContext context)
	{
		if (reader.LocalName != RecordTableEnumerator.b("", 7))
			throw new ArgumentException(RecordTableEnumerator.b("", 7));
		if (textBox == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 7));
		reader.MoveToAttribute(RecordTableEnumerator.b("", 7));
		// Read from the attribute position moves to the node after the element's start tag, the
		// first child if there is one.
		reader.Read();
		if (!reader.IsEmptyElement)
		{
			if (reader.NodeType != XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 7))
				ReadAdjustValues(reader, textBox, fromXmlContext, context);
		}
		else
			reader.Skip();
		if (reader.LocalName == RecordTableEnumerator.b("", 7))
			return;
		reader.Read();
	}

	/// <summary>
	/// Appends a ShapeAdjustValue to AdjustValueList, in document order, for each matching child
	/// that has the first attribute, pairing its value with a second attribute's value. Matching
	/// children without it are stepped over, other names are skipped with their subtree, and the
	/// final Read consumes the end tag.
	/// </summary>
	private static void ReadAdjustValues(XmlReader reader, MellaRio.Core.ITextBox textBox, WorksheetReader2 fromXmlContext, ChartContext context)
	{
		if (reader == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 1));
		if (reader.LocalName != RecordTableEnumerator.b("", 1))
			throw new ArgumentException(RecordTableEnumerator.b("", 1));
		if (textBox == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 1));
		reader.Read();
		// Hard cast; a text box that is not an XlsTextBoxShape throws InvalidCastException.
		MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape txtbox = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 1)))
				{
					string span = reader.Value;
					reader.MoveToAttribute(RecordTableEnumerator.b("", 1));
					string formula = reader.Value;
					ShapeAdjustValue item = new ShapeAdjustValue(span, formula);
					txtbox.AdjustValueList.Add(item);
				}
				reader.Read();
			}
			else
				reader.Skip();
		}
		reader.Read();
	}

	/// <summary>
	/// Takes an offset from one child and a size from another; an absent attribute leaves 0, so a
	/// transform with only a size yields x = y = 0. An empty element returns Rectangle.Empty
	/// without reading children. XmlConvert.ToInt32 throws OverflowException for values beyond
	/// Int32, and the final Read consumes the end tag or the empty element.
	/// </summary>
	private static Rectangle ReadTransform(XmlReader reader)
	{
		Rectangle result = Rectangle.Empty;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			int x = 0;
			int y = 0;
			int width = 0;
			int height = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 11))
				{
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
						x = XmlConvert.ToInt32(reader.Value);
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
						y = XmlConvert.ToInt32(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 11))
				{
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
						width = XmlConvert.ToInt32(reader.Value);
					if (reader.MoveToAttribute(RecordTableEnumerator.b("", 11)))
						height = XmlConvert.ToInt32(reader.Value);
				}
				else
					reader.Skip();
			}
			result = new Rectangle(x, y, width, height);
		}
		reader.Read();
		return result;
	}

	/// <summary>
	/// Reads the lock attribute, then body properties, list style and paragraphs in document order.
	/// Every paragraph appends to the same RichTextString, and TextObject.Complete runs only after
	/// the last one so it sees the full text.
	/// </summary>
	private static void ReadTextBody(XmlReader reader, WorksheetReader2 fromXmlContext, MellaRio.Core.ITextBox textBox)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		if (textBox == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		MellaRio.Core.Spreadsheet.RichTextString richText = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 12)))
			textBox.IsTextLocked = XmlConvert.ToBoolean(reader.Value);
		// Read from an attribute node moves to the element's first child, just as it would from
		// the element.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 12))
				ReadBodyProperties(reader, richText, textBox);
			else if (localName == RecordTableEnumerator.b("", 12))
				ReadListStyle(reader, richText);
			else if (localName == RecordTableEnumerator.b("", 12))
				ReadParagraph(reader, textBox, fromXmlContext);
			else
				reader.Skip();
		}
		richText.TextObject.Complete();
		reader.Read();
	}

	/// <summary>
	/// Copies every attribute into a dictionary keyed by local name, so attributes sharing a local
	/// name keep only the last value. Two known attributes are parsed into vertical alignment and
	/// text rotation and removed, and whatever remains is stored as UnknownBodyProperties. Without
	/// attributes that property is left as it was. Children are never read: MoveToElement and Skip
	/// pass the whole element.
	/// </summary>
	private static void ReadBodyProperties(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, MellaRio.Core.ITextBox textBox)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		if (richText == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		if (reader.LocalName != RecordTableEnumerator.b("", 8))
			throw new XmlException(RecordTableEnumerator.b("", 8));
		if (reader.HasAttributes)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			reader.MoveToFirstAttribute();
			// AttributeCount is taken once; MoveToNextAttribute walks the same list inside the
			// loop.
			int count = reader.AttributeCount;
			for (int i = 0; i < count; i++)
			{
				attributes[reader.LocalName] = reader.Value;
				reader.MoveToNextAttribute();
			}
			if (attributes.ContainsKey(RecordTableEnumerator.b("", 8)))
			{
				ParseVerticalAlignment(attributes[RecordTableEnumerator.b("", 8)], textBox);
				attributes.Remove(RecordTableEnumerator.b("", 8));
			}
			if (attributes.ContainsKey(RecordTableEnumerator.b("", 8)))
			{
				ParseTextRotation(attributes[RecordTableEnumerator.b("", 8)], textBox);
				attributes.Remove(RecordTableEnumerator.b("", 8));
			}
			// Removed without being parsed, so it is not kept among the unknown attributes.
			attributes.Remove(RecordTableEnumerator.b("", 8));
			(textBox as MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase).UnknownBodyProperties = attributes;
		}
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Enum.Parse is case-sensitive here and throws ArgumentException on an unknown name, while
	/// numeric strings parse as values. The cast keeps the underlying number, so each
	/// XLSXTextRotation member becomes the TextRotationType member with the same value.
	/// </summary>
	private static void ParseTextRotation(string value, MellaRio.Core.ITextBox textBox)
	{
		MellaRio.XLSXTextRotation rotation = (MellaRio.XLSXTextRotation)Enum.Parse(typeof(MellaRio.XLSXTextRotation), value, false);
		textBox.TextRotation = (MellaRio.TextRotationType)rotation;
	}

	/// <summary>
	/// Same parse and value-preserving cast as ParseTextRotation, from XLSXCommentVAlign to
	/// CommentVAlignType.
	/// </summary>
	private static void ParseVerticalAlignment(string value, MellaRio.Core.ITextBox textBox)
	{
		MellaRio.XLSXCommentVAlign alignment = (MellaRio.XLSXCommentVAlign)Enum.Parse(typeof(MellaRio.XLSXCommentVAlign), value, false);
		textBox.VAlignment = (MellaRio.CommentVAlignType)alignment;
	}

	/// <summary>
	/// Checks the position and discards the element with its subtree; no list style data is kept.
	/// </summary>
	private static void ReadListStyle(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (richText == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (reader.LocalName != RecordTableEnumerator.b("", 9))
			throw new XmlException(RecordTableEnumerator.b("", 9));
		reader.Skip();
	}

	/// <summary>
	/// Appends one paragraph to the shared text: a separator first when earlier text exists and
	/// does not already end with it, then properties, runs, line breaks and fields in document
	/// order. The separator takes the font of the last character, so styling carries across; the
	/// first paragraph finds empty text and adds none. After each paragraph IsFirstParagraph is
	/// cleared, which stops ReadTextRun from falling back to DefRpr.
	/// </summary>
	private static void ReadParagraph(XmlReader reader, MellaRio.Core.ITextBox textBox, WorksheetReader2 fromXmlContext)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		if (textBox == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		if (reader.LocalName != RecordTableEnumerator.b("", 0))
			throw new XmlException(RecordTableEnumerator.b("", 0));
		MellaRio.Core.Spreadsheet.RichTextString richText = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
		string text = richText.Text;
		if (!string.IsNullOrEmpty(text) && !text.EndsWith(RecordTableEnumerator.b("", 0)))
			richText.AppendText(RecordTableEnumerator.b("", 0), richText.GetFont(text.Length - 1));
		reader.Read();
		// True only when the last child read was a line break; every other child kind resets it.
		bool endsWithBreak = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 0))
			{
				ReadParagraphProperties(reader, textBox, fromXmlContext);
				endsWithBreak = false;
			}
			else if (localName == RecordTableEnumerator.b("", 0))
			{
				endsWithBreak = false;
				ReadTextRun(reader, richText, fromXmlContext, textBox);
			}
			else if (localName == RecordTableEnumerator.b("", 0))
			{
				endsWithBreak = true;
				ReadLineBreak(reader, richText, fromXmlContext, textBox);
			}
			else if (localName == RecordTableEnumerator.b("", 0))
			{
				endsWithBreak = false;
				ReadTextField(reader, textBox, fromXmlContext);
			}
			else
				reader.Skip();
		}
		MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape txtbox = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox;
		if (txtbox.IsFirstParagraph)
			txtbox.IsFirstParagraph = false;
		reader.Read();
		// After Read the reader sits on the next node; when that starts another element of the
		// paragraph name, the trailing break is kept.
		if (reader.LocalName == RecordTableEnumerator.b("", 0) && reader.NodeType != XmlNodeType.EndElement)
			return;
		if (!endsWithBreak)
			return;
		if (richText.Text == null)
			return;
		// A paragraph ending in a break whose text ends with the separator has SetTextRange called
		// with 0 and length minus one.
		if (richText.Text.EndsWith(RecordTableEnumerator.b("", 0)))
			richText.SetTextRange(0, richText.Text.Length - 1);
	}

	/// <summary>
	/// Stores the field's id and type attributes on the text box, so a later field overwrites them.
	/// The field's text is appended only when both a font child and a text child were read. Shapes
	/// that are not XlsTextBoxShape return before the reader moves.
	/// </summary>
	private static void ReadTextField(XmlReader reader, MellaRio.Core.ITextBox textBox, WorksheetReader2 fromXmlContext)
	{
		MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape _textBox = textBox as MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape;
		if (_textBox == null)
			return;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			_textBox.TextFieldId = reader.Value;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
			_textBox.TextFieldType = reader.Value;
		reader.Read();
		MellaRio.Core.IFont font = null;
		string text = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 5))
			{
				font = ReadFont(reader, _textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString, fromXmlContext, textBox);
			}
			else if (localName == RecordTableEnumerator.b("", 5))
			{
				// ReadElementContentAsString already moves past the text element's end tag; the
				// extra Read steps over one more node.
				text = reader.ReadElementContentAsString();
				reader.Read();
			}
			else
				reader.Skip();
		}
		// Skip on the field's end tag moves past it.
		reader.Skip();
		if (font == null)
			return;
		if (text == null)
			return;
		(_textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString).AppendText(text, font);
	}

	/// <summary>
	/// ReadFont consumes the break element with its properties, and the fixed break text is
	/// appended with that font.
	/// </summary>
	private static void ReadLineBreak(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, WorksheetReader2 fromXmlContext, MellaRio.Core.ITextBox textBox)
	{
		MellaRio.Core.IFont font = ReadFont(reader, richText, fromXmlContext, textBox);
		richText.AppendText(RecordTableEnumerator.b("", 11), font);
	}

	/// <summary>
	/// Reads the first child of the spacing element; a value is taken only while ParagraphSpacing
	/// still holds -1, so the first paragraph that supplies one fixes it for the whole text box.
	/// Skip then passes that child and leaves the end tag for the caller's Read.
	/// </summary>
	private static void ReadParagraphSpacing(XmlReader reader, MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase result)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		if (result == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		reader.Read();
		if (reader.LocalName == RecordTableEnumerator.b("", 10)
			&& reader.MoveToAttribute(RecordTableEnumerator.b("", 10))
			&& result.ParagraphSpacing == -1f)
			result.ParagraphSpacing = float.Parse(reader.Value);
		reader.Skip();
	}

	/// <summary>
	/// Sets horizontal alignment from an attribute through a case-sensitive Enum.Parse and
	/// value-preserving cast, then reads spacing and default run properties from children. Each
	/// paragraph with default run properties replaces DefRpr, but ReadTextRun uses it only while
	/// IsFirstParagraph is set.
	/// </summary>
	private static void ReadParagraphProperties(XmlReader reader, MellaRio.Core.ITextBox textBox, WorksheetReader2 fromXmlContext)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		if (textBox == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
		{
			MellaRio.XLSXCommentHAlign horval = (MellaRio.XLSXCommentHAlign)Enum.Parse(typeof(MellaRio.XLSXCommentHAlign), reader.Value, false);
			textBox.HAlignment = (MellaRio.CommentHAlignType)horval;
		}
		// Needed because IsEmptyElement reports false while positioned on an attribute.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 14))
				{
					ReadParagraphSpacing(reader, (MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase)textBox);
					// Consumes the spacing element's end tag that ReadParagraphSpacing left
					// behind.
					reader.Read();
				}
				else if (localName == RecordTableEnumerator.b("", 14))
				{
					((MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox).DefRpr = ReadFont(reader, textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString, fromXmlContext, textBox);
				}
				else
					reader.Skip();
			}
		}
		// Skip passes the end tag, or the whole element when it was empty.
		reader.Skip();
	}

	/// <summary>
	/// Builds one run from an optional font child and a text child, then appends it. The font falls
	/// back in order: the run's own font, DefRpr while the first paragraph is read, then
	/// richText.DefaultFont. Missing or empty text is replaced by a fixed string, so every run
	/// appends something.
	/// </summary>
	private static void ReadTextRun(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString richText, WorksheetReader2 fromXmlContext, MellaRio.Core.ITextBox textBox)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		if (richText == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		if (reader.LocalName != RecordTableEnumerator.b("", 3))
			throw new XmlException(RecordTableEnumerator.b("", 3));
		reader.Read();
		string text = null;
		MellaRio.Core.IFont font = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 3))
			{
				font = ReadFont(reader, richText, fromXmlContext, textBox);
			}
			else if (localName == RecordTableEnumerator.b("", 3))
			{
				// Whitespace handling is switched to All for this read so text made only of spaces
				// is kept, then set to Significant; this expects the reader to be an
				// XmlTextReader.
				XmlTextReader textReader = reader as XmlTextReader;
				textReader.WhitespaceHandling = WhitespaceHandling.All;
				string content = reader.ReadElementContentAsString();
				textReader.WhitespaceHandling = WhitespaceHandling.Significant;
				text = content;
			}
			else
				reader.Skip();
		}
		if (string.IsNullOrEmpty(text))
			text = RecordTableEnumerator.b("", 3);
		if (font == null && ((MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox).IsFirstParagraph)
			font = ((MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)textBox).DefRpr;
		if (font == null)
			font = richText.DefaultFont;
		richText.AppendText(text, font);
		// Consumes the run's end tag.
		reader.Read();
	}

	/// <summary>
	/// Starts from a new font created from the workbook's first inner font, so attributes not given
	/// keep its values. For preset-geometry shapes the color comes from StyleProperties: White when
	/// the entry is missing, its explicit color when it has no scheme color, otherwise a theme
	/// color. Attributes then set bold, italic, strike, size, language and underline, and children
	/// set FontName, FontEAName, FontCSName and a color with alpha. The element is consumed whether
	/// empty or not.
	/// </summary>
	private static MellaRio.Core.Spreadsheet.XlsFont ReadFont(XmlReader reader1, MellaRio.Core.Spreadsheet.RichTextString spreadsheet2, WorksheetReader2 fromXmlContext, MellaRio.Core.ITextBox spreadSheetGetter)
	{
		if (reader1 == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		if (spreadsheet2 == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		MellaRio.Core.Spreadsheet.XlsWorkbook spreadsheet = spreadsheet2.Workbook;
		MellaRio.Core.Spreadsheet.XlsFont fnt = (MellaRio.Core.Spreadsheet.XlsFont)spreadsheet.CreateFont(spreadsheet.InnerFonts[0], false);
		if (spreadSheetGetter is MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape)
		{
			MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape txtbox = (MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape)spreadSheetGetter;
			if (!txtbox.StyleProperties.ContainsKey(RecordTableEnumerator.b("", 3)))
			{
				fnt.Color = Color.White;
			}
			else if (string.IsNullOrEmpty(txtbox.StyleProperties[RecordTableEnumerator.b("", 3)].GetSchemeColor()))
			{
				fnt.Color = txtbox.StyleProperties[RecordTableEnumerator.b("", 3)].GetColor();
			}
			else
			{
				int colorIndex = 0;
				string schemeColor = txtbox.StyleProperties[RecordTableEnumerator.b("", 3)].GetSchemeColor();
				// Twelve scheme names, built once into a shared static table.
				if (LookupTables.SchemeColorNames == null)
				{
					LookupTables.SchemeColorNames = new Dictionary<string, int>(12)
					{
						{RecordTableEnumerator.b("", 3), 0},
						{RecordTableEnumerator.b("", 3), 1},
						{RecordTableEnumerator.b("", 3), 2},
						{RecordTableEnumerator.b("", 3), 3},
						{RecordTableEnumerator.b("", 3), 4},
						{RecordTableEnumerator.b("", 3), 5},
						{RecordTableEnumerator.b("", 3), 6},
						{RecordTableEnumerator.b("", 3), 7},
						{RecordTableEnumerator.b("", 3), 8},
						{RecordTableEnumerator.b("", 3), 9},
						{RecordTableEnumerator.b("", 3), 10},
						{RecordTableEnumerator.b("", 3), 11}
					};
				}
				int tempVar;
				if (LookupTables.SchemeColorNames.TryGetValue(schemeColor, out tempVar))
				{
					// Indexes 0 and 1 swap, as do 2 and 3; 4 to 11 pass through. A name mapped to
					// 2 yields GetThemeColor(3), and an unknown scheme name leaves colorIndex 0.
					switch (tempVar)
					{
						case 0:
							colorIndex = 1;
							break;
						case 1:
							colorIndex = 0;
							break;
						case 2:
							colorIndex = 3;
							break;
						case 3:
							colorIndex = 2;
							break;
						case 4:
						case 5:
						case 6:
						case 7:
						case 8:
						case 9:
						case 10:
						case 11:
							colorIndex = tempVar;
							break;
					}
				}
				fnt.Color = spreadsheet.GetThemeColor(colorIndex);
			}
		}
		if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			fnt.IsBold = XmlConvert.ToBoolean(reader1.Value);
		if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			fnt.IsItalic = XmlConvert.ToBoolean(reader1.Value);
		if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			// Any value other than one fixed string marks strikethrough and is kept as the
			// strikethrough type.
			fnt.IsStrikethrough = reader1.Value != RecordTableEnumerator.b("", 3);
			if (fnt.IsStrikethrough)
				fnt.StrikethroughType = reader1.Value;
		}
		if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			fnt.Size = int.Parse(reader1.Value) / 100d;
		if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			fnt.Language = reader1.Value;
		if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			fnt.AltLanguage = reader1.Value;
		// Only two underline values are recognized; any other leaves Underline as it came from the
		// base font.
		if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			if (reader1.Value == RecordTableEnumerator.b("", 3))
				fnt.Underline = MellaRio.FontUnderlineType.Single;
			else if (reader1.Value == RecordTableEnumerator.b("", 3))
				fnt.Underline = MellaRio.FontUnderlineType.Double;
		}
		// Returns from the attribute so IsEmptyElement and Skip apply to the element.
		reader1.MoveToElement();
		if (reader1.IsEmptyElement)
		{
			reader1.Skip();
			return fnt;
		}
		reader1.Read();
		while (reader1.NodeType != XmlNodeType.EndElement)
		{
			if (reader1.NodeType != XmlNodeType.Element)
			{
				reader1.Skip();
				continue;
			}
			string localName = reader1.LocalName;
			if (localName == RecordTableEnumerator.b("", 3))
			{
				fnt.HasLatin = true;
				if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
				{
					fnt.FontName = reader1.Value;
					fnt.HasCustomFontName = true;
					reader1.MoveToElement();
				}
				reader1.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 3))
			{
				fnt.HasEastAsianFont = true;
				if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
				{
					fnt.FontEAName = reader1.Value;
					fnt.HasCustomFontName = true;
					// FontName takes the East Asian name only when no earlier child set it and the
					// name passes IsThemeFontReference.
					if (fnt.FontName == null && IsThemeFontReference(fnt.FontEAName))
						fnt.FontName = fnt.FontEAName;
					reader1.MoveToElement();
				}
				reader1.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 3))
			{
				fnt.HasCsFont = true;
				if (reader1.MoveToAttribute(RecordTableEnumerator.b("", 3)))
				{
					fnt.FontCSName = reader1.Value;
					// This child marks a custom name only while FontName is still unset.
					if (fnt.FontName == null)
						fnt.HasCustomFontName = true;
					reader1.MoveToElement();
				}
				reader1.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 3))
			{
				if (spreadSheetGetter is MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape)
					((MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape)spreadSheetGetter).IsTextHasFill = true;
				int alpha;
				ChartBorderReader.ReadOColorIndexed(reader1, fromXmlContext, fnt.OColor, out alpha);
				// The alpha fraction of 100000 is rounded to two decimals, scaled to 255 and
				// truncated: 50000 gives 0.5 * 255 = 127.5, so 127; 33333 gives 0.33 * 255 =
				// 84.15, so 84.
				int convertedTemp = (int)(Math.Round(alpha / 100000d, 2) * 255d);
				Color prevColor = fnt.OColor.GetRGB((MellaRio.Core.IWorkbook)spreadsheet);
				// Only the alpha channel changes; R, G and B come from the color just read.
				fnt.OColor.SetRGB(Color.FromArgb((byte)convertedTemp, prevColor.R, prevColor.G, prevColor.B));
			}
			else
				reader1.Skip();
		}
		// Consumes the font element's end tag.
		reader1.Skip();
		return fnt;
	}

	/// <summary>
	/// Compares three characters of the name, starting at index 1, with the start of a fixed
	/// string; null, empty and one-character names return false.
	/// </summary>
	private static bool IsThemeFontReference(string fontName)
	{
		if (string.IsNullOrEmpty(fontName))
			return false;
		if (fontName.Length <= 1)
			return false;
		if (string.Compare(fontName, 1, RecordTableEnumerator.b("", 16), 0, 3) == 0)
			return true;
		return string.Compare(fontName, 1, RecordTableEnumerator.b("", 16), 0, 3) == 0;
	}

	/// <summary>
	/// Fills a line format from width and style attributes and from children mapped through a name
	/// table. A missing width gives 2 only when the parent is a preset-geometry shape; otherwise
	/// the existing weight stays. The dash style becomes solid when the element is empty or a color
	/// child is read, and the final Read moves past the end tag or the empty element.
	/// </summary>
	private static void ReadLineFormat(XmlReader a, MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat d, bool flag, WorksheetReader2 fromXmlContext)
	{
		if (a == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (d == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (a.LocalName != RecordTableEnumerator.b("", 9))
			throw new XmlException(RecordTableEnumerator.b("", 9));
		// Captured before MoveToAttribute, since IsEmptyElement is false while on an attribute.
		bool isEmpty = a.IsEmptyElement;
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 9)))
		{
			// int.Parse then division by 12700: 12700 gives 1, 25400 gives 2 and 19050 gives 1.5.
			double doubleVal = int.Parse(a.Value) / 12700d;
			d.Weight = doubleVal;
		}
		else if (d.Parent is MellaRio.Core.Spreadsheet.Shapes.XlsPrstGeomShape)
		{
			d.Weight = 2d;
		}
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 9)))
		{
			// Case-sensitive parse; the cast keeps the underlying number, and an unknown name
			// throws ArgumentException.
			MellaRio.XLSXShapeLineStyle val = (MellaRio.XLSXShapeLineStyle)Enum.Parse(typeof(MellaRio.XLSXShapeLineStyle), a.Value, false);
			d.Style = (MellaRio.ShapeLineStyleType)val;
		}
		bool setSolidDash = false;
		if (isEmpty)
		{
			setSolidDash = true;
			// An empty element is read as no fill with a solid dash style.
			d.NoFill = true;
		}
		else
		{
			a.Read();
			while (a.NodeType != XmlNodeType.EndElement)
			{
				if (a.NodeType != XmlNodeType.Element)
				{
					a.Skip();
					continue;
				}
				string localName = a.LocalName;
				if (localName == null)
				{
					a.Skip();
					continue;
				}
				if (LookupTables.LineFormatNames == null)
				{
					LookupTables.LineFormatNames = new Dictionary<string, int>(7)
					{
						{RecordTableEnumerator.b("", 9), 0},
						{RecordTableEnumerator.b("", 9), 1},
						{RecordTableEnumerator.b("", 9), 2},
						{RecordTableEnumerator.b("", 9), 3},
						{RecordTableEnumerator.b("", 9), 4},
						{RecordTableEnumerator.b("", 9), 5},
						{RecordTableEnumerator.b("", 9), 6}
					};
				}
				int stlVal;
				if (!LookupTables.LineFormatNames.TryGetValue(localName, out stlVal))
				{
					a.Skip();
					continue;
				}
				switch (stlVal)
				{
					case 0:
						// This child zeros the width and sets NoFill, which also keeps
						// ReadShapeProperties from raising the width to 1.
						d.Weight = 0d;
						d.NoFill = true;
						a.Read();
						break;
					case 1:
						d.IsRound = true;
						a.Skip();
						break;
					case 2:
						{
							MellaRio.OColor defaultColor1 = new MellaRio.OColor(MellaRio.ExcelColors.None);
							int convertedTemp;
							ChartBorderReader.ReadOColorIndexed(a, fromXmlContext, defaultColor1, out convertedTemp);
							d.ForeColor = defaultColor1.GetRGB((MellaRio.Core.IWorkbook)d.Workbook);
							// Transparency is 1 minus the alpha fraction: alpha 100000 gives 0,
							// 60000 gives 0.4.
							d.Transparency = 1f - convertedTemp / 100000f;
							setSolidDash = true;
							break;
						}
					case 3:
						ChartBorderReader.ReadAttributeValue(a);
						break;
					case 4:
						a.Skip();
						break;
					case 5:
						// The arrow readers only read attributes, so Skip is what moves past the
						// element.
						ReadHeadEnd(a, d, flag, fromXmlContext);
						a.Skip();
						break;
					case 6:
						ReadTailEnd(a, d, flag, fromXmlContext);
						a.Skip();
						break;
				}
			}
		}
		if (setSolidDash)
			d.DashStyle = MellaRio.ShapeDashLineStyleType.Solid;
		a.Read();
	}

	/// <summary>
	/// Sets the beginning arrowhead length, style and width from attributes; an absent attribute
	/// leaves its property unchanged. The reader is not advanced, so the caller must skip the
	/// element.
	/// </summary>
	private static void ReadHeadEnd(XmlReader a, MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat result, bool flag, WorksheetReader2 fromXmlContext)
	{
		if (a == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		if (result == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		if (a.LocalName != RecordTableEnumerator.b("", 11))
			throw new XmlException(RecordTableEnumerator.b("", 11));
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 11)))
			result.BeginArrowheadLength = ArrowValueParser.ParseArrowLength(a.Value);
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 11)))
			result.BeginArrowHeadStyle = ArrowValueParser.ParseArrowStyle(a.Value);
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 11)))
			result.BeginArrowheadWidth = ArrowValueParser.ParseArrowWidth(a.Value);
	}

	/// <summary>
	/// Mirror of ReadHeadEnd for the ending arrowhead; the caller skips the element afterwards.
	/// </summary>
	private static void ReadTailEnd(XmlReader a, MellaRio.Core.Spreadsheet.Shapes.XlsShapeLineFormat result, bool flag, WorksheetReader2 fromXmlContext)
	{
		if (a == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		if (result == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		if (a.LocalName != RecordTableEnumerator.b("", 6))
			throw new XmlException(RecordTableEnumerator.b("", 6));
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 6)))
			result.EndArrowheadLength = ArrowValueParser.ParseArrowLength(a.Value);
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 6)))
			result.EndArrowHeadStyle = ArrowValueParser.ParseArrowStyle(a.Value);
		if (a.MoveToAttribute(RecordTableEnumerator.b("", 6)))
			result.EndArrowheadWidth = ArrowValueParser.ParseArrowWidth(a.Value);
	}

	/// <summary>
	/// Maps arrow attribute strings to enum values; null and unrecognized strings fall back to a
	/// default and never throw.
	/// </summary>
	private class ArrowValueParser
	{
		/// <summary>
		/// Three fixed strings map to long, medium and short; null and anything else give medium.
		/// </summary>
		internal static MellaRio.ShapeArrowLengthType ParseArrowLength(string _value)
		{
			if (_value == null)
				return MellaRio.ShapeArrowLengthType.ArrowHeadMedium;
			if (_value == RecordTableEnumerator.b("", 17))
				return MellaRio.ShapeArrowLengthType.ArrowHeadLong;
			if (_value == RecordTableEnumerator.b("", 17))
				return MellaRio.ShapeArrowLengthType.ArrowHeadMedium;
			if (_value == RecordTableEnumerator.b("", 17))
				return MellaRio.ShapeArrowLengthType.ArrowHeadShort;
			return MellaRio.ShapeArrowLengthType.ArrowHeadMedium;
		}

		internal static MellaRio.ShapeArrowStyleType ParseArrowStyle(string val)
		{
			if (val == null)
				return MellaRio.ShapeArrowStyleType.LineNoArrow;
			// Six names built once into a shared static table; null, unknown names and the name
			// mapped to 2 all give LineNoArrow.
			if (LookupTables.ArrowStyleNames == null)
			{
				LookupTables.ArrowStyleNames = new Dictionary<string, int>(6)
				{
					{RecordTableEnumerator.b("", 14), 0},
					{RecordTableEnumerator.b("", 14), 1},
					{RecordTableEnumerator.b("", 14), 2},
					{RecordTableEnumerator.b("", 14), 3},
					{RecordTableEnumerator.b("", 14), 4},
					{RecordTableEnumerator.b("", 14), 5}
				};
			}
			int tempVar;
			if (LookupTables.ArrowStyleNames.TryGetValue(val, out tempVar))
			{
				switch (tempVar)
				{
					case 0:
						return MellaRio.ShapeArrowStyleType.LineArrow;
					case 1:
						return MellaRio.ShapeArrowStyleType.LineArrowDiamond;
					case 2:
						return MellaRio.ShapeArrowStyleType.LineNoArrow;
					case 3:
						return MellaRio.ShapeArrowStyleType.LineArrowOval;
					case 4:
						return MellaRio.ShapeArrowStyleType.LineArrowStealth;
					case 5:
						return MellaRio.ShapeArrowStyleType.LineArrowOpen;
				}
			}
			return MellaRio.ShapeArrowStyleType.LineNoArrow;
		}

		/// <summary>
		/// Three fixed strings map to wide, medium and narrow; null and anything else give medium.
		/// </summary>
		internal static MellaRio.ShapeArrowWidthType ParseArrowWidth(string ShapeArrow)
		{
			if (ShapeArrow == null)
				return MellaRio.ShapeArrowWidthType.ArrowHeadMedium;
			if (ShapeArrow == RecordTableEnumerator.b("", 5))
				return MellaRio.ShapeArrowWidthType.ArrowHeadWide;
			if (ShapeArrow == RecordTableEnumerator.b("", 5))
				return MellaRio.ShapeArrowWidthType.ArrowHeadMedium;
			if (ShapeArrow == RecordTableEnumerator.b("", 5))
				return MellaRio.ShapeArrowWidthType.ArrowHeadNarrow;
			return MellaRio.ShapeArrowWidthType.ArrowHeadMedium;
		}
	}
}
