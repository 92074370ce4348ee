/*
 * Reads and edits animation-related state of a presentation document through a chain of records
 * reached via document.GetMedia().GetTable(). EnsureEffectNamed and RemoveEffect write or drop an
 * attribute under the table's SecondaryItem, and HasAnimatedShape reads that attribute back.
 * NotifyEffectChildren loads picture shapes into Mapper from the ClickGroup under record type
 * 5000. ApplyEffectMap rebuilds that group from Mapper items, so Mapper must already hold every
 * index a map names. RebindTargets hands the lookup table found under the same container to each
 * row and column, and most lookups log and swallow failures rather than throw.
 */
using System;
using System.Collections;

internal sealed partial class PresentationDocument
{
	private AnimationEffectList document;
	private Layout layout;
	private NamedCollectionView effects;
	internal DocumentBuilder Surface;
	private NamedItemCollection effectQueue;
	private readonly AnimationEffect2 handle;
	private ElementWrapper activeTarget;

	/// <summary>
	/// Reads the first group's Signature, falling back to 256 when Presentation has no first group.
	/// </summary>
	public uint PageSize
	{
		get
		{
			FileHeaderRecord header = Presentation.FindFirstGroup();
			uint size = 256u;
			if (header != null)
			{
				size = header.Signature;
			}
			return size;
		}
		set
		{
			// The slide lookup only matters when a header exists: with no header the setter
			// returns silently, even for a key that matches no slide.
			Slide2 slide = FindByKey(value);
			FileHeaderRecord header = Presentation.FindFirstGroup();
			if (header == null)
			{
				return;
			}
			if (slide == null)
			{
				throw new ProcessingException("");
			}
			header.Signature = value;
		}
	}

	public bool HasSelectedEffect
	{
		get
		{
			bool result;
			// Any exception along the record chain, such as a missing PrimaryItem, is logged and
			// reported as false.
			try
			{
				PositionRecord position = Presentation.GetMedia().GetTable().PrimaryItem.GetPosition();
				result = position.IsActive;
			}
			catch (Exception exp)
			{
				GraphicsUtils.LogException(exp);
				result = false;
			}
			return result;
		}
	}

	public void RemoveSelectedEffect()
	{
		try
		{
			PositionRecord position = Presentation.GetMedia().GetTable().PrimaryItem.GetPosition();
			// Only an active position is acted on: the record it points to is removed from
			// Presentation's children, then the position is reset to inactive and zero so
			// HasSelectedEffect turns false.
			if (position.IsActive)
			{
				BinaryRecord record = Presentation.FindById(position.Position);
				Presentation.Children.Remove(record);
				position.IsActive = false;
				position.Position = 0;
			}
		}
		catch (Exception exp)
		{
			GraphicsUtils.LogException(exp);
		}
	}

	public Layout Timing2
	{
		get { return layout; }
	}

	public NamedCollectionView Effects
	{
		get { return effects; }
	}

	public DocumentBuilder Sequence
	{
		get { return Surface; }
	}

	public UnsynchronizedCollection Mapper
	{
		get { return mapper; }
	}

	public NamedItemCollection Groups
	{
		get { return effectQueue; }
	}

	public string Name
	{
		get { return handle.GetTag(); }
		set { handle.SetTag(value); }
	}

	public bool IsSuspended
	{
		get { return compatibilityMode; }
		set
		{
			// Turning suspension on is refused while an active target is set, but turning it off
			// is always allowed.
			if (HasActiveTarget && value)
			{
				throw new Exception("");
			}
			compatibilityMode = value;
		}
	}

	public bool HasActiveTarget
	{
		get { return activeTarget != null; }
	}

	public bool HasAnimatedShape
	{
		get
		{
			// Each link of the chain is checked for null so the getter returns false instead of
			// throwing, and it is true only when the child yields an attribute.
			if (document.GetMedia() == null
				|| document.GetMedia().GetTable() == null
				|| document.GetMedia().GetTable().SecondaryItem == null
				|| document.GetMedia().GetTable().SecondaryItem.FindChild("") == null
				|| document.GetMedia().GetTable().SecondaryItem.FindChild("").Child == null)
			{
				return false;
			}
			ChildRecord2 child = document.GetMedia().GetTable().SecondaryItem.FindChild("").Child;
			AttributeItem attribute = child.GetAttribute();
			return attribute != null;
		}
	}

	public void EnsureEffectNamed(string value)
	{
		// A null or empty name clears the effect instead of storing it.
		if (value == null || value == "")
		{
			RemoveEffect();
			return;
		}

		TableRecord table = document.GetMedia().GetTable();
		ContainerRecord2 container = table.SecondaryItem;
		// Missing levels are created in order: a container under the table, then an entry holding
		// a placeholder attribute of kind 0 and a child owned by this document.
		if (container == null)
		{
			container = new ContainerRecord2();
			container.Owner = this;
			container.IsContinued = true;
			table.Children.Add(container);
		}

		ContainerRecord3 entry = container.FindChild("");
		if (entry == null)
		{
			entry = new ContainerRecord3();
			entry.Children.Add(new AttributeItem("", (short)0));
			ChildRecord2 child = new ChildRecord2();
			child.Owner = this;
			entry.IsContinued = true;
			entry.Children.Add(child);
			container.AddChild(entry);
		}

		ChildRecord2 target = document.GetMedia().GetTable().SecondaryItem.FindChild("").Child;
		// The previous attribute is removed before the new one of kind 3 is added, replacing it
		// rather than stacking another.
		target.Children.Remove(target.GetAttribute());
		target.Children.Add(new AttributeItem(value, (short)3));
	}

	public void RemoveEffect()
	{
		if (document.GetMedia() == null
			|| document.GetMedia().GetTable() == null
			|| document.GetMedia().GetTable().SecondaryItem == null
			|| document.GetMedia().GetTable().SecondaryItem.FindChild("") == null
			|| document.GetMedia().GetTable().SecondaryItem.FindChild("").Child == null)
		{
			return;
		}
		ChildRecord2 child = document.GetMedia().GetTable().SecondaryItem.FindChild("").Child;
		child.Children.Remove(child.GetAttribute());
	}

	internal void NotifyEffectChildren()
	{
		try
		{
			// Record type 5000 is looked up as a ContainerRecord2, and a missing container, entry
			// or group leaves Mapper unchanged.
			ContainerRecord2 container = document.GetMedia().GetTable().FindChildByType(5000) as ContainerRecord2;
			ContainerRecord3 entry = container != null ? container.FindChild("") : null;
			if (entry != null)
			{
				ClickGroup group = entry.Child.FindChildByType(2040) as ClickGroup;
				if (group != null)
				{
					foreach (WrappedPayloadRecord record in group.Children)
					{
						// Each payload record becomes one PictureShape3 appended to Mapper, in
						// group order.
						Mapper.Add(new PictureShape3(this, record.Payload));
					}
				}
			}
		}
		catch (Exception exp)
		{
			GraphicsUtils.LogException(exp);
		}
	}

	internal void ApplyEffectMap(IDictionary map)
	{
		ClickGroup group = null;

		try
		{
			ContainerRecord2 container = document.GetMedia().GetTable().FindChildByType(5000) as ContainerRecord2;
			ContainerRecord3 entry = container != null ? container.FindChild("") : null;
			if (entry != null)
			{
				group = entry.Child.FindChildByType(2040) as ClickGroup;
				if (group != null)
				{
					// The existing group is emptied first so the map replaces its contents instead
					// of adding to them.
					group.Children.Clear();
				}
			}
		}
		catch (Exception exp)
		{
			// Only index, null-reference and argument-range errors are logged and skipped, and any
			// other exception is rethrown.
			if (!(exp is IndexOutOfRangeException) && !(exp is NullReferenceException) && !(exp is ArgumentOutOfRangeException))
			{
				throw;
			}
			GraphicsUtils.LogException(exp);
		}

		// An empty map removes the group itself, and also the entry once its child holds nothing
		// else, while with no group there is nothing to undo.
		if (map.Count == 0)
		{
			if (group == null)
			{
				return;
			}
			try
			{
				ContainerRecord2 container = document.GetMedia().GetTable().FindChildByType(5000) as ContainerRecord2;
				ContainerRecord3 entry = container.FindChild("");
				if (entry != null)
				{
					ChildRecord2 child = entry.Child;
					child.Children.Remove(group);
					if (child.Children.Count == 0)
					{
						container.RemoveChild("");
					}
				}
			}
			catch (Exception exp)
			{
				if (!(exp is IndexOutOfRangeException) && !(exp is NullReferenceException) && !(exp is ArgumentOutOfRangeException))
				{
					throw;
				}
				GraphicsUtils.LogException(exp);
			}
			return;
		}

		if (group == null)
		{
			// With no group yet, the container chain is built as in EnsureEffectNamed, but owned
			// by document rather than by this.
			ContainerRecord2 container = document.GetMedia().GetTable().FindChildByType(5000) as ContainerRecord2;
			if (container == null)
			{
				container = new ContainerRecord2();
				container.Owner = document;
				document.GetMedia().GetTable().Children.Add(container);
			}

			ContainerRecord3 entry = container.FindChild("");
			if (entry == null)
			{
				entry = new ContainerRecord3();
				entry.Children.Add(new AttributeItem("", (short)0));
				ChildRecord2 child = new ChildRecord2();
				child.Owner = container.Owner;
				entry.IsContinued = true;
				entry.Children.Add(child);
				container.AddChild(entry);
			}

			group = new ClickGroup();
			group.Owner = entry.Owner;
			group.IsContinued = true;
			entry.Child.Children.Add(group);
		}

		foreach (DictionaryEntry item in map)
		{
			// Keys and values are unboxed as short, so other boxed types throw
			// InvalidCastException; for example, entry 2→7 stores Mapper item 2's imageData with
			// Suffix 7.
			int index = (short)item.Key;
			PictureShape3 picture = Mapper.GetItem(index);
			WrappedPayloadRecord record = new WrappedPayloadRecord();
			record.Payload = picture.imageData;
			record.Suffix = (short)item.Value;
			group.Children.Add(record);
		}
	}

	internal void RebindTargets()
	{
		EntryLookupTable lookup = null;

		try
		{
			ContainerRecord2 container = document.GetMedia().GetTable().FindChildByType(5000) as ContainerRecord2;
			ContainerRecord3 entry = container != null ? container.FindChild("") : null;
			if (entry != null)
			{
				lookup = entry.Child.FindChildByType(4014) as EntryLookupTable;
			}
		}
		catch (Exception exp)
		{
			// Unlike ApplyEffectMap, this block does not catch ArgumentOutOfRangeException, which
			// propagates.
			if (!(exp is IndexOutOfRangeException) && !(exp is NullReferenceException))
			{
				throw;
			}
			GraphicsUtils.LogException(exp);
		}

		// Every row and column receives the same lookup, which is null when none was found.
		foreach (Slide2 row in Rows)
		{
			row.SetLookupTable(lookup);
		}

		foreach (Slide2 column in Columns)
		{
			column.SetLookupTable(lookup);
		}
	}
}
