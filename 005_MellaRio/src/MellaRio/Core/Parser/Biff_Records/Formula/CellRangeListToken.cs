/*
 * Formula token tied by attribute to the cell range list code and a comma, built from a non-empty
 * string or from provider data at a position.
 */
using System;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Core.Parser.Biff_Records.Formula
{
	[spr5548(FormulaToken.tCellRangeList, ",")]
	internal class CellRangeListToken : FormulaTokenBase
	{
		public CellRangeListToken()
		{
		}

		public CellRangeListToken(string value)
		{
			// Null and empty input are rejected before the token code is set.
			if (value == null) throw (new ArgumentNullException(this.GetType().FullName));
			if (value.Length == 0) throw (new ArgumentException(this.GetType().FullName));

			__n4b227777d4dd1fc61c6f884f(value);
			this.TokenCode = FormulaToken.tCellRangeList;
		}

		public CellRangeListToken(DataProvider dataProvider, int pos, ExcelVersion version)
			: base(dataProvider, pos, version)
		{

		}

		public override string ToString(FormulaUtil excelConvertor, int row, int column, bool isShareFormula)
		{
			// Row, column and the share-formula flag are ignored, so the text is the same wherever
			// the formula sits.
			return base.ToString(excelConvertor);
		}
	}
}
