using System.Collections;

/// <summary>
/// A list of the column ranges of a worksheet.
/// </summary>
class ColumnInfoCollection : CollectionBase
{
	/// <summary>
	/// Default constructor.
	/// </summary>
	internal ColumnInfoCollection()
		: base()
	{
	}
	#region Public

	/// <summary>
	/// Gets the entry at the specified position.
	/// </summary>
	public ColumnInfo2 this[int index]
	{
		get { return (ColumnInfo2)InnerList[index]; }
	}

	/// <summary>
	/// Gets the entry that covers the specified cell reference.
	/// </summary>
	public ColumnInfo2 FindByRange(string name)
	{
		int row;
		int col;

		AddressParser.avfc(name, out row, out col);

		for (int i = 0; i < InnerList.Count; i++)
		{
			ColumnInfo2 info = this[i];
			if (info.amek() != col) continue;
			if (info.amei() > row) continue;
			if (info.amej() < row) continue;
			return info;
		}

		return null;
	}

	/// <summary>
	/// Updates an existing entry with the given index that covers the
	/// start position, or adds a new one. Returns the entry's position.
	/// </summary>
	public int AddRange(int first, int last, int index)
	{
		if (InnerList.Count >= 1024)
			throw new SpreadsheetException(ErrorCode.Value, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));

		ColumnInfo2 info;

		for (int i = 0; i < InnerList.Count; i++)
		{
			info = this[i];

			if (info.amek() != index) continue;
			if (info.amei() > first) continue;
			if (info.amej() < first) continue;

			info.amej(first);
			info.amek(last);
			return i;
		}

		info = new ColumnInfo2(index);
		info.amej(first);
		info.amek(last);
		this.InnerList.Add(info);
		return InnerList.Count - 1;
	}


	/// <summary>
	/// Adds an entry without looking for an existing one.
	/// </summary>
	internal void AddEntry(int first, int last, int index)
	{
		ColumnInfo2 info = new ColumnInfo2(index);
		info.amej(first);
		info.amek(last);
		this.InnerList.Add(info);
	}


	public int AddFullRange(int index)
	{
		return AddRange(0, 1048575, index);
	}

	public int AddSpan(int first, int index)
	{
		return AddRange(0, 1048575, index);
	}

	public int AddFromReference(string name)
	{
		int r1, c1;
		AddressParser.avfc(name, out r1, out c1);
		return AddRange(0, 65535, c1);
	}


	/// <summary>
	/// Copies the entries of another collection.
	/// </summary>
	internal void CopyFrom(ColumnInfoCollection source)
	{
		for (int i = 0; i < source.InnerList.Count; i++)
		{
			ColumnInfo2 info = source[i];
			AddEntry(info.amei(), info.amej(), info.amek());
		}
	}


	public void RemoveAtIndex(int index)
	{
		this.RemoveAt(index);
	}
	#endregion


	/// <summary>
	/// Shifts the entries at or after the insert point, and removes
	/// the ones that lie in a deleted area.
	/// </summary>
	internal void InsertColumns(int start, int count)
	{
		ColumnInfo2 info;
		for (int i = 0; i < InnerList.Count; i++)
		{
			info = (ColumnInfo2)InnerList[i];

			if (info.amek() < start) continue;

			if (count < 0)
			{
				if (start - count <= info.amek())
				{
					int moved = info.amek() + count;
					if (moved < start)
					{
						moved = start;
					}
					info.amei(moved);
				}
				else
				{
					InnerList.RemoveAt(i--);
				}
			}
			else
			{
				info.amei(info.amek() + count);
			}
		}
	}
}
