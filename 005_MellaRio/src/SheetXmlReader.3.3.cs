/*
 * Reads several kinds of record elements from an XmlTextReader into ChartObject instances held by
 * the workbook's object store. Each method creates and registers a new object, gives it a
 * provisional kind, then walks the element's children until the closing tag, choosing a branch by
 * local name and skipping anything unrecognised. After the closing tag is consumed, the final kind
 * or sub-kind is settled, text-bearing records store their joined text in attributeCache, and the
 * object's index is appended to the workbook's record index. All four methods share workbook2 and
 * expect the reader to sit on the record's start element.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	private void ReadEntryRecord(XmlTextReader reader)
	{
		// The object is registered before any child is read, so calls such as ParseElement and
		// AttachFormat during parsing receive an object the store already holds.
		ChartObject entry = new ChartObject(this.workbook2.GetObjectStore());
		this.workbook2.GetObjectStore().Register(entry);
		// Provisional kind; a kind child can replace it with RichText, and any other value leaves
		// it as set here.
		entry.SetKind(ObjectFlag.InlineStr);
		reader.Read();
		// MoveToContent passes over whitespace and comments, and stray text nodes are skipped, so
		// each pass through the loop handles at most one child element before looking again.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				string kind = this.ReadStringValue(reader);
				if (kind != null)
				{
					if (kind == RecordTableEnumerator.Decode("", 15))
					{
						entry.SetKind(ObjectFlag.InlineStr);
					}
					else if (kind == RecordTableEnumerator.Decode("", 15))
					{
						entry.SetKind(ObjectFlag.RichText);
					}
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				string alignment = this.ReadStringValue(reader);
				if (alignment != null)
				{
					// Alignment, secondary flag and sub-kind values are only applied when
					// ReadStringValue returns non-null, so an element with no value leaves the
					// earlier setting in place.
					entry.SetAlignmentFlag(ValueConverter.ToFlag(alignment));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				string code = this.ReadStringValue(reader);
				if (code != null)
				{
					// Three branches set the sub-kind through different converters (code, key and
					// plain flag); if several of them appear, they are applied in document order.
					entry.SetSubKind(ValueConverter.ToFlagFromCode(code));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				string key = this.ReadStringValue(reader);
				if (key != null)
				{
					entry.SetSubKind(ValueConverter.ToFlagFromKey(key));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				string secondary = this.ReadStringValue(reader);
				if (secondary != null)
				{
					entry.SetSecondaryFlag(ValueConverter.ToFlag(secondary));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				this.ReadChildren(reader, entry.GetChildren());
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				string visibility = this.ReadStringValue(reader);
				if (visibility != null)
				{
					// Any value other than the one compared here marks the entry visible.
					entry.SetVisible(visibility != RecordTableEnumerator.Decode("", 15));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				this.ParseElement(reader, entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15))
			{
				string subKind = this.ReadStringValue(reader);
				if (subKind != null)
				{
					entry.SetSubKind(ValueConverter.ToFlag(subKind));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 15) && !reader.IsEmptyElement)
			{
				CellFormat5 format = new CellFormat5(this.workbook2, this.workbook2);
				this.ReadSheetProperties(reader, format, null);
				this.workbook2.GetEntries().AttachFormat(entry, format);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the record's closing tag and leaves the reader on whatever follows it. The
		// index is added only after this, so a record whose parsing throws stays registered in the
		// store but is left out of the record index.
		reader.ReadEndElement();
		this.workbook2.AddRecordIndex(entry.GetIndex());
	}

	private void ReadTextRecord(XmlTextReader reader, bool alternate)
	{
		ChartObject entry = new ChartObject(this.workbook2.GetObjectStore());
		this.workbook2.GetObjectStore().Register(entry);
		// Numeric is only the kind seen while children are parsed; it is overwritten after the
		// loop from formatName and alternate.
		entry.SetKind(ObjectFlag.Numeric);
		string formatName = RecordTableEnumerator.Decode("", 7);
		StringBuilder text = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				formatName = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				string visibility = this.ReadStringValue(reader);
				if (visibility != null)
				{
					entry.SetVisible(visibility != RecordTableEnumerator.Decode("", 7));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				this.ParseElement(reader, entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				entry.SetHasText(true);
				this.ReadChildren(reader, entry.GetTextChildren());
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				string part = this.ReadStringValue(reader);
				if (part != null)
				{
					// The separator goes only between parts. For example, the parts "a" and "b"
					// give "a", the separator and "b", while a single part gets no separator.
					if (text.Length > 0)
					{
						text.Append(RecordTableEnumerator.Decode("", 7));
					}
					text.Append(part);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7) && !reader.IsEmptyElement)
			{
				CellFormat5 format = new CellFormat5(this.workbook2, this.workbook2);
				this.ReadSheetProperties(reader, format, null);
				this.workbook2.GetEntries().AttachFormat(entry, format);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 7))
			{
				string defaultFlag = this.ReadStringValue(reader);
				if (defaultFlag != null)
				{
					// This sets a workbook-wide flag, not one on the entry.
					this.workbook2.SetDefaultFlag(ValueConverter.ToFlag(defaultFlag));
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		entry.SetKind(ValueConverter.ToTextFlag(formatName, alternate));
		// Stores the joined text for this entry; a record with no text parts stores an empty
		// string.
		this.attributeCache.Add(entry, text.ToString());
		this.workbook2.AddRecordIndex(entry.GetIndex());
	}

	private void ReadEntryCollection(XmlTextReader reader, bool alternate)
	{
		ChartObject entry = new ChartObject(this.workbook2.GetObjectStore());
		this.workbook2.GetObjectStore().Register(entry);
		entry.SetKind(ObjectFlag.List);
		reader.Read();
		ArrayList items = new ArrayList();
		int lastIndex = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string visibility = this.ReadStringValue(reader);
				if (visibility != null)
				{
					entry.SetVisible(visibility != RecordTableEnumerator.Decode("", 3));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				// An item without its own index (-1) inherits the previous item's index, starting
				// from 0. For example, the indexes -1, 4, -1 become 0, 4, 4, so duplicates can
				// occur.
				IndexedEntry item = this.ParseElement(reader, entry);
				if (item.Index == -1)
				{
					item.Index = lastIndex;
				}
				lastIndex = item.Index;
				items.Add(item);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3))
			{
				string subKind = this.ReadStringValue(reader);
				if (subKind != null)
				{
					entry.SetSubKind(ValueConverter.ToFlag(subKind));
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 3) && !reader.IsEmptyElement)
			{
				CellFormat5 format = new CellFormat5(this.workbook2, this.workbook2);
				this.ReadSheetProperties(reader, format, null);
				this.workbook2.GetEntries().AttachFormat(entry, format);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// The scan covers every entry in the workbook's EntryCollection and stops at the first one
		// whose GetCount() is above zero.
		bool hasValues = false;
		EntryCollection entries = this.workbook2.GetEntries();
		for (int i = 0; i < entries.Count; i++)
		{
			IndexedEntry current = entries.GetAt(i);
			if (current.GetCount() > 0)
			{
				hasValues = true;
				break;
			}
		}
		// The sub-kind is chosen by two tests: whether any value was found and whether alternate
		// is set. For example, values found with alternate false gives FilledList.
		if (!hasValues)
		{
			if (!alternate)
			{
				entry.SetSubKind(ObjectFlag.List);
			}
			else
			{
				entry.SetSubKind(ObjectFlag.ListExtended);
			}
		}
		else
		{
			if (!alternate)
			{
				entry.SetSubKind(ObjectFlag.FilledList);
			}
			else
			{
				entry.SetSubKind(ObjectFlag.FilledListExtended);
			}
		}
		this.workbook2.AddRecordIndex(entry.GetIndex());
		// Looks for the item with the lowest Index. Because the comparison is strict, a tie keeps
		// the earlier item; for example, the indexes 3, 1, 1 pick the second item.
		IndexedEntry first = null;
		foreach (IndexedEntry item in items)
		{
			if (first == null || item.Index < first.Index)
			{
				first = item;
			}
		}
		// With no items parsed nothing is assigned. Otherwise the chosen item receives its own
		// default value, and this happens after the record index has already been added.
		if (first != null)
		{
			first.SetValue(first.GetDefaultValue());
		}
	}

	private void ReadNamedTextEntry(XmlTextReader reader)
	{
		ChartObject entry = new ChartObject(this.workbook2.GetObjectStore());
		this.workbook2.GetObjectStore().Register(entry);
		// Follows the same pattern as ReadTextRecord but has no visibility, text-children or
		// default-flag branches. Its final kind comes from ToNamedFlag and does not depend on
		// alternate.
		entry.SetKind(ObjectFlag.NamedText);
		string formatName = RecordTableEnumerator.Decode("", 0);
		StringBuilder text = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.Decode("", 0))
			{
				formatName = this.ReadStringValue(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 0))
			{
				this.ParseElement(reader, entry);
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 0))
			{
				string part = this.ReadStringValue(reader);
				if (part != null)
				{
					if (text.Length > 0)
					{
						text.Append(RecordTableEnumerator.Decode("", 0));
					}
					text.Append(part);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.Decode("", 0) && !reader.IsEmptyElement)
			{
				CellFormat5 format = new CellFormat5(this.workbook2, this.workbook2);
				this.ReadSheetProperties(reader, format, null);
				this.workbook2.GetEntries().AttachFormat(entry, format);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Replaces the provisional NamedText kind once formatName has been read from the children.
		entry.SetKind(ValueConverter.ToNamedFlag(formatName));
		this.attributeCache.Add(entry, text.ToString());
		this.workbook2.AddRecordIndex(entry.GetIndex());
	}
}
