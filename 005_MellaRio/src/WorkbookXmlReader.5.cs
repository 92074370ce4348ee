/*
 * Parses parts of an XML workbook with a forward-only XmlReader, filling relation collections,
 * attribute dictionaries and worksheet objects. Each method either validates the local name of the
 * element it starts on or reads into it. It then walks the children until an end element, sending
 * known element names to helpers and skipping or rejecting the rest. The private helpers also read
 * past their own end tag, so the caller's loop resumes at the next sibling. ReadRecordBody sets
 * the shared alternateContentEnabled field, which stays true for later reads.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

partial class WorkbookXmlReader
{
	/// <summary>
	/// Passes over leading non-element nodes, requires the first element to be "relationship" and
	/// adds each "Relation" child through ReadRelation. Any other child element throws, so an
	/// unknown tag aborts the whole read.
	/// </summary>
	public RelationsCollection ReadRelations(XmlReader xmlReader)
	{
		RelationsCollection relationsCollection = null;
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		relationsCollection = new RelationsCollection();
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != "relationship")
		{
			throw new XmlException("relationship Reader internal error: " + xmlReader.Name);
		}
		xmlReader.Read();
		XmlNodeType nodeType;
		while ((nodeType = xmlReader.NodeType) != XmlNodeType.EndElement)
		{
			if (nodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName == "Relation")
				{
					ReadRelation(xmlReader, relationsCollection);
				}
				else
				{
					throw new XmlException("relationship Reader internal error: " + xmlReader.Value);
				}
			}
			xmlReader.Read();
		}
		return relationsCollection;
	}

	/// <summary>
	/// Copies every attribute of the current TableColumn element into a dictionary keyed by local
	/// name. The result is null when the element has no attributes. Two attributes with the same
	/// local name make Add throw.
	/// </summary>
	public Dictionary<string, string> ReadAttributes(XmlReader xmlReader, IInternalWorksheet worksheet, List<int> indexes, string name)
	{
		Dictionary<string, string> dictionary = null;
		int index = 0;
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (xmlReader.LocalName != "TableColumn")
		{
			throw new XmlException("XmlWorkbookReader internal error: ");
		}
		xmlReader.MoveToElement();
		if (xmlReader.MoveToFirstAttribute())
		{
			dictionary = new Dictionary<string, string>();
			dictionary.Add(xmlReader.LocalName, xmlReader.Value);
			while (xmlReader.MoveToNextAttribute())
			{
				dictionary.Add(xmlReader.LocalName, xmlReader.Value);
			}
			// Returns the reader from the last attribute to the element itself, so IsEmptyElement
			// and Read below act on the element.
			xmlReader.MoveToElement();
		}
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Read();
			return dictionary;
		}
		xmlReader.Read();
		// Child TableColumn elements get a running position starting at 1. The value ReadRow
		// returns is incremented for the next child, so a return of 3 gives the following child 4.
		index = 1;
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.LocalName == "TableColumn")
			{
				index = ReadRow(xmlReader, worksheet, indexes, name, index);
				index++;
			}
			// Each child, handled or not, is followed by Skip to move on to the next sibling.
			xmlReader.Skip();
		}
		// Consumes the closing tag so the caller continues after this element.
		xmlReader.Read();
		return dictionary;
	}

	/// <summary>
	/// Steps into an optional Table wrapper, then reads a TableColumns list and passes it to
	/// ParseWorksheetShapes for each later Table element. A Table met before any TableColumns gets
	/// a null list. Any other element name throws.
	/// </summary>
	public void ReadSheetRecords(XmlReader xmlReader, XlsWorksheet sheet)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName == "Table")
		{
			xmlReader.Read();
		}
		List<string> columns = null;
		XmlNodeType nodeType;
		while ((nodeType = xmlReader.NodeType) != XmlNodeType.EndElement)
		{
			if (nodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			string elementName = xmlReader.LocalName;
			if (elementName == "TableColumns")
			{
				columns = ReadStringList(xmlReader);
			}
			else if (elementName == "Table")
			{
				ParseWorksheetShapes(xmlReader, columns, sheet);
			}
			else
			{
				throw new XmlException("XmlWorkbookReader internal error: ");
			}
		}
	}

	/// <summary>
	/// The root must be Worksheet or Table. Table, Row and Worksheet children go to ReadShapes,
	/// WorksheetOptions goes to ReadRecordBody, and anything else is skipped. The loop stops at the
	/// first end element without consuming it.
	/// </summary>
	public void ReadSheetBody(XmlReader xmlReader, XlsWorksheetBase currSheet, string name, List<string> colInfo, Dictionary<string, object> options)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (currSheet == null)
		{
			throw new ArgumentNullException("currSheet");
		}
		if (colInfo == null)
		{
			throw new ArgumentNullException("colInfo");
		}
		while (xmlReader.NodeType != XmlNodeType.Element)
		{
			xmlReader.Read();
		}
		if (xmlReader.LocalName != "Worksheet" && xmlReader.LocalName != "Table")
		{
			throw new XmlException("XmlWorkbookReader internal error: " + xmlReader.LocalName);
		}
		xmlReader.Read();
		// NodeType None means the reader reached the end of input right after the root start tag,
		// so there is nothing to read.
		if (xmlReader.NodeType == XmlNodeType.None)
		{
			return;
		}
		XmlNodeType nodeType;
		while ((nodeType = xmlReader.NodeType) != XmlNodeType.EndElement)
		{
			if (nodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			switch (xmlReader.LocalName)
			{
				case "Table":
				case "Row":
				case "Worksheet":
					ReadShapes(xmlReader, currSheet, name, colInfo, options);
					break;
				case "WorksheetOptions":
					ReadRecordBody(xmlReader, currSheet, name, colInfo, options);
					break;
				default:
					xmlReader.Skip();
					break;
			}
		}
	}

	private void ReadRecordBody(XmlReader xmlReader, XlsWorksheetBase currSheet, string name, List<string> colInfo, Dictionary<string, object> options)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (currSheet == null)
		{
			throw new ArgumentNullException("currSheet");
		}
		if (colInfo == null)
		{
			throw new ArgumentNullException("colInfo");
		}
		xmlReader.Read();
		// Set before the children are read and never reset here, so it stays true after this
		// element has been handled.
		alternateContentEnabled = true;
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			// Only nested WorksheetOptions elements are handed to ReadPageSetup; all other content
			// inside is skipped.
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "WorksheetOptions")
			{
				ReadPageSetup(xmlReader, currSheet, name, colInfo, options);
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.Read();
	}

	/// <summary>
	/// Reads the children of the current element, sends each Table child to ReadSheetView, skips
	/// the rest and consumes the closing tag.
	/// </summary>
	private void ReadSheetSettings(XmlReader xmlReader, XlsWorksheet currSheet)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (currSheet == null)
		{
			throw new ArgumentNullException("currSheet");
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "Table")
			{
				ReadSheetView(xmlReader, currSheet);
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.Read();
	}

	/// <summary>
	/// Uses the same dispatch as ReadSheetBody but has no WorksheetOptions branch, so nested
	/// options are skipped rather than read again.
	/// </summary>
	private void ReadPageSetup(XmlReader xmlReader, XlsWorksheetBase currSheet, string name, List<string> colInfo, Dictionary<string, object> options)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (currSheet == null)
		{
			throw new ArgumentNullException("currSheet");
		}
		if (colInfo == null)
		{
			throw new ArgumentNullException("colInfo");
		}
		xmlReader.Read();
		XmlNodeType nodeType;
		while ((nodeType = xmlReader.NodeType) != XmlNodeType.EndElement)
		{
			if (nodeType != XmlNodeType.Element)
			{
				xmlReader.Skip();
				continue;
			}
			switch (xmlReader.LocalName)
			{
				case "Table":
				case "Row":
				case "Worksheet":
					ReadShapes(xmlReader, currSheet, name, colInfo, options);
					break;
				default:
					xmlReader.Skip();
					break;
			}
		}
		xmlReader.Read();
	}

	/// <summary>
	/// Hands each Worksheet child to CopyNodeToDataHolder, skips other nodes, then reads past the
	/// closing tag.
	/// </summary>
	private void ReadSheetView(XmlReader xmlReader, XlsWorksheet currSheet)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (currSheet == null)
		{
			throw new ArgumentNullException("currSheet");
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "Worksheet")
			{
				CopyNodeToDataHolder(xmlReader, currSheet);
			}
			else
			{
				xmlReader.Skip();
			}
		}
		xmlReader.Read();
	}
}
