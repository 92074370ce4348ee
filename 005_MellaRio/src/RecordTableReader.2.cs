/*
 * Reads an XML document into the extension list taken from the table's context. ReadTable checks
 * the root element with ReadStart and then walks its children. At level 1 every child element is
 * read as a record, while at other levels only children with a matching local name are read.
 * ReadRecord turns each non-empty child of a record into an ExtensionElement holding its
 * namespace, local name and inner XML.
 */
using System.Xml;

internal partial class RecordTableReader
{
	private RecordTable2 table;
	private string namespaceName;
	private string rootName;
	private ExtensionList records;

	internal RecordTableReader(RecordTable2 table)
	{
		this.table = table;
		records = this.table.Context.GetExtensions();
	}

	internal ExtensionList Records
	{
		get
		{
			return records;
		}
	}

	internal bool ReadTable(XmlTextReader reader, int level)
	{
		if (!ReadStart(reader, level))
		{
			return false;
		}
		// An empty root has no children to read, so this returns false even when the start
		// matched.
		if (reader.IsEmptyElement)
		{
			return false;
		}
		reader.Read();
		// The loop stops on the root's end tag and leaves it unconsumed.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (level == 1)
				{
					ReadRecord(reader);
				}
				else if (reader.LocalName == "")
				{
					ReadRecord(reader);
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
		return true;
	}

	internal void ReadRecord(XmlTextReader reader)
	{
		ExtensionElement element;

		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				// Empty child elements are skipped, so they never become extensions.
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					element = new ExtensionElement(records);
					element.NamespaceUri = reader.NamespaceURI;
					element.SetLocalName(reader.LocalName);
					// ReadInnerXml moves past the child's end tag, so no extra Read is needed
					// before the next iteration.
					element.SetInnerXml(reader.ReadInnerXml());
					records.Add(element);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// This consumes the record's end tag, so the caller's loop resumes at the next sibling.
		reader.ReadEndElement();
	}

	private bool ReadStart(XmlTextReader reader, int level)
	{
		XmlNameTable nameTable;

		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		nameTable = reader.NameTable;
		// Adding the names to the reader's NameTable lets the namespace test below compare by
		// reference.
		namespaceName = nameTable.Add("");
		rootName = nameTable.Add("");
		reader.MoveToContent();
		if (reader.NodeType == XmlNodeType.Element
			&& object.ReferenceEquals(reader.NamespaceURI, namespaceName)
			&& reader.LocalName == "")
		{
			return true;
		}
		// A root that does not match is still accepted at level 1, while other levels report
		// failure.
		return level == 1;
	}
}
