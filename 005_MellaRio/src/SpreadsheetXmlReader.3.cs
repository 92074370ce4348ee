/*
 * Reads one spreadsheet XML record into the object reached through store.awqz.adzh().sgz().
 * ReadSheetRecord first validates the root through ReadRootElement and copies two root attributes.
 * It then walks the root's children: elements of one name in the root namespace are kept as raw
 * outer XML, cell elements go to ReadCell, and the rest are skipped. ReadCell adds a new CellData,
 * fills it from attributes and reads an optional formula child through ReadFormula.
 * ReadRootElement must run first, since it sets namespaceUri for the child loop's reference
 * comparison.
 */
using System;
using System.Xml;
internal partial class SpreadsheetXmlReader {
	private AuxStore store;
	/// <summary>
	/// Null until ReadRootElement stores the name-table copy of the root namespace.
	/// </summary>
	private string namespaceUri;
	internal SpreadsheetXmlReader(AuxStore store) {
		this.store = store;
	}
	internal void ReadSheetRecord(XmlTextReader reader) {
		this.ReadRootElement(reader);
		// An empty root has no children; returning here also leaves its attributes unread.
		if (reader.IsEmptyElement) {
			return;
		}
		if (reader.HasAttributes) {
			while (reader.MoveToNextAttribute()) {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("欚", 5895U)) {
					this.store.awqz.adzh().sgz().arbc = reader.Value;
				} else {
					if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("欛", 5895U)) {
						this.store.awqz.adzh().sgz().arbd = reader.Value;
					}
				}
			}
			reader.MoveToElement();
		}
		// Steps past the root start tag; the loop below stops at the root's end tag.
		reader.Read();
		// Any exception while reading children ends the method silently, and entries already added
		// stay in place.
		try {
			while (reader.NodeType != XmlNodeType.EndElement) {
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element) {
					reader.Skip();
					continue;
				}
				// Reference equality holds because namespaceUri comes from this reader's own name
				// table, which hands out one shared string per name.
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("樚", 5895U) && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri)) {
					// ReadOuterXml also moves the reader past the element, so no Skip is needed
					// here.
					this.store.awqz.adzh().sgz().arbb.Add(reader.ReadOuterXml());
				} else {
					if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("樛", 5895U)) {
						this.ReadCell(reader);
					} else {
						reader.Skip();
					}
				}
			}
		} catch {
			return;
		}
	}

	internal void ReadCell(XmlTextReader reader) {
		CellData cell = new CellData();
		// The cell is attached before its attributes are parsed.
		this.store.awqz.adzh().sgz().arbe(cell);
		if (reader.HasAttributes) {
			while (reader.MoveToNextAttribute()) {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("樅", 5895U)) {
					cell.nem = XmlHelper.alrp(reader.Value);
				} else {
					if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("樄", 5895U)) {
						cell.ner = XmlHelper.alrp(reader.Value);
					} else {
						if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("樃", 5895U)) {
							cell.nes = reader.Value;
						} else {
							if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("樎", 5895U)) {
								cell.net = reader.Value;
							} else {
								if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椿", 5895U)) {
									cell.nex(reader.Value);
								} else {
									if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椀", 5895U)) {
										cell.neo = XmlHelper.alpm(reader.Value);
									} else {
										if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椁", 5895U)) {
											cell.nen = XmlHelper.alrp(reader.Value);
										} else {
											if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椆", 5895U)) {
												cell.neu = XmlHelper.alrp(reader.Value);
											} else {
												if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椇", 5895U)) {
													cell.neq = XmlHelper.alrp(reader.Value);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			reader.MoveToElement();
		}
		// An empty cell has no end tag, so Skip alone moves past it.
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椉", 5895U)) {
				FormulaData formula = new FormulaData();
				// If a cell has several such children, only the last formula is kept.
				cell.nev = formula;
				this.ReadFormula(reader, formula);
				// ReadFormula leaves the reader on the formula element, so Skip moves past it and
				// its content.
				reader.Skip();
			} else {
				reader.Skip();
			}
		}
		// Consumes the cell's end tag, so the caller's loop resumes at the next sibling.
		reader.ReadEndElement();
	}

	private void ReadFormula(XmlTextReader reader, FormulaData formula) {
		if (!reader.HasAttributes) {
			return;
		}
		while (reader.MoveToNextAttribute()) {
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椌", 5895U)) {
				formula.krz = XmlHelper.alpm(reader.Value);
			} else {
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椏", 5895U)) {
					formula.ksb = XmlHelper.alrp(reader.Value);
				} else {
					if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椔", 5895U)) {
						formula.ksc = reader.Value;
					} else {
						if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椒", 5895U)) {
							formula.kse(reader.Value);
						} else {
							// This name sets krz the same way as the first test, so whichever of
							// the two comes later wins.
							if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("椑", 5895U)) {
								formula.krz = XmlHelper.alpm(reader.Value);
							} else {
								// Every attribute not matched above goes to ksd; if there are
								// several, the last one wins.
								formula.ksd = XmlHelper.alnw(reader.Value);
							}
						}
					}
				}
			}
		}
		reader.MoveToElement();
	}

	private void ReadRootElement(XmlTextReader reader) {
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		// Moves past any declaration, comments and whitespace to the root element.
		reader.MoveToContent();
		string uri = reader.NamespaceURI;
		// A namespace rejected by XmlHelper.alnu raises FormulaException with the URI appended to
		// the message.
		if (!XmlHelper.alnu(uri)) {
			throw new FormulaException(ErrorCode2.const_13, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("欗", 5895U) + uri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("欜", 5895U)) {
			throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("樓", 5895U));
		}
		XmlNameTable nameTable = reader.NameTable;
		// Add returns the table's shared instance, which ReadSheetRecord compares against by
		// reference.
		this.namespaceUri = nameTable.Add(uri);
	}
}
