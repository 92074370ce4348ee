/*
 * Evaluates the argument nodes of spreadsheet formula functions and turns each into a result
 * value: a number, a bool, an error code, an array or a mask matrix. Each method reads one or two
 * child nodes through EvaluateOperand2 and passes error values through or tests them by kind.
 * Arrays arrive as arrays of rows, and some methods work on the first element of each row.
 * ResolveFunction and IsReferenceToken also look at the node's name or its first token byte to
 * choose a case. The static functionCodes table is filled on the first ResolveFunction call and is
 * then shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Maps the eight decoded function names to the case numbers 0–7 in ResolveFunction. It stays
    /// null until the first lookup fills it.
    /// </summary>
    private static Dictionary<string, int> functionCodes;

    /// <summary>
    /// A non-array first operand never reaches Aggregator and always yields an error. An array
    /// operand gives x from its first element and a list of numbers from the rest, and both go to
    /// Aggregator.Compute. For example, {{5},{1},{2},{"a"}} gives x = 5 and the list [1, 2],
    /// because the string is skipped.
    /// </summary>
    private object EvaluateAggregate(FormulaNode A_0, EvaluationContext A_1)
    {
        object b = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
        if (!(b is Array))
        {
            if (b is ErrorValue)
            {
                return b;
            }
            if (!(b is double))
            {
                return ErrorValue.Value;
            }
            if (A_0.GetChildren().Count <= 1)
            {
                return ErrorValue.Number;
            }
            object second = EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1);
            if (!(second is double))
            {
                if (second is ErrorValue)
                {
                    return second;
                }
                return ErrorValue.Value;
            }
            // Tests whether second is at most about -1. Such values give Value, and any other
            // number gives Number.
            if ((double)second + 1.0 <= double.Epsilon)
            {
                return ErrorValue.Value;
            }
            return ErrorValue.Number;
        }
        Array args = (Array)b;
        object arg = args.GetValue(0);
        if (!(arg is Array))
        {
            return ErrorValue.Number;
        }
        // The first element of the first row becomes x. A result that is not a double, such as an
        // error, is returned as the function's value.
        object y = ValueConverter.ToNumber(((Array)arg).GetValue(0), Engine.GetSettings().IsDate1904());
        if (!(y is double))
        {
            return y;
        }
        double x = (double)y;
        ArrayList list = new ArrayList();
        // With a single row, the values after its first element make up the list. Nulls are
        // skipped, and the first value that does not convert to a double ends the call with that
        // result.
        if (args.Length <= 1)
        {
            args = (Array)args.GetValue(0);
            for (int j = 1; j < args.Length; j++)
            {
                arg = args.GetValue(j);
                if (arg == null)
                {
                    continue;
                }
                arg = ValueConverter.ToNumber(arg, Engine.GetSettings().IsDate1904());
                if (!(arg is double))
                {
                    return arg;
                }
                list.Add(arg);
            }
        }
        else
        {
            // With several rows, only the first element of each later row is used. Rows that are
            // not arrays and null elements are skipped, and errors are returned at once. Doubles
            // are kept, DateTimes become serial dates, and other types are dropped silently.
            for (int i = 1; i < args.Length; i++)
            {
                arg = args.GetValue(i);
                if (!(arg is Array))
                {
                    continue;
                }
                object value = ((Array)arg).GetValue(0);
                if (value == null)
                {
                    continue;
                }
                if (value is ErrorValue)
                {
                    return value;
                }
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Double:
                        list.Add(value);
                        break;
                    case TypeCode.DateTime:
                        list.Add(DateConverter.ToSerialDate((DateTime)value, Engine.GetSettings().IsDate1904()));
                        break;
                }
            }
        }
        if (list.Count < 1)
        {
            return ErrorValue.Number;
        }
        double[] array2 = (double[])list.ToArray(typeof(double));
        // Stays 0.1 unless the second child evaluates to a double. That child is evaluated again
        // here, separately from any earlier use.
        double num = 0.1;
        if (A_0.GetChildren().Count > 1)
        {
            object significance = EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1);
            if (significance is double)
            {
                num = (double)significance;
            }
        }
        Aggregator obj = new Aggregator();
        return obj.Compute(x, array2, num);
    }

    /// <summary>
    /// For a scalar operand, an error gives true unless its kind is None, and any other scalar
    /// gives false. An array operand gives a jagged matrix of the same shape, where true marks the
    /// seven listed error kinds. Empty counts as true only at the scalar level.
    /// </summary>
    private object BuildMaskMatrix(FormulaNode A_0, EvaluationContext A_1)
    {
        object b = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
        if (b is ErrorValue)
        {
            switch ((ErrorValue)b)
            {
                case ErrorValue.None:
                    return false;
                case ErrorValue.Null:
                case ErrorValue.NotAvailable:
                case ErrorValue.DivisionByZero:
                case ErrorValue.Reference:
                case ErrorValue.Number:
                case ErrorValue.Name:
                case ErrorValue.Empty:
                case ErrorValue.Value:
                    return true;
            }
            return false;
        }
        if (!(b is Array))
        {
            return false;
        }
        Array array = (Array)b;
        object obj = array.GetValue(0);
        object[][] array2 = new object[array.Length][];
        // A flat array counts as a single column. For example, {1, #N/A} becomes {{false},
        // {true}}.
        if (!(obj is Array))
        {
            for (int i = 0; i < array.Length; i++)
            {
                array2[i] = new object[1];
                obj = array.GetValue(i);
                array2[i][0] = false;
                if (obj is ErrorValue)
                {
                    switch ((ErrorValue)obj)
                    {
                        case ErrorValue.Null:
                        case ErrorValue.NotAvailable:
                        case ErrorValue.DivisionByZero:
                        case ErrorValue.Reference:
                        case ErrorValue.Number:
                        case ErrorValue.Name:
                        case ErrorValue.Value:
                            array2[i][0] = true;
                            break;
                    }
                }
            }
            return array2;
        }
        // The width of every row comes from the first row. A null row is filled with false across
        // that width.
        int j = ((Array)obj).Length;
        for (int l = 0; l < array.Length; l++)
        {
            array2[l] = new object[j];
            obj = array.GetValue(l);
            if (obj != null)
            {
                Array array3 = (Array)obj;
                for (int k = 0; k < array3.Length; k++)
                {
                    object value = array3.GetValue(k);
                    array2[l][k] = false;
                    if (value is ErrorValue)
                    {
                        switch ((ErrorValue)value)
                        {
                            case ErrorValue.Null:
                            case ErrorValue.NotAvailable:
                            case ErrorValue.DivisionByZero:
                            case ErrorValue.Reference:
                            case ErrorValue.Number:
                            case ErrorValue.Name:
                            case ErrorValue.Value:
                                array2[l][k] = true;
                                break;
                        }
                    }
                }
            }
            else
            {
                for (int m = 0; m < j; m++)
                {
                    array2[l][m] = false;
                }
            }
        }
        return array2;
    }

    /// <summary>
    /// The second child is evaluated only when the first result is one of the seven listed error
    /// kinds. Any other value, including Empty and None errors, is returned unchanged.
    /// </summary>
    private object SelectBranch(FormulaNode A_0, EvaluationContext A_1)
    {
        object b = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
        if (b is ErrorValue)
        {
            switch ((ErrorValue)b)
            {
                case ErrorValue.Null:
                case ErrorValue.NotAvailable:
                case ErrorValue.DivisionByZero:
                case ErrorValue.Reference:
                case ErrorValue.Number:
                case ErrorValue.Name:
                case ErrorValue.Value:
                    return EvaluateOperand2((FormulaNode)A_0.GetChildren()[1], A_1);
            }
        }
        return b;
    }

    /// <summary>
    /// Gives true for any array and for six error kinds. NotAvailable and every other scalar give
    /// false.
    /// </summary>
    private object IsArrayLike(FormulaNode A_0, EvaluationContext A_1)
    {
        object b = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
        if (b is Array)
        {
            return true;
        }
        if (b is ErrorValue)
        {
            switch ((ErrorValue)b)
            {
                case ErrorValue.Null:
                case ErrorValue.DivisionByZero:
                case ErrorValue.Reference:
                case ErrorValue.Number:
                case ErrorValue.Name:
                case ErrorValue.Value:
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gives true only for the NotAvailable error, so every other error kind and every non-error
    /// value give false.
    /// </summary>
    private object IsErrorResult(FormulaNode A_0, EvaluationContext A_1)
    {
        object b = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
        if (b is ErrorValue)
        {
            return (ErrorValue)b == ErrorValue.NotAvailable;
        }
        return false;
    }

    /// <summary>
    /// Arrays go to ArrayValues.ContainsNumber. A scalar counts only when it is a double or a
    /// DateTime, so strings and bools give false.
    /// </summary>
    private object IsNumericLike(FormulaNode A_0, EvaluationContext A_1)
    {
        object value = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
        if (value == null)
        {
            return false;
        }
        if (value is Array)
        {
            return ArrayValues.ContainsNumber(value);
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
            case TypeCode.DateTime:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Needs the first child to carry at least one token byte.
    /// </summary>
    private object CountOrOne(FormulaNode A_0, EvaluationContext A_1)
    {
        FormulaNode wn = (FormulaNode)A_0.GetChildren()[0];
        byte b = wn.GetTokenBytes()[0];
        if (b == 17)
        {
            return EvaluateOperand2(wn, A_1);
        }
        if (b == 21)
        {
            // Returns the child count as a boxed int, while the fallback below returns the double
            // 1.0.
            return wn.GetChildren().Count;
        }
        return 1.0;
    }

    private object ResolveFunction(FormulaNode A_0, EvaluationContext A_1)
    {
        FormulaNode wn = (FormulaNode)A_0.GetChildren()[0];
        // The operand is evaluated before the name check, so a node without a name still has its
        // child evaluated before the method returns null.
        object value = EvaluateOperand2(wn, A_1);
        string name = A_0.GetName();
        if (name == null)
        {
            return null;
        }
        // Filled on first use and never rebuilt, so later calls only look names up.
        if (functionCodes == null)
        {
            functionCodes = new Dictionary<string, int>(8)
            {
                { RecordTableEnumerator.DecodeString("", 11), 0 },
                { RecordTableEnumerator.DecodeString("", 11), 1 },
                { RecordTableEnumerator.DecodeString("", 11), 2 },
                { RecordTableEnumerator.DecodeString("", 11), 3 },
                { RecordTableEnumerator.DecodeString("", 11), 4 },
                { RecordTableEnumerator.DecodeString("", 11), 5 },
                { RecordTableEnumerator.DecodeString("", 11), 6 },
                { RecordTableEnumerator.DecodeString("", 11), 7 }
            };
        }
        int value2;
        if (functionCodes.TryGetValue(name, out value2))
        {
            switch (value2)
            {
                // Errors pass through, and any other value tests whether it is a bool.
                case 0:
                    if (value is ErrorValue)
                    {
                        return value;
                    }
                    return value is bool;
                case 1:
                    return InfoFunctions.ToInvertedBoolMask(value);
                case 2:
                    return InfoFunctions.ToBoolMask(value);
                case 3:
                    // Cases 3, 4 and 6 pass the 1904 date setting on, so date values convert with
                    // the workbook's epoch.
                    return InfoFunctions.IsEven(value, Engine.GetSettings().IsDate1904());
                case 4:
                    return InfoFunctions.IsOdd(value, Engine.GetSettings().IsDate1904());
                case 5:
                    return InfoFunctions.GetKindWeight(value);
                case 6:
                    return InfoFunctions.ConvertElement(value, Engine.GetSettings().IsDate1904());
                case 7:
                    return InfoFunctions.GetElementWeight(value);
            }
        }
        // An unknown name, like a null name, yields null rather than an error value.
        return null;
    }

    private object IsReferenceToken(FormulaNode A_0, EvaluationContext A_1)
    {
        FormulaNode wn = (FormulaNode)A_0.GetChildren()[0];
        byte[] tokens = wn.GetTokenBytes();
        // A node with no tokens is judged by its evaluated value. A CellRange counts as true, null
        // as false, and any other value by comparing the node name with a decoded constant.
        if (tokens == null || tokens.Length == 0)
        {
            object value = EvaluateOperand2(wn, A_1);
            if (value == null)
            {
                return false;
            }
            if (value is string)
            {
                return wn.GetName() == RecordTableEnumerator.DecodeString("", 3);
            }
            if (value is CellRange)
            {
                return true;
            }
            return wn.GetName() == RecordTableEnumerator.DecodeString("", 3);
        }
        byte b = tokens[0];
        // The first token byte settles most cases directly. Byte values outside all three groups
        // are evaluated and must produce a CellRange.
        switch (b)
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
                // Bytes 1–2 hold a one-based index into the name registry, hence num - 1. The
                // result is true when that entry has reference bounds, and an empty registry gives
                // false.
                if (Engine.GetNameRegistry().GetNames().Count != 0)
                {
                    ushort num = BitConverter.ToUInt16(tokens, 1);
                    Cell cell = Engine.GetNameRegistry().GetNames().GetItem(num - 1);
                    return cell.GetReferenceBounds(0, 0, false) != null;
                }
                return false;
        }
        object obj = EvaluateOperand2(wn, A_1);
        return obj is CellRange;
    }

    /// <summary>
    /// Only a null operand counts as empty, so an empty string or zero gives false.
    /// </summary>
    private object IsEmptyArgument(FormulaNode A_0, EvaluationContext A_1)
    {
        object obj = EvaluateOperand2((FormulaNode)A_0.GetChildren()[0], A_1);
        if (obj == null)
        {
            return true;
        }
        return false;
    }
}
