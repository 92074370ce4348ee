/// <summary>
/// Maps a name to a row index through the subclass lookup, optionally lowering it by one and
/// capping it at 11.
/// </summary>
abstract class RowIndexResolver : INameLookup
{
	protected abstract int GetRowIndex(string name);

	public int GetRowIndex(string name, bool decrement)
	{
		int index = GetRowIndex(name);
		if (decrement)
		{
			index--;
		}
		// Only the top is capped, so 13 with decrement gives 12, returned as 11.
		if (index > 11)
		{
			return 11;
		}
		return index;
	}

	protected virtual double GetDefaultWidth(CellMetrics metrics)
	{
		int key = 6;
		return metrics.MeasureWidth(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) / 10.0;
	}
}
