/*
 * Keeps StateTracker items in a typed list that only internal callers can fill or empty, and
 * passes CopyRegion's arguments to the wrapped ItemList2.
 */
using System.Collections;

internal class BufferCollection : CollectionBase {
	private ItemList2 itemList;

	internal BufferCollection(ItemList2 list) {
		itemList = list;
	}

	public int CopyRegion(int first, int second, int third, int fourth) {
		itemList.vzc(first, 0, second, 0, third, fourth);
		// The result is the last index, or -1 when the collection is empty.
		return Count - 1;
	}

	public StateTracker this[int index] {
		get {
			return (StateTracker)InnerList[index];
		}
	}

	internal void AddItem(StateTracker item) {
		InnerList.Add(item);
	}

	internal void RemoveItem(StateTracker item) {
		InnerList.Remove(item);
	}
}
