/*
 * Reads one sheet's XML into the shared sheetBuilder: the element's attributes, its extent
 * attributes and its child records. ParseSheetElements sets a group of builder defaults, then
 * walks each attribute and sets the matching builder property, using CodeTranslator to turn values
 * into numbers, booleans or built-in formats. ParseExtent stores row and column limits; some
 * offsets are added to values that an earlier attribute set, so attribute order affects the
 * result. ParseRecords walks the child elements, hands matching ones to ReadCell and skips the
 * rest.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	/// <summary>
	/// Leaves the reader on the element itself, with its content unread, unless the element is
	/// empty, in which case the element is consumed.
	/// </summary>
	private void ParseSheetElements(XmlTextReader reader)
	{
		bool fixedSeen = false;
		// An empty element returns before the defaults below are applied, so the builder keeps its
		// prior state and the final SetFixed(false) is not reached.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Defaults are set before the attributes are read, so any attribute that is present
		// overrides them and an absent one leaves them in place.
		sheetBuilder.IsEnabled = true;
		sheetBuilder.set_Locked(false);
		sheetBuilder.SetHighlighted(true);
		fixedSeen = false;
		sheetBuilder.IsLocked2 = true;
		sheetBuilder.Slot = 1;
		if (reader.HasAttributes)
		{
			// Each pass moves the reader onto the next attribute; reader.Value then holds that
			// attribute's text.
			while (reader.MoveToNextAttribute())
			{
				string localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				// The attribute name is compared with strings from RecordTableEnumerator.b, the
				// first matching branch runs, and names that match no branch are ignored.
				if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.FieldSet.Code = reader.Value;
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					int position = CodeTranslator.ParseInt(reader.Value);
					sheetBuilder.Position = position;
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// Branches of this form act only when the value equals one particular string;
					// any other value leaves the default or earlier setting as it was.
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.IsLocked = true;
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.set_Locked(true);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.set_Protected(true);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.SetLocked(false);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.SetSelected(false);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.SetShadow(true);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0001\0\u0002\0亪嚮嬮汰姲〴", 19))
					{
						sheetBuilder.set_FlagState(ValueKind3.Active);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// The flag is raised whatever the value is, so an attribute with a
					// non-matching value calls neither SetFixed(true) nor the SetFixed(false) at
					// the end.
					fixedSeen = true;
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.SetFixed(true);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// Unlike the conditional branches, this passes the comparison result, so a
					// non-matching value actively clears the setting.
					sheetBuilder.SetGrouped(reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetMoveable(reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.SetAnchored(false);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.set_Expanded(reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetHidden(reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.IsEnabled = false;
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetTitle(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.SetReadOnly(true);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetCaption(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.FieldSet.Name = reader.Value;
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// When Bits is null the attribute's text is dropped.
					if (sheetBuilder.Bits != null)
					{
						sheetBuilder.Bits.Text = reader.Value;
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.IsVisible = true;
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.IsCompressed = true;
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					if (reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19))
					{
						sheetBuilder.SetPrinted(true);
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// Reading this attribute also sets IsSorted, alongside the parsed number.
					sheetBuilder.IsSorted = true;
					sheetBuilder.Version = CodeTranslator.ParseInt(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// IsHidden is set together with Level whenever this attribute appears,
					// whatever its number.
					sheetBuilder.IsHidden = true;
					sheetBuilder.Level = CodeTranslator.ParseInt(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// Replaces the default Slot of 1 set above.
					sheetBuilder.Slot = CodeTranslator.ParseInt(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.set_Description(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.set_Name(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// Compares against a different string from the other flag branches, and a
					// match clears the true default of IsLocked2.
					if (reader.Value == RecordTableEnumerator.b("\u0004\0\u0002\0今择們娲媴帶", 19))
					{
						sheetBuilder.IsLocked2 = false;
					}
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// The integer is mapped through ParseBuiltInFormat before it is applied as
					// formatting.
					sheetBuilder.ApplyFormatting(CodeTranslator.ParseBuiltInFormat(CodeTranslator.ParseInt(reader.Value)));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.set_Level(CodeTranslator.ParseInt(reader.Value));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					// Inverted: a matching value turns highlighting off, and any other value keeps
					// it on, as in the default.
					sheetBuilder.SetHighlighted(!(reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19)));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetVisible(reader.Value == RecordTableEnumerator.b("\u0004\0\u0002\0今择們娲媴帶", 19));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetSizeable(reader.Value == RecordTableEnumerator.b("\u0003\0\u0002\0太儬儮姰弲〴", 19));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.set_Title(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetTransparent(CodeTranslator.ParseBool(reader.Value));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetLinked(CodeTranslator.ParseBool(reader.Value));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetFrozen(CodeTranslator.ParseBool(reader.Value));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetDisplayed(CodeTranslator.ParseBool(reader.Value));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetEnabled(CodeTranslator.ParseBool(reader.Value));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.SetMarked(CodeTranslator.ParseBool(reader.Value));
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.HasValues = CodeTranslator.ParseBool(reader.Value);
				}
				else if (localName == RecordTableEnumerator.b("", 19))
				{
					sheetBuilder.HasStyles = CodeTranslator.ParseBool(reader.Value);
				}
			}
			// Returns the reader from the last attribute to the element node, as the caller
			// expects.
			reader.MoveToElement();
		}
		// When the attribute is absent, Fixed is set to false.
		if (!fixedSeen)
		{
			sheetBuilder.SetFixed(false);
		}
	}

	/// <summary>
	/// Always consumes the whole element, children included, whatever attributes it has.
	/// </summary>
	private void ParseExtent(XmlTextReader reader)
	{
		string localName = default(string);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				if (localName == RecordTableEnumerator.b("\u0005\0\t\0倪嚬卮弰娲䨴缶宸", 16))
				{
					// The four bounds values go to four builder fields; BaseRow and EndRow from
					// here act as bases for the offset attributes below.
					CellBounds bounds = CodeTranslator.ParseCellBounds(reader.Value);
					sheetBuilder.BaseRow = bounds.Left;
					sheetBuilder.EndRow = bounds.Right;
					sheetBuilder.BottomRow = bounds.Top;
					sheetBuilder.StartColumn = bounds.Bottom;
				}
				else if (localName == RecordTableEnumerator.b("\u0005\0\b\0刪剬卮到娲愴云嵶", 16))
				{
					// Relative to BaseRow: with BaseRow 5 and a value of "3", FirstIndex becomes
					// 8. If this attribute comes before the bounds one, the sum uses the earlier
					// BaseRow.
					sheetBuilder.FirstIndex = CodeTranslator.ParseInt(reader.Value) + sheetBuilder.BaseRow;
				}
				else if (localName == RecordTableEnumerator.b("\u0005\0\n\0倪圬央到䐲稴嚶我", 16))
				{
					sheetBuilder.BaseIndex = CodeTranslator.ParseInt(reader.Value) + sheetBuilder.BaseRow;
				}
				else if (localName == RecordTableEnumerator.b("\u0005\0\u0007\0偪倬椮夰缲愴云嵶", 16))
				{
					// This offset is added to EndRow, not BaseRow.
					sheetBuilder.ColumnOffset = CodeTranslator.ParseInt(reader.Value) + sheetBuilder.EndRow;
				}
			}
			reader.MoveToElement();
		}
		// Skip moves past the element and any children, so the caller resumes at the next sibling.
		reader.Skip();
	}

	/// <summary>
	/// Consumes the whole element, from start tag to end tag, reading each child element whose name
	/// matches as a cell.
	/// </summary>
	private void ParseRecords(XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Moves off the start tag onto the first child node.
		reader.Read();
		// The loop stops at the end tag of this element; non-matching nodes are passed over by
		// Skip.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Skips whitespace, comments and processing instructions so the name and type checks
			// see a content node.
			reader.MoveToContent();
			// The node-type check keeps an end tag that has the same name from being treated as a
			// cell.
			if (reader.LocalName == RecordTableEnumerator.b("", 6) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCell(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes this element's end tag, leaving the reader after the element.
		reader.ReadEndElement();
	}
}
