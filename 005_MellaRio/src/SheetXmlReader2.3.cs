/*
 * Reads several list sections of an XML part with a forward-only XmlTextReader, and each method
 * consumes one element from its start tag through its end tag. ReadColumnsSection and
 * ReadSheetFormat only pass matching children to ReadSheet2 or ReadSheet. ReadColumnFormats and
 * ReadDefaultFormat add PivotField2 entries to context2.Footers() or context2.Headers() and set
 * lastFormat. ReadRowFormats and ReadStyleRecords build int arrays into context2.Groups and
 * context2.ColumnFieldList, size each array from aqsv() on that same Footers or Headers list, and
 * fill it through ReadColumnValues.
 */
using System.Collections;
using System.Xml;

internal partial class SheetXmlReader2 {
	/// <summary>
	/// Passes each child element whose local name equals b("", 10) to ReadSheet2 and skips any
	/// other node whole. ReadSheet2 must move the reader past the child it reads, or this loop
	/// never advances.
	/// </summary>
	private void ReadColumnsSection(System.Xml.XmlTextReader reader) {
		int key = 10;
		// A self-closing element has no end tag, so Skip alone moves past it; calling
		// ReadEndElement here would throw.
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			if ( reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == System.Xml.XmlNodeType.Element ) {
				ReadSheet2(reader);
			} else {
				reader.Skip();
			}
		}
		// Consumes the closing tag so the caller resumes at the next sibling.
		reader.ReadEndElement();
	}
	/// <summary>
	/// For each matching child, either creates a new context2.Anchor in Primary layout and adds
	/// context2.CurrentCellAddress() to Footers, or takes the PrimaryRecords entry at the parsed
	/// index, stores that index in its qmo, adds it and keeps it in lastFormat.
	/// </summary>
	private void ReadColumnFormats(System.Xml.XmlTextReader reader) {
		int index;
		ArrayPartList formats;
		PivotField2 cell;
		int key = 1;
		formats = context2.Footers();
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			if ( !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || reader.NodeType != System.Xml.XmlNodeType.Element ) {
				reader.Skip();
				continue;
			}
			index = ValueFormatter.anhs(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
			if ( reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
				context2.Anchor = new PivotField2(context2, context2.DataRecords());
				// Ordinary entries get their parsed index in qmo, while the anchor gets -2.
				context2.Anchor.qmo = -2;
				context2.Anchor.qmh = LayoutMode.Primary;
				formats.aqst(context2.CurrentCellAddress());
			} else {
				cell = context2.PrimaryRecords().aqsu(index);
				cell.qmo = index;
				formats.aqst(cell);
				lastFormat = cell;
			}
			// Skip passes over the whole child, content included, so only its attributes are read.
			reader.Skip();
		}
		reader.ReadEndElement();
	}
	/// <summary>
	/// Builds one int array per matching child into a new list, which is stored as context2.Groups
	/// before any child is read, so an empty section still leaves an empty list. Slot 0 gets the
	/// copy count, slot 1 the angt result for the type, slot 2 an item count and slot 3 a flag
	/// word; the slots from 4 on start at 32767.
	/// </summary>
	private void ReadRowFormats(System.Xml.XmlTextReader reader) {
		int size;
		int[] values;
		int fill;
		string style;
		string type;
		int clear;
		string countText;
		int copyCount;
		System.Collections.ArrayList rows;
		int[] previous;
		int rowCount;
		int copyIndex;
		System.Collections.ArrayList list;
		int key = 4;
		list = new System.Collections.ArrayList();
		context2.Groups = list;
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			if ( !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || reader.NodeType != System.Xml.XmlNodeType.Element ) {
				reader.Skip();
				continue;
			}
			// Example: if Footers().aqsv() returns 3, the array has 7 slots, and slots 4 to 6
			// start at 32767.
			size = 4 + context2.Footers().aqsv();
			values = new int[size];
			for (fill = 4; fill < size; fill++) {
				values[fill] = 32767;
			}
			// The array joins the list before it is filled, so it is already the last element of
			// context2.Groups when the copy step runs below.
			list.Add((object)values);
			// Bit 4096 is set only when the current cell address has Primary layout, the layout
			// ReadColumnFormats gives its anchor.
			if ( context2.CurrentCellAddress() != null && context2.CurrentCellAddress().qmh == LayoutMode.Primary ) {
				values[3] |= 4096;
			}
			style = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			if ( style != null ) {
				// The anhs result is shifted one bit up, which leaves bit 0 for the flag set
				// below; for example, a result of 3 adds 6.
				values[3] |= ValueFormatter.anhs(style) << 1;
			}
			type = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			if ( type != null ) {
				values[1] = (int)ValueFormatter.angt(type);
				if ( type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					values[3] |= 2560;
					if ( context2.PrimaryRecords().aqst() > 1 ) {
						values[3] |= 1;
					}
				} else if ( type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					// This is an assignment, not an OR, so this type drops the 4096 bit and the
					// style bits set above.
					values[3] = 8192;
				} else if ( type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					values[3] |= 512;
				}
				// Every type except this one resets the column slots from 32767 to 0.
				if ( type != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					for (clear = 4; clear < size; clear++) {
						values[clear] = 0;
					}
				}
			}
			countText = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			copyCount = 0;
			if ( countText != null ) {
				copyCount = ValueFormatter.anhs(countText);
			}
			values[0] = copyCount;
			// The current array is already the last element, so the one before it is the preceding
			// record; when only one record exists, the copy source is the array itself.
			if ( copyCount > 0 ) {
				rows = context2.Groups;
				rowCount = rows.Count;
				if ( rowCount <= 1 ) {
					previous = (int[])rows[rowCount - 1];
				} else {
					previous = (int[])rows[rowCount - 2];
				}
				// Copies at most copyCount leading column values, kept within both arrays; for
				// example, copyCount 2 copies slots 4 and 5.
				for (copyIndex = 0; copyIndex < copyCount && 4 + copyIndex < size && 4 + copyIndex < previous.Length; copyIndex++) {
					values[4 + copyIndex] = previous[4 + copyIndex];
				}
			}
			// Reads the child values in after the copied slots and consumes this element.
			ReadColumnValues(reader, values, copyCount);
		}
		reader.ReadEndElement();
	}
	/// <summary>
	/// Writes one value per matching child, starting at slot 4 + values[0], so the slots copied
	/// from the previous record are kept.
	/// </summary>
	private void ReadColumnValues(System.Xml.XmlTextReader reader, int[] values, int count) {
		int position;
		int itemCount;
		int offset;
		int key = 18;
		position = 4;
		itemCount = 0;
		offset = values[0];
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			// ReferenceEquals compares string identity, so a child matches only when
			// MainNamespaceUri is the same instance the reader returns, such as one atomized
			// through the reader's name table; an equal but separate string makes every child be
			// skipped.
			if ( reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)MainNamespaceUri) ) {
				reader.Skip();
				continue;
			}
			if ( !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || reader.NodeType != System.Xml.XmlNodeType.Element ) {
				reader.Skip();
				continue;
			}
			itemCount++;
			// Example: with offset 2 and three children, slots 6, 7 and 8 are filled if the array
			// is long enough; children past the end are still counted.
			if ( position + offset < 4 || position + offset >= values.Length ) {
				// entries beyond the record's columns are ignored
			} else if ( reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == null ) {
				// A child without the attribute stores 0 in its slot.
				values[position + offset] = 0;
			} else {
				values[position + offset] = ValueFormatter.anhs(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
			}
			position++;
			reader.Skip();
		}
		reader.ReadEndElement();
		// Example: offset 2 and three children give 5, even when some of those children fell
		// outside the array.
		values[2] = itemCount + offset;
	}
	/// <summary>
	/// Works like ReadRowFormats but stores into context2.ColumnFieldList, takes its size from
	/// Headers().aqsv() and sets bit 4096 only for Secondary layout. Its column slots start at 0
	/// instead of 32767.
	/// </summary>
	private void ReadStyleRecords(System.Xml.XmlTextReader reader) {
		int size;
		int[] values;
		string style;
		string type;
		int clear;
		string countText;
		int copyCount;
		System.Collections.ArrayList records;
		int[] previous;
		int recordCount;
		int copyIndex;
		System.Collections.ArrayList list;
		int key = 12;
		list = new System.Collections.ArrayList();
		context2.ColumnFieldList = list;
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			if ( !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || reader.NodeType != System.Xml.XmlNodeType.Element ) {
				reader.Skip();
				continue;
			}
			size = 4 + context2.Headers().aqsv();
			values = new int[size];
			list.Add((object)values);
			if ( context2.CurrentCellAddress() != null && context2.CurrentCellAddress().qmh == LayoutMode.Secondary ) {
				values[3] |= 4096;
			}
			style = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			if ( style != null ) {
				// Same layout as in the row case: the anhs result shifted one bit left, ORed over
				// the existing flags.
				values[3] = ValueFormatter.anhs(style) << 1 | values[3];
			}
			type = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			if ( type != null ) {
				values[1] = (int)ValueFormatter.angt(type);
				if ( type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					values[3] |= 2560;
					if ( context2.PrimaryRecords().aqst() > 1 ) {
						values[3] |= 1;
					}
				} else if ( type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					values[3] = 8192;
				} else if ( type == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					values[3] |= 512;
				}
				if ( type != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
					for (clear = 4; clear < size; clear++) {
						values[clear] = 0;
					}
				}
			}
			countText = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			copyCount = 0;
			if ( countText != null ) {
				copyCount = ValueFormatter.anhs(countText);
			}
			values[0] = copyCount;
			if ( copyCount > 0 ) {
				records = context2.ColumnFieldList;
				recordCount = records.Count;
				if ( recordCount <= 1 ) {
					previous = (int[])records[recordCount - 1];
				} else {
					previous = (int[])records[recordCount - 2];
				}
				for (copyIndex = 0; copyIndex < copyCount && 4 + copyIndex < size && 4 + copyIndex < previous.Length; copyIndex++) {
					values[4 + copyIndex] = previous[4 + copyIndex];
				}
			}
			ReadColumnValues(reader, values, copyCount);
		}
		reader.ReadEndElement();
	}
	/// <summary>
	/// Fills values from slot 4 with one parsed attribute per matching child in the main namespace.
	/// A child without the attribute, or one past the array's end, does not advance the position,
	/// so the stored values have no gaps. Unlike ReadColumnValues, it ignores values[0] and leaves
	/// slot 2 unchanged.
	/// </summary>
	private void ReadColumnAttributes(System.Xml.XmlTextReader reader, int[] values) {
		int position;
		int key = 12;
		position = 4;
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			if ( reader.NodeType != System.Xml.XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)MainNamespaceUri) ) {
				reader.Skip();
				continue;
			}
			if ( !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || reader.NodeType != System.Xml.XmlNodeType.Element ) {
				reader.Skip();
				continue;
			}
			if ( position < values.Length && reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) != null ) {
				values[position] = ValueFormatter.anhs(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
				position++;
			}
			reader.Skip();
		}
		reader.ReadEndElement();
	}
	/// <summary>
	/// Works like ReadColumnFormats but fills context2.Headers() and gives the anchor Secondary
	/// layout, which is the layout ReadStyleRecords checks before setting bit 4096.
	/// </summary>
	private void ReadDefaultFormat(System.Xml.XmlTextReader reader) {
		int index;
		ArrayPartList formats;
		PivotField2 cell;
		int key = 7;
		formats = context2.Headers();
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			if ( !(reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) || reader.NodeType != System.Xml.XmlNodeType.Element ) {
				reader.Skip();
				continue;
			}
			index = ValueFormatter.anhs(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
			if ( reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) ) {
				context2.Anchor = new PivotField2(context2, context2.DataRecords());
				context2.Anchor.qmo = -2;
				context2.Anchor.qmh = LayoutMode.Secondary;
				formats.aqst(context2.CurrentCellAddress());
			} else {
				cell = context2.PrimaryRecords().aqsu(index);
				cell.qmo = index;
				formats.aqst(cell);
				lastFormat = cell;
			}
			reader.Skip();
		}
		reader.ReadEndElement();
	}
	/// <summary>
	/// Passes each child whose local name equals b("", 4) to ReadSheet and skips the rest.
	/// </summary>
	private void ReadSheetFormat(System.Xml.XmlTextReader reader) {
		int key = 4;
		if ( reader.IsEmptyElement ) {
			reader.Skip();
			return;
		}
		reader.Read();
		while ( reader.NodeType != System.Xml.XmlNodeType.EndElement ) {
			reader.MoveToContent();
			if ( reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && reader.NodeType == System.Xml.XmlNodeType.Element ) {
				ReadSheet(reader);
			} else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
