/*
 * Evaluates three kinds of formula node: calls on numeric arrays, chosen through a cached
 * name-to-index table; a call whose first four arguments and optional fifth are turned into
 * numbers for FinancialFunctions; and operator nodes whose operands are references, ranges or
 * names. Each path evaluates child nodes, converts the values with ValueConverter using the
 * workbook culture, and returns the first FormulaError it meets instead of computing a result. A
 * null result means this code did not handle the node. FunctionLookup.Indices is filled on first
 * use and shared by later calls.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaCalculator
{
    /// <summary>
    /// Every one of the first argumentCount children is converted to a double array before the
    /// function name is read. The function cases then cast those entries back to double[]. A null
    /// name or a name missing from the table returns null.
    /// </summary>
    private object EvaluateArrayFunction(FormulaNode node, EvaluationContext context, int argumentCount)
    {
        // This one key is passed to RecordTableEnumerator.Decode for all eleven table entries.
        int key = 3;
        object[] arrays = new object[argumentCount];

        for (int index = 0; index < argumentCount; index++)
        {
            FormulaNode argument = (FormulaNode)node.GetChildren()[index];
            object value = EvaluateNode(argument, context);
            // If a conversion fails it returns a FormulaError, which ends the loop at once, so the
            // arguments after the failing one are never evaluated.
            value = ValueConverter.ToDoubleArray(value, context, mrd.GetWorkbook().GetCulture(), true);
            if (value is FormulaError)
            {
                return value;
            }
            arrays[index] = value;
        }

        // The name is read only after every argument has been converted, so an argument error
        // takes priority over an unknown or missing name.
        string functionName = node.GetFunctionName();
        if (functionName == null)
        {
            return null;
        }

        // The table is built lazily and stored in FunctionLookup.Indices for reuse. Its values 0
        // through 10 are the cases of the switch below.
        if (FunctionLookup.Indices == null)
        {
            Dictionary<string, int> indices = new Dictionary<string, int>(11);
            indices.Add(RecordTableEnumerator.Decode("", key), 0);
            indices.Add(RecordTableEnumerator.Decode("", key), 1);
            indices.Add(RecordTableEnumerator.Decode("", key), 2);
            indices.Add(RecordTableEnumerator.Decode("", key), 3);
            indices.Add(RecordTableEnumerator.Decode("", key), 4);
            indices.Add(RecordTableEnumerator.Decode("", key), 5);
            indices.Add(RecordTableEnumerator.Decode("", key), 6);
            indices.Add(RecordTableEnumerator.Decode("", key), 7);
            indices.Add(RecordTableEnumerator.Decode("", key), 8);
            indices.Add(RecordTableEnumerator.Decode("", key), 9);
            indices.Add(RecordTableEnumerator.Decode("", key), 10);
            FunctionLookup.Indices = indices;
        }

        int functionIndex;
        if (!FunctionLookup.Indices.TryGetValue(functionName, out functionIndex))
        {
            return null;
        }

        // Cases 0, 1, 4 and 5 pass two arrays straight through. Cases 6 to 8 first require both
        // arrays to have the same length. Cases 2, 3, 9 and 10 take one array plus scalar
        // arguments.
        switch (functionIndex)
        {
            case 0:
                return ArrayFunctions.CalculateA((double[])arrays[0], (double[])arrays[1]);
            case 1:
                return ArrayFunctions.CalculateB((double[])arrays[0], (double[])arrays[1]);
            case 2:
                {
                    // The later children were already converted to arrays in the loop above. Here
                    // they are evaluated a second time as scalars, because this call takes them as
                    // single numbers.
                    object second = EvaluateScalar((FormulaNode)node.GetChildren()[1], context);
                    if (second is FormulaError)
                    {
                        return second;
                    }
                    object third = EvaluateScalar((FormulaNode)node.GetChildren()[2], context);
                    if (third is FormulaError)
                    {
                        return third;
                    }
                    return FinancialFunctions.Calculate((double[])arrays[0], (double)second, (double)third);
                }
            case 3:
                {
                    object second = EvaluateScalar((FormulaNode)node.GetChildren()[1], context);
                    if (second is FormulaError)
                    {
                        return second;
                    }
                    // With only two children the third argument is left out and the two-parameter
                    // overload is used. The same split appears in case 10.
                    if (node.GetChildren().Count < 3)
                    {
                        return ArrayFunctions.CalculateB((double[])arrays[0], (double)second);
                    }
                    object third = EvaluateScalar((FormulaNode)node.GetChildren()[2], context);
                    if (third is FormulaError)
                    {
                        return third;
                    }
                    return ArrayFunctions.CalculateB((double[])arrays[0], (double)second, (double)third);
                }
            case 4:
                return ArrayFunctions.CalculateD((double[])arrays[0], (double[])arrays[1]);
            case 5:
                return ArrayFunctions.CalculateC((double[])arrays[0], (double[])arrays[1]);
            case 6:
                // The paired cases compare array lengths first. For example, arrays of 5 and 4
                // values return FormulaError.NotAvailable without calling PairedArrayFunctions.
                if (((double[])arrays[0]).Length != ((double[])arrays[1]).Length)
                {
                    return FormulaError.NotAvailable;
                }
                return PairedArrayFunctions.CalculateC((double[])arrays[0], (double[])arrays[1]);
            case 7:
                if (((double[])arrays[0]).Length != ((double[])arrays[1]).Length)
                {
                    return FormulaError.NotAvailable;
                }
                return PairedArrayFunctions.CalculateB((double[])arrays[0], (double[])arrays[1]);
            case 8:
                if (((double[])arrays[0]).Length != ((double[])arrays[1]).Length)
                {
                    return FormulaError.NotAvailable;
                }
                return PairedArrayFunctions.CalculateA((double[])arrays[0], (double[])arrays[1]);
            case 9:
                {
                    object second = EvaluateScalar((FormulaNode)node.GetChildren()[1], context);
                    if (second is FormulaError)
                    {
                        return second;
                    }
                    return ArrayFunctions.CalculateC((double[])arrays[0], (double)second);
                }
            case 10:
                {
                    object second = EvaluateScalar((FormulaNode)node.GetChildren()[1], context);
                    if (second is FormulaError)
                    {
                        return second;
                    }
                    if (node.GetChildren().Count < 3)
                    {
                        return ArrayFunctions.CalculateA((double[])arrays[0], (double)second);
                    }
                    object third = EvaluateScalar((FormulaNode)node.GetChildren()[2], context);
                    if (third is FormulaError)
                    {
                        return third;
                    }
                    return ArrayFunctions.CalculateA((double[])arrays[0], (double)second, (double)third);
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// All four leading children are evaluated before any of them is checked. A blank first, second
    /// or fourth argument becomes 0. A blank third argument, or one that converts to zero, returns
    /// FormulaError.Invalid. The fifth child is optional.
    /// </summary>
    private object EvaluateFiveArgumentFunction(FormulaNode node, EvaluationContext context)
    {
        FormulaNode firstNode = (FormulaNode)node.GetChildren()[0];
        FormulaNode secondNode = (FormulaNode)node.GetChildren()[1];
        FormulaNode thirdNode = (FormulaNode)node.GetChildren()[2];
        FormulaNode fourthNode = (FormulaNode)node.GetChildren()[3];

        object first = EvaluateNode(firstNode, context);
        object second = EvaluateNode(secondNode, context);
        object third = EvaluateNode(thirdNode, context);
        object fourth = EvaluateNode(fourthNode, context);

        if (first == null)
        {
            first = 0d;
        }
        if (second == null)
        {
            second = 0d;
        }
        if (third == null)
        {
            return FormulaError.Invalid;
        }
        if (fourth == null)
        {
            fourth = 0d;
        }

        // The conversions run in argument order. If both the second and fourth arguments fail, the
        // caller sees the error from the second.
        first = ValueConverter.ToNumber(first, mrd.GetWorkbook().GetCulture());
        if (first is FormulaError)
        {
            return first;
        }
        second = ValueConverter.ToNumber(second, mrd.GetWorkbook().GetCulture());
        if (second is FormulaError)
        {
            return second;
        }
        third = ValueConverter.ToNumber(third, mrd.GetWorkbook().GetCulture());
        if (third is FormulaError)
        {
            return third;
        }
        fourth = ValueConverter.ToNumber(fourth, mrd.GetWorkbook().GetCulture());
        if (fourth is FormulaError)
        {
            return fourth;
        }

        double firstValue = (double)first;
        double secondValue = (double)second;
        double thirdValue = (double)third;
        if (thirdValue == 0d)
        {
            return FormulaError.Invalid;
        }

        double fourthValue = (double)fourth;
        // This default is used when the node has only four children. For example, a four-argument
        // call passes 2 as the fifth value.
        double fifthValue = 2d;

        if (node.GetChildren().Count > 4)
        {
            FormulaNode fifthNode = (FormulaNode)node.GetChildren()[4];
            object fifth = EvaluateNode(fifthNode, context);
            fifth = ValueConverter.ToNumber(fifth, mrd.GetWorkbook().GetCulture());
            // Null is checked only after conversion, so a fifth argument that converts to null
            // gives 0, not the default of 2.
            if (fifth != null)
            {
                if (fifth is FormulaError)
                {
                    return fifth;
                }
                fifthValue = (double)fifth;
            }
            else
            {
                fifthValue = 0d;
            }
        }

        return FinancialFunctions.Calculate(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
    }

    /// <summary>
    /// When the first operand code is not 3, the node is treated as having one operand. A reference
    /// is converted to a number, a range or name result is returned unconverted, and any other
    /// operand kind gives null. Code 3 takes the two-operand path below.
    /// </summary>
    private object EvaluateOperator(FormulaNode node, EvaluationContext context)
    {
        if (node.GetOperandCodes()[0] != 3)
        {
            FormulaNode operand = (FormulaNode)node.GetChildren()[0];
            switch (operand.GetKind())
            {
                case NodeKind.Reference:
                    object value = EvaluateReference(operand, context);
                    value = ValueConverter.ToNumber(value, mrd.GetWorkbook().GetCulture());
                    return value;
                case NodeKind.Range:
                    return EvaluateRange(operand, context);
                case NodeKind.Name:
                    return EvaluateName(operand, context);
                default:
                    return null;
            }
        }

        FormulaNode left = (FormulaNode)node.GetChildren()[0];
        FormulaNode right = (FormulaNode)node.GetChildren()[1];
        object leftValue;
        object rightValue;

        // Only references, ranges and names are evaluated on each side. Any other operand kind
        // becomes null and is passed on to OperandCombiner as null.
        switch (left.GetKind())
        {
            case NodeKind.Reference:
                leftValue = EvaluateReference(left, context);
                break;
            case NodeKind.Range:
                leftValue = EvaluateRange(left, context);
                break;
            case NodeKind.Name:
                leftValue = EvaluateName(left, context);
                break;
            default:
                leftValue = null;
                break;
        }

        switch (right.GetKind())
        {
            case NodeKind.Reference:
                rightValue = EvaluateReference(right, context);
                break;
            case NodeKind.Range:
                rightValue = EvaluateRange(right, context);
                break;
            case NodeKind.Name:
                rightValue = EvaluateName(right, context);
                break;
            default:
                rightValue = null;
                break;
        }

        // With this sheet option on, text operands become 0 before combining. For example, a left
        // operand "abc" and a right operand 4 are combined as 0 and 4. With a null context the
        // values go through unchanged.
        if (context != null && context.GetSheet().GetOptions().TreatTextAsZero())
        {
            if (leftValue is string)
            {
                leftValue = 0d;
            }
            if (rightValue is string)
            {
                rightValue = 0d;
            }
        }

        // Unlike the single-operand reference path, these values are not converted with
        // ValueConverter first. They go to OperandCombiner as evaluated, together with mrd and
        // true.
        return OperandCombiner.Combine(mrd, leftValue, rightValue, true);
    }
}
