internal sealed partial class PresentationDocument
{
    /// <summary>
    /// Resolves the effective attribute value for a kind and index under the given tag. Kinds below
    /// Shared go straight to FindEncoding. Other kinds locate an owning ShapeGroup4, try its cell
    /// cache, and merge a style item over a base value field by field. Entry-list overrides and
    /// ApplyEncoding follow, and the result is stored back in the cache.
    /// </summary>
    internal AttributeValue ResolveCell(uint tag, ItemKind3 kind, int index, bool includeDefaults)
    {
        // For kinds ordered before Shared, the group walk, merge and cache are skipped entirely.
        // The caller's arguments pass unchanged to FindEncoding.
        if (kind < ItemKind3.Shared)
        {
            return FindEncoding(tag, kind, index, includeDefaults);
        }

        ShapeGroup4 group = null;
        Slide2 slide = FindByKey(tag);
        // Climbs from the slide for tag through successive ZOrder keys until it meets a
        // ShapeGroup4. The walk stops early when FindByKey returns null.
        while (slide != null)
        {
            if (slide is ShapeGroup4)
            {
                group = (ShapeGroup4)slide;
                break;
            }
            slide = FindByKey(slide.ZOrder());
        }
        // When no ancestor is a group, or tag matches nothing, FirstRowEntry supplies the group,
        // so group is dereferenced below without a null check.
        if (group == null)
        {
            group = FirstRowEntry();
        }

        AttributeValue[,] cache = group.CellCache;
        // The cache is indexed by kind, then index. A null cache or out-of-range coordinates skip
        // caching instead of throwing. A null slot means the pair has not been resolved yet.
        if (cache != null && (int)kind < cache.GetLength(0) && index >= 0 && index < cache.GetLength(1))
        {
            AttributeValue cached = cache[(int)kind, index];
            if (cached != null)
            {
                return cached;
            }
        }

        // Fields not overwritten below keep whatever AttributeValue's constructor gives them.
        AttributeValue result = new AttributeValue();
        AttributeValue style = null;
        ChildRecord record;
        // The Shared kind reads its record from the master's styles, and every other kind reads
        // from the group's container.
        if (kind == ItemKind3.Shared)
        {
            record = Presentation().GetMaster().GetStyles().FindChild(kind);
        }
        else
        {
            record = group.Container.FindChild(kind);
        }
        if (record != null)
        {
            // An index past the end is clamped to the last item: index 5 with 3 items becomes 2.
            // With zero items, index becomes -1 and style stays null. The reassigned index is used
            // by everything that follows, including the entry-list lookup and the cache store.
            if (record.Items.Count <= index)
            {
                index = record.Items.Count - 1;
            }
            if (index >= 0)
            {
                style = (AttributeValue)record.Items[index];
            }
        }

        AttributeValue baseStyle = style;
        // For non-Shared kinds, the base comes from FindEncoding on the group's ColorCount.
        // Alternate maps to Primary, and any other kind maps to Secondary. For Shared, the base is
        // the style itself, so each base/style pair below applies the same value twice.
        if (kind != ItemKind3.Shared)
        {
            baseStyle = FindEncoding(group.ColorCount(), kind == ItemKind3.Alternate ? ItemKind3.Primary : ItemKind3.Secondary, index, includeDefaults);
        }

        // The merge runs only when a style item was found. Each field is copied from the base
        // first and then from the style, so the style wins wherever both qualify. A source
        // qualifies when its bit is set in Settings.Weight or Format.StyleFlags and the value is
        // not that field's skip value.
        if (style != null)
        {
            // The mask with -65536 zeroes the low 16 bits, which for a ushort leaves 0. The next
            // line fills them from the style when any low-16 bit of the style's Weight is set,
            // otherwise from the base. For example, a style Weight of 65536 has a zero low half,
            // so the base Style is used.
            result.Settings.Style = (ushort)(result.Settings.Style & -65536);
            result.Settings.Style |= (style.Settings.Weight & 65535u) == 0u ? (ushort)(baseStyle.Settings.Style & 65535) : (ushort)(style.Settings.Style & 65535);
            // In this merge path, IsEnabled is always reset to false, whatever the sources hold.
            result.Settings.IsEnabled = false;

            if ((baseStyle.Settings.Weight & 65536u) != 0u && baseStyle.Settings.Offset != -1)
                result.Settings.Offset = baseStyle.Settings.Offset;
            if ((style.Settings.Weight & 65536u) != 0u && style.Settings.Offset != -1)
                result.Settings.Offset = style.Settings.Offset;

            if ((baseStyle.Settings.Weight & 131072u) != 0u && baseStyle.Settings.Rotation != -1)
                result.Settings.Rotation = baseStyle.Settings.Rotation;
            if ((style.Settings.Weight & 131072u) != 0u && style.Settings.Rotation != -1)
                result.Settings.Rotation = style.Settings.Rotation;

            // Border color, lines and the anchored flag travel together. They come only from a
            // source whose IsAnchored is false, so the IsAnchored copied here is always false.
            if ((baseStyle.Settings.Weight & 262144u) != 0u && !baseStyle.Settings.IsAnchored)
            {
                result.Settings.BorderColor = baseStyle.Settings.BorderColor;
                result.Settings.Lines = baseStyle.Settings.Lines;
                result.Settings.IsAnchored = baseStyle.Settings.IsAnchored;
            }
            if ((style.Settings.Weight & 262144u) != 0u && !style.Settings.IsAnchored)
            {
                result.Settings.BorderColor = style.Settings.BorderColor;
                result.Settings.Lines = style.Settings.Lines;
                result.Settings.IsAnchored = style.Settings.IsAnchored;
            }

            // Skew treats -101, not -1, as the value to skip.
            if ((baseStyle.Settings.Weight & 524288u) != 0u && baseStyle.Settings.Skew != -101)
                result.Settings.Skew = baseStyle.Settings.Skew;
            if ((style.Settings.Weight & 524288u) != 0u && style.Settings.Skew != -101)
                result.Settings.Skew = style.Settings.Skew;

            if ((baseStyle.Settings.Weight & 2097152u) != 0u && baseStyle.Settings.Scale != -1)
                result.Settings.Scale = baseStyle.Settings.Scale;
            if ((style.Settings.Weight & 2097152u) != 0u && style.Settings.Scale != -1)
                result.Settings.Scale = style.Settings.Scale;

            if ((baseStyle.Settings.Weight & 4194304u) != 0u && baseStyle.Settings.Anchor != -1)
                result.Settings.Anchor = baseStyle.Settings.Anchor;
            if ((style.Settings.Weight & 4194304u) != 0u && style.Settings.Anchor != -1)
                result.Settings.Anchor = style.Settings.Anchor;

            if ((baseStyle.Settings.Weight & 8388608u) != 0u && baseStyle.Settings.Pivot != -1)
                result.Settings.Pivot = baseStyle.Settings.Pivot;
            if ((style.Settings.Weight & 8388608u) != 0u && style.Settings.Pivot != -1)
                result.Settings.Pivot = style.Settings.Pivot;

            // Thickness follows the same scheme on four bits. Its low four bits are cleared, then
            // taken from the style if any of the style's low four StyleFlags bits is set,
            // otherwise from the base.
            result.Format.Thickness = (ushort)(result.Format.Thickness & -16);
            result.Format.Thickness |= (style.Format.StyleFlags & 15u) == 0u ? (ushort)(baseStyle.Format.Thickness & 15) : (ushort)(style.Format.Thickness & 15);

            if ((baseStyle.Format.StyleFlags & 16u) != 0u && baseStyle.Format.SecondIndex != -1)
                result.Format.SecondIndex = baseStyle.Format.SecondIndex;
            if ((style.Format.StyleFlags & 16u) != 0u && style.Format.SecondIndex != -1)
                result.Format.SecondIndex = style.Format.SecondIndex;

            if ((baseStyle.Format.StyleFlags & 32u) != 0u && !baseStyle.Format.IsLocked)
            {
                result.Format.FillColor = baseStyle.Format.FillColor;
                result.Format.Layer = baseStyle.Format.Layer;
                result.Format.IsLocked = baseStyle.Format.IsLocked;
            }
            if ((style.Format.StyleFlags & 32u) != 0u && !style.Format.IsLocked)
            {
                result.Format.FillColor = style.Format.FillColor;
                result.Format.Layer = style.Format.Layer;
                result.Format.IsLocked = style.Format.IsLocked;
            }

            if ((baseStyle.Format.StyleFlags & 64u) != 0u && baseStyle.Format.ThirdIndex != -1)
                result.Format.ThirdIndex = baseStyle.Format.ThirdIndex;
            if ((style.Format.StyleFlags & 64u) != 0u && style.Format.ThirdIndex != -1)
                result.Format.ThirdIndex = style.Format.ThirdIndex;

            if ((baseStyle.Format.StyleFlags & 128u) != 0u && baseStyle.Format.FirstIndex != -1)
                result.Format.FirstIndex = baseStyle.Format.FirstIndex;
            if ((style.Format.StyleFlags & 128u) != 0u && style.Format.FirstIndex != -1)
                result.Format.FirstIndex = style.Format.FirstIndex;

            if ((baseStyle.Format.StyleFlags & 256u) != 0u && baseStyle.Format.TopIndex != -1)
                result.Format.TopIndex = baseStyle.Format.TopIndex;
            if ((style.Format.StyleFlags & 256u) != 0u && style.Format.TopIndex != -1)
                result.Format.TopIndex = style.Format.TopIndex;

            if ((baseStyle.Format.StyleFlags & 1024u) != 0u && baseStyle.Format.BottomIndex != -1)
                result.Format.BottomIndex = baseStyle.Format.BottomIndex;
            if ((style.Format.StyleFlags & 1024u) != 0u && style.Format.BottomIndex != -1)
                result.Format.BottomIndex = style.Format.BottomIndex;

            if ((baseStyle.Format.StyleFlags & 2048u) != 0u && baseStyle.Format.StartIndex != -1)
                result.Format.StartIndex = baseStyle.Format.StartIndex;
            if ((style.Format.StyleFlags & 2048u) != 0u && style.Format.StartIndex != -1)
                result.Format.StartIndex = style.Format.StartIndex;

            if ((baseStyle.Format.StyleFlags & 4096u) != 0u && baseStyle.Format.EndIndex != -1)
                result.Format.EndIndex = baseStyle.Format.EndIndex;
            if ((style.Format.StyleFlags & 4096u) != 0u && style.Format.EndIndex != -1)
                result.Format.EndIndex = style.Format.EndIndex;

            if ((baseStyle.Format.StyleFlags & 8192u) != 0u && baseStyle.Format.LeftIndex != -1)
                result.Format.LeftIndex = baseStyle.Format.LeftIndex;
            if ((style.Format.StyleFlags & 8192u) != 0u && style.Format.LeftIndex != -1)
                result.Format.LeftIndex = style.Format.LeftIndex;

            if ((baseStyle.Format.StyleFlags & 16384u) != 0u && baseStyle.Format.RightIndex != -1)
                result.Format.RightIndex = baseStyle.Format.RightIndex;
            if ((style.Format.StyleFlags & 16384u) != 0u && style.Format.RightIndex != -1)
                result.Format.RightIndex = style.Format.RightIndex;

            // The three insets share one mask, and a source qualifies when any bit of it is set.
            // Each inset is copied on its own, and only when it is non-negative.
            if ((baseStyle.Format.StyleFlags & 917504u) != 0u && baseStyle.Format.LeftInset >= 0)
                result.Format.LeftInset = baseStyle.Format.LeftInset;
            if ((style.Format.StyleFlags & 917504u) != 0u && style.Format.LeftInset >= 0)
                result.Format.LeftInset = style.Format.LeftInset;

            if ((baseStyle.Format.StyleFlags & 917504u) != 0u && baseStyle.Format.TopInset >= 0)
                result.Format.TopInset = baseStyle.Format.TopInset;
            if ((style.Format.StyleFlags & 917504u) != 0u && style.Format.TopInset >= 0)
                result.Format.TopInset = style.Format.TopInset;

            if ((baseStyle.Format.StyleFlags & 917504u) != 0u && baseStyle.Format.RightInset >= 0)
                result.Format.RightInset = baseStyle.Format.RightInset;
            if ((style.Format.StyleFlags & 917504u) != 0u && style.Format.RightInset >= 0)
                result.Format.RightInset = style.Format.RightInset;

            if ((baseStyle.Format.StyleFlags & 1048576u) != 0u && baseStyle.Format.HeadIndex != -1)
                result.Format.HeadIndex = baseStyle.Format.HeadIndex;
            if ((style.Format.StyleFlags & 1048576u) != 0u && style.Format.HeadIndex != -1)
                result.Format.HeadIndex = style.Format.HeadIndex;

            if ((baseStyle.Format.StyleFlags & 2097152u) != 0u && baseStyle.Format.ConnectorIndex != -1)
                result.Format.ConnectorIndex = baseStyle.Format.ConnectorIndex;
            if ((style.Format.StyleFlags & 2097152u) != 0u && style.Format.ConnectorIndex != -1)
                result.Format.ConnectorIndex = style.Format.ConnectorIndex;

            // These four fields have no flag test. Any value other than the skip value (-2 for
            // TailIndex, -1 for the other three) is copied, base first, then style.
            if (baseStyle.Format.TailIndex != -2)
                result.Format.TailIndex = baseStyle.Format.TailIndex;
            if (style.Format.TailIndex != -2)
                result.Format.TailIndex = style.Format.TailIndex;

            if (baseStyle.Format.CornerIndex != -1)
                result.Format.CornerIndex = baseStyle.Format.CornerIndex;
            if (style.Format.CornerIndex != -1)
                result.Format.CornerIndex = style.Format.CornerIndex;

            if (baseStyle.Format.TextIndex != -1)
                result.Format.TextIndex = baseStyle.Format.TextIndex;
            if (style.Format.TextIndex != -1)
                result.Format.TextIndex = style.Format.TextIndex;

            if (baseStyle.Format.GuideIndex != -1)
                result.Format.GuideIndex = baseStyle.Format.GuideIndex;
            if (style.Format.GuideIndex != -1)
                result.Format.GuideIndex = style.Format.GuideIndex;
        }

        // The entry list is always read from the group's container, even for Shared. Its key at
        // the possibly clamped index overrides four format fields after the merge, so it wins over
        // both base and style. When no style item was found, these overrides still apply on top of
        // the constructor defaults.
        EntryListRecord entryList = group.Container.FindEntryList(kind);
        if (entryList != null && index >= 0 && index < entryList.Keys.Count)
        {
            BindingKey bindingKey = (BindingKey)entryList.Keys[index];
            if (bindingKey.Flags() != -2)
                result.Format.TailIndex = bindingKey.Flags();
            if (bindingKey.Rank() != -1)
                result.Format.CornerIndex = bindingKey.Rank();
            if (bindingKey.Weight() != -1)
                result.Format.TextIndex = bindingKey.Weight();
            if (bindingKey.Scale() != -1)
                result.Format.GuideIndex = bindingKey.Scale();
        }

        // ApplyEncoding runs last and sees the fully merged result, including the entry-list
        // overrides.
        ApplyEncoding(group, kind, index, result);

        // The store uses the same bounds checks as the lookup. Because index may have been
        // clamped, the slot written can differ from the one checked at the top. A request for
        // index 5 clamped to 2 fills slot 2, while slot 5 stays empty and is recomputed on the
        // next call.
        if (cache != null && (int)kind < cache.GetLength(0) && index >= 0 && index < cache.GetLength(1))
        {
            cache[(int)kind, index] = result;
        }
        return result;
    }
}
