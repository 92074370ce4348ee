/*
 * Collects the positions of the cache items in field.qmc.aqnj that belong under one pivot item,
 * given by itemIndex and the cell itemRef. DateTime values are tested against the date grouping
 * kind in field.qmc.aqnq.drb. Int and double values are compared with bounds read from the item's
 * text. Values of any other type never match. The indices come back as ints in ascending order,
 * and the list is empty when nothing matches.
 */
using System;
using System.Collections;

internal partial class SheetExporter
{
    private ArrayList FindMatchingIndices(int itemIndex, PivotField2 field, CellRef itemRef)
    {
        ArrayList matches = new ArrayList();
        for (int i = 0; i < field.qmc.aqnj.Count; i++)
        {
            CacheItem item = (CacheItem)field.qmc.aqnj[i];
            if (item.lvg is DateTime)
            {
                DateTime date = (DateTime)item.lvg;
                // The first and last positions of dre are excluded here; Years, Days, Hours,
                // Minutes and Seconds only match these inner items.
                bool isInnerItem = itemIndex != 0 && itemIndex != field.qmc.aqnq.dre.Count - 1;
                switch (field.qmc.aqnq.drb)
                {
                    case DateFormatKind.Quarters:
                        if (itemIndex >= 1 && itemIndex <= 4)
                        {
                            // Each quarter spans three months, so itemIndex 3 gives firstMonth 7
                            // and matches months 7 to 9.
                            int firstMonth = (itemIndex - 1) * 3 + 1;
                            if (date.Month >= firstMonth && date.Month <= firstMonth + 2)
                            {
                                matches.Add(i);
                            }
                        }
                        break;
                    case DateFormatKind.Months:
                        if (itemIndex >= 1 && itemIndex <= 12 && date.Month == itemIndex)
                        {
                            matches.Add(i);
                        }
                        break;
                    case DateFormatKind.Years:
                        if (isInnerItem)
                        {
                            // The year comes from the first four characters of the item's text, so
                            // that text needs at least four characters or Substring throws.
                            string yearText = (string)itemRef.ofm();
                            int year = ValueFormatter.anhs(yearText.Substring(0, 4));
                            if (date.Year == year)
                            {
                                matches.Add(i);
                            }
                        }
                        break;
                    case DateFormatKind.Days:
                        // The day of year is taken in 2000, a leap year, so 1 March is always 61
                        // and 29 February is 60, whatever the value's own year.
                        if (isInnerItem && itemIndex == new DateTime(2000, date.Month, date.Day).DayOfYear)
                        {
                            matches.Add(i);
                        }
                        break;
                    case DateFormatKind.Hours:
                        // Item positions are one above the hour, so itemIndex 1 matches hour 0;
                        // minutes and seconds follow the same offset.
                        if (isInnerItem && date.Hour == itemIndex - 1)
                        {
                            matches.Add(i);
                        }
                        break;
                    case DateFormatKind.Minutes:
                        if (isInnerItem && date.Minute == itemIndex - 1)
                        {
                            matches.Add(i);
                        }
                        break;
                    case DateFormatKind.Seconds:
                        if (isInnerItem && date.Second == itemIndex - 1)
                        {
                            matches.Add(i);
                        }
                        break;
                }
            }
            else if (item.lvg is int || item.lvg is double)
            {
                double number;
                if (item.lvg is int)
                {
                    number = (int)item.lvg;
                }
                else
                {
                    number = (double)item.lvg;
                }

                string text = itemRef.ofm().ToString();
                // With '<', the bound starts after the first character and the match is strictly
                // below it.
                if (text.IndexOf('<') != -1)
                {
                    double upper = ValueFormatter.anhr(text.Substring(1));
                    if (number < upper)
                    {
                        matches.Add(i);
                    }
                }
                else if (text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) != -1)
                {
                    // The search starts at 1 so a leading minus sign is not taken as the
                    // separator: "-5-10" splits at 2 into -5 and 10, both inclusive.
                    int dash = text.IndexOf('-', 1);
                    double low = ValueFormatter.anhr(text.Substring(0, dash));
                    double high = ValueFormatter.anhr(text.Substring(dash + 1));
                    if (number >= low && number <= high)
                    {
                        matches.Add(i);
                    }
                }
                else
                {
                    // In any other case, the bound after the first character must be strictly
                    // exceeded.
                    double lower = ValueFormatter.anhr(text.Substring(1));
                    if (number > lower)
                    {
                        matches.Add(i);
                    }
                }
            }
        }
        return matches;
    }
}
