using System.Collections.Generic;

internal partial class CodeTranslator
{
    private static readonly int[] functionIds = new int[]
    {
        27, 26, 28, 24, 23, 25, 21, 20, 22, 36,
        35, 37, 33, 32, 34, 30, 29, 31, 46, 19,
        18, 1, 0, 3, 2, 17, 16, 4, 5, 6,
        7, 8, 9, 11, 12, 10, 14, 15, 13, 44,
        43, 45, 41, 42, 39, 38, 40, 53, 58, 61,
        47, 50, 48, 49, 51, 52, 56, 57, 54, 55,
        59, 60
    };

    internal static FunctionId2 Resolve(string code)
    {
        if (code == null)
        {
            return (FunctionId2)46;
        }
        if (LookupTables.bcsv == null)
        {
            int key = 5;
            Dictionary<string, int> table = new Dictionary<string, int>(62);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 10);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 11);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 12);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 13);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 14);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 15);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 16);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 17);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 18);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 19);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 20);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 21);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 22);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 23);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 24);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 25);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 26);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 27);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 28);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 29);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 30);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 31);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 32);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 33);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 34);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 35);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 36);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 37);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 38);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 39);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 40);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 41);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 42);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 43);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 44);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 45);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 46);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 47);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 48);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 49);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 50);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 51);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 52);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 53);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 54);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 55);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 56);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 57);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 58);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 59);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 60);
            table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 61);
            LookupTables.bcsv = table;
        }
        int index;
        if (LookupTables.bcsv.TryGetValue(code, out index))
        {
            return (FunctionId2)functionIds[index];
        }
        else
        {
            return (FunctionId2)46;
        }
    }
}
