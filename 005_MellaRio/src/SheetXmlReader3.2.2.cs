/*
 * Reads XML elements through an XmlTextReader and copies their attributes into records and flags
 * on a shared context object. ReadRowsSection walks its child elements and hands each matching one
 * to ReadRowElement. ReadRowElement builds a record in the names collection, fills its format from
 * attributes, can attach column properties, and passes nested matching elements to ReadItemList.
 * ReadCellElement takes a record from the values collection by index, appends it to the cells
 * collection and fills its value, while ReadWorkbookSection sets text and boolean flags on the
 * context. Every method leaves the reader past the element it was given.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class SheetXmlReader3
{
	/// <summary>
	/// Attributes are matched by local name only, and namespaced ones are ignored. The style,
	/// number, text and caption branches write into the record that the index branch creates, so
	/// the index attribute is expected to come first in document order.
	/// </summary>
	private void ReadCellElement(XmlTextReader A_0)
	{
		string a = null;
		CellRecord9 record = null;
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.NamespaceURI != "")
				{
					continue;
				}
				if ((a = A_0.LocalName) == null)
				{
					continue;
				}
				if (a == RecordTableEnumerator.b("㡪㕨㌶㐴㠲㴰㈮⬬截改搦道怦戢搠昞攜搚挘攖怔搒", 15))
				{
					int num3 = CodeMapper.ParseInvariantInt(A_0.Value);
					record.CellValue.StyleIndex = (short)num3;
					// The owner's style is cloned, so the cell stores its own copy rather than the
					// shared instance.
					record.CellValue.Style = record.Owner.GetStyle(num3).Clone();
				}
				else if (a == RecordTableEnumerator.b("用⁠∖㕄㭀㑂㐀㈾╼⅘♖◔︒㭐", 15))
				{
					int num2 = CodeMapper.ParseInvariantInt(A_0.Value);
					record = context2.Values().GetByIndex(num2);
					context2.Cells().Add(record);
					record.Format = new CellFormat3();
					record.CellValue = new CellValue7(record);
					record.Index = num2;
				}
				else if (a == RecordTableEnumerator.b("", 15))
				{
					record.CellValue.NumberValue = CodeMapper.ParseInvariantInt(A_0.Value);
				}
				else if (a == RecordTableEnumerator.b("⥪ℨ∶ㅴ㝲㙰㡮㙬㍪㉨∦◤︢㹠", 15))
				{
					record.CellValue.Text = A_0.Value;
				}
				else if (a == RecordTableEnumerator.b("", 15))
				{
					record.CellValue.Caption = A_0.Value;
				}
			}
			// Moves the reader back from the last attribute to the element, so the following Skip
			// passes the whole element and any children.
			A_0.MoveToElement();
		}
		A_0.Skip();
	}

	private void ReadRowsSection(XmlTextReader A_0)
	{
		// An empty element has no end tag for ReadEndElement to consume, so Skip reads it in one
		// step instead.
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		string b = RecordTableEnumerator.b("", 12);
		// The loop stops at this section's end tag. Each node that does not match is skipped, so
		// every pass moves the reader forward.
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.LocalName == b && A_0.NodeType == XmlNodeType.Element)
			{
				ReadRowElement(A_0);
				continue;
			}
			A_0.Skip();
		}
		A_0.ReadEndElement();
	}

	private void ReadRowElement(XmlTextReader A_0)
	{
		// Each record's index is the names count before it is added: with 3 entries, the new
		// record gets index 3.
		CellCollection2 names = context2.Names();
		CellRecord9 record = null;
		string name = null;
		CellFormat3 format = null;
		string b = null;
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.NamespaceURI != "")
				{
					continue;
				}
				if ((b = A_0.LocalName) == null)
				{
					continue;
				}
				if (b == RecordTableEnumerator.b("", 9))
				{
					name = A_0.Value;
				}
				else if (b == RecordTableEnumerator.b("", 9))
				{
					// The same parsed value selects the source record from the values collection
					// and is stored again as the source index.
					int index = CodeMapper.ParseInvariantInt(A_0.Value);
					record = new CellRecord9();
					record.Collection = names;
					record.Source = context2.Values().GetByIndex(index);
					record.SetIndex(names.GetCount());
					names.Add(record);
					record.SetFlag(true);
					record.Format = new CellFormat3();
					format = record.Format;
					// The name is applied only if its attribute came before the index attribute.
					if (name != null)
					{
						format.Name = name;
					}
					format.Record = record;
					format.Record.SetSourceIndex(CodeMapper.ParseInvariantInt(A_0.Value));
				}
				else if (b == RecordTableEnumerator.b("", 9))
				{
					format.BaseField = CodeMapper.ParseInvariantInt(A_0.Value);
				}
				else if (b == RecordTableEnumerator.b("", 9))
				{
					int value = 0;
					// A value that does not parse sets BaseItem to 0 instead of throwing.
					if (int.TryParse(A_0.Value, out value))
					{
						format.BaseItem = value;
					}
					else
					{
						format.BaseItem = 0;
					}
				}
				else if (b == RecordTableEnumerator.b("", 9))
				{
					format.NumberFormatIndex = CodeMapper.ParseInvariantShort(A_0.Value);
					// Resolves the format string from the workbook's number formats using the
					// index just parsed.
					format.NumberFormat = context.Workbook.GetNumberFormats().GetFormatString((int)format.NumberFormatIndex);
				}
				else if (b == RecordTableEnumerator.b("", 9))
				{
					format.TokenKind = CodeMapper.ParseTokenKind2(A_0.Value);
				}
				else if (b == RecordTableEnumerator.b("", 9))
				{
					format.FieldType = CodeMapper.ParseFieldType(A_0.Value);
				}
			}
			A_0.MoveToElement();
		}
		if (context2.DefaultReference() != null)
		{
			ColumnProperties columnProperties = new ColumnProperties(context2.ActiveCell.Owner);
			context2.ActiveCell.Owner.AddColumnProperties(columnProperties);
			// Count minus one points at the last names record: with 4 names, the index is 3.
			columnProperties.SetIndex(context2.Names().GetCount() - 1);
			columnProperties.Record = record;
		}
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.LocalName == RecordTableEnumerator.b("", 9) && A_0.NodeType == XmlNodeType.Element)
			{
				// Each nested matching element is read into the record built from this element's
				// attributes.
				ReadItemList(A_0, record);
				continue;
			}
			A_0.Skip();
		}
		A_0.ReadEndElement();
	}

	private void ReadWorkbookSection(XmlTextReader A_0)
	{
		string a = null;
		if (A_0.HasAttributes)
		{
			while (A_0.MoveToNextAttribute())
			{
				if (A_0.NamespaceURI != "")
				{
					continue;
				}
				if ((a = A_0.LocalName) == null)
				{
					continue;
				}
				if (a == RecordTableEnumerator.b("", 19))
				{
					context2.Text = A_0.Value;
				}
				else if (a == RecordTableEnumerator.b("観䈍", 19))
				{
					// Each boolean attribute is parsed and passed to its own flag setter on the
					// context.
					context2.FlagBit1(CodeMapper.ParseBoolean(A_0.Value));
				}
				else if (a == RecordTableEnumerator.b("謢䰤蜦䨨襪Ȭ誮˰", 19))
				{
					context2.FlagBit2(CodeMapper.ParseBoolean(A_0.Value));
				}
				else if (a == RecordTableEnumerator.b("", 19))
				{
					context2.FlagBit4(CodeMapper.ParseBoolean(A_0.Value));
				}
				else if (a == RecordTableEnumerator.b("", 19))
				{
					context2.FlagBit8(CodeMapper.ParseBoolean(A_0.Value));
				}
				else if (a == RecordTableEnumerator.b("", 19))
				{
					context2.FlagBit16(CodeMapper.ParseBoolean(A_0.Value));
				}
			}
			A_0.MoveToElement();
		}
		A_0.Skip();
	}
}
