// LookupTables: the string-to-index tables the code builds on first use for its switches on a name, one
// static field each, under the names its callers give them.
using System.Collections.Generic;

internal static class LookupTables
{
    internal static Dictionary<string, int> StringIndexTable017;
    internal static Dictionary<string, int> StringIndexTable018;
    internal static Dictionary<string, int> StringIndexTable019;
    internal static Dictionary<string, int> StringIndexTable087;
    internal static Dictionary<string, int> StringIndexTable088;
    internal static Dictionary<string, int> StringIndexTable105;
    internal static Dictionary<string, int> StringIndexTable123;
    internal static Dictionary<string, int> StringIndexTable124;
    internal static Dictionary<string, int> StringIndexTable125;
    internal static Dictionary<string, int> StringIndexTable133;
    internal static Dictionary<string, int> StringIndexTable142;
    internal static Dictionary<string, int> StringIndexTable143;
    internal static Dictionary<string, int> StringIndexTable144;
    internal static Dictionary<string, int> StringIndexTable154;
    internal static Dictionary<string, int> StringIndexTable157;
    internal static Dictionary<string, int> StringIndexTable158;
    internal static Dictionary<string, int> StringIndexTable160;
    internal static Dictionary<string, int> StringIndexTable161;
    internal static Dictionary<string, int> StringIndexTable199;
}
