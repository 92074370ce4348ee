/// <summary>
/// Binds a spreadsheet control to one Worksheet2 and can later bring that sheet and two saved
/// values back. Bind records the worksheet's ᜌ and ᜄ results, but only when a spreadsheet is given.
/// SyncToSheet then makes the bound worksheet the active sheet. It finds the sheet by searching the
/// Worksheets collection by reference. It next passes each saved value to ᜅ or ᜀ when that value is
/// above 0 and differs from the worksheet's current one. Subclasses supply Detach, Initialize and
/// TryLocate.
/// </summary>
internal abstract class CellHostBase
{
	private Spire.Spreadsheet.Forms.Spreadsheet _spreadsheet;

	private Worksheet2 _worksheet;

	/// <summary>
	/// Stays -1 until Bind runs with a non-null spreadsheet, and SyncToSheet restores only values
	/// above 0.
	/// </summary>
	private int _savedFirst = -1;

	private int _savedSecond = -1;

	internal uint Stamp;

	internal abstract void Detach();

	internal abstract void Initialize();

	internal abstract bool TryLocate(Worksheet2 A_0, int A_1, int A_2);

	internal void Bind(Spire.Spreadsheet.Forms.Spreadsheet A_0, Worksheet2 A_1)
	{
		_spreadsheet = A_0;
		_worksheet = A_1;
		if (_spreadsheet != null)
		{
			_savedFirst = A_1.ᜌ();
			_savedSecond = A_1.ᜄ();
		}
	}

    internal void SyncToSheet()
    {
        if (_worksheet != null && _spreadsheet != null)
        {
            var index = _spreadsheet.ActiveSheetIndex;
            var worksheet = _spreadsheet.Worksheets[index] as Worksheet2;

            if (!object.ReferenceEquals(worksheet, _worksheet))
            {
                // A result of -1 means the worksheet is no longer in the collection, and the
                // active sheet is then left unchanged.
                var i = FindSheetIndex(_worksheet);

                if (i != -1)
                    _spreadsheet.ActiveSheetIndex = i;
            }
        }

        if (_spreadsheet == null)
            return;

        if (_savedFirst > 0 && _savedFirst != _worksheet.ᜌ())
        {
            _spreadsheet.ᜅ(_savedFirst);
        }

        if (_savedSecond > 0 && _savedSecond != _worksheet.ᜄ())
        {
            _spreadsheet.ᜀ(_savedSecond);
        }
    }

	internal void RefreshView()
	{
		if (_spreadsheet != null)
		{
			_spreadsheet.Refresh();
		}
	}

	private int FindSheetIndex(Worksheet2 A_0)
	{
		// Compares by reference, so an equal but distinct worksheet object is not a match.
		for (int i = 0; i < _spreadsheet.Worksheets.Count; i++)
		{
			object obj = _spreadsheet.Worksheets[i];
			if (object.ReferenceEquals(A_0, obj as Worksheet2))
			{
				return i;
			}
		}
		return -1;
	}
}
