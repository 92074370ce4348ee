/*
 * Reads one workbook XML part from a RecordCollection4 in two passes over the same stream.
 * ReadSheetElement first walks the root's children and hands matching elements to
 * WorksheetXmlReader2.ReadBlock. LoadPart then rewinds the stream and walks the root's children
 * again, sending matches to ReadEntries, WorksheetXmlReader2.ReadGroupBlock or ReadSheets. Entry
 * attributes fill context.aytr, and cell attributes become CellReference4 objects registered
 * through workbook.afos().tcs(). Every method reads from the shared reader field, and only
 * LoadPart assigns it.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class Validator
{
	/// <summary>
	/// Supplies afos(), on which ReadCell builds and registers cells.
	/// </summary>
	private WorkbookContext3 workbook;

	private WorkbookContext4 context;

	/// <summary>
	/// Shared cursor for every method; because only LoadPart assigns it, ReadSheetElement and the
	/// private readers depend on LoadPart having run first.
	/// </summary>
	private XmlTextReader reader;

	private bool valuesOnly;

	/// <summary>
	/// ReadSheet creates it on first use and reuses it for later sheets in the same pass; each pass
	/// sets it back to null when it ends.
	/// </summary>
	private WorksheetLoader worksheetLoader;

	/// <summary>
	/// Created on first use in values-only mode and, unlike worksheetLoader, kept across passes.
	/// </summary>
	private WorksheetReader worksheetReader;

	internal Validator(WorkbookContext3 workbook, WorkbookContext4 context, bool valuesOnly)
	{
		this.workbook = workbook;
		this.context = context;
		this.valuesOnly = valuesOnly;
	}

	internal void ReadSheetElement()
	{
		// A self-closing root has no children, so Skip steps past it and the pass ends without
		// reading anything.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		if (!XmlSerializationHelper.LoadXmlFlag(reader))
		{
			return;
		}
		reader.Read();
		// Each branch must move the reader forward, either by Skip or through a child reader, or
		// this loop would keep returning to the same node.
		while (XmlSerializationHelper.LoadXmlFlag(reader))
		{
			string localName = reader.LocalName.ToLower();
			if (localName != null && localName == RecordTableEnumerator.b("", 19))
			{
				// Values-only mode skips the element and its subtree instead of parsing it.
				if (!valuesOnly)
				{
					WorksheetXmlReader2 blockReader = new WorksheetXmlReader2(context, false);
					blockReader.ReadBlock(reader);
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
		worksheetLoader = null;
	}

	internal void LoadPart(RecordCollection4 records)
	{
		ArchiveEntry entry = records.gok(RecordTableEnumerator.b("", 17));
		Stream stream = records.goa(entry);
		reader = XmlHelper.CreateReaderFromStream(stream);
		ReadSheetElement();
		// The first pass leaves the reader at the end, so the stream is rewound and a new reader
		// is built; Seek throws NotSupportedException on a stream that cannot seek.
		stream.Seek(0L, SeekOrigin.Begin);
		reader = XmlHelper.CreateReaderFromStream(stream);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		if (!XmlSerializationHelper.LoadXmlFlag(reader))
		{
			return;
		}
		reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(reader))
		{
			string localName = reader.LocalName.ToLower();
			if (localName == null)
			{
				reader.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 17))
			{
				if (!valuesOnly)
				{
					ReadEntries();
				}
				else
				{
					reader.Skip();
				}
			}
			else if (localName == RecordTableEnumerator.b("", 17))
			{
				if (!valuesOnly)
				{
					WorksheetXmlReader2 blockReader = new WorksheetXmlReader2(context, false);
					blockReader.ReadGroupBlock(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			else if (localName == RecordTableEnumerator.b("", 17))
			{
				ReadSheets();
			}
			else
			{
				reader.Skip();
			}
		}
		worksheetLoader = null;
	}

	private void ReadEntries()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		// Names in this loop are compared as written, without the lowercasing the other loops
		// apply.
		while (XmlSerializationHelper.LoadXmlFlag(reader))
		{
			string localName = reader.LocalName;
			if (localName != null && localName == RecordTableEnumerator.b("", 4))
			{
				ReadEntry();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadEntry()
	{
		string key = null;
		string value = null;
		if (reader.HasAttributes)
		{
			// Attributes may come in any order; if a name repeats, its last value wins.
			while (reader.MoveToNextAttribute())
			{
				string localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				if (localName == RecordTableEnumerator.b("", 4))
				{
					key = reader.Value;
				}
				else if (localName == RecordTableEnumerator.b("", 4))
				{
					value = reader.Value;
				}
			}
			// Moves back to the element node so that the Skip below passes the whole element
			// instead of starting from an attribute.
			reader.MoveToElement();
		}
		// The pair is stored only when the lookup for the key gives null, so an earlier entry
		// keeps its value. An element without the key attribute adds nothing, and value may be
		// stored as null.
		if (key != null && context.aytr[key] == null)
		{
			context.aytr.Add(key, value);
		}
		reader.Skip();
	}

	private void ReadSheets()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(reader))
		{
			string text = reader.LocalName.ToLower();
			if (text != null && text == RecordTableEnumerator.b("", 3))
			{
				ReadSheet();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadSheet()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// num counts worksheet elements parsed in values-only mode, so the nth such element is
		// parsed into the nth object of context.ayto; the cast throws InvalidCastException if that
		// object is not SheetData.
		int num = 0;
		context.aytd[context.aytq] = 15;
		reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(reader))
		{
			string text = reader.LocalName.ToLower();
			if (text == null)
			{
				reader.Skip();
			}
			else if (text == RecordTableEnumerator.b("", 15))
			{
				if (!valuesOnly)
				{
					if (worksheetLoader == null)
					{
						worksheetLoader = new WorksheetLoader(context);
					}
					worksheetLoader.ReadWorksheet(reader);
				}
				else
				{
					if (worksheetReader == null)
					{
						worksheetReader = new WorksheetReader(context);
					}
					worksheetReader.ParseWorksheet(reader, (SheetData)context.ayto[num++]);
				}
			}
			else if (text == RecordTableEnumerator.b("", 15))
			{
				if (valuesOnly)
				{
					reader.Skip();
				}
				else
				{
					ReadCells();
				}
			}
			else if (text == RecordTableEnumerator.b("", 15))
			{
				SkipElement();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void SkipElement()
	{
		reader.Skip();
	}

	private void ReadCells()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (XmlSerializationHelper.LoadXmlFlag(reader))
		{
			string localName = reader.LocalName.ToLower();
			if (localName == null)
			{
				reader.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 6))
			{
				ReadCell();
			}
			else if (localName == RecordTableEnumerator.b("", 6))
			{
				ReadCell();
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadCell()
	{
		string text = null;
		string text2 = null;
		string text3 = null;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				if (localName == RecordTableEnumerator.b("", 16))
				{
					text = reader.Value;
				}
				else if (localName == RecordTableEnumerator.b("", 16))
				{
					text2 = reader.Value;
				}
				else if (localName == RecordTableEnumerator.b("", 16))
				{
					text3 = reader.Value;
				}
			}
			reader.MoveToElement();
		}
		// Skipping happens before the attributes are used, so every return below leaves the reader
		// past this cell.
		reader.Skip();
		// A cell whose first attribute is missing, or starts with the prefix, creates nothing.
		if (text == null || text.StartsWith(RecordTableEnumerator.b("", 16)))
		{
			return;
		}
		// A non-empty second attribute takes precedence: it is qualified through
		// WorksheetReader.QualifyReference, and the third attribute is ignored.
		if (text2 != null && text2 != "")
		{
			CellReference4 cell = new CellReference4(workbook.afos(), text);
			cell.aafo(WorksheetReader.QualifyReference(text2, null));
			workbook.afos().tcs().qqi(cell, false);
			return;
		}
		// Otherwise the third attribute is normalized and prefixed with an equals sign; for
		// example, A1 reaches aafo as =A1 if NormalizeExternalReference leaves it unchanged.
		if (text3 != null && text3 != "")
		{
			CellReference4 cell = new CellReference4(workbook.afos(), text);
			text3 = SpreadsheetTextHelper.NormalizeExternalReference(text3);
			cell.aafo("=" + text3);
			workbook.afos().tcs().qqi(cell, false);
		}
	}
}
