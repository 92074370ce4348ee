/*
 * Loads XML records into the object arrays already held in the cache's ᜋ list, one record element
 * per array and one child element per slot. ᜁ first calls ᜋ.ᜁ, then has ReadRoot check the root
 * element's namespace and name before it walks the root's children. It passes each matching child
 * to ReadRecord with a running index. ReadRecord converts attribute text into slots in order, and
 * CanStore drops any record or field that has no slot.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class sprᢆ
{
	private string m_name;

	private sprᯖ m_format;

	private sprᨷ m_cache;

	private asb m_workbook;

	private string m_namespace;

	private spr᷊ m_context;

	private btx m_book;

	internal sprᢆ(btx book, sprᨷ cache, string name, spr᷊ context)
	{
		m_book = book;
		m_name = name;
		m_format = book.wjd.ola().ᜪ();
		m_cache = cache;
		m_workbook = book.wjd;
		m_context = context;
	}

	internal void ᜁ(XmlTextReader reader)
	{
		// Only matching elements advance this index, so skipped nodes do not shift record
		// positions.
		int recordIndex = 0;
		if (m_cache.ᜋ != null)
		{
			m_cache.ᜋ.ᜁ();
		}
		// ReadRoot must run first: its MoveToContent puts the reader on the root, so
		// IsEmptyElement below tests the root.
		ReadRoot(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 18) && reader.NodeType == XmlNodeType.Element)
			{
				ReadRecord(reader, recordIndex);
				recordIndex++;
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// With 2 cached records of 3 slots each, recordIndex 2 or fieldIndex 3 returns false, so
	/// surplus data is read past without error.
	/// </summary>
	private bool CanStore(int recordIndex, int fieldIndex)
	{
		return m_cache.ᜋ != null
			&& recordIndex < m_cache.ᜋ.ism.Count
			&& fieldIndex < ((object[])m_cache.ᜋ.ism[recordIndex]).Length;
	}

	private object[] GetRecord(int recordIndex)
	{
		return (object[])m_cache.ᜋ.ism[recordIndex];
	}

	private void ReadRecord(XmlTextReader reader, int recordIndex)
	{
		// This advances only when a value is stored, so once a record is full its later fields are
		// skipped.
		int fieldIndex = 0;
		if (reader.IsEmptyElement)
		{
			// An empty record has no end tag, so Skip replaces ReadEndElement here.
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NodeType == XmlNodeType.Element)
			{
				reader.GetAttribute(RecordTableEnumerator.b("", 14));
				if (CanStore(recordIndex, fieldIndex))
				{
					GetRecord(recordIndex)[fieldIndex] = bcs.ᝌ(reader.GetAttribute(RecordTableEnumerator.b("", 14)));
					fieldIndex++;
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NodeType == XmlNodeType.Element)
			{
				if (CanStore(recordIndex, fieldIndex))
				{
					GetRecord(recordIndex)[fieldIndex] = reader.GetAttribute(RecordTableEnumerator.b("", 14));
					fieldIndex++;
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NodeType == XmlNodeType.Element)
			{
				if (CanStore(recordIndex, fieldIndex))
				{
					string value = reader.GetAttribute(RecordTableEnumerator.b("", 14));
					// Text that bxf.ᜉ rejects is stored as the int 0 instead of being converted.
					if (bxf.ᜉ(value))
					{
						GetRecord(recordIndex)[fieldIndex] = bcs.ᝍ(value);
					}
					else
					{
						GetRecord(recordIndex)[fieldIndex] = 0;
					}
					fieldIndex++;
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NodeType == XmlNodeType.Element)
			{
				if (CanStore(recordIndex, fieldIndex))
				{
					// Malformed text throws FormatException, and a missing attribute yields
					// DateTime.MinValue.
					GetRecord(recordIndex)[fieldIndex] = Convert.ToDateTime(reader.GetAttribute(RecordTableEnumerator.b("", 14)));
					fieldIndex++;
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NodeType == XmlNodeType.Element)
			{
				if (CanStore(recordIndex, fieldIndex))
				{
					GetRecord(recordIndex)[fieldIndex] = reader.GetAttribute(RecordTableEnumerator.b("", 14)) == RecordTableEnumerator.b("", 14);
					fieldIndex++;
				}
				reader.Skip();
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 14) && reader.NodeType == XmlNodeType.Element)
			{
				if (CanStore(recordIndex, fieldIndex))
				{
					GetRecord(recordIndex)[fieldIndex] = null;
					fieldIndex++;
				}
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		// This consumes the record's closing tag, so the outer loop resumes at the next sibling.
		reader.ReadEndElement();
	}

	private void ReadRoot(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string namespaceUri = reader.NamespaceURI;
		// A namespace that bcs.ᝰ rejects throws xf, with that namespace appended to the message.
		if (!bcs.ᝰ(namespaceUri))
		{
			throw new xf(bsc.ᜆ, RecordTableEnumerator.b("", 11) + namespaceUri);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 11))
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 11));
		}
		XmlNameTable nameTable = reader.NameTable;
		// Adding the URI to the name table gives an atomized instance that can be compared by
		// reference.
		m_namespace = nameTable.Add(namespaceUri);
	}
}
