/*
 * Holds an ordered list of Slide2 items; removing one also detaches its animation entries, its
 * timing node and its child items from their containers before dropping it from the list.
 */
using System.Collections;

internal partial class ItemList2
{
	internal ArrayList Items;

	internal ItemList2()
	{
		Items = new ArrayList();
	}

	public int Count
	{
		get
		{
			return Items.Count;
		}
	}

	public Slide2 this[int index]
	{
		get
		{
			return (Slide2)Items[index];
		}
	}

	internal int Add(Slide2 item)
	{
		return Items.Add(item);
	}

	internal void Insert(int index, Slide2 item)
	{
		Items.Insert(index, item);
	}

	internal void Clear()
	{
		Items.Clear();
	}

	public void RemoveItem(Slide2 item)
	{
		for (int index = 0; index < Items.Count; index++)
		{
			if ((object)item == Items[index])
			{
				RemoveAt(index);
				return;
			}
		}
	}

	public void RemoveAt(int index)
	{
		Slide2 slide = this[index];
		bool isGroup = slide is ShapeGroup4;
		AnimationEffectList animations = slide.Context.GetAnimations();

		// Groups skip timing cleanup; otherwise the first root timing child whose EffectNode5
		// target id matches the slide's identity is removed.
		if (!isGroup && slide.Timing != null)
		{
			IdentifiedRecord record = slide.CurrentSlide().Identity;
			if (record != null)
			{
				animations.Entries.Remove(record);
			}

			ContainerNode root = slide.Context.GetAnimations().GetMedia().GetRootNode();
			if (root != null)
			{
				for (int i = 0; i < root.Children.Count; i++)
				{
					ItemContainer2 container = (ItemContainer2)root.Children[i];
					EffectNode5 node = (EffectNode5)container.FindItemOfType(typeof(EffectNode5));
					if (node.GetTargetId() == record.GetId())
					{
						root.Children.RemoveAt(i);
						break;
					}
				}
			}
		}

		if (isGroup)
		{
			ShapeGroup2 group = ((ShapeGroup4)slide).Group;
			animations.Entries.Remove(group);
		}
		else
		{
			AnimationEffect3 effect = slide.Effect;
			animations.Entries.Remove(effect);
			// Count still includes this item here, so a value of 1 means the last item is being
			// removed, and the media's first entry is removed with it.
			if (Count == 1)
			{
				animations.GetMedia().Entries.Remove(animations.GetMedia().GetFirstEntry());
			}
		}

		// Child items are copied first so the removal loop does not walk a list that the removals
		// change.
		ArrayList children = new ArrayList();
		for (int i = 0; i < slide.GetChildItems().Count; i++)
		{
			children.Add(slide.GetChildItems()[i]);
		}
		for (int i = 0; i < children.Count; i++)
		{
			((ItemContainer2)children[i]).Container().Children.Remove(children[i]);
		}

		Items.RemoveAt(index);
	}

	public IEnumerator GetEnumerator()
	{
		return Items.GetEnumerator();
	}

	public int ActiveCount()
	{
		int result = 0;
		for (int index = 0; index < Count; index++)
		{
			// Items whose ColorCount has its top bit set are not counted; 0x80000003 is skipped,
			// while 5 is counted.
			if ((this[index].ColorCount() & 0x80000000u) == 0)
			{
				result++;
			}
		}
		return result;
	}
}
