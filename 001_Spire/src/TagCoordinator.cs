/*
 * Keeps one animation-style effect entry and a matching header record in sync with the tag state
 * held in `header`. Each writer (`ApplyPreset`, `AddIndexedTag`, `AddTagText`) follows the same
 * order: drop the effect and header record tied to the current `EndTime`, take the next value from
 * the group's version counter, and stamp it on both the new effect body and `header.EndTime`. It
 * then ensures a header record with that id exists, sets a priority code and appends the new
 * effect. The readers (`ParseStoredIndex`, `ResolveStoredId`, `BuildTagText`) find that effect
 * again by `EndTime` and read its attribute items.
 */
using System;

internal sealed class TagCoordinator
{
	/// <summary>
	/// `EndTime` on this header is the shared key: a value of 0 means no linked effect, and any
	/// other value must match an effect body's `uyt()` and a header record's `Identifier()`.
	/// </summary>
	private HeaderRecord2 header;
	private ContainerRecord record;
	private ContainerNode2 container;

	internal HeaderRecord2 Context()
	{
		return header;
	}

	internal TagCoordinator(HeaderRecord2 header, ContainerRecord record, ContainerNode2 container)
	{
		this.header = header;
		this.record = record;
		this.container = container;
	}

	/// <summary>
	/// Returns 0 when no record is attached, so a missing record reads the same as a stored zero.
	/// </summary>
	public int ReadIndex()
	{
		if (record != null)
		{
			return (int)record.FirstWord();
		}
		return 0;
	}

	/// <summary>
	/// Negative values are cast to `uint` and wrap, so -1 is stored as 4294967295. Without a
	/// record, nothing is written.
	/// </summary>
	public void WriteIndex(int value)
	{
		if (record != null)
		{
			record.__n5feceb66ffc86f38d952786c((uint)value);
		}
	}

	public int ReadLevel()
	{
		if (record == null)
		{
			return 0;
		}
		return (int)record.SecondWord();
	}

	public void WriteLevel(int value)
	{
		if (record != null)
		{
			record.SecondWord((uint)value);
		}
	}

	public BulletKind GetOwnerItem()
	{
		return (BulletKind)header.Mode();
	}

	public EffectPreset GetOwnerKind()
	{
		return (EffectPreset)header.Channel();
	}

	/// <summary>
	/// Removes at most one effect: the first whose body id equals `EndTime`. It then removes the
	/// matching header record. A zero `EndTime` leaves everything unchanged, and `EndTime` itself
	/// is not cleared.
	/// </summary>
	internal void RemoveStaleTags()
	{
		EffectGroup2 group = container.hzt();
		if (header.EndTime() <= 0u)
		{
			return;
		}
		for (int i = 0; i < group.bfk.Count; i++)
		{
			EffectNode4 effect = group.bfk[i] as EffectNode4;
			if (effect == null || effect.szj() == null || effect.szj().uyt() != header.EndTime())
			{
				continue;
			}
			group.bfk.RemoveAt(i);
			break;
		}
		RemoveHeader();
	}

	/// <summary>
	/// Writes priority code 1. `ParseStoredIndex` and `BuildTagText` accept other codes only, so
	/// they return -1 or null for an entry made here.
	/// </summary>
	public void ApplyPreset(EffectPreset preset)
	{
		int stringKey = 14;
		header.__n4e07408562bedb8b60ce05c1((byte)3);
		header.Channel((byte)preset);
		EffectGroup2 group = container.hzt();
		VersionRecord versionRecord = group.olh();
		// This cleanup must run before `EndTime` is overwritten below, because both this loop and
		// `RemoveHeader` find the old entries by the old `EndTime`.
		if (header.EndTime() > 0u)
		{
			for (int i = 0; i < group.bfk.Count; i++)
			{
				EffectNode4 existing = group.bfk[i] as EffectNode4;
				if (existing == null || existing.szj() == null || existing.szj().uyt() != header.EndTime())
				{
					continue;
				}
				group.bfk.RemoveAt(i);
				break;
			}
			RemoveHeader();
		}
		EffectNode4 effect = new EffectNode4();
		EffectBody body = effect.szj();
		// Each new entry gets a fresh id: a counter at 5 becomes 6 on the group, the body and the
		// header. At `uint.MaxValue` the sum wraps to 0, and `GetOrCreateHeader` then treats the
		// entry as having no id.
		uint version = versionRecord.Version() + 1u;
		versionRecord.__n5feceb66ffc86f38d952786c(version);
		body.__n5feceb66ffc86f38d952786c(version);
		header.EndTime(versionRecord.Version());
		// Called only for its side effect of ensuring a header record keyed by the new `EndTime`,
		// so it has to follow the `EndTime` assignment.
		GetOrCreateHeader();
		header.Priority((byte)1);
		// Presets outside 1 to 6 still get a new, empty effect appended to the group.
		switch (preset)
		{
		case (EffectPreset)1:
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 0));
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 3));
			break;
		case (EffectPreset)2:
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 0));
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 3));
			break;
		case (EffectPreset)3:
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 0));
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 3));
			break;
		case (EffectPreset)4:
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 0));
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 3));
			break;
		case (EffectPreset)5:
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 0));
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 3));
			break;
		case (EffectPreset)6:
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 0));
			effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 3));
			break;
		}
		group.bfk.Add(effect);
	}

	/// <summary>
	/// Returns -1 unless the header has mode 4 and priority 7, which `AddIndexedTag` writes, and
	/// the linked effect has an attribute item at index 2. The result is the integer before the
	/// first comma in that item's text.
	/// </summary>
	public int ParseStoredIndex()
	{
		if (header.Mode() != 4)
		{
			return -1;
		}
		if (header.Priority() != 7)
		{
			return -1;
		}
		EffectNode4 effect = FindEffectNode(header.EndTime());
		if (effect == null || effect.bfk.Count <= 2)
		{
			return -1;
		}
		AttributeItem item = effect.bfk[2] as AttributeItem;
		if (item == null)
		{
			return -1;
		}
		try
		{
			// If the text has no comma, `IndexOf` gives -1 and `Substring` throws. Non-numeric
			// text also throws, and both cases are logged and return -1.
			return int.Parse(item.jcg().Substring(0, item.jcg().IndexOf(',')));
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
			return -1;
		}
	}

	/// <summary>
	/// Any failure, including an owner that is not a `PresentationDocument` or a failed lookup, is
	/// logged and returns -1.
	/// </summary>
	public int ResolveStoredId()
	{
		int result = -1;
		try
		{
			int index = ParseStoredIndex();
			if (index != -1)
			{
				result = ((PresentationDocument)container.Owner).FindByKey((uint)index).CountImages();
			}
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
		}
		return result;
	}

	/// <summary>
	/// Returns null when the mode, priority (8 to 10) or item-count checks fail. It returns an
	/// empty string when index 2 is not an `AttributeItem`. Otherwise it returns item 2's text,
	/// joined to item 3's text with a separator when item 3 is present.
	/// </summary>
	public string BuildTagText()
	{
		int stringKey = 4;
		if (header.Mode() != 4)
		{
			return null;
		}
		if (header.Priority() != 8 && header.Priority() != 9 && header.Priority() != 10)
		{
			return null;
		}
		EffectNode4 effect = FindEffectNode(header.EndTime());
		if (effect == null || effect.bfk.Count <= 2)
		{
			return null;
		}
		string text = "";
		AttributeItem first = effect.bfk[2] as AttributeItem;
		if (first == null)
		{
			return text;
		}
		text = first.jcg();
		if (effect.bfk.Count <= 3)
		{
			return text;
		}
		AttributeItem second = effect.bfk[3] as AttributeItem;
		if (second == null)
		{
			return text;
		}
		text = text + Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey) + second.jcg();
		return text;
	}

	/// <summary>
	/// Linear scan that returns the first effect whose body id equals `id`. Returns null if the
	/// group is missing or nothing matches.
	/// </summary>
	private EffectNode4 FindEffectNode(uint id)
	{
		EffectGroup2 group = container.hzt();
		if (group == null)
		{
			return null;
		}
		for (int i = 0; i < group.bfk.Count; i++)
		{
			EffectNode4 effect = group.bfk[i] as EffectNode4;
			if (effect == null || effect.szj() == null || effect.szj().uyt() != id)
			{
				continue;
			}
			return effect;
		}
		return null;
	}

	/// <summary>
	/// If the header list cannot be reached, the exception is logged and nothing is removed. Only
	/// the first record whose `Identifier()` matches is removed.
	/// </summary>
	private void RemoveHeader()
	{
		int stringKey = 14;
		if (header.EndTime() == 0u)
		{
			return;
		}
		ChildRecord2 headers = null;
		try
		{
			headers = container.hzu().cpz().bge(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey)).jbj();
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
		}
		if (headers == null)
		{
			return;
		}
		for (int i = 0; i < headers.bfk.Count; i++)
		{
			HeaderRecord item = headers.bfk[i] as HeaderRecord;
			if (item == null || item.Identifier() != header.EndTime())
			{
				continue;
			}
			headers.bfk.RemoveAt(i);
			return;
		}
	}

	/// <summary>
	/// Returns null when `EndTime` is 0 or the header list cannot be reached. Otherwise it returns
	/// the existing record or appends a new one, so repeated calls never add duplicates.
	/// </summary>
	private HeaderRecord GetOrCreateHeader()
	{
		int stringKey = 17;
		if (header.EndTime() == 0u)
		{
			return null;
		}
		ChildRecord2 headers = null;
		try
		{
			headers = container.hzu().cpz().bge(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey)).jbj();
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
		}
		if (headers == null)
		{
			return null;
		}
		for (int i = 0; i < headers.bfk.Count; i++)
		{
			HeaderRecord item = headers.bfk[i] as HeaderRecord;
			if (item == null || item.Identifier() != header.EndTime())
			{
				continue;
			}
			return item;
		}
		// The new record is keyed by `EndTime`, has a null name and is given 1u.
		HeaderRecord created = new HeaderRecord(header.EndTime(), (string)null, 1u);
		headers.bfk.Add(created);
		return created;
	}

	/// <summary>
	/// Writes priority code 7, which is the code `ParseStoredIndex` requires.
	/// </summary>
	public void AddIndexedTag(uint value)
	{
		int stringKey = 8;
		// Rejects values below 256 or with the top bit set, so 256 to 2147483647 are accepted.
		// Validation runs before any state changes.
		if (value < 256u || (value & 2147483648u) != 0u)
		{
			throw new ProcessingException(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey));
		}
		header.__n4e07408562bedb8b60ce05c1((byte)4);
		header.Channel((byte)0);
		EffectGroup2 group = container.hzt();
		VersionRecord versionRecord = group.olh();
		if (header.EndTime() > 0u)
		{
			for (int i = 0; i < group.bfk.Count; i++)
			{
				EffectNode4 existing = group.bfk[i] as EffectNode4;
				if (existing == null || existing.szj() == null || existing.szj().uyt() != header.EndTime())
				{
					continue;
				}
				group.bfk.RemoveAt(i);
				break;
			}
			RemoveHeader();
		}
		EffectNode4 effect = new EffectNode4();
		EffectBody body = effect.szj();
		uint version = versionRecord.Version() + 1u;
		versionRecord.__n5feceb66ffc86f38d952786c(version);
		body.__n5feceb66ffc86f38d952786c(version);
		header.EndTime(versionRecord.Version());
		GetOrCreateHeader();
		header.Priority((byte)7);
		// Maps 256 to 1 and 300 to 45, giving a 1-based number.
		uint number = value - 256u + 1u;
		effect.bfk.Add(new AttributeItem(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey) + number.ToString(), 0));
		string[] parts = new string[5];
		parts[0] = value.ToString();
		parts[1] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
		parts[2] = number.ToString();
		parts[3] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
		parts[4] = number.ToString();
		// This item's text starts with the decimal `value`, followed by a separator, so
		// `ParseStoredIndex` can recover `value` only if that separator begins with a comma.
		effect.bfk.Add(new AttributeItem(string.Concat(parts), 3));
		group.bfk.Add(effect);
	}

	public void AddFromRecord(Slide2 slide)
	{
		AddIndexedTag(slide.ColorCount());
	}

	/// <summary>
	/// Writes priority code 8, which `BuildTagText` accepts. `text` must be non-null, because
	/// `IndexOf` is called on it.
	/// </summary>
	public void AddTagText(string text)
	{
		header.__n4e07408562bedb8b60ce05c1((byte)4);
		header.Channel((byte)0);
		EffectGroup2 group = container.hzt();
		VersionRecord versionRecord = group.olh();
		if (header.EndTime() > 0u)
		{
			for (int i = 0; i < group.bfk.Count; i++)
			{
				EffectNode4 existing = group.bfk[i] as EffectNode4;
				if (existing == null || existing.szj() == null || existing.szj().uyt() != header.EndTime())
				{
					continue;
				}
				group.bfk.RemoveAt(i);
				break;
			}
			RemoveHeader();
		}
		EffectNode4 effect = new EffectNode4();
		EffectBody body = effect.szj();
		uint version = versionRecord.Version() + 1u;
		versionRecord.__n5feceb66ffc86f38d952786c(version);
		body.__n5feceb66ffc86f38d952786c(version);
		header.EndTime(versionRecord.Version());
		GetOrCreateHeader();
		header.Priority((byte)8);
		effect.bfk.Add(new AttributeItem(text, 0));
		// "ab#cd" yields items "ab#cd" (0), "ab" (1) and "cd" (3). Text without '#' yields the
		// full text twice, with kinds 0 and 1.
		if (text.IndexOf('#') < 0)
		{
			effect.bfk.Add(new AttributeItem(text, 1));
		}
		else
		{
			effect.bfk.Add(new AttributeItem(text.Substring(0, text.IndexOf('#')), 1));
			effect.bfk.Add(new AttributeItem(text.Substring(text.IndexOf('#') + 1), 3));
		}
		group.bfk.Add(effect);
	}
}
