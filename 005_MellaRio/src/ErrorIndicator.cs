/*
 * Keeps a sheet's ignored-error settings in a CellFormat record alongside an ArrayList of ranges.
 * RegisterRange adds a range to both, RemoveRange removes matches from both at the same list
 * index, and IsCovered consults only the list. IgnoreOptions converts between IgnoreErrorType and
 * the record's int_0 flags.
 */
using System.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class ErrorIndicator : IErrorIndicator
{
	internal CellFormat IgnoredErrors;

	private XlsWorksheet worksheet;

	internal ArrayList ranges = new ArrayList();

	IgnoreErrorType IErrorIndicator.IgnoreOptions
	{
		get
		{
			return ChartEnumMapper.ToIgnoreErrorType((IgnoreErrorFlags)IgnoredErrors.int_0);
		}
		set
		{
			IgnoreErrorFlags flags = ChartEnumMapper.FromIgnoreErrorType(value);
			// int_0 is cleared first so the new options replace the old ones rather than adding to
			// them; All writes 128 directly instead of going through method_1.
			IgnoredErrors.int_0 = 0;
			if (value == IgnoreErrorType.All)
			{
				IgnoredErrors.int_0 = 128;
			}
			else
			{
				IgnoredErrors.method_1(flags, false);
			}
		}
	}

	internal ErrorIndicator(object sheet, bool createRecord)
	{
		worksheet = sheet as XlsWorksheet;
		// With createRecord the record comes from the worksheet's class1583_0 store at the index
		// that method_1 returns, so sheet must then be an XlsWorksheet; otherwise a standalone
		// CellFormat is used.
		if (createRecord)
		{
			int index = worksheet.class1583_0.method_131().method_1();
			IgnoredErrors = worksheet.class1583_0.method_131().method_0(index);
		}
		else
		{
			IgnoredErrors = new CellFormat();
		}
	}

	/// <summary>
	/// Unlike RegisterRange, this adds to the list only and leaves IgnoredErrors untouched.
	/// </summary>
	internal void TrackRange(IXLSRange range)
	{
		ranges.Add(range);
	}

	public void RegisterRange(IXLSRange range)
	{
		ranges.Add(range);
		CellArea2 area = default(CellArea2);
		// Range bounds are one-based and the area is zero-based, so a range at row 3, column 2
		// gives StartRow 2, StartColumn 1.
		area.StartRow = range.Row - 1;
		area.StartColumn = range.Column - 1;
		area.EndRow = range.LastRow - 1;
		area.EndColumn = range.LastColumn - 1;
		IgnoredErrors.method_3(area);
	}

	public bool IsCovered(IXLSRange range)
	{
		for (int i = 0; i < ranges.Count; i++)
		{
			IXLSRange stored = ranges[i] as IXLSRange;
			// Matches when a stored range lies inside the queried one: stored B2:C3 against query
			// A1:D4 matches, but the reverse does not.
			if (stored.Row >= range.Row && stored.Column >= range.Column && stored.LastRow <= range.LastRow && stored.LastColumn <= range.LastColumn)
			{
				return true;
			}
		}
		return false;
	}

	public void RemoveRange(IXLSRange range)
	{
		for (int i = 0; i < ranges.Count; i++)
		{
			IXLSRange stored = ranges[i] as IXLSRange;
			if (stored.Row == range.Row && stored.Column == range.Column && stored.LastRow == range.LastRow && stored.LastColumn == range.LastColumn)
			{
				ranges.RemoveAt(i);
				// The record entry is removed at the same index as the list entry.
				IgnoredErrors.method_5(i);
			}
		}
	}
}
