/*
 * Builds a worksheet table from a table element of spreadsheet XML. ReadTable creates the table
 * from the name and ref attributes and copies the other attributes onto the table's model. It then
 * walks the child elements, passing tableColumns, tableStyleInfo and extLst to the private readers
 * and skipping all other children. ReadColumns fills table.Columns by position, so it relies on
 * that list having at least as many entries as there are tableColumn elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal class TableReader
{
	public void ReadTable(XmlReader reader, IWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (reader.LocalName != "table")
		{
			throw new XmlException();
		}
		string name = null;
		IXLSRange range = null;
		// When an attribute is absent, name or range stays null and is still passed to Create.
		if (reader.MoveToAttribute("name"))
		{
			name = reader.Value;
		}
		if (reader.MoveToAttribute("ref"))
		{
			range = sheet[reader.Value];
		}
		IListObject table = sheet.ListObjects.Create(name, range);
		XlsWorkbook workbook = sheet.Workbook as XlsWorkbook;
		// A workbook name is added only when both name and ref are present, and it is flagged
		// hidden and as a table name.
		if (!string.IsNullOrEmpty(name) && range != null)
		{
			INamedRange namedRange = workbook.Names.Add(name);
			namedRange.RefersToRange = range;
			(namedRange as XlsName).Record.SetIsHidden(true);
			(namedRange as XlsName).Record.SetIsTableName(true);
		}
		if (reader.MoveToAttribute("id"))
		{
			int id = XmlConvert.ToInt32(reader.Value);
			(table as ListObjectModel).SetId(id);
			// MaxTableIndex keeps the largest id seen: ids 3 then 1 leave it at 3.
			workbook.MaxTableIndex = Math.Max(id, workbook.MaxTableIndex);
		}
		if (reader.MoveToAttribute("displayName"))
		{
			table.DisplayName = reader.Value;
		}
		ListObjectModel model = table as ListObjectModel;
		if (reader.MoveToAttribute("published"))
		{
			model.SetPublished(XmlConvert.ToBoolean(reader.Value));
		}
		int totalsRowCount = 0;
		if (reader.MoveToAttribute("totalsRowCount"))
		{
			totalsRowCount = XmlConvert.ToInt32(reader.Value);
		}
		model.SetTotalsRowCount(totalsRowCount);
		// An explicit totalsRowShown decides the flag and resets the count to zero. Without it, a
		// nonzero count turns the flag on: totalsRowCount="1" alone gives shown true and count 1,
		// while adding totalsRowShown="0" gives shown false and count 0.
		if (reader.MoveToAttribute("totalsRowShown"))
		{
			model.SetTotalsRowShown(XmlConvert.ToInt32(reader.Value) != 0);
			model.SetTotalsRowCount(0);
		}
		else if (model.GetTotalsRowCount() != 0)
		{
			model.SetTotalsRowShown(true);
		}
		if (reader.MoveToAttribute("headerRowBorderDxfId"))
		{
			string value = reader.Value;
			model.SetHeaderRowBorderDxfId(XmlConvert.ToInt32(value));
		}
		// The reader is still on an attribute, so it must return to the element before
		// IsEmptyElement is checked.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		// The loop stops at the table's end element, and the final Read consumes that end element.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Non-element nodes such as whitespace are skipped so the switch only sees
				// elements.
				reader.Skip();
				continue;
			}
			switch (reader.LocalName)
			{
				case "extLst":
					ReadExtensionList(reader, table);
					break;
				case "tableColumns":
					ReadColumns(reader, table.Columns);
					break;
				case "tableStyleInfo":
					ReadStyleInfo(reader, table);
					break;
				default:
					reader.Skip();
					break;
			}
		}
		reader.Read();
	}

	private void ReadExtensionList(XmlReader reader, IListObject table)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		if (reader.LocalName != "extLst")
		{
			throw new XmlException();
		}
		ListObjectModel model = (ListObjectModel)table;
		model.ExtensionListData = ShapeParser.ReadNodeAsStream(reader);
	}

	private void ReadStyleInfo(XmlReader reader, IListObject table)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (table == null)
		{
			throw new ArgumentNullException("table");
		}
		if (reader.LocalName != "tableStyleInfo")
		{
			throw new XmlException();
		}
		ListObjectModel model = (ListObjectModel)table;
		if (reader.MoveToAttribute("name"))
		{
			// The check is case-sensitive. An unmatched name leaves BuiltInTableStyle unchanged,
			// but the raw name is still stored.
			bool isBuiltIn = Enum.IsDefined(typeof(TableBuiltInStyles), reader.Value);
			if (isBuiltIn)
			{
				table.BuiltInTableStyle = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), reader.Value, false);
			}
			model.SetStyleName(reader.Value);
		}
		if (reader.MoveToAttribute("showFirstColumn"))
		{
			model.SetShowFirstColumn(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("showLastColumn"))
		{
			model.SetShowLastColumn(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("showRowStripes"))
		{
			model.SetShowRowStripes(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute("showColumnStripes"))
		{
			model.SetShowColumnStripes(XmlConvert.ToBoolean(reader.Value));
		}
		reader.MoveToElement();
		// Skip moves past this element and any children it has.
		reader.Skip();
	}

	private void ReadColumns(XmlReader reader, IList<IListObjectColumn> columns)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (columns == null)
		{
			throw new ArgumentNullException("columns");
		}
		if (reader.LocalName != "tableColumns")
		{
			throw new XmlException();
		}
		// Only tableColumn elements advance index, so the nth tableColumn updates columns[n].
		int index = 0;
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
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "tableColumn")
			{
				ReadColumn(reader, columns, index);
				index++;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadColumn(XmlReader reader, IList<IListObjectColumn> columns, int index)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "tableColumn")
		{
			throw new XmlException();
		}
		// There is no bounds check here, so an extra tableColumn fails at this indexer.
		IListObjectColumn column = columns[index];
		if (reader.MoveToAttribute("id"))
		{
			int id = XmlConvert.ToInt32(reader.Value);
			(column as ListObjectColumnModel).SetId(id);
		}
		if (reader.MoveToAttribute("name"))
		{
			// Only the name is unescaped; totalsRowLabel is stored as it appears in the XML.
			column.Name = NameUnescaper.Unescape(reader.Value);
		}
		if (reader.MoveToAttribute("totalsRowLabel"))
		{
			column.TotalsRowLabel = reader.Value;
		}
		if (reader.MoveToAttribute("totalsRowFunction"))
		{
			// Parsing ignores case, and a value that is not an ExcelTotalsCalculation member makes
			// Enum.Parse throw.
			column.TotalsCalculation = (ExcelTotalsCalculation)Enum.Parse(typeof(ExcelTotalsCalculation), reader.Value, true);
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
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "calculatedColumnFormula")
			{
				// ReadElementContentAsString already moves past the element, so no Skip follows
				// it. A later formula overwrites an earlier one.
				column.CalculatedFormula = reader.ReadElementContentAsString();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	public TableReader()
	{
	}
}
