internal partial class SheetRenderer {
    /// <summary>
    /// Returns the positions in the value list of the entry chosen by fieldIndex whose DateTime
    /// falls into group itemIndex. The grouping unit (entry.qmx.aqol.dss) and the number of items
    /// (dst.Count) come from entry, not from that source entry. If the unit matches none of the
    /// branches, the list comes back empty.
    /// </summary>
    private System.Collections.ArrayList ComputeTransitionDates(int itemIndex, CellEntry3 entry, CellReference2 reference, int fieldIndex) {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // The values scanned belong to this entry. The entry passed in only supplies the unit and
        // the item bounds.
        CellEntry3 source = this.context.Entries().aqtp(fieldIndex);
        // Quarters: items 1 to 4 each cover three months. For example, a date in May matches only
        // item 2. Item 0 and any number above 4 collect nothing.
        if (entry.qmx.aqol.dss == SheetProtection.Quarters) {
            int index = 0;
            while (index < source.qmx.aqoe.Count) {
                PendingWriteState state = (PendingWriteState)source.qmx.aqoe[index];
                // Values that are not a DateTime, null included, are skipped. Their positions
                // never appear in the result.
                if (state.Value is System.DateTime) {
                    System.DateTime date = (System.DateTime)state.Value;
                    if (itemIndex == 1) {
                        if (date.Month >= 1 && date.Month <= 3) {
                            result.Add(index);
                        }
                    }
                    else if (itemIndex == 2) {
                        if (date.Month >= 4 && date.Month <= 6) {
                            result.Add(index);
                        }
                    }
                    else if (itemIndex == 3) {
                        if (date.Month >= 7 && date.Month <= 9) {
                            result.Add(index);
                        }
                    }
                    else if (itemIndex == 4) {
                        if (date.Month >= 10 && date.Month <= 12) {
                            result.Add(index);
                        }
                    }
                }
                ++index;
            }
        }
        else if (entry.qmx.aqol.dss == SheetProtection.Months) {
            int index = 0;
            while (index < source.qmx.aqoe.Count) {
                PendingWriteState state = (PendingWriteState)source.qmx.aqoe[index];
                if (state.Value is System.DateTime) {
                    System.DateTime date = (System.DateTime)state.Value;
                    // Months: item n matches month n of any year, so item 3 collects every March
                    // date. Numbers outside 1 to 12 collect nothing.
                    if (itemIndex >= 1 && itemIndex <= 12 && date.Month == itemIndex) {
                        result.Add(index);
                    }
                }
                ++index;
            }
        }
        else if (entry.qmx.aqol.dss == SheetProtection.Years) {
            int index = 0;
            while (index < source.qmx.aqoe.Count) {
                PendingWriteState state = (PendingWriteState)source.qmx.aqoe[index];
                if (state.Value is System.DateTime) {
                    System.DateTime date = (System.DateTime)state.Value;
                    // The first item and the last item (index dst.Count - 1) match no value here.
                    // The same holds in the Days, Hours, Minutes and Seconds branches.
                    if (itemIndex != 0 && itemIndex != entry.qmx.aqol.dst.Count - 1) {
                        // The year comes from this item's own text, not from the item number. The
                        // first four characters are passed to CodeTranslator.anin, and the result
                        // is compared with the year of each date.
                        string text = (string)reference.ogh();
                        int year = CodeTranslator.anin(text.Substring(0, 4));
                        if (date.Year == year) {
                            result.Add(index);
                        }
                    }
                }
                ++index;
            }
        }
        else if (entry.qmx.aqol.dss == SheetProtection.Days) {
            int index = 0;
            while (index < source.qmx.aqoe.Count) {
                PendingWriteState state = (PendingWriteState)source.qmx.aqoe[index];
                if (state.Value is System.DateTime) {
                    System.DateTime date = (System.DateTime)state.Value;
                    // Item 0 is a leading catch-all and items 1 to 366 are the days of a leap year,
                    // 29 February included, so a date matches its day number in 2000: 1 January
                    // matches item 1, 1 March item 61 and 31 December item 366 in every year.
                    if (itemIndex != 0 && itemIndex != entry.qmx.aqol.dst.Count - 1 && itemIndex == new System.DateTime(2000, date.Month, date.Day).DayOfYear) {
                        result.Add(index);
                    }
                }
                ++index;
            }
        }
        else if (entry.qmx.aqol.dss == SheetProtection.Hours) {
            int index = 0;
            while (index < source.qmx.aqoe.Count) {
                PendingWriteState state = (PendingWriteState)source.qmx.aqoe[index];
                if (state.Value is System.DateTime) {
                    System.DateTime date = (System.DateTime)state.Value;
                    // Hours: item k covers hour k - 1, because item 0 is reserved. So item 1
                    // collects midnight-hour values (hour 0) and item 24 collects hour 23.
                    if (itemIndex != 0 && itemIndex != entry.qmx.aqol.dst.Count - 1 && date.Hour == itemIndex - 1) {
                        result.Add(index);
                    }
                }
                ++index;
            }
        }
        else if (entry.qmx.aqol.dss == SheetProtection.Minutes) {
            int index = 0;
            while (index < source.qmx.aqoe.Count) {
                PendingWriteState state = (PendingWriteState)source.qmx.aqoe[index];
                if (state.Value is System.DateTime) {
                    System.DateTime date = (System.DateTime)state.Value;
                    // Minutes use the same offset of one: item 31 collects values whose minute is
                    // 30.
                    if (itemIndex != 0 && itemIndex != entry.qmx.aqol.dst.Count - 1 && date.Minute == itemIndex - 1) {
                        result.Add(index);
                    }
                }
                ++index;
            }
        }
        else if (entry.qmx.aqol.dss == SheetProtection.Seconds) {
            int index = 0;
            while (index < source.qmx.aqoe.Count) {
                PendingWriteState state = (PendingWriteState)source.qmx.aqoe[index];
                if (state.Value is System.DateTime) {
                    System.DateTime date = (System.DateTime)state.Value;
                    // Seconds use the same offset of one: item 60 collects values whose second is
                    // 59.
                    if (itemIndex != 0 && itemIndex != entry.qmx.aqol.dst.Count - 1 && date.Second == itemIndex - 1) {
                        result.Add(index);
                    }
                }
                ++index;
            }
        }
        // Each matching position appears once, as a boxed int, in ascending order. The list is
        // empty when no value falls into the group.
        return result;
    }
}
