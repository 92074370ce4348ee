/*
 * Adapts an inner column object to IListObjectColumn by forwarding each property to it, converting
 * totals calculations with ChartEnumMapper.
 */
using System;
using MellaRio;
using MellaRio.Core;

internal class ListObjectColumn : IListObjectColumn
{
	internal AttributeItem InnerColumn;

	private ListObject parentTable;

	string IListObjectColumn.Name
	{
		get
		{
			return this.InnerColumn.method_3();
		}
		set
		{
			this.InnerColumn.method_4(value);
		}
	}

	int IListObjectColumn.Index
	{
		get
		{
			return this.InnerColumn.method_7();
		}
	}

	int IListObjectColumn.Id
	{
		get
		{
			return this.InnerColumn.int_5;
		}
	}

	ExcelTotalsCalculation IListObjectColumn.TotalsCalculation
	{
		get
		{
			return ChartEnumMapper.ToExcelTotalsCalculation(this.InnerColumn.method_10());
		}
		set
		{
			this.InnerColumn.method_11(ChartEnumMapper.FromExcelTotalsCalculation(value));
		}
	}

	string IListObjectColumn.TotalsRowLabel
	{
		get
		{
			return this.InnerColumn.method_25();
		}
		set
		{
			this.InnerColumn.method_26(value);
		}
	}

	string IListObjectColumn.CalculatedFormula
	{
		get
		{
			return this.InnerColumn.method_22();
		}
		set
		{
			this.InnerColumn.method_20(value, false);
		}
	}

	public ListObjectColumn CloneForTable(ListObject parentTable)
	{
		// A null table throws ArgumentNullException before any copy is made.
		if (parentTable == null)
		{
			throw new ArgumentNullException("parentTable");
		}
		// MemberwiseClone is shallow, so the clone shares InnerColumn with this object and changes
		// made through either one reach the same inner column; only parentTable differs.
		ListObjectColumn clone = (ListObjectColumn)this.MemberwiseClone();
		clone.parentTable = parentTable;
		return clone;
	}
}
