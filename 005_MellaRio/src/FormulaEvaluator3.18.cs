/*
 * Four aggregate evaluators find the largest or smallest number among a formula node's arguments,
 * evaluating each child against the current cell through EvaluateOperand. Each one throws a
 * FormulaException when the node has no children or more than 30, returns the first ErrorValue it
 * meets, walks array results as an array of row arrays, and returns 0 when nothing was counted.
 * CalculateMax and CalculateMin count only boxed doubles inside arrays and filter direct arguments
 * by type and by the child's first data byte. The Converted pair instead pass every value through
 * ValueConverter.amju and treat any non-error result as a double.
 */
using System;



using System.Data;







using System.Drawing.Drawing2D;

using System.Drawing.Imaging;




using System.Net.NetworkInformation;

using System.Windows.Forms;

using System.Web;


using System.Xml.Resolvers;


using LanvoDex;

using Spire.License;

using LanvoDex.Graphics;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns the largest counted argument value, an ErrorValue from an argument or a string
    /// check, or 0 when no argument contributed a number.
    /// </summary>
    private object CalculateMax(RecordNode node, Cell4 cell)
    {
        // The argument count must be between 1 and 30, and a null child list counts as zero; the
        // exception message includes the cell's FormatPosition.
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 30)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + cell.FormatPosition());

        double result = 0d;
        // isFirst lets the first counted value seed result whatever its sign, so a lone -5 returns
        // -5 rather than losing to the initial 0.
        bool isFirst = true;
        for (int index = 0; index < node.Children.Count; index++)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object value = EvaluateOperand(child, cell);
            // A null operand counts for nothing and does not clear isFirst.
            if (value == null)
                continue;
            // An error ends the scan at once, even if earlier arguments already produced a
            // maximum.
            if (value is ErrorValue)
                return value;
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    // Each element of the outer array is cast to System.Array, so the operand is
                    // expected to be an array of row arrays, and a null row is skipped.
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        // Inside arrays only boxed doubles count; booleans, strings, dates and
                        // nulls in a range are ignored without raising an error.
                        if (item == null || !(item is double))
                            continue;
                        double itemNumber = (double)item;
                        // Example: arguments 4, then an array whose rows are {7, "x"} and {null},
                        // then 2 give 4, then 7 (the "x" and null are skipped), and 2 does not
                        // beat 7, so the result is 7.
                        if (isFirst || itemNumber > result)
                            result = itemNumber;
                        isFirst = false;
                    }
                }
                continue;
            }

            // Direct arguments are dispatched on their runtime type code, and any type not listed
            // below is skipped.
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            double number;
            switch (typeCode)
            {
                case System.TypeCode.Boolean:
                    // A boolean counts only when the child has data and its first byte is in 9 to
                    // 14 or is 29, 33 or 34; otherwise it is ignored like a blank. True counts as
                    // 1 and false as 0.
                    if (child.Data == null)
                        continue;
                    byte token = child.Data[0];
                    if ((token < 9 || token > 14) && token != 29 && token != 33 && token != 34)
                        continue;
                    number = (bool)value ? 1d : 0d;
                    break;
                case System.TypeCode.Double:
                    number = (double)value;
                    break;
                case System.TypeCode.DateTime:
                    // A DateTime is turned into a number by DateConverter.avgo using the value
                    // from ApplicationContext.afok().zqz(), and the result is cast to double
                    // before comparing.
                    number = (double)DateConverter.avgo((System.DateTime)value, ApplicationContext.afok().zqz());
                    break;
                case System.TypeCode.String:
                    // A string argument yields ErrorValue.Value only when the child's first data
                    // byte is 23; any other string is skipped.
                    if (child.Data != null && child.Data[0] == 23)
                        return ErrorValue.Value;
                    continue;
                default:
                    continue;
            }
            if (isFirst || number > result)
                result = number;
            isFirst = false;
        }
        // If every argument was null, skipped or an array with no doubles, isFirst is still true
        // and the method returns 0.
        return isFirst ? 0d : result;
    }

    /// <summary>
    /// Mirrors CalculateMax step for step, including the 1 to 30 argument rule, error propagation
    /// and type filtering, but keeps the smallest value.
    /// </summary>
    private object CalculateMin(RecordNode node, Cell4 cell)
    {
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 30)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + cell.FormatPosition());

        double result = 0d;
        bool isFirst = true;
        for (int index = 0; index < node.Children.Count; index++)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object value = EvaluateOperand(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue)
                return value;
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        if (item == null || !(item is double))
                            continue;
                        double itemNumber = (double)item;
                        // With only the less-than test, the initial 0 never wins over real data:
                        // items 3 and 8 return 3, not 0.
                        if (isFirst || itemNumber < result)
                            result = itemNumber;
                        isFirst = false;
                    }
                }
                continue;
            }

            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            double number;
            switch (typeCode)
            {
                case System.TypeCode.Boolean:
                    if (child.Data == null)
                        continue;
                    byte token = child.Data[0];
                    // Uses the same first-byte rule as CalculateMax, so the two functions count
                    // and skip the same booleans.
                    if ((token < 9 || token > 14) && token != 29 && token != 33 && token != 34)
                        continue;
                    number = (bool)value ? 1d : 0d;
                    break;
                case System.TypeCode.Double:
                    number = (double)value;
                    break;
                case System.TypeCode.DateTime:
                    number = (double)DateConverter.avgo((System.DateTime)value, ApplicationContext.afok().zqz());
                    break;
                case System.TypeCode.String:
                    if (child.Data != null && child.Data[0] == 23)
                        return ErrorValue.Value;
                    continue;
                default:
                    continue;
            }
            // Example: direct arguments -3 and 5 give -3, because isFirst seeds result with -3 and
            // 5 is not smaller.
            if (isFirst || number < result)
                result = number;
            isFirst = false;
        }
        // An argument list that contributed nothing returns 0, the same fallback as CalculateMax.
        return isFirst ? 0d : result;
    }

    /// <summary>
    /// Unlike CalculateMax, this version does not filter by type: every array item and every direct
    /// argument is passed through ValueConverter.amju, so the result depends on what that
    /// conversion accepts.
    /// </summary>
    private object CalculateConvertedMax(RecordNode node, Cell4 cell)
    {
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 30)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.FormatPosition());

        double result = 0d;
        bool isFirst = true;
        for (int index = 0; index < node.Children.Count; index++)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object value = EvaluateOperand(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue)
                return value;
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        // Array items go to the converter even when null or non-numeric, so text
                        // or booleans inside a range affect the result here instead of being
                        // skipped.
                        item = ValueConverter.amju(item, ApplicationContext.afok().zqz());
                        if (item is ErrorValue)
                            return item;
                        // The cast relies on the converter returning either an ErrorValue, handled
                        // just above, or a boxed double.
                        double itemNumber = (double)item;
                        if (isFirst || itemNumber > result)
                            result = itemNumber;
                        isFirst = false;
                    }
                }
                continue;
            }

            // Direct arguments go through the same conversion, so no Data byte check applies to
            // them in this method.
            value = ValueConverter.amju(value, ApplicationContext.afok().zqz());
            if (value is ErrorValue)
                return value;
            double number = (double)value;
            if (isFirst || number > result)
                result = number;
            isFirst = false;
        }
        // The 0 fallback applies only when every argument was null, because any other value is
        // either converted and counted or ends the call with an error.
        return isFirst ? 0d : result;
    }

    /// <summary>
    /// Mirrors CalculateConvertedMax, but keeps the smallest converted value.
    /// </summary>
    private object CalculateConvertedMin(RecordNode node, Cell4 cell)
    {
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 30)
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + cell.FormatPosition());

        double result = 0d;
        bool isFirst = true;
        for (int index = 0; index < node.Children.Count; index++)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object value = EvaluateOperand(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue)
                return value;
            if (value is System.Array)
            {
                System.Array rows = (System.Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                {
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    if (row == null)
                        continue;
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object item = row.GetValue(columnIndex);
                        // Each array item is converted with the same context value as in
                        // CalculateConvertedMax, and the first ErrorValue returns immediately.
                        item = ValueConverter.amju(item, ApplicationContext.afok().zqz());
                        if (item is ErrorValue)
                            return item;
                        double itemNumber = (double)item;
                        if (isFirst || itemNumber < result)
                            result = itemNumber;
                        isFirst = false;
                    }
                }
                continue;
            }

            // A converted value that is an ErrorValue ends the whole call, even after earlier
            // arguments were counted.
            value = ValueConverter.amju(value, ApplicationContext.afok().zqz());
            if (value is ErrorValue)
                return value;
            double number = (double)value;
            if (isFirst || number < result)
                result = number;
            isFirst = false;
        }
        // With no counted values the result is 0; otherwise it is the smallest converted number
        // seen.
        return isFirst ? 0d : result;
    }
}
