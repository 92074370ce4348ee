/*
 * Keeps one shared TextStyle per style hash with a reference count: Acquire adds an entry or bumps
 * its count and returns the hash as the id, Release lowers the count and removes the entry at
 * zero, and the Get wrappers look an id up.
 */
using System.Collections;

internal class ReferenceTable
{
	public TextStyle GetValue(int id) 
	{
		ReferenceEntry field = (ReferenceEntry)m_hashTable[id];
		return field == null ? null : field.Target;
	}
	public int Acquire(TextStyle style) 
	{
		// Styles with equal hashes share one entry, so the style stored first is the one later
		// returned for that id.
		int id = TextStyle.ComputeStyleHash(style);
		object obj = m_hashTable[id];

		if(obj != null)
		{
			((ReferenceEntry)obj).RefCount ++;
		}
		else 
		{
			ReferenceEntry field = new ReferenceEntry(style);
			m_hashTable[id] = field;
		}
		return id;
	
	}
	public void Release(int id) 
	{
		ReferenceEntry field = (ReferenceEntry)m_hashTable[id];
		if(field!=null) 
		{
			field.RefCount --;
			if(field.RefCount == 0) 
			{
				m_hashTable.Remove(id);
			}
		}
	}
	public int AddFormat(TextStyle style) { return Acquire(style); }
	public void ReleaseFormat(int id) { Release(id); }
	public TextStyle GetFormat(int id) { return GetValue(id); }
	public TextStyle GetTextStyle(int id) { return GetValue(id); }
	public void ReleaseFont(int id) { Release(id); }
	Hashtable m_hashTable = new Hashtable(); 
}

internal class ReferenceEntry 
{
	public ReferenceEntry(TextStyle style) 
	{
		Target = style;
		RefCount = 1;
	}
	public ReferenceEntry(TextStyle style,int nSize) 
	{
		Target = style;
		RefCount = nSize;
	}
	
	public int RefCount;
	public TextStyle Target;
}
