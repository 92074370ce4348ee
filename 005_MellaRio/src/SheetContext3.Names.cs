/// <summary>
/// The workbook's external-sheet table under the other names the reference shifters call it by.
/// </summary>
partial class SheetContext3
{
	internal RangeCollection tds()
	{
		return tcx();
	}

	internal RangeCollection GetExternSheets()
	{
		return tcx();
	}

	internal RangeCollection suf()
	{
		return tcx();
	}

	internal RangeCollection sft()
	{
		return tcx();
	}

	internal RangeCollection ᜋ()
	{
		return tcx();
	}

	internal RangeCollection srz()
	{
		return tcx();
	}

	internal RangeCollection GetIndexMap()
	{
		return tcx();
	}
}
