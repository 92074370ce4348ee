/*
 * Builds a list object on a worksheet from a table XML element. The reader moves from the
 * element's attributes into the underlying ListObjectRecord, then through its child elements,
 * passing them to helpers for a node stream, the columns and the table style. Each helper checks
 * its arguments and the current local name first, and leaves the reader past the element it
 * consumed, so the caller's loop can go on to the next sibling. The casts require the object
 * returned by worksheet.ListObjects.Create to be a ListObjectRecord.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class TableXmlReader
{

	/// <summary>
	/// Expects the reader on the table's start tag and leaves it past the matching end tag, or past
	/// the element itself when it is empty.
	/// </summary>
	public void ReadTable(XmlReader reader, IWorksheet worksheet)
	{
		string tableName = null;
		IXLSRange range = null;
		IListObject listObject = null;
		XlsWorkbook xlsWorkbook = null;
		ListObjectRecord record = null;
		string localName;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		// Any other current element raises XmlException before anything is created.
		if (reader.LocalName != RecordTableEnumerator.b("", 18))
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			tableName = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			range = worksheet[reader.Value];
		}
		// The list object is created even when neither attribute was present; tableName and range
		// are then null.
		listObject = worksheet.ListObjects.Create(tableName, range);
		xlsWorkbook = worksheet.Workbook as XlsWorkbook;
		// A workbook name is added only when both a non-empty table name and a range were read.
		if (!string.IsNullOrEmpty(tableName) && range != null)
		{
			INamedRange namedRange = xlsWorkbook.Names.Add(tableName);
			namedRange.RefersToRange = range;
			(namedRange as XlsName).Record.akok(true);
			(namedRange as XlsName).Record.akon(true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			(listObject as ListObjectRecord).kxk(XmlConvert.ToInt32(reader.Value));
			int maxTableIndex = xlsWorkbook.MaxTableIndex;
			xlsWorkbook.MaxTableIndex = Math.Max(maxTableIndex, xlsWorkbook.MaxTableIndex);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			listObject.DisplayName = reader.Value;
		}
		record = listObject as ListObjectRecord;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			record.__n5feceb66ffc86f38d952786c(XmlConvert.ToBoolean(reader.Value));
		}
		// When the attribute is absent, count is 0, and the setter on the next step is called in
		// either case.
		int count;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			count = XmlConvert.ToInt32(reader.Value);
		}
		else
		{
			count = 0;
		}
		record.__n5feceb66ffc86f38d952786c(count);
		// If this attribute is present, a nonzero integer passes true to kxl and 0 then goes to
		// the int setter. If it is absent, kxl gets true only when __n19581e27de7ced00ff1ce50b
		// returns nonzero.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			record.kxl(XmlConvert.ToInt32(reader.Value) != 0);
			record.__n5feceb66ffc86f38d952786c(0);
		}
		else if (record.__n19581e27de7ced00ff1ce50b() != 0)
		{
			record.kxl(true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 18)))
		{
			record.__nd4735e3a265e16eee03f5971(XmlConvert.ToInt32(reader.Value));
		}
		// Returns from the last attribute to the element, so that IsEmptyElement and Read act on
		// the element.
		reader.MoveToElement();
		// An empty element has no children and no end tag, so a single Read moves past it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		// Comments, whitespace and other non-element nodes are skipped, and the loop stops at the
		// table's end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			localName = reader.LocalName;
			if (localName == RecordTableEnumerator.b("", 18))
			{
				ReadNodeStream(reader, listObject);
			}
			else if (localName == RecordTableEnumerator.b("", 18))
			{
				ReadColumns(reader, listObject.Columns);
			}
			else if (localName == RecordTableEnumerator.b("", 18))
			{
				ReadTableStyle(reader, listObject);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes the table's end tag.
		reader.Read();
	}

	private void ReadNodeStream(XmlReader reader, IListObject listObject)
	{
		ListObjectRecord record = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (listObject == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}

		if (reader.LocalName != RecordTableEnumerator.b("", 19))
		{
			throw new XmlException();
		}
		// This cast throws InvalidCastException if the list object is not a ListObjectRecord.
		record = (ListObjectRecord)(object)listObject;
		record.kxf = ShapeParser.ReadNodeAsStream(reader);
	}

	private void ReadTableStyle(XmlReader reader, IListObject listObject)
	{
		ListObjectRecord record = null;
		bool isBuiltInStyle = false;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (listObject == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 3))
		{
			throw new XmlException();
		}
		record = (ListObjectRecord)(object)listObject;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			// IsDefined matches the string case-sensitively, and Parse below also uses ignoreCase
			// false. The raw style name is stored on the record whether or not it names a built-in
			// style.
			isBuiltInStyle = Enum.IsDefined(typeof(TableBuiltInStyles), reader.Value);
			if (isBuiltInStyle)
			{
				listObject.BuiltInTableStyle = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), reader.Value, false);
			}
			record.__n5feceb66ffc86f38d952786c(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			record.kxk(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			record.__ne7f6c011776e8db7cd330b54(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			record.__nef2d127de37b942baad06145(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			record.__n4e07408562bedb8b60ce05c1(XmlConvert.ToBoolean(reader.Value));
		}
		// Skip after MoveToElement passes over the whole style element, so none of its child
		// content is read.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadColumns(XmlReader reader, IList<IListObjectColumn> columns)
	{
		// index counts only the matching column elements, so skipped siblings do not shift the
		// mapping. For example, the third matching element updates columns[2].
		int index = 0;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (columns == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException();
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", 2))
				{
					// columns must already hold at least as many entries as there are matching
					// column elements.
					ReadColumn(reader, columns, index);
					index++;
				}
				else
				{
					reader.Skip();
				}
				continue;
			}
			reader.Skip();
		}
		reader.Read();
	}

	private void ReadColumn(XmlReader reader, IList<IListObjectColumn> columns, int index)
	{
		IListObjectColumn listObjectColumn = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 3))
		{
			throw new XmlException();
		}
		// listObjectColumn is fetched from columns[index] only inside this branch. The later
		// attributes and the formula child depend on it being set.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			int id = XmlConvert.ToInt32(reader.Value);
			listObjectColumn = columns[index];
			(listObjectColumn as TableColumnRecord).__n5feceb66ffc86f38d952786c(id);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			listObjectColumn.Name = XmlNameDecoder.yth(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			listObjectColumn.TotalsRowLabel = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			// Case is ignored in the match, and a value with no matching member makes Enum.Parse
			// throw ArgumentException.
			listObjectColumn.TotalsCalculation = (ExcelTotalsCalculation)Enum.Parse(typeof(ExcelTotalsCalculation), reader.Value, true);
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (!(localName == RecordTableEnumerator.b("", 3)))
				{
					reader.Skip();
				}
				else
				{
					// ReadElementContentAsString reads the text and moves past the end tag, so no
					// Skip is needed here. If there are several matching elements, the last one
					// wins.
					listObjectColumn.CalculatedFormula = reader.ReadElementContentAsString();
				}
				continue;
			}
			reader.Skip();
		}
		// Consumes the column element's end tag.
		reader.Read();
	}

}
