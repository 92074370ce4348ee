/*
 * Evaluates spreadsheet function calls from a parsed node. Each method takes its arguments from
 * node.ᜃ() by position and evaluates them with ឫ in the given environment. It returns a double, a
 * string, an array or a bfq value. Date methods turn text or numbers into serial day numbers
 * through bpr and bbj, using the setting read from mrd.ᜧ().mem(), so their results depend on that
 * shared state. In the date and text methods, a bfq value from an argument stops the work and is
 * returned unchanged.
 */
using System;
using System.Collections;

internal partial class sprᮤ
{
    /// <summary>
    /// Turns a text argument into a whole serial day. A null argument gives 0, a bfq value passes
    /// through, and any non-string gives bfq.ᜈ. The parsed date goes through bpr.ᜀ with the shared
    /// setting and is floored, so the time of day is dropped: a serial of 45000.75 becomes 45000. A
    /// serial at or below zero, or any parse failure, gives bfq.ᜈ.
    /// </summary>
    private object DateValue(wu node, abp environment)
    {
        wu argument = (wu)node.ᜃ()[0];
        object value = ឫ(argument, environment);
        if (value == null)
        {
            return 0d;
        }
        if (value is bfq)
        {
            return value;
        }
        if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
        {
            return bfq.ᜈ;
        }
        string text = (string)value;
        object result;
        try
        {
            DateTime date = DateTime.Parse(text);
            double serial = Math.Floor(bpr.ᜀ(date, mrd.ᜧ().mem()));
            if (serial <= 0d)
            {
                result = bfq.ᜈ;
            }
            else
            {
                result = serial;
            }
        }
        catch
        {
            result = bfq.ᜈ;
        }
        return result;
    }

    /// <summary>
    /// Handles arguments the same way as DateValue but keeps only the fractional part of the
    /// serial. For example, 45000.75 gives 45000.75 - 45000 = 0.75. The (int) cast truncates, which
    /// matches flooring here because serials at or below zero are rejected first.
    /// </summary>
    private object TimeValue(wu node, abp environment)
    {
        wu argument = (wu)node.ᜃ()[0];
        object value = ឫ(argument, environment);
        if (value == null)
        {
            return 0d;
        }
        if (value is bfq)
        {
            return value;
        }
        if (Type.GetTypeCode(value.GetType()) != TypeCode.String)
        {
            return bfq.ᜈ;
        }
        string text = (string)value;
        object result;
        try
        {
            DateTime date = DateTime.Parse(text);
            double serial = bpr.ᜀ(date, mrd.ᜧ().mem());
            if (serial <= 0d)
            {
                result = bfq.ᜈ;
            }
            else
            {
                result = serial - (int)serial;
            }
        }
        catch
        {
            result = bfq.ᜈ;
        }
        return result;
    }

    /// <summary>
    /// Converts two date arguments with bbj.ᜁ and returns either result directly if it is not a
    /// double. A missing or non-string unit gives bfq.ᜅ. The unit is upper-cased before comparison,
    /// so letter case in the formula does not matter, and a unit that matches no branch also gives
    /// bfq.ᜅ.
    /// </summary>
    private object DateDif(wu node, abp environment)
    {
        int key = 11;
        object start = bbj.ᜁ(ឫ((wu)node.ᜃ()[0], environment), mrd.ᜧ().mem());
        if (!(start is double))
        {
            return start;
        }
        double startSerial = (double)start;
        object end = bbj.ᜁ(ឫ((wu)node.ᜃ()[1], environment), mrd.ᜧ().mem());
        if (!(end is double))
        {
            return end;
        }
        double endSerial = (double)end;
        object unit = ឫ((wu)node.ᜃ()[2], environment);
        if (unit == null)
        {
            return bfq.ᜅ;
        }
        if (!(unit is string))
        {
            return bfq.ᜅ;
        }
        string unitText = ((string)unit).ToUpper();
        if (unitText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            // Counts days by rounding the difference up, so serials 10.2 and 12.7 give
            // Ceiling(2.5) = 3. A negative count gives bfq.ᜅ.
            double days = Math.Ceiling(endSerial - startSerial);
            if (days < 0d)
            {
                return bfq.ᜅ;
            }
            return days;
        }
        if (unitText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            object months;
            try
            {
                DateTime startDate = bpr.ᜀ(startSerial, mrd.ᜧ().mem());
                DateTime endDate = bpr.ᜀ(endSerial, mrd.ᜧ().mem());
                // Counts whole months, where the last month counts only once the end day reaches
                // the start day. From day 31 of month 1 to day 15 of month 3 the raw difference is
                // 2, and because 15 < 31 one is subtracted, giving 1.
                int adjustment = endDate.Day < startDate.Day ? -1 : 0;
                months = (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month) + (double)adjustment;
            }
            catch
            {
                // A serial that bpr.ᜀ cannot turn back into a DateTime ends up here and yields
                // bfq.ᜈ.
                months = bfq.ᜈ;
            }
            return months;
        }
        if (unitText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            object years;
            try
            {
                DateTime startDate = bpr.ᜀ(startSerial, mrd.ᜧ().mem());
                DateTime endDate = bpr.ᜀ(endSerial, mrd.ᜧ().mem());
                int adjustment = 0;
                // Counts whole years, subtracting one when the end's month and day fall before the
                // start's. Start month 6 day 15 to month 6 day 14 three years later gives 3 - 1 =
                // 2; an end on day 15 would give 3.
                if (startDate.Month > endDate.Month)
                {
                    adjustment = -1;
                }
                else if (startDate.Month == endDate.Month && startDate.Day > endDate.Day)
                {
                    adjustment = -1;
                }
                years = (double)(endDate.Year - startDate.Year) + (double)adjustment;
            }
            catch
            {
                years = bfq.ᜈ;
            }
            return years;
        }
        return bfq.ᜅ;
    }

    /// <summary>
    /// Evaluates exactly three arguments, treating null as 0 and returning the first bfq value
    /// without evaluating later arguments. When environment.ker() is true and all three values are
    /// object[][], the values go to bjm.ᜁ; otherwise they go to bjm.ᜀ.
    /// </summary>
    private object EvaluateDateParts(wu node, abp environment)
    {
        object[] values = new object[3];
        for (int index = 0; index < 3; index++)
        {
            wu argument = (wu)node.ᜃ()[index];
            values[index] = ឫ(argument, environment);
            if (values[index] == null)
            {
                values[index] = 0d;
            }
            else if (values[index] is bfq)
            {
                return values[index];
            }
        }
        if (environment.ker() && values[0] is object[][] && values[1] is object[][] && values[2] is object[][])
        {
            return bjm.ᜁ(values, mrd);
        }
        return bjm.ᜀ(values, mrd);
    }

    /// <summary>
    /// Takes two date arguments and an optional third. Any nonzero third value sets the European
    /// flag, so 0 or an omitted argument keeps it false, while 1 or -2 set it. Any argument that
    /// does not convert to a double is returned before cy.ᜀ runs.
    /// </summary>
    private object Days360(wu node, abp environment)
    {
        object start = bbj.ᜁ(ឫ((wu)node.ᜃ()[0], environment), mrd.ᜧ().mem());
        if (!(start is double))
        {
            return start;
        }
        double startSerial = (double)start;
        object end = bbj.ᜁ(ឫ((wu)node.ᜃ()[1], environment), mrd.ᜧ().mem());
        if (!(end is double))
        {
            return end;
        }
        double endSerial = (double)end;
        bool european = false;
        if (node.ᜃ().Count > 2)
        {
            object method = bbj.ᜁ(ឫ((wu)node.ᜃ()[2], environment), mrd.ᜧ().mem());
            if (!(method is double))
            {
                return method;
            }
            if ((double)method != 0d)
            {
                european = true;
            }
        }
        return cy.ᜀ(startSerial, endSerial, european, mrd.ᜧ().mem());
    }

    /// <summary>
    /// Formats a number as text, with decimals defaulting to 2; a second argument replaces it after
    /// hs.ᜃ and an int cast. The sign is removed first and restored by wrapping the text in strings
    /// from RecordTableEnumerator.b, so rounding always works on the absolute value.
    /// </summary>
    private object Dollar(wu node, abp environment)
    {
        int key = 7;
        int decimals = 2;
        object value = bbj.ᜁ(ឫ((wu)node.ᜃ()[0], environment), mrd.ᜧ().mem());
        if (value is bfq)
        {
            return value;
        }
        double number = (double)value;
        if (node.ᜃ().Count == 2)
        {
            value = bbj.ᜁ(ឫ((wu)node.ᜃ()[1], environment), mrd.ᜧ().mem());
            if (value is bfq)
            {
                return value;
            }
            decimals = (int)hs.ᜃ(value);
        }
        if (decimals > 127)
        {
            return bfq.ᜈ;
        }
        bool negative = false;
        if (number < 0d)
        {
            negative = true;
            number = Math.Abs(number);
        }
        if (decimals < 0)
        {
            // Negative decimals round by hand to tens, hundreds and so on. With decimals -2, 1234
            // becomes (int)(12.34 + 0.5) * 100 = 1200, and 1250 becomes 1300.
            number = (int)(number / Math.Pow(10d, (double)(-decimals)) + 0.5) * Math.Pow(10d, (double)(-decimals));
            if (!negative)
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + number.ToString();
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + number.ToString() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        string format;
        // For zero or more decimals a .NET format string is built. When decimals is positive, that
        // many '0' characters are appended, for example three for decimals 3.
        if (decimals != 0)
        {
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + new string('0', decimals);
        }
        else
        {
            format = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }
        if (!negative)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + number.ToString(format);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + number.ToString(format) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
    }

    /// <summary>
    /// Gives null unless the evaluated value is an Array. An array is converted by bbj.ᜅ into
    /// jagged rows of doubles.
    /// </summary>
    private double[][] EvaluateToMatrix(wu node, abp environment)
    {
        object value = ឫ(node, environment);
        if (value == null)
        {
            return null;
        }
        if (!(value is Array))
        {
            return null;
        }
        double[][] matrix = bbj.ᜅ(value, mrd.ᜧ().mem());
        return matrix;
    }

    /// <summary>
    /// Returns null both when evaluation gives null and when bbj.ᜀ does not produce a double[].
    /// EvaluateVectorPair passes that null on unchanged.
    /// </summary>
    private double[] EvaluateToVector(wu node, abp environment)
    {
        object value = ឫ(node, environment);
        if (value == null)
        {
            return null;
        }
        value = bbj.ᜀ(value, environment, mrd.ᜧ().mem(), true);
        if (!(value is double[]))
        {
            return null;
        }
        return (double[])value;
    }

    /// <summary>
    /// A null matrix yields null rather than a bfq value. Otherwise the atg.ᜁ result is wrapped
    /// back through bbj.ᜀ.
    /// </summary>
    private object EvaluateMatrix(wu node, abp environment)
    {
        wu argument = (wu)node.ᜃ()[0];
        double[][] matrix = EvaluateToMatrix(argument, environment);
        if (matrix == null)
        {
            return null;
        }
        return bbj.ᜀ(atg.ᜁ(matrix));
    }

    /// <summary>
    /// Collects the numbers from all arguments into one list through bbj.ᜀ, skipping null values
    /// and stopping at the first bfq value. The statistic is then chosen by the node name from
    /// node.ᜀ(); a null or unmatched name gives bfq.ᜃ.
    /// </summary>
    private object EvaluateStatisticByName(wu node, abp environment)
    {
        int key = 18;
        ArrayList numbers = new ArrayList();
        for (int index = 0; index < node.ᜃ().Count; index++)
        {
            wu argument = (wu)node.ᜃ()[index];
            object value = ឫ(argument, environment);
            if (value == null)
            {
                continue;
            }
            value = bbj.ᜀ(numbers, value, environment, mrd.ᜧ().mem());
            if (value == null)
            {
                continue;
            }
            if (value is bfq)
            {
                return value;
            }
        }
        double[] values = new double[numbers.Count];
        for (int index = 0; index < values.Length; index++)
        {
            values[index] = (double)numbers[index];
        }
        string name = node.ᜀ();
        if (name == null)
        {
            return bfq.ᜃ;
        }
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return spr᱆.ᜀ(values);
        }
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            return spr᱆.ᜁ(values);
        }
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            // Returns the median of the collected numbers. With 5 sorted numbers it is the element
            // at index 2; with 4 it is the mean of indices 1 and 2, so 1, 2, 4, 9 gives 3. An
            // empty list gives bfq.ᜅ.
            int count = numbers.Count;
            if (count == 0)
            {
                return bfq.ᜅ;
            }
            numbers.Sort();
            if (count % 2 != 0)
            {
                return numbers[count / 2];
            }
            double lower = (double)numbers[count / 2 - 1];
            double upper = (double)numbers[count / 2];
            return (lower + upper) / 2d;
        }
        return bfq.ᜃ;
    }

    private object EvaluatePairedArrays(wu node, abp environment)
    {
        wu firstArgument = (wu)node.ᜃ()[0];
        object first = ឫ(firstArgument, environment);
        if (first == null)
        {
            return bfq.ᜈ;
        }
        wu secondArgument = (wu)node.ᜃ()[1];
        object second = ឫ(secondArgument, environment);
        if (second == null)
        {
            return bfq.ᜈ;
        }
        // Handles a first value that is not an array. If the second value is an array the result
        // is bfq.ᜂ. Otherwise the second value is still converted through bbj.ᜁ so a bfq from it
        // is returned, and if neither conversion gives a bfq value the result is bfq.ᜀ.
        if (!(first is Array))
        {
            first = bbj.ᜁ(first, mrd.ᜧ().mem());
            if (first is bfq)
            {
                return first;
            }
            if (second is Array)
            {
                return bfq.ᜂ;
            }
            second = bbj.ᜁ(second, mrd.ᜧ().mem());
            if (second is bfq)
            {
                return second;
            }
            return bfq.ᜀ;
        }
        if (!(second is Array))
        {
            return bfq.ᜂ;
        }
        Array firstArray = (Array)first;
        Array secondArray = (Array)second;
        // Both arrays must pass the sprᩚ.ᜀ check. The second sprᩚ.ᜀ call fills the two lists and
        // returns a non-null value only to stop evaluation. At least two collected values are
        // needed before atg.ᜀ runs; fewer give bfq.ᜀ.
        if (!sprᩚ.ᜀ(firstArray, secondArray))
        {
            return bfq.ᜂ;
        }
        ArrayList firstValues = new ArrayList();
        ArrayList secondValues = new ArrayList();
        object error = sprᩚ.ᜀ(mrd, firstArray, secondArray, firstValues, secondValues);
        if (error != null)
        {
            return error;
        }
        if (firstValues.Count >= 2)
        {
            return atg.ᜀ(firstValues, secondValues);
        }
        return bfq.ᜀ;
    }

    private object EvaluateVectorPair(wu node, abp environment)
    {
        wu firstArgument = (wu)node.ᜃ()[0];
        double[] first = EvaluateToVector(firstArgument, environment);
        if (first == null)
        {
            return null;
        }
        wu secondArgument = (wu)node.ᜃ()[1];
        double[] second = EvaluateToVector(secondArgument, environment);
        if (second == null)
        {
            return null;
        }
        // Vectors of different lengths give bfq.ᜂ, so atg.ᜀ is only called with equal lengths.
        if (first.Length != second.Length)
        {
            return bfq.ᜂ;
        }
        return atg.ᜀ(first, second);
    }

    private object EvaluateBinary(wu node, abp environment)
    {
        // Evaluates both arguments in order before spr⃑.ᜁ receives them. Null and bfq values are
        // not filtered here.
        object first = ឫ((wu)node.ᜃ()[0], environment);
        object second = ឫ((wu)node.ᜃ()[1], environment);
        return spr⃑.ᜁ(first, second, mrd.ᜧ());
    }
}
