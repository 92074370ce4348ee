internal partial class sprᮦ {
    /// <summary>
    /// Both ranked lookups share this method: smallest selects the k-th lowest value and otherwise
    /// the k-th highest. The position is truncated toward zero for the smallest case but rounded up
    /// with Math.Ceiling for the largest case, so a position of 2.7 gives k = 2 for smallest and k
    /// = 3 for largest. Results of type bfg from either argument are returned unchanged before any
    /// ranking.
    /// </summary>
    private object EvaluateLargeOrSmall(wt node, abs cell, bool smallest) {
        int messageKey = 6;
        // Exactly two child nodes are required; any other count, or no child list, throws instead
        // of returning a value.
        if (node.ᜃ() == null || node.ᜃ().Count != 2) {
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + cell.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", messageKey) + cell.ᝀ());
        }
        object values = ឫ((wt)node.ᜃ()[0], cell);
        if (values is bfg) {
            return values;
        }
        object position = ឫ((wt)node.ᜃ()[1], cell);
        if (position is bfg) {
            return position;
        }
        // A two-dimensional value is ranked over its contents, and a scalar value goes to the
        // single-value branch below.
        if (values is object[][]) {
            object[][] rows = (object[][])values;
            if (!(position is double)) {
                return bfg.ᜈ;
            }
            // Any k of zero or below gives bfg.ᜅ before the values are scanned.
            int k = smallest ? (int)hr.ᜃ(position) : (int)System.Math.Ceiling(hr.ᜃ(position));
            if (k <= 0) {
                return bfg.ᜅ;
            }
            object[] firstRow = rows[0];
            System.Collections.ArrayList numbers = new System.Collections.ArrayList();
            for (int row = 0; row < rows.Length; row++) {
                if (rows[row] == null) {
                    continue;
                }
                // The column bound comes from the first row, and rows that are null are skipped.
                // Only boxed doubles are collected, so text, booleans and other entries are
                // ignored.
                for (int column = 0; column < firstRow.Length; column++) {
                    object item = rows[row][column];
                    if (item is double) {
                        numbers.Add(item);
                    }
                }
            }
            // The sort is ascending. For numbers {1, 3, 5} with k = 1, smallest returns numbers[0]
            // = 1 and largest returns numbers[3 - 1] = 5.
            numbers.Sort();
            // A k beyond the number of collected values, including when no doubles were found,
            // gives bfg.ᜅ.
            if (k > numbers.Count) {
                return bfg.ᜅ;
            }
            return smallest ? numbers[k - 1] : numbers[numbers.Count - k];
        }
        if (!(values is double) || !(position is double)) {
            return bfg.ᜅ;
        }
        // A single number ranks only as itself, so only k = 1 returns it. For example, a position
        // of 0.5 becomes 1 for largest but 0 for smallest.
        int single = smallest ? (int)hr.ᜃ(position) : (int)System.Math.Ceiling(hr.ᜃ(position));
        if (single != 1) {
            return bfg.ᜅ;
        }
        return values;
    }

    private object EvaluateSubtotal(wt node, abs cell) {
        int prefixKey = 6;
        // The first argument is the function number, converted through bbc.ᜁ with the
        // mpo.ᜧ().mcx() setting before it is read as an int.
        object value = ឫ((wt)node.ᜃ()[0], cell);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (value is bfg) {
            return value;
        }
        int function = (int)hr.ᜃ(value);
        bool ignoreHidden = false;
        // Codes from 100 upward set ignoreHidden and are then reduced modulo 100. For example, 109
        // becomes 9 with hidden rows skipped. Codes 12 to 99 and 112 or higher give bfg.ᜈ. 100
        // passes these checks as 0 and reaches the default of the final switch.
        if (function > 111 || function < 1) {
            return bfg.ᜈ;
        }
        if (function >= 100) {
            ignoreHidden = true;
        }
        function %= 100;
        if (function > 11) {
            return bfg.ᜈ;
        }
        // Function 2 (numbers and dates) and function 3 (any non-null value) only increment count.
        // Every other function collects doubles into values, with DateTime values converted
        // through bpo.ᜀ.
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        int count = 0;
        for (int index = 1; index < node.ᜃ().Count; index++) {
            lm sheet = null;
            int firstRow = 0, lastRow = 0, firstColumn = 0, lastColumn = 0;
            object argument = ឫ((wt)node.ᜃ()[index], cell);
            if (argument == null) {
                continue;
            }
            // Only sprᵗ arguments resolve to a sheet, taking its bounds from the four fields of
            // reference.ᜃ. Any other non-null argument leaves sheet null and is handled as a
            // direct value further down.
            if (argument is sprᵗ) {
                sprᵗ reference = (sprᵗ)argument;
                sheet = mpo.oku().ᜊ(reference.ᜁ);
                firstRow = reference.ᜃ.nwb;
                firstColumn = reference.ᜃ.ᜂ;
                lastRow = reference.ᜃ.ᜁ;
                lastColumn = reference.ᜃ.ᜃ;
            }
            if (sheet != null) {
                atw rows = sheet.gvp();
                for (int row = firstRow; row <= lastRow; row++) {
                    sprᴞ rowRecord = rows.ᜇ().ᜂ(row);
                    // Rows with no record are skipped. When ignoreHidden is set, rows whose
                    // rowRecord.ᜀ() is true are skipped as well.
                    if (rowRecord == null || (ignoreHidden && rowRecord.ᜀ())) {
                        continue;
                    }
                    for (int column = firstColumn; column <= lastColumn; column++) {
                        abs rangeCell = rowRecord.ᜀ(column, true, false);
                        if (rangeCell == null) {
                            continue;
                        }
                        // Cells for which kcj() holds and whose kcv() text begins with the decoded
                        // prefix are skipped, so they add nothing to the count or the values.
                        if (rangeCell.kcj() && rangeCell.kcv().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", prefixKey))) {
                            continue;
                        }
                        object cellValue = ᜀ(rangeCell);
                        if (cellValue == null) {
                            continue;
                        }
                        // The first bfg value met in a range stops the whole evaluation and
                        // becomes the result.
                        if (cellValue is bfg) {
                            return cellValue;
                        }
                        switch (function) {
                        case 2:
                            System.TypeCode countCode = System.Type.GetTypeCode(cellValue.GetType());
                            if (countCode == System.TypeCode.Double || countCode == System.TypeCode.DateTime) {
                                count++;
                            }
                            break;
                        case 3:
                            count++;
                            break;
                        default:
                            switch (System.Type.GetTypeCode(cellValue.GetType())) {
                            case System.TypeCode.Double:
                                values.Add(cellValue);
                                break;
                            case System.TypeCode.DateTime:
                                values.Add((object)bpo.ᜀ((System.DateTime)cellValue, mpo.ᜧ().mcx()));
                                break;
                            }
                            break;
                        }
                    }
                }
                // Once a reference range has been scanned, the loop moves on, so the direct-value
                // handling below applies only to arguments that are not ranges.
                continue;
            }
            if (argument is bfg) {
                return argument;
            }
            switch (function) {
            case 2:
                System.TypeCode argumentCode = System.Type.GetTypeCode(argument.GetType());
                if (argumentCode == System.TypeCode.Double || argumentCode == System.TypeCode.DateTime) {
                    count++;
                }
                break;
            case 3:
                count++;
                break;
            default:
                switch (System.Type.GetTypeCode(argument.GetType())) {
                case System.TypeCode.Double:
                    values.Add(argument);
                    break;
                case System.TypeCode.DateTime:
                    values.Add((object)bpo.ᜀ((System.DateTime)argument, mpo.ᜧ().mcx()));
                    break;
                default:
                    // A double[][] is flattened row by row using the width of its first row, and
                    // its null rows are skipped. Other arrays are read as arrays of arrays, where
                    // null items are skipped and a bfg item ends the evaluation.
                    if (argument is double[][]) {
                        double[][] matrix = (double[][])argument;
                        int width = matrix[0].Length;
                        for (int row = 0; row < matrix.Length; row++) {
                            if (matrix[row] == null) {
                                continue;
                            }
                            for (int column = 0; column < width; column++) {
                                values.Add((object)matrix[row][column]);
                            }
                        }
                    } else if (argument is System.Array) {
                        System.Array outer = (System.Array)argument;
                        for (int outerIndex = 0; outerIndex < outer.Length; outerIndex++) {
                            System.Array inner = (System.Array)outer.GetValue(outerIndex);
                            for (int innerIndex = 0; innerIndex < inner.Length; innerIndex++) {
                                object item = inner.GetValue(innerIndex);
                                if (item == null) {
                                    continue;
                                }
                                if (item is bfg) {
                                    return item;
                                }
                                switch (System.Type.GetTypeCode(item.GetType())) {
                                case System.TypeCode.Double:
                                    values.Add(item);
                                    break;
                                case System.TypeCode.DateTime:
                                    values.Add((object)bpo.ᜀ((System.DateTime)item, mpo.ᜧ().mcx()));
                                    break;
                                }
                            }
                        }
                    }
                    break;
                }
                break;
            }
        }
        // Both counting functions return their tally as a double, even when no values were seen.
        if (function == 2 || function == 3) {
            return (double)count;
        }
        // The collected values are copied into a double array, and each remaining function number
        // maps to one sprᲢ method.
        double[] numbers = (double[])values.ToArray(typeof(double));
        switch (function) {
        case 1:
            return sprᲢ.ᜍ(numbers);
        case 4:
            return sprᲢ.ᜋ(numbers);
        case 5:
            return sprᲢ.ᜌ(numbers);
        case 6:
            return sprᲢ.ᜊ(numbers);
        case 7:
            return sprᲢ.ᜉ(numbers);
        case 8:
            return sprᲢ.ᜇ(numbers);
        case 9:
            return sprᲢ.ᜎ(numbers);
        case 10:
            return sprᲢ.ᜈ(numbers);
        case 11:
            return sprᲢ.ᜆ(numbers);
        default:
            return bfg.ᜈ;
        }
    }

    private object EvaluateSubstitute(wt node, abs cell) {
        object value = ឫ((wt)node.ᜃ()[0], cell);
        // Each of the first three arguments goes through bbc.ᜀ, and a bfg result is returned at
        // once, before the argument is turned into a string.
        value = bbc.ᜀ(value);
        if (value is bfg) {
            return value;
        }
        string text = value.ToString();
        value = ឫ((wt)node.ᜃ()[1], cell);
        value = bbc.ᜀ(value);
        if (value is bfg) {
            return value;
        }
        string oldText = value.ToString();
        value = ឫ((wt)node.ᜃ()[2], cell);
        value = bbc.ᜀ(value);
        if (value is bfg) {
            return value;
        }
        string newText = value.ToString();
        // With only three arguments, every occurrence of oldText is replaced by string.Replace.
        if (node.ᜃ().Count == 3) {
            return text.Replace(oldText, newText);
        }
        value = ឫ((wt)node.ᜃ()[3], cell);
        // A boolean instance argument gives bfg.ᜈ, and so does any instance that truncates to zero
        // or below.
        if (value is bool) {
            return bfg.ᜈ;
        }
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (value is bfg) {
            return value;
        }
        int instance = (int)hr.ᜃ(value);
        if (instance <= 0) {
            return bfg.ᜈ;
        }
        int position = 0;
        // Each pass finds the next occurrence, starting after the end of the previous match, and
        // returns the text unchanged if there are fewer than instance matches. For text "a-b-c",
        // oldText "-", newText "+" and instance 2, the matches are at 1 and 3, position ends at 4,
        // and the result is "a-b" + "+" + "c" = "a-b+c".
        for (int found = 0; found < instance; found++) {
            int index = text.IndexOf(oldText, position);
            if (index == -1) {
                return text;
            }
            position = index + oldText.Length;
        }
        return text.Substring(0, position - oldText.Length) + newText + text.Substring(position);
    }
}
