/*
 * Builds an IndexedEntry from one XML element and its children, dispatching each child element by
 * local name either to a reader helper or to a setter on the entry, and recursing into nested
 * elements of the same kind. ApplyAttributes turns a two-string array read from some children into
 * either a single value or a value plus a comma-separated item list, and one of three setters
 * receives it. ParseContainer walks XML that was captured as raw text and re-read with a second
 * reader. Each finished entry is registered with the object returned by workbook2.pud() and
 * appended to parsedElements, with nested entries before their parent.
 */
using System;
using System.Xml;
using System.Collections;
internal partial class SheetXmlReader {
	/// <summary>
	/// Expects the reader on the element's start tag and returns with the reader past its end tag.
	/// Non-element nodes such as text or comments are skipped, and unrecognised elements are
	/// skipped whole.
	/// </summary>
	private IndexedEntry ParseElement(System.Xml.XmlTextReader reader, ChartObject chartObject) {
		int key = 18;
		IndexedEntry entry = new IndexedEntry(formatter, workbook2.pud(), 0);
		entry.arni(chartObject);
		bool hasCellRecords = false;
		string pendingValue = null;
		// Moves off the start tag onto the first child; the loop relies on each branch leaving the
		// reader after the child it handled, so that it eventually reaches the parent's end tag.
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Skip();
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				// Held until all children are read and applied after the loop, so it is set after
				// every other child has changed the entry.
				pendingValue = ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				ReadStringValue(reader);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				ReadTextRecord(reader, entry);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				string value = ReadStringValue(reader);
				if (value != null) {
					entry.aroe(ValueConverter.akrf(value));
					// Cell records parsed before this element get the new value; if this element
					// comes first, hasCellRecords is still false and nothing is iterated.
					if (!isSkippingCells && hasCellRecords) {
						System.Collections.IEnumerator records = entry.arnf().ioh();
						// Manual enumeration with a dispose in finally, as foreach does for an
						// enumerator that may implement IDisposable.
						try {
							while (records.MoveNext()) {
								CellRecord record = (CellRecord) records.Current;
								record.yvm(entry.arqd());
							}
						} finally {
							System.IDisposable disposable = records as System.IDisposable;
							if (disposable != null) {
								disposable.Dispose();
							}
						}
					}
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				this.ReadProperties(reader, entry.arqr());
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				// ReadOuterXml both captures the element as text and moves the main reader past
				// it. The text is kept on the entry and parsed again with a separate reader, so
				// ParseContainer does not move the main reader. When neither condition holds, the
				// element is skipped unread.
				if (entry.arnl().mxe() || entry.arpl()) {
					entry.armf.iww = reader.ReadOuterXml();
					System.Xml.XmlTextReader innerReader = XmlReaderFactory.aoga(new System.IO.StringReader(entry.armf.iww));
					innerReader.Read();
					innerReader.MoveToContent();
					if (innerReader.NodeType == System.Xml.XmlNodeType.Element
						&& innerReader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
						ParseContainer(innerReader, entry);
					}
					innerReader.Close();
				} else {
					reader.Skip();
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				string value = ReadStringValue(reader);
				if (value != null) {
					// Any value other than the compared string sets the flag to true.
					entry.arnl().mxc(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				// Recursive call for a nested element; the child entry is built, registered and
				// added to parsedElements before this entry is.
				entry.arnq(this.ParseElement(reader, entry.aroy()));
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				this.ReadCellRecord(reader, entry);
				// Recorded so that a later value element knows there are cell records to update.
				hasCellRecords = true;
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				this.ReadSheetProperties(reader, entry.aror(), entry);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				this.ReadRichTextRuns(reader, entry);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				ReadDataValidation(reader, entry);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				// The boolean pair selects the ApplyAttributes mode: (false, true) the second
				// branch, (false, false) the default branch, (true, false) the first branch.
				string[] values = ReadStringArray(reader);
				this.ApplyAttributes(entry, values, false, true);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				string[] values = ReadStringArray(reader);
				this.ApplyAttributes(entry, values, false, false);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				string[] values = ReadStringArray(reader);
				this.ApplyAttributes(entry, values, false, true);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				string[] values = ReadStringArray(reader);
				this.ApplyAttributes(entry, values, false, false);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement) {
				string[] values = ReadStringArray(reader);
				this.ApplyAttributes(entry, values, true, false);
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				string value = ReadStringValue(reader);
				if (value != null) {
					entry.arni(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				string value = ReadStringValue(reader);
				if (value != null) {
					entry.aroo(value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				string value = ReadStringValue(reader);
				if (value != null) {
					entry.arni(ValueConverter.akrz(value));
				}
			}
			else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
				ReadProtection(reader, entry);
			}
			else {
				reader.Skip();
			}
		}
		// Consumes the parent's end tag, leaving the reader on whatever follows it.
		reader.ReadEndElement();
		if (pendingValue != null) {
			entry.arnf(ValueConverter.akrf(pendingValue));
		}
		// Registration comes only after every child has been applied, including the deferred
		// pendingValue.
		workbook2.pud().aicm(entry);
		parsedElements.Add(entry);
		return entry;
	}

	/// <summary>
	/// values[0] holds a value and values[1] a bracketed list or a fallback value. For example,
	/// "[1,2]" (length 5) becomes Substring(1, 3) = "1,2" and then the items "1" and "2". A list
	/// string of length two or less yields no items. If the main path throws, values[1] is tried as
	/// the whole value, and a second failure is ignored.
	/// </summary>
	private void ApplyAttributes(IndexedEntry entry, string[] values, bool firstAlternate, bool secondAlternate) {
		int key = 4;
		if (firstAlternate) {
			try {
				if (values[0] != null) {
					entry.aroe(values[0]);
				}
				if (values[1] != null && values[1].Length > 2) {
					string inner = values[1].Substring(1, values[1].Length - 2);
					System.Collections.ArrayList items = new System.Collections.ArrayList();
					items.AddRange(inner.Split(new char[] { ',' }));
					entry.aroi().__n5feceb66ffc86f38d952786c(items);
				}
			} catch {
				try {
					if (values[1] != null) {
						entry.aroe(values[1]);
					}
				} catch (System.Exception) {
				}
			}
			return;
		}
		// An existing item list is left in place unless workbook2.pth() is true, in which case the
		// parsed list is applied over it.
		if (secondAlternate) {
			try {
				bool hasItems = false;
				if (values[0] != null) {
					entry.arnh(values[0]);
					hasItems = entry.arog().__n5feceb66ffc86f38d952786c();
				}
				if (hasItems && !workbook2.pth()) {
					return;
				}
				if (values[1] != null && values[1].Length > 2) {
					string inner = values[1].Substring(1, values[1].Length - 2);
					System.Collections.ArrayList items = new System.Collections.ArrayList();
					items.AddRange(inner.Split(new char[] { ',' }));
					entry.arog().__n5feceb66ffc86f38d952786c(items);
				}
			} catch {
				try {
					if (values[1] != null) {
						entry.arnh(values[1]);
					}
				} catch (System.Exception) {
				}
			}
			return;
		}
		try {
			bool isKeyword = false;
			bool hasItems = false;
			if (values[0] != null) {
				// When values[0], after ToUpper, equals the compared string, values[1] becomes the
				// value itself and no list is parsed.
				if (values[0].ToUpper() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
					isKeyword = true;
					if (values[1] != null) {
						entry.aroc(values[1]);
					}
				} else {
					entry.aroc(values[0]);
					hasItems = entry.arod().__n5feceb66ffc86f38d952786c();
				}
			}
			if (hasItems && !workbook2.pth()) {
				return;
			}
			if (values[1] == null || isKeyword) {
				return;
			}
			if (values[1].Length > 2) {
				string inner = values[1].Substring(1, values[1].Length - 2);
				System.Collections.ArrayList items = new System.Collections.ArrayList();
				items.AddRange(inner.Split(new char[] { ',' }));
				entry.arod().__n5feceb66ffc86f38d952786c(items);
			} else if (workbook2.ptg() != null) {
				entry.arod().__n5feceb66ffc86f38d952786c(new System.Collections.ArrayList());
			}
		} catch {
			try {
				if (values[1] != null) {
					entry.aroc(values[1]);
				}
			} catch (System.Exception) {
			}
		}
	}

	/// <summary>
	/// An empty element has no end tag, so it is skipped rather than entered; reading into it would
	/// leave the loop without its own end tag to stop on.
	/// </summary>
	private void ParseContainer(System.Xml.XmlTextReader reader, IndexedEntry entry) {
		int key = 8;
		if (reader.IsEmptyElement) {
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				// Only children with the matching name go to ReadSheetProperties with the entry;
				// all other nodes are skipped.
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
					ReadSheetProperties(reader, entry);
				} else {
					reader.Skip();
				}
			} else {
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}
}
