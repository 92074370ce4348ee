using System;

namespace MellaRio.Core
{
	/// <summary>A column of a table (list object). Written from the members its implementation (ListObjectColumn) declares.</summary>
	public interface IListObjectColumn
	{
		string Name { get; set; }

		int Index { get; }

		int Id { get; }

		MellaRio.ExcelTotalsCalculation TotalsCalculation { get; set; }

		string TotalsRowLabel { get; set; }

		string CalculatedFormula { get; set; }
	}
}
