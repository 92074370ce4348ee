/*
 * Reads an XML document of rows and cells into a grid of object arrays, and also defines an
 * attribute describing array field dimensions, a four-byte chart legend record and a slot that
 * remembers whether a token was assigned. ReadRecord checks the root element through
 * ReadRootElement, then passes each matching row element to ReadRow with a running row index.
 * ReadRow converts each cell's attribute and stores it only where CanSetCell finds room, so extra
 * rows or cells are read past without being stored. LegendRecord reads and writes the same two
 * 16-bit words, with two flag bits also kept in separate fields.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlRecordReader
{
	#region Private Fields

	private SheetContext m_context;
	private CellAddress m_address;
	private string m_namespaceUri;
	private string m_defaultNamespace;
	private Workbook m_workbook;
	private spr᷆ m_version;
	private RecordTable m_recordTable;
	#endregion
	#region Constructor
	internal XmlRecordReader(SheetContext workbook, CellAddress ds, string defNamespace, spr᷆ version)
	{
		m_context = workbook;
		m_defaultNamespace = defNamespace;
		m_recordTable = workbook.wiw.oku().ᜪ();

		m_address = ds;
		m_workbook = workbook.wiw;
		m_version = version;
	}
	#endregion
	#region Methods

	internal void ReadRecord(XmlTextReader reader)
	{
		int rowIndex = 0;
		// With no grid, rows are still parsed but nothing is stored, since CanSetCell then returns
		// false.
		if (m_address.ᜋ != null)
			m_address.ᜋ.ᜁ();
		ReadRootElement(reader);
		// An empty root element has no children, so reading further would move past the document's
		// content.
		if (reader.IsEmptyElement)
			return;
		reader.Read();
		// Nodes that are not row elements are skipped whole, and rowIndex counts only row elements
		// that were handed to ReadRow.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 19) &&
				reader.NodeType == XmlNodeType.Element)
			{
				ReadRow(reader, rowIndex);
				rowIndex++;
			}
			else
				reader.Skip();
		}
	}

	/// <summary>
	/// Example: for a grid of 3 rows of 5 cells, row 3 or column 5 gives false, while row 2, column
	/// 4 gives true.
	/// </summary>
	private bool CanSetCell(int rowIndex, int column)
	{
		return m_address.ᜋ != null &&
			rowIndex < m_address.ᜋ.ise.Count &&
			column < ((object[])m_address.ᜋ.ise[rowIndex]).Length;
	}

	private void ReadRow(XmlTextReader reader, int rowIndex)
	{
		// The column advances only when a cell was stored, so once a row's array is full the later
		// cells of that row are ignored.
		int column = 0;
		// Skip moves past the empty row element, so the caller's loop continues at the next
		// sibling.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 8) &&
				reader.NodeType == XmlNodeType.Element)
			{
				reader.GetAttribute(RecordTableEnumerator.b("", 8));
				if (CanSetCell(rowIndex, column))
				{
					((object[])m_address.ᜋ.ise[rowIndex])[column] =
						ValueConverter2.ᝌ(reader.GetAttribute(RecordTableEnumerator.b("", 8)));
					column++;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) &&
				reader.NodeType == XmlNodeType.Element)
			{
				if (CanSetCell(rowIndex, column))
				{
					((object[])m_address.ᜋ.ise[rowIndex])[column] =
						reader.GetAttribute(RecordTableEnumerator.b("", 8));
					column++;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) &&
				reader.NodeType == XmlNodeType.Element)
			{
				if (CanSetCell(rowIndex, column))
				{
					string s = reader.GetAttribute(RecordTableEnumerator.b("", 8));
					// Text accepted by ᜉ is converted with ᝍ; any other text stores the integer 0
					// in the cell.
					if (TextHelper.ᜉ(s))
						((object[])m_address.ᜋ.ise[rowIndex])[column] = ValueConverter2.ᝍ(s);
					else
						((object[])m_address.ᜋ.ise[rowIndex])[column] = 0;
					column++;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) &&
				reader.NodeType == XmlNodeType.Element)
			{
				if (CanSetCell(rowIndex, column))
				{
					((object[])m_address.ᜋ.ise[rowIndex])[column] =
						Convert.ToDateTime(reader.GetAttribute(RecordTableEnumerator.b("", 8)));
					column++;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) &&
				reader.NodeType == XmlNodeType.Element)
			{
				if (CanSetCell(rowIndex, column))
				{
					((object[])m_address.ᜋ.ise[rowIndex])[column] =
						reader.GetAttribute(RecordTableEnumerator.b("", 8)) ==
						RecordTableEnumerator.b("", 8);
					column++;
				}
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) &&
				reader.NodeType == XmlNodeType.Element)
			{
				if (CanSetCell(rowIndex, column))
				{
					((object[])m_address.ᜋ.ise[rowIndex])[column] = null;
					column++;
				}
			}
			// Skip moves past the current node and its subtree, so the loop sees the next sibling
			// or the row's end tag.
			reader.Skip();
		}
		// Consuming the row's end tag lets ReadRecord continue with the row's next sibling.
		reader.ReadEndElement();
	}

	private void ReadRootElement(XmlTextReader reader)
	{
		// Only significant whitespace is reported, and with no resolver no external resources are
		// fetched.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.XmlResolver = null;
		reader.MoveToContent();
		string namespaceUri = reader.NamespaceURI;
		// The namespace is checked before the element name, and the rejected namespace is appended
		// to the exception message.
		if (!ValueConverter2.ᝰ(namespaceUri))
		{
			throw new FormulaException(ErrorCode.ᜆ, RecordTableEnumerator.b("", 13) + namespaceUri);
		}
		if (reader.NodeType != XmlNodeType.Element ||
			reader.LocalName != RecordTableEnumerator.b("", 13))
		{
			throw new ApplicationException(RecordTableEnumerator.b("", 13));
		}
		XmlNameTable nameTable = reader.NameTable;
		// The stored namespace is the name table's shared instance of the string.
		m_namespaceUri = nameTable.Add(namespaceUri);
	}
	#endregion
}
/// <summary>
/// Only the rank-only constructor limits rank to 1 through 3. The indexer falls back to Rank when
/// there is no dimension list or the index is out of range; for example, with dimensions {4, 7},
/// this[1] gives 7 and this[5] gives the default rank 1.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
internal sealed class DimensionsAttribute : Attribute
{
	int m_rank = 1;
	int[] m_dimensions;
	Type m_elementType;

	private DimensionsAttribute() { }

	public DimensionsAttribute(int rank)
	{
		if (rank < 1 || rank > 3) { throw new ArgumentOutOfRangeException(); }
		m_rank = rank;
		m_elementType = typeof(FieldBaseType);
	}

	public DimensionsAttribute(params int[] dimensions) :
		this(typeof(FieldBaseType), dimensions) { }

	public DimensionsAttribute(Type elementType, params int[] dimensions)
	{
		m_dimensions = new int[dimensions.Length];
		// Copying keeps later changes to the caller's array out of the attribute.
		dimensions.CopyTo(m_dimensions, 0);
		m_elementType = elementType;
	}

	public DimensionsAttribute(Type elementType, int rank)
	{
		m_elementType = elementType;
		m_rank = rank;
	}

	public int Rank
	{
		get { return m_rank; }
	}

	public int this[int index]
	{
		get
		{
			if (m_dimensions == null) { return Rank; }
			if (index >= m_dimensions.Length) { return Rank; }
			if (index < 0) { return Rank; }
			return m_dimensions[index];
		}
	}

	public Type ElementType
	{
		get { return m_elementType; }
	}

	public int DimensionCount
	{
		get
		{
			if (m_dimensions == null) { return 0; }
			return m_dimensions.Length;
		}
	}
}


[Record(TBIFFRecord.ChartLegendxn)]
[CLSCompliant(false)]
internal class LegendRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// A newly built record starts with legend index 0xffff until it is set or parsed.
	/// </summary>
	[Field(0, 2)] ushort m_legendIndex = 0xffff;
	[Field(2, 2)] ushort m_flags;
	int IRecordStorage.GetStoreSize(ExcelVersion version)
	{
		return GetStoreSize(version);
	}

	const int RecordSize = 4;

	public ushort LegendIndex
	{
		get { return m_legendIndex; }
		set
		{
			if (value != m_legendIndex)
			{
				m_legendIndex = value;
			}
		}
	}

	public ushort Flags
	{
		get { return m_flags; }
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_legendIndex = provider.ReadUInt16(offset);
		m_flags = provider.ReadUInt16(offset + 2);
		// Bits 0 and 1 of the second word are read both into m_flags and into the two separate
		// booleans.
		m_isVisible = provider.ReadBit(offset + 2, 0);
		m_isOverlay = provider.ReadBit(offset + 2, 1);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		// Masking keeps only the low two bits, so flags 0x00F5 become 0x0001; the two booleans are
		// then written into bits 0 and 1.
		m_flags &= 3;
		provider.WriteUInt16(offset, m_legendIndex);
		provider.WriteUInt16(offset + 2, m_flags);
		provider.WriteBit(offset + 2, m_isVisible, 0);
		provider.WriteBit(offset + 2, m_isOverlay, 1);
		// The recorded length is always the fixed four bytes that GetStoreSize reports.
		m_iLength = RecordSize;
	}

	[Field(2, 0, TFieldType.Bit)] bool m_isVisible;
	public bool IsVisible
	{
		get { return m_isVisible; }
	}

	public void SetIsVisible(bool value)
	{
		m_isVisible = value;
	}

	[Field(2, 1, TFieldType.Bit)] bool m_isOverlay;
	public bool IsOverlay
	{
		get { return m_isOverlay; }
	}

	public void SetIsOverlay(bool value)
	{
		m_isOverlay = value;
	}

	public override int GetStoreSize(ExcelVersion version) { return RecordSize; }

	public LegendRecord() : base() { }
	public LegendRecord(System.IO.Stream stream, out int itemSize) :
		base(stream, out itemSize) { }
	public LegendRecord(int size) : base(size) { }
}

/// <summary>
/// Assign stores the token and marks the slot as set, while SetValue only replaces the token, so
/// IsSetFor stays false until Assign is called. IsSetFor returns the flag whatever context is
/// passed.
/// </summary>
internal class CellValueSlot
{
	Token m_value;
	bool m_isSet = false;
	public bool IsSetFor(ParseContext context)
	{
		return m_isSet;
	}

	public Token Value
	{
		get
		{
			return m_value;
		}
	}

	internal void SetValue(Token value)
	{
		m_value = value;
	}

	public void Assign(ParseContext context, Token value)
	{
		m_isSet = true;
		m_value = value;
	}
}
