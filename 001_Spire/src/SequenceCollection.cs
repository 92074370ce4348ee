/*
 * Pairs EffectNode2 headers with the ContainerRecord that follows them in a container's entry
 * list, and wraps each pair in a TagCoordinator. Items mirrors those pairs. AddNew, RemoveItem and
 * ClearNodes change Items and the entry list together, so the two stay in step.
 */
using System.Collections;
using System.Reflection;

[DefaultMember("Item")]
internal class SequenceCollection
{
	internal ArrayList Items = new ArrayList();

	private ContainerNode2 parentNode;

	private ItemContainer2 itemContainer;

	internal SequenceCollection(ContainerNode2 parent, ItemContainer2 container)
	{
		// pending is set by a header whose EndTime is positive, and it is cleared once a
		// ContainerRecord is paired. For example, the entries [EffectNode2 (EndTime 5),
		// ContainerRecord, ContainerRecord] give one item, and the second record is skipped.
		bool pending = false;
		HeaderRecord2 header = null;
		parentNode = parent;
		itemContainer = container;
		if (itemContainer == null)
		{
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3));
		}
		for (int i = 0; i < itemContainer.Entries.Count; i++)
		{
			if (itemContainer.Entries[i] is EffectNode2)
			{
				// The header is replaced by each EffectNode2, so a record is paired with the most
				// recent header seen.
				header = ((EffectNode2)itemContainer.Entries[i]).bgh();
				if (header != null && header.EndTime() > 0)
				{
					pending = true;
				}
			}
			else if (itemContainer.Entries[i] is ContainerRecord)
			{
				if (pending)
				{
					ContainerRecord record = itemContainer.Entries[i] as ContainerRecord;
					Items.Add(new TagCoordinator(header, record, parentNode));
					pending = false;
				}
			}
		}
	}

	public int Count => Items.Count;

	[System.Runtime.CompilerServices.SpecialName]
	public TagCoordinator GetAt(int index)
	{
		return (TagCoordinator)Items[index];
	}

	public TagCoordinator AddNew()
	{
		EffectNode2 node = new EffectNode2();
		HeaderRecord2 header = node.bgh();
		ContainerRecord record = new ContainerRecord(itemContainer);
		// The node and the record are appended next to each other, which is the layout that
		// RemoveItem looks for.
		itemContainer.Entries.Add(node);
		itemContainer.Entries.Add(record);
		EffectGroup2 group = parentNode.hzt();
		// Makes sure the parent has an effect group, inserting a new one at position 1 when none
		// exists.
		if (group == null)
		{
			group = new EffectGroup2();
			parentNode.bfk.Insert(1, group);
		}
		TagCoordinator coordinator = new TagCoordinator(header, record, parentNode);
		Items.Add(coordinator);
		return coordinator;
	}

	public void ClearNodes()
	{
		// Each coordinator cleans up its tags before the entries are dropped.
		for (int index = Count - 1; index >= 0; index--)
		{
			GetAt(index).RemoveStaleTags();
		}
		// The loop runs backwards so that RemoveAt does not shift entries that have not been
		// visited yet. Every EffectNode2 and ContainerRecord is removed, paired or not, and other
		// entries are kept.
		for (int entryIndex = itemContainer.Entries.Count - 1; entryIndex >= 0; entryIndex--)
		{
			if (!(itemContainer.Entries[entryIndex] is ContainerRecord))
			{
				if (!(itemContainer.Entries[entryIndex] is EffectNode2))
				{
					continue;
				}
				itemContainer.Entries.RemoveAt(entryIndex);
			}
			else
			{
				itemContainer.Entries.RemoveAt(entryIndex);
			}
		}
		Items.Clear();
	}

	public void RemoveItem(int index)
	{
		EffectNode2 node = null;
		HeaderRecord2 header = null;
		// An index out of range throws here, from ArrayList, before anything is changed.
		GetAt(index).RemoveStaleTags();
		header = GetAt(index).Context();
		for (int i = 0; i < itemContainer.Entries.Count; i++)
		{
			if (!(itemContainer.Entries[i] is EffectNode2))
			{
				continue;
			}
			node = itemContainer.Entries[i] as EffectNode2;
			// Headers are matched by reference, not by value.
			if (node.bgh() != header)
			{
				continue;
			}
			if (i + 1 < itemContainer.Entries.Count && itemContainer.Entries[i + 1] is ContainerRecord)
			{
				// The following record is removed first so that index i still points at the node.
				itemContainer.Entries.RemoveAt(i + 1);
			}
			itemContainer.Entries.RemoveAt(i);
			break;
		}
		// Runs even if no matching node was found in the entry list.
		Items.RemoveAt(index);
	}

	public IEnumerator GetEnumerator()
	{
		return Items.GetEnumerator();
	}
}
