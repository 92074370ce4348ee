/// <summary>
/// The converter between formula text and ptg tokens, which the tokens are handed when they print
/// themselves (Ptg.ToString). No file that compiles yet calls a member of it; its members (the
/// separators, the parent workbook, the parse and print methods) wait for their callers.
/// </summary>
internal partial class FormulaUtil
{
}
