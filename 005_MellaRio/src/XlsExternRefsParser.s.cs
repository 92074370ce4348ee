/*
 * Reads XML workbook parts into the workbook model: custom document properties go into the
 * workbook's custom properties collection, and external-link parts become extern workbook objects
 * whose targets come from a relations collection. Each reader method checks that the reader sits
 * on its expected element before consuming it, and most leave the reader past that element so the
 * caller's loop can look at the next sibling. ReadExternalReferences dispatches on the root's
 * first child to either the multi-part form or the single-book form. In the multi-part form the
 * sheet-name list creates the extern workbook, and the link-body and name children then attach to
 * that object.
 */
using Spire.CompoundFile.XLS;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlParser
{
	public void ReadDocumentProperties(XmlReader reader)
	{
		// This value is the second argument to every string lookup in this method.
		int num = 18;
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, num));
		}
		// Moves past the XML declaration, whitespace and comments so that the root name check runs
		// on an element node.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != FilePassRecord.GetString(34814, num))
		{
			throw new XmlException(FilePassRecord.GetString(24345, num) + reader.LocalName);
		}
		// An empty root has no children, so the custom properties stay as they were.
		if (reader.IsEmptyElement)
		{
			return;
		}
		CustomPropertiesCollection customProperties = (CustomPropertiesCollection)workbook.CustomDocumentProperties;
		// Steps from the root start tag to its first child; the loop stops at the root's end tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				// For a text or whitespace node, Skip moves forward by one node.
				reader.Skip();
			}
			else if (reader.LocalName == FilePassRecord.GetString(12948, num))
			{
				// ReadDocumentProperty consumes the whole child, including its end tag.
				ReadDocumentProperty(reader, customProperties);
			}
		}
	}

	public void ReadDocumentProperty(XmlReader reader, CustomPropertiesCollection customProperties)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 7));
		}
		if (customProperties == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 7));
		}
		if (reader.LocalName != FilePassRecord.GetString(12948, 7))
		{
			throw new XmlException(FilePassRecord.GetString(24345, 7) + reader.LocalName);
		}
		XlsDocumentProperty property = null;
		// The attribute value names an existing entry in the collection; if the attribute is
		// absent, property stays null.
		if (reader.MoveToAttribute(FilePassRecord.GetString(12948, 7)))
		{
			property = (XlsDocumentProperty)customProperties.GetProperty(reader.Value);
		}
		// Returns from the attribute to the element so that IsEmptyElement and Read apply to the
		// element itself.
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Read();
					continue;
				}
				string localName = reader.LocalName;
				if (localName != null)
				{
					// The name-to-case table is built once, on first use, and kept in a shared
					// static field; each child name maps to one of cases 0 to 6.
					if (LookupTables.indexes == null)
					{
						Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
						dictionary.Add(FilePassRecord.GetString(34866, 7), 0);
						dictionary.Add(FilePassRecord.GetString(19785, 7), 1);
						dictionary.Add(FilePassRecord.GetString(11161, 7), 2);
						dictionary.Add(FilePassRecord.GetString(3434, 7), 3);
						dictionary.Add(FilePassRecord.GetString(26431, 7), 4);
						dictionary.Add(FilePassRecord.GetString(2179, 7), 5);
						dictionary.Add(FilePassRecord.GetString(10383, 7), 6);
						LookupTables.indexes = dictionary;
					}
					int num;
					if (LookupTables.indexes.TryGetValue(localName, out num))
					{
						// Each case sets the type first and then the value. Because continue
						// bypasses the Skip at the bottom of the loop, ReadElementValue's own
						// movement is the only advance for a recognised child.
						switch (num)
						{
						case 0:
							property.PropertyType = PropertyType.String;
							property.Text = ReadElementValue(reader);
							continue;
						case 1:
							property.PropertyType = PropertyType.AsciiString;
							property.Text = ReadElementValue(reader);
							continue;
						case 2:
							property.PropertyType = PropertyType.DateTime;
							// DateTime.Parse uses the current culture, while the numeric cases
							// below use culture-invariant XmlConvert.
							property.DateTime = DateTime.Parse(ReadElementValue(reader));
							continue;
						case 3:
							property.PropertyType = PropertyType.Double;
							property.Double = XmlConvert.ToDouble(ReadElementValue(reader));
							continue;
						case 4:
							property.PropertyType = PropertyType.Int32;
							property.Int32 = XmlConvert.ToInt32(ReadElementValue(reader));
							continue;
						case 5:
							// Case 5 writes the Integer member, whereas case 4 writes Int32,
							// though both parse the same way.
							property.PropertyType = PropertyType.Int;
							property.Integer = XmlConvert.ToInt32(ReadElementValue(reader));
							continue;
						case 6:
							property.PropertyType = PropertyType.Bool;
							// bool.Parse accepts "True" or "False" in any letter case but throws
							// on "1" or "0".
							property.Boolean = bool.Parse(ReadElementValue(reader));
							continue;
						}
					}
				}
				// An unrecognised child is skipped whole, including its descendants.
				reader.Skip();
			}
		}
		// Moves past the end tag, or past the element itself when it is empty.
		reader.Read();
	}

	internal void ReadExternalReferences(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 18));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != FilePassRecord.GetString(12948, 18))
		{
			throw new XmlException(FilePassRecord.GetString(12948, 18));
		}
		// A single Read moves to the node right after the root start tag. The dispatch below
		// expects that node to be the child element.
		reader.Read();
		string text = reader.LocalName;
		if (text == null)
		{
			throw new XmlException(FilePassRecord.GetString(12948, 18));
		}
		if (text == FilePassRecord.GetString(12948, 18))
		{
			ReadExternalBookEntries(reader, relations);
			return;
		}
		if (text == FilePassRecord.GetString(12948, 18))
		{
			ReadExternalBook(reader, relations);
			return;
		}
		throw new XmlException(FilePassRecord.GetString(12948, 18));
	}

	private void ReadExternalBook(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 16));
		}
		if (reader.LocalName != FilePassRecord.GetString(12948, 16))
		{
			throw new XmlException(FilePassRecord.GetString(12948, 16));
		}
		string text = null;
		// Reads a namespace-qualified attribute; its value, or null when absent, is the key for
		// ResolveExternWorkbook and for the relations lookup below.
		if (reader.MoveToAttribute(FilePassRecord.GetString(12948, 16), FilePassRecord.GetString(12948, 16)))
		{
			text = reader.Value;
		}
		XlsExternWorkbook xlsExternWorkbook = ResolveExternWorkbook(relations, text, null);
		// Adds one extern name; the returned index is used below to reach that same name and set
		// its option flags.
		int index = xlsExternWorkbook.ExternNames.AddName(FilePassRecord.GetString(12948, 16));
		if (reader.MoveToAttribute(FilePassRecord.GetString(12948, 16)))
		{
			xlsExternWorkbook.ProgramId = reader.Value;
		}
		ExternNameOptions options = xlsExternWorkbook.ExternNames.GetNameAt(index).GetOptions();
		options.SetBuiltinName(true);
		options.SetBuiltinNameFunction(false);
		options.SetBuiltinNameEqualToOneIfComment(true);
		options.SetBuiltinNameEqualToThree(true);
		options.SetOle(false);
		RelationEntry relation = relations[text];
		// Percent-escapes in the target are decoded, so "%20" becomes a space. A matching leading
		// prefix is then removed before the result is stored as the URL.
		string text2 = Uri.UnescapeDataString(relation.GetTarget());
		if (text2.StartsWith(FilePassRecord.GetString(12948, 16)))
		{
			text2 = text2.Substring(FilePassRecord.GetString(12948, 16).Length);
		}
		xlsExternWorkbook.URL = text2;
		// Skip moves past the whole element, children included.
		reader.Skip();
	}

	private void ReadExternalBookEntries(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 3));
		}
		if (reader.LocalName != FilePassRecord.GetString(12948, 3))
		{
			throw new XmlException(FilePassRecord.GetString(12948, 3));
		}
		string text = null;
		if (reader.MoveToAttribute(FilePassRecord.GetString(12948, 3), FilePassRecord.GetString(12948, 3)))
		{
			text = reader.Value;
		}
		List<string> sheetNames = null;
		XlsExternWorkbook xlsExternWorkbook = null;
		// After MoveToAttribute the reader sits on an attribute node, so the loop's first pass
		// reads forward into the element's content.
		if (!reader.IsEmptyElement)
		{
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
					throw new XmlException(FilePassRecord.GetString(12948, 3));
				}
				if (localName == FilePassRecord.GetString(12948, 3))
				{
					// The extern workbook stays null until this child is read, so it has to come
					// before the link-body child, because ReadExternalLinkBody throws on a null
					// workbook.
					sheetNames = ReadStringList(reader);
					xlsExternWorkbook = ResolveExternWorkbook(relations, text, sheetNames);
				}
				else if (localName == FilePassRecord.GetString(12948, 3))
				{
					ReadExternalLinkBody(reader, xlsExternWorkbook);
				}
				else if (localName == FilePassRecord.GetString(12948, 3))
				{
					ReadExternalNames(reader, xlsExternWorkbook);
				}
				else
				{
					throw new XmlException(FilePassRecord.GetString(12948, 3));
				}
			}
		}
		// Moves past the closing tag of the entries element.
		reader.Read();
	}

	private void ReadExternalNames(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader.LocalName != FilePassRecord.GetString(12948, 18))
		{
			throw new XmlException();
		}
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
				string localName = reader.LocalName;
				if (localName == null || localName != FilePassRecord.GetString(12948, 18))
				{
					reader.Skip();
					continue;
				}
				// Each matching child adds one extern name, in document order.
				ReadExternalNameRef(reader, externWorkbook);
			}
		}
		reader.Read();
	}

	private void ReadExternalNameRef(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader.LocalName != FilePassRecord.GetString(12948, 4))
		{
			throw new XmlException();
		}
		string text = null;
		if (reader.MoveToAttribute(FilePassRecord.GetString(12948, 4)))
		{
			text = reader.Value;
		}
		// A missing attribute passes null to AddName.
		externWorkbook.ExternNames.AddName(text);
	}

	private void ReadExternalLinkBody(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 17));
		}
		if (externWorkbook == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 17));
		}
		if (reader.LocalName != FilePassRecord.GetString(12948, 17))
		{
			throw new XmlException();
		}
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
				string localName = reader.LocalName;
				if (localName == null || localName != FilePassRecord.GetString(12948, 17))
				{
					reader.Skip();
					continue;
				}
				ReadWorksheetRefs(reader, externWorkbook);
			}
		}
		// Skip leaves the reader after this element, or after its end tag when it has content.
		reader.Skip();
	}

	private void ReadWorksheetRefs(XmlReader reader, XlsExternWorkbook externWorkbook)
	{
		if (reader == null)
		{
			throw new ArgumentException(FilePassRecord.GetString(16475, 11));
		}
		if (externWorkbook == null)
		{
			throw new ArgumentNullException(FilePassRecord.GetString(16475, 11));
		}
		if (reader.LocalName != FilePassRecord.GetString(12948, 11))
		{
			throw new XmlException();
		}
		if (!reader.MoveToAttribute(FilePassRecord.GetString(12948, 11)))
		{
			throw new XmlException();
		}
		// The attribute is an index into the extern workbook's sheet list. For example, with three
		// sheets, 0 to 2 are accepted and 3 throws.
		int index = XmlConvert.ToInt32(reader.Value);
		if (index < 0 || index >= externWorkbook.Worksheets.Count)
		{
			throw new XmlException();
		}
		XlsExternWorksheet xlsExternWorksheet = externWorkbook.Worksheets[index];
		reader.MoveToElement();
		// Returns to the element so that ReadAttributeMap can collect its other attributes into
		// the sheet's AdditionalAttributes.
		xlsExternWorksheet.AdditionalAttributes = ReadAttributeMap(reader, xlsExternWorksheet, null, FilePassRecord.GetString(12948, 11));
	}
}
