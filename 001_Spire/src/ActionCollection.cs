/*
 * Keeps an ordered list of strings in a private ArrayList and exposes it as a non-generic
 * ICollection: only internal code can add, while outside callers can index, enumerate, copy or
 * clear it.
 */
using System;
using System.Collections;

internal sealed class ActionCollection : ICollection
{
	private ArrayList 操作句柄;

	private ActionOwner 窗体对象;
	internal int 前指针;

	internal int 后指针;

	internal ActionCollection(ActionOwner 窗体对象)
	{
		操作句柄 = new ArrayList();
		this.窗体对象 = 窗体对象;
	}

	public void Clear()
	{
		操作句柄.Clear();
	}

	int ICollection.Count
	{
		get
		{
			return 操作句柄.Count;
		}
	}

	public string this[int i]
	{
		get
		{
			return (string)操作句柄[i];
		}
	}

	/// <summary>
	/// Returns the new item's zero-based index.
	/// </summary>
	internal int Add(string Action)
	{
		return 操作句柄.Add(Action);
	}

	public IEnumerator GetEnumerator()
	{
		return 操作句柄.GetEnumerator();
	}

	public void CopyTo(Array array, int index)
	{
		操作句柄.CopyTo(array, index);
	}

	bool ICollection.IsSynchronized
	{
		get { return false; }
	}

	object ICollection.SyncRoot
	{
		get { return this; }
	}
}
