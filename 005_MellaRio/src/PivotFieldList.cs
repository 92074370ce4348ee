/*
 * Holds the pivot fields of one pivot table and exposes them through IPivotCalculatedFields.
 * Adding a calculated field builds a cache field from the name and formula in the table's own
 * cache. It wraps that cache field in a pivot field bound to the same table, registers it with the
 * table on no axis, and blocks dragging it to rows, columns or pages. Lookups go either by
 * zero-based index, with both bounds checked, or by exact name.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.Windows.Forms;
using Spire.Odf;
using Spire.Ooxml.Ole;
using LanvoDex.Native;
using MellaRio.Base;
using MellaRio.Base.Collections;
using MellaRio.Base.Drawing;
using MellaRio.Base.Model;
using MellaRio.Core;
using MellaRio.Core.Parsing;
using MellaRio.Core.SchemaFactory;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Interface;
using MellaRio.Core.Spreadsheet.OleObjects;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Sparkline;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.XmlSerialization;
using MellaRio.Core.XmlSerialization.Serialization;
using MellaRio.Core.XmlSerialization.Serialization.OpenXml;
using MellaRio.Implemention;
using MellaRio.RTF;

internal class PivotFieldList : List<XlsPivotField>, IPivotCalculatedFields
{
	/// <summary>
	/// Owning table; its Cache supplies the cache field behind every calculated field added here.
	/// </summary>
	private XlsPivotTable m_table;
	public PivotFieldList(XlsPivotTable table)
	{
		m_table = table;
	}

	#region IPivotCalculatedFields 成员

	IPivotField IPivotCalculatedFields.Add(string name, string formula)
	{
		XlsPivotCache cache = m_table.Cache;
		XlsPivotCacheField field = cache.CacheFields.nnp(name, formula);
		XlsPivotField newField = new MellaRio.PivotField(field, m_table);

		// The field goes to the table before its drag flags and axis are set, and the second ann
		// call comes only after those settings.
		m_table.ann(MellaRio.AxisTypes.None, newField, true);
		newField.CanDragToColumn = false;
		newField.CanDragToPage = false;
		newField.CanDragToRow = false;
		newField.Axis = MellaRio.AxisTypes.None;
		m_table.ann(true);
		return newField;
	}

	IPivotField IPivotCalculatedFields.this[int index]
	{
		get
		{
			// Negative and too-large indexes both throw before any element is read.
			if (index < 0)
			{
				throw new ArgumentOutOfRangeException("aIndex");
			}
			if (index >= Count)
			{
				throw new ArgumentOutOfRangeException("aIndex");
			}
			// This is the List indexer, not the explicit interface indexer, so it does not call
			// itself again.
			return this[index];
		}
	}

	IPivotField IPivotCalculatedFields.this[string name]
	{
		get
		{
			// Linear scan using ordinal, case-sensitive string equality. The first match wins, so
			// a later field with a duplicate name cannot be reached by name, and null comes back
			// when nothing matches.
			foreach (XlsPivotField field in this)
			{
				if (field.Name == name)
					return field;
			}
			return null;
		}
	}

	#endregion
}
