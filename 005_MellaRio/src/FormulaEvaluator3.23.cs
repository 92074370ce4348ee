/*
 * Evaluates the arguments of individual formula nodes and returns a result object: a double, a
 * boolean, an int, a passed-through operand, or an ErrorValue. Each method reads the node's child
 * RecordNodes in order through EvaluateOperand with the current cell. Numeric inputs go through
 * ValueConverter.ToNumber or DateConverter using the workbook's IsDate1904 flag, so date serials
 * follow the active date system. Failures are returned as ErrorValue objects instead of being
 * thrown, and the only exception caught is a date parse failure.
 */
using System;
internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Needs at least four children, with a fifth and sixth optional. Each argument is converted to
    /// a number, and the first conversion result that is not a double is returned unchanged.
    /// </summary>
    private object EvaluateNumericArguments2(RecordNode node, Cell4 cell)
    {
        double first;
        double second;
        double third;
        double fourth;
        double fifth;
        double sixth;
        int count = node.Children.Count;
        object value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.GetWorkbook().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        first = (double)value;
        value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.GetWorkbook().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        second = (double)value;
        value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.GetWorkbook().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        third = (double)value;
        // The second and third values are validated before the fourth argument is evaluated. For
        // second = 0.5, or second = 5 with third = 3, the method returns Number even when the
        // fourth argument would be an error.
        if (second < 1.0)
        {
            return ErrorValue.Number;
        }
        if (second > third)
        {
            return ErrorValue.Number;
        }
        value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.GetWorkbook().IsDate1904());
        if (!(value is double))
        {
            return value;
        }
        fourth = (double)value;
        // Missing optional arguments default to 0. Because the sixth is read only inside the
        // fifth's branch, a node with five children leaves sixth at 0.
        fifth = 0.0;
        sixth = 0.0;
        if (count > 4)
        {
            value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[4], cell), ApplicationContext.GetWorkbook().IsDate1904());
            if (!(value is double))
            {
                return value;
            }
            fifth = (double)value;
            if (count > 5)
            {
                value = ValueConverter.ToNumber(EvaluateOperand((RecordNode)node.Children[5], cell), ApplicationContext.GetWorkbook().IsDate1904());
                if (!(value is double))
                {
                    return value;
                }
                sixth = (double)value;
            }
        }
        // Only a negative sixth value is rejected, so the default of 0 always passes.
        if (sixth < 0.0)
        {
            return ErrorValue.Number;
        }
        return FinancialFunctions.ComputeAnnuityRemainder(first, second, third, fourth, fifth, sixth);
    }
    /// <summary>
    /// Takes a first value plus a list of later numbers from the first argument, and an optional
    /// numeric second argument that defaults to 0.1, then hands them to SeriesEvaluator. A first
    /// argument that is not an array never reaches the calculation and always ends in an error.
    /// </summary>
    private object EvaluateArrayArguments2(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (!(value is System.Array))
        {
            if (value is ErrorValue)
            {
                return value;
            }
            if (!(value is double))
            {
                return ErrorValue.Value;
            }
            if (node.Children.Count <= 1)
            {
                return ErrorValue.Number;
            }
            argument = (RecordNode)node.Children[1];
            value = EvaluateOperand(argument, cell);
            if (!(value is double))
            {
                if (value is ErrorValue)
                {
                    return value;
                }
                return ErrorValue.Value;
            }
            // For a scalar first argument, a second value whose sum with 1 exceeds double.Epsilon
            // gives Number, and anything else gives Value. For example, 0.1 gives Number and -1
            // gives Value.
            if (!((double)value + 1.0 <= double.Epsilon))
            {
                return ErrorValue.Number;
            }
            return ErrorValue.Value;
        }
        System.Array rows = (System.Array)value;
        // The array is treated as a set of rows, each itself an array. The first element of row 0
        // becomes firstValue, and a row 0 that is not an array gives Number.
        object item = rows.GetValue(0);
        if (!(item is System.Array))
        {
            return ErrorValue.Number;
        }
        object converted = ValueConverter.ToNumber(((System.Array)item).GetValue(0), ApplicationContext.GetWorkbook().IsDate1904());
        if (!(converted is double))
        {
            return converted;
        }
        double firstValue = (double)converted;
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        if (rows.Length <= 1)
        {
            // For a single row, rows is replaced by that row, so the loop walks its columns from
            // index 1 and skips firstValue. Nulls are skipped, and any element that does not
            // convert to a double is returned as the result.
            rows = (System.Array)rows.GetValue(0);
            for (int index = 1; index < rows.Length; index++)
            {
                item = rows.GetValue(index);
                if (item == null)
                {
                    continue;
                }
                item = ValueConverter.ToNumber(item, ApplicationContext.GetWorkbook().IsDate1904());
                if (!(item is double))
                {
                    return item;
                }
                values.Add(item);
            }
        }
        else
        {
            // For several rows, only column 0 of each later row is used. Rows that are not arrays
            // and null cells are skipped, and errors are returned. Doubles are kept, DateTimes
            // become serial numbers, and every other type is silently dropped. For example,
            // [[-100],[30],["x"],[80]] gives firstValue -100 and values [30, 80].
            for (int index = 1; index < rows.Length; index++)
            {
                item = rows.GetValue(index);
                if (!(item is System.Array))
                {
                    continue;
                }
                object element = ((System.Array)item).GetValue(0);
                if (element == null)
                {
                    continue;
                }
                if (element is ErrorValue)
                {
                    return element;
                }
                switch (System.Type.GetTypeCode(element.GetType()))
                {
                case System.TypeCode.Double:
                    values.Add(element);
                    break;
                case System.TypeCode.DateTime:
                    values.Add(DateConverter.ToSerialNumber((System.DateTime)element, ApplicationContext.GetWorkbook().IsDate1904()));
                    break;
                }
            }
        }
        if (values.Count < 1)
        {
            return ErrorValue.Number;
        }
        double[] numbers = (double[])values.ToArray(typeof(double));
        double guess = 0.1;
        // A second argument that is not a double, including an error, is ignored and the 0.1
        // default stays.
        if (node.Children.Count > 1)
        {
            argument = (RecordNode)node.Children[1];
            value = EvaluateOperand(argument, cell);
            if (value is double)
            {
                guess = (double)value;
            }
        }
        return new SeriesEvaluator().Calculate(firstValue, numbers, guess);
    }
    /// <summary>
    /// An error operand is passed to FormulaParser4.IsValueToken, and a jagged object[][] is mapped
    /// by ToBoolMatrix. Every other value, including arrays of any other shape, yields false.
    /// </summary>
    private object EvaluateMatrixArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value is ErrorValue)
        {
            return FormulaParser4.IsValueToken((ErrorValue)value);
        }
        if (value is object[][])
        {
            return FormulaParser4.ToBoolMatrix((object[][])value);
        }
        return false;
    }
    /// <summary>
    /// Returns the first argument unless it is one of the seven listed errors. Only in that case is
    /// the second child evaluated, and its value is returned.
    /// </summary>
    private object EvaluateSelectedArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (!(value is ErrorValue))
        {
            return value;
        }
        switch ((ErrorValue)value)
        {
        case ErrorValue.Null:
        case ErrorValue.NotAvailable:
        case ErrorValue.Reference:
        case ErrorValue.Name:
        case ErrorValue.Number:
        case ErrorValue.DivideByZero:
        case ErrorValue.Value:
            argument = (RecordNode)node.Children[1];
            return EvaluateOperand(argument, cell);
        // None, Empty and any unlisted ErrorValue come back unchanged, without touching the second
        // child.
        case ErrorValue.None:
        case ErrorValue.Empty:
            return value;
        }
        return value;
    }
    /// <summary>
    /// Returns true for any System.Array and for the six listed errors. It returns false for
    /// NotAvailable, None, Empty, unlisted errors and every non-error scalar, including numbers.
    /// </summary>
    private object IsArrayOrNumericArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value is System.Array)
        {
            return true;
        }
        if (!(value is ErrorValue))
        {
            return false;
        }
        switch ((ErrorValue)value)
        {
        case ErrorValue.Null:
        case ErrorValue.Reference:
        case ErrorValue.Name:
        case ErrorValue.Number:
        case ErrorValue.DivideByZero:
        case ErrorValue.Value:
            return true;
        case ErrorValue.None:
        case ErrorValue.NotAvailable:
        case ErrorValue.Empty:
            return false;
        }
        return false;
    }
    /// <summary>
    /// Returns true only when the argument evaluates to ErrorValue.NotAvailable.
    /// </summary>
    private object IsValueTwo(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value is ErrorValue)
        {
            return (ErrorValue)value == ErrorValue.NotAvailable;
        }
        return false;
    }
    /// <summary>
    /// Null is false and arrays are delegated to NestedArrayZalnenor.MarkNonNumericNested. Among
    /// scalars only Double and DateTime count as true, and Decimal falls into the default false.
    /// </summary>
    private object IsNonTextArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value == null)
        {
            return false;
        }
        if (value is System.Array)
        {
            return NestedArrayZalnenor.MarkNonNumericNested(value);
        }
        switch (System.Type.GetTypeCode(value.GetType()))
        {
        case System.TypeCode.Double:
        case System.TypeCode.DateTime:
            return true;
        case System.TypeCode.Decimal:
        default:
            return false;
        }
    }
    /// <summary>
    /// Reads the first byte of the first argument's token data, so Data must be non-empty. One
    /// token value evaluates the argument and returns its value, and another returns the child
    /// count as an int, not a double. Every other token returns 1.0.
    /// </summary>
    private object GetArgumentCount(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        byte token = argument.Data[0];
        if (token == 17)
        {
            return EvaluateOperand(argument, cell);
        }
        if (token == 21)
        {
            return argument.Children.Count;
        }
        return 1.0;
    }
    /// <summary>
    /// The argument is evaluated before the node name is checked, so evaluation happens even when
    /// the result is null.
    /// </summary>
    private object LookupStringArgument(RecordNode node, Cell4 cell)
    {
        string text;
        int kind;
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if ((text = node.Name) == null)
        {
            return null;
        }
        // The name-to-kind table is built once and stored in the shared static
        // LookupTables.StringArgumentFunctions. Later calls reuse it, and a name absent from it
        // returns null.
        if (LookupTables.StringArgumentFunctions == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
            dictionary.Add("", 0);
            dictionary.Add("", 1);
            dictionary.Add("", 2);
            dictionary.Add("", 3);
            dictionary.Add("", 4);
            dictionary.Add("", 5);
            dictionary.Add("", 6);
            dictionary.Add("", 7);
            LookupTables.StringArgumentFunctions = dictionary;
        }
        if (!LookupTables.StringArgumentFunctions.TryGetValue(text, out kind))
        {
            return null;
        }
        switch (kind)
        {
        case 0:
            // Kind 0 passes errors through, treats null as false and is true only for a boolean.
            if (value is ErrorValue)
            {
                return value;
            }
            if (value == null)
            {
                return false;
            }
            return value is bool;
        case 1:
            // The other kinds delegate to ValueOperations, and the numeric ones receive the
            // workbook's date-system flag.
            return ValueOperations.HasNestedNullElement(value);
        case 2:
            return ValueOperations.IsNestedNonNull(value);
        case 3:
            return ValueOperations.IsEvenValue(value, ApplicationContext.GetWorkbook().IsDate1904());
        case 4:
            return ValueOperations.IsEven(value, ApplicationContext.GetWorkbook().IsDate1904());
        case 5:
            return ValueOperations.GetKindCode(value);
        case 6:
            return ValueOperations.ToDoubleValue(value, ApplicationContext.GetWorkbook().IsDate1904());
        case 7:
            return ValueOperations.GetBitWidth(value);
        }
        return null;
    }
    /// <summary>
    /// Classifies the first argument by the first byte of its token data. Tokens in the first group
    /// are always true and tokens in the second group are always false, without evaluating the
    /// argument.
    /// </summary>
    private object IsReferenceArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        byte[] data = argument.Data;
        if (data != null && data.Length != 0)
        {
            byte token = data[0];
            switch (token)
            {
            case 36:
            case 37:
            case 44:
            case 45:
            case 58:
            case 59:
            case 68:
            case 69:
            case 76:
            case 77:
            case 90:
            case 91:
            case 100:
            case 101:
            case 108:
            case 109:
            case 122:
            case 123:
                return true;
            case 22:
            case 23:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 64:
            case 96:
                return false;
            case 35:
            case 67:
            case 99:
            {
                // For these tokens, bytes 1 and 2 hold a 1-based defined-name index, hence index -
                // 1. The result is false when the workbook has no names or the name's GetRange(0,
                // 0, false) is null.
                if (ApplicationContext.GetWorkbookData().GetNames().Count == 0)
                {
                    return false;
                }
                ushort index = System.BitConverter.ToUInt16(argument.Data, 1);
                CellReference4 reference = ApplicationContext.GetWorkbookData().GetNames().GetNameAt(index - 1);
                if (reference.GetRange(0, 0, false) == null)
                {
                    return false;
                }
                return true;
            }
            default:
            {
                // Any other token is evaluated, and only a CellBounds result counts as true.
                object evaluated = EvaluateOperand(argument, cell);
                if (evaluated == null)
                {
                    return false;
                }
                return evaluated is CellBounds;
            }
            }
        }
        // With no token data the argument is evaluated. Null gives false and CellBounds gives
        // true, while strings and other values depend on the argument's Name.
        object value = EvaluateOperand(argument, cell);
        if (value == null)
        {
            return false;
        }
        if (value is string)
        {
            return argument.Name == "";
        }
        if (value is CellBounds)
        {
            return true;
        }
        return argument.Name == "";
    }
    /// <summary>
    /// Returns true only when the argument evaluates to null, and false for everything else,
    /// including errors.
    /// </summary>
    private object IsNullArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value != null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Null input gives 0.0 and errors pass through. Any non-string gives Value, so a number or
    /// DateTime is rejected rather than converted.
    /// </summary>
    private object EvaluateDateArgument(RecordNode node, Cell4 cell)
    {
        RecordNode argument = (RecordNode)node.Children[0];
        object value = EvaluateOperand(argument, cell);
        if (value == null)
        {
            return 0.0;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        if (System.Type.GetTypeCode(value.GetType()) != System.TypeCode.String)
        {
            return ErrorValue.Value;
        }
        string text = (string)value;
        object result;
        try
        {
            // DateTime.Parse uses the current culture. Its failure lands in the catch and becomes
            // Value instead of propagating.
            System.DateTime dateTime = System.DateTime.Parse(text);
            // Floor drops the time of day, so a parsed instant at 18:00 with serial n.75 yields n.
            // A serial of zero or below gives Value.
            double d = System.Math.Floor(DateConverter.ToSerialNumber(dateTime, ApplicationContext.GetWorkbook().IsDate1904()));
            if (d > 0.0)
            {
                result = d;
            }
            else
            {
                result = ErrorValue.Value;
            }
        }
        catch
        {
            result = ErrorValue.Value;
        }
        return result;
    }
}
