/*
 * Formula token for a cell range list, built from an address string or from record data at an
 * offset, and turned back into text through the formula utility.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[FunctionVar(FormulaToken.tCellRangeList, ",")]
internal class CellRangeListToken : FormulaTokenBase
{
   public CellRangeListToken():base()
   {
   }

   public CellRangeListToken(string address):this()
   {
         // A null or empty address is rejected before SetCellRef runs.
         if (address == null)
             throw new System.ArgumentNullException("address");
         if (address.Length == 0)
             throw new System.ArgumentException("address");

         SetCellRef(address);

         // Set last, so it holds tCellRangeList even if SetCellRef changes it.
         TokenCode = FormulaToken.tCellRangeList;
   }

   public CellRangeListToken(DataProvider dataProvider, int dataOffset, ExcelVersion ver)
      :base(dataProvider, dataOffset, ver)
   {
   }

   #region Public Function

   public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isShared)
   {
      // Row, column and isShared are ignored, so the text depends only on formulaUtil.
      return RelativeRanges(formulaUtil);
   }

   #endregion
}
