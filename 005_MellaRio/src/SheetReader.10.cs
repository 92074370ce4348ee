/*
 * Reads an XML element into a RecordTable by gathering whitespace-separated cell references and
 * letting ReadTable fill the table from matching children. Afterwards, records not in
 * non-increasing key order are sorted, and a table whose children gave no data is removed from
 * workbook.lrl() again. For one element kind, the table is then attached to matching rule entries
 * of an owner looked up in workbook.lmn. ReadCellValue passes nested element text to a record.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio;
using MellaRio.AutoFilter;
using MellaRio.Charts;
using MellaRio.Conditional;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.Collections.Data;
using MellaRio.Core.Localization;
using MellaRio.Core.ReportsData;
using MellaRio.Core.ReportsData.Builders;
using MellaRio.Core.ReportsData.Collections;
using MellaRio.Core.ReportsData.Exceptions;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Collections.Data;
using MellaRio.Core.Spreadsheet.ConditionalFormat;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Sparklines;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.TableStyles;
using MellaRio.Core.Spreadsheet.TextStorage;

internal partial class SheetReader {
	/// <summary>
	/// When readAsList is true, references come from a child element's text; otherwise they come
	/// from an attribute, and the table is registered before its children are read. An empty
	/// element is skipped without creating a table.
	/// </summary>
	internal void ReadSheetData (System.Xml.XmlTextReader reader, bool readAsList) {
		RecordTable table;
		int index;
		ArrayList cellRefs;
		bool hasData;
		string kind;
		if (reader.IsEmptyElement) {
			reader.Skip ();
			return;
		}
		table = new RecordTable (workbook);
		index = 0;
		cellRefs = new ArrayList ();
		hasData = false;
		// kind is read while the reader is still on the start tag, before moving into the children
		// makes its attributes unavailable.
		kind = reader.GetAttribute (RecordTableEnumerator.b ("", 8), "");
		if (readAsList) {
			reader.Read ();
			while (reader.NodeType != XmlNodeType.EndElement) {
				reader.MoveToContent ();
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.LocalName == RecordTableEnumerator.b ("", 8)) {
						if (ReadTable (reader, table, true)) hasData = true;
					} else if (reader.LocalName == RecordTableEnumerator.b ("", 8)) {
						string text = reader.ReadString ();
						if (text != null && text.Length > 0) {
							ParseSpaceSeparatedList (text, cellRefs);
						}
						if (kind == RecordTableEnumerator.b ("", 8)) {
							table.bbeb.AddRange (cellRefs);
						} else {
							table.bbeb.AddRange (cellRefs);
							if (table.RecordCount () > 0) {
								// aphq returns the table's position, kept in index so the table
								// can be removed if no child reports data.
								index = workbook.lrl ().aphq (table);
								table.Sheet = workbook.lrl ();
							}
						}
					} else reader.Skip ();
				} else reader.Skip ();
			}
			reader.ReadEndElement ();
		} else {
			string refs = reader.GetAttribute (RecordTableEnumerator.b ("", 8), "");
			if (refs != null && refs.Length > 0) {
				ParseSpaceSeparatedList (refs, cellRefs);
			}
			if (kind == RecordTableEnumerator.b ("", 8)) {
				table.bbeb.AddRange (cellRefs);
			} else {
				table.bbeb.AddRange (cellRefs);
				index = workbook.lrl ().aphq (table);
				table.Sheet = workbook.lrl ();
			}
			reader.Read ();
			while (reader.NodeType != XmlNodeType.EndElement) {
				reader.MoveToContent ();
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.LocalName == RecordTableEnumerator.b ("", 8)) {
						if (ReadTable (reader, table, false)) hasData = true;
					} else reader.Skip ();
				} else reader.Skip ();
			}
		}
		reader.ReadEndElement ();
		if (hasData) {
			if (IsUniformRow (table)) {
				ParseCellRefs (table);
			}
		} else {
			workbook.lrl ().RemoveAt (index);
		}
		if (kind != RecordTableEnumerator.b ("", 8)) return;
		// The owner lookup uses the first parsed CellBounds' Left and aees when any reference was
		// read, and falls back to tlb(0) otherwise.
		if (workbook.lmn == null || workbook.lmn.Count <= 0) return;
		CellRecord14 owner = null;
		if (cellRefs.Count > 0) {
			CellBounds bounds = (CellBounds)cellRefs[0];
			owner = workbook.lmn.tlb (bounds.Left, bounds.aees);
		} else {
			owner = workbook.lmn.tlb (0);
		}
		if (owner == null) return;
		RuleCollection3 rules = owner.Evaluator;
		if (rules == null) return;
		for (int i = 0; i < rules.Count; i++) {
			CellBlockRecord entry = rules.GetEntry (i);
			// The RecordCount check keeps bbef(0) from being read on an empty table; each matching
			// entry gets this table and its bbed flag set.
			if (table.RecordCount () > 0 && entry.adls == table.bbef (0).xvc ()) {
				entry.adlu = table;
				entry.adlu.bbed = true;
			}
		}
	}

	/// <summary>
	/// Returns true when some record's xvc exceeds the lowest xvc before it. For example, keys 5,
	/// 3, 4 give true because 4 is above the running minimum 3. Zero or one record gives false.
	/// </summary>
	private bool IsUniformRow (RecordTable table) {
		bool result;
		int lowest;
		CellRecord11 record;
		if (table.RecordCount () <= 1) return false;
		result = false;
		lowest = table.bbef (0).xvc ();
		int i = 1;
		while (i < table.RecordCount ()) {
			record = table.bbef (i);
			if (lowest >= record.xvc ()) {
				lowest = record.xvc ();
			} else {
				result = true;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// Sorts a copy of the records with ByKeyComparer, then clears the table's list and re-adds
	/// them in sorted order.
	/// </summary>
	private void ParseCellRefs (RecordTable table) {
		int num;
		int count;
		CellRecord11[] array;
		int num3;
		num = 0;
		count = table.RecordCount ();
		array = new CellRecord11[table.RecordCount ()];
		num3 = 0;
		while (num3 < count) {
			array[num3] = table.bbef (num3);
			num3++;
		}
		System.Collections.IComparer comparer = new ByKeyComparer ();
		Array.Sort (array, comparer);
		table.GetRecords ().Clear ();
		while (num < count) {
			table.GetRecords ().Add (array[num]);
			num++;
		}
	}

	/// <summary>
	/// Descends one level into matching children, and passes each matching grandchild's text to
	/// record.xut, so one record can receive several values. Other nodes are skipped, and each
	/// level's end tag is consumed.
	/// </summary>
	private void ReadCellValue (System.Xml.XmlTextReader reader, CellRecord11 record) {
		reader.Read ();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent ();
			if (reader.NodeType == XmlNodeType.Element) {
				if (reader.LocalName == RecordTableEnumerator.b ("", 14)) {
					reader.Read ();
					while (reader.NodeType != XmlNodeType.EndElement) {
						reader.MoveToContent ();
						if (reader.NodeType == XmlNodeType.Element) {
							if (reader.LocalName == RecordTableEnumerator.b ("", 14)) {
								record.xut (reader.ReadElementString ());
							} else reader.Skip ();
						} else reader.Skip ();
					}
					reader.ReadEndElement ();
				} else reader.Skip ();
			} else reader.Skip ();
		}
		reader.ReadEndElement ();
	}
}
