/*
 * ByteBuffer wraps a byte array and reports a Length of 0 when no array is set. CellEntry4 keeps a
 * cell's value and label both in its own fields and in the first row of a RecordTable2 that it
 * builds from the cursor when it is constructed. Value reads element 0 of a List row, or the
 * decoded text of a Text row. Label reads only element 1 of a List row. Setters write through to
 * the row when its kind matches and always update the local field, which the getters fall back to
 * for other kinds or when there is no table.
 */
using System;

/// <summary>
/// Holds a byte array.
/// </summary>
internal partial class ByteBuffer
{
	private byte[] m_data;

	internal byte[] Data
	{
		get { return m_data; }
		set { m_data = value; }
	}

	internal int Length
	{
		get
		{
			if (Data != null)
			{
				return Data.Length;
			}
			return 0;
		}
	}

	public ByteBuffer()
	{
	}
}

/// <summary>
/// A cell entry whose value and label are kept in step with its record table.
/// </summary>
internal class CellEntry4
{
	internal int rowIndex;
	internal BitFlag flags;
	internal int columnIndex;
	internal int sheetIndex;
	internal int linkIndex;
	internal RecordTable2 table;
	internal string cellValue;
	internal string label;
	internal int cacheIndex;
	internal string sourceName;

	internal CellEntry4(ArrayCursor cursor)
	{
		// Both stay -1 until they are assigned through LinkIndex or CacheIndex.
		linkIndex = -1;
		cacheIndex = -1;
		// The table receives this entry as well as the cursor, so Table is non-null unless the
		// field is later reassigned.
		table = new RecordTable2(cursor, this);
		table.Name = "CellTable";
	}

	public RecordTable2 Table
	{
		get { return table; }
	}

	public BitFlag Flags
	{
		get { return flags; }
	}

	public int RowIndex
	{
		get { return rowIndex; }
	}

	public string Value
	{
		get
		{
			RecordTable2 recordTable = Table;
			if (recordTable == null)
			{
				return cellValue;
			}
			// Assumes the table has at least one row and only ever reads or writes the first one.
			var item = recordTable.Rows[0];
			RecordKind kind = item.Kind;
			if (kind == RecordKind.List)
			{
				RecordValueList values = (RecordValueList)item.Data;
				RecordValue first = values[0];
				return first.Value.ToString();
			}
			if (kind == RecordKind.Text)
			{
				TextRecord text = (TextRecord)item.Data;
				return ValueConverter2.DecodeText(text.Text);
			}
			return cellValue;
		}
		set
		{
			RecordTable2 recordTable = Table;
			if (recordTable != null)
			{
				var item = recordTable.Rows[0];
				RecordKind kind = item.Kind;
				if (kind == RecordKind.List)
				{
					RecordValueList values = (RecordValueList)item.Data;
					RecordValue first = values[0];
					first.Value = (object)value;
				}
				else if (kind == RecordKind.Text)
				{
					TextRecord text = (TextRecord)item.Data;
					// EncodeText is the counterpart of the DecodeText call in the getter, so a set
					// followed by a get round-trips through the row's text.
					text.Text = ValueConverter2.EncodeText(value);
				}
			}
			// Updated even when the row was written, so the fallback in the getter matches the
			// last value set.
			cellValue = value;
		}
	}

	public string Label
	{
		get
		{
			RecordTable2 recordTable = Table;
			if (recordTable == null)
			{
				return label;
			}
			var item = recordTable.Rows[0];
			RecordKind kind = item.Kind;
			if (kind != RecordKind.List)
			{
				return label;
			}
			RecordValueList values = (RecordValueList)item.Data;
			// A list with a single element has no label slot; for example, a list [v, l] returns
			// l, while [v] returns the stored field.
			if (values.Count <= 1)
			{
				return label;
			}
			RecordValue second = values[1];
			return second.Value.ToString();
		}
		set
		{
			RecordTable2 recordTable = Table;
			if (recordTable != null)
			{
				var item = recordTable.Rows[0];
				RecordKind kind = item.Kind;
				if (kind == RecordKind.List)
				{
					RecordValueList values = (RecordValueList)item.Data;
					// For a one-element list the row is left untouched and only the field below
					// keeps the label.
					if (values.Count > 1)
					{
						RecordValue second = values[1];
						second.Value = (object)value;
					}
				}
				else if (kind == RecordKind.Text)
				{
					TextRecord text = (TextRecord)item.Data;
					// A Text row has a single text, so setting Label here also changes what Value
					// returns.
					text.Text = ValueConverter2.EncodeText(value);
				}
			}
			label = value;
		}
	}

	public int SheetIndex
	{
		get { return sheetIndex; }
		set { sheetIndex = value; }
	}

	public int CacheIndex
	{
		get { return cacheIndex; }
		set { cacheIndex = value; }
	}

	public string SourceName
	{
		get { return sourceName; }
		set { sourceName = value; }
	}

	public int LinkIndex
	{
		get { return linkIndex; }
		set { linkIndex = value; }
	}
}
