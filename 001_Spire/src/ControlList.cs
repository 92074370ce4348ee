/*
 * Wraps an ArrayList as a typed list of ControlItem: outside code can count, index and enumerate,
 * while only code in the same assembly can add items.
 */
using System.Collections;

internal class ControlList : IEnumerable
{
	private ArrayList items = new ArrayList();

	internal ControlList(ArrayList list)
	{
		// The passed list is kept by reference, so changes made through either reference show in
		// both.
		items = list;
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public ControlItem this[int index]
	{
		get
		{
			return (ControlItem)items[index];
		}
	}

	internal int Add(ControlItem item)
	{
		return items.Add(item);
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
