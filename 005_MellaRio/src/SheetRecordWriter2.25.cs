/*
 * For a field grouped by a date unit, the method scans the entries of a block fetched by index and
 * returns, as an ArrayList of ints, the positions whose DateTime payload falls in the requested
 * group item. Each grouping unit has its own loop over the same entry list. For years, days,
 * hours, minutes and seconds, item 0 and the item at index drz.Count - 1 match nothing, so real
 * values start at item 1. A grouping unit with no case here yields an empty list.
 */
using System;
using System.Collections;

internal partial class SheetRecordWriter2
{
    /// <summary>
    /// Collects the positions of the entries whose date value belongs to the group item
    /// at the given index, according to the grouping unit of the field.
    /// </summary>
    private ArrayList BuildMatchIndexes(int itemIndex, BlockNode field, CellKey2 key, int blockIndex)
    {
        ArrayList result = new ArrayList();
        // The block is looked up separately from the field, and the positions returned index into
        // this block's qln.aqmt list, not into the field's items.
        BlockNode block = this.atos.gbi().aqse(blockIndex);
        // The grouping unit is read from the field while the entries come from the block.
        switch (field.qln.aqna.dry)
        {
            case FilterOperator.Quarters:
                for (int i = 0; i < block.qln.aqmt.Count; i++)
                {
                    StateHolder entry = (StateHolder) block.qln.aqmt[i];
                    // An entry whose payload is not a DateTime, null included, is skipped, so its
                    // position never appears in the result.
                    if (!(entry.Payload is DateTime))
                    {
                        continue;
                    }
                    DateTime date = (DateTime) entry.Payload;
                    // Quarters are numbered 1 to 4 from the month: August (8) gives (8 - 1) / 3 +
                    // 1 = 3. No item is reserved here, but item 0 can never match.
                    if ((date.Month - 1) / 3 + 1 == itemIndex)
                    {
                        result.Add(i);
                    }
                }
                break;
            case FilterOperator.Months:
                for (int i = 0; i < block.qln.aqmt.Count; i++)
                {
                    StateHolder entry = (StateHolder) block.qln.aqmt[i];
                    if (!(entry.Payload is DateTime))
                    {
                        continue;
                    }
                    DateTime date = (DateTime) entry.Payload;
                    // Month items follow the calendar month numbers 1 to 12, so item 0 never
                    // matches.
                    if (date.Month == itemIndex)
                    {
                        result.Add(i);
                    }
                }
                break;
            case FilterOperator.Years:
                for (int i = 0; i < block.qln.aqmt.Count; i++)
                {
                    StateHolder entry = (StateHolder) block.qln.aqmt[i];
                    if (!(entry.Payload is DateTime))
                    {
                        continue;
                    }
                    DateTime date = (DateTime) entry.Payload;
                    // Item 0 and the last item are rejected before the date is looked at, whatever
                    // the date is.
                    if (itemIndex == 0 || itemIndex == field.qln.aqna.drz.Count - 1)
                    {
                        continue;
                    }
                    // The year is not derived from itemIndex but from the first four characters of
                    // the key's text, so that text must be a string of at least four characters,
                    // or Substring throws. It is parsed again for every DateTime entry.
                    string text = (string) key.oex();
                    // The four characters are handed to ValueFormatter.anhc, and the entry matches
                    // when its year equals the returned number.
                    int year = ValueFormatter.anhc(text.Substring(0, 4));
                    if (date.Year == year)
                    {
                        result.Add(i);
                    }
                }
                break;
            case FilterOperator.Days:
                for (int i = 0; i < block.qln.aqmt.Count; i++)
                {
                    StateHolder entry = (StateHolder) block.qln.aqmt[i];
                    if (!(entry.Payload is DateTime))
                    {
                        continue;
                    }
                    DateTime date = (DateTime) entry.Payload;
                    if (itemIndex == 0 || itemIndex == field.qln.aqna.drz.Count - 1)
                    {
                        continue;
                    }
                    // Day items are the days of a leap year, so a date matches its day number in
                    // 2000: 1 February matches item 32 and 1 March item 61 in every year.
                    if (itemIndex == new DateTime(2000, date.Month, date.Day).DayOfYear)
                    {
                        result.Add(i);
                    }
                }
                break;
            case FilterOperator.Hours:
                for (int i = 0; i < block.qln.aqmt.Count; i++)
                {
                    StateHolder entry = (StateHolder) block.qln.aqmt[i];
                    if (!(entry.Payload is DateTime))
                    {
                        continue;
                    }
                    DateTime date = (DateTime) entry.Payload;
                    if (itemIndex == 0 || itemIndex == field.qln.aqna.drz.Count - 1)
                    {
                        continue;
                    }
                    // Hour items are shifted by one for the reserved first item: item 1 is hour 0,
                    // and hour 15 matches item 16.
                    if (date.Hour == itemIndex - 1)
                    {
                        result.Add(i);
                    }
                }
                break;
            case FilterOperator.Minutes:
                for (int i = 0; i < block.qln.aqmt.Count; i++)
                {
                    StateHolder entry = (StateHolder) block.qln.aqmt[i];
                    if (!(entry.Payload is DateTime))
                    {
                        continue;
                    }
                    DateTime date = (DateTime) entry.Payload;
                    if (itemIndex == 0 || itemIndex == field.qln.aqna.drz.Count - 1)
                    {
                        continue;
                    }
                    // Minutes use the same shift: item 1 is minute 0 and item 60 is minute 59.
                    if (date.Minute == itemIndex - 1)
                    {
                        result.Add(i);
                    }
                }
                break;
            case FilterOperator.Seconds:
                for (int i = 0; i < block.qln.aqmt.Count; i++)
                {
                    StateHolder entry = (StateHolder) block.qln.aqmt[i];
                    if (!(entry.Payload is DateTime))
                    {
                        continue;
                    }
                    DateTime date = (DateTime) entry.Payload;
                    if (itemIndex == 0 || itemIndex == field.qln.aqna.drz.Count - 1)
                    {
                        continue;
                    }
                    // Seconds use the same shift: second 30 matches item 31.
                    if (date.Second == itemIndex - 1)
                    {
                        result.Add(i);
                    }
                }
                break;
        }
        // Each loop walks the entries from index 0 upward, so positions come out in ascending
        // order.
        return result;
    }
}
