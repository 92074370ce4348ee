// Workbook3 is the workbook's inner book, SheetContext3: the sheets the workbook (Workbook2, EvaluationContext)
// makes as `new Workbook3(this)` / `new SheetContext3(this)`, with its external-sheet table and own book index
// (GetExternSheets, GetBookIndex under both names). Worksheet4 is a sheet of that book, Worksheet2 (its
// workbook and its index there: GetWorkbook, GetIndex, GetName).
global using Workbook3 = SheetContext3;
global using Worksheet4 = Worksheet2;
