/*
 * Evaluates a set of formula functions for the partial class sprᮤ. Each method reads its argument
 * tokens from token.ᜃ() by position and evaluates each with ឫ against the given context. It then
 * converts the results through bbj helpers into numeric vectors, matrices or scalars and hands
 * them to atg, sprᲡ, sprᴹ, bof or bwn. Conversion results of type bfq are returned to the caller
 * unchanged. Most methods return null when a required argument evaluates to null.
 */
using System;
using System.Linq;
using MellaRio.Core.Spreadsheet.Formula;

namespace MellaRio.Core.Spreadsheet.Formula.Functions
{
    internal partial class sprᮤ
    {
        /// <summary>
        /// Second argument supplies the known values and first argument the other values; the
        /// regression statistics from atg.ᜁ are rearranged into seven rows, each as wide as the
        /// first row of the other values.
        /// </summary>
        private object ᝉ(wu token, abp context)
        {
            double[] knownValues;
            double[][] rows;
            double[] row;
            int rowCount, columnCount, rowIndex, columnIndex;
            object value = ឫ((wu)token.ᜃ()[1], context);
            if (value == null)
                return null;
            if (!(value is Array))
                return null;
            // Uses the first converted row's length as the column count for every row.
            rows = bbj.ᜅ(value, mrd.ᜧ().mem());
            row = rows[0];
            rowCount = rows.Length;
            columnCount = row.Length;
            // Flattens row-major, so in a 2×3 input, row 1 column 2 lands at 1*3+2 = 5.
            knownValues = new double[rowCount * columnCount];
            for (rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                row = rows[rowIndex];
                for (columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    knownValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
            double[][] otherValues = bbj.ᜅ(ឫ((wu)token.ᜃ()[0], context), mrd.ᜧ().mem());
            object[][] statistics = atg.ᜁ(knownValues, otherValues);
            // Sections 0, 3 and 5 fill only slot 0 with text, leaving the other slots of those
            // rows null.
            object[][] result = new object[7][];
            int count = otherValues[0].Length;
            for (int section = 0; 7 > section; section++)
            {
                result[section] = new object[count];
                switch (section)
                {
                    case 0:
                        // Wraps the column count between two strings from RecordTableEnumerator.b.
                        result[0][0] = MellaRio.Core.Spreadsheet.Collections
                            .RecordTableEnumerator.b("", 3) + count.ToString() + MellaRio
                            .Core.Spreadsheet.Collections.RecordTableEnumerator
                            .b("", 3);
                        continue;
                    case 1:
                        // Builds one label per column, numbered from 1, so count 3 gives labels
                        // ending in 1, 2 and 3.
                        for (int index = 0; index < count; index++)
                        {
                            object[] labels = result[1];
                            int position = index;
                            string prefix = MellaRio.Core.Spreadsheet.Collections
                                .RecordTableEnumerator.b("", 3);
                            int number = index + 1;
                            labels[position] = prefix + number.ToString() + MellaRio.Core.
                                Spreadsheet.Collections.RecordTableEnumerator.b(
                                "", 3);
                        }
                        continue;
                    case 2:
                        for (int index = 0; index < count; index++)
                            result[2][index] = statistics[0][count - index - 1];
                        continue;
                    case 3:
                        result[3][0] = MellaRio.Core.Spreadsheet.Collections
                            .RecordTableEnumerator.b("", 3);
                        continue;
                    case 4:
                        // Reads the entry just past the reversed ones, so statistics[0] must hold
                        // count+1 values.
                        result[4][0] = statistics[0][count];
                        continue;
                    case 5:
                        result[5][0] = MellaRio.Core.Spreadsheet.Collections
                            .RecordTableEnumerator.b("", 3);
                        continue;
                    case 6:
                        result[6][0] = statistics[2][1];
                        continue;
                }
            }
            return result;
        }

        /// <summary>
        /// Fits atg.ᜁ on the natural logarithms of the first argument, then exponentiates the first
        /// result row back.
        /// </summary>
        private object ᝈ(wu token, abp context)
        {
            double[] knownValues;
            double[][] rows;
            double[] row;
            int rowCount, columnCount, rowIndex, columnIndex, index;
            double[][] otherValues = null;
            object value = ឫ((wu)token.ᜃ()[0], context);
            if (value == null)
                return null;
            if (!(value is Array))
                return null;
            rows = bbj.ᜅ(value, mrd.ᜧ().mem());
            row = rows[0];
            rowCount = rows.Length;
            columnCount = row.Length;
            knownValues = new double[rowCount * columnCount];
            for (rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                row = rows[rowIndex];
                for (columnIndex = 0; columnIndex < columnCount; columnIndex++)
                    knownValues[rowIndex * columnCount + columnIndex] = row[columnIndex];
            }
            // Any value at or below zero has no logarithm, so the whole call returns bfq.ᜅ at the
            // first such value; earlier entries are already overwritten with their logarithms.
            for (index = 0; index < knownValues.Length; index++)
            {
                if (knownValues[index] <= 0.0)
                    return bfq.ᜅ;
                knownValues[index] = System.Math.Log(knownValues[index]);
            }
            if (token.ᜃ().Count > 1)
                otherValues = bbj.ᜅ(ឫ((wu)token.ᜃ()[1], context), mrd.ᜧ().mem());
            // Without usable other values, defaults to a single column counting from 1: three
            // known values give rows {1}, {2}, {3}.
            if (otherValues == null || otherValues.Length == 0)
            {
                otherValues = new double[knownValues.Length][];
                for (index = 0; index < knownValues.Length; index++)
                {
                    otherValues[index] = new double[1];
                    otherValues[index][0] = index + 1;
                }
            }
            else if (otherValues.Length == 1 && otherValues[0].Length == knownValues.Length)
            {
                otherValues = atg.ᜂ(otherValues);
            }
            object[][] result = atg.ᜁ(knownValues, otherValues);
            // Undoes the logarithm for the first row only, so a coefficient of ln 2 ≈ 0.693
            // becomes 2.
            for (index = 0; index < result[0].Length; index++)
                result[0][index] = System.Math.Exp((double)result[0][index]);
            // Rows 2 to 4 keep their first two columns; every later column is replaced by the
            // string from RecordTableEnumerator.b, so the result needs at least five rows.
            for (rowIndex = 2; rowIndex < 5; rowIndex++)
            {
                object[] line = result[rowIndex];
                for (columnIndex = 2; columnIndex < line.Length; columnIndex++)
                    line[columnIndex] = MellaRio.Core.Spreadsheet.Collections.
                        RecordTableEnumerator.b("", 0);
            }
            return result;
        }

        /// <summary>
        /// Converts the first two arguments to vectors and the third to a scalar, then calls the
        /// three-argument sprᲡ.ᜀ. When a fourth argument is present, it is converted too and passed
        /// as an extra option.
        /// </summary>
        private object ᝇ(wu token, abp context)
        {
            double[] firstValues;
            double[] secondValues;
            double target;
            object value = ឫ((wu)token.ᜃ()[0], context);
            if (value == null)
                return null;
            // Each conversion is checked for bfq before the cast to double[], because a failed
            // conversion returns an error value instead of an array.
            object converted = bbj.ᜀ(value, context, mrd.ᜧ().mem(), true);
            if (converted is bfq)
                return converted;
            firstValues = (double[])converted;
            value = ឫ((wu)token.ᜃ()[1], context);
            if (value == null)
                return null;
            converted = bbj.ᜀ(value, context, mrd.ᜧ().mem(), true);
            if (converted is bfq)
                return converted;
            secondValues = (double[])converted;
            converted = bbj.ᜁ(ឫ((wu)token.ᜃ()[2], context), mrd.ᜧ().mem());
            if (converted is bfq)
                return converted;
            target = (double)converted;
            // Count ≤ 3 means the optional fourth argument is absent.
            if (token.ᜃ().Count <= 3)
                return sprᲡ.ᜀ(firstValues, secondValues, target);
            converted = bbj.ᜁ(ឫ((wu)token.ᜃ()[3], context), mrd.ᜧ().mem());
            if (converted is bfq)
                return converted;
            double option = (double)converted;
            return sprᲡ.ᜀ(firstValues, secondValues, target, option);
        }

        /// <summary>
        /// Delegates the single evaluated argument to bof.ᜀ without any null or error check here.
        /// </summary>
        private object ᝆ(wu token, abp context)
        {
            object value = ឫ((wu)token.ᜃ()[0], context);
            return bof.ᜀ(value);
        }

        /// <summary>
        /// Returns the numeric char code of the first character of the value's text, so "A" gives
        /// 65.0; a null value or empty text gives bfq.ᜈ.
        /// </summary>
        private object ᝅ(wu token, abp context)
        {
            object value = ឫ((wu)token.ᜃ()[0], context);
            if (value == null)
                return bfq.ᜈ;
            // An incoming bfq is returned as is rather than converted through ToString.
            if (value is bfq)
                return value;
            string text = value.ToString();
            if (text.Length == 0)
                return bfq.ᜈ;
            return (double)text[0];
        }

        /// <summary>
        /// Delegates the single evaluated argument to bwn.ᜀ unchanged.
        /// </summary>
        private object ᝄ(wu token, abp context)
        {
            object value = ឫ((wu)token.ᜃ()[0], context);
            return bwn.ᜀ(value);
        }

        /// <summary>
        /// Takes two vectors, a tails count and a test type. It checks both integers before calling
        /// sprᴹ.ᜀ.
        /// </summary>
        private object ᝃ(wu token, abp context)
        {
            double[] firstValues;
            double[] secondValues;
            int tails;
            int testType;
            object value = ឫ((wu)token.ᜃ()[0], context);
            if (value == null)
                return null;
            value = bbj.ᜀ(value, context, mrd.ᜧ().mem(), true);
            if (value is bfq)
                return value;
            firstValues = (double[])value;
            value = ឫ((wu)token.ᜃ()[1], context);
            if (value == null)
                return null;
            value = bbj.ᜀ(value, context, mrd.ᜧ().mem(), true);
            if (value is bfq)
                return value;
            secondValues = (double[])value;

            object converted = bbj.ᜁ(ឫ((wu)token.ᜃ()[2], context), mrd.ᜧ().mem());
            if (converted is bfq)
                return converted;
            // The scalar is passed through hs.ᜃ before being truncated to int by the cast.
            tails = (int)hs.ᜃ(converted);

            // Tails is checked before the fourth argument is evaluated, so an invalid tails value
            // returns bfq.ᜅ even when the fourth argument holds an error.
            if (tails != 1 && tails != 2)
                return bfq.ᜅ;
            converted = bbj.ᜁ(ឫ((wu)token.ᜃ()[3], context), mrd.ᜧ().mem());
            if (converted is bfq)
                return converted;
            testType = (int)hs.ᜃ(converted);
            // Only test types 1, 2 and 3 reach sprᴹ.ᜀ; anything else gives bfq.ᜅ.
            switch (testType)
            {
                case 1:
                case 2:
                case 3:
                    return sprᴹ.ᜀ(firstValues, secondValues, tails, testType);
                default:
                    return bfq.ᜅ;
            }
        }

        /// <summary>
        /// Evaluates the first argumentCount arguments as matrices, then picks an operation by
        /// comparing the token's name string in order, and the first match wins.
        /// </summary>
        private object ᜂ(wu token, abp context, int argumentCount)
        {
            object[] arguments = new object[argumentCount];
            int index;
            wu argument;
            object value;
            double[][]
                first = null,
                second = null;
            string name;

            // Stops at the first argument that converts to bfq and returns it, so later arguments
            // are not evaluated.
            for (index = 0; index < argumentCount; index++)
            {
                argument = (wu)token.ᜃ()[index];
                value = ឫ(argument, context);
                value = bbj.ᜄ(value, mrd.ᜧ().mem());
                if (value != null && value is bfq)
                    return value;
                arguments[index] = value;
            }
            // The second matrix is only read when at least two arguments were requested; otherwise
            // it stays null.
            first = (double[][])arguments[0];
            if (argumentCount > 1)
                second = (double[][])arguments[1];
            // A token with no name yields null before any comparison.
            if ((name = token.ᜀ()) == null)
                return null;
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                "", 15))
                return sprᲡ.ᜀ(first, second);
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                "", 15))
            {
                if (first == null)
                    return null;
                // Requires a square matrix: a 2×3 input has 2 rows but 3 columns, so it returns
                // bfq.ᜈ.
                if (first.Length != first[0].Length)
                    return bfq.ᜈ;
                return atg.ᜀ(first);
            }
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                "", 15))
                return bbj.ᜀ(atg.ᜃ(first));
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                "", 15))
            {
                // The first matrix's column count must equal the second's row count: 2×3 with 3×4
                // passes, 2×3 with 2×3 gives bfq.ᜈ.
                if (first[0].Length != second.Length)
                    return bfq.ᜈ;
                return bbj.ᜀ(atg.ᜀ(first, second));
            }
            // A name matching none of the comparisons yields null.
            return null;
        }
    }
}
