/*
 * Shared static tables that map function, operator, error and keyword names to integer codes.
 */
using System.Collections.Generic;

internal class FunctionCodeTables
{
    /// <summary>
    /// All four tables start as null and stay null until something assigns them.
    /// </summary>
    internal static Dictionary<string, int> FunctionIds = null;
    internal static Dictionary<string, int> OperatorIds = null;
    internal static Dictionary<string, int> ErrorCodes = null;
    internal static Dictionary<string, int> KeywordIds = null;
}
