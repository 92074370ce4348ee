/*
 * Builds external workbook links from spreadsheet XML: each reader checks the current element's
 * local name, pulls the values it needs from attributes, and walks the element's children. It
 * resolves relationship ids through a RelationsCollection into targets and registers workbooks in
 * this.workbook.ExternWorkbooks, so a relationship id must resolve before an entry can be made.
 * ReadExternalBook calls ReadValueList, then ResolveExternalWorkbook, and passes the workbook it
 * gets to the sheet-name and sheet-definition readers. Two helpers turn digit strings into int or
 * short values, capping them at the type's maximum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader {
	private void ReadExternalReference(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null) {
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 18));
		}
		if (reader.LocalName != RecordTableEnumerator.Decode("ÿ/9q", 18)) {
			throw new XmlException(RecordTableEnumerator.Decode("ÿ(3{2!}n", 18));
		}
		// Stays null when the namespaced attribute is absent and is passed on to the relations
		// lookup as null.
		string relationId = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.Decode("ÿ%(n", 18), RecordTableEnumerator.Decode("ÿ", 18))) {
			relationId = reader.Value;
		}
		// No sheet names are known here, so the workbook is registered with a null sheet list.
		XlsExternWorkbook externWorkbook = this.ResolveExternalWorkbook(relations, relationId, null);
		int nameIndex = externWorkbook.ExternNames.Add(RecordTableEnumerator.Decode("ÿ", 18));
		if (reader.MoveToAttribute(RecordTableEnumerator.Decode("", 18))) {
			externWorkbook.ProgramId = reader.Value;
		}
		// Fetched by the index Add returned, so the flags below go on the name entry created just
		// above.
		ExternNameEntry entry = externWorkbook.ExternNames.GetByIndex(nameIndex).GetEntry();
		entry.SetWantAdvise(true);
		entry.SetBuiltIn(false);
		entry.SetWantPicture(true);
		entry.SetOleLink(true);
		entry.SetOle(false);
		RelationEntry relation = relations[relationId];
		// The prefix check runs on the unescaped text, so an escaped prefix is also removed.
		string url = Uri.UnescapeDataString(relation.GetTarget());
		if (url.StartsWith(RecordTableEnumerator.Decode("", 18))) {
			url = url.Substring(RecordTableEnumerator.Decode("", 18).Length);
		}
		externWorkbook.URL = url;
		// Skip moves past this element and any children, leaving the reader on the next sibling.
		reader.Skip();
	}

	private void ReadExternalBook(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null) {
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 3));
		}
		if (reader.LocalName != RecordTableEnumerator.Decode("ÿ'9^!^q<9", 3)) {
			throw new XmlException(RecordTableEnumerator.Decode("ÿ#92", 3));
		}
		string relationId = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.Decode("ÿ%(n", 3), RecordTableEnumerator.Decode("ÿ", 3))) {
			relationId = reader.Value;
		}
		List<string> sheetNames = null;
		// Stays null until a child element calls ResolveExternalWorkbook, and it is passed
		// unchecked to the later child readers.
		XlsExternWorkbook externWorkbook = null;
		if (!reader.IsEmptyElement) {
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement) {
				// This branch does not advance the reader itself; each called reader must move
				// past its own element or the loop never ends.
				if (reader.NodeType == XmlNodeType.Element) {
					string localName = reader.LocalName;
					if (localName == RecordTableEnumerator.Decode("", 3)) {
						sheetNames = this.ReadValueList(reader);
						externWorkbook = this.ResolveExternalWorkbook(relations, relationId, sheetNames);
					}
					else if (localName == RecordTableEnumerator.Decode("", 3)) {
						this.ReadExternalSheetDefinitions(reader, externWorkbook);
					}
					else if (localName == RecordTableEnumerator.Decode("", 3)) {
						this.ReadExternalSheetNames(reader, externWorkbook);
					}
					else {
						throw new XmlException(RecordTableEnumerator.Decode("", 3));
					}
				}
				else {
					reader.Read();
				}
			}
		}
		// Moves past the end tag, or past the element itself when it is empty.
		reader.Read();
	}

	private void ReadExternalSheetNames(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader.LocalName != RecordTableEnumerator.Decode("ÿ'9`/`*y", 19)) {
			throw new XmlException();
		}
		if (!reader.IsEmptyElement) {
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement) {
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.LocalName == RecordTableEnumerator.Decode("", 19)) {
						this.ReadExternalName(reader, externWorkbook);
					}
					else {
						reader.Skip();
					}
				}
				else {
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	private void ReadExternalName(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader.LocalName != RecordTableEnumerator.Decode("", 9)) {
			throw new XmlException();
		}
		string name = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.Decode("", 9))) {
			name = reader.Value;
		}
		// A missing attribute adds a null name.
		externWorkbook.ExternNames.Add(name);
	}

	private void ReadExternalSheetDefinitions(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader == null) {
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 16));
		}
		if (externWorkbook == null) {
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 16));
		}
		if (reader.LocalName != RecordTableEnumerator.Decode("", 16)) {
			throw new XmlException();
		}
		if (!reader.IsEmptyElement) {
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement) {
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.LocalName == RecordTableEnumerator.Decode("", 16)) {
						this.ReadExternalSheet(reader, externWorkbook);
					}
					else {
						reader.Skip();
					}
				}
				else {
					reader.Skip();
				}
			}
		}
		// At this point the reader is on the end tag or on an empty element, and Skip moves past
		// it just as Read would.
		reader.Skip();
	}

	private void ReadExternalSheet(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader == null) {
			throw new ArgumentException(RecordTableEnumerator.Decode("", 11));
		}
		if (externWorkbook == null) {
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));
		}
		if (reader.LocalName != RecordTableEnumerator.Decode("", 11)) {
			throw new XmlException();
		}
		if (!reader.MoveToAttribute(RecordTableEnumerator.Decode("", 11))) {
			throw new XmlException();
		}
		// XmlConvert.ToInt32 throws a FormatException or OverflowException for text that is not a
		// valid Int32.
		int sheetId = XmlConvert.ToInt32(reader.Value);
		// Ids with no matching worksheet are ignored, so attributes only reach sheets that already
		// exist.
		if (externWorkbook.Worksheets.ContainsKey(sheetId)) {
			XlsExternWorksheet sheet = externWorkbook.Worksheets[sheetId];
			// MoveToAttribute left the reader on an attribute, so it must go back to the element
			// before the attribute map is read.
			reader.MoveToElement();
			sheet.AdditionalAttributes = this.ReadAttributeMap(reader, sheet, null, RecordTableEnumerator.Decode("", 11));
		}
	}

	private XlsExternWorkbook ResolveExternalWorkbook(RelationsCollection relations, string relationId, List<string> sheetNames)
	{
		RelationEntry relation = relations[relationId];
		string target = relation.GetTarget();
		// The prefix is stripped before unescaping, so only its literal, unescaped form is
		// matched.
		if (target.StartsWith(RecordTableEnumerator.Decode("ÿU6x#`ti", 12))) {
			target = target.Substring(RecordTableEnumerator.Decode("ÿU6x#`ti", 12).Length);
		}
		target = Uri.UnescapeDataString(target);
		string fileName = Path.GetFileName(target);
		// Keeps everything before the file name. For "dir/sub/book.xlsx", fileName is "book.xlsx"
		// and text is "dir/sub/".
		string text = target.Substring(0, target.Length - fileName.Length);
		int externWorkbook = this.workbook.ExternWorkbooks.Add(text, fileName, sheetNames, null);
		// Returns the workbook stored at the index that Add returned.
		return this.workbook.ExternWorkbooks[externWorkbook];
	}

	private List<string> ReadValueList(XmlReader reader)
	{
		if (reader == null) {
			throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));
		}
		if (reader.LocalName != RecordTableEnumerator.Decode("ÿ$6h-", 11)) {
			throw new XmlException(RecordTableEnumerator.Decode("", 11));
		}
		List<string> result = new List<string>();
		if (!reader.IsEmptyElement) {
			reader.Read();
			// Every node, matching or not, is passed over with Read, so elements without the
			// expected name add nothing.
			while (reader.NodeType != XmlNodeType.EndElement) {
				if (reader.NodeType == XmlNodeType.Element) {
					if (reader.LocalName == RecordTableEnumerator.Decode("ÿ$6h-Ñ8|x", 11)) {
						if (!reader.MoveToAttribute(RecordTableEnumerator.Decode("ÿ$6h-Ñ8|x", 11))) {
							throw new XmlException();
						}
						result.Add(reader.Value);
					}
				}
				reader.Read();
			}
		}
		reader.Read();
		return result;
	}

	/// <summary>
	/// Text shorter than 10 characters goes through int.TryParse, giving 0 on failure. Text longer
	/// than 10 gives int.MaxValue. At exactly 10 characters it is compared digit by digit with
	/// "2147483647": "2147483648" matches until the last digit, where 8 &gt; 7, so it returns
	/// int.MaxValue. "1999999999" has 1 &lt; 2 at the first digit, so it is parsed.
	/// </summary>
	private int ParseIntClamped(string text)
	{
		int result = 0;
		if (text.Length <= 10) {
			if (text.Length < 10) {
				int.TryParse(text, out result);
				return result;
			}
			int length = text.Length;
			string maxText = int.MaxValue.ToString();
			for (int i = 0; i < length; i++) {
				int digit = int.Parse(text[i].ToString());
				int maxDigit = int.Parse(maxText[i].ToString());
				if (digit > maxDigit) {
					return int.MaxValue;
				}
				if (digit < maxDigit) {
					return int.Parse(text);
				}
			}
			// Reached only when all ten digits equal int.MaxValue.
			return int.MaxValue;
		}
		result = int.MaxValue;
		return result;
	}

	/// <summary>
	/// Text shorter than 10 characters goes through short.TryParse, which leaves 0 on any failure,
	/// including values over 32767. Longer text gives short.MaxValue (32767). At exactly 10
	/// characters the digits are compared with int.MaxValue's digits rather than the short limit.
	/// </summary>
	private short ParseShortClamped(string text)
	{
		short result = 0;
		if (text.Length <= 10) {
			if (text.Length < 10) {
				short.TryParse(text, out result);
				return result;
			}
			int length = text.Length;
			string maxText = int.MaxValue.ToString();
			for (int i = 0; i < length; i++) {
				int digit = int.Parse(text[i].ToString());
				int maxDigit = int.Parse(maxText[i].ToString());
				if (digit > maxDigit) {
					return 32767;
				}
				if (digit < maxDigit) {
					return short.Parse(text);
				}
			}
			return 32767;
		}
		result = 32767;
		return result;
	}
}
