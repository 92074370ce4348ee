internal sealed partial class EntryResolver
{
	/// <summary>
	/// Finds the slide for id by walking up the parent chain until it reaches a ConvertedSlide, or
	/// uses the default slide if none is found. It returns the record cached for (region, level)
	/// when there is one. Otherwise it builds a record from the decoder's template, applies
	/// overrides from the item table, fills the remaining unset fields through ApplyStateFlags, and
	/// caches the result when the index fits.
	/// </summary>
	internal ObjectRecord2 ResolveCachedEntry(uint id, Region2 region, int level, bool option)
	{
		ConvertedSlide slide = null;
		ContextSource source = FindSource(id);
		// The walk ends when FindSource returns null, so a chain without a ConvertedSlide falls
		// through to the default slide.
		while (source != null)
		{
			if (source is ConvertedSlide)
			{
				slide = (ConvertedSlide)(object)source;
				break;
			}
			source = FindSource(source.GetParentId());
		}
		if (slide == null)
		{
			slide = GetDefaultSlide();
		}

		ObjectRecord2[,] cache = slide.EntryCache;
		// Both bounds are checked because the cache may be smaller than the full range of regions
		// and levels.
		if (cache != null && (int)region < cache.GetLength(0) && level < cache.GetLength(1))
		{
			ObjectRecord2 cached = cache[(int)region, level];
			if (cached != null)
			{
				return cached;
			}
		}

		ObjectRecord2 record = new ObjectRecord2();
		ObjectRecord2 template = null;
		BlockDecoder decoder = slide.Styles.GetDecoder(region);
		if (decoder != null)
		{
			// A level past the last decoder entry is clamped to that entry. For example, with 3
			// entries, level 5 becomes 2. When there are no entries, level is left as it is and no
			// template is taken.
			if (decoder.Entries.Count > 0 && decoder.Entries.Count <= level)
			{
				level = decoder.Entries.Count - 1;
			}
			if (level >= 0 && level < decoder.Entries.Count)
			{
				template = (ObjectRecord2)decoder.Entries[level];
			}
		}
		if (template != null)
		{
			// Defaults and State come from the template through Clone, and the steps below set
			// fields on these results.
			record.Defaults = (ShapeDefaults)template.Defaults.Clone();
			record.State = (ShapeState)template.State.Clone();
		}

		ItemTable table = slide.Styles.GetItemTable(region);
		if (table != null && level < table.Items.Count)
		{
			FormatKey key = (FormatKey)table.Items[level];
			// A phase of -2, or -1 for the other keys, means the item table gives no value, so
			// only the keys it does give override the template.
			if (key.GetPhase() != -2)
			{
				record.State.Phase = key.GetPhase();
			}
			if (key.GetStep() != -1)
			{
				record.State.Step = key.GetStep();
			}
			if (key.GetAnchor() != -1)
			{
				record.State.Anchor = key.GetAnchor();
			}
			if (key.GetDepth() != -1)
			{
				record.State.Depth = key.GetDepth();
			}
		}

		ApplyStateFlags(slide, region, level, record);

		// Stores under the level as possibly clamped above, which can differ from the level
		// checked on lookup.
		if (cache != null && (int)region < cache.GetLength(0) && level < cache.GetLength(1))
		{
			cache[(int)region, level] = record;
		}
		return record;
	}

	/// <summary>
	/// Replaces each field still holding its "unset" sentinel, -1 (or -2 for Phase), with a default
	/// chosen by region and level. It also turns color indexes into colors through the slide's
	/// ResolveColor.
	/// </summary>
	internal static void ApplyStateFlags(ConvertedSlide slide, Region2 region, int level, ObjectRecord2 record)
	{
		ShapeDefaults defaults = record.Defaults;
		ShapeState state = record.State;

		// For example, Body at level 1 gets 28, and Body at level 7 falls to the default case and
		// gets 20.
		if (defaults.TailIndex == -1)
		{
			switch (region)
			{
			case Region2.Title:
			case Region2.CenterTitle:
				defaults.TailIndex = 44;
				break;
			case Region2.Body:
			case Region2.CenterBody:
			case Region2.QuarterBody:
				switch (level)
				{
				case 0:
					defaults.TailIndex = 32;
					break;
				case 1:
					defaults.TailIndex = 28;
					break;
				case 2:
					defaults.TailIndex = 24;
					break;
				default:
					defaults.TailIndex = 20;
					break;
				}
				break;
			case Region2.Notes:
				defaults.TailIndex = 12;
				break;
			case Region2.HalfBody:
				defaults.TailIndex = 28;
				break;
			default:
				defaults.TailIndex = 18;
				break;
			}
		}
		if (defaults.HeadIndex == -1)
		{
			defaults.HeadIndex = 0;
		}
		// These run after HeadIndex is filled, so unset bounds and BodyIndex copy its final value.
		if (defaults.RightBound == -1)
		{
			defaults.RightBound = defaults.HeadIndex;
		}
		if (defaults.LeftBound == -1)
		{
			defaults.LeftBound = defaults.HeadIndex;
		}
		if (defaults.BodyIndex == -1)
		{
			defaults.BodyIndex = defaults.HeadIndex;
		}
		// Regions ordered at or after CenterBody use color index 1 and the others use 3. Weight is
		// then reset so the next block does not overwrite this color.
		if (defaults.IsEnabled)
		{
			defaults.HighlightColor = ((Encoder2)slide).ResolveColor(region >= Region2.CenterBody ? 1 : 3);
			defaults.Weight = -1;
			defaults.IsEnabled = false;
		}
		// A non-negative Weight is treated as a color index and consumed.
		if (defaults.Weight >= 0)
		{
			defaults.HighlightColor = ((Encoder2)slide).ResolveColor(defaults.Weight);
			defaults.Weight = -1;
		}

		if (state.MaxRow == -1)
		{
			switch (region)
			{
			case Region2.Title:
			case Region2.CenterTitle:
				state.MaxRow = 0;
				break;
			case Region2.Body:
			case Region2.CenterBody:
			case Region2.HalfBody:
			case Region2.QuarterBody:
				state.MaxRow = 20;
				break;
			case Region2.Notes:
				state.MaxRow = 30;
				break;
			default:
				state.MaxRow = 0;
				break;
			}
		}

		// Levels outside 0 to 4 get no per-level defaults here.
		switch (level)
		{
		case 0:
			if (state.FirstIndex == -1)
			{
				state.FirstIndex = 8226;
			}
			if (state.CurrentColumn == -1)
			{
				state.CurrentColumn = 0;
			}
			if (state.CurrentRow == -1)
			{
				short currentRow = 0;
				// When Marker bit 1 is set, level 0 starts at row 216 instead of 0.
				if ((state.Marker & 1) > 0)
				{
					currentRow = 216;
				}
				state.CurrentRow = currentRow;
			}
			break;
		case 1:
			if (state.FirstIndex == -1)
			{
				state.FirstIndex = 8211;
			}
			if (state.CurrentColumn == -1)
			{
				state.CurrentColumn = 288;
			}
			if (state.CurrentRow == -1)
			{
				state.CurrentRow = 468;
			}
			break;
		case 2:
			if (state.FirstIndex == -1)
			{
				state.FirstIndex = 8226;
			}
			if (state.CurrentColumn == -1)
			{
				state.CurrentColumn = 576;
			}
			if (state.CurrentRow == -1)
			{
				state.CurrentRow = 720;
			}
			break;
		case 3:
			if (state.FirstIndex == -1)
			{
				state.FirstIndex = 8211;
			}
			if (state.CurrentColumn == -1)
			{
				state.CurrentColumn = 864;
			}
			if (state.CurrentRow == -1)
			{
				state.CurrentRow = 1008;
			}
			break;
		case 4:
			if (state.FirstIndex == -1)
			{
				state.FirstIndex = 187;
			}
			if (state.CurrentColumn == -1)
			{
				state.CurrentColumn = 1152;
			}
			if (state.CurrentRow == -1)
			{
				state.CurrentRow = 1296;
			}
			break;
		}

		if (state.SecondIndex == -1)
		{
			state.SecondIndex = 0;
		}
		if (state.Scale == -1)
		{
			state.Scale = 100;
		}
		// Marker bit 4 turns off the default accent, so only an explicit Thickness can set
		// AccentColor.
		if ((state.Marker & 4) > 0)
		{
			if (state.Thickness == -1)
			{
				state.Thickness = defaults.Weight;
			}
			state.UsesDefaultAccent = false;
		}
		if (state.UsesDefaultAccent)
		{
			state.AccentColor = ((Encoder2)slide).ResolveColor(region >= Region2.CenterBody ? 1 : 3);
			state.Thickness = -1;
			state.UsesDefaultAccent = false;
		}
		if (state.Thickness >= 0)
		{
			state.AccentColor = ((Encoder2)slide).ResolveColor(state.Thickness);
			state.Thickness = -1;
		}
		if (state.Step == -1)
		{
			state.Step = 1;
		}
		if (state.Anchor == -1)
		{
			state.Anchor = 0;
		}
		if (state.Depth == -1)
		{
			state.Depth = 3;
		}
		// Phase is the one field whose sentinel is -2, so the final -1 it receives here is a real
		// value.
		if (state.Phase == -2)
		{
			state.Phase = -1;
		}
		if (state.MinRow == -1)
		{
			state.MinRow = 0;
		}
		if (state.MinColumn == -1)
		{
			state.MinColumn = 100;
		}
		if (state.MaxColumn == -1)
		{
			state.MaxColumn = 0;
		}
		if (state.Level == -1)
		{
			state.Level = 0;
		}
	}
}
