internal partial class SheetRenderer
{
    /// <summary>
    /// Returns one of three things. If filter.jmb is DateGroup, it returns an empty list.
    /// Otherwise, if filter.jmi() is true, it returns the same entries list it was given, not a
    /// copy, so changes to the result change the input. Otherwise it returns a new list of the
    /// entries that pass every field check from the start index up to filter.jmd, in their original
    /// order.
    /// </summary>
    internal System.Collections.ArrayList FilterEntries(System.Collections.ArrayList
    entries, CellRecord2 filter, bool excludeCurrent, CellList cells)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList(
                                              );
        // This test runs before the jmi() test, so a DateGroup filter yields an empty list even
        // when jmi() would be true.
        if (filter.jmb == RecordKind.DateGroup)
        {
            return result;
        }
        if (filter.jmi())
        {
            return entries;
        }
        for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
        {
            ChildEntry entry = (ChildEntry)entries[entryIndex];
            bool keep = true;
            // The start index depends only on the arguments, so every entry is checked over the
            // same range of fields.
            int start = A_1Start(filter, excludeCurrent, cells);
            for (int fieldIndex = start; fieldIndex < filter.jmd; fieldIndex++)
            {
                // With excludeCurrent set, field asim is never checked, so it can neither keep nor
                // drop an entry.
                if (excludeCurrent && fieldIndex == asim)
                {
                    continue;
                }
                Record2 record = cells.apmg(fieldIndex);
                // This skip and the two after it ignore the field but still keep the entry. They
                // cover a jme index at or beyond qdd().qcg(), a negative qdk() and a cell whose
                // nwq() is true.
                if (filter.jme[fieldIndex] >= record.qdd().qcg())
                {
                    continue;
                }
                if (record.qdk() < 0)
                {
                    continue;
                }
                CellEntry2 cell = record.qdd().qcf(filter.jme[fieldIndex]);
                if (cell.nwq())
                {
                    continue;
                }
                // For a grouped field, the entry survives only if its value at groupIndex equals
                // the value of some entry in filter.jmc. For example, with the entry holding 3 and
                // jmc holding 5 then 3, the second comparison matches. A null on either side ends
                // the search with no match, and an empty jmc drops the entry.
                if (record.qco.aphc != null && record.qct == LayoutMode.Grouped)
                {
                    int groupIndex = record.qco.aphc.emh;
                    bool matched = false;
                    for (int otherIndex = 0; otherIndex < filter.jmc.Count; otherIndex++)
                    {
                        ChildEntry other = (ChildEntry)filter.jmc[otherIndex];
                        if (entry.qbt[groupIndex] == null)
                        {
                            break;
                        }
                        if (other.qbt[groupIndex] == null)
                        {
                            break;
                        }
                        if ((int)(entry.qbt[groupIndex]) == (int)(other.qbt[groupIndex]))
                        {
                            matched = true;
                            break;
                        }
                    }
                    if (!matched)
                    {
                        keep = false;
                    }
                    // The loop goes on instead of breaking, so later fields are still examined,
                    // but nothing sets keep back to true.
                    continue;
                }
                // A non-grouped field requires a non-null value at record.qda equal to cell.nwo().
                // A null or a different value drops the entry at once and stops the field loop.
                if (entry.qbt[record.qda] == null)
                {
                    keep = false;
                    break;
                }
                if ((int)(entry.qbt[record.qda]) == cell.nwo())
                {
                    continue;
                }
                keep = false;
                break;
            }
            if (keep)
            {
                result.Add(entry);
            }
        }
        return result;
    }

    /// <summary>
    /// The start is 0 only when the no-argument cells.apmg() reports Grouped and excludeCurrent is
    /// set. In every other case it is filter.jma.
    /// </summary>
    private static int A_1Start(CellRecord2 filter, bool excludeCurrent, CellList cells)
    {
        if (cells.apmg() == LayoutMode.Grouped && excludeCurrent)
        {
            return 0;
        }
        return filter.jma;
    }

    /// <summary>
    /// Builds a new list, in input order, of the entries whose qbt slot at fieldIndex holds
    /// itemIndex. Entries with a shorter qbt array or a null slot are skipped. Only the upper bound
    /// is checked, so fieldIndex must not be negative.
    /// </summary>
    internal System.Collections.ArrayList CollectMatchingEntries(System.Collections.ArrayList
    entries, int fieldIndex, int itemIndex)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList(
                                              );
        for (int index = 0; index < entries.Count; index++)
        {
            ChildEntry entry = (ChildEntry)entries[index];
            if (fieldIndex >= entry.qbt.Length)
            {
                continue;
            }
            if (entry.qbt[fieldIndex] == null)
            {
                continue;
            }
            if ((int)(entry.qbt[fieldIndex]) != itemIndex)
            {
                continue;
            }
            result.Add(entry);
        }
        return result;
    }

    /// <summary>
    /// Returns the positions in record.qco.apgv of the values that are DateTime and fall into item
    /// itemIndex of the date axis. The axis kind comes from field.qco.aphc.elv, while the values
    /// come from the record at recordIndex in asie.Records(). Values that are not DateTime are
    /// skipped, and the result holds ints, not the values.
    /// </summary>
    private System.Collections.ArrayList CollectDateMatches(int itemIndex, Record2 field, CellEntry2 cell
                                              , int recordIndex)
    {
        System.Collections.ArrayList matches = new System.Collections.ArrayList(
                                              );
        Record2 record = asie.Records().apmg(recordIndex);
        switch (field.qco.aphc.elv)
        {
        case AxisType.Quarters:
            {
                for (int index = 0; index < record.qco.apgv.Count; index++)
                {
                    ValueHolder holder = (ValueHolder)(record.qco.apgv[index]);
                    if (!(holder.lnu is System.DateTime))
                    {
                        continue;
                    }
                    System.DateTime date = (System.DateTime)(holder.lnu);
                    // Integer division maps months to quarters: January to March give 1, April
                    // gives (4+2)/3 = 2, and December gives 14/3 = 4. Quarter items are therefore
                    // 1 to 4, and unlike the axes below, items 0 and the last item are not
                    // excluded here.
                    if ((date.Month + 2) / 3 == itemIndex)
                    {
                        matches.Add(index);
                    }
                }
                break;
            }
        case AxisType.Months:
            {
                for (int index = 0; index < record.qco.apgv.Count; index++)
                {
                    ValueHolder holder = (ValueHolder)(record.qco.apgv[index]);
                    if (!(holder.lnu is System.DateTime))
                    {
                        continue;
                    }
                    System.DateTime date = (System.DateTime)(holder.lnu);
                    // Months compare directly, so itemIndex 1 matches January and 12 matches
                    // December.
                    if (date.Month == itemIndex)
                    {
                        matches.Add(index);
                    }
                }
                break;
            }
        case AxisType.Years:
            {
                for (int index = 0; index < record.qco.apgv.Count; index++)
                {
                    ValueHolder holder = (ValueHolder)(record.qco.apgv[index]);
                    if (!(holder.lnu is System.DateTime))
                    {
                        continue;
                    }
                    System.DateTime date = (System.DateTime)(holder.lnu);
                    // In this case and in the Days, Hours, Minutes and Seconds cases, item 0 and
                    // the last item of elw match no date, so they always return an empty list.
                    if (itemIndex == 0 || itemIndex == field.qco.aphc.elw.Count - 1)
                    {
                        continue;
                    }
                    // The year comes from the first four characters of cell.nww(), parsed by
                    // ValueFormatter.amep; for example, text starting "2021" gives 2021. The cell
                    // is the same on every pass, so every date is compared with one year. The text
                    // must hold at least four characters, or Substring throws.
                    string yearText = (string)cell.nww();
                    int year = ValueFormatter.amep(yearText.Substring(0, 4));
                    if (date.Year != year)
                    {
                        continue;
                    }
                    matches.Add(index);
                }
                break;
            }
        case AxisType.Days:
            {
                for (int index = 0; index < record.qco.apgv.Count; index++)
                {
                    ValueHolder holder = (ValueHolder)(record.qco.apgv[index]);
                    if (!(holder.lnu is System.DateTime))
                    {
                        continue;
                    }
                    System.DateTime date = (System.DateTime)(holder.lnu);
                    if (itemIndex == 0 || itemIndex == field.qco.aphc.elw.Count - 1)
                    {
                        continue;
                    }
                    // Item 0 is reserved and items 1 to 366 are the days of a leap year, 29 February
                    // included, so a date needs its day number in 2000: 1 March always needs 61.
                    if (itemIndex != new System.DateTime(2000, date.Month, date.Day).DayOfYear)
                    {
                        continue;
                    }
                    matches.Add(index);
                }
                break;
            }
        case AxisType.Hours:
            {
                for (int index = 0; index < record.qco.apgv.Count; index++)
                {
                    ValueHolder holder = (ValueHolder)(record.qco.apgv[index]);
                    if (!(holder.lnu is System.DateTime))
                    {
                        continue;
                    }
                    System.DateTime date = (System.DateTime)(holder.lnu);
                    if (itemIndex == 0 || itemIndex == field.qco.aphc.elw.Count - 1)
                    {
                        continue;
                    }
                    // Hours, minutes and seconds are shifted by one past item 0: itemIndex 1 matches
                    // hour 0 and itemIndex 24 matches hour 23.
                    if (date.Hour != itemIndex - 1)
                    {
                        continue;
                    }
                    matches.Add(index);
                }
                break;
            }
        case AxisType.Minutes:
            {
                for (int index = 0; index < record.qco.apgv.Count; index++)
                {
                    ValueHolder holder = (ValueHolder)(record.qco.apgv[index]);
                    if (!(holder.lnu is System.DateTime))
                    {
                        continue;
                    }
                    System.DateTime date = (System.DateTime)(holder.lnu);
                    if (itemIndex == 0 || itemIndex == field.qco.aphc.elw.Count - 1)
                    {
                        continue;
                    }
                    // As with hours, the index is shifted by one: itemIndex 1 matches minute 0 and
                    // itemIndex 60 matches minute 59.
                    if (date.Minute != itemIndex - 1)
                    {
                        continue;
                    }
                    matches.Add(index);
                }
                break;
            }
        case AxisType.Seconds:
            {
                for (int index = 0; index < record.qco.apgv.Count; index++)
                {
                    ValueHolder holder = (ValueHolder)(record.qco.apgv[index]);
                    if (!(holder.lnu is System.DateTime))
                    {
                        continue;
                    }
                    System.DateTime date = (System.DateTime)(holder.lnu);
                    if (itemIndex == 0 || itemIndex == field.qco.aphc.elw.Count - 1)
                    {
                        continue;
                    }
                    // itemIndex 1 matches second 0 and itemIndex 60 matches second 59.
                    if (date.Second != itemIndex - 1)
                    {
                        continue;
                    }
                    matches.Add(index);
                }
                break;
            }
        default:
            // Any other axis kind adds nothing, so the method returns an empty list.
            break;
        }
        return matches;
    }
}
