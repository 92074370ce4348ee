/*
 * Exposes the fields of a ColumnInfo2 record as properties and turns its stored zero-based areas
 * into worksheet ranges. Settings must be assigned before any property is used.
 */
using System;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;

internal class WorksheetRangeWrapper
{
	internal ColumnInfo2 Settings;

	internal IXLSRange CurrentRange;

	private ArrayList ranges;

	private XlsWorksheet worksheet;

	internal byte Kind
	{
		get
		{
			return Settings.method_2();
		}
		set
		{
			Settings.method_3(value);
		}
	}

	internal string Name
	{
		get
		{
			return Settings.method_10();
		}
	}

	internal int Index
	{
		get
		{
			return Settings.method_8();
		}
		set
		{
			// The Index and Level setters narrow the value to short before storing it.
			Settings.method_9((short)value);
		}
	}

	internal int Offset
	{
		get
		{
			return Settings.method_6();
		}
		set
		{
			Settings.method_7(value);
		}
	}

	internal int Level
	{
		get
		{
			return Settings.method_11();
		}
		set
		{
			Settings.method_12((short)value);
		}
	}

	internal ArrayList GetRanges
	{
		get
		{
			// Each read rebuilds the list from Settings and leaves CurrentRange at the last area
			// built, or unchanged when there are none.
			ranges = new ArrayList();
			for (int i = 0; i < Settings.method_4().Count; i++)
			{
				CellArea2 area = (CellArea2)Settings.method_4()[i];
				// Areas are zero-based and Range is one-based, so StartRow 0, StartColumn 2
				// becomes row 1, column 3.
				CurrentRange = worksheet.Range[area.StartRow + 1, area.StartColumn + 1, area.EndRow + 1, area.EndColumn + 1];
				ranges.Add(CurrentRange);
			}
			return ranges;
		}
	}

	public WorksheetRangeWrapper(XlsWorksheet sheet)
	{
		worksheet = sheet;
	}
}
