/*
 * Keeps an ordered list of CellRecord6 entries that derived collections fill through Add, and
 * finds entries by name by comparing lowercased strings. Removing a record also drops the first
 * remaining record whose BaseId points at it. Clone gives the copy its own list of cloned records.
 */
using System;
using System.Collections;
#pragma warning disable
internal abstract class RecordCollection7 : System.Collections.IEnumerable
{
	private System.Collections.ArrayList m_recordTable = new System.Collections.ArrayList();

	protected RecordCollection7()
	{
	}
	// Count
	public int Count
	{
		get
		{
			return m_recordTable.Count;
		}
	}
	// Item
	public virtual CellRecord6 this[string recordName]
	{
		get
		{
			// A name that fails HasValue is rejected with a FormulaException, while a name that
			// matches nothing returns null.
			if (!ArgumentChecker.HasValue(recordName))
				throw new FormulaException(ErrorCode3.InvalidArgument, "Invalid record name.");
			ArgumentChecker.CheckNotNull(recordName, "recordName");
			for (int i = 0; i < m_recordTable.Count; i++)
			{
				CellRecord6 val = (CellRecord6)m_recordTable[i];
				
				if (val.Name.ToLower() == recordName.ToLower())
					return val;
			}
			return null;
		}
	}
	// GetAt
	public CellRecord6 GetAt(int index)
	{
		return (CellRecord6)m_recordTable[index];
	}
	public System.Collections.IEnumerator GetEnumerator()
	{
		return m_recordTable.GetEnumerator();
	}
	// Add
	internal CellRecord6 Add(RecordKind type, int id, string name, 
		object value, bool isPublic)
	{
		CellRecord6 record = new CellRecord6(this, type, id,
			name, value, isPublic);
		m_recordTable.Add(record);
		return record;
	}
	// Add
	internal CellRecord6 Add(CellRecord6 prop)
	{
		m_recordTable.Add(prop);
		return prop;
	}
	
	// Contains
	public bool Contains(string key)
	{
		int index = IndexOf(key);
		return (index != -1);
	}
	// IndexOf
	public int IndexOf(string key)
	{
		for (int i = 0; i < m_recordTable.Count; i++)
		{
			CellRecord6 record = (CellRecord6)m_recordTable[i];
			// Unlike the indexer, this method checks no arguments, so key must not be null because
			// ToLower is called on it.
			if (record.Name.ToLower() == key.ToLower())
				return i;
		}
		return -1;
	}
	// RemoveByName
	public void RemoveByName(string key)
	{
		ArgumentChecker.CheckNotNull(key, "key");
		int index = IndexOf(key);
		if (index != -1)
			RemoveAt(index);
	}
	// RemoveAt
	public void RemoveAt(int index)
	{
		CellRecord6 rec = GetAt(index);
		m_recordTable.RemoveAt(index);
		// The loop reads the list after the removal, so indexes are already shifted, and only the
		// first linked record whose BaseId equals the removed Id is dropped.
		for (int i = 0; i < Count; i++)
		{
			CellRecord6 record = GetAt(i);
			if (record.IsLinked && record.BaseId == rec.Id)
			{
				m_recordTable.RemoveAt(i);
				return;
			}
		}
	}
	// Clear
	public void Clear()
	{
		m_recordTable.Clear();
	}
	internal virtual RecordCollection7 Clone()
	{
		RecordCollection7 retValue = (RecordCollection7)this.MemberwiseClone();
		// MemberwiseClone would leave both objects sharing one list, so the copy gets a new list
		// of cloned records and changes to it leave the source untouched.
		retValue.m_recordTable = new System.Collections.ArrayList();
		for (int i = 0; i < m_recordTable.Count; i++)
		{
			CellRecord6 prop1 = (CellRecord6)m_recordTable[i];
			retValue.m_recordTable.Add(prop1.Clone());
		}
		return retValue;
	}
}
#pragma warning restore
