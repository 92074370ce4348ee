/// <summary>
/// Declares a record list that receives formula bytes, a result array and a result kind through
/// write-only properties. It reports its row and column bounds, returns value lists and builds
/// result cells for a workbook row and column.
/// </summary>
internal interface IRecordList
{
   bool IsChart { get; }
   bool IsReadOnly { get; }
   bool ParseTokens { get; }
   System.Collections.ArrayList ResultArray { set; }
   byte[] FormulaBytes { set; }
   System.Collections.ArrayList GetValues(bool firstOption, bool secondOption, ref int position);
   System.Collections.ArrayList GetValues(bool firstOption, bool secondOption, ref bool found);
   CellValue5 CreateResultCell(System.Collections.ArrayList values, Workbook3 workbook, int row, int column, bool isArray);
   void GetPosition(out int row, out int column);
   int GetColumnIndex { get; }
   int GetCellCount { get; }
   int FirstRow { get; }
   int FirstColumn { get; }
   int LastRow { get; }
   ResultKind ResultKind { set; }
   void CopyFrom(IRecordList source, int offset, CopyContext context);
}
