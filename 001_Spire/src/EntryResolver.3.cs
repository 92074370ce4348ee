internal sealed partial class EntryResolver
{
    /// <summary>
    /// Builds a merged record for one entry of a region and caches it per slide. Regions below 4
    /// are handed straight to ResolveCachedEntry. For other regions it finds the owning
    /// ConvertedSlide and checks that slide's EntryCache. On a miss it combines the slide's own
    /// decoder entry with a record resolved from the slide's master, applies item-table keys and
    /// state flags, and stores the result.
    /// </summary>
    internal ObjectRecord2 ResolveTile(uint id, Region2 region, int index, bool useCache)
    {
        // Regions 0 to 3 are delegated whole; the master lookup below passes region 0 or 1, so it
        // always takes this path.
        if ((int)region < 4)
            return ResolveCachedEntry(id, region, index, useCache);

        ConvertedSlide slide = null;
        ContextSource context = FindContext(id);
        // Walks up the parent chain from the context for id until a ConvertedSlide turns up; if
        // the chain ends without one, the default slide is used.
        while (context != null)
        {
            if ((object)context is ConvertedSlide)
            {
                slide = (ConvertedSlide)(object)context;
                break;
            }
            context = FindContext(context.GetParentId());
        }
        if (slide == null)
            slide = GetDefaultSlide();

        ObjectRecord2[,] cache = slide.EntryCache;
        // The cache is indexed by region, then entry index, and any out-of-range pair simply skips
        // the cache read.
        if (cache != null && (int)region < cache.GetLength(0) && index < cache.GetLength(1))
        {
            ObjectRecord2 cached = cache[(int)region, index];
            if (cached != null)
                return cached;
        }

        ObjectRecord2 result = new ObjectRecord2();
        ObjectRecord2 own = null;
        // Region 4 reads its decoder from the document master's format scheme; every other region
        // reads from the slide's own formats.
        BlockDecoder decoder = region == (Region2)4
            ? GetDocument().GetMaster().GetFormatScheme().GetDecoder(region)
            : slide.Formats.GetDecoder(region);
        if (decoder != null)
        {
            // An index past the end is clamped to the last entry, so index 7 with 3 entries
            // becomes 2; with no entries it becomes -1 and own stays null. The clamped index is
            // also used for the later lookups and the cache store.
            if (decoder.Entries.Count <= index)
                index = decoder.Entries.Count - 1;
            if (index >= 0)
                own = (ObjectRecord2)decoder.Entries[index];
        }

        ObjectRecord2 inherited = own;
        // For region 4 the inherited record is the own record itself; region 6 inherits from
        // master region 0 and all others from master region 1.
        if (region != (Region2)4)
            inherited = ResolveCachedEntry(slide.GetMasterId(), (Region2)(region == (Region2)6 ? 0 : 1), index, useCache);

        if (own != null)
        {
            ShapeDefaults defaults = result.Defaults;
            defaults.Code = (ushort)(defaults.Code & -65536);
            // The low 16 bits of Code come from the own record when its Serial low 16 bits are
            // nonzero, otherwise from the inherited record.
            defaults.Code |= (own.Defaults.Serial & 0xFFFFu) == 0u
                ? (ushort)(inherited.Defaults.Code & 0xFFFF)
                : (ushort)(own.Defaults.Code & 0xFFFF);
            defaults.IsActive = false;

            ShapeState state = result.State;
            state.Marker = (ushort)(state.Marker & -16);
            // The low 4 bits of Marker are chosen the same way, keyed on the own record's Revision
            // low 4 bits.
            state.Marker |= (own.State.Revision & 15u) == 0u
                ? (ushort)(inherited.State.Marker & 15)
                : (ushort)(own.State.Marker & 15);

            // Values of the inherited record first, then the element's own values override them.
            foreach (ObjectRecord2 source in new ObjectRecord2[] { inherited, own })
            {
                // Each field is copied only when its Serial or Revision bit is set and the value
                // is not the sentinel (-1, or -101 for Limit); since own is processed second, its
                // values win.
                ShapeDefaults from = source.Defaults;
                if ((from.Serial & 0x10000u) != 0u && from.HeadIndex != -1)
                    defaults.HeadIndex = from.HeadIndex;
                if ((from.Serial & 0x20000u) != 0u && from.TailIndex != -1)
                    defaults.TailIndex = from.TailIndex;
                // The color, weight and enabled fields are copied as one group, and only when the
                // source has IsEnabled false.
                if ((from.Serial & 0x40000u) != 0u && !from.IsEnabled)
                {
                    defaults.HighlightColor = from.HighlightColor;
                    defaults.Weight = from.Weight;
                    defaults.IsEnabled = from.IsEnabled;
                }
                if ((from.Serial & 0x80000u) != 0u && from.Limit != -101)
                    defaults.Limit = from.Limit;
                if ((from.Serial & 0x200000u) != 0u && from.BodyIndex != -1)
                    defaults.BodyIndex = from.BodyIndex;
                if ((from.Serial & 0x400000u) != 0u && from.LeftBound != -1)
                    defaults.LeftBound = from.LeftBound;
                if ((from.Serial & 0x800000u) != 0u && from.RightBound != -1)
                    defaults.RightBound = from.RightBound;

                ShapeState fromState = source.State;
                if ((fromState.Revision & 0x10u) != 0u && fromState.SecondIndex != -1)
                    state.SecondIndex = fromState.SecondIndex;
                if ((fromState.Revision & 0x20u) != 0u && !fromState.IsAccentEnabled)
                {
                    state.AccentColor = fromState.AccentColor;
                    state.Thickness = fromState.Thickness;
                    state.IsAccentEnabled = fromState.IsAccentEnabled;
                }
                if ((fromState.Revision & 0x40u) != 0u && fromState.Offset != -1)
                    state.Offset = fromState.Offset;
                if ((fromState.Revision & 0x80u) != 0u && fromState.FirstIndex != -1)
                    state.FirstIndex = fromState.FirstIndex;
                if ((fromState.Revision & 0x100u) != 0u && fromState.CurrentRow != -1)
                    state.CurrentRow = fromState.CurrentRow;
                if ((fromState.Revision & 0x400u) != 0u && fromState.CurrentColumn != -1)
                    state.CurrentColumn = fromState.CurrentColumn;
                if ((fromState.Revision & 0x800u) != 0u && fromState.MinRow != -1)
                    state.MinRow = fromState.MinRow;
                if ((fromState.Revision & 0x1000u) != 0u && fromState.MinColumn != -1)
                    state.MinColumn = fromState.MinColumn;
                if ((fromState.Revision & 0x2000u) != 0u && fromState.MaxRow != -1)
                    state.MaxRow = fromState.MaxRow;
                if ((fromState.Revision & 0x4000u) != 0u && fromState.MaxColumn != -1)
                    state.MaxColumn = fromState.MaxColumn;
                // The three edges share one three-bit mask, so any of those bits permits copying;
                // a negative value counts as unset.
                if ((fromState.Revision & 0xE0000u) != 0u && fromState.LeftEdge >= 0)
                    state.LeftEdge = fromState.LeftEdge;
                if ((fromState.Revision & 0xE0000u) != 0u && fromState.TopEdge >= 0)
                    state.TopEdge = fromState.TopEdge;
                if ((fromState.Revision & 0xE0000u) != 0u && fromState.RightEdge >= 0)
                    state.RightEdge = fromState.RightEdge;
                if ((fromState.Revision & 0x100000u) != 0u && fromState.Level != -1)
                    state.Level = fromState.Level;
                if ((fromState.Revision & 0x200000u) != 0u && fromState.Tag != -1)
                    state.Tag = fromState.Tag;
                // These four fields are copied without a flag check; Phase uses -2 as its sentinel
                // rather than -1.
                if (fromState.Phase != -2)
                    state.Phase = fromState.Phase;
                if (fromState.Step != -1)
                    state.Step = fromState.Step;
                if (fromState.Anchor != -1)
                    state.Anchor = fromState.Anchor;
                if (fromState.Depth != -1)
                    state.Depth = fromState.Depth;
            }
        }

        ItemTable table = slide.Formats.GetItemTable(region);
        // Item-table keys at the same index override the same four unflagged state fields, with
        // the same sentinels.
        if (table != null && index >= 0 && index < table.Keys.Count)
        {
            FormatKey key = (FormatKey)table.Keys[index];
            if (key.GetPhase() != -2)
                result.State.Phase = key.GetPhase();
            if (key.GetStep() != -1)
                result.State.Step = key.GetStep();
            if (key.GetAnchor() != -1)
                result.State.Anchor = key.GetAnchor();
            if (key.GetDepth() != -1)
                result.State.Depth = key.GetDepth();
        }

        // Runs after all merging and key overrides and before the result is cached.
        ApplyStateFlags(slide, region, index, result);

        // The store also requires a non-negative index, so the -1 from an empty decoder is never
        // written.
        if (cache != null && (int)region < cache.GetLength(0) && index >= 0 && index < cache.GetLength(1))
            cache[(int)region, index] = result;

        return result;
    }
}
