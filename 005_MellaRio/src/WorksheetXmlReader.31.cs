/*
 * Turns XML parts of a spreadsheet package into workbook objects: custom document properties and
 * the external-workbook links described by a relationship part. Each reader checks it is on the
 * expected element, walks its children in a loop that ends at the matching end tag, and passes
 * recognised children to a narrower reader; unknown children are skipped or rejected. The loops
 * depend on every child reader leaving the cursor after the element it consumed. External-link
 * readers share a RelationsCollection, looked up by the relationship id read from the element's
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.CompoundFile.XLS;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	public void ReadCustomProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		// Skips the XML declaration, whitespace and comments so the name check below sees the
		// first real element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 9))
		{
			throw new XmlException(RecordTableEnumerator.b("", 9) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The cast means the workbook's property collection must be a CustomPropertyCollection, or
		// an InvalidCastException is thrown.
		CustomPropertyCollection properties = (CustomPropertyCollection)asmd.CustomDocumentProperties;
		reader.Read();
		// Ends on the container's end tag without reading past it, so the caller decides how to
		// move on.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 9))
			{
				// ReadCustomProperty consumes its whole element, including the end tag, before the
				// loop tests the node again.
				ReadCustomProperty(reader, properties);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	public void ReadCustomProperty(XmlReader reader, CustomPropertyCollection properties)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (properties == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 4))
		{
			throw new XmlException(RecordTableEnumerator.b("", 4) + reader.LocalName);
		}
		XlsDocumentProperty property = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 4)))
		{
			// If the attribute is absent, property stays null and no entry is fetched from the
			// collection.
			property = (XlsDocumentProperty)properties.faz(reader.Value);
		}
		// The cursor must go back from the attribute to the element, because IsEmptyElement is
		// only meaningful on an element node.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			// A self-closing property has no value child, so the cursor simply steps past it.
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string typeName = reader.LocalName;
			if (typeName == null)
			{
				reader.Skip();
				continue;
			}
			// The name-to-index table is built on first use, cached in a static field and reused
			// by later calls.
			if (LookupTables2.bcyb == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
				dictionary.Add(RecordTableEnumerator.b("", 4), 0);
				dictionary.Add(RecordTableEnumerator.b("", 4), 1);
				dictionary.Add(RecordTableEnumerator.b("", 4), 2);
				dictionary.Add(RecordTableEnumerator.b("", 4), 3);
				dictionary.Add(RecordTableEnumerator.b("", 4), 4);
				dictionary.Add(RecordTableEnumerator.b("", 4), 5);
				dictionary.Add(RecordTableEnumerator.b("", 4), 6);
				LookupTables2.bcyb = dictionary;
			}
			int typeIndex;
			// A child whose name is not in the table is skipped as a whole subtree, so unknown
			// value types are ignored.
			if (!LookupTables2.bcyb.TryGetValue(typeName, out typeIndex))
			{
				reader.Skip();
				continue;
			}
			// The child element's name picks the PropertyType, and its text is parsed to match.
			// For example, text "1" under the Boolean entry becomes true through
			// XmlConvert.ToBoolean, which also accepts "true", "0" and "false".
			switch (typeIndex)
			{
			case 0:
				property.PropertyType = PropertyType.String;
				property.Text = ReadElementValue(reader);
				break;
			case 1:
				property.PropertyType = PropertyType.AsciiString;
				property.Text = ReadElementValue(reader);
				break;
			case 2:
				property.PropertyType = PropertyType.DateTime;
				// DateTime.Parse uses the current culture, unlike the XmlConvert calls, which use
				// XML Schema formats that do not depend on culture.
				property.DateTime = DateTime.Parse(ReadElementValue(reader));
				break;
			case 3:
				property.PropertyType = PropertyType.Double;
				property.Double = XmlConvert.ToDouble(ReadElementValue(reader));
				break;
			case 4:
				property.PropertyType = PropertyType.Int32;
				property.Int32 = XmlConvert.ToInt32(ReadElementValue(reader));
				break;
			case 5:
				// Cases 4 and 5 parse the same Int32 text but record different property types and
				// store into different members.
				property.PropertyType = PropertyType.Int;
				property.Integer = XmlConvert.ToInt32(ReadElementValue(reader));
				break;
			case 6:
				property.PropertyType = PropertyType.Bool;
				property.Boolean = XmlConvert.ToBoolean(ReadElementValue(reader));
				break;
			default:
				reader.Skip();
				break;
			}
		}
		// Moves past the property's end tag so the caller's loop continues with the next sibling.
		reader.Read();
	}

	internal void ReadRelationships(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			throw new XmlException(RecordTableEnumerator.b("", 7));
		}
		// Only the node directly after the root's start tag is checked by name, so the expected
		// child must come right after it.
		reader.Read();
		string localName = reader.LocalName;
		if (localName == null)
		{
			throw new XmlException(RecordTableEnumerator.b("", 7));
		}
		if (localName == RecordTableEnumerator.b("", 7))
		{
			ReadExternNames(reader, relations);
			return;
		}
		if (localName == RecordTableEnumerator.b("", 7))
		{
			ReadExternalBookRelation(reader, relations);
			return;
		}
		throw new XmlException(RecordTableEnumerator.b("", 7));
	}

	private void ReadExternalBookRelation(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 19))
		{
			throw new XmlException(RecordTableEnumerator.b("", 19));
		}
		string relationId = null;
		// The relationship id is read as a namespace-qualified attribute and later indexes the
		// relations collection.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19)))
		{
			relationId = reader.Value;
		}
		XlsExternWorkbook externBook = ReadWorksheetExtras(relations, relationId, null);
		int nameIndex = externBook.ExternNames.faj(RecordTableEnumerator.b("", 19));
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19)))
		{
			externBook.ProgramId = reader.Value;
		}
		ExternNameEntry externName = externBook.ExternNames.faj(nameIndex).fav();
		externName.awrq(true);
		externName.awrt(false);
		externName.awrs(true);
		externName.awrw(true);
		externName.awro(false);
		RelationEntry relation = relations[relationId];
		// The relationship target is percent-decoded, so "%20" becomes a space, before a fixed
		// prefix is removed when present.
		string url = Uri.UnescapeDataString(relation.afdn());
		if (url.StartsWith(RecordTableEnumerator.b("", 19)))
		{
			url = url.Substring(RecordTableEnumerator.b("", 19).Length);
		}
		externBook.URL = url;
		// Skip moves the reader past the whole element, whatever children it has.
		reader.Skip();
	}

	private void ReadExternNames(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 13))
		{
			throw new XmlException(RecordTableEnumerator.b("", 13));
		}
		string relationId = null;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13)))
		{
			relationId = reader.Value;
		}
		// externBook stays null until the child that carries the value list is read, so that child
		// must come before the name-list and sheet-name children, which use the workbook.
		List<string> values = null;
		XlsExternWorkbook externBook = null;
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == null)
			{
				throw new XmlException(RecordTableEnumerator.b("", 13));
			}
			if (localName == RecordTableEnumerator.b("", 13))
			{
				// The value list is read first and then passed in when the external workbook is
				// resolved for this relationship id.
				values = ReadValueList(reader);
				externBook = ReadWorksheetExtras(relations, relationId, values);
			}
			else if (localName == RecordTableEnumerator.b("", 13))
			{
				ReadExternBookNameList(reader, externBook);
			}
			else if (localName == RecordTableEnumerator.b("", 13))
			{
				ReadExternSheetNames(reader, externBook);
			}
			else
			{
				// An unexpected child here is an error rather than being skipped, unlike in the
				// property readers.
				throw new XmlException(RecordTableEnumerator.b("", 13));
			}
		}
		// Steps past the container's end tag once all children are handled.
		reader.Read();
	}

	private void ReadExternSheetNames(XmlReader reader, XlsExternWorkbook externBook)
	{
		if (reader.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new XmlException();
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		// Children that are not elements, and elements with other names, are skipped without
		// error.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null && localName == RecordTableEnumerator.b("", 11))
			{
				ReadExternSheetName(reader, externBook);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadExternSheetName(XmlReader reader, XlsExternWorkbook externBook)
	{
		if (reader.LocalName != RecordTableEnumerator.b("", 7))
		{
			throw new XmlException();
		}
		string name = null;
		// name stays null when the attribute is missing and is passed on as null.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 7)))
		{
			name = reader.Value;
		}
		externBook.ExternNames.faj(name);
	}

	private void ReadExternBookNameList(XmlReader reader, XlsExternWorkbook externBook)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (externBook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 5))
		{
			throw new XmlException();
		}
		// A self-closing list has no children; Skip moves past it just as Read would here.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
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
			if (localName != null && localName == RecordTableEnumerator.b("", 5))
			{
				ReadWorksheetExtras(reader, externBook);
			}
			else
			{
				reader.Skip();
			}
		}
		// Here the reader is on the list's end tag, and Skip moves past it just as Read would.
		reader.Skip();
	}
}
