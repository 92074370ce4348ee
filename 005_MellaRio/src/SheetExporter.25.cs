internal partial class SheetExporter {
    /// <summary>
    /// Returns the positions, in the item list of the field at fieldIndex, of every cache item
    /// whose DateTime value falls in the date group numbered itemIndex. The grouping kind of cell
    /// decides how a date is matched, and items that are not DateTime values never match. If the
    /// kind is none of the seven handled here, the list comes back empty.
    /// </summary>
    private System.Collections.ArrayList CollectIndices(int itemIndex, PivotField2 cell, CellRef cellRef, int fieldIndex) {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // The items are scanned from this source field, while the grouping kind and the group
        // count are read from cell.
        PivotField2 source = this.workbook.PrimaryRecords().aqsu(fieldIndex);
        DateFormatKind kind = cell.qmc.aqnq.drb;
        if (kind == DateFormatKind.Quarters) {
            for (int i = 0; i < source.qmc.aqnj.Count; i++) {
                CacheItem item = (CacheItem)source.qmc.aqnj[i];
                if (!(item.lvg is System.DateTime)) {
                    continue;
                }
                System.DateTime date = (System.DateTime)item.lvg;
                int month = date.Month;
                // Quarter groups are numbered 1 to 4, each covering three months. For example,
                // itemIndex 2 matches a date in May (month 5), and itemIndex 0 or 5 matches
                // nothing.
                if ((itemIndex == 1 && month >= 1 && month <= 3)
                    || (itemIndex == 2 && month >= 4 && month <= 6)
                    || (itemIndex == 3 && month >= 7 && month <= 9)
                    || (itemIndex == 4 && month >= 10 && month <= 12)) {
                    result.Add(i);
                }
            }
        } else if (kind == DateFormatKind.Months) {
            for (int i = 0; i < source.qmc.aqnj.Count; i++) {
                CacheItem item = (CacheItem)source.qmc.aqnj[i];
                if (!(item.lvg is System.DateTime)) {
                    continue;
                }
                System.DateTime date = (System.DateTime)item.lvg;
                // Month groups use the month number itself, so itemIndex 3 matches any March date
                // and itemIndex 0 matches none.
                if (date.Month == itemIndex) {
                    result.Add(i);
                }
            }
        } else if (kind == DateFormatKind.Years) {
            for (int i = 0; i < source.qmc.aqnj.Count; i++) {
                CacheItem item = (CacheItem)source.qmc.aqnj[i];
                if (!(item.lvg is System.DateTime)) {
                    continue;
                }
                System.DateTime date = (System.DateTime)item.lvg;
                // Index 0 and the last index of dre are boundary groups and never collect items.
                // The test does not depend on i, so for those indices the whole loop adds nothing.
                if (itemIndex == 0 || itemIndex == cell.qmc.aqnq.dre.Count - 1) {
                    continue;
                }
                // The year is read from the cell reference's text, not from itemIndex. The text
                // must be a string of at least four characters, so text starting with 2021 selects
                // dates in 2021.
                string text = (string)cellRef.ofm();
                int year = ValueFormatter.anhs(text.Substring(0, 4));
                if (date.Year == year) {
                    result.Add(i);
                }
            }
        } else if (kind == DateFormatKind.Days) {
            for (int i = 0; i < source.qmc.aqnj.Count; i++) {
                CacheItem item = (CacheItem)source.qmc.aqnj[i];
                if (!(item.lvg is System.DateTime)) {
                    continue;
                }
                System.DateTime date = (System.DateTime)item.lvg;
                if (itemIndex == 0 || itemIndex == cell.qmc.aqnq.dre.Count - 1) {
                    continue;
                }
                // Day groups 1 to 366 follow the boundary item and hold every day of a leap year,
                // so a date matches its day number in 2000: group 61 is always 1 March.
                if (itemIndex == new System.DateTime(2000, date.Month, date.Day).DayOfYear) {
                    result.Add(i);
                }
            }
        } else if (kind == DateFormatKind.Hours) {
            for (int i = 0; i < source.qmc.aqnj.Count; i++) {
                CacheItem item = (CacheItem)source.qmc.aqnj[i];
                if (!(item.lvg is System.DateTime)) {
                    continue;
                }
                System.DateTime date = (System.DateTime)item.lvg;
                if (itemIndex == 0 || itemIndex == cell.qmc.aqnq.dre.Count - 1) {
                    continue;
                }
                // Hour groups are offset by one past the leading boundary, so itemIndex 1 matches
                // hour 0 and itemIndex 24 matches hour 23.
                if (date.Hour == itemIndex - 1) {
                    result.Add(i);
                }
            }
        } else if (kind == DateFormatKind.Minutes) {
            for (int i = 0; i < source.qmc.aqnj.Count; i++) {
                CacheItem item = (CacheItem)source.qmc.aqnj[i];
                if (!(item.lvg is System.DateTime)) {
                    continue;
                }
                System.DateTime date = (System.DateTime)item.lvg;
                if (itemIndex == 0 || itemIndex == cell.qmc.aqnq.dre.Count - 1) {
                    continue;
                }
                // Minute groups use the same offset: itemIndex 1 matches minute 0 and itemIndex 60
                // matches minute 59.
                if (date.Minute == itemIndex - 1) {
                    result.Add(i);
                }
            }
        } else if (kind == DateFormatKind.Seconds) {
            for (int i = 0; i < source.qmc.aqnj.Count; i++) {
                CacheItem item = (CacheItem)source.qmc.aqnj[i];
                if (!(item.lvg is System.DateTime)) {
                    continue;
                }
                System.DateTime date = (System.DateTime)item.lvg;
                if (itemIndex == 0 || itemIndex == cell.qmc.aqnq.dre.Count - 1) {
                    continue;
                }
                // Second groups use the same offset, so itemIndex 31 matches second 30.
                if (date.Second == itemIndex - 1) {
                    result.Add(i);
                }
            }
        }
        // The indices come out in ascending order because each loop walks the items from first to
        // last.
        return result;
    }
}
