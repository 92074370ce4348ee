using MellaRio;
using MellaRio.Core;

/// <summary>
/// What the formula parser (FormulaParser, FormulaParser3, FormulaParser6) carries through its parse
/// methods: the book and sheet that names and sheet references resolve against, the cell that relative
/// and R1C1 references count from, the converter new tokens are handed, and the version whose token
/// sizes the jump offsets of IF and attribute tokens are counted in.
/// </summary>
internal class ParseParameters
{
    public IWorkbook Workbook { get; set; }

    public IWorksheet Worksheet { get; set; }

    public bool IsR1C1 { get; set; }

    public int CellRow { get; set; }

    public int CellColumn { get; set; }

    public FormulaUtil FormulaUtility { get; set; }

    public ExcelVersion Version { get; set; }
}
