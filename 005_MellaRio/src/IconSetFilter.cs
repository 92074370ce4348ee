/*
 * Presents the icon-set filter settings of one FilterColumn, stored in a CallInstruction, and
 * converts icon set kinds with ChartEnumMapper.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.AutoFilter;

internal class IconSetFilter
{
	internal CallInstruction Data;

	private FilterColumn column;

	internal IconSetFilter(FilterColumn column)
	{
		this.column = column;
		// Reuses the column's existing data when it is a CallInstruction and otherwise creates new
		// data. In either case the filter then installs itself as the column's Filter.
		this.Data = (column.class2097_0.method_6() as CallInstruction);
		bool flag = this.Data == null;
		if (flag)
		{
			this.Data = new CallInstruction(column.class2097_0);
		}
		column.Filter = this;
	}

	internal void CopyFrom(IconSetFilter source)
	{
		this.Data.method_0(source.Data);
	}

	public IconSetType GetIconSetType()
	{
		return ChartEnumMapper.ToIconSetType(this.Data.method_1());
	}

	public void SetIconSetType(IconSetType iconSetType)
	{
		this.Data.method_2(ChartEnumMapper.ToIconSetKind(iconSetType));
	}

	public int GetIconIndex()
	{
		return this.Data.method_3();
	}

	public void SetIconIndex(int index)
	{
		this.Data.method_4(index);
	}

	internal bool MatchesCellRange(CellRange range)
	{
		return true;
	}
}
