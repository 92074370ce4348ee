/*
 * Static string-to-id tables for formula functions, operators, constants and errors; each stays
 * null until assigned.
 */
using System.Collections.Generic;

internal class FormulaKeywordTables
{
    internal static Dictionary<string, int> FunctionIds;
    internal static Dictionary<string, int> OperatorIds;
    internal static Dictionary<string, int> ConstantIds;
    internal static Dictionary<string, int> ErrorIds;
}
