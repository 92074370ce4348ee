/*
 * Streams a col element out of an XmlTextReader into the column list taken from the record table,
 * without building a document tree. TryReadRecord checks the start element through
 * ReadStartReader, then hands each col child to ReadRecordBody. ReadRecordBody uses the child's
 * xmlns attribute to choose between filling the list's shared strList and matching named columns.
 * A named column gets its calculated formula and, under extLst, a hierarchy string and intList
 * values. Each reading method starts on an element's start tag and leaves the reader just past its
 * end, so the callers' loops can go on to the next sibling.
 */
using System;
using System.Xml;

internal partial class XmlRecordReader2
{
	private RecordTable2 table;
	/// <summary>
	/// Set by ReadStartReader to the name table's shared copy, so the namespace check can compare
	/// by reference.
	/// </summary>
	private string namespaceURI;
	private string nodeLocalName;
	/// <summary>
	/// Column list fetched once at construction; every parsed value goes into it or into one of its
	/// columns.
	/// </summary>
	ExtensionList column;

	internal ExtensionList CT_TableColumns
	{
		get { return column; }
	}

	internal XmlRecordReader2(RecordTable2 table)
	{
		this.table = table;
		column = table.Table.GetColumns();
	}

	internal bool TryReadRecord(XmlTextReader reader)
	{
		if (!ReadStartReader(reader))
			return false;
		// An empty record has no children, so it reports false and leaves the reader on that
		// element.
		if (reader.IsEmptyElement)
			return false;
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			if (reader.LocalName != "col")
			{
				reader.Skip();
				continue;
			}
			ReadRecordBody(reader);
		}
		// The reader stays on the record's end tag rather than moving past it.
		return true;
	}

	internal void ReadSheetItem(XmlTextReader reader, CT_TableColumn col)
	{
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
				continue;
			}

			if (reader.LocalName != "x")
			{
				reader.Skip();
				continue;
			}

			// Each x child overwrites the hierarchy, so the last one read is kept.
			col.hierarchy = reader.GetAttribute("x");
			ReadValueList(reader, col);
		}
		reader.ReadEndElement();
	}

	internal void ReadValueList(XmlTextReader reader, CT_TableColumn col)
	{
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
				continue;
			}

			if (reader.LocalName != "v")
			{
				reader.Skip();
				continue;
			}

			col.intList.Add(reader.GetAttribute("v"));
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	internal void ReadInnerXmlValue(XmlTextReader reader, CT_TableColumn col)
	{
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
				continue;
			}

			if (reader.LocalName == "extLst")
			{
				ReadSheetItem(reader, col);
				continue;
			}

			if (reader.LocalName == "calculatedColumnFormula")
			{
				// ReadInnerXml returns the content as markup and moves past the element, so no
				// Skip is needed before the loop continues.
				col.calculatedColumnFormula = reader.ReadInnerXml();
				continue;
			}

			reader.Skip();
		}
		reader.ReadEndElement();
	}

	internal void ReadRecordEntry(XmlTextReader reader)
	{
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
				continue;
			}

			if (reader.LocalName != "name")
			{
				reader.Skip();
				continue;
			}

			string name = reader.GetAttribute("name");
			CT_TableColumn col = column.GetColumn(name);
			// A name with no matching column is skipped together with all its contents.
			if (col == null)
			{
				reader.Skip();
				continue;
			}
			ReadInnerXmlValue(reader, col);
		}
		reader.ReadEndElement();
	}

	internal void ReadValueList(XmlTextReader reader)
	{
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
				continue;
			}

			if (reader.LocalName != "v")
			{
				reader.Skip();
				continue;
			}

			string value = reader.GetAttribute("v");
			column.strList.Add(value);
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	internal void ReadRecordBody(XmlTextReader reader)
	{
		// A child whose xmlns attribute equals "xmlns" is read as a value list for the whole
		// column list; any other child is read as named column entries.
		if (reader.GetAttribute("xmlns").Equals("xmlns"))
		{
			ReadValueList(reader);
			return;
		}
		ReadRecordEntry(reader);
	}

	#region StartReader
	private bool ReadStartReader(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nt = reader.NameTable;
		namespaceURI = nt.Add("xmlns");
		nodeLocalName = nt.Add("col");
		reader.MoveToContent();
		if (reader.NodeType != XmlNodeType.Element)
			return false;
		// Both strings come from the same name table, so reference equality holds exactly when the
		// namespace text matches.
		if (!object.ReferenceEquals(reader.NamespaceURI, namespaceURI))
			return false;
		return reader.LocalName == "col";
	}
	#endregion
}
