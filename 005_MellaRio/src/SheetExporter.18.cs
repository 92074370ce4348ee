/*
 * Narrows and orders spreadsheet records by a list of cell formats. CollectRecords reads the last
 * format (and sometimes the one before it) to pick a level of 0, 1 or 3. BuildIndexList uses that
 * level to list candidate indices from backShared or reverseSegments, and CollectChildren then
 * prunes those indices once for each format. For level 3 a final pass may narrow the result by
 * record kind. AppendMatches sorts formats into primary, secondary and tertiary lists through
 * InsertRecord, which keeps each list ordered by the position resolved from the format's value.
 */
using System;
using System.Collections;

internal partial class SheetExporter
{
    #region Methods

        /// <summary>
        /// Returns value unchanged when it is non-null; null is replaced by the result of the
        /// RecordTableEnumerator.b call.
        /// </summary>
        private object ValueOrEmptyRecord(object value)
        {
            if (value == null)
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            return value;
        }

        /// <summary>
        /// Returns indices into backShared (Primary layout) or reverseSegments (Secondary layout)
        /// that survive every format's filter. A Tertiary layout yields an empty list from
        /// BuildIndexList and returns at once.
        /// </summary>
        private ArrayList CollectRecords(ArrayList formats, LayoutMode layout, bool nested)
        {
            // The level stays 0 (records of kind None only) unless a branch below raises it to 1
            // (kinds other than None, Leading and Trailing) or 3 (wider sets chosen in
            // BuildIndexList).
            byte level = 0;
            CellFormat last = (CellFormat)formats[formats.Count - 1];
            bool hasSplit = false;
            int splitIndex = 0;
            if (last.PackedFlags() > 1)
            {
                if (last.HasBorder)
                {
                    level = 3;
                }
                else
                {
                    level = 1;
                }
            }
            else if ((short)last.Value() == -2 && formats.Count >= 2 && ((CellFormat)formats[formats.Count - 2]).PackedFlags() > 1)
            {
                // The last format has value -2, so the level comes from the format before it.
                if (((CellFormat)formats[formats.Count - 2]).HasBorder)
                {
                    level = 3;
                }
                else
                {
                    level = 1;
                    if (last.Extras.Count > 0)
                    {
                        hasSplit = true;
                        splitIndex = (int)last.Extras[0];
                        // This removes the last format from the caller's list. The new last format
                        // is then filtered with matchPosition set, so it keeps only records whose
                        // Position() equals the first extra of the removed format.
                        formats.RemoveAt(formats.Count - 1);
                    }
                }
            }
            else if (layout == LayoutMode.Primary && formats.Count < this.workbook.Footers().aqsv())
            {
                // With a Primary layout and fewer formats than Footers().aqsv(), level 3 is chosen
                // only for a non-negative value whose qnm() position lies before the last footer
                // slot and whose qnk() holds. For -2 the position is atpr, but the value >= 0 test
                // still rules it out.
                int value = (short)last.Value();
                int position;
                if (value == -2)
                    position = atpr;
                else
                    position = this.workbook.PrimaryRecords().aqsu(value).qnm();
                if (value >= 0 && position < this.workbook.Footers().aqsv() - 1 && this.workbook.PrimaryRecords().aqsu(value).qnk())
                {
                    level = 3;
                }
            }
            // When no candidate exists, the formats are not applied and the empty list is
            // returned.
            ArrayList indices = this.BuildIndexList(layout, level);
            if (indices.Count == 0)
            {
                return indices;
            }
            // Each pass removes indices in place, so the formats act as a conjunction. Only the
            // final format gets isLast, which enables the exact-offset rule in CollectChildren.
            for (int l = 0; l < formats.Count; l++)
            {
                this.CollectChildren((CellFormat)formats[l], indices, layout, l == formats.Count - 1, level, hasSplit, splitIndex);
            }
            if (level != 3)
            {
                return indices;
            }
            // Refinement by kind applies only when the last format has a real value whose qnk()
            // holds and whose qoq() does not.
            short lastValue = (short)((CellFormat)formats[formats.Count - 1]).Value();
            if (lastValue == -2 || !this.workbook.PrimaryRecords().aqsu((int)lastValue).qnk() || this.workbook.PrimaryRecords().aqsu((int)lastValue).qoq())
            {
                return indices;
            }
            ArrayList filtered = new ArrayList();
            for (int r = 0; r < indices.Count; r++)
            {
                // This reads backShared whatever the layout is.
                Record2 record = (Record2)this.backShared[(int)indices[r]];
                if (nested)
                {
                    if (record.Kind != CellFlag.None && record.Kind != CellFlag.Leading && record.Kind != CellFlag.Trailing)
                    {
                        filtered.Add(indices[r]);
                    }
                }
                else
                {
                    if (record.Kind == CellFlag.None)
                    {
                        filtered.Add(indices[r]);
                    }
                }
            }
            // If the kind filter would leave nothing, the unfiltered indices are kept.
            if (filtered.Count > 0)
            {
                indices = filtered;
            }
            return indices;
        }

        /// <summary>
        /// Removes from indices every entry whose record fails this format. It checks Extras first
        /// and then the HasDecimal validity test, and it mutates the caller's list.
        /// </summary>
        private void CollectChildren(CellFormat format, ArrayList indices, LayoutMode layout, bool isLast, byte level, bool matchPosition, int position)
        {
            // Removals are gathered first because deleting from indices while looping over it
            // would skip entries.
            ArrayList removed = new ArrayList();
            if (format.Extras.Count > 0)
            {
                for (int b = 0; b < indices.Count; b++)
                {
                    Record2 record;
                    if (layout != LayoutMode.Primary)
                        record = (Record2)this.reverseSegments[(int)indices[b]];
                    else
                        record = (Record2)this.backShared[(int)indices[b]];
                    short value = (short)format.Value();
                    int offset;
                    // Values -2 and 254 use the fixed offset atpr, and any other value uses its
                    // record's qnm().
                    if (value == -2 || value == 254)
                        offset = atpr;
                    else
                        offset = this.workbook.PrimaryRecords().aqsu((int)value).qnm();
                    // The record is dropped by default. Only the final branch, when one of the
                    // extras matches, can keep it.
                    bool remove = true;
                    // Each check in this chain, in order, forces removal: a position mismatch in
                    // split mode, a last format at level 3 whose offset is not exactly Offset-1,
                    // or an offset past Offset-1. For example, with record.Offset 5, offset 4
                    // passes every check, while offset 2 passes only when isLast is false or the
                    // level is not 3.
                    if (matchPosition && record.Position() != position)
                    {
                        remove = true;
                    }
                    else if (isLast && level == 3 && offset != record.Offset - 1)
                    {
                        remove = true;
                    }
                    else if (offset > record.Offset - 1)
                    {
                        remove = true;
                    }
                    else
                    {
                        // For -2 and 254 an extra is compared with Position(), and otherwise with
                        // Payload[offset]. For example, with offset 2 and Extras {7, 9}, a record
                        // whose Payload[2] is 9 is kept.
                        for (int i = 0; i < format.Extras.Count; i++)
                        {
                            bool matched;
                            if (value == -2 || value == 254)
                                matched = record.Position() == (int)format.Extras[i];
                            else
                                matched = record.Payload[offset] == (int)format.Extras[i];
                            if (matched)
                            {
                                remove = false;
                                break;
                            }
                        }
                    }
                    if (remove)
                    {
                        removed.Add(indices[b]);
                    }
                }
            }
            // When HasDecimal is set, every record failing IsValid() is also removed, even if it
            // passed the Extras test.
            if (format.HasDecimal)
            {
                for (int l = 0; l < indices.Count; l++)
                {
                    int n = (int)indices[l];
                    Record2 record;
                    if (layout != LayoutMode.Primary)
                        record = (Record2)this.reverseSegments[n];
                    else
                        record = (Record2)this.backShared[n];
                    if (!record.IsValid())
                    {
                        removed.Add(n);
                    }
                }
            }
            // ArrayList.Remove deletes the first equal boxed int and does nothing if none is
            // present, so an index added by both passes is harmless.
            for (int r = 0; r < removed.Count; r++)
            {
                indices.Remove(removed[r]);
            }
        }


        /// <summary>
        /// Lists candidate indices for the level. Level 1 keeps kinds other than None, Leading and
        /// Trailing, level 0 keeps only None, and any other level keeps everything, except that
        /// level 3 on Primary excludes Leading.
        /// </summary>
        private ArrayList BuildIndexList(LayoutMode layout, byte level)
        {
            ArrayList fragment = new ArrayList();
            Record2 oldCore;
            Record2 newCore;
            if (layout == LayoutMode.Primary)
            {
                for (int n = 0; n < backShared.Count; n++)
                {
                    oldCore = (Record2)this.backShared[n];
                    if (level == 1)
                    {
                        if (oldCore.Kind != CellFlag.None && oldCore.Kind != CellFlag.Leading && oldCore.Kind != CellFlag.Trailing)
                        {
                            fragment.Add(n);
                        }
                    }
                    else if (level == 0)
                    {
                        if (oldCore.Kind == CellFlag.None)
                        {
                            fragment.Add(n);
                        }
                    }
                    else if (level == 3)
                    {
                        if (oldCore.Kind != CellFlag.Leading)
                        {
                            fragment.Add(n);
                        }
                    }
                    else
                    {
                        fragment.Add(n);
                    }
                }
            }
            else if (layout == LayoutMode.Secondary)
            {
                // The Secondary layout has no special case for level 3, so it falls through to
                // keeping every index.
                for (int m = 0; m < reverseSegments.Count; m++)
                {
                    newCore = (Record2)this.reverseSegments[m];
                    if (level == 1)
                    {
                        if (newCore.Kind != CellFlag.None && newCore.Kind != CellFlag.Leading && newCore.Kind != CellFlag.Trailing)
                        {
                            fragment.Add(m);
                        }
                    }
                    else if (level == 0)
                    {
                        if (newCore.Kind == CellFlag.None)
                        {
                            fragment.Add(m);
                        }
                    }
                    else
                    {
                        fragment.Add(m);
                    }
                }
            }
            return fragment;
        }
        /// <summary>
        /// Routes each format into one of the three lists, ordered by resolved position.
        /// </summary>
        private void AppendMatches(ArrayList formats, ArrayList primary, ArrayList secondary, ArrayList tertiary)
        {
            for (int l = 0; l < formats.Count; l++)
            {
                CellFormat format = (CellFormat)formats[l];
                short value = (short)format.Value();
                // For -2 and 254 the destination follows this.mode. When that mode is neither
                // Primary nor Secondary, the format is not added anywhere.
                if (value == -2 || value == 254)
                {
                    if (this.mode == LayoutMode.Primary)
                    {
                        InsertRecord(atpr, format, primary);
                    }
                    else if (this.mode == LayoutMode.Secondary)
                    {
                        InsertRecord(atpr, format, secondary);
                    }
                    continue;
                }
                // Otherwise the target list comes from qmh on the record for that value, and qnm()
                // gives the sort key.
                LayoutMode itemMode = this.workbook.PrimaryRecords().aqsu((int)value).qmh;
                if (itemMode == LayoutMode.Primary)
                {
                    InsertRecord(this.workbook.PrimaryRecords().aqsu((int)value).qnm(), format, primary);
                }
                else if (itemMode == LayoutMode.Secondary)
                {
                    InsertRecord(this.workbook.PrimaryRecords().aqsu((int)value).qnm(), format, secondary);
                }
                else if (itemMode == LayoutMode.Tertiary)
                {
                    InsertRecord(this.workbook.PrimaryRecords().aqsu((int)value).qnm(), format, tertiary);
                }
            }
        }
        /// <summary>
        /// Insertion sort step. The format goes before the first entry whose resolved key is
        /// strictly greater. For example, with keys [1,3,3,5] and a position of 3, it lands at
        /// index 3, before 5.
        /// </summary>
        private void InsertRecord(int position, CellFormat format, ArrayList list)
        {
            int l;
            bool inserted = false;
            for (l = 0; l < list.Count; l++)
            {
                CellFormat tmp = (CellFormat)list[l];
                int jut = 0;
                short val = (short)tmp.Value();
                switch (val)
                {
                    case -2:
                    case 254:
                        jut = atpr;
                        break;
                    default:
                        jut = this.workbook.PrimaryRecords().aqsu((int)val).qnm();
                        break;
                }
                // The strict comparison keeps equal keys in arrival order.
                if (position < jut)
                {
                    list.Insert(l, format);
                    inserted = true;
                    break;
                }
            }
            // An empty list, or one where no key is larger, gets the format appended at the end.
            if (!inserted)
            {
                list.Add(format);
            }
        }

        #endregion Methods
}
