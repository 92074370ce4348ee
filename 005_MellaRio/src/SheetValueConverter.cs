/// <summary>
/// Turns lists of raw row values into CellRecord2 cell records and back into text. ParseValuesInto
/// is the core classifier, tagging each value as Number, Name or String. SplitIntoColumns splits
/// newline-separated values into several column lists and falls back to ParseValuesInto when no
/// value has more than one part. SplitCsvLine and FormatAsBraces convert between comma-separated
/// text and value lists, while HasMismatch and FindLookupResult query a formula and a cell grid.
/// </summary>
internal class SheetValueConverter {

    internal static bool HasMismatch(BinaryStream parentFormula, SheetContext3 data) {
        if (parentFormula.__n4b227777d4dd1fc61c6f884f() != null) {
            // When this call yields an array, only its entries 1 to 4 decide the answer: true
            // needs entry 1 to differ from entry 3 and entry 2 to differ from entry 4. A null
            // array falls through to the value scan below.
            int[] row0 = FormulaEvaluator3.aoxy(data, parentFormula.__n4b227777d4dd1fc61c6f884f(), -1, true, 0, 0);
            if (row0 != null)
                return row0[1] != row0[3] && row0[2] != row0[4];
        }

        if (parentFormula.__n4e07408562bedb8b60ce05c1() == null) return false;
        // Otherwise any string value containing a line feed counts as a mismatch, and non-string
        // values are ignored.
        foreach (object val in parentFormula.__n4e07408562bedb8b60ce05c1())
        {
            if (val is string && (((string)val).IndexOf('\n') != -1))
                return true;
        }
        return false;
    }

    internal static void ParseValuesInto(System.Collections.ArrayList rowValuesList, System.Collections.ArrayList rdata, bool flat) {
        if(rowValuesList == null)
            return;

        foreach(object obj in rowValuesList)
        {
            // Each record is added before its kind is set, so rdata keeps one entry per input
            // value, in input order.
            CellRecord2 tmpData = new CellRecord2(obj, 0, (string)null);
            rdata.Add(tmpData);

            if(obj is double || obj is int) {
                tmpData.hdj = CellKind5.Number;
                continue;
            }

            // Any value that is not a double or int is treated as a string from here on.
            string s = (string) obj;
            if(RecordCodeLookup.IsValidNameToken(s)) {
                tmpData.hdj = CellKind5.Name;
                if(flat)
                    tmpData.hdd = 0d;
            }
            else if(flat && NameValidator2.bbjj(s)) {
                tmpData.hdd = double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
                tmpData.hdj = CellKind5.Number;
            }
            else {
                tmpData.hdj = CellKind5.String;
            }
        }
    }

    internal static CellStyle5 FindLookupResult(CellGrid owner, int row, int col) {
        int cellIndex = owner.agpo().wcm(row);
        // A -1 from wcm means the row has no entry, and null is returned.
        if(cellIndex == -1)
            return null;

        CellInfo4 cell = owner.agpo().wci(cellIndex);
        if(!cell.akcx())
            return null;

        return cell.akcq();
    }

    internal static string FormatAsBraces(System.Collections.ArrayList rowValuesList) {
        System.Text.StringBuilder value  = new System.Text.StringBuilder();
        value.Append('{');
        for(int i = 0; i < rowValuesList.Count; i++)
        {
            object val = rowValuesList[i];
            if(val is double) {
                double dVal = (double) val;
                // Whole doubles print as integers, so 2.0 gives "2"; fractional values use the
                // format string from RecordTableEnumerator.b.
                if (dVal != (int) dVal)
                    value.Append(dVal.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), System.Globalization.CultureInfo.InvariantCulture));
                else
                    value.Append((int) dVal);
            }
            else {
                value.Append((string) val);
            }
            value.Append(',');
        }
    
        // Every value is followed by a comma, so cutting the last character drops the final comma
        // before the suffix is appended: [1.0, "a"] gives "{1,a" plus the suffix. With an empty
        // list the cut removes the opening brace instead.
        return value.ToString(0, value.Length-1)+ MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
    }

    // valueList is a string in CSV format.
    internal static string[] SplitCsvLine(string valueList) {
        System.Collections.ArrayList csvValues = new System.Collections.ArrayList();

        char[] values = valueList.ToCharArray();

        bool inQuote = false;
        int start = 0;
        int i = 0;
        while(i < values.Length) {
            char c = values[i];
            // A single quote toggles quoted mode, and the quotes stay in the field text; commas
            // inside quotes do not split.
            if (c == '\'')
                inQuote = !inQuote;

            if (!inQuote && c == ',') {
                csvValues.Add(new string(values, start, i - start));
                start = i + 1;
            }
            i++;
        }

        string[] returnValues;

        // With no splitting comma the whole input comes back as one element, quotes included.
        if(csvValues.Count == 0) {
            returnValues = new string[1];
            returnValues[0] = valueList;
            return returnValues;
        }

        // The text after the last splitting comma is always added, so "a,'b,c'," gives "a",
        // "'b,c'" and an empty string.
        csvValues.Add(new string(values, start, (values.Length-start)));
        returnValues = new string[csvValues.Count];
        for (int loopcnt = 0; loopcnt < csvValues.Count; loopcnt++)
        { returnValues[loopcnt] = (string)csvValues[loopcnt]; }

        return returnValues;
    }

    internal static System.Collections.ArrayList SplitIntoColumns(System.Collections.ArrayList rowValuesList, bool paragraph, bool flat, ref int numCols) {

        // numCols is reset to 1 and grows to the largest number of newline-separated parts in any
        // non-null value.
        numCols = 1;
        string[][] tmp = new string[rowValuesList.Count][];
        for (int i = 0; i < rowValuesList.Count; i++)
        {
            if(rowValuesList[i] == null)
                continue;

            string text = rowValuesList[i].ToString();
            tmp[i] = SpreadsheetTextHelpers.SplitQuotedFields(text, '\n');
            if(tmp[i] != null && numCols < tmp[i].Length)
                numCols = tmp[i].Length;
        }

        // If no value splits, the original objects are classified as one flat list with number
        // parsing turned on.
        if(numCols == 1) {
            System.Collections.ArrayList flatList = new System.Collections.ArrayList();
            ParseValuesInto(rowValuesList, flatList, true);
            return flatList;
        }

        System.Collections.ArrayList actionList = new System.Collections.ArrayList();
        for(int i = 0; i < numCols; i++)
        {
            actionList.Add(new System.Collections.ArrayList());
        }

        for(int row = 0; row < tmp.Length; row++)
        {
            // A null value still takes one empty record in every column, so rows stay aligned
            // across the column lists.
            if(tmp[row] == null) {
                for(int j = 0; j < numCols; j++)
                {
                    CellRecord2 spData2 = new CellRecord2((object)null, 0, (string)null);
                    ((System.Collections.ArrayList)actionList[j]).Add(spData2);
                }
                continue;
            }

            // Columns fill in reverse, so the first part goes to the last column. With numCols 3
            // and parts "a","b", column 2 gets "a", column 1 gets "b" and column 0 gets an empty
            // record.
            for(int col = numCols - 1; col >= 0; col--)
            {
                int index = numCols - 1 - col;
                System.Collections.ArrayList toInsert = (System.Collections.ArrayList)actionList[col];
                if(index >= tmp[row].Length) {
                    CellRecord2 emptyData = new CellRecord2((object)null, 0, (string)null);
                    toInsert.Add(emptyData);
                    continue;
                }

                string valueToInsert = tmp[row][index];
                CellRecord2 spreadData = new CellRecord2((object)valueToInsert, 0, (string)null);
                toInsert.Add(spreadData);
                if(valueToInsert == null)
                    continue;

                // Split parts are only tagged Name or String; no number parsing happens in this
                // path.
                if(RecordCodeLookup.IsValidNameToken(valueToInsert))
                    spreadData.hdj = CellKind5.Name;
                else
                    spreadData.hdj = CellKind5.String;
            }
        }

        return actionList;
    }
}
