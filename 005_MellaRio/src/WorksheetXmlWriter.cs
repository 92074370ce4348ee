/*
 * Serializes one link held in a FilePath to an XML document through an XmlTextWriter.
 * WriteDocument opens the root element, branches on filePath.Mode() to one of three writers, then
 * closes and flushes. The external workbook branch writes sheet names, defined names and per-sheet
 * row and cell data, while the OLE and DDE branches write the parts from SplitPath and a list of
 * items. All branches read the same filePath, and the sheet index written with each sheet's data
 * is its position in the same Segments() array that WriteSheetNames walks.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Supplies the mode, sheet names, named entries, sheet nodes and split path that every writer
	/// method reads.
	/// </summary>
	private FilePath filePath;

	/// <summary>
	/// Used only by WriteDefinedNames, which passes abtr.afos() from it to each name's axut call.
	/// </summary>
	private WorkbookWriter2 workbookWriter;

	internal WorksheetXmlWriter(WorkbookWriter2 workbookWriter, FilePath filePath)
	{
		this.workbookWriter = workbookWriter;
		this.filePath = filePath;
	}

	internal void WriteDocument(XmlTextWriter writer)
	{
		// Each method sets its own local key and passes it to every RecordTableEnumerator.b call
		// it makes.
		int key = 8;
		// Passing true writes standalone="yes" in the XML declaration.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.angr);
		if (filePath.Mode() == ValueKind6.ExternalWorkbook)
		{
			WriteExternalBook(writer);
		}
		else if (filePath.Mode() == ValueKind6.OleLink)
		{
			WriteOleLink(writer);
		}
		else if (filePath.Mode() == ValueKind6.DdeLink)
		{
			WriteDdeLink(writer);
		}
		else
		{
			// Any other mode throws after the root start element is already written, so nothing is
			// closed or flushed and the caller is left with partial output.
			throw new FormulaException(ErrorCode3.NotSupported, RecordTableEnumerator.b("", key) + filePath.Mode());
		}
		// Flushing last pushes buffered output to the underlying stream before the caller reuses
		// or closes it.
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	private void WriteExternalBook(XmlTextWriter writer)
	{
		int key = 17;
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// This four-argument overload takes a prefix, local name, null namespace and value.
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// The three sections are written in this order inside one element, and each may write
		// nothing when its source is empty.
		WriteSheetNames(writer);
		WriteDefinedNames(writer);
		WriteSheetDataSet(writer);
		writer.WriteEndElement();
	}

	private void WriteSheetDataSet(XmlTextWriter writer)
	{
		int key = 4;
		string[] sheetNames = filePath.Segments();
		// A null or empty sheet list ends the method before anything is written.
		if (sheetNames == null || sheetNames.Length == 0)
		{
			return;
		}
		int sheetCount = sheetNames.Length;
		bool hasData = false;
		// The loop stops at the first sheet that has a node, so the wrapping element is written
		// only when at least one sheet has data.
		for (int i = 0; i < sheetCount; i++)
		{
			if (filePath.FindNodeByName(sheetNames[i]) != null)
			{
				hasData = true;
				break;
			}
		}
		if (!hasData)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// Sheets without a node are skipped, but sheetIndex still counts them, so a sheet at
		// position 2 is written as index 2 even when the sheets at positions 0 and 1 were skipped.
		for (int sheetIndex = 0; sheetIndex < sheetCount; sheetIndex++)
		{
			OrderedEntryList sheet = filePath.FindNodeByName(sheetNames[sheetIndex]);
			if (sheet == null)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.anil(sheetIndex));
			if (sheet.sentinelNode != null)
			{
				// The attribute appears only when a node exists and ayqc returns a value for
				// RefreshError, and that value must be a string or the cast throws.
				object refreshError = sheet.sentinelNode.ayqc(ElementKind.RefreshError);
				if (refreshError != null)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), (string)refreshError);
				}
			}
			if (sheet.HasItems())
			{
				ArrayList rows = sheet.items;
				int rowCount = rows.Count;
				for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
				{
					CellRange4 row = (CellRange4)rows[rowIndex];
					writer.WriteStartElement(RecordTableEnumerator.b("", key));
					// The row attribute is one more than tsx(), so a tsx() of 4 is written as 5.
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.anil(row.tsx() + 1));
					if (row.tsz())
					{
						ArrayList cells = row.ttc();
						int cellCount = cells.Count;
						for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
						{
							DynamicValue cell = (DynamicValue)cells[cellIndex];
							writer.WriteStartElement(RecordTableEnumerator.b("", key));
							// Unlike the row attribute, this one passes tsx() and the cell
							// position to DateConverter.avgo without adding one.
							writer.WriteAttributeString(RecordTableEnumerator.b("", key), DateConverter.avgo(row.tsx(), cell.Position));
							string cellType = null;
							string cellValue = null;
							GetCellTypeAndValue(cell, out cellType, out cellValue);
							// The type attribute is left out when cellType equals this key's
							// string, so that case is implicit in the output.
							if (cellType != RecordTableEnumerator.b("", key))
							{
								writer.WriteAttributeString(RecordTableEnumerator.b("", key), cellType);
							}
							writer.WriteElementString(RecordTableEnumerator.b("", key), cellValue);
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void GetCellTypeAndValue(DynamicValue cell, out string cellType, out string cellValue)
	{
		int key = 8;
		// Each branch casts the payload to the type its kind implies, so a payload of any other
		// type throws InvalidCastException.
		object payload = cell.Payload;
		CellKind6 kind = cell.Kind();
		switch (kind)
		{
		case CellKind6.Boolean:
			cellType = RecordTableEnumerator.b("", key);
			cellValue = (bool)payload ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
			break;
		case CellKind6.Number:
		// DateTime cells share the Number branch, so their payload must be a double and is written
		// through CodeTranslator.angw like a number.
		case CellKind6.DateTime:
			cellType = RecordTableEnumerator.b("", key);
			cellValue = CodeTranslator.angw((double)payload);
			break;
		case CellKind6.Error:
			cellType = RecordTableEnumerator.b("", key);
			cellValue = CodeConverter.FormatKind((ErrorValue)payload);
			break;
		case CellKind6.String:
			cellType = RecordTableEnumerator.b("", key);
			cellValue = (string)payload;
			break;
		default:
			cellType = RecordTableEnumerator.b("", key);
			// Unlisted kinds fall back to ToString, which throws if the payload is null.
			cellValue = payload.ToString();
			break;
		}
	}

	private void WriteSheetNames(XmlTextWriter writer)
	{
		int key = 4;
		string[] sheetNames = filePath.Segments();
		if (sheetNames == null || sheetNames.Length == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		for (int i = 0; i < sheetNames.Length; i++)
		{
			string sheetName = sheetNames[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), sheetName);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteDefinedNames(XmlTextWriter writer)
	{
		int key = 1;
		ArrayList names = filePath.Entries();
		// Entries() is used without a null check, and an empty list writes no element at all.
		if (names.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		for (int i = 0; i < names.Count; i++)
		{
			ExternalName name = (ExternalName)names[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), name.axux());
			// Values 0 and 65535 are treated as absent, and values between them are written minus
			// one, so 3 becomes "2".
			if (name.axuw() > 0 && name.axuw() < 65535)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.anil(name.axuw() - 1));
			}
			string refersTo = name.axut(workbookWriter.abtr.afos());
			// Both null and empty results leave the attribute out.
			if (refersTo != null && refersTo != "")
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), refersTo);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteOleLink(XmlTextWriter writer)
	{
		int key = 14;
		string first;
		string second;
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// SplitPath runs after the start element is open, and both parts are written as
		// attributes.
		filePath.SplitPath(out first, out second);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), first);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), second);
		WriteOleItems(writer);
		writer.WriteEndElement();
	}

	private void WriteOleItems(XmlTextWriter writer)
	{
		int key = 2;
		ArrayList items = filePath.Entries();
		if (items.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		for (int i = 0; i < items.Count; i++)
		{
			ExternalName item = (ExternalName)items[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), item.axux());
			// The parameterless axvd and axut calls each add a flag attribute only when they
			// return true.
			if (item.axvd())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			if (item.axut())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteDdeLink(XmlTextWriter writer)
	{
		int key = 4;
		string first;
		string second;
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// Only the first part from SplitPath is written, and the second is discarded.
		filePath.SplitPath(out first, out second);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), first);
		WriteDdeItems(writer);
		writer.WriteEndElement();
	}

	private void WriteDdeItems(XmlTextWriter writer)
	{
		int key = 16;
		ArrayList items = filePath.Entries();
		if (items.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		for (int i = 0; i < items.Count; i++)
		{
			ExternalName item = (ExternalName)items[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), item.axux());
			// As with OLE items, each flag attribute is written only when axut or axvg returns
			// true.
			if (item.axut())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			if (item.axvg())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
