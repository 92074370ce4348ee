using System.Collections;

internal class NameValueCollection : CollectionBase
{
	internal NameValueCollection()
	{
	}

	public int AddOrUpdate(string name, string value)
	{
		for (int num = 0; num < Count; num++)
		{
			if (this[num].opu() == name)
			{
				this[num].opv(value);
				return num;
			}
		}
		CellRange7 obj = new CellRange7();
		obj.opu(name);
		obj.opv(value);
		InnerList.Add(obj);
		return InnerList.Count - 1;
	}

	public CellRange7 this[int index]
	{
		get
		{
			return (CellRange7)InnerList[index];
		}
	}

	public CellRange7 this[string name]
	{
		get
		{
			for (int num = 0; num < Count; num++)
			{
				if (this[num].opu() == name)
				{
					return this[num];
				}
			}
			return null;
		}
	}
}
