/*
 * Builds a worksheet table (list object) from an XML table element. It reads the optional name and
 * range attributes to create the table, and registers a hidden table name in the workbook when
 * both are present. It then applies the index, display name, totals and format attributes and
 * hands each known child element to the auto-filter, column or style reader. Each reader expects
 * the XmlReader to be on its own element and moves it past that element, so the parent loops can
 * keep going.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using SR = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class TableXmlReader {
	public void ReadWorksheetTable(XmlReader reader, IWorksheet sheet) {
		if(reader == null)
			throw new ArgumentNullException(SR.GetString("", 16));
		if(sheet == null)
			throw new ArgumentNullException(SR.GetString("", 16));
		if(reader.LocalName != SR.GetString("", 16))
			throw new XmlException();
		string name = null;
		IXLSRange range = null;
		// Both attributes are optional, so the table may be created with a null name or range.
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			name = reader.Value;
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			range = sheet[reader.Value];
		}
		IListObject table = sheet.ListObjects.Create(name, range);
		XlsWorkbook workbook = sheet.Workbook as XlsWorkbook;
		// The workbook name is added only when there is both a non-empty name and a resolved
		// range.
		if(!string.IsNullOrEmpty(name) && range != null) {
			INamedRange namedRange = workbook.Names.Add(name);
			namedRange.RefersToRange = range;
			(namedRange as XlsName).Record.SetIsTable(true);
			(namedRange as XlsName).Record.SetIsHidden(true);
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			int tableIndex = XmlConvert.ToInt32(reader.Value);
			(table as XlsListObject).SetIndex(tableIndex);
			// Keeps the largest index seen so far: loading tables with indexes 3 and then 2 leaves
			// the value at 3.
			workbook.MaxTableIndex = Math.Max(tableIndex, workbook.MaxTableIndex);
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			table.DisplayName = reader.Value;
		}
		XlsListObject listObject = table as XlsListObject;
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			listObject.SetTotalsRowShown(XmlConvert.ToBoolean(reader.Value));
		}
		int totalsRowCount = 0;
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			totalsRowCount = XmlConvert.ToInt32(reader.Value);
		}
		// The count is always set, and is 0 when the attribute is absent.
		listObject.SetTotalsRowCount(totalsRowCount);
		// If this attribute is present, it decides whether totals are shown and clears the count.
		// For example, a count of 1 with this attribute set to 0 gives no totals and a count of 0.
		// If the attribute is absent, a nonzero count alone turns totals on.
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			listObject.SetShowTotals(XmlConvert.ToInt32(reader.Value) != 0);
			listObject.SetTotalsRowCount(0);
		} else if(listObject.GetTotalsRowCount() != 0) {
			listObject.SetShowTotals(true);
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			string formatIndex = reader.Value;
			listObject.SetFormatIndex(XmlConvert.ToInt32(formatIndex));
		}
		// MoveToAttribute leaves the reader on an attribute, and IsEmptyElement is only meaningful
		// on the element node.
		reader.MoveToElement();
		if(!reader.IsEmptyElement) {
			reader.Read();
			while(reader.NodeType != XmlNodeType.EndElement)
			{
				// Whitespace, comments and other non-element nodes are skipped. Unknown elements
				// are skipped further down.
				if(reader.NodeType != XmlNodeType.Element) {
					reader.Skip();
					continue;
				}
				string elementName = reader.LocalName;
				if(elementName == SR.GetString("", 16))
					ReadAutoFilter(reader, table);
				else if(elementName == SR.GetString("", 16))
					ReadTableColumns(reader, table.Columns);
				else if(elementName == SR.GetString("", 16))
					ReadTableStyleInfo(reader, table);
				else
					reader.Skip();
			}
		}
		// Consumes the end tag, or the empty element itself, so the reader ends up after the
		// table.
		reader.Read();
	}
	private void ReadAutoFilter(XmlReader reader, IListObject table) {
		if(reader == null)
			throw new ArgumentNullException(SR.GetString("", 14));
		if(table == null)
			throw new ArgumentNullException(SR.GetString("", 14));
		if(reader.LocalName != SR.GetString("", 14))
			throw new XmlException();
		XlsListObject listObject = (XlsListObject)table;
		// The auto-filter subtree is kept as a raw stream rather than parsed into objects.
		listObject.AutoFilterStream = ShapeParser.ReadNodeAsStream(reader);
	}
	private void ReadTableStyleInfo(XmlReader reader, IListObject table) {
		if(reader == null)
			throw new ArgumentNullException(SR.GetString("", 16));
		if(table == null)
			throw new ArgumentNullException(SR.GetString("", 16));
		if(reader.LocalName != SR.GetString("", 16))
			throw new XmlException();
		XlsListObject listObject = (XlsListObject)table;
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			// Enum.IsDefined is case-sensitive, so only an exact built-in name sets
			// BuiltInTableStyle. The raw name is stored either way, which keeps custom style
			// names.
			if(Enum.IsDefined(typeof(TableBuiltInStyles), reader.Value))
				table.BuiltInTableStyle = (TableBuiltInStyles)Enum.Parse(typeof(TableBuiltInStyles), reader.Value, false);
			listObject.SetTableStyleName(reader.Value);
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			listObject.SetShowFirstColumn(XmlConvert.ToBoolean(reader.Value));
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			listObject.SetShowLastColumn(XmlConvert.ToBoolean(reader.Value));
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			listObject.SetShowRowStripes(XmlConvert.ToBoolean(reader.Value));
		}
		if(reader.MoveToAttribute(SR.GetString("", 16))) {
			listObject.SetShowColumnStripes(XmlConvert.ToBoolean(reader.Value));
		}
		// Returns to the element and skips past it, together with any children.
		reader.MoveToElement();
		reader.Skip();
	}
	private void ReadTableColumns(XmlReader reader, IList<IListObjectColumn> columns) {
		if(reader == null)
			throw new ArgumentNullException(SR.GetString("", 17));
		if(columns == null)
			throw new ArgumentNullException(SR.GetString("", 17));
		if(reader.LocalName != SR.GetString("", 17))
			throw new XmlException();
		// Counts the matching child elements, so the nth matching element updates columns[n].
		// Other elements do not advance the count.
		int columnIndex = 0;
		if(!reader.IsEmptyElement) {
			reader.Read();
			while(reader.NodeType != XmlNodeType.EndElement)
			{
				if(reader.NodeType == XmlNodeType.Element && reader.LocalName == SR.GetString("", 17)) {
					ReadTableColumn(reader, columns, columnIndex);
					columnIndex++;
				} else {
					reader.Skip();
				}
			}
		}
		// Consumes the end tag, or the empty element itself.
		reader.Read();
	}
	private void ReadTableColumn(XmlReader reader, IList<IListObjectColumn> columns, int columnIndex) {
		if(reader == null)
			throw new ArgumentNullException(SR.GetString("", 13));
		if(reader.LocalName != SR.GetString("", 13))
			throw new XmlException();
		IListObjectColumn column = null;
		// The column is taken by position from the existing collection, not created here. The id
		// attribute only sets its Id.
		if(reader.MoveToAttribute(SR.GetString("", 13))) {
			int columnId = XmlConvert.ToInt32(reader.Value);
			column = columns[columnIndex];
			(column as XlsListObjectColumn).SetId(columnId);
		}
		if(reader.MoveToAttribute(SR.GetString("", 13))) {
			// The stored value is escaped text and is unescaped before it is assigned.
			column.Name = NameTextHelper.Unescape(reader.Value);
		}
		if(reader.MoveToAttribute(SR.GetString("", 13))) {
			column.TotalsRowLabel = reader.Value;
		}
		if(reader.MoveToAttribute(SR.GetString("", 13))) {
			// The parse ignores case. A value that is not an enum member throws ArgumentException.
			column.TotalsCalculation = (ExcelTotalsCalculation)Enum.Parse(typeof(ExcelTotalsCalculation), reader.Value, true);
		}
		reader.MoveToElement();
		if(!reader.IsEmptyElement) {
			reader.Read();
			while(reader.NodeType != XmlNodeType.EndElement)
			{
				if(reader.NodeType == XmlNodeType.Element && reader.LocalName == SR.GetString("", 13)) {
					// ReadElementContentAsString moves past the child element, so the loop
					// continues. If there are several such children, the last one wins.
					column.CalculatedFormula = reader.ReadElementContentAsString();
				} else {
					reader.Skip();
				}
			}
		}
		reader.Read();
	}
}
