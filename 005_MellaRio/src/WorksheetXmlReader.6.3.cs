/*
 * Reads the nested XML under a worksheet cell entry and stores what it finds on a CellEntry, using
 * a forward-only XmlTextReader. Each method follows one pattern: step inside its element, loop
 * over the children until the matching end element, dispatch on LocalName to a nested reader or
 * skip unknown children, then consume the end tag. ReadSheetElement hands off to ReadStyleBlock,
 * which hands off to ReadColorElement, and to ReadStyleReference. ReadCollectionElement relies on
 * ReadStringQuad for multi-part values. Each method expects the reader on its start element and
 * leaves it just past that element, so the caller's loop can go on.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	private void ReadSheetElement(XmlTextReader reader, CellEntry entry)
	{
		// An empty element has no separate end tag for ReadEndElement to consume, so Skip alone
		// moves past it.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace, comments and processing instructions. Text
			// nodes that remain are not elements and are skipped below.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetText("", 9))
			{
				ReadStyleBlock(reader, entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 9))
			{
				// The flag is set only when the attribute exists and equals the expected text.
				// Otherwise the entry is left unchanged.
				if (reader.MoveToAttribute(RecordTableEnumerator.GetText("", 9)) && reader.Value == RecordTableEnumerator.GetText("", 9))
				{
					entry.SetApplied(true);
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 9))
			{
				if (reader.MoveToAttribute(RecordTableEnumerator.GetText("", 9)) && reader.Value == RecordTableEnumerator.GetText("", 9))
				{
					entry.SetInherited(true);
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 9))
			{
				ReadStyleReference(reader, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadStyleReference(XmlTextReader reader, CellEntry entry)
	{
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
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetText("", 3))
			{
				// ReadElementString takes the element's text and moves past its end tag, so no
				// Skip is needed in this branch.
				string name = reader.ReadElementString();
				// The name is looked up among the observers in the workbook's styles, and the
				// result is passed straight to the entry.
				Observer observer = workbook.GetStyles().GetObservers().Find(name);
				entry.SetObserver(observer);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadStyleBlock(XmlTextReader reader, CellEntry entry)
	{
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
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetText("", 7))
			{
				ReadColorElement(reader, entry);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadColorElement(XmlTextReader reader, CellEntry entry)
	{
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
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetText("", 18))
			{
				ColorValue color = ElementBinder.Bind(reader, new BindingOptions());
				// The bound color is stored only when it is non-empty and the entry's fill kind is
				// Solid. For any other fill kind the color is dropped.
				if (!color.IsEmpty() && entry.GetFormat().GetFill().GetKind() == CellKind.Solid)
				{
					entry.GetFormat().GetFill().GetPattern().Color = color;
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCellFormatFlags(XmlTextReader reader, CellEntry entry)
	{
		// The flags object is created before the empty-element check. This means even an empty
		// element leaves the fill holding a FormatFlags3 instance.
		OptionsHolder options = entry.GetFormat().GetFill().GetOptions();
		if (options.GetFlags() == null)
		{
			options.SetFlags(new FormatFlags3());
		}
		FormatFlags3 flags = options.GetFlags();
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
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetText("", 4))
			{
				string mode = ReadStringValue(reader);
				if (mode != null)
				{
					flags.Apply(ValueFormatter.ParseMode(mode));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 4))
			{
				string number = ReadStringValue(reader);
				if (number != null)
				{
					flags.Apply(ValueFormatter.ParseNumber(number));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 4))
			{
				string value = ReadStringValue(reader);
				// The result is true for any value other than the compared text, and that includes
				// a null value.
				flags.Apply(value != RecordTableEnumerator.GetText("", 4));
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 4))
			{
				string value = ReadStringValue(reader);
				flags.SetEnabled(value != RecordTableEnumerator.GetText("", 4));
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 4))
			{
				string value = ReadStringValue(reader);
				flags.SetActive(value != RecordTableEnumerator.GetText("", 4));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadCollectionElement(XmlTextReader reader, CellEntry entry)
	{
		CollectionTarget target;
		// An existing target is reused, and a new one is created only when the entry has none.
		if (entry.GetExistingTarget() != null)
		{
			target = entry.GetTarget();
		}
		else
		{
			target = entry.CreateTarget();
		}
		// There is no empty-element guard here. The caller must place the reader on a start
		// element that has content.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetText("", 8))
			{
				string kind = ReadStringValue(reader);
				// A child of this kind can swap the target partway through the element. Children
				// after it apply to the new target, while settings already made stay on the
				// earlier one.
				target = kind == RecordTableEnumerator.GetText("", 8) ? entry.CreateTarget() : entry.GetTarget();
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 8))
			{
				string reference = ReadStringValue(reader);
				if (reference != null)
				{
					target.SetSource(ValueFormatter.ParseReference(reference));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 8))
			{
				string style = ReadStringValue(reader);
				if (style != null)
				{
					target.SetOption(ValueFormatter.ParseStyle(style));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 8) && !reader.IsEmptyElement)
			{
				// Slot 0 is tried first. If SetSource throws, slot 1 is tried as a fallback. If
				// that also throws, the error is swallowed and the source is not set. Empty
				// elements are kept out by the guard above, because ReadStringQuad has no
				// empty-element check of its own.
				string[] sources = ReadStringQuad(reader);
				try
				{
					if (sources[0] != null)
					{
						target.SetSource(sources[0]);
					}
				}
				catch
				{
					try
					{
						if (sources[1] != null)
						{
							target.SetSource(sources[1]);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 8) && !reader.IsEmptyElement)
			{
				// This uses the same two-slot fallback as the source branch, but for the linked
				// source.
				string[] links = ReadStringQuad(reader);
				try
				{
					if (links[0] != null)
					{
						target.SetLinkedSource(links[0]);
					}
				}
				catch
				{
					try
					{
						if (links[1] != null)
						{
							target.SetLinkedSource(links[1]);
						}
					}
					catch (Exception)
					{
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 8))
			{
				string number = ReadStringValue(reader);
				if (number != null)
				{
					target.SetOption(ValueFormatter.ParseNumber(number));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 8))
			{
				string flag = ReadStringValue(reader);
				if (flag != null)
				{
					target.SetOption(flag != RecordTableEnumerator.GetText("", 8));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 8) && !reader.IsEmptyElement)
			{
				// The formula is read into whatever source the current target holds at this point
				// in the loop.
				ReadFormulaElement(reader, target.GetSource());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private string[] ReadStringQuad(XmlTextReader reader)
	{
		// Slots 0 to 2 start as null and slot 3 starts with preset text.
		string[] parts = new string[4];
		parts[3] = RecordTableEnumerator.GetText("", 5);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Empty child elements are skipped as well as non-elements, so the readers called
			// below always see content.
			if (reader.NodeType != XmlNodeType.Element || reader.IsEmptyElement)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.GetText("", 5)
				|| reader.LocalName == RecordTableEnumerator.GetText("", 5)
				|| reader.LocalName == RecordTableEnumerator.GetText("", 5))
			{
				// ReadFormulaParts replaces the whole array, so the preset slot 3 and any earlier
				// slot 0 survive only if that method carries them over.
				parts = ReadFormulaParts(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.GetText("", 5)
				|| reader.LocalName == RecordTableEnumerator.GetText("", 5))
			{
				// ReadInlineText receives the current array, and its result is stored in slot 0.
				parts[0] = ReadInlineText(reader, parts);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return parts;
	}
}
