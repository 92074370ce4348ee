// A formula's error value, as the regression steps (RegressionMath) return it where a result is undefined:
// #DIV/0! and #NUM!, with their codes in the spreadsheet file formats. Written from its callers.
internal enum FormulaErrorType
{
    DivideByZero = 0x07,
    Number = 0x24,
}
