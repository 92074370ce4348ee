/*
 * Four array-producing evaluators on sprᮤ take a token's operand list, pass each argument through
 * ឫ with the shared context, and build jagged arrays as results. Linest, Trend and Growth follow
 * one pipeline. It flattens the first argument into a row-major double vector, hands back any bfq
 * argument value unchanged, and substitutes x values 1..n when none are supplied. It then fits
 * with atg and shapes the output. Trend evaluates the fitted line at each x, Growth fits the
 * logarithm of y and exponentiates the line, and Transpose returns non-array values unchanged
 * while sending arrays to atg.
 */
using System;

internal partial class sprᮤ
{
    /// <summary>
    /// Runs the fit through atg.ᜁ, then returns either its whole table or only its first row
    /// reshaped into a single column.
    /// </summary>
    private object Linest(wu token, abp context)
    {
        double[][] knownX = null;
        // Argument 0 is the y data; at least one operand is assumed, since index 0 is read without
        // a count check.
        wu operand = (wu)token.ᜃ()[0];
        object knownYValue = ឫ(operand, context);
        if (knownYValue == null)
        {
            return null;
        }

        // A bfq value from an argument is returned as the function's own result rather than
        // fitted.
        if (knownYValue is bfq)
        {
            return knownYValue;
        }

        if (!(knownYValue is Array))
        {
            return null;
        }

        // Rows are flattened row-major, e.g. a 2x3 block puts row 1, column 2 at index 1*3+2 = 5.
        double[][] rows = bbj.ᜅ(knownYValue, mrd.ᜧ().mem());
        int rowCount = rows.Length;
        // The first row's width is used for every row, so at least one row is assumed and no row
        // may be shorter than the first.
        int columnCount = rows[0].Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            double[] values = rows[row];
            for (int column = 0; column < columnCount; column++)
            {
                knownY[row * columnCount + column] = values[column];
            }
        }

        object knownXValue = null;
        if (token.ᜃ().Count > 1)
        {
            operand = (wu)token.ᜃ()[1];
            knownXValue = ឫ(operand, context);
            if (knownXValue is bfq)
            {
                return knownXValue;
            }
        }

        bool stats = false;
        // The statistics flag is read only from argument index 3; a non-bool value leaves it
        // false.
        if (token.ᜃ().Count > 3)
        {
            operand = (wu)token.ᜃ()[3];
            object statsValue = ឫ(operand, context);
            if (statsValue is bool)
            {
                stats = (bool)statsValue;
            }
        }

        if (knownXValue != null)
        {
            knownX = bbj.ᜅ(knownXValue, mrd.ᜧ().mem());
        }

        // With no x data, each y gets a one-value x row counting from 1, e.g. four y values give
        // {1},{2},{3},{4}.
        if (knownX == null || knownX.Length == 0)
        {
            knownX = new double[knownY.Length][];
            for (int i = 0; i < knownY.Length; i++)
            {
                knownX[i] = new double[1];
                knownX[i][0] = i + 1;
            }
        }
        else if (knownX.Length != knownY.Length)
        {
            // When the row count differs from the y count, the x block is accepted only if its
            // first row is as wide as y. For example, 2 rows of 5 with 5 y values go through
            // atg.ᜂ; any other shape returns bfq.ᜆ.
            if (knownX[0].Length != knownY.Length)
            {
                return bfq.ᜆ;
            }

            knownX = atg.ᜂ(knownX);
        }

        object[][] result = atg.ᜁ(knownY, knownX);
        // The full table is kept when context is null, ker() is true or statistics were requested.
        // Rows 2–4 need to exist, and their cells from column 2 onward are overwritten with one
        // fixed value.
        if (context == null || context.ker() || stats)
        {
            for (int row = 2; row < 5; row++)
            {
                object[] cells = result[row];
                for (int column = 2; column < cells.Length; column++)
                {
                    cells[column] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
                }
            }

            return result;
        }

        // Without the full table, only row 0 is kept and turned into a column, e.g. {m, b} becomes
        // [[m], [b]].
        object[] coefficients = result[0];
        result = new object[coefficients.Length][];
        for (int i = 0; i < coefficients.Length; i++)
        {
            result[i] = new object[] { coefficients[i] };
        }

        return result;
    }

    /// <summary>
    /// Non-array values, including null, are returned as evaluated. double[][] goes to atg.ᜂ and
    /// every other array is cast to object[][] for atg.ᜀ.
    /// </summary>
    private object Transpose(wu token, abp context)
    {
        wu operand = (wu)token.ᜃ()[0];
        object value = ឫ(operand, context);
        if (!(value is Array))
        {
            return value;
        }

        if (value is double[][])
        {
            return atg.ᜂ((double[][])value);
        }

        return atg.ᜀ((object[][])value);
    }

    /// <summary>
    /// Evaluates a line fitted to y and x at new x values, or at the known x values when argument 2
    /// is absent.
    /// </summary>
    private object Trend(wu token, abp context)
    {
        wu operand = (wu)token.ᜃ()[0];
        object knownYValue = ឫ(operand, context);
        if (knownYValue == null)
        {
            return null;
        }

        if (knownYValue is bfq)
        {
            return knownYValue;
        }

        if (!(knownYValue is Array))
        {
            return null;
        }

        double[][] rows = bbj.ᜅ(knownYValue, mrd.ᜧ().mem());
        int rowCount = rows.Length;
        int columnCount = rows[0].Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            double[] values = rows[row];
            for (int column = 0; column < columnCount; column++)
            {
                knownY[row * columnCount + column] = values[column];
            }
        }

        double[][] newX = null;
        if (token.ᜃ().Count > 2)
        {
            // Arguments are evaluated in the order 2, 3, 1; a bfq from either array argument ends
            // the call before fitting.
            operand = (wu)token.ᜃ()[2];
            object newXValue = ឫ(operand, context);
            if (newXValue is bfq)
            {
                return newXValue;
            }

            newX = bbj.ᜅ(newXValue, mrd.ᜧ().mem());
        }

        // The constant flag defaults to true and changes only when argument 3 evaluates to a bool.
        bool useConstant = true;
        if (token.ᜃ().Count > 3)
        {
            operand = (wu)token.ᜃ()[3];
            object constantValue = ឫ(operand, context);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }

        double[][] knownX = null;
        if (token.ᜃ().Count > 1)
        {
            operand = (wu)token.ᜃ()[1];
            object knownXValue = ឫ(operand, context);
            if (knownXValue is bfq)
            {
                return knownXValue;
            }

            knownX = bbj.ᜅ(knownXValue, mrd.ᜧ().mem());
        }

        double[] xValues;
        // Default x values form a single row 1..n so that, as the fallback for new x, the output
        // is one row.
        if (knownX == null || knownX.Length == 0)
        {
            xValues = new double[knownY.Length];
            for (int i = 0; i < knownY.Length; i++)
            {
                xValues[i] = i + 1;
            }

            knownX = new double[1][];
            knownX[0] = xValues;
        }
        else
        {
            // A column of n single values, with n matching the y count, goes through atg.ᜂ;
            // afterwards only row 0 is used as x.
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                knownX = atg.ᜂ(knownX);
            }

            xValues = knownX[0];
            if (xValues == null || xValues.Length == 0)
            {
                xValues = new double[knownY.Length];
                for (int i = 0; i < knownY.Length; i++)
                {
                    xValues[i] = i + 1;
                }
            }
        }

        // Only the first x row is compared with y, so a mismatch in its length returns bfq.ᜆ.
        if (xValues.Length != knownY.Length)
        {
            return bfq.ᜆ;
        }

        double[] coefficients = atg.ᜀ(knownY, xValues, useConstant);
        if (newX == null)
        {
            newX = knownX;
        }

        object[][] result = new object[newX.Length][];
        for (int row = 0; row < newX.Length; row++)
        {
            result[row] = new object[newX[row].Length];
            for (int column = 0; column < newX[row].Length; column++)
            {
                // Index 0 multiplies x and index 1 is added, e.g. coefficients {2, 1} at x = 3
                // give 7. The output keeps the shape of the x block.
                result[row][column] = coefficients[0] * newX[row][column] + coefficients[1];
            }
        }

        return result;
    }

    /// <summary>
    /// Fits the logarithm of y against x and returns the exponential of that line at new or known x
    /// values.
    /// </summary>
    private object Growth(wu token, abp context)
    {
        wu operand = (wu)token.ᜃ()[0];
        object knownYValue = ឫ(operand, context);
        if (knownYValue == null)
        {
            return null;
        }

        if (knownYValue is bfq)
        {
            return knownYValue;
        }

        if (!(knownYValue is Array))
        {
            return null;
        }

        double[][] rows = bbj.ᜅ(knownYValue, mrd.ᜧ().mem());
        int rowCount = rows.Length;
        int columnCount = rows[0].Length;
        double[] knownY = new double[rowCount * columnCount];
        for (int row = 0; row < rowCount; row++)
        {
            double[] values = rows[row];
            for (int column = 0; column < columnCount; column++)
            {
                knownY[row * columnCount + column] = values[column];
            }
        }

        object knownXValue = null;
        if (token.ᜃ().Count > 1)
        {
            operand = (wu)token.ᜃ()[1];
            knownXValue = ឫ(operand, context);
            if (knownXValue is bfq)
            {
                return knownXValue;
            }
        }

        double[][] newX = null;
        if (token.ᜃ().Count > 2)
        {
            operand = (wu)token.ᜃ()[2];
            object newXValue = ឫ(operand, context);
            if (newXValue is bfq)
            {
                return newXValue;
            }

            newX = bbj.ᜅ(newXValue, mrd.ᜧ().mem());
        }

        bool useConstant = true;
        if (token.ᜃ().Count > 3)
        {
            operand = (wu)token.ᜃ()[3];
            object constantValue = ឫ(operand, context);
            if (constantValue is bool)
            {
                useConstant = (bool)constantValue;
            }
        }

        double[][] knownX = null;
        if (knownXValue != null)
        {
            knownX = bbj.ᜅ(knownXValue, mrd.ᜧ().mem());
        }

        double[] xValues;
        if (knownX == null || knownX.Length == 0)
        {
            xValues = new double[knownY.Length];
            for (int i = 0; i < knownY.Length; i++)
            {
                xValues[i] = i + 1;
            }
        }
        else
        {
            if (knownX.Length == knownY.Length && knownX[0].Length == 1)
            {
                knownX = atg.ᜂ(knownX);
            }

            xValues = knownX[0];
            if (xValues == null || xValues.Length == 0)
            {
                xValues = new double[knownY.Length];
                for (int i = 0; i < knownY.Length; i++)
                {
                    xValues[i] = i + 1;
                }
            }
        }

        if (xValues.Length != knownY.Length)
        {
            return bfq.ᜆ;
        }

        // Every y must be positive before its logarithm is taken; a zero or negative value returns
        // bfq.ᜅ at once. This step mutates knownY, so it must follow the length check.
        for (int i = 0; i < knownY.Length; i++)
        {
            if (knownY[i] <= 0d)
            {
                return bfq.ᜅ;
            }

            knownY[i] = Math.Log(knownY[i]);
        }

        double[] coefficients = atg.ᜀ(knownY, xValues, useConstant);
        double[][] points = newX;
        if (points == null)
        {
            points = knownX;
        }

        // Points are still null only when no x data was given, so the default 1..n row is rebuilt
        // here.
        if (points == null)
        {
            points = new double[1][];
            points[0] = new double[knownY.Length];
            for (int i = 0; i < knownY.Length; i++)
            {
                points[0][i] = i + 1;
            }
        }

        object[][] result = new object[points.Length][];
        for (int row = 0; row < points.Length; row++)
        {
            result[row] = new object[points[row].Length];
            for (int column = 0; column < points[row].Length; column++)
            {
                // With coefficients {0.5, 0} and x = 2 the cell is e^1, about 2.718.
                result[row][column] = Math.Exp(coefficients[0] * points[row][column] + coefficients[1]);
            }
        }

        return result;
    }
}
