/*
 * Maps values in both directions: GetRecordTypeName turns a FunctionIndex value into a string by
 * calling RecordTableEnumerator.b. ParseParameterCode turns a string into a ParameterCode in two
 * steps. It looks the string up in a dictionary that is built on first use and cached in
 * LookupTables.bbhq. It then converts the stored position through a switch. The dictionary stores
 * positions rather than enum members, so the table and the switch must stay in step.
 * ParseParameterCode returns ParameterCode.Code25 for null input, for unknown strings and for
 * position 12.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper
{
    /// <summary>
    /// Returns the string for a FunctionIndex value. Each of the 62 cases, Index0 through Index61,
    /// makes the same call to RecordTableEnumerator.b with an empty string and 19.
    /// </summary>
    internal static string GetRecordTypeName(FunctionIndex A_0)
    {
        switch (A_0)
        {
            case FunctionIndex.Index0:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index1:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index2:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index3:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index4:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index5:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index6:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index7:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index8:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index9:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index10:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index11:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index12:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index13:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index14:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index15:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index16:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index17:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index18:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index19:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index20:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index21:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index22:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index23:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index24:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index25:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index26:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index27:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index28:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index29:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index30:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index31:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index32:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index33:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index34:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index35:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index36:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index37:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index38:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index39:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index40:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index41:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index42:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index43:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index44:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index45:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index46:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index47:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index48:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index49:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index50:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index51:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index52:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index53:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index54:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index55:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index56:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index57:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index58:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index59:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index60:
                return RecordTableEnumerator.b("", 19);
            case FunctionIndex.Index61:
                return RecordTableEnumerator.b("", 19);
        }
        // Reached for a FunctionIndex value not listed above, such as an integer cast to the enum
        // outside its named members. It makes the same call as the cases, so such input still gets
        // a string rather than an exception.
        return RecordTableEnumerator.b("", 19);
    }

    /// <summary>
    /// Parses a string into a ParameterCode. It first looks the string up in a cached dictionary to
    /// get its position, then switches on that position to pick the enum member.
    /// </summary>
    internal static ParameterCode ParseParameterCode(string A_0)
    {
        // A null string returns Code25 before the dictionary is touched, because
        // Dictionary.TryGetValue throws ArgumentNullException for a null key.
        if (A_0 == null)
            return ParameterCode.Code25;
        // The table is built on the first call that gets past the null check and stored in
        // LookupTables.bbhq, so later calls reuse it instead of rebuilding it.
        if (LookupTables.bbhq == null)
        {
            // Capacity 27 matches the 27 entries added below, so the dictionary does not resize
            // while it is being filled.
            Dictionary<string, int> table = new Dictionary<string, int>(27);
            // Each key is the result of RecordTableEnumerator.b with 14, and each value is the
            // key's position, from 0 to 26. Dictionary.Add throws ArgumentException if two calls
            // yield the same key, so all keys must differ.
            table.Add(RecordTableEnumerator.b("B4EB6932-ADAE-4847-81EE-CBBCBC37CFBA", 14), 0);
            table.Add(RecordTableEnumerator.b("8B8DB548-FF2F-46EB-97A3-75A3C6DD75B8", 14), 1);
            table.Add(RecordTableEnumerator.b("DA4FADCB-9E58-493F-93B4-FE28FFD1F6A3", 14), 2);
            table.Add(RecordTableEnumerator.b("4E909D17-C07D-46AD-9450-C89A33F1F1D9", 14), 3);
            table.Add(RecordTableEnumerator.b("ADD6A032-0803-4D5E-AC80-CA057EB2C485", 14), 4);
            table.Add(RecordTableEnumerator.b("B7E2F800-16C2-45A2-8258-95795F953DF8", 14), 5);
            table.Add(RecordTableEnumerator.b("5B148349-2606-4544-AE2C-491272DA5353", 14), 6);
            table.Add(RecordTableEnumerator.b("BC7927A8-3B66-4E3F-A929-034E6955B231", 14), 7);
            table.Add(RecordTableEnumerator.b("1BE0AA5B-1CA0-4B19-944D-15916F3ACD9B", 14), 8);
            table.Add(RecordTableEnumerator.b("DEB84A94-71BD-488F-BEA7-F9DB11B19126", 14), 9);
            table.Add(RecordTableEnumerator.b("300AAA24-CA5F-418E-9FA5-2CC97541B17B", 14), 10);
            table.Add(RecordTableEnumerator.b("8315CB09-2388-4E77-A42B-134036CD187B", 14), 11);
            table.Add(RecordTableEnumerator.b("BBEC2C80-7CCC-4AE4-9113-E4115202412A", 14), 12);
            table.Add(RecordTableEnumerator.b("4B6E61C5-BBE7-4D14-93B2-EDFC82A929BA", 14), 13);
            table.Add(RecordTableEnumerator.b("E99343D0-3F3F-4BFD-BF6B-A1A3E4C9CDB5", 14), 14);
            table.Add(RecordTableEnumerator.b("30843B9D-75BB-4415-9C5D-2E195EDDFE5F", 14), 15);
            table.Add(RecordTableEnumerator.b("CD30A328-1553-468E-B835-FE964584BC3E", 14), 16);
            table.Add(RecordTableEnumerator.b("B491E051-9E42-4019-8C8F-A563AA211519", 14), 17);
            table.Add(RecordTableEnumerator.b("64B3B2B1-CCA1-4E6D-962B-CDEFDE48AF84", 14), 18);
            table.Add(RecordTableEnumerator.b("0AFE0AED-FD21-4718-A92B-C8B86EFC83CE", 14), 19);
            table.Add(RecordTableEnumerator.b("3BA362F3-F4DE-4FE6-BDFA-04BF2853F1B3", 14), 20);
            table.Add(RecordTableEnumerator.b("EBBB391C-BB09-4724-A1AF-5B5B1321768F", 14), 21);
            table.Add(RecordTableEnumerator.b("9766963C-AE20-45F8-931F-999DB671D537", 14), 22);
            table.Add(RecordTableEnumerator.b("2A073F4F-E863-4E3F-B3CF-4A9220784315", 14), 23);
            table.Add(RecordTableEnumerator.b("4C3B6322-FBB3-411F-A2B7-97C6A7B11174", 14), 24);
            table.Add(RecordTableEnumerator.b("A29DFC54-2C6E-45B6-88CF-DAE80954229B", 14), 25);
            table.Add(RecordTableEnumerator.b("B387251E-FB38-4E95-89D4-E8AA1446E391", 14), 26);
            // The field is assigned only after all 27 entries are added, so this method never
            // stores a partly filled table in it.
            LookupTables.bbhq = table;
        }
        // Receives the key's position from TryGetValue. It is left at zero when the lookup fails,
        // but the method returns before that value is used.
        int index;
        // Matching uses the dictionary's default string comparer, so it is ordinal and
        // case-sensitive. A string that is not in the table returns Code25.
        if (!LookupTables.bbhq.TryGetValue(A_0, out index))
            return ParameterCode.Code25;
        // For example, a string equal to the fifth key (value 4) yields index 4, and case 4
        // returns Code17. A string equal to the last key (value 26) returns Code1. The enum
        // members are not in table order, so a new key also needs a matching case here.
        switch (index)
        {
            // Positions 0 to 3 map to Code9 through Code12, positions 4 to 7 map to Code17 through
            // Code20, and positions 8 to 11 map to Code13 through Code16.
            case 0:
                return ParameterCode.Code9;
            case 1:
                return ParameterCode.Code10;
            case 2:
                return ParameterCode.Code11;
            case 3:
                return ParameterCode.Code12;
            case 4:
                return ParameterCode.Code17;
            case 5:
                return ParameterCode.Code18;
            case 6:
                return ParameterCode.Code19;
            case 7:
                return ParameterCode.Code20;
            case 8:
                return ParameterCode.Code13;
            case 9:
                return ParameterCode.Code14;
            case 10:
                return ParameterCode.Code15;
            case 11:
                return ParameterCode.Code16;
            // Position 12 returns Code25, the same value as null or unknown input, so callers
            // cannot tell these cases apart from the result alone.
            case 12:
                return ParameterCode.Code25;
            case 13:
                return ParameterCode.Code0;
            case 14:
                return ParameterCode.Code22;
            case 15:
                return ParameterCode.Code8;
            case 16:
                return ParameterCode.Code5;
            case 17:
                return ParameterCode.Code3;
            case 18:
                return ParameterCode.Code21;
            case 19:
                return ParameterCode.Code23;
            case 20:
                return ParameterCode.Code24;
            case 21:
                return ParameterCode.Code2;
            case 22:
                return ParameterCode.Code6;
            case 23:
                return ParameterCode.Code4;
            case 24:
                return ParameterCode.Code26;
            case 25:
                return ParameterCode.Code7;
            case 26:
                return ParameterCode.Code1;
        }
        // Only positions 0 to 26 are ever stored, so this fallback is reached only if the table
        // and the switch no longer match.
        return ParameterCode.Code25;
    }
}
