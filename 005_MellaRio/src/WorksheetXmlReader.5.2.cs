/*
 * Walks worksheet XML with a forward-only XmlReader and hands each recognised child element to a
 * dedicated handler on this partial class. ReadWorksheet drives the main pass: it looks up each
 * element's local name in a lazily built name-to-index table and switches on the index. It also
 * copies one kind of element verbatim into a fresh MemoryStream. Two nested chains go down through
 * one child level each: ReadWorksheetBase, then ReadSheetDetails, then ReadShapes; and
 * ReadSheetContent, then ReadSheetProperties, then ReadDataHolderStream. Each reader follows the
 * same cursor rule: step into the children, handle or skip each one, then step past the closing
 * tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Expects the reader on a non-empty start element: the first Read steps to its first child,
	/// and the loop ends at the matching end tag. Only the path and items arguments may be null;
	/// they are passed on unchecked.
	/// </summary>
	private void ReadWorksheetBase(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> names, Dictionary<string, object> items)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		if (names == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		reader.Read();
		// This shared flag is set before any child is read and left set afterwards, so it also
		// affects handlers run by later calls.
		alternateContentEnabled = true;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Skip moves past text, whitespace and comments as well as whole unwanted
				// subtrees, so the loop always moves forward.
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name != null && name == RecordTableEnumerator.b("", 18))
			{
				// The handler must leave the reader after the element it consumed, or this loop
				// would see the same node again.
				ReadSheetDetails(reader, sheet, path, names, items);
			}
			else
			{
				reader.Skip();
			}
		}
		// Consumes this element's end tag, so the caller's loop resumes at the next sibling.
		reader.Read();
	}

	private void ReadSheetContent(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name != null && name == RecordTableEnumerator.b("", 17))
			{
				// Same nesting as ReadWorksheetBase, one level down, ending in
				// ReadDataHolderStream.
				ReadSheetProperties(reader, sheet);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadSheetDetails(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> names, Dictionary<string, object> items)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (names == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			// Three different element names all lead to the same ReadShapes call.
			if (name != null
				&& (name == RecordTableEnumerator.b("", 14)
					|| name == RecordTableEnumerator.b("", 14)
					|| name == RecordTableEnumerator.b("", 14)))
			{
				ReadShapes(reader, sheet, path, names, items);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadSheetProperties(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name != null && name == RecordTableEnumerator.b("", 14))
			{
				ReadDataHolderStream(reader, sheet);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// The caller's stream variable is always replaced with a new MemoryStream, and any stream it
	/// held before is dropped. Unlike the other loops, this one also stops at end of input, so a
	/// truncated document ends the pass instead of looping.
	/// </summary>
	private void ReadWorksheet(XmlReader reader, XlsWorksheet sheet, ref MemoryStream stream, string sheetPath, Dictionary<string, object> sharedObjects)
	{
		stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.bva((Stream)stream, Encoding.UTF8);
		// The wrapper element opened here is closed after the loop, so the elements copied under
		// case 6 form one well-formed fragment.
		writer.WriteStartElement(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// The table lives in a static field, so it is built once on first use and then shared
			// by every later call and every worksheet.
			if (LookupTables.bbnn == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(25);
				table.Add(RecordTableEnumerator.b("", 2), 0);
				table.Add(RecordTableEnumerator.b("", 2), 1);
				table.Add(RecordTableEnumerator.b("", 2), 2);
				table.Add(RecordTableEnumerator.b("", 2), 3);
				table.Add(RecordTableEnumerator.b("", 2), 4);
				table.Add(RecordTableEnumerator.b("", 2), 5);
				table.Add(RecordTableEnumerator.b("", 2), 6);
				table.Add(RecordTableEnumerator.b("", 2), 7);
				table.Add(RecordTableEnumerator.b("", 2), 8);
				table.Add(RecordTableEnumerator.b("", 2), 9);
				table.Add(RecordTableEnumerator.b("", 2), 10);
				table.Add(RecordTableEnumerator.b("", 2), 11);
				table.Add(RecordTableEnumerator.b("", 2), 12);
				table.Add(RecordTableEnumerator.b("", 2), 13);
				table.Add(RecordTableEnumerator.b("", 2), 14);
				table.Add(RecordTableEnumerator.b("", 2), 15);
				table.Add(RecordTableEnumerator.b("", 2), 16);
				table.Add(RecordTableEnumerator.b("", 2), 17);
				table.Add(RecordTableEnumerator.b("", 2), 18);
				table.Add(RecordTableEnumerator.b("", 2), 19);
				table.Add(RecordTableEnumerator.b("", 2), 20);
				table.Add(RecordTableEnumerator.b("", 2), 21);
				table.Add(RecordTableEnumerator.b("", 2), 22);
				table.Add(RecordTableEnumerator.b("", 2), 23);
				table.Add(RecordTableEnumerator.b("", 2), 24);
				LookupTables.bbnn = table;
			}
			int index;
			if (!LookupTables.bbnn.TryGetValue(name, out index))
			{
				// Names missing from the table are skipped along with their whole subtree.
				reader.Skip();
				continue;
			}
			switch (index)
			{
				case 0:
					ReadWorksheetFormat(reader, sheet);
					break;
				case 1:
					reader.Skip();
					break;
				case 2:
					ReadInnerShapes(reader, sheet);
					break;
				case 3:
					ReadOleObjectsBlock(reader, sheet);
					break;
				case 4:
					ReadHeaderFooterData(reader, sheet, null);
					break;
				case 5:
					ReadSheetExtensionData(reader, sheet, sharedObjects);
					break;
				case 6:
					// WriteNode copies the current element and its subtree into the buffer and
					// moves the reader past it, which advances the loop just as a handler call
					// would.
					writer.WriteNode(reader, false);
					break;
				case 7:
					ReadBackgroundImage(reader, sheet, sheetPath);
					break;
				case 8:
					ReadDataValidations(reader, sheet);
					break;
				case 9:
					ReadSheetRecord(reader, sheet);
					break;
				case 10:
					ReadWorksheetElement(reader, sheet);
					break;
				case 11:
					// Cases 11 to 14 read into the sheet's PageSetup; cases 13 and 14 cast it to
					// XlsPageSetup, so a PageSetup of any other type throws InvalidCastException
					// there.
					ReadPrintOptions(reader, sheet.PageSetup);
					break;
				case 12:
					// Each page-margins element gets its own new RecordNameTable as its options
					// object.
					ReadPageMargins(reader, sheet.PageSetup, (IPageSetupOptions)new RecordNameTable());
					break;
				case 13:
					ReadPageSetup(reader, (XlsPageSetup)sheet.PageSetup);
					break;
				case 14:
					ReadPageSetupHeaderFooter(reader, (XlsPageSetup)sheet.PageSetup);
					break;
				case 15:
					ReadHorizontalPageBreaks(reader, sheet);
					break;
				case 16:
					ReadVerticalPageBreaks(reader, sheet);
					break;
				case 17:
					ReadCustomPropertiesSection(reader, sheet);
					break;
				case 18:
					ReadWorksheetExtensions(reader, sheet);
					break;
				case 19:
					ReadSheetProtection(reader, sheet, RecordTableEnumerator.b("", 2));
					break;
				case 20:
					ReadAllowEditRanges(reader, sheet);
					break;
				case 21:
					ReadSheetContent(reader, sheet);
					break;
				case 22:
					ReadDataHolderStream(reader, sheet);
					break;
				case 23:
					ReadOptionalSection(reader, sheet, sheetPath);
					break;
				case 24:
					ReadExtensionList(reader, sheet);
					break;
				default:
					reader.Skip();
					break;
			}
		}
		writer.WriteEndElement();
		writer.Flush();
		// Rewinds the buffer after flushing, so whatever reads it next starts at the wrapper
		// element.
		stream.Position = 0L;
		UtilityMethods.bva((Stream)stream);
		WorksheetDataHolder holder = sheet.DataHolder;
		ChartSeriesCollection series = holder.umj();
		List<CellStyle4> styles = series.akkf();
		holder.uml(styles, sheet);
		// Extension data kept on the sheet is parsed only after the main pass and the data holder
		// step have run. A null or zero-length stream is skipped.
		if (sheet.ExtLstStream != null && sheet.ExtLstStream.Length > 0L)
		{
			sheet.ExtLstStream.Position = 0L;
			XmlReader extReader = UtilityMethods.bva(sheet.ExtLstStream);
			ReadExtLst(extReader, sheet);
			// Rewinds again after parsing, so later readers of ExtLstStream also start from
			// position zero.
			sheet.ExtLstStream.Position = 0L;
		}
	}

	private void ReadExtLst(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		// Unlike the other readers, this one checks the current element's name first and throws
		// XmlException on a mismatch.
		if (reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			throw new XmlException();
		}
		// An empty element has no children or end tag, so only the final Read runs and moves past
		// it.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if (name != null && name == RecordTableEnumerator.b("", 7))
				{
					ReadConditionalFormats(sheet, reader);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}
}
