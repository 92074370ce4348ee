/*
 * Walks an XmlReader through nested row, c and f elements and passes each matching element to a
 * handler: ReadShapes, ReadRecordBody, ReadRowCells or ReadDataHolderStream. Every loop has the
 * same shape: step into the element, skip non-element nodes and unknown elements, dispatch known
 * ones, and stop at the closing tag. ReadWorksheet is the public entry, and ReadSheetRows starts a
 * separate chain for XlsWorksheet through ReadRowCells. ReadHeaderRecord also sets the shared asml
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetXmlReader
{
	public void ReadWorksheet(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> aliases, Dictionary<string, object> values)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (aliases == null)
		{
			throw new ArgumentNullException("LstAilas");
		}
		// Moves past declarations, whitespace or comments so the name check below sees the first
		// element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "row")
		{
			throw new XmlException("row" + reader.LocalName);
		}
		// Steps into the row; a node type of None here means the stream has ended, so there is
		// nothing to read.
		reader.Read();
		if (reader.NodeType == XmlNodeType.None)
		{
			return;
		}
		string localName;
		// Each loop ends only if every handler leaves the reader past the element it handled.
		// Unlike the other methods, this one stops on the row's end tag without consuming it.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if ((localName = reader.LocalName) == null)
			{
				reader.Skip();
			}
			else if (localName == "c")
			{
				ReadShapes(reader, sheet, path, aliases, values);
			}
			else if (localName == "row")
			{
				// A nested row goes through ReadHeaderRecord, whose cells reach ReadShapes by way
				// of ReadRecordBody rather than directly.
				ReadHeaderRecord(reader, sheet, path, aliases, values);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadHeaderRecord(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> aliases, Dictionary<string, object> values)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (aliases == null)
		{
			throw new ArgumentNullException("LstAilas");
		}
		reader.Read();
		// Set before any child is read, so it is set even for a row with no c children.
		asml = true;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName;
			if ((localName = reader.LocalName) == null || !(localName == "c"))
			{
				reader.Skip();
			}
			else
			{
				ReadRecordBody(reader, sheet, path, aliases, values);
			}
		}
		// Consumes the end tag so the caller's loop resumes at the next sibling.
		reader.Read();
	}

	private void ReadSheetRows(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		string localName;
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if ((localName = reader.LocalName) == null || !(localName == "c"))
			{
				reader.Skip();
			}
			else
			{
				// Each c element is handed to ReadRowCells, which in turn handles only its f
				// children via ReadDataHolderStream.
				ReadRowCells(reader, sheet);
			}
		}
		reader.Read();
	}

	private void ReadRecordBody(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> aliases, Dictionary<string, object> values)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		if (aliases == null)
		{
			throw new ArgumentNullException("LstAilas");
		}
		reader.Read();
		string localName;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if ((localName = reader.LocalName) != null && localName == "c")
			{
				ReadShapes(reader, sheet, path, aliases, values);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadRowCells(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		string localName;
		if (sheet == null)
		{
			throw new ArgumentNullException("cell");
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Any child other than f is skipped whole, along with its contents.
			if ((localName = reader.LocalName) == null || !(localName == "f"))
			{
				reader.Skip();
			}
			else
			{
				ReadDataHolderStream(reader, sheet);
			}
		}
		reader.Read();
	}
}
