internal sealed partial class EntryResolver
{
    /// <summary>
    /// Bits of Defaults.Code that InheritFrom copies one at a time from a parent, each only when
    /// the parent's Serial has that same bit set.
    /// </summary>
    private static readonly uint[] InheritedCodeBits = { 1u, 2u, 4u, 16u, 512u };

    /// <summary>
    /// Builds the fully defaulted record for a region and level. It finds the owning
    /// ConvertedSlide, returns a cached record if one exists, and otherwise layers the master
    /// parent and the decoder entry. It then applies format keys, replaces each unset sentinel (-1,
    /// or -2 for Phase) with a fixed default, and stores the result in the slide's cache.
    /// </summary>
    internal ObjectRecord2 ResolveEntry(uint sourceId, Region2 region, int level, bool isData)
    {
        bool standalone = false;
        ConvertedSlide slide = null;

        // Walks up the parent chain from sourceId until a ConvertedSlide appears; if FindSource
        // returns null first, the default slide is used instead.
        ContextSource source = FindSource(sourceId);
        while (source != null)
        {
            if (source is ConvertedSlide)
            {
                slide = (ConvertedSlide)source;
                break;
            }
            source = FindSource(source.GetParentId());
        }
        if (slide == null)
            slide = GetDefaultSlide();

        // The cache is indexed by region, then level; a region or level beyond its dimensions
        // skips the lookup and resolution runs uncached.
        ObjectRecord2[,] cache = slide.StyleCache;
        if (cache != null && (int)region < cache.GetLength(0) && level < cache.GetLength(1))
        {
            ObjectRecord2 cached = cache[(int)region, level];
            if (cached != null)
                return cached;
        }

        ObjectRecord2 result = new ObjectRecord2();
        ObjectRecord2 parent = null;

        // Only these five regions inherit from the master. CenterTitle resolves against the
        // master's Title and the other four against the master's Body, all at the same level;
        // every other region is standalone.
        if (region == Region2.CenterTitle || region == Region2.CenterBody || region == Region2.HalfBody
            || region == Region2.QuarterBody || region == Region2.Other)
        {
            parent = ResolveParent(slide.GetMasterId(), region == Region2.CenterTitle ? Region2.Title : Region2.Body, level);
        }
        else
        {
            standalone = true;
        }

        // For inheriting regions, pass 0 applies the master parent and then swaps parent for the
        // decoder entry, and pass 1 applies that entry on top. Where both set a field, the entry's
        // value wins: if master and entry both carry FirstIndex with Revision bit 128, the second
        // InheritFrom overwrites the first.
        for (int pass = 0; pass < 2; pass++)
        {
            if (parent != null)
                InheritFrom(result, parent);

            BlockDecoder decoder;
            // Region Other takes its decoder from the presentation's master styles rather than
            // from the slide.
            if (region != Region2.Other)
                decoder = slide.Styles.GetDecoder(region);
            else
                decoder = GetDocument().GetPresentation().GetMasterStyles().GetDecoder(region);

            if (decoder != null)
            {
                // Clamps level to the last entry, so 3 entries and level 4 give level 2. The
                // clamped level is used for the rest of the method. With zero entries, level
                // becomes -1, parent is not replaced, and pass 1 applies the master parent again.
                if (decoder.Entries.Count <= level)
                    level = decoder.Entries.Count - 1;
                if (level >= 0)
                    parent = (ObjectRecord2)decoder.Entries[level];
            }

            if (standalone)
            {
                // A standalone region inherits nothing through InheritFrom; it takes a copy of its
                // decoder entry and stops after one pass. With no decoder entry, parent stays null
                // here and the defaults below apply.
                if (parent != null)
                {
                    result.Defaults = (ShapeDefaults)parent.Defaults.Clone();
                    result.State = (ShapeState)parent.State.Clone();
                }
                break;
            }
        }

        // Format keys run after inheritance, so they override Phase, Step, Anchor and Depth
        // wherever the key holds a value other than its sentinel (-2 for phase, -1 for the rest).
        ItemTable formats = slide.Styles.GetFormats(region);
        if (formats != null && level >= 0 && level < formats.Keys.Count)
        {
            FormatKey key = (FormatKey)formats.Keys[level];
            if (key.GetPhase() != -2)
                result.State.Phase = key.GetPhase();
            if (key.GetStep() != -1)
                result.State.Step = key.GetStep();
            if (key.GetAnchor() != -1)
                result.State.Anchor = key.GetAnchor();
            if (key.GetDepth() != -1)
                result.State.Depth = key.GetDepth();
        }

        // From here on, each field still at -1 gets a fixed default chosen by region and, for the
        // body-like regions, by level: Body at level 1 gets TailIndex 28, and at level 5 the
        // default branch gives 20.
        if (result.Defaults.TailIndex == -1)
        {
            switch (region)
            {
                case Region2.Title:
                case Region2.CenterTitle:
                    result.Defaults.TailIndex = 44;
                    break;
                case Region2.Body:
                case Region2.CenterBody:
                case Region2.QuarterBody:
                    switch (level)
                    {
                        case 0:
                            result.Defaults.TailIndex = 32;
                            break;
                        case 1:
                            result.Defaults.TailIndex = 28;
                            break;
                        case 2:
                            result.Defaults.TailIndex = 24;
                            break;
                        default:
                            result.Defaults.TailIndex = 20;
                            break;
                    }
                    break;
                case Region2.Notes:
                    result.Defaults.TailIndex = 12;
                    break;
                case Region2.HalfBody:
                    result.Defaults.TailIndex = 28;
                    break;
                default:
                    result.Defaults.TailIndex = 18;
                    break;
            }
        }

        if (result.Defaults.HeadIndex == -1)
            result.Defaults.HeadIndex = 0;
        if (result.Defaults.RightBound == -1)
            result.Defaults.RightBound = 0;
        if (result.Defaults.LeftBound == -1)
            result.Defaults.LeftBound = 0;
        if (result.Defaults.BodyIndex == -1)
            result.Defaults.BodyIndex = 0;

        // IsEnabled takes the slide's color index 1 for region values 5 and up, and index 3 below
        // that. Weight is then set to -1 so the next block does not overwrite the color.
        if (result.Defaults.IsEnabled)
        {
            result.Defaults.HighlightColor = ((Encoder2)slide).GetColor((int)region >= 5 ? 1 : 3);
            result.Defaults.Weight = -1;
            result.Defaults.IsEnabled = false;
        }
        // A non-negative Weight is treated as a color index, resolved through the slide and then
        // cleared to -1.
        if (result.Defaults.Weight >= 0)
        {
            result.Defaults.HighlightColor = ((Encoder2)slide).GetColor(result.Defaults.Weight);
            result.Defaults.Weight = -1;
        }

        // MaxRow defaults by region; Title, CenterTitle and every unlisted region get 0.
        if (result.State.MaxRow == -1)
        {
            switch (region)
            {
                case Region2.Title:
                case Region2.CenterTitle:
                    result.State.MaxRow = 0;
                    break;
                case Region2.Body:
                case Region2.CenterBody:
                case Region2.HalfBody:
                case Region2.QuarterBody:
                    result.State.MaxRow = 20;
                    break;
                case Region2.Notes:
                    result.State.MaxRow = 30;
                    break;
                default:
                    result.State.MaxRow = 0;
                    break;
            }
        }

        // Per-level defaults for FirstIndex, CurrentColumn and CurrentRow. Beyond level 0,
        // CurrentColumn and CurrentRow step by 288 per level, so level 2 gets 576 and 720. Levels
        // outside 0–4, including -1 after clamping on an empty decoder, get none here and keep -1.
        switch (level)
        {
            case 0:
                if (result.State.FirstIndex == -1)
                    result.State.FirstIndex = 8226;
                if (result.State.CurrentColumn == -1)
                    result.State.CurrentColumn = 0;
                // At level 0, Marker bit 1 (possibly merged in from a parent) chooses between 216
                // and 0.
                if (result.State.CurrentRow == -1)
                    result.State.CurrentRow = (result.State.Marker & 1) > 0 ? (short)216 : (short)0;
                break;
            case 1:
                if (result.State.FirstIndex == -1)
                    result.State.FirstIndex = 8211;
                if (result.State.CurrentColumn == -1)
                    result.State.CurrentColumn = 288;
                if (result.State.CurrentRow == -1)
                    result.State.CurrentRow = 468;
                break;
            case 2:
                if (result.State.FirstIndex == -1)
                    result.State.FirstIndex = 8226;
                if (result.State.CurrentColumn == -1)
                    result.State.CurrentColumn = 576;
                if (result.State.CurrentRow == -1)
                    result.State.CurrentRow = 720;
                break;
            case 3:
                if (result.State.FirstIndex == -1)
                    result.State.FirstIndex = 8211;
                if (result.State.CurrentColumn == -1)
                    result.State.CurrentColumn = 864;
                if (result.State.CurrentRow == -1)
                    result.State.CurrentRow = 1008;
                break;
            case 4:
                if (result.State.FirstIndex == -1)
                    result.State.FirstIndex = 187;
                if (result.State.CurrentColumn == -1)
                    result.State.CurrentColumn = 1152;
                if (result.State.CurrentRow == -1)
                    result.State.CurrentRow = 1296;
                break;
        }

        if (result.State.SecondIndex == -1)
            result.State.SecondIndex = 0;
        if (result.State.Percent == -1)
            result.State.Percent = 100;

        // Marker bit 4 suppresses the default accent and seeds an unset Thickness from
        // Defaults.Weight. If a highlight step above ran, Weight is already -1 and Thickness stays
        // -1.
        if ((result.State.Marker & 4) > 0)
        {
            if (result.State.Thickness == -1)
                result.State.Thickness = result.Defaults.Weight;
            result.State.UseDefaultAccent = false;
        }

        // Same two-step resolution as the highlight color: the default accent uses index 1 or 3 by
        // region, otherwise a non-negative Thickness is used as the color index, and Thickness is
        // cleared afterwards.
        if (result.State.UseDefaultAccent)
        {
            result.State.AccentColor = ((Encoder2)slide).GetColor((int)region >= 5 ? 1 : 3);
            result.State.Thickness = -1;
            result.State.UseDefaultAccent = false;
        }
        if (result.State.Thickness >= 0)
        {
            result.State.AccentColor = ((Encoder2)slide).GetColor(result.State.Thickness);
            result.State.Thickness = -1;
        }

        // Remaining sentinel defaults. Phase's unset marker is -2, and it is replaced by -1 rather
        // than by a positive value.
        if (result.State.Step == -1)
            result.State.Step = 1;
        if (result.State.Anchor == -1)
            result.State.Anchor = 0;
        if (result.State.Depth == -1)
            result.State.Depth = 3;
        if (result.State.Phase == -2)
            result.State.Phase = -1;
        if (result.State.MinRow == -1)
            result.State.MinRow = 0;
        if (result.State.MinColumn == -1)
            result.State.MinColumn = 100;
        if (result.State.MaxColumn == -1)
            result.State.MaxColumn = 0;
        if (result.State.Level == -1)
            result.State.Level = 0;

        // Stores under the clamped level, and the added level >= 0 check keeps a -1 level out of
        // the cache. A later request with an unclamped level larger than the entry count misses
        // this slot and resolves again.
        if (cache != null && (int)region < cache.GetLength(0) && level >= 0 && level < cache.GetLength(1))
            cache[(int)region, level] = result;

        return result;
    }

    /// <summary>
    /// Copies a parent field only when the parent flags it as set (Serial bits for Defaults,
    /// Revision bits for State) and its value is not that field's sentinel. It then ORs the flag
    /// words into the result.
    /// </summary>
    private static void InheritFrom(ObjectRecord2 result, ObjectRecord2 parent)
    {
        // For bit 4, for example: with result Code 0b0110 and parent Code 0b0011, the result's bit
        // 4 is cleared and replaced by the parent's 0, giving 0b0010. All other bits are left
        // untouched.
        foreach (uint bit in InheritedCodeBits)
        {
            if ((parent.Defaults.Serial & bit) != 0u)
            {
                result.Defaults.Serial |= bit;
                result.Defaults.Code = (ushort)((result.Defaults.Code & ~bit) | (parent.Defaults.Code & bit));
            }
        }

        // IsActive is cleared on every inheritance, whatever the parent holds.
        result.Defaults.IsActive = false;

        if ((parent.Defaults.Serial & 65536u) != 0u && parent.Defaults.HeadIndex != -1)
            result.Defaults.HeadIndex = parent.Defaults.HeadIndex;
        if ((parent.Defaults.Serial & 131072u) != 0u && parent.Defaults.TailIndex != -1)
            result.Defaults.TailIndex = parent.Defaults.TailIndex;
        // The highlight color, Weight and IsEnabled move as one group, and only when the parent
        // has IsEnabled false.
        if ((parent.Defaults.Serial & 262144u) != 0u && !parent.Defaults.IsEnabled)
        {
            result.Defaults.HighlightColor = parent.Defaults.HighlightColor;
            result.Defaults.Weight = parent.Defaults.Weight;
            result.Defaults.IsEnabled = parent.Defaults.IsEnabled;
        }
        // Limit uses -101 as its unset sentinel instead of -1.
        if ((parent.Defaults.Serial & 524288u) != 0u && parent.Defaults.Limit != -101)
            result.Defaults.Limit = parent.Defaults.Limit;
        if ((parent.Defaults.Serial & 2097152u) != 0u && parent.Defaults.BodyIndex != -1)
            result.Defaults.BodyIndex = parent.Defaults.BodyIndex;
        if ((parent.Defaults.Serial & 4194304u) != 0u && parent.Defaults.LeftBound != -1)
            result.Defaults.LeftBound = parent.Defaults.LeftBound;
        if ((parent.Defaults.Serial & 8388608u) != 0u && parent.Defaults.RightBound != -1)
            result.Defaults.RightBound = parent.Defaults.RightBound;

        // The merged flag words let ResolveEntry's later Marker checks (bits 1 and 4) see bits
        // contributed by either pass's parent.
        result.Defaults.Serial |= parent.Defaults.Serial;
        result.State.Marker |= parent.State.Marker;
        result.State.Revision |= parent.State.Revision;

        if ((parent.State.Revision & 16u) != 0u && parent.State.SecondIndex != -1)
            result.State.SecondIndex = parent.State.SecondIndex;
        if ((parent.State.Revision & 32u) != 0u && !parent.State.UseDefaultAccent)
        {
            result.State.AccentColor = parent.State.AccentColor;
            result.State.Thickness = parent.State.Thickness;
            result.State.UseDefaultAccent = parent.State.UseDefaultAccent;
        }
        if ((parent.State.Revision & 64u) != 0u && parent.State.Percent != -1)
            result.State.Percent = parent.State.Percent;
        if ((parent.State.Revision & 128u) != 0u && parent.State.FirstIndex != -1)
            result.State.FirstIndex = parent.State.FirstIndex;
        if ((parent.State.Revision & 256u) != 0u && parent.State.CurrentRow != -1)
            result.State.CurrentRow = parent.State.CurrentRow;
        if ((parent.State.Revision & 1024u) != 0u && parent.State.CurrentColumn != -1)
            result.State.CurrentColumn = parent.State.CurrentColumn;
        if ((parent.State.Revision & 2048u) != 0u && parent.State.MinRow != -1)
            result.State.MinRow = parent.State.MinRow;
        if ((parent.State.Revision & 4096u) != 0u && parent.State.MinColumn != -1)
            result.State.MinColumn = parent.State.MinColumn;
        if ((parent.State.Revision & 8192u) != 0u && parent.State.MaxRow != -1)
            result.State.MaxRow = parent.State.MaxRow;
        if ((parent.State.Revision & 16384u) != 0u && parent.State.MaxColumn != -1)
            result.State.MaxColumn = parent.State.MaxColumn;
        // Mask 917504 is the sum of three bits (131072, 262144 and 524288). Any one of them allows
        // all three edges to be copied, each only when the parent's value is non-negative.
        if ((parent.State.Revision & 917504u) != 0u && parent.State.LeftEdge >= 0)
            result.State.LeftEdge = parent.State.LeftEdge;
        if ((parent.State.Revision & 917504u) != 0u && parent.State.TopEdge >= 0)
            result.State.TopEdge = parent.State.TopEdge;
        if ((parent.State.Revision & 917504u) != 0u && parent.State.RightEdge >= 0)
            result.State.RightEdge = parent.State.RightEdge;
        if ((parent.State.Revision & 1048576u) != 0u && parent.State.Level != -1)
            result.State.Level = parent.State.Level;
        if ((parent.State.Revision & 2097152u) != 0u && parent.State.Tag != -1)
            result.State.Tag = parent.State.Tag;

        // Phase, Step, Anchor and Depth are copied whenever the parent holds a non-sentinel value,
        // with no flag check.
        if (parent.State.Phase != -2)
            result.State.Phase = parent.State.Phase;
        if (parent.State.Step != -1)
            result.State.Step = parent.State.Step;
        if (parent.State.Anchor != -1)
            result.State.Anchor = parent.State.Anchor;
        if (parent.State.Depth != -1)
            result.State.Depth = parent.State.Depth;
    }
}
