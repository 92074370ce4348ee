internal partial class SharedStringReader
{
	/// <summary>
	/// Supplies the host used for the color mapper and is handed to RichTextReader.phj when a run's
	/// formatting is parsed.
	/// </summary>
	private LinkTable linkTable;

	/// <summary>
	/// Atomized copy of the root namespace, set by ReadRoot; every element test below compares it
	/// by reference, so ReadRoot must run before any other reader method.
	/// </summary>
	private string namespaceUri;

	private ParseContext context;

	private ColorMapper colorMapper;

	/// <summary>
	/// Shared strings in document order; a cell's index attribute is a position in this list, so
	/// strings must be read before the cells that refer to them.
	/// </summary>
	private System.Collections.ArrayList strings;

	internal SharedStringReader(LinkTable table, ParseContext parseContext)
	{
		linkTable = table;
		context = parseContext;
		colorMapper = linkTable.Host.afnh().tbx();
		strings = new System.Collections.ArrayList();
	}

	/// <summary>
	/// Reads the whole table; on return the reader is left on the root's end tag, or on the root
	/// itself when it is empty.
	/// </summary>
	internal void ReadTable(System.Xml.XmlTextReader reader)
	{
		int key = 12;
		// Checks the root and records its namespace before any child is compared against it.
		ReadRoot(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Children in another namespace, and empty children, are skipped whole, so they never
			// reach the name tests.
			if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				// When both name tests match, the first branch wins and the element is read as
				// cells.
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					ReadCells(reader);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					ReadStrings(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Appends the text of each non-empty matching child to strings; empty children are skipped and
	/// get no index, which shifts the indices of later strings.
	/// </summary>
	private void ReadStrings(System.Xml.XmlTextReader reader)
	{
		int key = 18;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					// ReadString stops at the child's end tag, and Skip then moves past it.
					strings.Add(reader.ReadString());
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Passes each matching non-empty child to ReadCell; other children are skipped.
	/// </summary>
	private void ReadCells(System.Xml.XmlTextReader reader)
	{
		int key = 16;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					ReadCell(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Sets one cell's text from the shared string at its index, then replaces it with rich text if
	/// runs follow.
	/// </summary>
	private void ReadCell(System.Xml.XmlTextReader reader)
	{
		int key = 14;
		string reference = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		// A missing or empty reference throws InvalidFormat, even when the element is empty.
		if (reference == null || reference.Length == 0)
		{
			throw new SpreadsheetException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		int index = ValueFormatter.anhc(reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
		// An empty element is validated but never changes the cell.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		int cellIndex = context.hvb.lmw().odh(reference);
		CellCursor cursor = context.hvb.lmw().odg(cellIndex);
		// An index outside 0..strings.Count-1 leaves the cell text untouched and raises no error.
		if (index < strings.Count && index >= 0)
		{
			cursor.tie((string)strings[index]);
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					ReadRuns(reader, cursor);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Joins the runs into one string and records each run as an area of it.
	/// </summary>
	private void ReadRuns(System.Xml.XmlTextReader reader, CellCursor cursor)
	{
		int key = 14;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		System.Collections.ArrayList runs = new System.Collections.ArrayList();
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element && !reader.IsEmptyElement && object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					TextItem run = ReadRun(reader);
					runs.Add(run);
				}
				else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
				{
					TextItem plain = new TextItem();
					plain.hud = ValueFormatter.anfq(reader.ReadElementString());
					runs.Add(plain);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Clears the area list before rebuilding it from the runs.
		cursor.tih().vwq(new System.Collections.ArrayList());
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		int offset = 0;
		for (int i = 0; i < runs.Count; i++)
		{
			TextItem item = (TextItem)runs[i];
			// Runs without text add no area and do not move the offset.
			if (item.hud == null)
			{
				continue;
			}
			int length = item.hud.Length;
			// Offsets accumulate in order: runs "ab", no text, "cde" give areas (0,2) and (2,3)
			// over "abcde".
			AreaRecord area = new AreaRecord(offset, length, context.hvb.lmu(), true);
			if (item.huc != null)
			{
				CellInfo3 font = new CellInfo3(context.hvb.lmu(), null, true);
				item.huc.ypu(font);
				area.amkh(font);
			}
			offset += length;
			text.Append(item.hud);
			cursor.tih().vxc().Add(area);
		}
		cursor.tih().vwq(text.ToString());
	}

	/// <summary>
	/// Builds one run from its formatting and text children; an empty run element throws
	/// InvalidFormat.
	/// </summary>
	private TextItem ReadRun(System.Xml.XmlTextReader reader)
	{
		int key = 11;
		if (reader.IsEmptyElement)
		{
			throw new SpreadsheetException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		TextItem run = new TextItem();
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// Run children are matched by local name only; their namespace is not checked.
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
			{
				run.huc = RichTextReader.phj(reader, linkTable, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			else if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) && !reader.IsEmptyElement)
			{
				// ReadElementString moves past the end tag itself, so no Skip follows.
				run.hud = ValueFormatter.anfq(reader.ReadElementString());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return run;
	}

	/// <summary>
	/// Positions the reader on the root, validates its namespace and name, and stores the namespace
	/// atomized.
	/// </summary>
	private void ReadRoot(System.Xml.XmlTextReader reader)
	{
		int key = 0;
		// Whitespace-only nodes between elements are then not returned, so the loops see only
		// markup.
		reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
		reader.MoveToContent();
		string rootNamespace = reader.NamespaceURI;
		if (!ValueFormatter.anfk(rootNamespace))
		{
			throw new SpreadsheetException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + rootNamespace);
		}
		if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		System.Xml.XmlNameTable nameTable = reader.NameTable;
		// Adding the namespace to the reader's own name table returns the same instance the reader
		// reports for it, which makes the ReferenceEquals tests valid.
		namespaceUri = nameTable.Add(rootNamespace);
	}
}
