/*
 * Provides element-by-element helpers for array formula evaluation: stretching operands to a
 * common shape, combining two arrays cell by cell through abe methods, joining text, converting
 * and masking cells, and counting cells. Matrices are jagged arrays of rows, and most methods take
 * the width from row 0. The pairwise combiners first pass both operands to asz.ᜀ by reference,
 * then index the right side using the left side's row count and row lengths, so the right side
 * must be at least that large. The class has no fields. Most methods build new result arrays, but
 * CombineBinaryInPlace and CombineEach write into arrays they are given.
 */
using System;
using System.Collections;

internal class ArrayFormulaHelper {
    /// <summary>Compares two byte arrays element by element.</summary>
    internal static bool BytesEqual(byte[] left, byte[] right) {
        // Differing lengths decide the answer before any element is read, so the loop can index
        // both arrays with the same i; both arguments must be non-null.
        if (left.Length != right.Length) {
            return false;
        }
        for (int i = 0; i < left.Length; i++) {
            if (left[i] != right[i]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Stretches every operand to the largest row/column count found, padding missing cells with the error value.
    /// </summary>
    internal static object[] ExpandToCommonSize(object[] operands) {
        // Both counts start at 1, so scalars and 1x1 matrices never shrink the target; they grow
        // to the largest row count and first-row width among the matrix operands.
        int rows = 1;
        int cols = 1;
        bool alreadyUniform = true;
        // The first pass finds the target size and checks whether every operand is already a
        // matrix of one size; a scalar operand forces expansion, and null operands are ignored.
        for (int d = 0; d < operands.Length; d++) {
            if (operands[d] == null) {
                continue;
            }
            if (!(operands[d] is object[][])) {
                alreadyUniform = false;
                continue;
            }
            object[][] matrix = (object[][])operands[d];
            if (matrix.Length > rows) {
                rows = matrix.Length;
                // Growth from the first operand does not break uniformity; a later operand that is
                // larger or smaller than the size so far does. For example, operands of 3x1 then
                // 3x1 stay uniform, but 3x1 then 2x1 do not.
                if (d != 0) {
                    alreadyUniform = false;
                }
            } else if (matrix.Length < rows) {
                alreadyUniform = false;
            }
            // Width is read from row 0 only, so every matrix operand needs at least one row and a
            // non-null first row.
            if (matrix[0].Length > cols) {
                cols = matrix[0].Length;
                if (d != 0) {
                    alreadyUniform = false;
                }
            } else if (matrix[0].Length < cols) {
                alreadyUniform = false;
            }
        }
        // When nothing needs stretching, the caller's own array is returned rather than a copy.
        if (alreadyUniform) {
            return operands;
        }

        // The second pass fills a new operand array, and null slots stay null in it.
        object[] expanded = new object[operands.Length];
        for (int i = 0; i < operands.Length; i++) {
            if (operands[i] == null) {
                continue;
            }
            object[][] result = new object[rows][];
            // A scalar is repeated into every cell; for example, 5 with a 2x3 target gives two
            // rows of three 5s.
            if (!(operands[i] is object[][])) {
                for (int y = 0; y < rows; y++) {
                    result[y] = new object[cols];
                    for (int x = 0; x < cols; x++) {
                        result[y][x] = operands[i];
                    }
                }
            } else {
                object[][] source = (object[][])operands[i];
                int sourceRows = source.Length;
                int sourceCols = source[0].Length;
                // A 1x1 matrix is broadcast the same way as a scalar.
                if (sourceRows == 1 && sourceCols == 1) {
                    for (int y = 0; y < rows; y++) {
                        result[y] = new object[cols];
                        for (int x = 0; x < cols; x++) {
                            result[y][x] = source[0][0];
                        }
                    }
                } else if (sourceRows == 1) {
                    for (int y = 0; y < rows; y++) {
                        result[y] = new object[cols];
                        for (int x = 0; x < sourceCols; x++) {
                            result[y][x] = source[0][x];
                        }
                        for (int x = sourceCols; x < cols; x++) {
                            result[y][x] = bfh.ᜂ;
                        }
                    }
                } else if (sourceCols == 1) {
                    for (int y = 0; y < rows; y++) {
                        result[y] = new object[cols];
                        if (y >= sourceRows) {
                            for (int x = 0; x < cols; x++) {
                                result[y][x] = bfh.ᜂ;
                            }
                        } else if (source[y] != null) {
                            for (int x = 0; x < cols; x++) {
                                result[y][x] = source[y][0];
                            }
                        }
                    }
                } else if (sourceRows == rows && sourceCols == cols) {
                    result = source;
                } else {
                    for (int y = 0; y < rows; y++) {
                        result[y] = new object[cols];
                        if (y >= sourceRows) {
                            for (int x = 0; x < cols; x++) {
                                result[y][x] = bfh.ᜂ;
                            }
                        } else {
                            if (source[y] != null) {
                                for (int x = 0; x < source[y].Length; x++) {
                                    result[y][x] = source[y][x];
                                }
                            }
                            for (int x = sourceCols; x < cols; x++) {
                                result[y][x] = bfh.ᜂ;
                            }
                        }
                    }
                }
            }
            expanded[i] = result;
        }
        return expanded;
    }

    /// <summary>
    /// Stores abe.ᜀ(sheet, leftCell, rightCell, option) for each cell pair. The width comes from
    /// the first left row and is reused for every row, and a null left or right row supplies 0d for
    /// each of its cells; if the first left row is null, the width is 0 and every result row is
    /// empty.
    /// </summary>
    internal static object Combine(asb sheetWithObject, object a1, object a2, bool option) {
        // Both operands are passed by reference, so the casts below act on whatever asz.ᜀ leaves
        // in a1 and a2.
        asz.ᜀ(ref a1, ref a2);
        object[] left = (object[])a1;
        object[] right = (object[])a2;
        object[][] result = new object[left.Length][];
        int width = 0;
        for (int e = 0; e < left.Length; e++) {
            Array leftRow = (Array)left[e];
            Array rightRow = (Array)right[e];
            if (e == 0) {
                width = leftRow == null ? 0 : leftRow.Length;
            }
            result[e] = new object[width];
            for (int l = 0; l < width; l++) {
                result[e][l] = abe.ᜀ(sheetWithObject, leftRow == null ? (object)0d : leftRow.GetValue(l), rightRow == null ? (object)0d : rightRow.GetValue(l), option);
            }
        }
        return result;
    }

    /// <summary>
    /// Pairs cells through abe.ᜃ with no option and no substitute for null rows; each result row
    /// takes its own left row's length, so rows may differ in width, and each right row must be at
    /// least as long.
    /// </summary>
    internal static object CombineBinary(asb sheetWithObject, object a1, object a2) {
        asz.ᜀ(ref a1, ref a2);
        object[] left = (object[])a1;
        object[] right = (object[])a2;
        object[][] result = new object[left.Length][];
        for (int c = 0; c < left.Length; c++) {
            Array leftRow = (Array)left[c];
            Array rightRow = (Array)right[c];
            result[c] = new object[leftRow.Length];
            for (int r = 0; r < leftRow.Length; r++) {
                result[c][r] = abe.ᜃ(sheetWithObject, leftRow.GetValue(r), rightRow.GetValue(r));
            }
        }
        return result;
    }

    /// <summary>
    /// Writes each abe.ᜂ result back into the left rows through SetValue instead of allocating, so
    /// the returned array is the left operand left in a1 by asz.ᜀ, with its rows changed.
    /// </summary>
    internal static object CombineBinaryInPlace(asb sheetWithObject, object a1, object a2) {
        asz.ᜀ(ref a1, ref a2);
        object[] left = (object[])a1;
        object[] right = (object[])a2;
        for (int c = 0; c < left.Length; c++) {
            Array leftRow = (Array)left[c];
            Array rightRow = (Array)right[c];
            for (int r = 0; r < leftRow.Length; r++) {
                leftRow.SetValue(abe.ᜂ(sheetWithObject, leftRow.GetValue(r), rightRow.GetValue(r)), r);
            }
            left[c] = leftRow;
        }
        return left;
    }

    /// <summary>
    /// Pairs cells through the three-argument abe.ᜀ overload, with no option flag; row lengths come
    /// from the left rows, as in CombineBinary.
    /// </summary>
    internal static object CombinePairs(asb sheetWithObject, object a1, object a2) {
        asz.ᜀ(ref a1, ref a2);
        object[] left = (object[])a1;
        object[] right = (object[])a2;
        object[][] result = new object[left.Length][];
        for (int c = 0; c < left.Length; c++) {
            Array leftRow = (Array)left[c];
            Array rightRow = (Array)right[c];
            result[c] = new object[leftRow.Length];
            for (int r = 0; r < leftRow.Length; r++) {
                result[c][r] = abe.ᜀ(sheetWithObject, leftRow.GetValue(r), rightRow.GetValue(r));
            }
        }
        return result;
    }

    /// <summary>Joins the text of two arrays row by row.</summary>
    internal static object Concatenate(Array left, Array right) {
        object[][] sum = new object[left.Length][];
        for (int c = 0; c < left.Length; c++) {
            object item = left.GetValue(c);
            // A null left entry takes only the right entry's text, and ToString is called on that
            // right entry.
            if (item == null) {
                sum[c] = new object[1];
                sum[c][0] = right.GetValue(c).ToString();
            } else if (!(item is Array)) {
                object other = right.GetValue(c);
                sum[c] = new object[1];
                if (other != null) {
                    sum[c][0] = item.ToString() + other.ToString();
                } else {
                    sum[c][0] = item.ToString();
                }
            } else {
                Array leftRow = (Array)item;
                Array rightRow = (Array)right.GetValue(c);
                // The result row is sized to the longer row but filled only up to the left length,
                // so extra right cells stay null and missing right cells join as empty text.
                sum[c] = new object[Math.Max(leftRow.Length, rightRow.Length)];
                for (int g = 0; g < leftRow.Length; g++) {
                    object first = leftRow.GetValue(g);
                    if (first == null) {
                        first = "";
                    }
                    object second = g < rightRow.Length ? rightRow.GetValue(g) : null;
                    if (second == null) {
                        second = "";
                    }
                    sum[c][g] = first.ToString() + second.ToString();
                }
            }
        }
        return sum;
    }

    /// <summary>Appends the text of a single value to every cell of an array.</summary>
    internal static object Concatenate(Array values, object scalar) {
        object[][] result = new object[values.Length][];
        for (int c = 0; c < values.Length; c++) {
            object item = values.GetValue(c);
            // A null row becomes one cell holding only the scalar's text, and this branch calls
            // ToString on the scalar directly, while the other branches treat a null scalar as
            // empty text.
            if (item == null) {
                result[c] = new object[1];
                result[c][0] = scalar.ToString();
            } else if (item is Array) {
                Array row = (Array)item;
                result[c] = new object[row.Length];
                for (int e = 0; e < row.Length; e++) {
                    object first = row.GetValue(e);
                    if (first == null) {
                        first = "";
                    }
                    object second = scalar;
                    if (second == null) {
                        second = "";
                    }
                    result[c][e] = first.ToString() + second.ToString();
                }
            } else {
                result[c] = new object[1];
                result[c][0] = item.ToString() + (scalar == null ? "" : scalar.ToString());
            }
        }
        return result;
    }

    /// <summary>
    /// Applies abe.ᜁ(sheet, a, b) cell by cell. Two scalars give a single call, two matrices are
    /// paired cell by cell by index, and a scalar with a matrix applies the scalar to every
    /// non-null cell.
    /// </summary>
    internal static object CombineEach(asb sheetWithObject, object lhs, object rhs) {
        if (!(lhs is object[][]) && !(rhs is object[][])) {
            return abe.ᜁ(sheetWithObject, lhs, rhs);
        }
        if (lhs is object[][] && rhs is object[][]) {
            object[][] rightRows = (object[][])rhs;
            // Results are written into the rows returned by asz.ᜀ, and right rows are indexed with
            // left row lengths, so rhs needs at least that shape; null left rows are skipped.
            object[][] leftRows = asz.ᜀ((object[][])lhs);
            for (int c = 0; c < leftRows.Length; c++) {
                object[] row = leftRows[c];
                if (row == null) {
                    continue;
                }
                object[] other = rightRows[c];
                for (int g = 0; g < row.Length; g++) {
                    row[g] = abe.ᜁ(sheetWithObject, row[g], other[g]);
                }
            }
            return leftRows;
        }
        // The swap puts the scalar in lhs and the matrix in rhs, so the scalar is always the first
        // value passed to abe.ᜁ, whichever side it came from.
        if (lhs is object[][]) {
            object swap = lhs;
            lhs = rhs;
            rhs = swap;
        }
        object[][] matrix = (object[][])rhs;
        for (int n = 0; n < matrix.Length; n++) {
            object[] row = matrix[n];
            if (row == null) {
                continue;
            }
            for (int r = 0; r < row.Length; r++) {
                object cell = row[r];
                // Null cells stay null and are not passed to abe.ᜁ; every other cell of the given
                // matrix is overwritten with its result.
                if (cell == null) {
                    continue;
                }
                row[r] = abe.ᜁ(sheetWithObject, lhs, cell);
            }
        }
        return matrix;
    }

    /// <summary>
    /// Maps each cell through abe.ᜀ(sheet, cell); when the first element is not an array, the input
    /// is treated as flat and becomes a single column with one cell per entry.
    /// </summary>
    internal static object ConvertCells(asb sheetWithObject, object values) {
        Array rows = (Array)values;
        object[][] result = new object[rows.Length][];
        object first = rows.GetValue(0);
        if (!(first is Array)) {
            for (int n = 0; n < rows.Length; n++) {
                result[n] = new object[1];
                result[n][0] = abe.ᜀ(sheetWithObject, rows.GetValue(n));
            }
            return result;
        }
        // Width is fixed from the first row, and a null row becomes a row of true values; for
        // example, a null row in a 3-wide input becomes [true,true,true].
        int width = ((Array)first).Length;
        for (int e = 0; e < rows.Length; e++) {
            result[e] = new object[width];
            object item = rows.GetValue(e);
            if (item == null) {
                for (int g = 0; g < width; g++) {
                    result[e][g] = true;
                }
            } else {
                Array row = (Array)item;
                for (int l = 0; l < width; l++) {
                    result[e][l] = abe.ᜀ(sheetWithObject, row.GetValue(l));
                }
            }
        }
        return result;
    }

    /// <summary>Builds a boolean matrix where true marks numeric or date cells.</summary>
    internal static object IsNumericMask(object grid) {
        Array rows = (Array)grid;
        object[][] mask = new object[rows.Length][];
        // Width is set from row 0, and each later row reuses it for its mask row.
        int width = 0;
        for (int d = 0; d < rows.Length; d++) {
            // A null row is skipped, which leaves null at that index of the mask.
            if (rows.GetValue(d) == null) {
                continue;
            }
            Array row = (Array)rows.GetValue(d);
            if (d == 0) {
                width = row.Length;
            }
            mask[d] = new object[width];
            for (int g = 0; g < row.Length; g++) {
                object cell = row.GetValue(g);
                if (cell == null) {
                    mask[d][g] = false;
                    continue;
                }
                // Only boxed double and DateTime give true; text holding digits, int and other
                // numeric types give false.
                switch (Type.GetTypeCode(cell.GetType())) {
                    case TypeCode.Double:
                    case TypeCode.DateTime:
                        mask[d][g] = true;
                        break;
                    default:
                        mask[d][g] = false;
                        break;
                }
            }
        }
        return mask;
    }

    /// <summary>Takes the absolute value of every cell; returns the first error met.</summary>
    internal static object Absolute(asb sheetWithObject, object values) {
        object[][] result = null;
        // A double[][] input needs no error check: each number becomes its Math.Abs, null rows
        // stay null, and row 0's length sets the size of each result row.
        if (values is double[][]) {
            double[][] numbers = (double[][])values;
            int width = numbers[0].Length;
            result = new object[numbers.Length][];
            for (int d = 0; d < numbers.Length; d++) {
                if (numbers[d] == null) {
                    continue;
                }
                result[d] = new object[width];
                for (int e = 0; e < numbers[d].Length; e++) {
                    result[d][e] = Math.Abs(numbers[d][e]);
                }
            }
            return result;
        }
        Array rows = (Array)values;
        result = new object[rows.Length][];
        for (int i = 0; i < rows.Length; i++) {
            object item = rows.GetValue(i);
            if (item == null) {
                continue;
            }
            Array row = (Array)item;
            result[i] = new object[row.Length];
            for (int o = 0; o < row.Length; o++) {
                // Other inputs go through abe.ᜀ with sheetWithObject.ᜧ().mdd(), and a bfh result
                // ends the walk and is returned alone instead of a matrix.
                object value = abe.ᜀ(row.GetValue(o), sheetWithObject.ᜧ().mdd());
                if (value is bfh) {
                    return value;
                }
                result[i][o] = value;
            }
        }
        return result;
    }

    /// <summary>Checks that both arrays have the same number of rows and the same first-row width.</summary>
    internal static bool HaveSameDimensions(Array left, Array right) {
        if (left.Length != right.Length) {
            return false;
        }
        // Only the row 0 widths are compared, so both arrays need a non-null first row, and later
        // rows are not examined.
        Array leftFirst = (Array)left.GetValue(0);
        Array rightFirst = (Array)right.GetValue(0);
        return leftFirst.Length == rightFirst.Length;
    }

    /// <summary>
    /// Collects pairs of numbers (dates converted to serial numbers) from two arrays; returns the first error met.
    /// </summary>
    internal static object CollectNumericPairs(asb sheetWithObject, Array left, Array right, ArrayList leftValues, ArrayList rightValues) {
        // The width of the left first row bounds the loop for both arrays, so every row on both
        // sides must be at least that long.
        int width = ((Array)left.GetValue(0)).Length;
        for (int b = 0; b < left.Length; b++) {
            Array leftRow = (Array)left.GetValue(b);
            Array rightRow = (Array)right.GetValue(b);
            for (int e = 0; e < width; e++) {
                object x = leftRow.GetValue(e);
                object y = rightRow.GetValue(e);
                // A pair with a null on either side is skipped before the error checks, so a bfh
                // value paired with null is ignored.
                if (x == null || y == null) {
                    continue;
                }
                // The left side is checked first; when a bfh value is returned, the lists keep the
                // pairs already added.
                if (x is bfh) {
                    return x;
                }
                if (y is bfh) {
                    return y;
                }
                // Values are added in pairs, so both lists stay the same length with matching
                // indexes; a pair where either side is neither double nor DateTime, such as text,
                // is dropped. For example, (2.0, date) adds 2.0 on the left and the bpk.ᜀ result
                // for the date on the right.
                switch (Type.GetTypeCode(x.GetType())) {
                    case TypeCode.Double:
                        switch (Type.GetTypeCode(y.GetType())) {
                            case TypeCode.Double:
                                leftValues.Add(x);
                                rightValues.Add(y);
                                break;
                            case TypeCode.DateTime:
                                leftValues.Add(x);
                                rightValues.Add((object)bpk.ᜀ((DateTime)y, sheetWithObject.ᜧ().mdd()));
                                break;
                        }
                        break;
                    case TypeCode.DateTime:
                        switch (Type.GetTypeCode(y.GetType())) {
                            case TypeCode.Double:
                                leftValues.Add((object)bpk.ᜀ((DateTime)x, sheetWithObject.ᜧ().mdd()));
                                rightValues.Add(y);
                                break;
                            case TypeCode.DateTime:
                                leftValues.Add((object)bpk.ᜀ((DateTime)x, sheetWithObject.ᜧ().mdd()));
                                rightValues.Add((object)bpk.ᜀ((DateTime)y, sheetWithObject.ᜧ().mdd()));
                                break;
                        }
                        break;
                }
            }
        }
        // Returns null when no bfh value was met, and the collected pairs are in the two lists.
        return null;
    }

    /// <summary>Counts blank cells (null or empty text); a missing row counts as a full row of blanks.</summary>
    internal static int CountBlanks(object container) {
        int count = 0;
        Array rows = (Array)container;
        // Row 0 must be non-null because its width is the amount added for each missing row; with
        // width 4, one null row adds 4.
        Array row = (Array)rows.GetValue(0);
        int width = row.Length;
        for (int e = 0; e < rows.Length; e++) {
            row = (Array)rows.GetValue(e);
            if (row == null) {
                count += width;
                continue;
            }
            for (int g = 0; g < row.Length; g++) {
                object cell = row.GetValue(g);
                if (cell == null) {
                    count++;
                } else if (cell is string && ((string)cell).Length == 0) {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>Counts the numeric cells.</summary>
    internal static int CountNumbers(object container) {
        int count = 0;
        Array rows = (Array)container;
        for (int c = 0; c < rows.Length; c++) {
            object item = rows.GetValue(c);
            // A top-level entry that is not an array counts if it is a double, so flat arrays work
            // too; only boxed double counts, not DateTime, int or numeric text.
            if (!(item is Array)) {
                if (item is double) {
                    count++;
                }
                continue;
            }
            Array row = (Array)item;
            for (int g = 0; g < row.Length; g++) {
                if (row.GetValue(g) is double) {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Converts every cell with bbc.ᜂ(cell, option), keeping the row layout and null rows.
    /// double[][] cells are boxed first, and any input that is neither double[][] nor object[][]
    /// returns bfh.ᜈ instead of an array.
    /// </summary>
    internal static object ConvertValues(object values, bool option) {
        object[][] result = null;
        if (values is double[][]) {
            double[][] numbers = (double[][])values;
            result = new object[numbers.Length][];
            for (int c = 0; c < numbers.Length; c++) {
                if (numbers[c] == null) {
                    continue;
                }
                result[c] = new object[numbers[c].Length];
                for (int d = 0; d < numbers[c].Length; d++) {
                    result[c][d] = bbc.ᜂ((object)numbers[c][d], option);
                }
            }
            return result;
        }
        if (!(values is object[][])) {
            return bfh.ᜈ;
        }
        object[][] cells = (object[][])values;
        result = new object[cells.Length][];
        for (int g = 0; g < cells.Length; g++) {
            if (cells[g] == null) {
                continue;
            }
            result[g] = new object[cells[g].Length];
            for (int i = 0; i < cells[g].Length; i++) {
                result[g][i] = bbc.ᜂ(cells[g][i], option);
            }
        }
        return result;
    }

    /// <summary>Counts numbers at the top level and non-empty cells inside nested rows.</summary>
    internal static int CountValues(object container) {
        int count = 0;
        // A non-array argument, including null, counts as zero.
        if (!(container is Array)) {
            return count;
        }
        Array rows = (Array)container;
        for (int c = 0; c < rows.Length; c++) {
            object item = rows.GetValue(c);
            // Top-level entries count only when they are doubles, but nested cells count whenever
            // they are non-null, so text, booleans and bfh values inside rows all count.
            if (!(item is Array)) {
                if (item is double) {
                    count++;
                }
                continue;
            }
            Array row = (Array)item;
            for (int g = 0; g < row.Length; g++) {
                if (row.GetValue(g) != null) {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Chooses an abe method per cell by mode: -1 uses abe.ᜂ, 0 uses abe.ᜁ and 1 uses abe.ᜀ, each
    /// called as (cell, operand, sheet). Any other mode leaves every result cell null. Row 0 sets
    /// the width used for every row, so each row needs at least that many cells.
    /// </summary>
    internal static object ApplyByMode(object[][] values, object operand, asb sheetWithObject, int mode) {
        object[][] result = new object[values.Length][];
        int width = values[0].Length;
        for (int c = 0; c < values.Length; c++) {
            result[c] = new object[width];
            for (int d = 0; d < width; d++) {
                switch (mode) {
                    case -1:
                        result[c][d] = abe.ᜂ(values[c][d], operand, sheetWithObject);
                        break;
                    case 0:
                        result[c][d] = abe.ᜁ(values[c][d], operand, sheetWithObject);
                        break;
                    case 1:
                        result[c][d] = abe.ᜀ(values[c][d], operand, sheetWithObject);
                        break;
                }
            }
        }
        return result;
    }
}
