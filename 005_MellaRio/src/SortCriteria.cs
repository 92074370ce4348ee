/*
 * Describes one sort condition owned by a DataSorter: the column, the order and what to sort on
 * (value, cell color, font color or icon), plus the data that kind needs. The public setters for
 * criteria value, cell or font color style and icons also switch sortOnType, so the last one
 * called decides the kind. IsSameAs compares only the fields that matter for the current kind, and
 * CopyFrom takes over another condition's settings while keeping this instance's own sorter.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Exceptions;
using MellaRio.Core.Spreadsheet.Sorting;

using System;
using System.Linq;



class SortCriteria
{
	private DataSorter sorter;

	/// <summary>
	/// -1 until a column is assigned.
	/// </summary>
	private int columnIndex = -1;

	private SortOrder order;

	private SortOnType sortOnType;

	private CellStyle cellStyle;

	private int formatIndex = -1;

	private IconSetType iconSet;

	private int iconIndex;

	private string criteriaValue;

	internal SortCriteria(DataSorter sorter)
	{
		this.sorter = sorter;
	}

	internal void CopyFrom(SortCriteria source)
	{
		this.columnIndex = source.columnIndex;
		this.order = source.order;
		this.sortOnType = source.sortOnType;
		// The style is cloned, so later changes to the source's style do not reach this copy; when
		// the source has no style, the current style here is kept.
		if (source.cellStyle != null)
		{
			this.cellStyle = source.cellStyle.clone();
		}
		this.iconSet = source.iconSet;
		this.iconIndex = source.iconIndex;
		this.criteriaValue = source.criteriaValue;
	}

	/// <summary>
	/// Column index and format index are ignored; order and kind must match before the
	/// kind-specific data is compared.
	/// </summary>
	internal bool IsSameAs(SortCriteria other)
	{
		if (this.order != other.order)
		{
			return false;
		}
		if (this.sortOnType != other.sortOnType)
		{
			return false;
		}
		switch (this.sortOnType)
		{
			case MellaRio.Core.Spreadsheet.Sorting.SortOnType.Value:
				if (this.criteriaValue == other.criteriaValue)
				{
					return true;
				}
				// Null and empty text count as equal: null vs "" and "" vs null give true, while
				// null vs "a" gives false.
				if (this.criteriaValue == null)
				{
					return other.criteriaValue == "";
				}
				if (this.criteriaValue == "")
				{
					return other.criteriaValue == null;
				}
				return false;
			case MellaRio.Core.Spreadsheet.Sorting.SortOnType.CellColor:
			case MellaRio.Core.Spreadsheet.Sorting.SortOnType.FontColor:
				// Both color kinds share the one style field; a null style matches only another
				// null style.
				if (this.cellStyle != null)
				{
					return this.cellStyle.Equals((object)other.cellStyle);
				}
				return other.cellStyle == null;
			case MellaRio.Core.Spreadsheet.Sorting.SortOnType.Icon:
				if (this.iconSet != other.iconSet)
				{
					return false;
				}
				return this.iconIndex == other.iconIndex;
			// Any other kind matches on order and kind alone.
			default:
				return true;
		}
	}

	internal DataSorter Sorter()
	{
		return this.sorter;
	}

	public SortOrder Order()
	{
		return this.order;
	}

	public void Order(SortOrder value)
	{
		this.order = value;
	}

	public int ColumnIndex()
	{
		return this.columnIndex;
	}

	public void ColumnIndex(int value)
	{
		this.columnIndex = value;
	}

	public SortOnType SortOnType()
	{
		return this.sortOnType;
	}

	internal void SortOnType(SortOnType value)
	{
		this.sortOnType = value;
	}

	internal void SetCellStyle(CellStyle value)
	{
		this.cellStyle = value;
	}

	internal int FormatIndex()
	{
		return this.formatIndex;
	}

	internal void FormatIndex(int value)
	{
		this.formatIndex = value;
	}

	public string CriteriaValue()
	{
		return this.criteriaValue;
	}

	public void CriteriaValue(string value)
	{
		this.criteriaValue = value;
		this.sortOnType = MellaRio.Core.Spreadsheet.Sorting.SortOnType.Value;
	}

	/// <summary>
	/// Unlike SetIconCriteria, no check against the icon count is made here.
	/// </summary>
	internal void ApplyIconCriteria(IconSetType iconSetType, int index)
	{
		this.sortOnType = MellaRio.Core.Spreadsheet.Sorting.SortOnType.Icon;
		this.iconSet = iconSetType;
		this.iconIndex = index;
	}

	public void SetIconCriteria(IconSetType iconSetType, int index)
	{
		this.sortOnType = MellaRio.Core.Spreadsheet.Sorting.SortOnType.Icon;
		this.iconSet = iconSetType;
		// The index must be below the set's icon count: for a set of 3 icons, 2 is accepted and 3
		// throws. Kind and icon set are already updated before the throw, while the old icon index
		// stays.
		int num = SpreadsheetValueConverter.GetIconSetIconCount(iconSetType);
		if (index >= num)
		{
			string text = "";
			string str = "";
			throw new SpreadsheetException(ExceptionType.ArgumentOutOfRange, string.Concat(new object[]
			{
				text,
				iconSetType,
				str,
				num
			}));
		}
		this.iconIndex = index;
	}

	public IconSetType IconSet()
	{
		return this.iconSet;
	}

	public int IconIndex()
	{
		return this.iconIndex;
	}

	public CellStyle CellStyle()
	{
		return this.cellStyle;
	}

	public void CellColorStyle(CellStyle value)
	{
		this.cellStyle = value;
		this.sortOnType = MellaRio.Core.Spreadsheet.Sorting.SortOnType.CellColor;
	}

	/// <summary>
	/// Returns the same style field as CellStyle, whatever the current kind.
	/// </summary>
	public CellStyle CellColorStyleValue()
	{
		return this.cellStyle;
	}

	/// <summary>
	/// Shares the style field with CellColorStyle; only the kind set here differs.
	/// </summary>
	public void FontColorStyle(CellStyle value)
	{
		this.cellStyle = value;
		this.sortOnType = MellaRio.Core.Spreadsheet.Sorting.SortOnType.FontColor;
	}
}
