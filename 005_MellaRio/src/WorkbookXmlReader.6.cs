/*
 * Reads a worksheet's XML child elements, sends each to a reader method that fills the
 * XlsWorksheet, and copies one kind of element verbatim into a new in-memory XML stream.
 * TransformWorksheetToStream resolves each element's local name to an index through a static
 * lookup table that it builds on first use. Elements it cannot resolve are skipped whole. The
 * three smaller methods share one pattern: check their arguments and the current element's name,
 * walk its children, and skip any unknown child, which for ReadSparklineGroups means adding each
 * parsed group to sheet.SparklineGroups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookXmlReader
{
	private void TransformWorksheetToStream(XmlReader reader, XlsWorksheet sheet, ref MemoryStream stream, string sheetPath, Dictionary<string, object> items)
	{
		// The caller's stream reference is replaced with a fresh MemoryStream rather than written
		// into, so any earlier stream the caller held is left untouched.
		stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateXmlWriter(stream, Encoding.UTF8);
		// The wrapper element uses the same name that the lookup table maps to index 0.
		writer.WriteStartElement(RecordTableEnumerator.b("", -1706565725), RecordTableEnumerator.b("", -390944295));

		while (!reader.EOF)
		{
			// The loop stops at the first end tag at this depth and leaves it unread for the
			// caller.
			if (reader.NodeType == XmlNodeType.EndElement)
				break;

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

			// The table is built only once and kept in a static field that later calls reuse. Its
			// 23 entries match the capacity given, and Add throws if two resolved names are equal.
			if (StringIndexTables.StringIndexTable33 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(23);
				table.Add(RecordTableEnumerator.b("", -1706565725), 0);
				table.Add(RecordTableEnumerator.b("", -228959464), 1);
				table.Add(RecordTableEnumerator.b("", -1271731213), 2);
				table.Add(RecordTableEnumerator.b("", -1460534427), 3);
				table.Add(RecordTableEnumerator.b("", -1725858104), 4);
				table.Add(RecordTableEnumerator.b("", 70888248), 5);
				table.Add(RecordTableEnumerator.b("", 1768664507), 6);
				table.Add(RecordTableEnumerator.b("", -741876468), 7);
				table.Add(RecordTableEnumerator.b("", 1195912372), 8);
				table.Add(RecordTableEnumerator.b("", -650826624), 9);
				table.Add(RecordTableEnumerator.b("", -1816875936), 10);
				table.Add(RecordTableEnumerator.b("", -1551178604), 11);
				table.Add(RecordTableEnumerator.b("", 489302704), 12);
				table.Add(RecordTableEnumerator.b("", 1434161935), 13);
				table.Add(RecordTableEnumerator.b("", 429622564), 14);
				table.Add(RecordTableEnumerator.b("", -144950632), 15);
				table.Add(RecordTableEnumerator.b("", 2122992586), 16);
				table.Add(RecordTableEnumerator.b("", -1014036724), 17);
				table.Add(RecordTableEnumerator.b("", -1215729324), 18);
				table.Add(RecordTableEnumerator.b("", 1846196036), 19);
				table.Add(RecordTableEnumerator.b("", -1178748068), 20);
				table.Add(RecordTableEnumerator.b("", -1080756556), 21);
				table.Add(RecordTableEnumerator.b("", 585788704), 22);
				StringIndexTables.StringIndexTable33 = table;
			}

			int index;
			if (!StringIndexTables.StringIndexTable33.TryGetValue(name, out index))
			{
				reader.Skip();
				continue;
			}

			// Each case hands the reader to a method that is expected to move past the element. A
			// case that left the reader in place would loop forever on the same node.
			switch (index)
			{
				case 0:
					ReadWorksheet(reader, sheet);
					break;
				case 1:
					reader.Skip();
					break;
				case 2:
					ReadInnerShapes(reader, sheet);
					break;
				case 3:
					ReadOleObjects(reader, sheet);
					break;
				case 4:
					ReadHeaderFooter(reader, sheet, null);
					break;
				case 5:
					ReadSheetPartReference(reader, sheet, items);
					break;
				case 6:
					// Only elements mapped to index 6 reach the output stream. WriteNode copies
					// the whole subtree and moves the reader past it.
					writer.WriteNode(reader, false);
					break;
				case 7:
					ReadBackgroundImage(reader, sheet, sheetPath);
					break;
				case 8:
					ReadDataValidations(reader, sheet);
					break;
				case 9:
					ReadWorksheetNode(reader, sheet);
					break;
				case 10:
					ReadSheetElements(reader, sheet);
					break;
				case 11:
					ReadPageSetup(reader, sheet.PageSetup);
					break;
				case 12:
					// A new PageSetupOptions is passed on each call, so no options carry over
					// between elements.
					ReadPageSetupMargins(reader, sheet.PageSetup, new PageSetupOptions());
					break;
				case 13:
					// The casts to XlsPageSetupBase throw InvalidCastException if the sheet's
					// PageSetup is some other type.
					ReadPageSetupBase(reader, (XlsPageSetupBase)sheet.PageSetup);
					break;
				case 14:
					ReadHeaderFooter(reader, (XlsPageSetupBase)sheet.PageSetup);
					break;
				case 15:
					ReadHorizontalPageBreaks(reader, sheet);
					break;
				case 16:
					ReadVerticalPageBreaks(reader, sheet);
					break;
				case 17:
					ReadCustomProperties(reader, sheet);
					break;
				case 18:
					ReadWorksheetContent(reader, sheet);
					break;
				case 19:
					ReadSheetProtection(reader, sheet, RecordTableEnumerator.b("", -740245440));
					break;
				case 20:
					ReadSheetSettings(reader, sheet);
					break;
				case 21:
					CopyNodeToDataHolder(reader, sheet);
					break;
				case 22:
					ReadLinkedData(reader, sheet, sheetPath);
					break;
				default:
					reader.Skip();
					break;
			}
		}

		writer.WriteEndElement();
		writer.Flush();
		// The position is rewound so the caller can read the copied XML from the start without
		// seeking.
		stream.Position = 0L;
	}

	private void ReadWorksheetChild(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", -1005069776));
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", -198187752));
		if (reader.LocalName != RecordTableEnumerator.b("", 334913913))
			throw new XmlException();

		// An empty element has no children and no separate end tag, so the single Read at the end
		// is enough to move past it.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == RecordTableEnumerator.b("", 334913913))
						ReadWorksheetElements(sheet, reader);
					else
						reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// This Read consumes the end tag, or the empty element itself, leaving the reader on the
		// next sibling.
		reader.Read();
	}

	private void ReadWorksheetElements(XlsWorksheet sheet, XmlReader reader)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", -1999995745));
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", -1464060937));
		if (reader.LocalName != RecordTableEnumerator.b("", -1247634761))
			throw new XmlException();

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == RecordTableEnumerator.b("", -1247634761))
						ReadSparklineGroups(sheet, reader);
					else
						reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Read();
	}

	private void ReadSparklineGroups(XlsWorksheet sheet, XmlReader reader)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", -1474670781));
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", -1474670781));
		if (reader.LocalName != RecordTableEnumerator.b("", 334913913))
			throw new XmlException();

		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == RecordTableEnumerator.b("", 334913913))
					{
						// Each group is parsed from the current child and appended in document
						// order. The Read that follows moves the reader on from where
						// ReadSparklineGroup leaves it.
						sheet.SparklineGroups.Add(ReadSparklineGroup(reader, sheet));
						reader.Read();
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
