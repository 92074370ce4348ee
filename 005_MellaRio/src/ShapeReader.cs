/*
 * Reads an XML shape description from an XmlReader into a text-box shape: its geometry, fill,
 * line, style references and rich text. ReadTextBoxShape walks the top-level children and hands
 * each recognized one to a dedicated Read method. Most of those methods start on their element's
 * start tag and finish past it, so the caller's loop can carry on. Style entries stored in the
 * shape's StyleProperties are looked up later by ReadRunProperties to choose font colours for
 * XlsPrstGeomShape boxes. The style element therefore only affects runs that are read after it.
 * Element-name lookups go through static dictionaries in ValueMaps, each filled the first time it
 * is found null and reused after that.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Has no instance state. Everything the readers share travels in the XmlReader position, the shape
/// objects, the two context objects and the ValueMaps lookup tables.
/// </summary>
internal class ShapeReader
{
	/// <summary>
	/// The textBox must also be an XlsShape, because the result of the 'as' cast is used directly.
	/// The loop ends only when NodeType becomes None, which XmlReader reports at end of input. So
	/// this method consumes everything left in the reader rather than stopping at a closing tag.
	/// </summary>
	public static void ReadTextBoxShape(ITextBox textBox, XmlReader reader, RelationsCollection relations, string path, List<string> names, DrawingContext drawingContext, ReadContext context)
	{
		if (textBox == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		// Steps off the node the reader is on, so the loop starts at the first node inside it.
		reader.Read();
		XlsShape xlsShape = textBox as XlsShape;
		// Line format and fill start switched off here; the child readers below may turn fill and
		// line settings back on as they read the shape properties.
		xlsShape.HasLineFormat = false;
		xlsShape.HasFill = false;
		while (reader.NodeType != XmlNodeType.None)
		{
			// Anything that is not an element, including end tags, is stepped over one node at a
			// time. This is also how the closing tags left by ReadShapeProperties and
			// ReadShapeStyle get consumed.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string localName;
				// Each branch below compares the local name with a fixed name and routes the
				// element to the text body, shape property, nested shape or style reader. A null
				// name or one matching no branch is skipped as a whole subtree.
				if ((localName = reader.LocalName) == null)
				{
					reader.Skip();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					ShapeReader.ReadTextBody(reader, context, textBox);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					ShapeReader.ReadShapeProperties(textBox, reader, context, relations, drawingContext);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					ShapeReader.ReadShapeElement(textBox as IShape, reader, relations, path, names, drawingContext, context);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
				{
					ShapeReader.ReadShapeStyle(textBox, reader, context);
				}
				else
				{
					// Skip moves past the whole unknown element, children included, so its content
					// is never read.
					reader.Skip();
				}
			}
		}
	}

	/// <summary>
	/// Fills shape.StyleProperties with one StyleProperty per recognized child, each keyed by a
	/// fixed name. The loop stops on this element's end tag without consuming it; the caller's loop
	/// then steps over that tag as a non-element node.
	/// </summary>
	private static void ReadShapeStyle(ITextBox textBox, XmlReader reader, ReadContext context)
	{
		// Reassigned in every recognized branch, so it only ever holds the entry for the child
		// currently being read.
		StyleProperty styleProperty = null;
		// The direct cast throws InvalidCastException when the text box is not an XlsTextBoxShape.
		XlsTextBoxShape shape = (XlsTextBoxShape)textBox;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName;
				if ((localName = reader.LocalName) == null)
				{
					reader.Skip();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					// Every branch follows the same steps: build a StyleProperty, take its index
					// from an attribute, read a nested reference when the element has children,
					// then store it under a fixed key.
					styleProperty = new StyleProperty(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					// If the attribute is missing, MoveToAttribute returns false and leaves the
					// reader on the element, so SetIndex receives the element's Value instead of
					// an attribute value.
					reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					styleProperty.SetIndex(reader.Value);
					if (!reader.IsEmptyElement)
					{
						ShapeReader.ReadStyleReference(styleProperty, reader, context, shape);
					}
					// ReadRunProperties looks these keys up later when picking the font colour for
					// XlsPrstGeomShape text.
					shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), styleProperty);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					styleProperty = new StyleProperty(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					styleProperty.SetIndex(reader.Value);
					// MoveToElement returns from the attribute to the element, because
					// IsEmptyElement is only true while the reader is on an element node.
					reader.MoveToElement();
					if (!reader.IsEmptyElement)
					{
						ShapeReader.ReadStyleReference(styleProperty, reader, context, shape);
					}
					shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), styleProperty);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					styleProperty = new StyleProperty(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					styleProperty.SetIndex(reader.Value);
					reader.MoveToElement();
					if (!reader.IsEmptyElement)
					{
						ShapeReader.ReadStyleReference(styleProperty, reader, context, shape);
					}
					shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), styleProperty);
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					styleProperty = new StyleProperty(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
					styleProperty.SetIndex(reader.Value);
					reader.MoveToElement();
					if (!reader.IsEmptyElement)
					{
						ShapeReader.ReadStyleReference(styleProperty, reader, context, shape);
					}
					shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), styleProperty);
				}
				else
				{
					reader.Skip();
				}
			}
			// Runs on every pass, after a Skip or a nested read too, so each pass ends by stepping
			// one more node forward.
			reader.Read();
		}
	}

	/// <summary>
	/// Reads what is inside one style entry. The first child either sets the entry's colour value
	/// or name, or adds further StyleProperty entries straight to the shape. An optional following
	/// element can then supply a numeric colour value.
	/// </summary>
	private static void ReadStyleReference(StyleProperty styleProperty, XmlReader reader, ReadContext context, XlsTextBoxShape shape)
	{
		if (styleProperty == null)
		{
			throw new ArgumentNullException("font");
		}
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (context == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		// Moves to the entry's first child element before its local name is tested.
		ReadContext.SkipToElement(reader);
		StyleProperty reference = null;
		string localName;
		if ((localName = reader.LocalName) != null)
		{
			if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				// Stores the attribute text through the string overload of ColorValue. The
				// parameterless ColorValue() reads it back in ReadRunProperties.
				styleProperty.ColorValue(reader.Value);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				// The colour is parsed by ShapeXmlHelper.ReadColorValue, and the method returns at
				// once. So the trailing element check below is never reached for this kind of
				// child.
				styleProperty.ColorValue(ShapeXmlHelper.ReadColorValue(reader, context));
				return;
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				styleProperty.SetName(reader.Value);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				// These two branches add a second StyleProperty to the shape under their own keys,
				// alongside the one the caller stores for the outer entry.
				reference = new StyleProperty(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				reference.SetIndex(reader.Value);
				shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), reference);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				reference = new StyleProperty(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
				reference.SetIndex(reader.Value);
				reader.MoveToElement();
				shape.StyleProperties.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), reference);
			}
		}
		// After the first child, the reader moves on to the next element. If that element has the
		// compared name, it supplies a numeric value.
		ReadContext.SkipToElement(reader);
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
		{
			if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) && styleProperty != null)
			{
				styleProperty.ColorValue(XmlConvert.ToDouble(reader.Value));
			}
			reader.Skip();
			// A second element of the same name directly after the first is skipped without being
			// read.
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Passes each child with the compared name to ReadContext.ParseShapeProperties, and skips
	/// every other child. It always finishes past this element: an empty element is consumed by a
	/// single Read, otherwise the end tag is consumed at the bottom.
	/// </summary>
	private static void ReadShapeElement(IShape shape, XmlReader reader, RelationsCollection relations, string path, List<string> names, DrawingContext drawingContext, ReadContext context)
	{
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (context == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				// The shape is handed over as XlsShape, with no extra dictionary. This branch does
				// not advance the reader itself, so the loop relies on ParseShapeProperties to
				// move past the child.
				ReadContext.ParseShapeProperties(reader, shape as XlsShape, relations, path, drawingContext, names, (Dictionary<string, object>)null);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Applies fill, line, rotation, flip, coordinates, geometry and gradient children to the
	/// shape, choosing the handler by the element's position in ValueMaps.ShapePropertyElements.
	/// The loop stops on the end tag without consuming it; the caller's loop steps over that tag.
	/// </summary>
	private static void ReadShapeProperties(ITextBox textBox, XmlReader reader, ReadContext context, RelationsCollection relations, DrawingContext drawingContext)
	{
		reader.Read();
		XlsTextBoxShape shape = (XlsTextBoxShape)textBox;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			int num;
			if ((localName = reader.LocalName) != null)
			{
				// The table is built only when the shared field is still null; every later call
				// reuses it.
				if (ValueMaps.ShapePropertyElements == null)
				{
					// Seven fixed names map to cases 0 to 6 of the switch below, and the capacity
					// of 7 matches that count.
					ValueMaps.ShapePropertyElements = new Dictionary<string, int>(7)
					{
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
							0
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
							1
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
							2
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
							3
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
							4
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
							5
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10),
							6
						}
					};
				}
				if (ValueMaps.ShapePropertyElements.TryGetValue(localName, out num))
				{
					switch (num)
					{
					case 0:
					{
						// The fore colour is read into the fill's own colour object, and ReadColor
						// reports the alpha it found through the out parameter.
						FillFormat fill = shape.Fill as FillFormat;
						int alpha;
						ShapeXmlHelper.ReadColor(reader, context, fill.GetForeColorObject(), out alpha);
						if (textBox is XlsPrstGeomShape)
						{
							// Alpha is in thousandths of a percent, so 100000 is fully opaque. For
							// example, alpha 75000 gives (100000 - 75000) / 100000 = 0.25
							// transparency. Only XlsPrstGeomShape boxes take this value.
							fill.Transparency = (100000d - alpha) / 100000d;
						}
						break;
					}
					case 1:
					{
						XlsShapeLineFormat line = (XlsShapeLineFormat)shape.Line;
						ShapeReader.ReadLineFormat(reader, line, false, context);
						// A solid black line that still has weight 0 and is not marked NoFill
						// after reading is given weight 1. A colour-only line definition therefore
						// stays visible instead of having zero width.
						if (line.DashStyle == ShapeDashLineStyleType.Solid && line.ForeColor == Color.FromArgb(255, 0, 0, 0) && line.Weight == 0d && !line.NoFill)
						{
							line.Weight = 1d;
						}
						break;
					}
					case 2:
						if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
						{
							// Rotation is stored in 60000ths of a degree, and integer division
							// truncates toward zero. For example, 5400000 becomes 90, and 5430000
							// also becomes 90.
							shape.Rotation = (int)(Convert.ToInt64(reader.Value) / 60000L);
						}
						if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
						{
							// XmlConvert.ToBoolean accepts only the XML boolean forms "true",
							// "false", "1" and "0", and throws on anything else.
							shape.IsFlipH = XmlConvert.ToBoolean(reader.Value);
						}
						if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)))
						{
							shape.IsFlipV = XmlConvert.ToBoolean(reader.Value);
						}
						// Position and size come from the child elements of this same element,
						// parsed by ReadCoordinates.
						shape.Coordinates2007 = ShapeReader.ReadCoordinates(reader);
						break;
					case 3:
						// Picture fill reading is delegated entirely to ShapeXmlHelper, with the
						// relations and drawing context it needs to resolve the image.
						ShapeXmlHelper.ReadPictureFill(reader, shape.Fill, relations, drawingContext);
						break;
					case 4:
						ShapeReader.ReadPresetGeometry(reader, textBox, context, drawingContext);
						break;
					case 5:
					{
						// A fresh stop set starts out as linear (the enum member is spelled
						// Liniar). The set returned by ReadGradientStops is then applied to the
						// shape's fill.
						MellaRio.Core.Spreadsheet.Shapes.GradientStops gradientStops = new MellaRio.Core.Spreadsheet.Shapes.GradientStops();
						gradientStops.GradientType = MellaRio.Core.Spreadsheet.Shapes.GradientType.Liniar;
						MellaRio.Core.Spreadsheet.Shapes.GradientStops readStops = ShapeXmlHelper.ReadGradientStops(gradientStops, reader, context);
						ShapeXmlHelper.ApplyGradient(readStops, (FillFormat)shape.Fill);
						break;
					}
					case 6:
						// An explicit no-fill child switches off the fill; it carries nothing else
						// to read, so it is skipped.
						shape.Fill.FillType = ShapeFillType.NoFill;
						reader.Skip();
						break;
					}
				}
				else
				{
					// Names that are not in the table are skipped along with their whole subtree.
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Checks that the reader is on the expected element and that a text box was given, then moves
	/// to the first child. Adjust values are read only when that child is non-empty and carries the
	/// compared name.
	/// </summary>
	private static void ReadPresetGeometry(XmlReader reader, ITextBox textBox, ReadContext context, DrawingContext drawingContext)
	{
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		if (textBox == null)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}
		reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		// Read from an attribute goes to the next node after the element's start tag, which is its
		// first child if it has one.
		reader.Read();
		if (reader.IsEmptyElement)
		{
			// An empty first child is skipped, so no adjust values are read.
			reader.Skip();
		}
		else if (reader.NodeType != XmlNodeType.EndElement && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
		{
			ShapeReader.ReadAdjustValues(reader, textBox, context, drawingContext);
		}
		// The reader stays where it is when it already sits on a node with the compared name;
		// otherwise one more Read steps forward.
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
		{
			reader.Read();
		}
	}

	/// <summary>
	/// Collects name-and-value pairs from the matching children into shape.AdjustValueList, keeping
	/// document order. Matching children without the first attribute add nothing.
	/// </summary>
	private static void ReadAdjustValues(XmlReader reader, ITextBox textBox, ReadContext context, DrawingContext drawingContext)
	{
		if (reader == null)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		if (textBox == null)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		reader.Read();
		XlsTextBoxShape shape = (XlsTextBoxShape)textBox;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
			{
				// The second attribute is read with no success check. If it is missing, the reader
				// stays on the first attribute and value2 repeats the first value.
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
				{
					string value = reader.Value;
					reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
					string value2 = reader.Value;
					AdjustValue item = new AdjustValue(value, value2);
					shape.AdjustValueList.Add(item);
				}
				// Read from the attribute moves to the node after this entry's start tag: the next
				// sibling when the entry is empty, or its first child when it is not.
				reader.Read();
			}
			else
			{
				// Anything else, whitespace included, is skipped, and the loop ends at the list's
				// end tag.
				reader.Skip();
			}
		}
		// Consumes the list's end tag, so the caller continues after the list.
		reader.Read();
	}

	/// <summary>
	/// Builds a Rectangle from two child elements: the first gives x and y, the second gives width
	/// and height. An empty element yields Rectangle.Empty. Any value that is missing stays 0, so a
	/// missing size child gives a zero-sized rectangle at the read position.
	/// </summary>
	private static Rectangle ReadCoordinates(XmlReader reader)
	{
		Rectangle rectangle = Rectangle.Empty;
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return rectangle;
		}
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
			string localName;
			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
				{
					// XmlConvert.ToInt32 throws on text that is not an integer or lies outside the
					// Int32 range.
					x = XmlConvert.ToInt32(reader.Value);
				}
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
				{
					y = XmlConvert.ToInt32(reader.Value);
				}
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
				{
					width = XmlConvert.ToInt32(reader.Value);
				}
				if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
				{
					height = XmlConvert.ToInt32(reader.Value);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// The rectangle is built only after all children are read, so the order of the two
		// children does not matter.
		rectangle = new Rectangle(x, y, width, height);
		// Consumes the end tag, leaving the reader after this element for the caller.
		reader.Read();
		return rectangle;
	}

	/// <summary>
	/// Rebuilds the text box's rich text from paragraph children. It also applies a lock flag and
	/// body settings, and ignores the list style. Text is appended to the existing RichTextString,
	/// so any text already there stays in front.
	/// </summary>
	private static void ReadTextBody(XmlReader reader, ReadContext context, ITextBox textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		MellaRio.Core.Spreadsheet.RichTextString rstring = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
		// When present, the lock attribute is parsed as an XML boolean and sets IsTextLocked.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			textBox.IsTextLocked = XmlConvert.ToBoolean(reader.Value);
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				ShapeReader.ReadBodyProperties(reader, rstring, textBox);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				ShapeReader.ReadListStyle(reader, rstring);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				ShapeReader.ReadParagraph(reader, textBox, context);
			}
			else
			{
				reader.Skip();
			}
		}
		// Normalize runs once, after every paragraph has been appended, and before the reader
		// steps past the body's end tag.
		rstring.TextObject.Normalize();
		reader.Read();
	}

	/// <summary>
	/// Copies every attribute of the element into a dictionary keyed by local name. Two of them are
	/// applied to the text box, one is dropped, and the rest are kept on the TextBoxShapeBase as
	/// UnknownBodyProperties. Child elements are never read.
	/// </summary>
	private static void ReadBodyProperties(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString rstring, ITextBox textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		if (rstring == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		if (reader.HasAttributes)
		{
			Dictionary<string, string> attributes = new Dictionary<string, string>();
			reader.MoveToFirstAttribute();
			int index = 0;
			// The count is taken up front, so the loop visits each attribute exactly once. If two
			// attributes share a local name in different namespaces, the later one overwrites the
			// earlier.
			int count = reader.AttributeCount;
			while (index < count)
			{
				attributes[reader.LocalName] = reader.Value;
				reader.MoveToNextAttribute();
				index++;
			}
			if (attributes.ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
			{
				// Applied attributes are removed, so UnknownBodyProperties ends up holding only
				// what this method did not handle.
				ShapeReader.SetVerticalAlignment(attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)], textBox);
				attributes.Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
			}
			if (attributes.ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
			{
				ShapeReader.SetTextRotation(attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)], textBox);
				attributes.Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
			}
			// This attribute is dropped without being applied, so it is kept neither on the text
			// box nor in UnknownBodyProperties.
			attributes.Remove(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
			(textBox as TextBoxShapeBase).UnknownBodyProperties = attributes;
		}
		// Returning to the element first makes Skip move past the whole element rather than acting
		// on the last attribute.
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Enum.Parse is case-sensitive here, and throws ArgumentException for a name not defined in
	/// XLSXTextRotation. The cast then carries the value over by its underlying number, so the two
	/// enums must line up value for value.
	/// </summary>
	private static void SetTextRotation(string value, ITextBox textBox)
	{
		XLSXTextRotation xlsxtextRotation = (XLSXTextRotation)Enum.Parse(typeof(XLSXTextRotation), value, false);
		textBox.TextRotation = (TextRotationType)xlsxtextRotation;
	}

	/// <summary>
	/// Same conversion pattern as SetTextRotation: a case-sensitive parse into XLSXCommentVAlign,
	/// then a numeric cast into CommentVAlignType.
	/// </summary>
	private static void SetVerticalAlignment(string value, ITextBox textBox)
	{
		XLSXCommentVAlign xlsxcommentVAlign = (XLSXCommentVAlign)Enum.Parse(typeof(XLSXCommentVAlign), value, false);
		textBox.VAlignment = (CommentVAlignType)xlsxcommentVAlign;
	}

	/// <summary>
	/// Only checks its arguments and the element name, then skips the element. List style content
	/// is never stored in the rich text.
	/// </summary>
	private static void ReadListStyle(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString rstring)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (rstring == null)
		{
			throw new ArgumentNullException("rstring");
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		reader.Skip();
	}

	/// <summary>
	/// Appends one paragraph's runs, breaks and fields to the shared RichTextString. A separator
	/// goes in front when earlier text exists, and a trailing break is dropped from the final
	/// paragraph.
	/// </summary>
	private static void ReadParagraph(XmlReader reader, ITextBox textBox, ReadContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		}
		MellaRio.Core.Spreadsheet.RichTextString rstring = textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString;
		string text = rstring.Text;
		// A separator is appended only when text already exists and does not already end with it,
		// so the first paragraph gets none and paragraphs never get two. It uses the font of the
		// last existing character.
		if (text != null && text.Length != 0 && !text.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			rstring.AppendText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), rstring.GetFont(text.Length - 1));
		}
		reader.Read();
		// Records whether the last handled child was a line break. Every other kind of child
		// resets it.
		bool endsWithBreak = false;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				ShapeReader.ReadParagraphProperties(reader, textBox, context);
				endsWithBreak = false;
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				endsWithBreak = false;
				ShapeReader.ReadTextRun(reader, rstring, context, textBox);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				endsWithBreak = true;
				ShapeReader.ReadLineBreak(reader, rstring, context, textBox);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				endsWithBreak = false;
				ShapeReader.ReadTextField(reader, textBox, context);
			}
			else
			{
				reader.Skip();
			}
		}
		// Clears the flag at the end of the paragraph, so the DefRpr fallback in ReadTextRun does
		// not carry over into runs of later paragraphs.
		if (((XlsTextBoxShape)textBox).UseDefaultRunProperties)
		{
			((XlsTextBoxShape)textBox).UseDefaultRunProperties = false;
		}
		// Steps past the paragraph's end tag. The next node then shows whether another paragraph
		// follows.
		reader.Read();
		// The check below applies when no sibling with the compared name follows, which treats
		// this as the last paragraph.
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) || reader.NodeType == XmlNodeType.EndElement)
		{
			if (endsWithBreak && rstring.Text != null && rstring.Text.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
			{
				// When the last paragraph ended with a break, the break's trailing separator is
				// cropped off, so the text does not end with an extra empty line.
				rstring.Crop(0, rstring.Text.Length - 1);
			}
		}
	}

	/// <summary>
	/// Stores the field's id and type attributes on the shape, then appends the field's text in the
	/// font from its run properties. Nothing is appended unless both the font and the text were
	/// found.
	/// </summary>
	private static void ReadTextField(XmlReader reader, ITextBox textBox, ReadContext context)
	{
		XlsTextBoxShape xlsTextBoxShape = textBox as XlsTextBoxShape;
		if (xlsTextBoxShape == null)
		{
			return;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
		{
			xlsTextBoxShape.TextFieldId = reader.Value;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
		{
			xlsTextBoxShape.TextFieldType = reader.Value;
		}
		reader.Read();
		IFont font = null;
		string value = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				// The font is built from this field's own run properties; DefRpr and the default
				// font are not used as fallbacks here.
				font = ShapeReader.ReadRunProperties(reader, xlsTextBoxShape.RichText as MellaRio.Core.Spreadsheet.RichTextString, context, textBox);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				// ReadElementContentAsString returns the element's text and moves the reader past
				// its end tag.
				value = reader.ReadElementContentAsString();
				reader.Read();
			}
			else
			{
				reader.Skip();
			}
		}
		// Skips the field's end tag, so the caller continues after the field.
		reader.Skip();
		if (font != null && value != null)
		{
			(xlsTextBoxShape.RichText as MellaRio.Core.Spreadsheet.RichTextString).AppendText(value, font);
		}
	}

	/// <summary>
	/// The break element is read as run properties: its attributes and children give the font, and
	/// ReadRunProperties' final Skip moves past it. A fixed string is then appended in that font.
	/// </summary>
	private static void ReadLineBreak(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString rstring, ReadContext context, ITextBox textBox)
	{
		IFont font = ShapeReader.ReadRunProperties(reader, rstring, context, textBox);
		rstring.AppendText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), font);
	}

	/// <summary>
	/// Reads the first child's attribute as a float into LineSpacing, but only while LineSpacing is
	/// still -1, which serves as the unset value. So the first paragraph that gives a spacing
	/// decides it for the whole text box.
	/// </summary>
	private static void ReadLineSpacing(XmlReader reader, TextBoxShapeBase textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
		}
		// Moves onto the first node inside the element. Only that node is examined.
		reader.Read();
		if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) && reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) && textBox.LineSpacing == -1f)
		{
			textBox.LineSpacing = float.Parse(reader.Value);
		}
		// Skips that first child; the caller's following Read then steps on from there.
		reader.Skip();
	}

	/// <summary>
	/// Sets horizontal alignment from an optional attribute, then reads the children. Line spacing
	/// goes to ReadLineSpacing, and the run-properties child is parsed and stored as the shape's
	/// DefRpr, the fallback font used by ReadTextRun.
	/// </summary>
	private static void ReadParagraphProperties(XmlReader reader, ITextBox textBox, ReadContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
		{
			// The parse is case-sensitive and throws for names not defined in XLSXCommentHAlign.
			// The cast maps by underlying number into CommentHAlignType.
			XLSXCommentHAlign xlsxcommentHAlign = (XLSXCommentHAlign)Enum.Parse(typeof(XLSXCommentHAlign), reader.Value, false);
			textBox.HAlignment = (CommentHAlignType)xlsxcommentHAlign;
		}
		// Back on the element, so that IsEmptyElement gives a true answer.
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
				string localName;
				if ((localName = reader.LocalName) == null)
				{
					reader.Skip();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
				{
					// The casts require the text box to be a TextBoxShapeBase here and an
					// XlsTextBoxShape for DefRpr.
					ShapeReader.ReadLineSpacing(reader, (TextBoxShapeBase)textBox);
					reader.Read();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
				{
					((XlsTextBoxShape)textBox).DefRpr = ShapeReader.ReadRunProperties(reader, textBox.RichText as MellaRio.Core.Spreadsheet.RichTextString, context, textBox);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// For an empty element this skips the element itself; otherwise it skips past the end tag
		// where the loop stopped.
		reader.Skip();
	}

	/// <summary>
	/// Collects one run's font and text, then appends the text with the first font available. The
	/// order is the run's own properties, then DefRpr if UseDefaultRunProperties is set, then the
	/// rich string's DefaultFont.
	/// </summary>
	private static void ReadTextRun(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString rstring, ReadContext context, ITextBox textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
		if (rstring == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
		}
		reader.Read();
		string text = null;
		IFont font = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				// Each run properties child builds a new font; if there are several, the last one
				// wins.
				font = ShapeReader.ReadRunProperties(reader, rstring, context, textBox);
			}
			else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
			{
				(reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
				// The reader must be an XmlTextReader, because its WhitespaceHandling is switched
				// to All while the text is read and then back to Significant. This keeps text made
				// only of spaces instead of losing it.
				string content = reader.ReadElementContentAsString();
				(reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.Significant;
				text = content;
			}
			else
			{
				reader.Skip();
			}
		}
		// Empty or missing run text is replaced by a fixed string, so every run still appends
		// something.
		if (text == null || text.Length == 0)
		{
			text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		}
		if (font == null && ((XlsTextBoxShape)textBox).UseDefaultRunProperties)
		{
			font = ((XlsTextBoxShape)textBox).DefRpr;
		}
		if (font == null)
		{
			font = rstring.DefaultFont;
		}
		rstring.AppendText(text, font);
		// Consumes the run's end tag, leaving the reader after the run for ReadParagraph.
		reader.Read();
	}

	/// <summary>
	/// Returns a new font for every call, starting from the workbook's first inner font. For
	/// XlsPrstGeomShape boxes, the colour comes from the shape's style entries. The font is then
	/// overridden by bold, italic, strike, size, language and underline attributes, and by child
	/// elements for font names and fill colour. The reader is always left past the element.
	/// </summary>
	private static MellaRio.Core.Spreadsheet.XlsFont ReadRunProperties(XmlReader reader, MellaRio.Core.Spreadsheet.RichTextString rstring, ReadContext context, ITextBox textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (rstring == null)
		{
			throw new ArgumentNullException("rString");
		}
		MellaRio.Core.Spreadsheet.XlsWorkbook workbook = rstring.Workbook;
		// The first inner font is the base, so any property this element does not set keeps that
		// font's value.
		MellaRio.Core.Spreadsheet.XlsFont xlsFont = (MellaRio.Core.Spreadsheet.XlsFont)workbook.CreateFont(workbook.InnerFonts[0], false);
		if (textBox is XlsPrstGeomShape)
		{
			XlsTextBoxShape shape = (XlsTextBoxShape)textBox;
			// With no style entry under the key, the text is white.
			if (!shape.StyleProperties.ContainsKey(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
			{
				xlsFont.Color = Color.White;
			}
			else if (string.IsNullOrEmpty(shape.StyleProperties[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)].ColorValue()))
			{
				// An entry with an empty colour value gives its colour through GetColor instead of
				// a scheme name.
				xlsFont.Color = shape.StyleProperties[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)].GetColor();
			}
			else
			{
				// Stays 0 when the name is not in the table, so unknown names fall back to theme
				// colour 0.
				int colorIndex = 0;
				string colorName = shape.StyleProperties[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)].ColorValue();
				if (colorName != null)
				{
					if (ValueMaps.SchemeColorNames == null)
					{
						// Twelve fixed names map to cases 0 to 11. The capacity matches, and the
						// table is shared across calls once built.
						ValueMaps.SchemeColorNames = new Dictionary<string, int>(12)
						{
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								0
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								1
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								2
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								3
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								4
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								5
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								6
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								7
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								8
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								9
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								10
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3),
								11
							}
						};
					}
					int num;
					if (ValueMaps.SchemeColorNames.TryGetValue(colorName, out num))
					{
						// Cases 0 and 1 swap, so 0 gives theme colour 1 and 1 gives theme colour
						// 0. Cases 2 and 3 swap in the same way. Cases 4 to 11 map to the same
						// theme index.
						switch (num)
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
							colorIndex = 4;
							break;
						case 5:
							colorIndex = 5;
							break;
						case 6:
							colorIndex = 6;
							break;
						case 7:
							colorIndex = 7;
							break;
						case 8:
							colorIndex = 8;
							break;
						case 9:
							colorIndex = 9;
							break;
						case 10:
							colorIndex = 10;
							break;
						case 11:
							colorIndex = 11;
							break;
						}
					}
				}
				xlsFont.Color = workbook.GetThemeColor(colorIndex);
			}
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			xlsFont.IsBold = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			xlsFont.IsItalic = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			// Any value other than one fixed string turns strikethrough on, and that value is kept
			// as the strike type.
			xlsFont.IsStrikethrough = (reader.Value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
			if (xlsFont.IsStrikethrough)
			{
				xlsFont.StrikethroughType = reader.Value;
			}
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			// Size is given in hundredths of a point. For example, 1100 becomes 11.0, and 1050
			// becomes 10.5. int.Parse throws on text that is not a whole number.
			xlsFont.Size = int.Parse(reader.Value) / 100d;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			xlsFont.Language = reader.Value;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			xlsFont.AltLanguage = reader.Value;
		}
		// Only two fixed values set single or double underline. Any other value leaves the base
		// font's underline unchanged.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				xlsFont.Underline = FontUnderlineType.Single;
			}
			else if (reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				xlsFont.Underline = FontUnderlineType.Double;
			}
		}
		// Returns to the element so that IsEmptyElement is correct after reading attributes.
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
				string localName;
				if ((localName = reader.LocalName) == null)
				{
					reader.Skip();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					// HasLatin is set even when the child has no name attribute.
					xlsFont.HasLatin = true;
					if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
					{
						xlsFont.FontName = reader.Value;
						xlsFont.HasCustomFontName = true;
						reader.MoveToElement();
					}
					reader.Skip();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					xlsFont.HasEastAsianFont = true;
					if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
					{
						if (reader.Value != null)
						{
							xlsFont.FontEAName = reader.Value;
							xlsFont.HasCustomFontName = true;
							// The East Asian name also becomes the main font name, but only when
							// none was set yet and IsEastAsianFontName accepts it.
							if (xlsFont.FontName == null && ShapeReader.IsEastAsianFontName(xlsFont.FontEAName))
							{
								xlsFont.FontName = xlsFont.FontEAName;
							}
						}
						reader.MoveToElement();
					}
					reader.Skip();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					xlsFont.HasCsFont = true;
					if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
					{
						if (reader.Value != null)
						{
							xlsFont.FontCSName = reader.Value;
							// The complex-script name counts as a custom font name only when no
							// main font name exists.
							if (xlsFont.FontName == null)
							{
								xlsFont.HasCustomFontName = true;
							}
						}
						reader.MoveToElement();
					}
					reader.Skip();
				}
				else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
				{
					if (textBox is XlsPrstGeomShape)
					{
						((XlsPrstGeomShape)textBox).IsTextHasFill = true;
					}
					int alpha;
					// The colour is read into the font's OColor together with its alpha, in
					// thousandths of a percent.
					ShapeXmlHelper.ReadColor(reader, context, xlsFont.OColor, out alpha);
					// Alpha is rounded to two decimals, scaled to 0 to 255 and truncated. For
					// example, 50000 gives 0.5 * 255 = 127.5, which becomes 127, and 100000 gives
					// 255.
					int num = (int)(Math.Round(alpha / 100000d, 2) * 255d);
					Color color = xlsFont.OColor.AsArgb(workbook);
					xlsFont.OColor.SetArgbColor(Color.FromArgb((byte)num, color.R, color.G, color.B));
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Moves past the empty element, or past the end tag where the child loop stopped.
		reader.Skip();
		return xlsFont;
	}

	/// <summary>
	/// Compares three characters starting at index 1 of the name with each of two fixed strings,
	/// ordinally, and accepts a match with either. Null, empty and one-character names are rejected
	/// before any comparison.
	/// </summary>
	private static bool IsEastAsianFontName(string fontName)
	{
		return !string.IsNullOrEmpty(fontName) && fontName.Length > 1 && (string.Compare(fontName, 1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 0, 3) == 0 || string.Compare(fontName, 1, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 0, 3) == 0);
	}

	/// <summary>
	/// Fills a line format from the element's width and style attributes and its children.
	/// Afterwards the line is solid when it is empty or has a colour child. The final Read moves
	/// past the element in both the empty and the non-empty case.
	/// </summary>
	private static void ReadLineFormat(XmlReader reader, XlsShapeLineFormat line, bool isNested, ReadContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (line == null)
		{
			throw new ArgumentNullException("line");
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		// Captured before any attribute is visited, because IsEmptyElement is false while the
		// reader sits on an attribute.
		bool isEmpty = reader.IsEmptyElement;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			// Width is converted at 12700 units per point. For example, 12700 gives 1.0 and 25400
			// gives 2.0. int.Parse throws on text that is not a whole number.
			double weight = int.Parse(reader.Value) / 12700d;
			line.Weight = weight;
		}
		else if (line.Parent is XlsPrstGeomShape)
		{
			// Without a width attribute, lines whose parent is an XlsPrstGeomShape get 2; other
			// lines keep their current weight.
			line.Weight = 2d;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			// Case-sensitive parse into XLSXShapeLineStyle, then a numeric cast into
			// ShapeLineStyleType.
			XLSXShapeLineStyle lineStyle = (XLSXShapeLineStyle)Enum.Parse(typeof(XLSXShapeLineStyle), reader.Value, false);
			line.Style = (ShapeLineStyleType)lineStyle;
		}
		// Set when the line should end up solid: either the element is empty, or it has a colour
		// child.
		bool flag = false;
		if (isEmpty)
		{
			flag = true;
			// An empty line element means no line fill at all.
			line.NoFill = true;
		}
		else
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string localName;
				int num;
				if ((localName = reader.LocalName) != null)
				{
					// The seven-entry table is built once, when the shared field is still null,
					// and drives the switch below.
					if (ValueMaps.LineElements == null)
					{
						ValueMaps.LineElements = new Dictionary<string, int>(7)
						{
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
								0
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
								1
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
								2
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
								3
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
								4
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
								5
							},
							{
								MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14),
								6
							}
						};
					}
					if (ValueMaps.LineElements.TryGetValue(localName, out num))
					{
						switch (num)
						{
						case 0:
							// Zero weight and NoFill together mark the line as invisible. Read
							// steps over this child, so the child is expected to be empty.
							line.Weight = 0d;
							line.NoFill = true;
							reader.Read();
							break;
						case 1:
							line.IsRound = true;
							reader.Skip();
							break;
						case 2:
						{
							OColor oColor = new OColor(ExcelColors.None);
							int alpha;
							// Reads the colour and its alpha into a new OColor, which is then
							// converted to ARGB through the line's workbook.
							ShapeXmlHelper.ReadColor(reader, context, oColor, out alpha);
							line.ForeColor = oColor.AsArgb(line.Workbook);
							// Alpha is in thousandths of a percent. For example, alpha 100000
							// gives transparency 0, and alpha 25000 gives 0.75.
							line.Transparency = 1f - alpha / 100000f;
							flag = true;
							break;
						}
						case 3:
							ShapeXmlHelper.ReadLineDash(reader);
							break;
						case 4:
							reader.Skip();
							break;
						case 5:
							// ReadHeadEnd and ReadTailEnd only read attributes, so the Skip after
							// each one moves the reader past the element.
							ShapeReader.ReadHeadEnd(reader, line, isNested, context);
							reader.Skip();
							break;
						case 6:
							ShapeReader.ReadTailEnd(reader, line, isNested, context);
							reader.Skip();
							break;
						}
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		if (flag)
		{
			line.DashStyle = ShapeDashLineStyleType.Solid;
		}
		// Steps past the empty element, or past the end tag where the child loop stopped.
		reader.Read();
	}

	/// <summary>
	/// Sets the start arrowhead's length, style and width from three optional attributes, each
	/// parsed by ArrowParser. The reader is not advanced here; the caller skips the element.
	/// </summary>
	private static void ReadHeadEnd(XmlReader reader, XlsShapeLineFormat line, bool isNested, ReadContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (line == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
		{
			line.BeginArrowheadLength = ShapeReader.ArrowParser.ParseArrowLength(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
		{
			line.BeginArrowHeadStyle = ShapeReader.ArrowParser.ParseArrowStyle(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
		{
			line.BeginArrowheadWidth = ShapeReader.ArrowParser.ParseArrowWidth(reader.Value);
		}
	}

	/// <summary>
	/// The end-of-line counterpart of ReadHeadEnd, setting the end arrowhead's length, style and
	/// width. It leaves the reader for the caller to skip.
	/// </summary>
	private static void ReadTailEnd(XmlReader reader, XlsShapeLineFormat line, bool isNested, ReadContext context)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (line == null)
		{
			throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			line.EndArrowheadLength = ShapeReader.ArrowParser.ParseArrowLength(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			line.EndArrowHeadStyle = ShapeReader.ArrowParser.ParseArrowStyle(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			line.EndArrowheadWidth = ShapeReader.ArrowParser.ParseArrowWidth(reader.Value);
		}
	}

	/// <summary>
	/// Turns arrowhead attribute strings into the shape enums. A null or unrecognized value falls
	/// back to a medium size, or to no arrow for the style.
	/// </summary>
	private class ArrowParser
	{
		/// <summary>
		/// Three fixed strings map to long, medium and short; any other value gives medium.
		/// </summary>
		internal static ShapeArrowLengthType ParseArrowLength(string value)
		{
			if (value != null)
			{
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					return ShapeArrowLengthType.ArrowHeadLong;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					return ShapeArrowLengthType.ArrowHeadMedium;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					return ShapeArrowLengthType.ArrowHeadShort;
				}
			}
			return ShapeArrowLengthType.ArrowHeadMedium;
		}

		/// <summary>
		/// Six fixed names map to cases 0 to 5 through a shared table built on first use. Unknown
		/// names and null give LineNoArrow.
		/// </summary>
		internal static ShapeArrowStyleType ParseArrowStyle(string value)
		{
			if (value != null)
			{
				if (ValueMaps.ArrowStyleNames == null)
				{
					ValueMaps.ArrowStyleNames = new Dictionary<string, int>(6)
					{
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
							0
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
							1
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
							2
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
							3
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
							4
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9),
							5
						}
					};
				}
				int num;
				if (ValueMaps.ArrowStyleNames.TryGetValue(value, out num))
				{
					switch (num)
					{
					case 0:
						return ShapeArrowStyleType.LineArrow;
					case 1:
						return ShapeArrowStyleType.LineArrowDiamond;
					case 2:
						return ShapeArrowStyleType.LineNoArrow;
					case 3:
						return ShapeArrowStyleType.LineArrowOval;
					case 4:
						return ShapeArrowStyleType.LineArrowStealth;
					case 5:
						return ShapeArrowStyleType.LineArrowOpen;
					}
				}
			}
			return ShapeArrowStyleType.LineNoArrow;
		}

		/// <summary>
		/// Three fixed strings map to wide, medium and narrow; any other value gives medium.
		/// </summary>
		internal static ShapeArrowWidthType ParseArrowWidth(string value)
		{
			if (value != null)
			{
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					return ShapeArrowWidthType.ArrowHeadWide;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					return ShapeArrowWidthType.ArrowHeadMedium;
				}
				if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
				{
					return ShapeArrowWidthType.ArrowHeadNarrow;
				}
			}
			return ShapeArrowWidthType.ArrowHeadMedium;
		}
	}
}
