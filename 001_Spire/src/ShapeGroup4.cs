/*
 * Wraps a ShapeGroup2 source record as a slide. The constructor takes the slide and document from
 * the source, collects shapes and elements from the document root, and finds the timing effects
 * for the source level. It then sets flags from the first effect's time node id, picks a format,
 * and builds one page entry per slot of the source. CopyTo copies the source bytes into a new
 * ShapeGroup2 in another document. It clones the matching effect items under that document's
 * timing node with fresh ids and wraps the copy in a new ShapeGroup4. Name, flags and the version
 * value all read and write through the source.
 */
using System;
using System.Collections;

internal partial class ShapeGroup4 : Slide2
{
	/// <summary>
	/// Leaves the source unset; only the 9 by 5 cell grid and an empty entry list are created.
	/// </summary>
	internal ShapeGroup4(PresentationDocument document) : base(document)
	{
		cells = new AttributeValue[9, 5];
		entries = new PageCollection();
	}

	internal ShapeGroup4(PresentationDocument document, ShapeGroup2 shape) : base(document)
	{
		cells = new AttributeValue[9, 5];
		entries = new PageCollection();
		source = shape;
		header = source.Slide();
		Host = source.Document();
		Canvas = new NamedCollectionView(this);

		// Layout is not assigned in this constructor; construction fails if it, the slide or the
		// document is still null.
		if (header == null || Layout == null || Host == null)
		{
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("梈쐵톎鬐謒ꑆ戈뮊", 11));
		}

		SerializedArrayList items = Host.GetRoot().GetItems();
		ArrayList shapes = CollectShapes(items);
		ArrayList elements = CollectElements(items);
		// The effect list must be non-empty and its first container must hold an EffectNode5,
		// since neither is checked before use.
		ArrayList effects = Layout.FindEffects((uint)source.Level);
		ItemContainer2 firstEffect = (ItemContainer2)effects[0];
		EffectNode5 effectNode = (EffectNode5)firstEffect.FindItemOfType(typeof(EffectNode5));
		SetFlags(effectNode.GetTimeNodeId());
		MergeItems(effects, elements);
		ListCollectionBase.Populate(shapes, this, (ListCollectionBase)View, false, false);

		// Every selected timing record replaces Format, so the last one wins: if items 2 and 5 are
		// both selected, the format comes from item 5.
		for (int index = 0; index < items.Count; index++)
		{
			SlideTiming timing = items[index] as SlideTiming;
			if (timing == null)
			{
				continue;
			}

			FlaggedRecord2 flagged = timing.GetItems()[0] as FlaggedRecord2;
			if (flagged != null && flagged.IsSelected())
			{
				Format = new FormatSettings(this, timing);
			}
		}

		// Falls back to the view's choice only when no selected timing record was found.
		if (Format == null)
		{
			Format = View.ResolveFormat(items);
		}

		SlotRecord[] slots = shape.Shapes();
		for (int index = 0; index < slots.Length; index++)
		{
			entries.Add(new PageItem(slots[index]));
		}

		CloseItems();
		DisposeItems();
		// The canvas view is built a second time, after items are closed and disposed, replacing
		// the one made earlier.
		Canvas = new NamedCollectionView(this);
	}

	internal override RecordBase GetRecord()
	{
		return source;
	}

	/// <summary>
	/// Reads the same source field that SetFlags writes, so the two round-trip.
	/// </summary>
	public override uint ColorCount()
	{
		return source.Flags();
	}

	public PageCollection GetEntries()
	{
		return entries;
	}

	internal override void SetFlags(uint value)
	{
		source.Flags(value);
	}

	/// <summary>
	/// In the first ContainerNode that yields anything, collects the child whose EffectNode5 shape
	/// id equals the source level, plus the following children without an EffectNode5, and stops at
	/// the next child that has one. For example, children A(id 3), B(none), C(id 7), D(none),
	/// E(none), F(id 9) with level 7 give C, D, E.
	/// </summary>
	internal override ArrayList FindEffectItems()
	{
		ArrayList result = new ArrayList();

		for (int nodeIndex = 0; nodeIndex < Layout.Nodes.Count; nodeIndex++)
		{
			ContainerNode node = Layout.Nodes[nodeIndex] as ContainerNode;
			if (node == null)
			{
				continue;
			}

			for (int childIndex = 0; childIndex < node.Children.Count; childIndex++)
			{
				EffectNode5 effect = ((ItemContainer2)node.Children[childIndex]).FindItemOfType(typeof(EffectNode5)) as EffectNode5;
				if (effect == null)
				{
					if (result.Count > 0)
					{
						result.Add(node.Children[childIndex]);
					}
				}
				else if (result.Count > 0)
				{
					return result;
				}
				else if (effect.GetShapeId() == source.Level)
				{
					result.Add(node.Children[childIndex]);
				}
			}

			if (result.Count > 0)
			{
				return result;
			}
		}

		return result;
	}

	internal override Slide2 CopyTo(PresentationDocument document)
	{
		// Bumps the context presentation's version and applies its effects to an empty holder
		// before the source bytes are copied.
		ObjectHolder holder = new ObjectHolder(null);
		AnimationEffectList effectList = GetContext().Presentation();
		effectList.Version(effectList.Version() + 1L);
		GetContext().ApplyEffects(holder, false);
		byte[] data = new byte[source.GetLength()];
		source.CopyBytes(0, data);
		// The full source byte length is copied into a new record of type 1016, and its packed
		// value is carried over on the next line.
		ShapeGroup2 copy = new ShapeGroup2(document, 1016, 0, data.Length, data);
		copy.SetPacked(source.Packed);
		Slide2.CopyItems(document, Context, copy.Document().GetRoot().GetItems());
		// Level is one more than the target's MaxDuration value, and each cloned EffectNode5 later
		// gets this same value as its shape id.
		copy.Level = document.Presentation().MaxDuration() + 1;
		ContainerNode timingNode = document.Presentation().GetMedia().GetTimingNode();
		if (timingNode == null)
		{
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("鞬쿀Ʞﬂ灄傆圈뗊붌㎎ﲐ魒큔蚖꤈톚䴜願瘞", 9));
		}

		// One free id is shared by every cloned effect node and by the result's flags.
		uint timeNodeId = document.ComputeFreeIdFromBase();
		ArrayList effectItems = FindEffectItems();
		for (int itemIndex = 0; itemIndex < effectItems.Count; itemIndex++)
		{
			ItemContainer2 original = effectItems[itemIndex] as ItemContainer2;
			ItemContainer2 clone = new ItemContainer2();
			// The clone is attached to the timing node before its entries are filled. Each entry
			// is rebuilt from its raw bytes, packed value and record type, with the clone as
			// parent, and lines are parsed once all entries are added.
			timingNode.Children.Add(clone);
			clone.Container(timingNode);

			for (int entryIndex = 0; entryIndex < original.Entries.Count; entryIndex++)
			{
				BinaryRecord record = (BinaryRecord)original.Entries[entryIndex];
				int length = record.GetLength();
				short packed = record.Packed;
				int recordType = record.GetRecordType();
				data = new byte[length];
				record.CopyBytes(0, data);
				BinaryRecord created = RecordFactory.CreateRecord(document, packed, recordType, 0, length, data, clone);
				clone.Entries.Add(created);

				EffectNode5 effectNode = created as EffectNode5;
				if (effectNode != null)
				{
					effectNode.SetShapeId(copy.Level);
					effectNode.SetTimeNodeId(timeNodeId);
				}
			}

			clone.ParseLines();
		}

		// The new wrapper's constructor sets flags from its first effect's time node id; the
		// explicit call sets them to the shared id.
		Slide2 result = new ShapeGroup4(document, copy);
		result.SetFlags(timeNodeId);
		EntryLookupTable lookupTable = null;
		// Only index and null errors during the tag lookup are caught and logged, which leaves the
		// table null; other exceptions propagate.
		try
		{
			ContainerRecord2 tags = GetContext().Presentation().GetMedia().GetContainer().FindChildRecord(5000) as ContainerRecord2;
			if (tags != null)
			{
				ContainerRecord3 tag = tags.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("鞬쿀Ʞﬂ灄傆圈뗊붌㎎ﲐ魒큔蚖꤈톚䴜願瘞", 9));
				lookupTable = tag != null ? tag.Child().FindChildRecord(4014) as EntryLookupTable : null;
			}
		}
		catch (Exception exception) when (exception is IndexOutOfRangeException || exception is NullReferenceException)
		{
			GraphicsUtils.LogException(exception);
		}

		// Passes this object's flags, not the copy's, together with a lookup table that may be
		// null.
		result.ApplyLookupTable(lookupTable, ColorCount());
		return result;
	}

	public override string GetName()
	{
		return source.Name();
	}

	public override void SetName(string value)
	{
		source.Name(value);
	}

	/// <summary>
	/// Prefers ColorValue and falls back to PropertyValue only when ColorValue is zero: ColorValue
	/// 0 and PropertyValue 5 give 5.
	/// </summary>
	internal uint ResolveVersion()
	{
		uint value = source.ColorValue();
		if (value == 0u)
		{
			value = source.PropertyValue();
		}

		return value;
	}

	/// <summary>
	/// Writes into whichever field ResolveVersion would read, checking ColorValue first; if both
	/// fields are zero, nothing is stored.
	/// </summary>
	internal void ApplyVersion(uint value)
	{
		if (source.ColorValue() != 0u)
		{
			source.ColorValue(value);
			return;
		}

		if (source.PropertyValue() != 0u)
		{
			source.PropertyValue(value);
		}
	}
}
