/*
 * Filters lists of ChildEntry rows against the per-level selected item indices held by a
 * CacheField, resolving each level's items through an EntryList. Both selection methods share the
 * same loop and differ only in which flag lets the level scan restart at zero. CollectIndexMatches
 * is a simpler filter on one field index and one value. The Capacity field is shared state that
 * both selection methods read to skip one level.
 */
using System;
using System.Collections;
partial class SheetRenderer
{
    /// <summary>
    /// Level index that SelectMatches and SelectMatchesStrict skip when their checkCapacity
    /// argument is true.
    /// </summary>
    private int Capacity;

    /// <summary>
    /// Keeps each entry that agrees with the field's selected item at every level from the start
    /// index up to EndIndex (exclusive); levels that cannot be resolved are ignored rather than
    /// counted as mismatches.
    /// </summary>
    internal ArrayList SelectMatches(ArrayList entries, CacheField field, bool checkCapacity, EntryList levels)
    {
        ArrayList result = new ArrayList();
        if (field.Kind == CellKind4.Excluded)
            return result;
        // The input list itself is returned, not a new list, so changes to the result also change
        // entries.
        if (field.IsUnfiltered())
            return entries;
        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            ChildEntry entry = (ChildEntry)entries[entryIndex];
            bool matched = true;
            int start;
            // Because checkCapacity also drives this, a grouped current level scans from level 0.
            // For example, with StartIndex 2, EndIndex 5, Capacity 3 and a non-grouped level, only
            // levels 2 and 4 are tested.
            if (levels.CurrentLevel() == ContentKind2.Grouped && checkCapacity)
                start = 0;
            else
                start = field.StartIndex;
            for (int index = start; index < field.EndIndex; index++)
            {
                if (checkCapacity && index == Capacity)
                    continue;
                CellEntry3 level = levels.EntryAt(index);
                // A selected index at or past the level's item count means the level has no
                // selection to test, so it is skipped.
                if (field.Values[index] >= level.GetItems().GetCount())
                    continue;
                if (level.GetPosition() < 0)
                    continue;
                CellReference2 item = level.GetItems().GetItem(field.Values[index]);
                if (item.IsEmpty())
                    continue;
                // A grouped level with a parent field passes if any of the field's own Items
                // shares the entry's parent value; it does not compare the level's own value.
                if (level.Source.ParentField != null && level.Kind == ContentKind2.Grouped)
                {
                    int parentIndex = level.Source.ParentField.Index;
                    bool found = false;
                    for (int itemIndex = 0; itemIndex < field.Items.Count; itemIndex++)
                    {
                        ChildEntry other = (ChildEntry)field.Items[itemIndex];
                        // A null parent value on either side ends the search, so a null in the
                        // entry always fails this level.
                        if (entry.Values[parentIndex] == null || other.Values[parentIndex] == null)
                            break;
                        if ((int)entry.Values[parentIndex] == (int)other.Values[parentIndex])
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        matched = false;
                    // This uses continue, not break, so later levels still run, but nothing resets
                    // matched to true once it is false.
                    continue;
                }
                // An ordinary level needs a non-null stored value equal to the selected item's
                // value; the first mismatch rejects the entry.
                if (entry.Values[level.FieldIndex] == null || (int)entry.Values[level.FieldIndex] != item.GetValue())
                {
                    matched = false;
                    break;
                }
            }
            if (matched)
                result.Add(entry);
        }
        return result;
    }

    /// <summary>
    /// Same filter as SelectMatches, except resetStart, not checkCapacity, decides whether a
    /// grouped current level restarts the scan at level 0. Capacity is still skipped only when
    /// checkCapacity is true.
    /// </summary>
    internal ArrayList SelectMatchesStrict(ArrayList entries, CacheField field, bool checkCapacity, EntryList levels, bool resetStart)
    {
        ArrayList result = new ArrayList();
        if (field.Kind == CellKind4.Excluded)
            return result;
        if (field.IsUnfiltered())
            return entries;
        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            ChildEntry entry = (ChildEntry)entries[entryIndex];
            bool matched = true;
            int start;
            if (levels.CurrentLevel() == ContentKind2.Grouped && resetStart)
                start = 0;
            else
                start = field.StartIndex;
            for (int index = start; index < field.EndIndex; index++)
            {
                if (checkCapacity && index == Capacity)
                    continue;
                CellEntry3 level = levels.EntryAt(index);
                if (field.Values[index] >= level.GetItems().GetCount())
                    continue;
                if (level.GetPosition() < 0)
                    continue;
                CellReference2 item = level.GetItems().GetItem(field.Values[index]);
                if (item.IsEmpty())
                    continue;
                if (level.Source.ParentField != null && level.Kind == ContentKind2.Grouped)
                {
                    int parentIndex = level.Source.ParentField.Index;
                    bool found = false;
                    for (int itemIndex = 0; itemIndex < field.Items.Count; itemIndex++)
                    {
                        ChildEntry other = (ChildEntry)field.Items[itemIndex];
                        if (entry.Values[parentIndex] == null || other.Values[parentIndex] == null)
                            break;
                        if ((int)entry.Values[parentIndex] == (int)other.Values[parentIndex])
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        matched = false;
                    continue;
                }
                if (entry.Values[level.FieldIndex] == null || (int)entry.Values[level.FieldIndex] != item.GetValue())
                {
                    matched = false;
                    break;
                }
            }
            if (matched)
                result.Add(entry);
        }
        return result;
    }

    /// <summary>
    /// Returns, in their original order, the entries whose value at fieldIndex is an int equal to
    /// value.
    /// </summary>
    internal ArrayList CollectIndexMatches(ArrayList entries, int fieldIndex, int value)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < entries.Count; index++)
        {
            ChildEntry entry = (ChildEntry)entries[index];
            // Entries whose Values array is too short for fieldIndex, or whose value there is
            // null, are left out without throwing.
            if (fieldIndex < entry.Values.Length && entry.Values[fieldIndex] != null && (int)entry.Values[fieldIndex] == value)
            {
                result.Add(entry);
            }
        }
        return result;
    }
}
