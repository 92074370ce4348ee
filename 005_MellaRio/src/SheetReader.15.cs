/*
 * Parses a workbook XML part with an XmlTextReader and loads its sheet entries and named
 * references into the Workbook2 given to the constructor. ReadRoot is the entry point. It first
 * calls ReadRootElement, which checks the root element and stores the atomized namespace strings
 * that later namespace tests compare by reference. It then walks the root's child elements, sends
 * matching ones to ReadSheets or ReadDefinedNames, and skips everything else. ReadDefinedNames
 * resolves a name's sheet number through the workbook's axhm and axhi lookups.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// A workbook parser.
/// </summary>
internal partial class SheetReader
{
	private Workbook2 workbook;
	/// <summary>
	/// Set from the reader's name table in ReadRootElement, so it is the same string instance the
	/// reader reports and can be compared with ReferenceEquals.
	/// </summary>
	private string namespaceUri;
	private string relationshipNamespace;
	/// <summary>
	/// Passed to ssn once the root's children have been read.
	/// </summary>
	private int sheetCount;

	internal SheetReader(Workbook2 A_0)
	{
		this.workbook = A_0;
	}

	/// <summary>
	/// Parser entry point.
	/// </summary>
	/// <param name="reader">Input to parse.</param>
	internal void ReadRoot(System.Xml.XmlTextReader reader)
	{
		// Must run first, because namespaceUri and relationshipNamespace are null until it has
		// stored them.
		ReadRootElement(reader);

		///
		// If this is an empty element, there's no point in trying to read
		// until we come across the close element.
		///
		if (reader.IsEmptyElement)
		{
			// An empty root returns here, so ssn is not called.
			return;
		}

		reader.Read();
		// Stops at the root's end tag without consuming it; each branch must leave the reader past
		// the child it handled, or the loop would never advance.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName == RecordTableEnumerator.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				ReadSheets(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14) && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				ReadDefinedNames(reader);
			}
			else
			{
				reader.Skip();
			}
		} // Reading loop

		workbook.axgx.aeno().ssn(sheetCount);
	}

	/// <summary>
	/// Reads the sheet entries.
	/// </summary>
	/// <param name="reader">Reader.</param>
	private void ReadSheets(System.Xml.XmlTextReader reader)
	{
		Worksheet5 sheet = null;
		int index = 0;
		string name = null;
		string sheetId = null;
		string relationId = null;
		string kind = null;
		string state = null;

		workbook.axgx.aeno().stn();

		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		// Steps into the first child node, then loops until this element's end tag.
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			///
			// Must be an element
			///

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			///
			// Ignore any unknown elements
			///

			if (reader.LocalName != RecordTableEnumerator.b("", 14) || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri) || !reader.HasAttributes)
			{
				reader.Skip();
				continue;
			}

			// Reset for each entry, so a missing attribute never inherits the previous entry's
			// value.
			name = null;
			sheetId = null;
			relationId = null;
			kind = null;
			state = null;

			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == "")
				{
					name = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == "")
				{
					ValueFormatter.amep(reader.Value);
					sheetId = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14) && object.ReferenceEquals(relationshipNamespace, reader.NamespaceURI))
				{
					relationId = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NamespaceURI == "")
				{
					kind = reader.Value;
				}
				else if (reader.LocalName == RecordTableEnumerator.b("", 14))
				{
					state = reader.Value;
				}
			}

			if (kind == null || kind == RecordTableEnumerator.b("", 14))
			{
				// A matching entry needs a non-empty name, a non-empty relationship id and a sheet
				// id, otherwise parsing stops with an exception.
				if (name == null || name.Length == 0 || relationId == null || relationId.Length == 0 || sheetId == null)
				{
					throw new FormulaException(ErrorCode.qma, RecordTableEnumerator.b("", 14));
				}

				sheet = workbook.axgx.aeno().ssg(workbook.axgx.aeno().sst());
				sheet.lgk(name);

				if (state == RecordTableEnumerator.b("", 14))
				{
					sheet.lfw(false, false);
				}
				else if (state == RecordTableEnumerator.b("", 14))
				{
					sheet.lfw(false, true);
				}

				// index counts every accepted entry, including those whose kind did not match, so
				// it gives the entry's position among all entries.
				workbook.axhi(sheet, index, sheetId, relationId);
			}

			// Returns from the attributes to the element so that Skip moves past the whole entry.
			reader.MoveToElement();
			reader.Skip();
			index++;
		} // Reading loop

		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads the defined names.
	/// </summary>
	/// <param name="reader">Reader.</param>
	private void ReadDefinedNames(System.Xml.XmlTextReader reader)
	{
		Session session;
		int sheetIndex;
		bool hidden;
		string name;
		string refs;

		///
		// If this is an empty element, there's no point in trying to read
		// until we come across the close element.  Move on instead.
		///
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		reader.Read();
		session = workbook.axgx.aeno();

		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			///
			// Must be an element
			///

			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			///
			// Ignore any unknown elements
			///

			if (reader.LocalName != RecordTableEnumerator.b("", 19) || !object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				reader.Skip();
				continue;
			}

			// -1 means the entry had no sheet-number attribute.
			sheetIndex = -1;
			hidden = false;
			name = null;
			refs = null;

			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					if (reader.LocalName == RecordTableEnumerator.b("", 19) && reader.NamespaceURI == "")
					{
						name = reader.Value;
					}
					else if (reader.LocalName == RecordTableEnumerator.b("", 19) && reader.NamespaceURI == "")
					{
						sheetIndex = ValueFormatter.amep(reader.Value);
					}
					else if (reader.LocalName == RecordTableEnumerator.b("", 19) && reader.NamespaceURI == "")
					{
						hidden = reader.Value == RecordTableEnumerator.b("", 19);
					}
				}

				reader.MoveToElement();
			}

			// Reads the element's text content as the reference string.
			refs = reader.ReadString();

			if (name == null || refs == null)
			{
				throw new FormulaException(ErrorCode.qma, RecordTableEnumerator.b("", 19));
			}

			// References containing the looked-up substring (case-insensitive) or a '[' are
			// skipped.
			if (refs.ToUpper().IndexOf(RecordTableEnumerator.b("", 19)) != -1 || refs.IndexOf('[') != -1)
			{
				reader.Skip();
				continue;
			}

			if (name.ToUpper().Equals(RecordTableEnumerator.b("", 19).ToUpper()) && workbook.axhm().ContainsKey(sheetIndex))
			{
				Worksheet5 areaSheet = workbook.axhi(sheetIndex);
				// If there is no '!', IndexOf gives -1 and Substring(0) keeps the whole string;
				// "Sheet1!$A$1:$C$5" becomes "$A$1:$C$5".
				int pos = refs.IndexOf('!');
				refs = refs.Substring(pos + 1);
				areaSheet.lhs().vlt(refs);
			}
			else if (name.ToUpper().Equals(RecordTableEnumerator.b("", 19).ToUpper()) && workbook.axhm().ContainsKey(sheetIndex))
			{
				Worksheet5 sheet = workbook.axhi(sheetIndex);
				int pos = refs.IndexOf(',');

				// With a comma, such as "S!$A:$B,S!$1:$2", the part before the comma goes to vlg
				// and the part after it goes to vli, each with its sheet prefix removed.
				if (pos != -1)
				{
					string part;
					int i;

					part = refs.Substring(0, pos);
					i = part.IndexOf('!') + 1;
					sheet.lhs().vlg(part.Substring(i));

					part = refs.Substring(pos + 1);
					i = part.IndexOf('!') + 1;
					sheet.lhs().vli(part.Substring(i));
				}
				else
				{
					int pos2 = refs.IndexOf('!') + 1;
					string range = refs.Substring(pos2);

					// A single range is routed by its first significant character: "$1:$3" goes to
					// vli, "$A:$C" goes to vlg.
					if (IsRowReference(range))
					{
						sheet.lhs().vli(range);
					}
					else
					{
						sheet.lhs().vlg(range);
					}
				}
			}
			else
			{
				string upperName = name.ToUpper();
				bool builtIn = upperName.StartsWith(RecordTableEnumerator.b("", 19));

				if (builtIn)
				{
					// When the name starts with the looked-up prefix, the first six characters are
					// dropped, and the upper-cased remainder is later given to zja.
					name = name.Substring(6);
					upperName = name.ToUpper();
				}

				if (sheetIndex != -1)
				{
					// Converts the sheet number from the XML into the value returned by the
					// sheet's lij; -1 is left as is.
					sheetIndex = workbook.axhi(sheetIndex).lij();
				}

				// Registers the name under that scope and gets back an index, which is then used
				// to fetch the object that receives the formula text and the hidden flag.
				int nameIndex = session.srr().qgb(sheetIndex, name);
				ExternalReference f = session.srr().qgb(nameIndex);

				if (builtIn)
				{
					f.zja(upperName);
				}

				f.zis(RecordTableEnumerator.b("", 19) + refs);
				f.zis(hidden);
			}

			// Moves past the current element's end tag to the next sibling.
			reader.Read();
		}

		reader.ReadEndElement();
	}

	/// <summary>
	/// Determine whether the reference is a row reference.
	/// </summary>
	/// <param name="A_0">The string to test.</param>
	/// <returns>Returns true if the first character after any '$' or ':' is a digit.</returns>
	private bool IsRowReference(string A_0)
	{
		char currentChar;
		int i;

		// Leading '$' and ':' are skipped. "$A$1" returns false at 'A', and "$3:$5" returns true
		// at '3'.
		for (i = 0; i < A_0.Length; i++)
		{
			currentChar = A_0[i];

			if (currentChar == '$' || currentChar == ':')
			{
				continue;
			}

			return currentChar >= '0' && currentChar <= '9';
		}

		// Reached when the string is empty or holds only '$' and ':' characters.
		throw new FormulaException(ErrorCode.qma, RecordTableEnumerator.b("", 2));
	}

	/// <summary>
	/// Reads the root element and ensures that it is in the correct namespace
	/// </summary>
	/// <param name="reader">Reader.</param>
	private void ReadRootElement(System.Xml.XmlTextReader reader)
	{
		System.Xml.XmlNameTable nt;
		string ns = null;

		// Significant whitespace handling means whitespace-only text between elements is not
		// reported as nodes.
		reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
		// Skips the XML declaration, comments and other non-content nodes so that the reader sits
		// on the root element.
		reader.MoveToContent();

		ns = reader.NamespaceURI;

		if (!ValueFormatter.amcx(ns))
		{
			throw new FormulaException(ErrorCode.qma, RecordTableEnumerator.b("", 7) + ns);
		}

		if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			throw new FormulaException(ErrorCode.qma, RecordTableEnumerator.b("", 7));
		}

		nt = reader.NameTable;
		// Adding to the reader's own name table returns the atomized instance, which is what makes
		// the ReferenceEquals tests in the reading loops valid.
		namespaceUri = nt.Add(ns);
		relationshipNamespace = nt.Add(RecordTableEnumerator.b("", 7));
	}
}
