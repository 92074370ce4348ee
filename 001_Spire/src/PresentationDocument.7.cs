internal sealed partial class PresentationDocument
{
    /// <summary>
    /// Builds the resolved attribute value for one item kind and level, or returns the cached one.
    /// When nothing is cached, it layers values in order: a base entry for derived kinds, then the
    /// matching record item, then the entry-list key for the level. It then fills every field still
    /// holding its unset marker (-1, or -2 for TailIndex) with a fixed default. Finally it resolves
    /// palette indices into colors and stores the result in the group's cache.
    /// </summary>
    internal AttributeValue GetOrCreateCell(uint shapeKey, ItemKind3 kind, int level, bool option)
    {
        bool copyDirect = false;
        ShapeGroup4 group = null;

        // Walks upward from the shape: each step follows ZOrder() to the next key and stops at the
        // first ShapeGroup4. The walk ends without a group when FindByKey returns null.
        Slide2 node = FindByKey(shapeKey);
        while (node != null)
        {
            if (node is ShapeGroup4)
            {
                group = (ShapeGroup4)node;
                break;
            }
            node = FindByKey(node.ZOrder());
        }
        // With no enclosing group, the first row entry supplies the records, palette and cache.
        if (group == null)
        {
            group = FirstRowEntry();
        }

        AttributeValue[,] cache = group.Cache;
        // The bounds checks keep kinds or levels beyond the cache's two dimensions from indexing
        // it; such requests skip the cache entirely.
        if (cache != null && (int)kind < cache.GetLength(0) && level < cache.GetLength(1))
        {
            AttributeValue cached = cache[(int)kind, level];
            if (cached != null)
            {
                // The cached object itself is returned, so every caller for this kind and level
                // shares one instance.
                return cached;
            }
        }

        AttributeValue result = new AttributeValue();
        AttributeValue source = null;

        // Derived kinds start from the base entry they inherit from: CenterTitle from Title, the
        // other four from Body. All remaining kinds take their record item wholesale instead of
        // merging it.
        switch (kind)
        {
            case ItemKind3.CenterTitle:
            case ItemKind3.CenterBody:
            case ItemKind3.HalfBody:
            case ItemKind3.QuarterBody:
            case ItemKind3.Other:
                source = CreateEntry(group.ColorCount(), kind == ItemKind3.CenterTitle ? ItemKind3.Title : ItemKind3.Body, level);
                break;
            default:
                copyDirect = true;
                break;
        }

        // The loop makes at most two passes. Pass 0 merges the base source, if any, and then
        // replaces source with the record item. Pass 1 merges that record item on top, so its
        // values override the base. For copyDirect kinds, source is still null in pass 0, so the
        // record is cloned and the loop breaks before any merge.
        int pass = 0;
        while (pass < 2)
        {
            if (source != null)
            {
                // For each of these five bits present in the source's Weight mask, the bit is
                // marked present in the result. The result's Style bit is cleared and then takes
                // the source's value. Example: bit 2 present, source Style 0, result Style 6 gives
                // result Style 4.
                foreach (uint bit in new uint[] { 1, 2, 4, 16, 512 })
                {
                    if ((source.Settings.Weight & bit) == 0)
                        continue;
                    result.Settings.Weight |= bit;
                    result.Settings.Style = (ushort)(result.Settings.Style & ~bit);
                    result.Settings.Style |= (ushort)(source.Settings.Style & bit);
                }
                result.Settings.IsEnabled = false;

                // Each guarded field is copied only when its presence bit is set and the source
                // holds a real value rather than the unset marker. For Skew the marker is -101,
                // not -1.
                if ((source.Settings.Weight & 65536) != 0 && source.Settings.Offset != -1)
                    result.Settings.Offset = source.Settings.Offset;
                if ((source.Settings.Weight & 131072) != 0 && source.Settings.Rotation != -1)
                    result.Settings.Rotation = source.Settings.Rotation;
                // BorderColor, Lines and IsAnchored are copied together, so the result never mixes
                // a color from one source with a palette index from another.
                if ((source.Settings.Weight & 262144) != 0 && !source.Settings.IsAnchored)
                {
                    result.Settings.BorderColor = source.Settings.BorderColor;
                    result.Settings.Lines = source.Settings.Lines;
                    result.Settings.IsAnchored = source.Settings.IsAnchored;
                }
                if ((source.Settings.Weight & 524288) != 0 && source.Settings.Skew != -101)
                    result.Settings.Skew = source.Settings.Skew;
                if ((source.Settings.Weight & 2097152) != 0 && source.Settings.Scale != -1)
                    result.Settings.Scale = source.Settings.Scale;
                if ((source.Settings.Weight & 4194304) != 0 && source.Settings.Anchor != -1)
                    result.Settings.Anchor = source.Settings.Anchor;
                if ((source.Settings.Weight & 8388608) != 0 && source.Settings.Pivot != -1)
                    result.Settings.Pivot = source.Settings.Pivot;

                // The whole masks are ORed in after the per-field copies, so presence bits
                // accumulate across both passes.
                result.Settings.Weight |= source.Settings.Weight;
                result.Format.Thickness |= source.Format.Thickness;
                result.Format.StyleFlags |= source.Format.StyleFlags;

                if ((source.Format.StyleFlags & 16) != 0 && source.Format.SecondIndex != -1)
                    result.Format.SecondIndex = source.Format.SecondIndex;
                if ((source.Format.StyleFlags & 32) != 0 && !source.Format.IsLocked)
                {
                    result.Format.FillColor = source.Format.FillColor;
                    result.Format.Layer = source.Format.Layer;
                    result.Format.IsLocked = source.Format.IsLocked;
                }
                if ((source.Format.StyleFlags & 64) != 0 && source.Format.ThirdIndex != -1)
                    result.Format.ThirdIndex = source.Format.ThirdIndex;
                if ((source.Format.StyleFlags & 128) != 0 && source.Format.FirstIndex != -1)
                    result.Format.FirstIndex = source.Format.FirstIndex;
                if ((source.Format.StyleFlags & 256) != 0 && source.Format.TopIndex != -1)
                    result.Format.TopIndex = source.Format.TopIndex;
                if ((source.Format.StyleFlags & 1024) != 0 && source.Format.BottomIndex != -1)
                    result.Format.BottomIndex = source.Format.BottomIndex;
                if ((source.Format.StyleFlags & 2048) != 0 && source.Format.StartIndex != -1)
                    result.Format.StartIndex = source.Format.StartIndex;
                if ((source.Format.StyleFlags & 4096) != 0 && source.Format.EndIndex != -1)
                    result.Format.EndIndex = source.Format.EndIndex;
                if ((source.Format.StyleFlags & 8192) != 0 && source.Format.LeftIndex != -1)
                    result.Format.LeftIndex = source.Format.LeftIndex;
                if ((source.Format.StyleFlags & 16384) != 0 && source.Format.RightIndex != -1)
                    result.Format.RightIndex = source.Format.RightIndex;
                // The three insets share one presence mask. They count as set when they are zero
                // or above, not when they differ from -1.
                if ((source.Format.StyleFlags & 917504) != 0 && source.Format.LeftInset >= 0)
                    result.Format.LeftInset = source.Format.LeftInset;
                if ((source.Format.StyleFlags & 917504) != 0 && source.Format.TopInset >= 0)
                    result.Format.TopInset = source.Format.TopInset;
                if ((source.Format.StyleFlags & 917504) != 0 && source.Format.RightInset >= 0)
                    result.Format.RightInset = source.Format.RightInset;
                if ((source.Format.StyleFlags & 1048576) != 0 && source.Format.HeadIndex != -1)
                    result.Format.HeadIndex = source.Format.HeadIndex;
                if ((source.Format.StyleFlags & 2097152) != 0 && source.Format.ConnectorIndex != -1)
                    result.Format.ConnectorIndex = source.Format.ConnectorIndex;

                // These four are copied without presence bits whenever they are not at their
                // marker. TailIndex uses -2 as its marker, so -1 is a value that gets carried
                // over.
                if (source.Format.TailIndex != -2)
                    result.Format.TailIndex = source.Format.TailIndex;
                if (source.Format.CornerIndex != -1)
                    result.Format.CornerIndex = source.Format.CornerIndex;
                if (source.Format.TextIndex != -1)
                    result.Format.TextIndex = source.Format.TextIndex;
                if (source.Format.GuideIndex != -1)
                    result.Format.GuideIndex = source.Format.GuideIndex;
            }

            ChildRecord record;
            // Other reads its record from the master's records; every other kind reads it from the
            // group's records.
            if (kind != ItemKind3.Other)
                record = group.Records.GetRecord(kind);
            else
                record = Presentation().GetMaster().GetRecords().GetRecord(kind);

            if (record != null)
            {
                // An out-of-range level is clamped to the last item, for example level 5 with 3
                // items becomes 2. The clamped level is used by every later step, including the
                // cache key. An empty record makes level -1 and leaves source unchanged.
                if (record.Items.Count <= level)
                    level = record.Items.Count - 1;
                if (level >= 0)
                    source = (AttributeValue)record.Items[level];
            }

            if (copyDirect)
            {
                // The clones replace the result's settings and format entirely. If no item was
                // found, the result keeps its freshly constructed values.
                if (source != null)
                {
                    result.Settings = (ShapeSettings)source.Settings.Clone();
                    result.Format = (ShapeFormat3)source.Format.Clone();
                }
                break;
            }
            pass++;
        }

        // Per-level keys from the entry list override the four marker-guarded format fields after
        // both passes. Each field is overridden only when the key's value is not its marker.
        EntryListRecord entryList = group.Records.GetEntryList(kind);
        if (entryList != null && level >= 0 && level < entryList.Keys.Count)
        {
            BindingKey key = (BindingKey)entryList.Keys[level];
            if (key.Flags() != -2)
                result.Format.TailIndex = key.Flags();
            if (key.Rank() != -1)
                result.Format.CornerIndex = key.Rank();
            if (key.Weight() != -1)
                result.Format.TextIndex = key.Weight();
            if (key.Scale() != -1)
                result.Format.GuideIndex = key.Scale();
        }

        // A rotation still unset gets a default by kind. Body, CenterBody and QuarterBody also
        // step down by level: 32 at level 0, 28 at level 1, 24 at level 2, and 20 at level 3 and
        // beyond.
        if (result.Settings.Rotation == -1)
        {
            switch (kind)
            {
                case ItemKind3.Title:
                case ItemKind3.CenterTitle:
                    result.Settings.Rotation = 44;
                    break;
                case ItemKind3.Body:
                case ItemKind3.CenterBody:
                case ItemKind3.QuarterBody:
                    switch (level)
                    {
                        case 0:
                            result.Settings.Rotation = 32;
                            break;
                        case 1:
                            result.Settings.Rotation = 28;
                            break;
                        case 2:
                            result.Settings.Rotation = 24;
                            break;
                        default:
                            result.Settings.Rotation = 20;
                            break;
                    }
                    break;
                case ItemKind3.HalfBody:
                    result.Settings.Rotation = 28;
                    break;
                case ItemKind3.Notes:
                    result.Settings.Rotation = 12;
                    break;
                default:
                    result.Settings.Rotation = 18;
                    break;
            }
        }

        if (result.Settings.Offset == -1)
            result.Settings.Offset = 0;
        if (result.Settings.Pivot == -1)
            result.Settings.Pivot = 0;
        if (result.Settings.Anchor == -1)
            result.Settings.Anchor = 0;
        if (result.Settings.Scale == -1)
            result.Settings.Scale = 0;

        // An anchored border takes palette entry 1 for kinds whose numeric value is 5 or more, and
        // entry 3 otherwise. Lines is then cleared, so the next check does not override this
        // color.
        if (result.Settings.IsAnchored)
        {
            result.Settings.BorderColor = ((ItemContainer3)group).ColorAt((int)kind >= 5 ? 1 : 3);
            result.Settings.Lines = -1;
            result.Settings.IsAnchored = false;
        }
        // A non-negative Lines is a palette index. It is turned into a color and reset to -1,
        // which marks the border as resolved.
        if (result.Settings.Lines >= 0)
        {
            result.Settings.BorderColor = ((ItemContainer3)group).ColorAt(result.Settings.Lines);
            result.Settings.Lines = -1;
        }

        // A LeftIndex still unset gets 0 for title kinds, 20 for body kinds and 30 for Notes.
        if (result.Format.LeftIndex == -1)
        {
            switch (kind)
            {
                case ItemKind3.Title:
                case ItemKind3.CenterTitle:
                    result.Format.LeftIndex = 0;
                    break;
                case ItemKind3.Body:
                case ItemKind3.CenterBody:
                case ItemKind3.HalfBody:
                case ItemKind3.QuarterBody:
                    result.Format.LeftIndex = 20;
                    break;
                case ItemKind3.Notes:
                    result.Format.LeftIndex = 30;
                    break;
                default:
                    result.Format.LeftIndex = 0;
                    break;
            }
        }

        // Level defaults cover levels 0 through 4 only. Any other level leaves FirstIndex,
        // BottomIndex and TopIndex as they are here. BottomIndex rises by 288 per level, from 0 to
        // 1152.
        switch (level)
        {
            case 0:
                if (result.Format.FirstIndex == -1)
                    result.Format.FirstIndex = 8226;
                if (result.Format.BottomIndex == -1)
                    result.Format.BottomIndex = 0;
                // At level 0 the TopIndex default depends on bit 1 of Thickness: 216 when it is
                // set, 0 otherwise.
                if (result.Format.TopIndex == -1)
                    result.Format.TopIndex = (result.Format.Thickness & 1) > 0 ? (short)216 : (short)0;
                break;
            case 1:
                if (result.Format.FirstIndex == -1)
                    result.Format.FirstIndex = 8211;
                if (result.Format.BottomIndex == -1)
                    result.Format.BottomIndex = 288;
                if (result.Format.TopIndex == -1)
                    result.Format.TopIndex = 468;
                break;
            case 2:
                if (result.Format.FirstIndex == -1)
                    result.Format.FirstIndex = 8226;
                if (result.Format.BottomIndex == -1)
                    result.Format.BottomIndex = 576;
                if (result.Format.TopIndex == -1)
                    result.Format.TopIndex = 720;
                break;
            case 3:
                if (result.Format.FirstIndex == -1)
                    result.Format.FirstIndex = 8211;
                if (result.Format.BottomIndex == -1)
                    result.Format.BottomIndex = 864;
                if (result.Format.TopIndex == -1)
                    result.Format.TopIndex = 1008;
                break;
            case 4:
                if (result.Format.FirstIndex == -1)
                    result.Format.FirstIndex = 187;
                if (result.Format.BottomIndex == -1)
                    result.Format.BottomIndex = 1152;
                if (result.Format.TopIndex == -1)
                    result.Format.TopIndex = 1296;
                break;
        }

        if (result.Format.SecondIndex == -1)
            result.Format.SecondIndex = 0;
        if (result.Format.ThirdIndex == -1)
            result.Format.ThirdIndex = 100;

        // When Thickness bit 4 is set, an unset Layer is taken from Settings.Lines. IsLocked is
        // also cleared, which skips the palette fallback for the fill just below.
        if ((result.Format.Thickness & 4) > 0)
        {
            if (result.Format.Layer == -1)
                result.Format.Layer = result.Settings.Lines;
            result.Format.IsLocked = false;
        }

        // Fill resolution mirrors the border above. A locked fill takes palette entry 1 or 3 by
        // kind; otherwise a non-negative Layer is looked up in the palette and reset to -1.
        if (result.Format.IsLocked)
        {
            result.Format.FillColor = ((ItemContainer3)group).ColorAt((int)kind >= 5 ? 1 : 3);
            result.Format.Layer = -1;
            result.Format.IsLocked = false;
        }
        if (result.Format.Layer >= 0)
        {
            result.Format.FillColor = ((ItemContainer3)group).ColorAt(result.Format.Layer);
            result.Format.Layer = -1;
        }

        if (result.Format.CornerIndex == -1)
            result.Format.CornerIndex = 1;
        if (result.Format.TextIndex == -1)
            result.Format.TextIndex = 0;
        if (result.Format.GuideIndex == -1)
            result.Format.GuideIndex = 3;
        // TailIndex changes from its -2 marker to -1 only at this point, after all sources have
        // had their chance to set it.
        if (result.Format.TailIndex == -2)
            result.Format.TailIndex = -1;
        if (result.Format.StartIndex == -1)
            result.Format.StartIndex = 0;
        if (result.Format.EndIndex == -1)
            result.Format.EndIndex = 100;
        if (result.Format.RightIndex == -1)
            result.Format.RightIndex = 0;
        if (result.Format.HeadIndex == -1)
            result.Format.HeadIndex = 0;

        // Here the level must also be non-negative, so a level clamped to -1 by an empty record is
        // never stored. Such requests rebuild the value on every call.
        if (cache != null && (int)kind < cache.GetLength(0) && level >= 0 && level < cache.GetLength(1))
        {
            cache[(int)kind, level] = result;
        }

        return result;
    }
}
