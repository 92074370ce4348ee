/*
 * Reads spreadsheet XML with a forward-only XmlTextReader, and each method consumes exactly one
 * element, including its end tag, so callers can keep looping over siblings. ReadCacheFieldItem
 * appends a new CacheFieldItem to settings.anhw and then fills it from the element's attributes,
 * using a static name-to-index table built on first use. It also reads integer values from its
 * child elements. ReadSheetSettings walks its children and either passes each one to
 * ReadColumnProperties or applies a style flag to the record directly. ReadRelationship and
 * ReadStringItems are smaller element readers, and ReadStringItems hands each matching child to
 * ReadRow.
 */
using System;

using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader3 {
	private void ReadCacheFieldItem(System.Xml.XmlTextReader reader, CacheSettings settings) {
		CacheFieldItem item;
		item = new CacheFieldItem();
		// The item is appended before any attribute is read, so its position in anhw follows the
		// order of the elements in the document.
		settings.anhw.Add(item);
		// Sets a default of 1 through jmp, which attribute case 13 can later override with false.
		item.jmp((ushort)1);
		if (reader.HasAttributes) {
			while (reader.MoveToNextAttribute()) {
				// Attributes with any namespace are ignored; only unqualified attribute names are
				// matched.
				if (reader.NamespaceURI != "") {
					continue;
				}
				string localName = reader.LocalName;
				if (localName == null) {
					continue;
				}
				// The table is built once and stored in a static field, and later calls reuse it.
				if (LookupTables.barl == null) {
					Dictionary<string, int> lookup = new Dictionary<string, int>(14);
					lookup.Add(RecordTableEnumerator.b("", 10), 0);
					lookup.Add(RecordTableEnumerator.b("", 10), 1);
					lookup.Add(RecordTableEnumerator.b("", 10), 2);
					lookup.Add(RecordTableEnumerator.b("", 10), 3);
					lookup.Add(RecordTableEnumerator.b("", 10), 4);
					lookup.Add(RecordTableEnumerator.b("", 10), 5);
					lookup.Add(RecordTableEnumerator.b("", 10), 6);
					lookup.Add(RecordTableEnumerator.b("", 10), 7);
					lookup.Add(RecordTableEnumerator.b("", 10), 8);
					lookup.Add(RecordTableEnumerator.b("", 10), 9);
					lookup.Add(RecordTableEnumerator.b("", 10), 10);
					lookup.Add(RecordTableEnumerator.b("", 10), 11);
					lookup.Add(RecordTableEnumerator.b("", 10), 12);
					lookup.Add(RecordTableEnumerator.b("", 10), 13);
					LookupTables.barl = lookup;
				}
				int index;
				// Attribute names that are not in the table fall through to the next attribute.
				if (!LookupTables.barl.TryGetValue(localName, out index)) {
					continue;
				}
				switch(index) {
				case 0:
					item.jms((ushort)CodeMapper.ParseInvariantUInt(reader.Value));
					// If the parsed value is 65534, code 8 is stored without any lookup. Otherwise
					// the record returned by aplp selects the code from its qce flag: Numeric
					// gives 1, Text gives 2 and DateTime gives 4. Any other flag leaves the value
					// unchanged.
					if (item.jmr() == 65534) {
						item.jms((byte)8);
					}
					else {
						CellRecord9 record = context2.Values().aplp(item.jmr());
						if (record.qce == FlagSet.Numeric) {
							item.jms((byte)1);
						}
						else if (record.qce == FlagSet.Text) {
							item.jms((byte)2);
						}
						else if (record.qce == FlagSet.DateTime) {
							item.jms((byte)4);
						}
					}
					break;
				case 1:
					// Cases 1 to 12 each set their flag only when the value matches the literal,
					// so any other value leaves the flag at its default.
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmf = true;
					}
					break;
				case 2:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jme = true;
					}
					break;
				case 3:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmj = true;
					}
					break;
				case 4:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmc = true;
					}
					break;
				case 5:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmg = true;
					}
					break;
				case 6:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmh = true;
					}
					break;
				case 7:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmi = true;
					}
					break;
				case 8:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jml = true;
					}
					break;
				case 9:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmk = true;
					}
					break;
				case 10:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmd = true;
					}
					break;
				case 11:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmn = true;
					}
					break;
				case 12:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmm = true;
					}
					break;
				case 13:
					if (reader.Value == RecordTableEnumerator.b("", 10)) {
						item.jmp(false);
					}
					break;
				default:
					break;
				}
			}
			// Moves the reader back from the last attribute to the element, because IsEmptyElement
			// and Read below rely on that position.
			reader.MoveToElement();
		}
		// If jmq reports 0 once the attributes are applied, jmp is called with 1 again.
		if (item.jmq() == 0) {
			item.jmp((ushort)1);
		}
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}
		reader.Read();
		// Loops until the item's own end tag, and Skip moves past every child node that is not
		// wanted.
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element) {
				// A reference comparison only succeeds when mainNamespace is the same string
				// instance the reader returns, for example one taken from the reader's NameTable.
				if (object.ReferenceEquals(reader.NamespaceURI, mainNamespace)) {
					if (reader.LocalName == RecordTableEnumerator.b("", 10)) {
						string value = reader.GetAttribute(RecordTableEnumerator.b("", 10));
						// The list is created only when the first matching child appears, so an
						// item without such children keeps jma as null.
						if (item.jma == null) {
							item.jma = new ArrayList();
						}
						item.jma.Add(CodeMapper.ParseInvariantInt(value));
						reader.Skip();
					}
					else {
						reader.Skip();
					}
				}
				else {
					reader.Skip();
				}
			}
			else {
				reader.Skip();
			}
		}
		// Consumes the item's end tag, leaving the reader on the next sibling.
		reader.ReadEndElement();
	}
	private void ReadSheetSettings(System.Xml.XmlTextReader reader, CellRecord9 record) {
		if (reader.IsEmptyElement) {
			reader.Skip();
		}
		else {
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement) {
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element) {
					if (object.ReferenceEquals(reader.NamespaceURI, mainNamespace) && reader.LocalName == RecordTableEnumerator.b("", 4)) {
						// When GetAttribute finds no such attribute it returns null, and then the
						// element is read in full as column properties. That method consumes the
						// element itself.
						if (reader.GetAttribute(RecordTableEnumerator.b("", 4)) == null) {
							ReadColumnProperties(reader, record);
						}
						else {
							// Only values that differ from the literal are parsed into a style
							// flag and applied to the record through qcq.
							if (reader.GetAttribute(RecordTableEnumerator.b("", 4)) != RecordTableEnumerator.b("", 4)) {
								record.qcq(CodeMapper.ParseStyleFlag(reader.GetAttribute(RecordTableEnumerator.b("", 4))), true);
							}
							reader.Skip();
						}
					}
					else {
						reader.Skip();
					}
				}
				else {
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}
	}
	private void ReadColumnProperties(System.Xml.XmlTextReader reader, CellRecord9 record) {
		ColumnProperties properties;
		// The new properties are built from record.qco() and registered on it through qbq before
		// their attributes are parsed.
		properties = new ColumnProperties(record.qco());
		record.qco().qbq(properties);
		if (reader.HasAttributes) {
			while (reader.MoveToNextAttribute()) {
				if (reader.NamespaceURI != "") {
					continue;
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					properties.nwd(CodeMapper.ParseInvariantInt(reader.Value));
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					properties.nvq = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					// In these branches a matching value selects one of two arguments. The branch
					// on nwa is inverted, so a match passes false.
					if (reader.Value == RecordTableEnumerator.b("", 19)) {
						properties.nvz(true);
					}
					else {
						properties.nvz(false);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					if (reader.Value == RecordTableEnumerator.b("", 19)) {
						properties.nwa(false);
					}
					else {
						properties.nwa(true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					if (reader.Value == RecordTableEnumerator.b("", 19)) {
						properties.nwd(true);
					}
					else {
						properties.nwd(false);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					if (reader.Value == RecordTableEnumerator.b("", 19)) {
						properties.nvx(true);
					}
					else {
						properties.nvx(false);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					if (reader.Value != RecordTableEnumerator.b("", 19)) {
						record.qcq(CodeMapper.ParseStyleFlag(reader.Value), true);
					}
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					properties.nvt = CodeMapper.amgb(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					properties.nvu = CodeMapper.amgb(reader.Value);
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 19)) {
					properties.nvv = CodeMapper.amgb(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		// Skip consumes the element and any children, so the child content of a column element is
		// not read.
		reader.Skip();
	}
	private void ReadRelationship(System.Xml.XmlTextReader reader) {
		RelationshipEntry entry;
		entry = new RelationshipEntry();
		// GetAttribute returns null for a missing attribute, so either field can be left null.
		entry.ovs = reader.GetAttribute(RecordTableEnumerator.b("", 14));
		entry.ovt = reader.GetAttribute(RecordTableEnumerator.b("", 14));
		entry.ovr = relationshipNamespace;
		reader.Skip();
	}
	private void ReadStringItems(System.Xml.XmlTextReader reader) {
		if (reader.IsEmptyElement) {
			reader.Skip();
		}
		else {
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement) {
				reader.MoveToContent();
				// Children are matched by local name alone, in any namespace, and each match is
				// handed to ReadRow, which must consume it.
				if (reader.LocalName == RecordTableEnumerator.b("", 10) && reader.NodeType == XmlNodeType.Element) {
					ReadRow(reader);
				}
				else {
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}
	}
}
