internal partial class CellValueReader
{
	internal int RowNumber;
	internal EntryKind2 CurrentRecord;
	internal int Offset;
	internal int SheetIndex;
	/// <summary>
	/// Starts at -1, as does ColumnIndex.
	/// </summary>
	internal int StartIndex = -1;
	internal RangeEditor Reader;
	internal string CachedText;
	internal string FallbackText;
	internal int ColumnIndex = -1;
	internal string Label;

	/// <summary>
	/// Creates the RangeEditor bound to this reader and sets its address before any text accessor
	/// runs.
	/// </summary>
	internal CellValueReader(WorkbookContext context)
	{
		Reader = new RangeEditor(context, this);
		Reader.SetAddress(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
	}

	public RangeEditor GetReader()
	{
		return Reader;
	}

	public EntryKind2 GetCurrentRecord()
	{
		return CurrentRecord;
	}

	public int GetRowNumber()
	{
		return RowNumber;
	}

	/// <summary>
	/// Looks at the first element of the reader's cell list. A Formula element yields the first
	/// criterion's Extra as text, and a Number element yields the style's hdt() formatted by anhq.
	/// Otherwise, or with no reader, CachedText is returned.
	/// </summary>
	public string ReadText()
	{
		RangeEditor reader = GetReader();
		if (reader != null && reader.CellList().arie(0).arir() == ElementKind5.Formula)
		{
			CriteriaCollection criteria = (CriteriaCollection) reader.CellList().arie(0).ariq();
			return criteria.GetCriterion(0).Extra().ToString();
		}
		else if (reader != null && reader.CellList().arie(0).arir() == ElementKind5.Number)
		{
			return ValueFormatter.anhq(((CellStyleInfo) reader.CellList().arie(0).ariq()).hdt());
		}
		return CachedText;
	}

	/// <summary>
	/// Mirrors ReadText, parsing with anhs for a Number element. It always stores CachedText, so a
	/// later read without a matching element still returns the written value.
	/// </summary>
	public void WriteText(string value)
	{
		RangeEditor reader = GetReader();
		if (reader != null && reader.CellList().arie(0).arir() == ElementKind5.Formula)
		{
			CriteriaCollection criteria = (CriteriaCollection) reader.CellList().arie(0).ariq();
			criteria.GetCriterion(0).Extra(value);
		}
		else if (reader != null && reader.CellList().arie(0).arir() == ElementKind5.Number)
		{
			((CellStyleInfo) reader.CellList().arie(0).ariq()).hdt(ValueFormatter.anhs(value));
		}
		CachedText = value;
	}

	/// <summary>
	/// Only a Formula element with at least two criteria supplies the second criterion's Extra;
	/// every other case returns FallbackText.
	/// </summary>
	public string ReadFallbackText()
	{
		RangeEditor reader = GetReader();
		if (reader != null && reader.CellList().arie(0).arir() == ElementKind5.Formula)
		{
			CriteriaCollection criteria = (CriteriaCollection) reader.CellList().arie(0).ariq();
			if (criteria.Count > 1)
			{
				return criteria.GetCriterion(1).Extra().ToString();
			}
		}
		return FallbackText;
	}

	/// <summary>
	/// Writes the second criterion when there are two or more. A Number element gets the parsed
	/// value in the same hdt slot WriteText uses, and FallbackText is always kept.
	/// </summary>
	public void WriteFallbackText(string value)
	{
		RangeEditor reader = GetReader();
		if (reader != null && reader.CellList().arie(0).arir() == ElementKind5.Formula)
		{
			CriteriaCollection criteria = (CriteriaCollection) reader.CellList().arie(0).ariq();
			if (criteria.Count > 1)
			{
				criteria.GetCriterion(1).Extra(value);
			}
		}
		if (reader != null)
		{
			CellCollection2 cells = reader.CellList();
			Cell4 cell = cells.arie(0);
			if (cell.arir() == ElementKind5.Number)
			{
				CellStyleInfo style = (CellStyleInfo) cell.ariq();
				style.hdt(ValueFormatter.anhs(value));
			}
		}
		FallbackText = value;
	}

	public int GetSheetIndex()
	{
		return SheetIndex;
	}

	public void SetSheetIndex(int value)
	{
		SheetIndex = value;
	}

	public int GetColumnIndex()
	{
		return ColumnIndex;
	}

	public void SetColumnIndex(int value)
	{
		ColumnIndex = value;
	}

	public string GetLabel()
	{
		return Label;
	}

	public void SetLabel(string value)
	{
		Label = value;
	}

	public int GetStartIndex()
	{
		return StartIndex;
	}

	public void SetStartIndex(int value)
	{
		StartIndex = value;
	}
}
