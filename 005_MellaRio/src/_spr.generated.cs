internal partial class ArrayOperations {
    /// <summary>
    /// Returns true only when both arrays have the same length and every byte matches at the same
    /// index. Two empty arrays compare equal because the loop never runs, and both arguments must
    /// be non-null since Length is read at once.
    /// </summary>
    internal static bool BytesEqual(byte[] first, byte[] second) {
        if (first.Length != second.Length) {
            return false;
        }
        int index = 0;
        while (index < first.Length) {
            if (first[index] != second[index]) {
                return false;
            }
            index = (index + 1);
        }
        return true;
    }
    /// <summary>
    /// Brings every non-null entry to one common grid of rowCount by columnCount cells. The first
    /// pass finds the largest sizes and checks whether the entries already agree; the second pass
    /// builds the expanded grids. Null entries stay null in the result.
    /// </summary>
    internal static object[] CloneJaggedObjects(object[] items) {
        // Sizes start at 1, so a set holding only scalars still expands each scalar to a single
        // one-by-one grid.
        int rowCount = 1;
        int columnCount = 1;
        bool uniform = true;
        int index = 0;
        while (index < items.Length) {
            if (items[index] != null) {
                // The width of a table is read from its first row only, so each table needs at
                // least one row and a non-null row 0.
                if (items[index] is object[][]) {
                    object[][] table = (object[][]) items[index];
                    if (table.Length > rowCount) {
                        rowCount = table.Length;
                        // The first entry may set the size without breaking uniformity. Only a
                        // later entry of another size, or any non-table entry, forces the rebuild.
                        if (index != 0) {
                            uniform = false;
                        }
                    }
                    if (table[0].Length > columnCount) {
                        columnCount = table[0].Length;
                        if (index != 0) {
                            uniform = false;
                        }
                    }
                    // A later table smaller than the running maximum also breaks uniformity. For
                    // example, entries of 2x3 and then 1x3 leave rowCount at 2, but the second
                    // entry has fewer rows, so the rebuild runs.
                    if (index != 0 && (table.Length < rowCount || table[0].Length < columnCount)) {
                        uniform = false;
                    }
                } else {
                    uniform = false;
                }
            }
            index++;
        }
        // On this path the caller gets back the same array it passed in, not a copy, so any later
        // write to the result also changes the input.
        if (uniform) {
            return items;
        }
        // A new outer array is built here, while expanded grids may still share inner arrays with
        // the input (see the exact-size case below).
        object[] result = new object[items.Length];
        index = 0;
        while (index < items.Length) {
            if (items[index] != null) {
                object[][] expanded = new object[rowCount][];
                // A scalar entry is repeated into every cell. For example, 5 with rowCount 2 and
                // columnCount 3 becomes a 2x3 grid of 5s.
                if (!(items[index] is object[][])) {
                    for (int row = 0; row < rowCount; row++) {
                        expanded[row] = new object[columnCount];
                        for (int column = 0; column < columnCount; column++) {
                            expanded[row][column] = items[index];
                        }
                    }
                } else {
                    object[][] source = (object[][]) items[index];
                    int sourceRows = source.Length;
                    int sourceColumns = source[0].Length;
                    // A one-by-one table is unwrapped and broadcast in the same way as a scalar.
                    if (sourceRows == 1 && sourceColumns == 1) {
                        for (int row = 0; row < rowCount; row++) {
                            expanded[row] = new object[columnCount];
                            for (int column = 0; column < columnCount; column++) {
                                expanded[row][column] = source[0][0];
                            }
                        }
                    } else if (sourceRows == 1) {
                        for (int row = 0; row < rowCount; row++) {
                            expanded[row] = new object[columnCount];
                            for (int column = 0; column < sourceColumns; column++) {
                                expanded[row][column] = source[0][column];
                            }
                            for (int column = sourceColumns; column < columnCount; column++) {
                                expanded[row][column] = ErrorValue.NotAvailable;
                            }
                        }
                    } else if (sourceColumns == 1) {
                        for (int row = 0; row < rowCount; row++) {
                            expanded[row] = new object[columnCount];
                            if (row >= sourceRows) {
                                for (int column = 0; column < columnCount; column++) {
                                    expanded[row][column] = ErrorValue.NotAvailable;
                                }
                            } else if (source[row] != null) {
                                for (int column = 0; column < columnCount; column++) {
                                    expanded[row][column] = source[row][0];
                                }
                            }
                        }
                    } else if (sourceRows == rowCount && sourceColumns == columnCount) {
                        expanded = source;
                    } else {
                        for (int row = 0; row < rowCount; row++) {
                            expanded[row] = new object[columnCount];
                            if (row >= sourceRows) {
                                for (int column = 0; column < columnCount; column++) {
                                    expanded[row][column] = ErrorValue.NotAvailable;
                                }
                                continue;
                            }
                            if (source[row] != null) {
                                for (int column = 0; column < source[row].Length; column++) {
                                    expanded[row][column] = source[row][column];
                                }
                            }
                            for (int column = sourceColumns; column < columnCount; column++) {
                                expanded[row][column] = ErrorValue.NotAvailable;
                            }
                        }
                    }
                }
                result[index] = expanded;
            }
            index++;
        }
        return result;
    }
    /// <summary>
    /// Both operands first go through ArrayPairs.aeyw by reference, and the casts to row arrays
    /// below rely on the shapes it leaves. The right operand is indexed by the left row count, and
    /// each cell pair is combined through SpecialMath.tgd with the flag.
    /// </summary>
    internal static object CombineArrays(WorkbookContext context, object left, object right, bool flag) {
        ArrayPairs.aeyw(ref left, ref right);
        object[] leftRows = (object[]) left;
        object[] rightRows = (object[]) right;
        object[][] result = new object[leftRows.Length][];
        int width = 0;
        for (int row = 0; row < leftRows.Length; row++) {
            System.Array leftRow = (System.Array) leftRows[row];
            System.Array rightRow = (System.Array) rightRows[row];
            // The output width is fixed by left row 0, which must therefore be non-null. Every
            // later row is built at that same width, whatever its own length.
            if (row == 0) {
                width = leftRow.Length;
            }
            result[row] = new object[width];
            for (int column = 0; column < width; column++) {
                // A null row on either side supplies 0d for each of its cells, so a missing row
                // acts as a row of zeros.
                result[row][column] = SpecialMath.tgd(context, leftRow == null ? (object) 0d : leftRow.GetValue(column), rightRow == null ? (object) 0d : rightRow.GetValue(column), flag);
            }
        }
        return result;
    }
    /// <summary>
    /// Each output row takes the length of its own left row, so left rows must be non-null. Any
    /// cell with no right counterpart gets 0.0 instead of a call to SpecialMath.tge.
    /// </summary>
    internal static object MapPairwise(WorkbookContext context, object left, object right) {
        ArrayPairs.aeyw(ref left, ref right);
        object[] leftRows = (object[]) left;
        object[] rightRows = (object[]) right;
        object[][] result = new object[leftRows.Length][];
        for (int row = 0; row < leftRows.Length; row++) {
            System.Array leftRow = (System.Array) leftRows[row];
            System.Array rightRow = (System.Array) rightRows[row];
            result[row] = new object[leftRow.Length];
            for (int column = 0; column < leftRow.Length; column++) {
                // For example, a left row of length 3 with a right row of length 2 gives two
                // computed cells and a trailing 0.0.
                if (rightRow != null) {
                    if (rightRow.Length > column) {
                        result[row][column] = SpecialMath.tge(context, leftRow.GetValue(column), rightRow.GetValue(column));
                    } else {
                        result[row][column] = 0.0;
                    }
                } else {
                    result[row][column] = 0.0;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Overwrites each left row with SpecialMath.tgf results and returns the left outer array
    /// itself, so the caller's arrays are changed rather than copied. Each right row must be at
    /// least as long as its left row.
    /// </summary>
    internal static object UpdateArraysInPlace(WorkbookContext context, object left, object right) {
        ArrayPairs.aeyw(ref left, ref right);
        object[] leftRows = (object[]) left;
        object[] rightRows = (object[]) right;
        for (int row = 0; row < leftRows.Length; row++) {
            System.Array leftRow = (System.Array) leftRows[row];
            System.Array rightRow = (System.Array) rightRows[row];
            // A null row on either side returns ErrorValue.Value at once. Rows before it have
            // already been updated in place, so those changes remain.
            if (leftRow == null) {
                return ErrorValue.Value;
            }
            if (rightRow != null) {
                for (int column = 0; column < leftRow.Length; column++) {
                    leftRow.SetValue(SpecialMath.tgf(context, leftRow.GetValue(column), rightRow.GetValue(column)), column);
                }
            } else {
                return ErrorValue.Value;
            }
            // This assigns back the same row object. The values were already written through
            // SetValue above.
            leftRows[row] = leftRow;
        }
        return leftRows;
    }
    /// <summary>
    /// Works like CombineArrays without the flag and without null handling. Both rows must be
    /// non-null, each row keeps its own left length, and each right row must cover that length.
    /// </summary>
    internal static object ApplyBinaryToJagged(WorkbookContext context, object left, object right) {
        ArrayPairs.aeyw(ref left, ref right);
        object[] leftRows = (object[]) left;
        object[] rightRows = (object[]) right;
        object[][] result = new object[leftRows.Length][];
        int row = 0;
        while (row < leftRows.Length) {
            System.Array leftRow = (System.Array) leftRows[row];
            System.Array rightRow = (System.Array) rightRows[row];
            result[row] = new object[leftRow.Length];
            for (int column = 0; column < leftRow.Length; column++) {
                result[row][column] = SpecialMath.tgd(context, leftRow.GetValue(column), rightRow.GetValue(column));
            }
            row++;
        }
        return result;
    }
    /// <summary>
    /// Joins the text of matching rows of two arrays, working out what each left row holds. A null
    /// left row takes the right item's text alone, an array row is joined cell by cell, and any
    /// other item is joined with the right item or stands alone when that is null.
    /// </summary>
    internal static object ConcatenateStringPairs(System.Array left, System.Array right) {
        object[][] result = new object[left.Length][];
        int row = 0;
        while (row < left.Length) {
            object item = left.GetValue(row);
            // The right item must be non-null here, since its ToString result becomes the only
            // cell.
            if (item == null) {
                result[row] = new object[] { right.GetValue(row).ToString()};
            } else if (item is System.Array) {
                // When the left row is an array, the right item at the same index must also be an
                // array. For example, left [a] with right [x, y] gives [ax, null], because the
                // second cell is never filled.
                System.Array leftRow = (System.Array) item;
                System.Array rightRow = (System.Array) right.GetValue(row);
                // The row is sized by the longer operand but filled up to the left operand's
                // length. Each cell joins the matching elements of both rows, with null or a
                // missing right element read as an empty string.
                result[row] = new object[System.Math.Max(leftRow.Length, rightRow.Length)];
                int column = 0;
                while (column < leftRow.Length) {
                    object first = leftRow.GetValue(column);
                    if (first == null) {
                        first = "";
                    }
                    object second = column < rightRow.Length ? rightRow.GetValue(column) : null;
                    if (second == null) {
                        second = "";
                    }
                    result[row][column] = first.ToString() + second.ToString();
                    column++;
                }
            } else {
                object other = right.GetValue(row);
                if (other != null) {
                    result[row] = new object[] { item.ToString() + other.ToString()};
                } else {
                    result[row] = new object[] { item.ToString()};
                }
            }
            row++;
        }
        return result;
    }
    /// <summary>
    /// Appends the suffix text to every cell of each array row, with null cells read as empty. A
    /// row item that is neither null nor an array leaves its result row null.
    /// </summary>
    internal static object ToStringJagged(System.Array rows, object suffix) {
        object[][] result = new object[rows.Length][];
        int row = 0;
        while (row < rows.Length) {
            object item = rows.GetValue(row);
            // A null row becomes a single cell holding only the suffix text, so this case needs a
            // non-null suffix.
            if (item == null) {
                result[row] = new object[] { suffix.ToString()};
            } else if (item is System.Array) {
                System.Array values = (System.Array) item;
                result[row] = new object[values.Length];
                int column = 0;
                while (column < values.Length) {
                    // Each column joins its own cell text with the suffix.
                    object first = values.GetValue(column);
                    if (first == null) {
                        first = "";
                    }
                    object second = suffix;
                    if (second == null) {
                        second = "";
                    }
                    result[row][column] = first.ToString() + second.ToString();
                    column++;
                }
            }
            row++;
        }
        return result;
    }
    /// <summary>
    /// Combines two operands through SpecialMath.tgc, changing jagged arrays in place instead of
    /// building new ones. Two jagged arrays are combined cell by cell, one jagged array is combined
    /// with a scalar, and two non-jagged values are passed straight through.
    /// </summary>
    internal static object ApplyCombine(WorkbookContext context, object left, object right) {
        if (left is object[][]) {
            if (right is object[][]) {
                object[][] rightRows = (object[][]) right;
                // The left array passes through the single-argument ArrayPairs.aeyw, and its cells
                // are then overwritten. Null left rows are skipped, and each right row must cover
                // its left row.
                object[][] leftRows = ArrayPairs.aeyw((object[][]) left);
                for (int row = 0; row < leftRows.Length; row++) {
                    object[] leftRow = leftRows[row];
                    if (leftRow == null) {
                        continue;
                    }
                    object[] rightRow = rightRows[row];
                    for (int column = 0; column < leftRow.Length; column++) {
                        leftRow[column] = SpecialMath.tgc(context, leftRow[column], rightRow[column]);
                    }
                }
                return leftRows;
            }
            // After the swap the jagged operand is always in right, so one loop serves both
            // orders. SpecialMath.tgc then always receives the scalar first and the cell second,
            // whichever side was jagged.
            object swap = left;
            left = right;
            right = swap;
        } else if (!(right is object[][])) {
            return SpecialMath.tgc(context, left, right);
        }
        // The jagged operand is updated in place and returned. Null rows and null cells are left
        // untouched.
        object[][] rows = (object[][]) right;
        for (int row = 0; row < rows.Length; row++) {
            object[] values = rows[row];
            if (values == null) {
                continue;
            }
            for (int column = 0; column < values.Length; column++) {
                object value = values[column];
                if (value != null) {
                    values[column] = SpecialMath.tgc(context, left, value);
                }
            }
        }
        return rows;
    }
    /// <summary>
    /// The shape is chosen from element 0 alone, so the input must be non-empty. If that element is
    /// an array, the result is a grid; otherwise each element becomes a one-cell row.
    /// </summary>
    internal static object ApplyUnary(WorkbookContext context, object input) {
        System.Array rows = (System.Array) input;
        object[][] result = new object[rows.Length][];
        object item = rows.GetValue(0);
        // The width comes from row 0, and every later non-null row must have at least that many
        // cells.
        if (item is System.Array) {
            int width = ((System.Array) item).Length;
            for (int row = 0; row < rows.Length; row++) {
                result[row] = new object[width];
                item = rows.GetValue(row);
                if (item != null) {
                    System.Array values = (System.Array) item;
                    for (int column = 0; column < width; column++) {
                        result[row][column] = SpecialMath.tgd(context, values.GetValue(column));
                    }
                } else {
                    // A null row becomes a row of true values instead of being passed to
                    // SpecialMath.tgd.
                    for (int column = 0; column < width; column++) {
                        result[row][column] = true;
                    }
                }
            }
            return result;
        }
        // For example, a flat array of three values becomes three rows of one cell each.
        for (int row = 0; row < rows.Length; row++) {
            result[row] = new object[1];
            result[row][0] = SpecialMath.tgd(context, rows.GetValue(row));
        }
        return result;
    }
    /// <summary>
    /// Marks each cell true when it holds a Double or a DateTime, and false otherwise, null
    /// included. Null rows stay null in the result.
    /// </summary>
    internal static object NullMaskJagged(object input) {
        System.Array rows = (System.Array) input;
        object[][] result = new object[rows.Length][];
        int width = 0;
        int row = 0;
        while (row < rows.Length) {
            if (rows.GetValue(row) != null) {
                System.Array values = (System.Array) rows.GetValue(row);
                if (row == 0) {
                    width = values.Length;
                }
                // Rows are allocated at row 0's width but filled to their own length, so rows are
                // expected to match row 0's length.
                result[row] = new object[width];
                for (int column = 0; column < values.Length; column++) {
                    if (values.GetValue(column) != null) {
                        System.TypeCode code = System.Type.GetTypeCode(values.GetValue(column).GetType());
                        if (code == System.TypeCode.Double || code == System.TypeCode.DateTime) {
                            result[row][column] = true;
                        } else {
                            result[row][column] = false;
                        }
                    } else {
                        result[row][column] = false;
                    }
                }
            }
            row++;
        }
        return result;
    }
    /// <summary>
    /// A double[][] has each number replaced by its absolute value. Any other array has each cell
    /// passed through SpecialMath.tgd with the value from context.aemp().yuc(). Null rows stay null
    /// in both cases.
    /// </summary>
    internal static object AbsoluteJagged(WorkbookContext context, object input) {
        object[][] result;
        // Rows on this path are allocated at the width of row 0 and filled to their own length.
        if (input is double[][]) {
            double[][] numbers = (double[][]) input;
            int width = numbers[0].Length;
            result = new object[numbers.Length][];
            int row = 0;
            while (row < numbers.Length) {
                if (numbers[row] != null) {
                    result[row] = new object[width];
                    int column = 0;
                    while (column < numbers[row].Length) {
                        result[row][column] = System.Math.Abs(numbers[row][column]);
                        column++;
                    }
                }
                row++;
            }
        } else {
            System.Array rows = (System.Array) input;
            result = new object[rows.Length][];
            int row = 0;
            while (row < rows.Length) {
                object item = rows.GetValue(row);
                if (item != null) {
                    System.Array values = (System.Array) item;
                    result[row] = new object[values.Length];
                    int column = 0;
                    while (column < values.Length) {
                        object converted = SpecialMath.tgd(values.GetValue(column), context.aemp().yuc());
                        // The first ErrorValue result is returned in place of the whole array, so
                        // the rest of the input is not converted.
                        if (converted is ErrorValue) {
                            return converted;
                        }
                        result[row][column] = converted;
                        column++;
                    }
                }
                row++;
            }
        }
        return result;
    }
    /// <summary>
    /// Compares only the outer lengths and the lengths of row 0. For example, rows of widths [3, 3]
    /// and [3, 5] count as the same shape. Both first rows must be non-null arrays.
    /// </summary>
    internal static bool SameShape(System.Array first, System.Array second) {
        if (first.Length != second.Length) {
            return false;
        }
        System.Array firstRow = (System.Array) first.GetValue(0);
        System.Array secondRow = (System.Array) second.GetValue(0);
        if (firstRow.Length != secondRow.Length) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Walks both grids in step and adds numeric pairs to the two lists, keeping the lists at equal
    /// length. It returns the first ErrorValue it meets, with the lists partly filled, or null when
    /// the walk completes.
    /// </summary>
    internal static object CollectPairs(WorkbookContext context, System.Array left, System.Array right, System.Collections.ArrayList leftValues, System.Collections.ArrayList rightValues) {
        // The width comes from left row 0. Every row on both sides must have at least that many
        // cells.
        int width = ((System.Array) left.GetValue(0)).Length;
        for (int row = 0; row < left.Length; row++) {
            System.Array leftRow = (System.Array) left.GetValue(row);
            System.Array rightRow = (System.Array) right.GetValue(row);
            for (int column = 0; column < width; column++) {
                object first = leftRow.GetValue(column);
                object second = rightRow.GetValue(column);
                // A pair is skipped when either cell is null, even if the other cell holds an
                // error.
                if (first == null || second == null) {
                    continue;
                }
                // The left cell is checked first, so when both cells are errors the left one is
                // returned.
                if (first is ErrorValue) {
                    return first;
                }
                if (second is ErrorValue) {
                    return second;
                }
                // Only Double and DateTime cells are collected. Any other type, such as a string
                // or a bool, on either side drops the pair silently because the switches have no
                // default.
                switch (System.Type.GetTypeCode(first.GetType())) {
                    case System.TypeCode.Double:
                        switch (System.Type.GetTypeCode(second.GetType())) {
                            case System.TypeCode.Double:
                                leftValues.Add(first);
                                rightValues.Add(second);
                                break;
                            case System.TypeCode.DateTime:
                                leftValues.Add(first);
                                // A DateTime is stored as the result of DateConverter3.atxt with
                                // the value from context.aemp().yuc(), so both lists hold only
                                // converted values, never dates.
                                rightValues.Add((object) DateConverter3.atxt((System.DateTime) second, context.aemp().yuc()));
                                break;
                        }
                        break;
                    case System.TypeCode.DateTime:
                        switch (System.Type.GetTypeCode(second.GetType())) {
                            case System.TypeCode.Double:
                                leftValues.Add((object) DateConverter3.atxt((System.DateTime) first, context.aemp().yuc()));
                                rightValues.Add(second);
                                break;
                            case System.TypeCode.DateTime:
                                leftValues.Add((object) DateConverter3.atxt((System.DateTime) first, context.aemp().yuc()));
                                rightValues.Add((object) DateConverter3.atxt((System.DateTime) second, context.aemp().yuc()));
                                break;
                        }
                        break;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Counts cells that are null or an empty string. A null row counts as a full row at the width
    /// of row 0, so row 0 must be a non-null array.
    /// </summary>
    internal static int CountLeaves(object input) {
        int count = 0;
        System.Array rows = (System.Array) input;
        System.Array values = (System.Array) rows.GetValue(0);
        int width = values.Length;
        for (int row = 0; row < rows.Length; row++) {
            values = (System.Array) rows.GetValue(row);
            // For example, with width 3, a null row followed by ["", 1, null] gives 3 + 2 = 5.
            if (values == null) {
                count = (count + width);
                continue;
            }
            for (int column = 0; column < values.Length; column++) {
                object value = values.GetValue(column);
                if (value == null) {
                    count = (count + 1);
                } else if (value is string && ((string) value).Length == 0) {
                    count = (count + 1);
                }
            }
        }
        return count;
    }
    /// <summary>
    /// Counts boxed double values, both inside array rows and as direct row items. DateTime values
    /// and numeric strings are not counted.
    /// </summary>
    internal static int CountScalars(object input) {
        int count = 0;
        System.Array rows = (System.Array) input;
        for (int row = 0; row < rows.Length; row++) {
            object item = rows.GetValue(row);
            if (item is System.Array) {
                System.Array values = (System.Array) item;
                for (int column = 0; column < values.Length; column++) {
                    item = values.GetValue(column);
                    if (item is double) {
                        count = (count + 1);
                    }
                }
            } else if (item is double) {
                count = (count + 1);
            }
        }
        return count;
    }
    /// <summary>
    /// Maps every cell through CellValueHelper.ToFlooredNumber with the flag and keeps the jagged
    /// shape. Null rows stay null.
    /// </summary>
    internal static object ConvertJagged(object input, bool flag) {
        object[][] result;
        // A double[][] is not an object[][] because value-type arrays are not covariant, so it
        // needs its own branch that boxes each number.
        if (input is double[][]) {
            double[][] numbers = (double[][]) input;
            result = new object[numbers.Length][];
            for (int row = 0; row < numbers.Length; row++) {
                if (numbers[row] != null) {
                    result[row] = new object[numbers[row].Length];
                    for (int column = 0; column < numbers[row].Length; column++) {
                        result[row][column] = CellValueHelper.ToFlooredNumber((object) numbers[row][column], flag);
                    }
                }
            }
        } else if (input is object[][]) {
            object[][] rows = (object[][]) input;
            result = new object[rows.Length][];
            for (int row = 0; row < rows.Length; row++) {
                if (rows[row] != null) {
                    result[row] = new object[rows[row].Length];
                    for (int column = 0; column < rows[row].Length; column++) {
                        result[row][column] = CellValueHelper.ToFlooredNumber(rows[row][column], flag);
                    }
                }
            }
        } else {
            // Input that is neither double[][] nor object[][] yields ErrorValue.Reference instead
            // of an array.
            return ErrorValue.Reference;
        }
        return result;
    }
    /// <summary>
    /// Returns 0 for input that is not an array. Inside array rows, any non-null cell counts,
    /// whatever its type, while a direct row item counts only when it is a double.
    /// </summary>
    internal static int CountElements(object input) {
        int count = 0;
        if (!(input is System.Array)) {
            return count;
        }
        System.Array rows = (System.Array) input;
        for (int row = 0; row < rows.Length; row++) {
            object item = rows.GetValue(row);
            if (item is System.Array) {
                System.Array values = (System.Array) item;
                for (int column = 0; column < values.Length; column++) {
                    item = values.GetValue(column);
                    if (item != null) {
                        count = (count + 1);
                    }
                }
            } else if (item is double) {
                count = (count + 1);
            }
        }
        return count;
    }
    /// <summary>
    /// Selects the SpecialMath call by mode: -1 calls tgf, 0 calls tgc and 1 calls tgd, each with
    /// the cell, the operand and the context. Any other mode leaves the output cells null.
    /// </summary>
    internal static object ApplyWithMode(object[][] rows, object operand, WorkbookContext context, int mode) {
        object[][] result = new object[rows.Length][];
        // The width comes from rows[0], so every row must have at least that many cells.
        int width = rows[0].Length;
        for (int row = 0; row < rows.Length; row++) {
            result[row] = new object[width];
            for (int column = 0; column < width; column++) {
                switch (mode) {
                    case -1:
                        result[row][column] = SpecialMath.tgf(rows[row][column], operand, context);
                        continue;
                    case 0:
                        result[row][column] = SpecialMath.tgc(rows[row][column], operand, context);
                        continue;
                    case 1:
                        result[row][column] = SpecialMath.tgd(rows[row][column], operand, context);
                        break;
                }
            }
        }
        return result;
    }
}
