/*
 * Keeps the calculated fields of one pivot table in a list and exposes them through
 * IPivotCalculatedFields. Add builds a cache field from a name and formula, wraps it in a pivot
 * field, registers it as a data field, blocks it from the row, column and page axes, and then
 * refreshes the table. The indexers find fields by position or by name.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Collections;

[System.Reflection.DefaultMember("Item")]
internal partial class PivotCalculatedFields : List<XlsPivotField>, IPivotCalculatedFields
{
    private XlsPivotTable _table;

    public PivotCalculatedFields(XlsPivotTable table)
    {
        _table = table;
    }

    #region IPivotCalculatedFields

    /// <summary>
    /// Order of steps: the cache field is created before the pivot field wraps it, and RefreshData
    /// runs after the data field and axis settings are in place.
    /// </summary>
    IPivotField IPivotCalculatedFields.Add(string name, string formula)
    {
        XlsPivotCache cache = _table.Cache;
        XlsPivotCacheField cacheField = cache.CacheFields.Add(name, formula);
        XlsPivotField pivotField = new XlsPivotField(cacheField, _table);

        _table.AddDataField(AxisTypes.None, pivotField, true);

        pivotField.CanDragToColumn = false;
        pivotField.CanDragToPage = false;
        pivotField.CanDragToRow = false;

        pivotField.Axis = AxisTypes.None;

        _table.RefreshData(true);

        return pivotField;
    }
    IPivotField IPivotCalculatedFields.this[int index]
    {
        get
        {
            // Any index outside 0 to Count-1 throws here, so on an empty list every index throws.
            if (index < 0 || index >= this.Count)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));
            return this[index];
        }
    }

    IPivotField IPivotCalculatedFields.this[string sName]
    {
        get
        {
            // Linear scan with an exact, case-sensitive comparison. With duplicate names the first
            // match is returned, and null is returned when nothing matches.
            foreach (XlsPivotField pivotField in this)
            {
            if (pivotField.Name == sName)
                return pivotField;
            }

            return null;
        }
    }
    #endregion
}
