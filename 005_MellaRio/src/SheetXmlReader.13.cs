/*
 * Turns one shape element of sheet XML into a ShapeProperties entry, plus a Record2 that holds the
 * shape's formula strings. ReadSheetElement creates the entry and adds its record to the shared
 * items list before reading any children. It then walks the child elements one at a time, picks a
 * branch by local name and skips any node it does not know; several branches also read the
 * workbook's color mode. A nested block goes to ReadChildElements, which sets Target and the data
 * binding. Both methods finish by consuming the closing tag with ReadEndElement.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	#region Utils

	/// <summary>
	/// Reads a shape element with its client data into a new entry.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="name"></param>
	private ShapeProperties ReadSheetElement(XmlTextReader reader, string name)
	{
		// The record is added to items before the body is read, so it stays registered even if a
		// later read throws partway through.
		ShapeProperties shape = CreateEntry(name);
		shape.Name = name;
		Record2 record = new Record2();
		record.Properties = shape;
		items.Add(record);
		// Read moves off the start tag onto the first child; the loop then runs until it reaches
		// the shape's own end tag.
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Text and other non-element nodes are skipped, so every pass moves the reader forward
			// and the loop cannot stall.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				record.MacroFormula = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				ReadValueElement(reader, shape);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string kindText = ReadStringValue(reader);
				// Kind is reset to Default only in standard or extended color mode and only for
				// one of the two matching texts; in every other case Kind keeps its prior value.
				if (ColorGroup.IsStandardMode(workbook.ColorModeValue()) || ColorGroup.IsExtendedMode(workbook.ColorModeValue()))
				{
					if (kindText == RecordTableEnumerator.Decode("", 9) || kindText == RecordTableEnumerator.Decode("", 9))
					{
						shape.Kind = ShapeKind.Default;
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode(" \u007f\u0019Z( 1(", 9) && !reader.IsEmptyElement)
			{
				// Vertical text is set before the body is read. In legacy mode the rotation
				// depends on the shape name, 90 for one name and 0 for another; any other name
				// keeps its rotation.
				shape.Drawing.SetVerticalText(true);
				if (workbook.ColorModeValue() == RecordKind2.Legacy)
				{
					if (name == RecordTableEnumerator.Decode("", 9))
					{
						shape.Drawing.SetRotation(90);
					}
					else if (name == RecordTableEnumerator.Decode("", 9))
					{
						shape.Drawing.SetRotation(0);
					}
				}
				ReadShapeBody(reader, shape.Drawing, false);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("*h", 9))
			{
				BorderInfo shadow = shape.Shadow;
				// A false result from ParseDefinedName resets the shadow's merge options to None;
				// a true result leaves them as they were.
				bool parsed = ParseDefinedName(reader, shape.ErrorBars);
				if (!parsed)
				{
					shadow.SetMergeOptions(MergeOptions.None);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("(|\u0002[I", 9))
			{
				BorderInfo glow = shape.Glow;
				bool parsed = ParseDefinedName(reader, shape.Trendlines);
				if (!parsed)
				{
					glow.SetMergeOptions(MergeOptions.None);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				// Both attributes are read before Skip, because Skip moves past the element. A
				// missing attribute leaves Children unchanged.
				string attribute = reader.GetAttribute(RecordTableEnumerator.Decode("", 9));
				if (attribute != null)
				{
					shape.Children.SetValue(attribute);
				}
				attribute = reader.GetAttribute(RecordTableEnumerator.Decode("", 9));
				if (attribute != null)
				{
					CellValueReader children = shape.Children;
					// Checked is true for any attribute value other than the one compared here.
					children.SetChecked(attribute != RecordTableEnumerator.Decode("", 9));
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("\u007f3\u00179G$?!]", 9))
			{
				string alteredText = ReadStringValue(reader);
				shape.IsAltered = alteredText == RecordTableEnumerator.Decode("", 9);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string alignText = ReadStringValue(reader);
				if (alignText != null)
				{
					shape.HorizontalAlign = CodeMapper.ParseAlignment(alignText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string alignText = ReadStringValue(reader);
				if (alignText != null)
				{
					shape.VerticalAlign = CodeMapper.ParseAlignment(alignText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string orientationText = ReadStringValue(reader);
				if (orientationText != null)
				{
					// The orientation is always stored. The extra step below switches off the
					// first render state only when all four conditions hold; the Count check keeps
					// GetItem(0) from running on an empty list.
					shape.Orientation = CodeMapper.ParseOrientation(orientationText);
					if (orientationText == RecordTableEnumerator.Decode("", 9)
						&& CodeMapper.IsBinaryOperand(workbook.ColorModeValue())
						&& shape.Kind == ShapeKind.Default
						&& workbook.renderState.Count > 0)
					{
						workbook.renderState.GetItem(0).SetActive(false);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9) && !reader.IsEmptyElement)
			{
				ReadTextElement(reader, shape.Labels);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("#l\fW^< 1+\u007f", 9))
			{
				RunWriter writer = ReadFillElement(reader);
				// The writer built from the fill element is applied to Children using the workbook
				// and the current style context.
				writer.Apply(shape.Children, workbook, styleContext);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				record.LinkFormula = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				record.RangeFormula = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				record.TextFormula = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string fillText = ReadStringValue(reader);
				if (fillText != null)
				{
					// A matching text gives None. Otherwise the shape name decides between Double
					// and Single. IsFixed is set for any present text, including the None case.
					if (fillText == RecordTableEnumerator.Decode("", 9))
					{
						shape.Fill = BorderStyle4.None;
					}
					else if (name == RecordTableEnumerator.Decode("", 9))
					{
						shape.Fill = BorderStyle4.Double;
					}
					else
					{
						shape.Fill = BorderStyle4.Single;
					}
					shape.IsFixed = true;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("6S?g", 9))
			{
				string checkedText = ReadStringValue(reader);
				if (checkedText != null)
				{
					shape.Children.SetValue(CodeMapper.ParseCheckState(checkedText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("\u007f$|\u0002]^) z", 9))
			{
				string enabledText = ReadStringValue(reader);
				if (enabledText != null)
				{
					shape.IsEnabled = CodeMapper.ParseFlag(enabledText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string scaleText = ReadStringValue(reader);
				if (scaleText != null)
				{
					double scale = CodeMapper.ParseInvariantDouble(scaleText);
					// A zero scale is ignored and the earlier Scale is kept: "0" changes nothing,
					// while "1.5" sets 1.5.
					if (scale != 0d)
					{
						shape.Scale = scale;
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("#\u007f\u0018[J 1", 9))
			{
				string alteredText = ReadStringValue(reader);
				if (alteredText != null)
				{
					shape.IsAltered = CodeMapper.ParseFlag(alteredText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("$g\u00125L9", 9))
			{
				string factorText = ReadStringValue(reader);
				if (factorText != null)
				{
					// Unlike Scale, Factor takes any parsed value, including zero.
					shape.Factor = CodeMapper.ParseInvariantDouble(factorText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string visibleText = ReadStringValue(reader);
				if (visibleText != null)
				{
					shape.IsVisible = CodeMapper.ParseFlag(visibleText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("?k:T0+6Rl@<", 9))
			{
				string valueText = ReadStringValue(reader);
				if (valueText != null)
				{
					shape.Children.SetValue(CodeMapper.ParseInvariantInt(valueText));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string startText = ReadStringValue(reader);
				if (startText != null)
				{
					shape.StartColumn = CodeMapper.ParseInvariantInt(startText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				string endText = ReadStringValue(reader);
				if (endText != null)
				{
					shape.EndColumn = CodeMapper.ParseInvariantInt(endText);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				record.GroupFormula = ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				// Visibility is stored as false first. ReadChildElements stores true once it reads
				// a non-empty binding element, so the final value records whether one was found.
				shape.StoreVisibility(false);
				ReadChildElements(reader, shape);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 9))
			{
				// Only an exact match makes the shape selectable; any other text, or none, gives
				// false.
				shape.IsSelectable = ReadStringValue(reader) == RecordTableEnumerator.Decode("", 9);
			}
			else
			{
				reader.Skip();
			}
		}

		// This consumes the shape's closing tag. The returned shape is the same object already
		// linked through the record in items.
		reader.ReadEndElement();
		return shape;
	}

	/// <summary>
	/// Reads the child elements of a shape's nested block.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="properties"></param>
	private void ReadChildElements(XmlTextReader reader, ShapeProperties properties)
	{
		// An empty element has no separate end tag, so it is skipped whole. ReadEndElement would
		// not find an end tag to consume.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("(\u007f\u0007N9", 19))
			{
				string value = ReadStringValue(reader);
				// Target is assigned whatever ParseTarget returns, even when the element yields no
				// text.
				properties.Target = CodeMapper.ParseTarget(value);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 19) && !reader.IsEmptyElement)
			{
				// Only a non-empty binding element is read, and only then is visibility stored as
				// true.
				ReadElement(reader, properties.DataBinding);
				properties.StoreVisibility(true);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	#endregion Utils
}
