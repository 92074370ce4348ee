internal partial class sprᮦ
{
    /// <summary>
    /// Reads up to four call arguments (index 2 is never read): argument 0 is the y data, 1 the
    /// optional x data and 3 an optional flag. Each evaluated argument that comes back as a bfg is
    /// returned at once, so it passes through unchanged. A null or non-array y value gives null.
    /// </summary>
    private object ᝂ(wt A_0, abs A_1)
    {
        double[][] knownX = null;
        wt argument = (wt)A_0.ᜃ()[0];
        object knownYValue = ឫ(argument, A_1);
        if (knownYValue == null)
        {
            return null;
        }
        if (knownYValue is bfg)
        {
            return knownYValue;
        }
        if (!(knownYValue is System.Array))
        {
            return null;
        }
        // The y block is flattened row by row into one array, using the first row's length as the
        // width for every row. For example, 2 rows of 3 values give 6 entries, and row 1, column 2
        // lands at index 1*3+2 = 5.
        double[][] knownYRows = bbc.ᜅ(knownYValue, mpo.ᜧ().mcx());
        double[] rowValues = knownYRows[0];
        int rowCount = knownYRows.Length;
        int columnCount = rowValues.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            rowValues = knownYRows[row];
            for (int column = 0; column < columnCount; column++)
            {
                knownY[row * columnCount + column] = rowValues[column];
            }
        }
        object knownXValue = null;
        if (A_0.ᜃ().Count > 1)
        {
            argument = (wt)A_0.ᜃ()[1];
            knownXValue = ឫ(argument, A_1);
            if (knownXValue is bfg)
            {
                return knownXValue;
            }
        }
        // The flag stays false unless argument 3 evaluates to an actual bool; any other type is
        // ignored.
        bool showStatistics = false;
        if (A_0.ᜃ().Count > 3)
        {
            argument = (wt)A_0.ᜃ()[3];
            object statisticsValue = ឫ(argument, A_1);
            if (statisticsValue is bool)
            {
                showStatistics = (bool)statisticsValue;
            }
        }
        if (knownXValue != null)
        {
            knownX = bbc.ᜅ(knownXValue, mpo.ᜧ().mcx());
        }
        // With no usable x data, each y value gets its own one-value x row numbered from 1, so 4 y
        // values give rows {1},{2},{3},{4}. This is n rows of one value each, unlike the single
        // 1×n row that ᝀ and mqx build.
        if (knownX == null || knownX.Length == 0)
        {
            knownX = new double[knownY.Length][];
            for (int index = 0; index < knownY.Length; index++)
            {
                knownX[index] = new double[1];
                knownX[index][0] = index + 1;
            }
        }
        else if (knownX.Length != knownY.Length)
        {
            if (knownX[0].Length != knownY.Length)
            {
                return bfg.ᜆ;
            }
            knownX = ath.ᜂ(knownX);
        }
        object[][] result = ath.ᜁ(knownY, knownX);
        // The full table from ath.ᜁ is returned when A_1 is null, when kdb() is true or when the
        // flag is set. In that case, rows 2 to 4 from column 2 onward are overwritten, so the
        // table must have at least five rows.
        if (A_1 == null || A_1.kdb() || showStatistics)
        {
            for (int row = 2; row < 5; row++)
            {
                object[] resultRow = result[row];
                for (int column = 2; column < resultRow.Length; column++)
                {
                    resultRow[column] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
                }
            }
            return result;
        }
        // Otherwise only row 0 is kept, reshaped so each of its values becomes its own one-element
        // row.
        object[] firstRow = result[0];
        result = new object[firstRow.Length][];
        for (int index = 0; index < firstRow.Length; index++)
        {
            result[index] = new object[1] { firstRow[index] };
        }
        return result;
    }

    /// <summary>
    /// A non-array value comes back unchanged. Arrays are sent to one of two ath overloads, chosen
    /// by whether the runtime type is double[][] or object[][].
    /// </summary>
    private object ᝁ(wt A_0, abs A_1)
    {
        wt wt = (wt)A_0.ᜃ()[0];
        object obj = ឫ(wt, A_1);
        if (!(obj is System.Array))
        {
            return obj;
        }
        if (obj is double[][])
        {
            return ath.ᜂ((double[][])obj);
        }
        return ath.ᜀ((object[][])obj);
    }

    /// <summary>
    /// Argument 0 is the y data, 1 the optional x data, 2 the optional new x data and 3 a flag
    /// passed to ath.ᜀ. Arguments are read in the order 2, 3, 1, and any bfg result is returned as
    /// soon as it is seen.
    /// </summary>
    private object ᝀ(wt A_0, abs A_1)
    {
        wt argument = (wt)A_0.ᜃ()[0];
        object knownYValue = ឫ(argument, A_1);
        if (knownYValue == null)
        {
            return null;
        }
        if (knownYValue is bfg)
        {
            return knownYValue;
        }
        if (!(knownYValue is System.Array))
        {
            return null;
        }
        double[][] knownYRows = bbc.ᜅ(knownYValue, mpo.ᜧ().mcx());
        double[] rowValues = knownYRows[0];
        int rowCount = knownYRows.Length;
        int columnCount = rowValues.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            rowValues = knownYRows[row];
            for (int column = 0; column < columnCount; column++)
            {
                knownY[row * columnCount + column] = rowValues[column];
            }
        }
        double[][] newX = null;
        if (A_0.ᜃ().Count > 2)
        {
            argument = (wt)A_0.ᜃ()[2];
            object newXValue = ឫ(argument, A_1);
            if (newXValue is bfg)
            {
                return newXValue;
            }
            newX = bbc.ᜅ(newXValue, mpo.ᜧ().mcx());
        }
        // The flag defaults to true and changes only if argument 3 evaluates to a bool.
        bool useConstant = true;
        if (A_0.ᜃ().Count > 3)
        {
            argument = (wt)A_0.ᜃ()[3];
            object constantValue = ឫ(argument, A_1);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }
        double[][] knownX = null;
        if (A_0.ᜃ().Count > 1)
        {
            argument = (wt)A_0.ᜃ()[1];
            object knownXValue = ឫ(argument, A_1);
            if (knownXValue is bfg)
            {
                return knownXValue;
            }
            knownX = bbc.ᜅ(knownXValue, mpo.ᜧ().mcx());
        }
        double[] knownXRow;
        // When x is missing or empty, a single row 1..n is built and also stored as knownX, so the
        // later fallback for new x always has rows.
        if (knownX == null || knownX.Length == 0)
        {
            knownXRow = new double[knownY.Length];
            for (int index = 0; index < knownY.Length; index++)
            {
                knownXRow[index] = index + 1;
            }
            knownX = new double[1][];
            knownX[0] = knownXRow;
        }
        else
        {
            // An n×1 column of x values goes through ath.ᜂ first. After that, only row 0 is used
            // as the x series, and any other rows are ignored.
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                knownX = ath.ᜂ(knownX);
            }
            knownXRow = knownX[0];
            // An empty first row falls back to 1..n as well.
            if (knownXRow == null || knownXRow.Length == 0)
            {
                knownXRow = new double[knownY.Length];
                for (int index = 0; index < knownY.Length; index++)
                {
                    knownXRow[index] = index + 1;
                }
            }
        }
        // A mismatch is checked only here, after every fallback, so x data of the wrong length
        // returns bfg.ᜆ rather than an exception.
        if (knownXRow.Length != knownY.Length)
        {
            return bfg.ᜆ;
        }
        // In the loop below, coefficients[0] multiplies each x and coefficients[1] is added. With
        // coefficients {2, 1} and x = 3, the result is 2*3+1 = 7.
        double[] coefficients = ath.ᜀ(knownY, knownXRow, useConstant);
        // Without new x data, the fitted values are computed over knownX. That is the block after
        // any ath.ᜂ step, so the output takes that block's shape.
        if (newX == null)
        {
            newX = knownX;
        }
        // The output copies newX's shape exactly. Each row may have its own length, because every
        // row is sized from newX[row].Length.
        object[][] result = new object[newX.Length][];
        for (int row = 0; row < newX.Length; row++)
        {
            result[row] = new object[newX[row].Length];
            for (int column = 0; column < newX[row].Length; column++)
            {
                result[row][column] = coefficients[0] * newX[row][column] + coefficients[1];
            }
        }
        return result;
    }

    /// <summary>
    /// Works the same way as ᝀ, but fits the log of the y values and applies Exp to each result, so
    /// the output follows y = exp(coefficients[0]*x + coefficients[1]).
    /// </summary>
    private object mqx(wt A_0, abs A_1)
    {
        wt argument = (wt)A_0.ᜃ()[0];
        object knownYValue = ឫ(argument, A_1);
        if (knownYValue == null)
        {
            return null;
        }
        if (knownYValue is bfg)
        {
            return knownYValue;
        }
        if (!(knownYValue is System.Array))
        {
            return null;
        }
        double[][] knownYRows = bbc.ᜅ(knownYValue, mpo.ᜧ().mcx());
        double[] rowValues = knownYRows[0];
        int rowCount = knownYRows.Length;
        int columnCount = rowValues.Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            rowValues = knownYRows[row];
            for (int column = 0; column < columnCount; column++)
            {
                knownY[row * columnCount + column] = rowValues[column];
            }
        }
        object knownXValue = null;
        if (A_0.ᜃ().Count > 1)
        {
            argument = (wt)A_0.ᜃ()[1];
            knownXValue = ឫ(argument, A_1);
            if (knownXValue is bfg)
            {
                return knownXValue;
            }
        }
        double[][] newX = null;
        if (A_0.ᜃ().Count > 2)
        {
            argument = (wt)A_0.ᜃ()[2];
            object newXValue = ឫ(argument, A_1);
            if (newXValue is bfg)
            {
                return newXValue;
            }
            newX = bbc.ᜅ(newXValue, mpo.ᜧ().mcx());
        }
        bool useConstant = true;
        if (A_0.ᜃ().Count > 3)
        {
            argument = (wt)A_0.ᜃ()[3];
            object constantValue = ឫ(argument, A_1);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }
        double[][] knownX = null;
        if (knownXValue != null)
        {
            knownX = bbc.ᜅ(knownXValue, mpo.ᜧ().mcx());
        }
        double[] knownXRow;
        // Unlike ᝀ, this default leaves knownX null, which is why new x needs a second fallback
        // further down.
        if (knownX == null || knownX.Length == 0)
        {
            knownXRow = new double[knownY.Length];
            for (int index = 0; index < knownY.Length; index++)
            {
                knownXRow[index] = index + 1;
            }
        }
        else
        {
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                knownX = ath.ᜂ(knownX);
            }
            knownXRow = knownX[0];
            if (knownXRow == null || knownXRow.Length == 0)
            {
                knownXRow = new double[knownY.Length];
                for (int index = 0; index < knownY.Length; index++)
                {
                    knownXRow[index] = index + 1;
                }
            }
        }
        if (knownXRow.Length != knownY.Length)
        {
            return bfg.ᜆ;
        }
        for (int index = 0; index < knownY.Length; index++)
        {
            if (knownY[index] <= 0d)
            {
                return bfg.ᜅ;
            }
            knownY[index] = System.Math.Log(knownY[index]);
        }
        // The log step must come before this call, because the coefficients describe ln(y), not y.
        double[] coefficients = ath.ᜀ(knownY, knownXRow, useConstant);
        if (newX == null)
        {
            newX = knownX;
        }
        // This branch is reached only when no x data was given, and it rebuilds the same 1..n row
        // that was used for fitting.
        if (newX == null)
        {
            newX = new double[1][];
            newX[0] = new double[knownY.Length];
            for (int index = 0; index < knownY.Length; index++)
            {
                newX[0][index] = index + 1;
            }
        }
        object[][] result = new object[newX.Length][];
        for (int row = 0; row < newX.Length; row++)
        {
            result[row] = new object[newX[row].Length];
            for (int column = 0; column < newX[row].Length; column++)
            {
                // Exp reverses the earlier log. For example, coefficients {1, -1} at x = 2 give
                // exp(1), about 2.718.
                result[row][column] = System.Math.Exp(coefficients[0] * newX[row][column] + coefficients[1]);
            }
        }
        return result;
    }
}
