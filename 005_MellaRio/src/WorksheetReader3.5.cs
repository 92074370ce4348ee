/*
 * Reads worksheet record descriptions from XML with an XmlTextReader and turns each one into a
 * CellData that is registered through asek.rpy().mkp before its children are read.
 * ReadOptionalRecord and ReadRecordEntry walk the child elements of one record and dispatch on
 * each local name; ReadRecordFields and ReadElementGroup read nested blocks. Each record ends up
 * in asel with its joined text, and asek.rpf then receives the record's akux() value. Each method
 * expects the reader on the record's start element and leaves it past the matching end element.
 */
using System.Text;
using System.Xml;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
	private void ReadOptionalRecord(XmlTextReader reader, bool enabled)
	{
		// The record is registered with the collection before its children are read, so the
		// BorderOptions branch below can attach borders to a record that is already known.
		CellData record = new CellData(asek.rpy());
		asek.rpy().mkp(record);
		// Group is only a provisional kind; the final kind is chosen after the loop, once every
		// child element has been read.
		record.akuy(TokenKind5.Group);
		if (enabled)
			record.akuy(TokenKind5.GroupEnabled);
		string kindText = RecordTableEnumerator.b("", 7);
		StringBuilder builder = new StringBuilder(20);
		reader.Read();
		// Every branch must consume its current node, by Skip or by a reader helper; a branch that
		// left the reader in place would repeat forever.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent steps over whitespace and comments; any other non-element content,
			// such as text, is skipped by the first branch.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				// Skip other nodes
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				kindText = ReadValueOrElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string flagText = ReadValueOrElement(reader);
				// A null result leaves the flag unchanged; any text other than the compared string
				// sets it to true.
				if (flagText != null)
					record.akvs(flagText != RecordTableEnumerator.b("", 7));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				ReadElement(reader, record);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				// The flag is set even when the group holds no matching child, because the bool
				// result of ReadElementGroup is ignored.
				record.akvk(true);
				ReadElementGroup(reader, record.akwi());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				record.akve(true);
				ReadElementGroup(reader, record.akwj());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				record.akup(true);
				ReadRecordFields(reader, record);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string text = ReadValueOrElement(reader);
				if (text != null)
				{
					// The separator goes only between pieces: "a" then "b" gives "a", separator,
					// "b".
					if (builder.Length > 0)
						builder.Append(RecordTableEnumerator.b("", 7));
					builder.Append(text);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7) && !reader.IsEmptyElement)
			{
				BorderOptions border = new BorderOptions(asek, asek);
				ReadAnchorProperties(reader, border, null);
				asek.rpz().aksx(record, border);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string value = ReadValueOrElement(reader);
				if (value != null)
					asek.rpf(CodeTranslator.anin(value));
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();

		// isDefault stays true unless some cell points at this record, has a non-null aule() and a
		// Custom format; the loop stops at the first such cell.
		bool isDefault = true;
		CellCollection cells = asek.rpz();
		for (int index = 0; index < cells.Count; index++)
		{
			CellRecord3 cell = cells.aksv(index);
			if (cell.aujl() == record && cell.aule() != null && cell.aulf() == CellFormatKind.Custom)
			{
				isDefault = false;
				break;
			}
		}

		// An enabled record keeps GroupEnabled and ignores kindText and isDefault.
		if (enabled)
			record.akuy(TokenKind5.GroupEnabled);
		else
			record.akuy(CodeTranslator.ParseToken(isDefault, kindText));
		asel.Add(record, builder.ToString());
		asek.rpf(record.akux());
	}

	private void ReadRecordFields(XmlTextReader reader, CellData record)
	{
		// An empty element has no end tag, so ReadEndElement would throw; Skip consumes it whole.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				string value = ReadValueOrElement(reader);
				if (value != null)
					record.akvt(CodeTranslator.anin(value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				ReadValueElement(reader, record.akvi().abdg());
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 7))
			{
				ReadValueElement(reader, record.akvo().abdg());
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Returns true when at least one non-empty child with the matching name was read; empty
	/// matching children are skipped without counting.
	/// </summary>
	private bool ReadElementGroup(XmlTextReader reader, DataLabelCollection labels)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return false;
		}
		bool found = false;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element
				&& reader.LocalName == RecordTableEnumerator.b("", 16)
				&& !reader.IsEmptyElement)
			{
				ReadShapeElement(reader, labels);
				found = true;
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return found;
	}

	private void ReadRecordEntry(XmlTextReader reader, bool enabled)
	{
		CellData record = new CellData(asek.rpy());
		asek.rpy().mkp(record);
		record.akuy(TokenKind5.Entry);
		// These three values stay at their defaults unless the matching child appears; statusText
		// is replaced only by a non-null value.
		string firstText = RecordTableEnumerator.b("", 13);
		string secondText = RecordTableEnumerator.b("", 13);
		string statusText = RecordTableEnumerator.b("", 13);
		StringBuilder builder = new StringBuilder(20);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				firstText = ReadValueOrElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				secondText = ReadValueOrElement(reader);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				string flagText = ReadValueOrElement(reader);
				if (flagText != null)
					record.akvs(flagText != RecordTableEnumerator.b("", 13));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				ReadElement(reader, record);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				string value = ReadValueOrElement(reader);
				if (value != null)
					record.akvm(CodeTranslator.anin(value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				string value = ReadValueOrElement(reader);
				if (value != null)
					record.akvt(CodeTranslator.anin(value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				string value = ReadValueOrElement(reader);
				if (value != null)
					asek.rpf(CodeTranslator.anin(value));
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				string text = ReadValueOrElement(reader);
				if (text != null)
				{
					if (builder.Length > 0)
						builder.Append(RecordTableEnumerator.b("", 13));
					builder.Append(text);
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				string value = ReadValueOrElement(reader);
				if (value != null)
					statusText = value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13) && !reader.IsEmptyElement)
			{
				BorderOptions border = new BorderOptions(asek, asek);
				ReadAnchorProperties(reader, border, null);
				asek.rpz().aksx(record, border);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 13))
			{
				// akvi(true) is set after the group is read, whether or not the group held any
				// child.
				ReadElementGroup(reader, record.akwh());
				record.akvi(true);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();

		// Classification waits until after the loop because the child elements it depends on may
		// come in any order.
		record.akur(CodeTranslator.Classify(firstText, secondText, enabled, statusText));
		if (enabled && statusText != null)
		{
			// A NodeState is created when none exists, so ApplyStatus always has a target.
			if (record.akuq() == null)
				record.akur(new NodeState(record));
			record.akuq().ApplyStatus(CodeTranslator.anjh(statusText));
		}
		asel.Add(record, builder.ToString());
		asek.rpf(record.akux());
	}
}
