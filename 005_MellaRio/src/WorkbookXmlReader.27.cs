internal partial class WorkbookXmlReader
{
	internal void ReadExternalReferences(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		// Skips any leading non-element nodes, such as the XML declaration or whitespace, so that
		// the name check below sees the first element.
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "worksheets")
		{
			throw new System.Xml.XmlException("reader");
		}
		// Moves to the node right after the opening tag. That node must be externalBook or
		// oleLink. Whitespace or any other node there ends in the XmlException below.
		reader.Read();
		string localName = reader.LocalName;
		if (localName == null)
		{
			throw new System.Xml.XmlException("reader");
		}
		if (localName == "externalBook")
		{
			this.ReadExternalLink(reader, relations);
			return;
		}
		if (localName == "oleLink")
		{
			this.ReadExternalBookAttributes(reader, relations);
			return;
		}
		throw new System.Xml.XmlException("reader");
	}

	private void ReadExternalBookAttributes(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (reader.LocalName != "oleLink")
		{
			throw new System.Xml.XmlException("reader");
		}
		// Stays null when the attribute is missing. The null id is then passed on to the relation
		// lookups in GetOrAddExternWorkbook and below.
		string value = null;
		if (reader.MoveToAttribute("worksheetId", "externalReference"))
		{
			value = reader.Value;
		}
		MellaRio.Core.Spreadsheet.XlsExternWorkbook xlsExternWorkbook = this.GetOrAddExternWorkbook(relations, value, null);
		// Registers a single extern name "[" for the OLE link. The index it returns is used at
		// once to set that name's option flags.
		int index = xlsExternWorkbook.ExternNames.Add("[");
		if (reader.MoveToAttribute("progId"))
		{
			xlsExternWorkbook.ProgramId = reader.Value;
		}
		ExternNameOptions options = xlsExternWorkbook.ExternNames.GetExternName(index).GetOptions();
		options.SetCycled(true);
		options.SetIsArray(false);
		options.SetCustom(true);
		options.SetIsOle(true);
		options.SetArrayValue(false);
		SpreadsheetRelation spreadsheetRelation = relations[value];
		// Unescapes before stripping the "[]" prefix, which is the reverse of the order in
		// GetOrAddExternWorkbook.
		string text = System.Uri.UnescapeDataString(spreadsheetRelation.GetTarget());
		if (text.StartsWith("[]"))
		{
			text = text.Substring("[]".Length);
		}
		xlsExternWorkbook.URL = text;
		// Consumes the whole oleLink element so that the caller's reader sits past it.
		reader.Skip();
	}

	private void ReadExternalLink(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (reader.LocalName != "externalBook")
		{
			throw new System.Xml.XmlException("reader");
		}
		string text = null;
		if (reader.MoveToAttribute("Id", "externalReference"))
		{
			text = reader.Value;
		}
		System.Collections.Generic.List<string> sheetNames = null;
		MellaRio.Core.Spreadsheet.XlsExternWorkbook externWorkbook = null;
		// A self-closing externalBook has no children, so it adds no extern workbook at all.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string a = reader.LocalName;
			if (a == null)
			{
				throw new System.Xml.XmlException("reader");
			}
			if (a == "sheetNames")
			{
				sheetNames = this.ReadSheetNames(reader);
				// The extern workbook exists only once sheetNames has been read. A definedNames
				// child before it reaches ReadExternalDefinedNames with null, which throws
				// ArgumentNullException.
				externWorkbook = this.GetOrAddExternWorkbook(relations, text, sheetNames);
			}
			else if (a == "definedNames")
			{
				this.ReadExternalDefinedNames(reader, externWorkbook);
			}
			else if (a == "oleItems")
			{
				// Shares the workbook created by the sheetNames branch, so oleItems also depends
				// on sheetNames coming first.
				this.ReadExternalSheetNames(reader, externWorkbook);
			}
			else
			{
				throw new System.Xml.XmlException("reader");
			}
		}
		reader.Read();
	}

	private void ReadExternalSheetNames(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsExternWorkbook externWorkbook)
	{
		if (reader.LocalName != "oleItems")
		{
			throw new System.Xml.XmlException();
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string a = reader.LocalName;
			if (a == "sheetDataSet")
			{
				// ReadExternalName does not move past the element, so the Skip after it is what
				// advances the loop.
				this.ReadExternalName(reader, externWorkbook);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadExternalName(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsExternWorkbook externWorkbook)
	{
		if (reader.LocalName != "sheetDataSet")
		{
			throw new System.Xml.XmlException();
		}
		string value = null;
		if (reader.MoveToAttribute("val"))
		{
			value = reader.Value;
		}
		// Appends the val attribute, or null when it is absent, as a new extern name.
		externWorkbook.ExternNames.Add(value);
	}

	private void ReadExternalDefinedNames(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsExternWorkbook externWorkbook)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (externWorkbook == null)
		{
			throw new System.ArgumentNullException("workbook");
		}
		if (reader.LocalName != "definedNames")
		{
			throw new System.Xml.XmlException();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string a = reader.LocalName;
			if (a == "definedName")
			{
				// ReadExternalWorksheet is expected to leave the reader past the definedName
				// element. Otherwise this loop would see the same element again.
				this.ReadExternalWorksheet(reader, externWorkbook);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Skip();
	}

	private void ReadExternalWorksheet(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsExternWorkbook externWorkbook)
	{
		if (reader == null)
		{
			throw new System.ArgumentException("reader");
		}
		if (externWorkbook == null)
		{
			throw new System.ArgumentNullException("workbook");
		}
		if (reader.LocalName != "definedName")
		{
			throw new System.Xml.XmlException();
		}
		if (!reader.MoveToAttribute("name"))
		{
			throw new System.Xml.XmlException();
		}
		// The name attribute is read as a zero-based index into the extern workbook's worksheets,
		// not as text. A non-integer value makes XmlConvert throw.
		int index = System.Xml.XmlConvert.ToInt32(reader.Value);
		MellaRio.Core.Spreadsheet.XlsExternWorksheet externWorksheet = externWorkbook.Worksheets[index];
		// Returns from the name attribute to the element itself, so that ReadAttributes reads
		// every attribute of definedName.
		reader.MoveToElement();
		externWorksheet.AdditionalAttributes = this.ReadAttributes(reader, externWorksheet, null, "definedName");
	}

	private MellaRio.Core.Spreadsheet.XlsExternWorkbook GetOrAddExternWorkbook(MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string id, System.Collections.Generic.List<string> sheetNames)
	{
		// Builds the path from the relation target. For example, "[]C:%20dir/book.xlsx" loses its
		// "[]" prefix and is unescaped to "C: dir/book.xlsx". That splits into fileName
		// "book.xlsx" and directory "C: dir/".
		SpreadsheetRelation spreadsheetRelation = relations[id];
		string path = spreadsheetRelation.GetTarget();
		if (path.StartsWith("[]"))
		{
			path = path.Substring("[]".Length);
		}
		path = System.Uri.UnescapeDataString(path);
		string fileName = System.IO.Path.GetFileName(path);
		// The directory keeps its trailing separator because only the file name's length is cut
		// from the end.
		string directory = path.Substring(0, path.Length - fileName.Length);
		int index = this.workbook.ExternWorkbooks.Add(directory, fileName, sheetNames, (string[])null);
		// Returns the entry at the index that Add reports.
		return this.workbook.ExternWorkbooks[index];
	}

	private System.Collections.Generic.List<string> ReadSheetNames(System.Xml.XmlReader reader)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (reader.LocalName != "sheetNames")
		{
			throw new System.Xml.XmlException("reader");
		}
		System.Collections.Generic.List<string> sheetNames = new System.Collections.Generic.List<string>();
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return sheetNames;
		}
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "sheetName")
			{
				// Every sheetName element must carry a val attribute, or reading fails.
				if (!reader.MoveToAttribute("val"))
				{
					throw new System.Xml.XmlException();
				}
				string value = reader.Value;
				sheetNames.Add(value);
			}
			// When an attribute was read, this moves from the attribute on to the next node.
			reader.Read();
		}
		// Consumes the closing sheetNames tag.
		reader.Read();
		return sheetNames;
	}
}
