/*
 * Reads parts of a worksheet's XML with forward-only XmlReader loops that each consume exactly one
 * element. Each loop steps inside the element, hands recognized children (matched by local name)
 * to other reader methods, skips the rest, and reads past the closing tag. WriteWorksheetXml is
 * the top-level dispatcher: it routes children through a cached name-to-index table and copies one
 * kind of child verbatim into a new in-memory XML document. It then passes the data holder's
 * collected groups to ReadSheetData and replays any captured extension stream through
 * ReadSheetExtensions. Every loop depends on the called method leaving the reader just after the
 * element it handled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// Only conditionalFormatting children are passed on, to ReadSheetElements; all other children
	/// are skipped whole. The enableAlternateContent flag is set on the instance before the scan
	/// and is not reset on return.
	/// </summary>
	private void ReadSheetBody(XmlReader reader, XlsWorksheetBase sheet, string rel_id, List<string> requestList, Dictionary<string, object> propHash)
	{
		if (reader == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 5)); }
		if (sheet == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 5)); }
		if (requestList == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 5)); }

		reader.Read();
		enableAlternateContent = true;

		// Each branch consumes a complete node, so the first EndElement reached is the close tag
		// of the element this method was called on.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "conditionalFormatting":
						ReadSheetElements(reader, sheet, rel_id, requestList, propHash);
						break;
					default:
						reader.Skip();
						break;
				}
			}
			else
			{
				reader.Skip();
			}
		}

		// Consumes the closing tag so the caller's loop resumes on the next sibling.
		reader.Read();
	}

	/// <summary>
	/// Forms the outer level of a two-step descent: one child name goes to ReadSheetSection, which
	/// in turn forwards one child name to CaptureDataHolderStream.
	/// </summary>
	private void ReadWorksheetPart2(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 4)); }
		if (sheet == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 4)); }

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null && name == RecordTableEnumerator.b("", 4))
				{
					ReadSheetSection(reader, sheet);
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

		reader.Read();
	}

	/// <summary>
	/// Three child names lead to ReadDrawingElement, which receives rel_id, requestList and
	/// propHash unchanged.
	/// </summary>
	private void ReadSheetElements(XmlReader reader, XlsWorksheetBase sheet, string rel_id, List<string> requestList, Dictionary<string, object> propHash)
	{
		if (reader == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 4)); }
		if (sheet == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 4)); }
		if (requestList == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 4)); }

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null
					&& (name == RecordTableEnumerator.b("", 4)
						|| name == RecordTableEnumerator.b("", 4)
						|| name == RecordTableEnumerator.b("", 4)))
				{
					ReadDrawingElement(reader, sheet, rel_id, requestList, propHash);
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

		reader.Read();
	}

	/// <summary>
	/// Inner level of the descent started in ReadWorksheetPart2; matching children are captured
	/// into the sheet through CaptureDataHolderStream.
	/// </summary>
	private void ReadSheetSection(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 8)); }
		if (sheet == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 8)); }

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null && name == RecordTableEnumerator.b("", 8))
				{
					CaptureDataHolderStream(reader, sheet);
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

		reader.Read();
	}

	/// <summary>
	/// The caller's stream variable is replaced, because the parameter is ref, with a new
	/// MemoryStream that holds only the children copied verbatim.
	/// </summary>
	private void WriteWorksheetXml(XmlReader reader, XlsWorksheet sheet, ref MemoryStream stream, string rel_id, Dictionary<string, object> propHash)
	{
		stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.buq(stream, Encoding.UTF8);
		// A single wrapper element keeps the copied children under one root.
		writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));

		// Unlike the nested readers, this loop also stops at end of input, not only at an end tag.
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

			// The table is built on the first call and cached in a static field, so later calls
			// reuse it. Dictionary.Add throws on a repeated key, so all 25 names must differ.
			if (LookupTables.bcww == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(25);
				table.Add(RecordTableEnumerator.b("", 12), 0);
				table.Add(RecordTableEnumerator.b("", 12), 1);
				table.Add(RecordTableEnumerator.b("", 12), 2);
				table.Add(RecordTableEnumerator.b("", 12), 3);
				table.Add(RecordTableEnumerator.b("", 12), 4);
				table.Add(RecordTableEnumerator.b("", 12), 5);
				table.Add(RecordTableEnumerator.b("", 12), 6);
				table.Add(RecordTableEnumerator.b("", 12), 7);
				table.Add(RecordTableEnumerator.b("", 12), 8);
				table.Add(RecordTableEnumerator.b("", 12), 9);
				table.Add(RecordTableEnumerator.b("", 12), 10);
				table.Add(RecordTableEnumerator.b("", 12), 11);
				table.Add(RecordTableEnumerator.b("", 12), 12);
				table.Add(RecordTableEnumerator.b("", 12), 13);
				table.Add(RecordTableEnumerator.b("", 12), 14);
				table.Add(RecordTableEnumerator.b("", 12), 15);
				table.Add(RecordTableEnumerator.b("", 12), 16);
				table.Add(RecordTableEnumerator.b("", 12), 17);
				table.Add(RecordTableEnumerator.b("", 12), 18);
				table.Add(RecordTableEnumerator.b("", 12), 19);
				table.Add(RecordTableEnumerator.b("", 12), 20);
				table.Add(RecordTableEnumerator.b("", 12), 21);
				table.Add(RecordTableEnumerator.b("", 12), 22);
				table.Add(RecordTableEnumerator.b("", 12), 23);
				table.Add(RecordTableEnumerator.b("", 12), 24);
				LookupTables.bcww = table;
			}

			int index;
			// Names missing from the table are skipped, together with their subtree.
			if (!LookupTables.bcww.TryGetValue(name, out index))
			{
				reader.Skip();
				continue;
			}

			// Index 6 is the only case that writes to the new stream. WriteNode copies the element
			// and its subtree, without default attributes, and advances the reader past it.
			switch (index)
			{
				case 0:
					ReadWorksheet(reader, sheet);
					break;
				case 1:
					reader.Skip();
					break;
				case 2:
					ReadSheetViews(reader, sheet);
					break;
				case 3:
					ReadWorksheetOleObjects(reader, sheet);
					break;
				case 4:
					ReadSheetFormat(reader, sheet, null);
					break;
				case 5:
					ReadSheetDataRows(reader, sheet, propHash);
					break;
				case 6:
					writer.WriteNode(reader, false);
					break;
				case 7:
					ReadBackgroundImage(reader, sheet, rel_id);
					break;
				case 8:
					ReadDataValidations(reader, sheet);
					break;
				case 9:
					ReadWorksheetRecords(reader, sheet);
					break;
				case 10:
					ReadWorksheetPart(reader, sheet);
					break;
				case 11:
					ReadPrintOptions(reader, sheet.PageSetup);
					break;
				case 12:
					ReadPageMargins(reader, sheet.PageSetup, new DefaultPageSetupWriter());
					break;
				case 13:
					// The cast throws InvalidCastException if PageSetup is not an XlsPageSetup.
					ReadPageSetup(reader, (XlsPageSetup)sheet.PageSetup);
					break;
				case 14:
					ReadHeaderFooter(reader, (XlsPageSetup)sheet.PageSetup);
					break;
				case 15:
					ReadHPageBreaks(reader, sheet);
					break;
				case 16:
					ReadVPageBreaks(reader, sheet);
					break;
				case 17:
					ReadWorksheetOptions(reader, sheet);
					break;
				case 18:
					ReadWorksheetSettings(reader, sheet);
					break;
				case 19:
					ReadSheetProtection(reader, sheet, RecordTableEnumerator.b("", 12));
					break;
				case 20:
					ReadAllowEditRanges(reader, sheet);
					break;
				case 21:
					ReadWorksheetPart2(reader, sheet);
					break;
				case 22:
					CaptureDataHolderStream(reader, sheet);
					break;
				case 23:
					ReadCustomContent(reader, sheet, rel_id);
					break;
				case 24:
					CaptureExtLstStream(reader, sheet);
					break;
				default:
					reader.Skip();
					break;
			}
		}

		// Closes the wrapper, then flushes and rewinds so that the stream can be read from its
		// start.
		writer.WriteEndElement();
		writer.Flush();
		stream.Position = 0L;
		UtilityMethods.buq(stream);

		// Runs only after all children have been dispatched, so the groups include everything
		// collected during the loop.
		SpreadsheetPartWriter dataHolder = sheet.DataHolder;
		ChartDataRecords records = dataHolder.Package();
		List<ConditionalFormatGroup> groups = records.alms();
		dataHolder.ReadSheetData(groups, sheet);

		// A null or empty extension stream means nothing was captured, so there is nothing to
		// replay.
		if (sheet.ExtLstStream == null || sheet.ExtLstStream.Length <= 0L)
		{
			return;
		}

		// The stream is rewound before it is parsed and again afterwards, so any later reader also
		// starts at offset zero.
		sheet.ExtLstStream.Position = 0L;
		XmlReader extReader = UtilityMethods.buq(sheet.ExtLstStream);
		ReadSheetExtensions(extReader, sheet);
		sheet.ExtLstStream.Position = 0L;
	}

	/// <summary>
	/// The reader must already sit on the expected element, otherwise an XmlException is thrown.
	/// For a self-closing element the loop is skipped and the final Read just moves past it.
	/// </summary>
	private void ReadSheetExtensions(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 2)); }
		if (sheet == null) { throw new ArgumentNullException(RecordTableEnumerator.b("", 2)); }

		if (reader.LocalName != RecordTableEnumerator.b("", 2))
		{
			throw new XmlException();
		}

		if (!reader.IsEmptyElement)
		{
			reader.Read();

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string name = reader.LocalName;
					if (name != null && name == RecordTableEnumerator.b("", 2))
					{
						ReadWorksheetExtensions(sheet, reader);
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

		reader.Read();
	}
}
