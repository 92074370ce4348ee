/*
 * Parses cache settings elements of a sheet's XML into CacheSettings objects. ReadRecord builds a
 * settings object that it appends to the parse context's record list, while ReadItem builds one
 * that it attaches to a FieldItem. Both decode the element's unprefixed attributes into flags,
 * byte indices, a placement code, a kind code and an optional range, then pass matching child
 * elements to ReadRecordBody. ReadRecordBody walks its own children and hands each matching one to
 * ReadRecordEntry with the same settings object. Each method expects the reader on its start
 * element and leaves it just past the matching end tag.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader3
{
	private void ReadRecord(XmlTextReader xmlReader, ParseContext context)
	{
		CacheSettings settings = new CacheSettings();
		// The settings are added to the list before any attribute is read, so the record stays in
		// context.Records even if parsing throws later.
		context.Records.Add(settings);

		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				// Only attributes with no namespace are considered, so prefixed attributes and
				// namespace declarations are ignored.
				if (xmlReader.NamespaceURI != "")
					continue;

				string name = xmlReader.LocalName;
				if (name == RecordTableEnumerator.b("", 18))
				{
					// The flag is true only when the value equals the looked-up string exactly;
					// any other value, including one with different casing, gives false.
					settings.SetFirstFlag(xmlReader.Value == RecordTableEnumerator.b("", 18));
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					// The parsed short is narrowed to a byte without a range check, so 300 becomes
					// 44 (300 - 256).
					settings.FieldIndex = (byte)CodeMapper.ParseInvariantShort(xmlReader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					// The placement codes are the single bits 2, 4, 1 and 8; a value that matches
					// none of the strings leaves the placement unset.
					if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetPlacement(2);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetPlacement(4);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetPlacement(1);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetPlacement(8);
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					settings.SecondFlag = xmlReader.Value == RecordTableEnumerator.b("", 18);
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					settings.SetThirdFlag(xmlReader.Value == RecordTableEnumerator.b("", 18));
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					settings.PositionIndex = (byte)CodeMapper.ParseInvariantShort(xmlReader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					settings.SetFourthFlag(xmlReader.Value == RecordTableEnumerator.b("", 18));
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					settings.SetFifthFlag(xmlReader.Value == RecordTableEnumerator.b("", 18));
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					settings.SetSixthFlag(xmlReader.Value == RecordTableEnumerator.b("", 18));
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					// Each bound of the parsed range is narrowed to a byte, and SetHasRange
					// records that the four bounds were supplied.
					CellRange4 range = CodeMapper.ParseRange(xmlReader.Value);
					settings.RangeFirstRow = (byte)range.FirstRow;
					settings.RangeLastRow = (byte)range.LastRow;
					settings.RangeFirstColumn = (byte)range.FirstColumn;
					settings.RangeLastColumn = (byte)range.LastColumn;
					settings.SetHasRange(true);
				}
				else if (name == RecordTableEnumerator.b("", 18))
				{
					// Kind codes run from 6 down to 0; a value that matches none of the strings
					// calls no setter.
					if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetKind(6);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetKind(5);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetKind(4);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetKind(3);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetKind(2);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetKind(1);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 18))
						settings.SetKind(0);
				}
			}
			// Moves the reader from the last attribute back to the element node, which the
			// IsEmptyElement check and Read below depend on.
			xmlReader.MoveToElement();
		}

		// A self-closing element has no children and no end tag, so Skip alone moves past it.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}

		// Read steps into the element's content, and the loop then handles children until the
		// element's end tag.
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace, comments and processing instructions, so the checks
			// below see a content node.
			xmlReader.MoveToContent();
			// The namespace test compares references, so it matches only when mainNamespace is the
			// same string instance the reader returns, such as one taken from the reader's
			// NameTable; any other child is skipped whole.
			if (xmlReader.NodeType == XmlNodeType.Element
				&& object.ReferenceEquals(xmlReader.NamespaceURI, mainNamespace)
				&& xmlReader.LocalName == RecordTableEnumerator.b("", 18))
				ReadRecordBody(xmlReader, settings);
			else
				xmlReader.Skip();
		}
		// Consumes the end tag so the caller resumes at the next sibling.
		xmlReader.ReadEndElement();
	}

	private void ReadRecordBody(XmlTextReader xmlReader, CacheSettings settings)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}

		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			// Unlike the two outer readers, this check ignores the child's namespace and tests
			// LocalName before NodeType.
			if (xmlReader.LocalName == RecordTableEnumerator.b("", 11)
				&& xmlReader.NodeType == XmlNodeType.Element)
				ReadRecordEntry(xmlReader, settings);
			else
				xmlReader.Skip();
		}
		xmlReader.ReadEndElement();
	}

	private void ReadItem(XmlTextReader xmlReader, FieldItem item)
	{
		CacheSettings settings = new CacheSettings();
		// Here the settings belong to the given item rather than to the context's record list.
		item.Settings = settings;

		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.NamespaceURI != "")
					continue;

				string name = xmlReader.LocalName;
				if (name == RecordTableEnumerator.b("", 10))
				{
					settings.SetFirstFlag(xmlReader.Value == RecordTableEnumerator.b("", 10));
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					settings.FieldIndex = (byte)CodeMapper.ParseInvariantShort(xmlReader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetPlacement(2);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetPlacement(4);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetPlacement(1);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetPlacement(8);
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					settings.SecondFlag = xmlReader.Value == RecordTableEnumerator.b("", 10);
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					settings.SetThirdFlag(xmlReader.Value == RecordTableEnumerator.b("", 10));
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					settings.PositionIndex = (byte)CodeMapper.ParseInvariantShort(xmlReader.Value);
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					settings.SetFourthFlag(xmlReader.Value == RecordTableEnumerator.b("", 10));
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					settings.SetFifthFlag(xmlReader.Value == RecordTableEnumerator.b("", 10));
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					settings.SetSixthFlag(xmlReader.Value == RecordTableEnumerator.b("", 10));
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					CellRange4 range = CodeMapper.ParseRange(xmlReader.Value);
					settings.RangeFirstRow = (byte)range.FirstRow;
					settings.RangeLastRow = (byte)range.LastRow;
					settings.RangeFirstColumn = (byte)range.FirstColumn;
					settings.RangeLastColumn = (byte)range.LastColumn;
					settings.SetHasRange(true);
				}
				else if (name == RecordTableEnumerator.b("", 10))
				{
					// Only kinds 6 down to 3 are recognized here, fewer than ReadRecord accepts.
					if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetKind(6);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetKind(5);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetKind(4);
					else if (xmlReader.Value == RecordTableEnumerator.b("", 10))
						settings.SetKind(3);
				}
			}
			xmlReader.MoveToElement();
		}

		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}

		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			// Matching children are read by the same ReadRecordBody that records use, which fills
			// in this item's settings.
			if (xmlReader.NodeType == XmlNodeType.Element
				&& object.ReferenceEquals(xmlReader.NamespaceURI, mainNamespace)
				&& xmlReader.LocalName == RecordTableEnumerator.b("", 10))
				ReadRecordBody(xmlReader, settings);
			else
				xmlReader.Skip();
		}
		xmlReader.ReadEndElement();
	}
}
