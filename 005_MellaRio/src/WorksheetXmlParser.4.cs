/*
 * Reads a worksheet's XML with an XmlReader and fills an XlsWorksheet, sending each recognised
 * child element to its own reader method. Every method here expects the reader to be on its
 * element's start tag, walks the children until an EndElement, and skips text, whitespace and
 * unmatched elements. SerializeWorksheet also copies one kind of child element into a new
 * in-memory UTF-8 XML stream for the caller. Element names come from FilePassRecord.GetString, and
 * the name-to-index table is built once and kept in LookupTables.WorksheetElementIndexes for later
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlParser
{
	private void ReadWorksheetElement(XmlReader reader, XlsWorksheet worksheet)
	{
		if(reader == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 13));
		if(worksheet == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 13));
		// Moves from the start tag to the first child.
		reader.Read();
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				// Skip moves past text, whitespace and comments so the loop keeps advancing.
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if(name != null && name == FilePassRecord.GetString("", 13))
			{
				// There is no Skip here, so the loop ends only if this call moves the reader past
				// the child.
				this.WriteNodeToDataHolder(reader, worksheet);
				continue;
			}
			reader.Skip();
		}
		// Reads past the end tag, so the caller continues at the next sibling.
		reader.Read();
	}

	/// <summary>
	/// Assigns a new MemoryStream to the caller's variable and writes a single root element into
	/// it, holding only the children that reach case 6. The loop stops at EOF or at the enclosing
	/// EndElement, which it leaves unread. The stream is rewound before returning.
	/// </summary>
	private void SerializeWorksheet(XmlReader reader, XlsWorksheet worksheet, ref MemoryStream stream, string sheetPath, Dictionary<string, object> items)
	{
		// Any stream the caller passed in is replaced, not written to.
		stream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateXMLWriter(stream, Encoding.UTF8);
		// The root element's name and namespace both come from FilePassRecord.GetString.
		writer.WriteStartElement(FilePassRecord.GetString(26105, 13), FilePassRecord.GetString(26119, 13));
		while(!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if(localName == null)
			{
				reader.Skip();
				continue;
			}
			// Built on the first call only and reused afterwards. The 24 names must be distinct,
			// because Dictionary.Add throws ArgumentException on a duplicate key.
			if(LookupTables.WorksheetElementIndexes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(24);
				dictionary.Add(FilePassRecord.GetString(26157, 13), 0);
				dictionary.Add(FilePassRecord.GetString(26175, 13), 1);
				dictionary.Add(FilePassRecord.GetString(26213, 13), 2);
				dictionary.Add(FilePassRecord.GetString(26183, 13), 3);
				dictionary.Add(FilePassRecord.GetString(26229, 13), 4);
				dictionary.Add(FilePassRecord.GetString(26197, 13), 5);
				dictionary.Add(FilePassRecord.GetString(26235, 13), 6);
				dictionary.Add(FilePassRecord.GetString(26205, 13), 7);
				dictionary.Add(FilePassRecord.GetString(26243, 13), 8);
				dictionary.Add(FilePassRecord.GetString(26241, 13), 9);
				dictionary.Add(FilePassRecord.GetString(26219, 13), 10);
				dictionary.Add(FilePassRecord.GetString(26231, 13), 11);
				dictionary.Add(FilePassRecord.GetString(26285, 13), 12);
				dictionary.Add(FilePassRecord.GetString(26279, 13), 13);
				dictionary.Add(FilePassRecord.GetString(26291, 13), 14);
				dictionary.Add(FilePassRecord.GetString(26301, 13), 15);
				dictionary.Add(FilePassRecord.GetString(26327, 13), 16);
				dictionary.Add(FilePassRecord.GetString(26313, 13), 17);
				dictionary.Add(FilePassRecord.GetString(26351, 13), 18);
				dictionary.Add(FilePassRecord.GetString(26325, 13), 19);
				dictionary.Add(FilePassRecord.GetString(26345, 13), 20);
				dictionary.Add(FilePassRecord.GetString(26369, 13), 21);
				dictionary.Add(FilePassRecord.GetString(26337, 13), 22);
				dictionary.Add(FilePassRecord.GetString(26363, 13), 23);
				LookupTables.WorksheetElementIndexes = dictionary;
			}
			int index;
			// Elements not in the table are discarded together with their subtrees.
			if(!LookupTables.WorksheetElementIndexes.TryGetValue(localName, out index))
			{
				reader.Skip();
				continue;
			}
			// Every case continues the while loop, so each handler must leave the reader past its
			// element.
			switch(index)
			{
			case 0:
				ReadSheetData(reader, worksheet);
				continue;
			case 1:
				// Index 1 is dropped with all its descendants.
				reader.Skip();
				continue;
			case 2:
				this.ReadWorksheetEntry(reader, worksheet);
				continue;
			case 3:
				this.ReadOleObjects(reader, worksheet);
				continue;
			case 4:
				// Header and footer shapes are read with no relations collection.
				ReadHeaderFooterShapes(reader, worksheet, (RelationsCollection)null);
				continue;
			case 5:
				this.ReadSheetDataEntries(reader, worksheet, items);
				continue;
			case 6:
				// WriteNode with defattr false copies the element and its subtree into the output
				// stream and moves the reader past it.
				writer.WriteNode(reader, false);
				continue;
			case 7:
				this.ReadBackgroundImage(reader, worksheet, sheetPath);
				continue;
			case 8:
				ReadDataValidations(reader, worksheet);
				continue;
			case 9:
				ReadWorksheetPart(reader, worksheet);
				continue;
			case 10:
				this.ReadWorksheet(reader, worksheet);
				continue;
			case 11:
				ReadPrintOptions(reader, (IPageSetupBase)worksheet.PageSetup);
				continue;
			case 12:
				// A new FilePassNames is passed as the page-setup target on each visit.
				ReadPageMargins(reader, (IPageSetupBase)worksheet.PageSetup, (IPageSetupTarget)new FilePassNames());
				continue;
			case 13:
				// The direct cast throws InvalidCastException if PageSetup is not an XlsPageSetup.
				ReadPageSetupAttributes(reader, (XlsPageSetup)(object)worksheet.PageSetup);
				continue;
			case 14:
				ReadHeaderFooter(reader, (XlsPageSetup)(object)worksheet.PageSetup);
				continue;
			case 15:
				this.ReadHPageBreaks(reader, worksheet);
				continue;
			case 16:
				this.ReadVPageBreaks(reader, worksheet);
				continue;
			case 17:
				ReadCustomPropertiesSection(reader, worksheet);
				continue;
			case 18:
				this.ReadIgnoredErrorsElement(reader, worksheet);
				continue;
			case 19:
				// Passes the same string that names the root element written earlier.
				this.ReadSheetProtection(reader, worksheet, FilePassRecord.GetString(26105, 13));
				continue;
			case 20:
				ReadPageSetup(reader, worksheet);
				continue;
			case 21:
				this.WriteNodeToDataHolder(reader, worksheet);
				continue;
			case 22:
				this.ReadOleObjectTargets(reader, worksheet, sheetPath);
				continue;
			case 23:
				WriteRawNode(reader, worksheet);
				continue;
			}
			reader.Skip();
		}
		writer.WriteEndElement();
		writer.Flush();
		// Rewound so the caller reads the stream from the start.
		stream.Position = 0L;
	}

	/// <summary>
	/// Throws XmlException unless the reader is on the expected element. For a non-empty element it
	/// sends matching children to the worksheet-first ReadPageMargins overload. The final Read
	/// consumes the end tag, or the element itself when it is empty.
	/// </summary>
	private void ReadSheetProperties(XmlReader reader, XlsWorksheet worksheet)
	{
		if(reader == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 18));
		if(worksheet == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 18));
		if(reader.LocalName != FilePassRecord.GetString("", 18))
			throw new XmlException();
		if(!reader.IsEmptyElement)
		{
			reader.Read();
			while(reader.NodeType != XmlNodeType.EndElement)
			{
				if(reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if(name != null && name == FilePassRecord.GetString("", 18))
				{
					this.ReadPageMargins(worksheet, reader);
					continue;
				}
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// The worksheet-first parameter order tells this overload apart from the
	/// ReadPageMargins(reader, pageSetup, target) call above. It uses the same pattern: check the
	/// element name, walk the children, and hand matches to ReadSparklineGroups.
	/// </summary>
	private void ReadPageMargins(XlsWorksheet worksheet, XmlReader reader)
	{
		if(worksheet == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 5));
		if(reader == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 5));
		if(reader.LocalName != FilePassRecord.GetString("", 5))
			throw new XmlException();
		if(!reader.IsEmptyElement)
		{
			reader.Read();
			while(reader.NodeType != XmlNodeType.EndElement)
			{
				if(reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				string name = reader.LocalName;
				if(name != null && name == FilePassRecord.GetString("", 5))
				{
					this.ReadSparklineGroups(worksheet, reader);
					continue;
				}
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Each matching child becomes a group from ReadSparklineGroup and is appended to
	/// worksheet.SparklineGroups. An empty element returns at once. Otherwise the loop stops on the
	/// EndElement and leaves it unread.
	/// </summary>
	private void ReadSparklineGroups(XlsWorksheet worksheet, XmlReader reader)
	{
		if(worksheet == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 3));
		if(reader == null)
			throw new ArgumentNullException(FilePassRecord.GetString("", 3));
		if(reader.LocalName != FilePassRecord.GetString("", 3))
			throw new XmlException();
		if(reader.IsEmptyElement)
			return;
		reader.Read();
		while(reader.NodeType != XmlNodeType.EndElement)
		{
			if(reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if(name != null && name == FilePassRecord.GetString("", 3))
			{
				worksheet.SparklineGroups.Add(ReadSparklineGroup(reader, worksheet));
				// Moves the reader one node forward after each group is added.
				reader.Read();
				continue;
			}
			reader.Skip();
		}
	}
}
