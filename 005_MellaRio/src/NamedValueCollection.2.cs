/*
 * Keeps NamedValue entries in the base InnerList and finds them by the name from aggd(), using a
 * linear scan that stops at the first match.
 */
using System.Collections;

internal partial class NamedValueCollection : CollectionBase
{
	internal ArrayList Entries;

	internal NamedValueCollection()
	{
		Entries = new ArrayList();
	}

	/// <summary>
	/// Returns the index of the updated or appended entry; Add, by contrast, appends without
	/// checking for a repeated name.
	/// </summary>
	public int AddOrUpdate(string name, string value)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].aggd() == name)
			{
				this[i].aggc(value);
				return i;
			}
		}
		NamedValue namedValue = new NamedValue(this);
		namedValue.aggd(name);
		namedValue.aggc(value);
		base.InnerList.Add(namedValue);
		return base.InnerList.Count - 1;
	}

	internal int Add(NamedValue item)
	{
		base.InnerList.Add(item);
		return base.InnerList.Count - 1;
	}

	public NamedValue this[int index] => (NamedValue)base.InnerList[index];

	public NamedValue this[string name]
	{
		get
		{
			for (int i = 0; i < Count; i++)
			{
				if (this[i].aggd() == name)
				{
					return this[i];
				}
			}
			return null;
		}
	}
}
