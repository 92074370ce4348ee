/*
 * Decides which cache-field indexes survive for a set of bands on the row or column axis, and
 * sorts bands by depth into row, column and page lists. BuildRowGroups picks a level of 0, 1 or 3
 * from the last one or two bands and gets the candidate indexes for that level from
 * CollectFieldIndexes. It then has WriteRow prune that one list in place for every band, and at
 * level 3 may narrow the list further. WriteFields sends each band to a list chosen by its entry's
 * axis or by mode, and AppendColumn keeps each list ordered by depth. All of these read the shared
 * atrq, atrr, context and Capacity.
 */
using System.Collections;

internal partial class SheetRenderer
{
    /// <summary>
    /// The bands list must not be empty, since its last element is read at once. In one branch this
    /// method also removes the last band from the caller's list.
    /// </summary>
    private ArrayList BuildRowGroups(ArrayList bands, ContentKind2 kind, bool skipData)
    {
        byte level = 0;
        Band last = (Band)bands[bands.Count - 1];
        bool hasItem = false;
        int itemIndex = 0;

        // When the last band's jvn() is above 1, its juy flag alone chooses level 3 or level 1.
        if (last.jvn() > 1)
        {
            if (last.juy)
            {
                level = 3;
            }
            else
            {
                level = 1;
            }
        }
        else if ((short)last.jvo() == -2 && bands.Count >= 2 && ((Band)bands[bands.Count - 2]).jvn() > 1)
        {
            // Reached when the last band's field index is -2 and the band before it has jvn()
            // above 1, so the earlier band's juy decides the level.
            if (((Band)bands[bands.Count - 2]).juy)
            {
                level = 3;
            }
            else
            {
                level = 1;
                // At level 1, the last band's first item becomes the required item and that band
                // is dropped. WriteRow then sees only the earlier bands and keeps only fields
                // whose jut() equals that item.
                if (last.jux.Count > 0)
                {
                    hasItem = true;
                    itemIndex = (int)last.jux[0];
                    bands.RemoveAt(bands.Count - 1);
                }
            }
        }
        else if (kind == ContentKind2.Row && bands.Count < context.Footers().aqtq())
        {
            // A field index of -2 uses Capacity as the depth instead of looking up an entry.
            int fieldIndex = (short)((Band)bands[bands.Count - 1]).jvo();
            int depth;
            if (fieldIndex != -2)
            {
                depth = context.Entries().aqtp(fieldIndex).qoh();
            }
            else
            {
                depth = Capacity;
            }
            // For example, with aqtq() = 4 a depth of 2 passes because 2 < 3, so level 3 is set if
            // qof() is true. A depth of 3 leaves the level at 0.
            if (fieldIndex >= 0
                && depth < context.Footers().aqtq() - 1
                && context.Entries().aqtp(fieldIndex).qof())
            {
                level = 3;
            }
        }

        // An empty candidate list is returned at once and no band is applied.
        ArrayList indexes = CollectFieldIndexes(kind, level);
        if (indexes.Count == 0)
        {
            return indexes;
        }

        // Every band prunes the same list in place. Only the final band gets isLast, which makes
        // the level-3 depth check exact.
        for (int i = 0; i < bands.Count; i++)
        {
            WriteRow((Band)bands[i], indexes, kind, i == bands.Count - 1, level, hasItem, itemIndex);
        }

        // The extra narrowing below applies only at level 3.
        if (level != 3)
        {
            return indexes;
        }

        // The removal branch above only runs at level 1, so at level 3 this is still the band that
        // set the level.
        short lastField = (short)((Band)bands[bands.Count - 1]).jvo();
        if (lastField == -2
            || !context.Entries().aqtp(lastField).qof()
            || context.Entries().aqtp(lastField).qpl())
        {
            return indexes;
        }

        ArrayList filtered = new ArrayList();
        for (int i = 0; i < indexes.Count; i++)
        {
            CacheField field = (CacheField)atrq[(int)indexes[i]];
            // With skipData the level-1 rule is used and Data, Grand and Blank fields are dropped.
            // Otherwise the level-0 rule is used and only Data fields are kept.
            if (skipData)
            {
                if (field.juk != CellKind4.Data && field.juk != CellKind4.Grand && field.juk != CellKind4.Blank)
                {
                    filtered.Add(indexes[i]);
                }
            }
            else if (field.juk == CellKind4.Data)
            {
                filtered.Add(indexes[i]);
            }
        }

        // If the narrowing would leave nothing, the unnarrowed list is returned instead.
        if (filtered.Count > 0)
        {
            indexes = filtered;
        }
        return indexes;
    }

    private void WriteRow(Band band, ArrayList indexes, ContentKind2 kind, bool isLast, byte level, bool hasItem, int itemIndex)
    {
        // Indexes are collected here and removed only after both passes, so the loops never change
        // the list they are walking.
        ArrayList removed = new ArrayList();

        // Item matching applies only to bands that carry items.
        if (band.jux.Count > 0)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                bool remove = true;
                CacheField field = null;
                // Column-side fields come from atrr and row-side fields from atrq.
                if (kind != ContentKind2.Row)
                {
                    field = (CacheField)atrr[(int)indexes[i]];
                }
                else
                {
                    field = (CacheField)atrq[(int)indexes[i]];
                }

                short fieldIndex = (short)band.jvo();
                int depth = 0;
                // A field index of -2 or 254 has no entry, so Capacity is used as the depth.
                if (fieldIndex == -2 || fieldIndex == 254)
                {
                    depth = Capacity;
                }
                else
                {
                    depth = context.Entries().aqtp(fieldIndex).qoh();
                }

                // A field is kept only if its jut() matches the required item when there is one,
                // its jum - 1 is at least the depth, and on the last band at level 3 jum - 1
                // equals the depth exactly. For example, with jum = 3 a depth of 2 always passes,
                // and a depth of 1 fails only on the last band at level 3.
                if ((!hasItem || field.jut() == itemIndex)
                    && (!isLast || level != 3 || depth == field.jum - 1)
                    && depth <= field.jum - 1)
                {
                    for (int j = 0; j < band.jux.Count; j++)
                    {
                        // Bands without an entry match on jut(); other bands match on the field's
                        // jun value at this depth.
                        if (fieldIndex == -2 || fieldIndex == 254)
                        {
                            if (field.jut() == (int)band.jux[j])
                            {
                                remove = false;
                                break;
                            }
                        }
                        else if (field.jun[depth] == (int)band.jux[j])
                        {
                            remove = false;
                            break;
                        }
                    }
                }

                // The flag starts true, so a field that fails the checks above is also removed.
                if (remove)
                {
                    removed.Add(indexes[i]);
                }
            }
        }

        // Bands with juz set drop every field whose juq() is false, whether or not the band has
        // items.
        if (band.juz)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                int index = (int)indexes[i];
                CacheField field = null;
                if (kind != ContentKind2.Row)
                {
                    field = (CacheField)atrr[index];
                }
                else
                {
                    field = (CacheField)atrq[index];
                }
                if (!field.juq())
                {
                    removed.Add(index);
                }
            }
        }

        // An index may be in this list twice. ArrayList.Remove compares boxed ints by value and
        // does nothing when the value is no longer there.
        for (int i = 0; i < removed.Count; i++)
        {
            indexes.Remove(removed[i]);
        }
    }

    /// <summary>
    /// Level 1 drops Data, Grand and Blank fields, level 0 keeps only Data, and row level 3 drops
    /// only Grand. Any other level keeps everything, and column level 3 falls into that case. A
    /// kind other than Row or Column yields an empty list.
    /// </summary>
    private ArrayList CollectFieldIndexes(ContentKind2 kind, byte level)
    {
        ArrayList indexes = new ArrayList();

        if (kind == ContentKind2.Row)
        {
            for (int i = 0; i < atrq.Count; i++)
            {
                CacheField field = (CacheField)atrq[i];
                if (level == 1)
                {
                    if (field.juk != CellKind4.Data && field.juk != CellKind4.Grand && field.juk != CellKind4.Blank)
                    {
                        indexes.Add(i);
                    }
                }
                else if (level == 0)
                {
                    if (field.juk == CellKind4.Data)
                    {
                        indexes.Add(i);
                    }
                }
                else if (level == 3)
                {
                    if (field.juk != CellKind4.Grand)
                    {
                        indexes.Add(i);
                    }
                }
                else
                {
                    indexes.Add(i);
                }
            }
        }
        else if (kind == ContentKind2.Column)
        {
            for (int i = 0; i < atrr.Count; i++)
            {
                CacheField field = (CacheField)atrr[i];
                if (level == 1)
                {
                    if (field.juk != CellKind4.Data && field.juk != CellKind4.Grand && field.juk != CellKind4.Blank)
                    {
                        indexes.Add(i);
                    }
                }
                else if (level == 0)
                {
                    if (field.juk == CellKind4.Data)
                    {
                        indexes.Add(i);
                    }
                }
                else
                {
                    indexes.Add(i);
                }
            }
        }

        return indexes;
    }

    private void WriteFields(ArrayList bands, ArrayList rows, ArrayList columns, ArrayList pages)
    {
        for (int i = 0; i < bands.Count; i++)
        {
            Band band = (Band)bands[i];
            short fieldIndex = (short)band.jvo();
            // Bands without an entry go to the rows or columns list at depth Capacity, chosen by
            // mode. Under any other mode they are dropped.
            if (fieldIndex == -2 || fieldIndex == 254)
            {
                if (mode == ContentKind2.Row)
                {
                    AppendColumn(Capacity, band, rows);
                }
                else if (mode == ContentKind2.Column)
                {
                    AppendColumn(Capacity, band, columns);
                }
            }
            else
            {
                // For other bands, the entry's qnc axis picks the list, and a band on any other
                // axis is not placed anywhere.
                ContentKind2 axis = context.Entries().aqtp(fieldIndex).qnc;
                if (axis == ContentKind2.Row)
                {
                    AppendColumn(context.Entries().aqtp(fieldIndex).qoh(), band, rows);
                }
                else if (axis == ContentKind2.Column)
                {
                    AppendColumn(context.Entries().aqtp(fieldIndex).qoh(), band, columns);
                }
                else if (axis == ContentKind2.Page)
                {
                    AppendColumn(context.Entries().aqtp(fieldIndex).qoh(), band, pages);
                }
            }
        }
    }

    /// <summary>
    /// Inserts before the first band whose depth is strictly greater, so bands of equal depth keep
    /// their arrival order. For example, adding depth 2 to depths [1, 3] gives [1, 2, 3], and
    /// adding 3 puts it after the existing 3.
    /// </summary>
    private void AppendColumn(int depth, Band band, ArrayList list)
    {
        bool inserted = false;
        for (int i = 0; i < list.Count; i++)
        {
            Band current = (Band)list[i];
            int currentDepth = 0;
            short fieldIndex = (short)current.jvo();
            if (fieldIndex == -2 || fieldIndex == 254)
            {
                currentDepth = Capacity;
            }
            else
            {
                currentDepth = context.Entries().aqtp(fieldIndex).qoh();
            }

            if (depth < currentDepth)
            {
                list.Insert(i, band);
                inserted = true;
                break;
            }
        }

        if (!inserted)
        {
            list.Add(band);
        }
    }

    /// <summary>
    /// Replaces null with an empty string and returns any other value unchanged.
    /// </summary>
    private object NullToEmpty(object value)
    {
        if (value == null)
        {
            return "";
        }
        return value;
    }
}
