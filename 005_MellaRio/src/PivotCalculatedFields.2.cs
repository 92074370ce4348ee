/*
 * Holds one pivot table's calculated fields and exposes them through IPivotCalculatedFields.
 * Adding a field registers a formula field in the table's cache, wraps it as a pivot field,
 * inserts it with no axis, blocks dragging it to rows, columns or pages, then reloads the cache.
 * Index lookups check bounds; name lookups scan in order.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.PivotTables;

internal partial class PivotCalculatedFields : List<XlsPivotField>, IPivotCalculatedFields
{
	private XlsPivotTable m_pt;

	public PivotCalculatedFields(XlsPivotTable pt)
	{
		m_pt = pt;
	}

	IPivotField IPivotCalculatedFields.Add(string name, string formula)
	{
		XlsPivotCache cache = m_pt.Cache;

		XlsPivotCacheField cacheField = cache.CacheFields.AddCalcField(name, formula);
		XlsPivotField field = new XlsPivotField(cacheField, m_pt);

		m_pt.InternalInsertField(AxisTypes.None, field, true);

		field.CanDragToColumn = false;
		field.CanDragToPage = false;
		field.CanDragToRow = false;
		field.Axis = AxisTypes.None;

		// Reloading runs last, after the field is inserted and its axis and drag flags are set.
		m_pt.ReloadCache(true);
		return field;
	}
	

	IPivotField IPivotCalculatedFields.this[int index]
	{
		get
		{
			// Both bounds are checked, so an index of -1 or Count throws
			// ArgumentOutOfRangeException.
			if (index < 0)
				throw new ArgumentOutOfRangeException("index");
			if (index >= Count)
				throw new ArgumentOutOfRangeException("index");

			return this[index];
		}
	}

	IPivotField IPivotCalculatedFields.this[string name]
	{
		get 
		{
			XlsPivotField fld = null;
			foreach (XlsPivotField field in this)
			{
				// String equality here is ordinal and case-sensitive; the first match wins, and
				// null is returned when nothing matches.
				if (field.Name == name)
				{
					fld = field;
					break;
				}
			}

			return fld;
		}
	}
}
