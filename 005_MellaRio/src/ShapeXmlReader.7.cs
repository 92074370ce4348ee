/*
 * Parses worksheet XML with a forward-only XmlReader into sparkline collections and OLE objects.
 * Each reader method checks that the reader sits on the element it expects and throws XmlException
 * on a name mismatch. It returns a default object for an empty element, and otherwise walks the
 * children until an end element, skipping nodes it does not handle. ReadSparklines hands each
 * matching child to ReadSparkline, while ReadWorksheetOleObjects dispatches to ReadOleObject,
 * ReadBounds or ReadOleObjectList. The list reader goes through ReadLinkedOleObject and
 * ReadEmbeddedOleObject, both of which end in ReadOleObject, where embedded objects are registered
 * with the worksheet's DataHolder.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.GroupShapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.OpenXml;
using System.Xml;
internal partial class ShapeXmlReader
{
	/// <summary>
	/// Both arguments are required and the reader must be on the collection's start element; an
	/// empty element yields an empty collection.
	/// </summary>
	private SparklineCollection ReadSparklines(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new XmlException();
		}
		SparklineCollection sparklines = new SparklineCollection();
		if (reader.IsEmptyElement)
		{
			return sparklines;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 11))
			{
				// ReadSparkline stops on the child's end element, so this Read steps past it
				// before the next child is examined.
				sparklines.Add((ISparkline)ReadSparkline(reader, worksheet));
				reader.Read();
			}
			else
			{
				reader.Skip();
			}
		}
		return sparklines;
	}

	private Sparkline ReadSparkline(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 6))
		{
			throw new XmlException();
		}
		Sparkline sparkline = new Sparkline();
		if (reader.IsEmptyElement)
		{
			return sparkline;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			bool isEmpty;
			if (localName == RecordTableEnumerator.b("", 6))
			{
				// Both recognized children carry a cell reference as text. For a non-empty child
				// the Read moves onto the text node so reader.Value is the address; for an empty
				// child Value is read from the element itself. The text is resolved through
				// worksheet.Range and cast to CellRange.
				isEmpty = reader.IsEmptyElement;
				if (!isEmpty)
				{
					reader.Read();
				}
				sparkline.DataRange = (CellRange)worksheet.Range[reader.Value];
				if (!isEmpty)
				{
					// Skip moves off the text node to the child's end tag; the call after it steps
					// past that tag.
					reader.Skip();
				}
				reader.Skip();
			}
			else if (localName == RecordTableEnumerator.b("", 6))
			{
				isEmpty = reader.IsEmptyElement;
				if (!isEmpty)
				{
					reader.Read();
				}
				sparkline.RefRange = (CellRange)worksheet.Range[reader.Value];
				if (!isEmpty)
				{
					reader.Skip();
				}
				reader.Read();
			}
			else
			{
				reader.Skip();
			}
		}
		return sparkline;
	}

	private void ReadWorksheetOleObjects(XmlReader reader, XlsWorksheetBase sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 6))
		{
			throw new XmlException();
		}
		// Only an XlsWorksheet holds OLE objects here; any other sheet type returns without
		// consuming the element.
		XlsWorksheet worksheet = sheet as XlsWorksheet;
		if (worksheet == null)
		{
			return;
		}
		reader.ReadSubtree();
		OleObjectCollection oleObjects = (OleObjectCollection)worksheet.OleObjects;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// The loop handles the first recognized child and returns straight after it; unrecognized
		// siblings before it are skipped.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent passes over whitespace, comments and processing instructions so the
			// name checks see an element.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 6))
			{
				OleObject oleObject = ReadOleObject(reader, worksheet);
				oleObjects.AddOleObject(oleObject);
				return;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 6))
			{
				ReadBounds(reader);
				reader.Read();
				return;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 6))
			{
				ReadOleObjectList(reader, worksheet, oleObjects);
				return;
			}
			reader.Skip();
		}
	}

	private OleObject ReadOleObject(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 3))
		{
			throw new XmlException();
		}
		OleObject oleObject = new OleObject(worksheet);
		// The type attribute is optional and is parsed by OleValueParser.ParseOleType.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			oleObject.SetOleType(OleValueParser.ParseOleType(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			// The aspect text is compared with the enum member's ToString name, so only that exact
			// text marks the object as displayed as an icon.
			if (reader.Value == DVAspect.DVASPECT_ICON.ToString())
			{
				oleObject.IsOleIconDisplayed = true;
			}
		}
		// A namespaced relationship id marks an embedded object: the DataHolder receives the
		// sheet, id and object before the id and Embed link type are stored. Otherwise another
		// attribute marks a link whose target goes through ResolveExternalUrl; with neither
		// present the element is rejected.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3)))
		{
			string relationId = reader.Value;
			SpreadsheetPartWriter partWriter = worksheet.DataHolder;
			partWriter.WriteEmbeddedObject((XlsWorksheetBase)worksheet, relationId, oleObject);
			oleObject.SetRelationId(relationId);
			oleObject.SetOleLinkType(OleLinkType.Embed);
		}
		else if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			oleObject.SetOleLinkType(OleLinkType.Link);
			string targetPath = ResolveExternalUrl(reader.Value, oleObject);
			oleObject.UpdateOleTargetPath(targetPath);
		}
		else
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			// XmlConvert.ToInt32 throws FormatException or OverflowException on non-numeric or
			// out-of-range text.
			oleObject.SetOleSize(XmlConvert.ToInt32(reader.Value));
		}
		// MoveToElement returns the reader from the last attribute visited to the element before
		// Read advances into its content.
		reader.MoveToElement();
		reader.Read();
		// An optional storage child is read by ReadOleStorage and attached to the object; a
		// following child with the checked name is then skipped.
		if (reader.LocalName == RecordTableEnumerator.b("", 3))
		{
			OleStorageInfo storageInfo = ReadOleStorage(reader, worksheet, oleObject);
			oleObject.SetStorageInfo(storageInfo);
			reader.Read();
			if (reader.LocalName == RecordTableEnumerator.b("", 3))
			{
				reader.Skip();
			}
		}
		return oleObject;
	}

	public void ReadOleObjectList(XmlReader reader, XlsWorksheet worksheet, OleObjectCollection oleObjects)
	{
		// An empty list is consumed whole and nothing is added.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.Read();
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Each pass reads one node; a linked-kind child goes to ReadLinkedOleObject, an
			// embedded-kind child to ReadEmbeddedOleObject, and each result is added to the
			// collection.
			if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				OleObject linkedObject = new OleObject(worksheet);
				linkedObject = ReadLinkedOleObject(reader, worksheet);
				oleObjects.AddOleObject(linkedObject);
				reader.Read();
			}
			reader.Skip();
			if (reader.LocalName == RecordTableEnumerator.b("", 1))
			{
				OleObject embeddedObject = new OleObject(worksheet);
				embeddedObject = ReadEmbeddedOleObject(reader, worksheet);
				oleObjects.AddOleObject(embeddedObject);
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		// ReadEndElement consumes the list's end tag and leaves the reader on the node after it.
		reader.ReadEndElement();
	}

	private OleObject ReadEmbeddedOleObject(XmlReader reader, XlsWorksheet worksheet)
	{
		OleObject result = new OleObject(worksheet);
		// An empty wrapper contains no object, so it is reported as ArgumentNullException instead
		// of returning the default object.
		if (reader.IsEmptyElement)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// A matching child replaces the default object with what ReadOleObject parses; any
			// other element is entered by Read.
			if (reader.LocalName == RecordTableEnumerator.b("", 18))
			{
				result = ReadOleObject(reader, worksheet);
			}
			else
			{
				reader.Read();
			}
		}
		reader.ReadEndElement();
		return result;
	}

	private OleObject ReadLinkedOleObject(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		OleObject oleObject = new OleObject(worksheet);
		// Read steps into the wrapper's content; the first non-element node found is skipped and
		// the object read so far is returned at once.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				return oleObject;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 3))
			{
				oleObject = ReadOleObject(reader, worksheet);
			}
			else
			{
				reader.Read();
			}
		}
		return oleObject;
	}
}
