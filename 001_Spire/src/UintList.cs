/// <summary>
/// Stores uint values boxed in an ArrayList, with typed accessors and an explicit non-generic IList
/// view that casts objects to uint on the way in.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal sealed class UintList : System.Collections.IList
{
	internal System.Collections.ArrayList values = new System.Collections.ArrayList();

	public int AddValue(uint value)
	{
		return values.Add((object)value);
	}

	public void InsertValue(int index, uint value)
	{
		values.Insert(index, (object)value);
	}

	public void RemoveAt(int index)
	{
		values.RemoveAt(index);
	}

	public void Clear()
	{
		values.Clear();
	}

	public uint GetValue(int index)
	{
		return (uint)values[index];
	}

	public void SetValue(int index, uint value)
	{
		values[index] = (object)value;
	}

	/// <summary>
	/// Drops keys the document cannot find; the index advances only when a key is kept, because
	/// RemoveAt shifts later items down, e.g. [5, 9, 5] with 9 missing becomes [5, 5].
	/// </summary>
	internal void RemoveMatching(PresentationDocument document)
	{
		int i = 0;
		while (i < values.Count)
		{
			uint key = GetValue(i);
			if (document.FindByKey(key) != null)
			{
				i++;
			}
			else
			{
				values.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// The unboxing cast throws InvalidCastException for anything but a boxed uint, such as a boxed
	/// int.
	/// </summary>
	int System.Collections.IList.Add(object value)
	{
		return AddValue((uint)value);
	}

	/// <summary>
	/// Matches by boxed equality, so a boxed int 5 is not found even when uint 5 is stored.
	/// </summary>
	bool System.Collections.IList.Contains(object value)
	{
		return values.Contains(value);
	}

	int System.Collections.IList.IndexOf(object value)
	{
		return values.IndexOf(value);
	}

	void System.Collections.IList.Insert(int index, object value)
	{
		InsertValue(index, (uint)value);
	}

	bool System.Collections.IList.IsFixedSize
	{
		get
		{
			return false;
		}
	}

	bool System.Collections.IList.IsReadOnly
	{
		get
		{
			return false;
		}
	}

	void System.Collections.IList.Remove(object value)
	{
		values.Remove(value);
	}

	object System.Collections.IList.this[int index]
	{
		get
		{
			return values[index];
		}
		set
		{
			values[index] = (object)(uint)value;
		}
	}

	public void CopyTo(System.Array array, int index)
	{
		values.CopyTo(array, index);
	}

	public int Count
	{
		get
		{
			return values.Count;
		}
	}

	public bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	public object SyncRoot
	{
		get
		{
			return this;
		}
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return values.GetEnumerator();
	}
}
