/*
 * Exposes the child list of an XlsAutoFiltersCollection as FilterColumn wrappers. The list is
 * fetched from the owner at construction and shared with it, so removals and clears here change
 * the owner's data. FilterColumn objects are not stored; one is built per index on demand.
 */
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.AutoFilter;

[DefaultMember("Item")]
internal partial class FilterColumnCollection : CollectionBase
{
	/// <summary>
	/// This field shadows CollectionBase's own InnerList, so the members here work on the owner's
	/// list rather than on the base storage.
	/// </summary>
	internal ChildList InnerList;

	private XlsAutoFiltersCollection owner;

	internal XlsAutoFiltersCollection GetOwner()
	{
		return this.owner;
	}

	internal FilterColumnCollection(XlsAutoFiltersCollection owner)
	{
		this.owner = owner;
		this.InnerList = owner.class2088_0.method_31();
	}

	public void RemoveFilterColumn(int index)
	{
		this.InnerList.method_1(index);
	}

	public FilterColumn CreateFilterColumn(int index)
	{
		return new FilterColumn(this, index);
	}

	[SpecialName]
	public FilterColumn GetFilterColumnAt(int index)
	{
		return this.CreateFilterColumn(index);
	}

	public IEnumerator GetEnumerator()
	{
		int i;
		// Count is read again on every step, so a removal during enumeration shortens the loop.
		for (i = 0; i < this.InnerList.Count; i++)
		{
			yield return this.GetFilterColumnAt(i);
		}
		yield break;
	}

	public void ClearFilterColumns()
	{
		this.InnerList.Clear();
	}

	[SpecialName]
	public int GetCapacity()
	{
		return this.InnerList.Capacity;
	}

	[SpecialName]
	public void SetCapacity(int value)
	{
		this.InnerList.Capacity = value;
	}

	[SpecialName]
	public int GetCount()
	{
		return this.InnerList.Count;
	}

	internal int IndexOfFilterColumn(FilterColumn column)
	{
		return this.InnerList.method_4(column.class2097_0);
	}

	internal void AddFilterColumns(FilterColumnCollection source)
	{
		this.InnerList.method_5(source.InnerList);
	}

	public void RegisterFilterColumn(FilterColumn column)
	{
		this.IndexOfFilterColumn(column);
	}
}
