/*
 * Reads a nested XML fragment with an XmlTextReader into a PivotField2 and the shared context2
 * object. ReadWorksheetRoot walks child elements in the main namespace and hands each match to
 * ReadEntry, which attaches a new CellFormat2 to the cell and passes it through ReadChildEntries
 * to ReadItem; each ReadItem call appends a CellFormat and gathers integer references.
 * ReadSheetView separately fills the cell caption, hidden state, width and two context2 flags.
 * Every method consumes its whole element, so the caller's loop resumes on the next sibling.
 */
using System;
using System.Collections;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader2
{
	private void ReadSheetView(XmlTextReader reader, PivotField2 cell)
	{
		// This key is passed to every RecordTableEnumerator.b call in the method.
		int key = 1;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Attributes with a namespace are ignored; only unqualified ones are compared.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", key))
				{
					cell.Caption = reader.Value;
				}
			}
			// Moves back from the last attribute to the element, so IsEmptyElement and Read act on
			// the element itself.
			reader.MoveToElement();
		}
		// An empty element has no end tag, so ReadEndElement would throw; Skip steps past it
		// instead.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		// Every child is consumed whole by Skip or a nested reader, so the first EndElement
		// reached is this element's own end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace, comments and processing instructions.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				string hidden = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (hidden.Equals(RecordTableEnumerator.b("", key)))
				{
					cell.SetHidden(true);
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				string width = reader.GetAttribute(RecordTableEnumerator.b("", key));
				cell.Settings.Width = ValueFormatter.ParseMeasure(width);
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				string flag = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (flag.Equals(RecordTableEnumerator.b("", key)))
				{
					// These flags go to the shared context2, not to the cell.
					context2.IsEnabled = true;
				}
				// IsCompressed is assigned on both branches, so each read overwrites any earlier
				// value, while IsEnabled is only ever set to true here.
				flag = reader.GetAttribute(RecordTableEnumerator.b("", key));
				if (flag.Equals(RecordTableEnumerator.b("", key)))
				{
					context2.IsCompressed = true;
				}
				else
				{
					context2.IsCompressed = false;
				}
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the end tag and leaves the reader on the node after this element.
		reader.ReadEndElement();
	}

	private void ReadWorksheetRoot(XmlTextReader reader, PivotField2 cell)
	{
		int key = 3;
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
			// ReferenceEquals compares identity, so a match needs MainNamespaceUri to be the same
			// string instance the reader returns; an equal but separate string does not match.
			if (object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
				{
					ReadEntry(reader, cell);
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
		reader.ReadEndElement();
	}

	private void ReadEntry(XmlTextReader reader, PivotField2 cell)
	{
		int key = 5;
		// The format is attached before parsing, so even an empty element replaces any earlier
		// cell.Format with a fresh one.
		CellFormat2 format = new CellFormat2();
		cell.Format = format;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", key))
				{
					if (reader.Value == RecordTableEnumerator.b("", key))
					{
						format.SetEnabled(true);
					}
					else
					{
						format.SetEnabled(false);
					}
				}
				else if (name == RecordTableEnumerator.b("", key))
				{
					format.Level = (byte)ValueFormatter.ParseByteValue(reader.Value);
				}
			}
			reader.MoveToElement();
		}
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
			if (object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
				{
					ReadChildEntries(reader, format, cell);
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
		reader.ReadEndElement();
	}

	private void ReadChildEntries(XmlTextReader reader, CellFormat2 format, PivotField2 cell)
	{
		int key = 6;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// There is no namespace test here; any node that is not a matching element is skipped.
			if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
			{
				ReadItem(reader, format, cell);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	private void ReadItem(XmlTextReader reader, CellFormat2 format, PivotField2 cell)
	{
		int key = 13;
		// The item is added to format.Items before its attributes are read, so every matching
		// element yields one entry.
		CellFormat item = new CellFormat();
		format.Items.Add(item);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == RecordTableEnumerator.b("", key))
				{
					item.SetValue((ushort)ValueFormatter.ParseUInt16Value(reader.Value));
					// A value of 65534 is not registered and gets align 8. Other values are
					// registered with context2.PrimaryRecords and aligned by Mode: Rows 1, Columns
					// 2, Pages 4. Any other mode leaves the align unset. For example, value 3 in
					// Columns mode registers 3 and sets align 2.
					if (item.Value() != 65534)
					{
						context2.PrimaryRecords().Register((int)item.Value());
						if (cell.Mode == LayoutMode.Rows)
						{
							item.SetHorizontalAlign((byte)1);
						}
						else if (cell.Mode == LayoutMode.Columns)
						{
							item.SetHorizontalAlign((byte)2);
						}
						else if (cell.Mode == LayoutMode.Pages)
						{
							item.SetHorizontalAlign((byte)4);
						}
					}
					else
					{
						item.SetHorizontalAlign((byte)8);
					}
				}
				else if (name == RecordTableEnumerator.b("", key))
				{
					if (reader.Value == RecordTableEnumerator.b("", key))
					{
						// The styled flag is only cleared on a match and is otherwise left as
						// constructed.
						item.SetStyled(false);
					}
				}
			}
			reader.MoveToElement();
		}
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
			if (object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("", key) && reader.NodeType == XmlNodeType.Element)
				{
					string text = reader.GetAttribute(RecordTableEnumerator.b("", key));
					// Each child's integer goes both to the cell and to item.Extras.
					int reference = ValueFormatter.ParseInt32(text);
					cell.AddReference(reference);
					if (item.Extras == null)
					{
						// Extras is created on first use, so items without such children keep
						// Extras null.
						item.Extras = new ArrayList();
					}
					item.Extras.Add(reference);
					reader.Skip();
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
		reader.ReadEndElement();
	}
}
