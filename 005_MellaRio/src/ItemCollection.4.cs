/*
 * Stores lt items in a CollectionBase list.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

internal class ItemCollection : CollectionBase
{
	internal ItemCollection()
	{
	}

	public lt this[int index]
	{
		get
		{
			return (lt)base.InnerList[index];
		}
	}

	internal int Add(lt item)
	{
		base.InnerList.Add(item);
		// The item was appended last, so Count minus one is its index.
		return base.Count - 1;
	}
}
