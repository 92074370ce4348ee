/*
 * Evaluates several kinds of formula nodes: a table-dispatched function call, a five-argument rate
 * computation, a one- or two-operand comparison, and a negation-or-comparison form. Each method
 * evaluates children of node.ᜃ() through EvaluateOperand2, ReadValue, EvaluateBinary or Evaluate2.
 * Most results are converted with ValueConverter using Engine.ᜧ().mdd(), and a method returns the
 * first ErrorValue it meets instead of continuing. The name-to-index table in spr៝.xwz is built on
 * the first call that finds it null and is then reused, so later calls only look names up in it.
 */
using System;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Evaluates and converts the first argumentCount children, then maps the node's name through
    /// the shared table to a case index and dispatches on it. A null name, a name missing from the
    /// table or an unmatched index all yield null. The case bodies cast arguments to double[] or
    /// double, so the conversion at the top must have produced those types for the chosen case.
    /// </summary>
    private object EvaluateFunctionCall(FormulaNode node, EvaluationContext context, int argumentCount)
    {
        // Slot i holds the converted value of child i, so the case bodies can index arguments by
        // child position.
        object[] arguments = new object[argumentCount];
        for (int index = 0; index < argumentCount; index++)
        {
            FormulaNode child = (FormulaNode)node.ᜃ()[index];
            object argument = EvaluateOperand2(child, context);
            // An error here aborts the call before later children are evaluated, so child order
            // decides which error is reported.
            argument = ValueConverter.ᜀ(argument, context, Engine.ᜧ().mdd(), false);
            if (argument is ErrorValue)
            {
                return argument;
            }

            arguments[index] = argument;
        }

        // The name is read only after every argument has been evaluated, so a failing argument
        // returns its error even when the name is null or unknown.
        string functionName = node.ᜀ();
        if (functionName == null)
        {
            return null;
        }

        // Built only while spr៝.xwz is null and then stored there, so later calls skip this block;
        // the capacity of 9 matches the nine entries, whose values 0 to 8 are the case labels
        // below.
        if (spr៝.xwz == null)
        {
            int key = 2;
            Dictionary<string, int> functionTable = new Dictionary<string, int>(9);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 0);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 1);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 2);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 3);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 4);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 5);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 6);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 7);
            functionTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("乇匢䄒", key), 8);
            spr៝.xwz = functionTable;
        }

        int functionIndex;
        // Names are matched with the dictionary's default ordinal string comparison, and a name
        // that is not found returns null rather than an error.
        if (!spr៝.xwz.TryGetValue(functionName, out functionIndex))
        {
            return null;
        }

        switch (functionIndex)
        {
            case 0:
                return NumericFunctions2.ᜀ((double[])arguments[0], (double[])arguments[1]);
            case 1:
                {
                    // The extra values come straight from children 1 and 2 through
                    // EvaluateOptionalNumber rather than from arguments, and an error from either
                    // stops before the calculation is called.
                    object guess = EvaluateOptionalNumber((FormulaNode)node.ᜃ()[1], context);
                    if (guess is ErrorValue)
                    {
                        return guess;
                    }

                    object limit = EvaluateOptionalNumber((FormulaNode)node.ᜃ()[2], context);
                    if (limit is ErrorValue)
                    {
                        return limit;
                    }

                    return FinancialFunctions.CalculateXirr((double[])arguments[0], (double)guess, (double)limit);
                }
            case 2:
                {
                    object first = EvaluateOptionalNumber((FormulaNode)node.ᜃ()[1], context);
                    if (first is ErrorValue)
                    {
                        return first;
                    }

                    // With only two children the third value is omitted and the two-parameter
                    // overload is used; with three or more, child 2 supplies the extra value.
                    // Child 1 is read in both paths, so the node needs at least two children.
                    if (node.ᜃ().Count < 3)
                    {
                        return NumericFunctions2.ᜁ((double[])arguments[0], (double)first);
                    }

                    object second = EvaluateOptionalNumber((FormulaNode)node.ᜃ()[2], context);
                    if (second is ErrorValue)
                    {
                        return second;
                    }

                    return NumericFunctions2.ᜁ((double[])arguments[0], (double)first, (double)second);
                }
            case 3:
                return NumericFunctions2.ᜂ((double[])arguments[0], (double[])arguments[1]);
            case 4:
                // Both arrays must have the same length before the sum is called; for example,
                // lengths 3 and 3 proceed, while 3 and 4 return ErrorValue.ᜂ. Cases 5 and 6 apply
                // the same rule.
                if (((double[])arguments[0]).Length == ((double[])arguments[1]).Length)
                {
                    return NumericFunctions.SumOfSquareDifferences((double[])arguments[0], (double[])arguments[1]);
                }

                return ErrorValue.ᜂ;
            case 5:
                if (((double[])arguments[0]).Length == ((double[])arguments[1]).Length)
                {
                    return NumericFunctions.SumOfSquaredMagnitudes((double[])arguments[0], (double[])arguments[1]);
                }

                return ErrorValue.ᜂ;
            case 6:
                if (((double[])arguments[0]).Length == ((double[])arguments[1]).Length)
                {
                    return NumericFunctions.SumSquaredDistance((double[])arguments[0], (double[])arguments[1]);
                }

                return ErrorValue.ᜂ;
            case 7:
                {
                    // Only child 1 is read as an extra number here, and it is passed to the
                    // two-parameter overload of NumericFunctions2.ᜂ.
                    object number = EvaluateOptionalNumber((FormulaNode)node.ᜃ()[1], context);
                    if (number is ErrorValue)
                    {
                        return number;
                    }

                    return NumericFunctions2.ᜂ((double[])arguments[0], (double)number);
                }
            case 8:
                {
                    object first = EvaluateOptionalNumber((FormulaNode)node.ᜃ()[1], context);
                    if (first is ErrorValue)
                    {
                        return first;
                    }

                    // Same two-or-three-children split as case 2, but routed to the overloads of
                    // NumericFunctions2.ᜀ.
                    if (node.ᜃ().Count < 3)
                    {
                        return NumericFunctions2.ᜀ((double[])arguments[0], (double)first);
                    }

                    object second = EvaluateOptionalNumber((FormulaNode)node.ᜃ()[2], context);
                    if (second is ErrorValue)
                    {
                        return second;
                    }

                    return NumericFunctions2.ᜀ((double[])arguments[0], (double)first, (double)second);
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// Evaluates four required children and an optional fifth, converts them to doubles and passes
    /// them to FinancialFunctions.CalculateNominalRate. All four children are evaluated before any
    /// check, so each is evaluated even when an earlier one will cause an error.
    /// </summary>
    private object EvaluateRangeStatistic(FormulaNode node, EvaluationContext context)
    {
        FormulaNode firstNode = (FormulaNode)node.ᜃ()[0];
        FormulaNode secondNode = (FormulaNode)node.ᜃ()[1];
        FormulaNode thirdNode = (FormulaNode)node.ᜃ()[2];
        FormulaNode fourthNode = (FormulaNode)node.ᜃ()[3];
        object first = EvaluateOperand2(firstNode, context);
        object second = EvaluateOperand2(secondNode, context);
        object third = EvaluateOperand2(thirdNode, context);
        object fourth = EvaluateOperand2(fourthNode, context);

        // Null first, second and fourth values default to 0 before conversion, so empty inputs in
        // those positions do not produce errors.
        if (first == null)
        {
            first = 0d;
        }

        if (second == null)
        {
            second = 0d;
        }

        // The third value has no default: null returns ErrorValue.ᜀ before any conversion is
        // attempted.
        if (third == null)
        {
            return ErrorValue.ᜀ;
        }

        if (fourth == null)
        {
            fourth = 0d;
        }

        // Conversions run in argument order, and the first one that yields an ErrorValue is
        // returned, even if a later argument would also fail.
        first = ValueConverter.ᜁ(first, Engine.ᜧ().mdd());
        if (first is ErrorValue)
        {
            return first;
        }

        second = ValueConverter.ᜁ(second, Engine.ᜧ().mdd());
        if (second is ErrorValue)
        {
            return second;
        }

        third = ValueConverter.ᜁ(third, Engine.ᜧ().mdd());
        if (third is ErrorValue)
        {
            return third;
        }

        fourth = ValueConverter.ᜁ(fourth, Engine.ᜧ().mdd());
        if (fourth is ErrorValue)
        {
            return fourth;
        }

        double firstValue = (double)first;
        double secondValue = (double)second;
        double thirdValue = (double)third;
        // Checked after conversion, so any input that converts to 0 returns the same ErrorValue.ᜀ
        // as a null third value.
        if (thirdValue == 0d)
        {
            return ErrorValue.ᜀ;
        }

        double fourthValue = (double)fourth;
        // With only four children the option is 2. A fifth child whose converted value is null
        // gives 0 instead, so an omitted fifth child and an empty one lead to different options.
        double option = 2d;
        if (node.ᜃ().Count > 4)
        {
            FormulaNode optionNode = (FormulaNode)node.ᜃ()[4];
            object optionValue = EvaluateOperand2(optionNode, context);
            optionValue = ValueConverter.ᜁ(optionValue, Engine.ᜧ().mdd());
            if (optionValue == null)
            {
                option = 0d;
            }
            else
            {
                if (optionValue is ErrorValue)
                {
                    return optionValue;
                }

                option = (double)optionValue;
            }
        }

        return FinancialFunctions.CalculateNominalRate(firstValue, secondValue, thirdValue, fourthValue, option);
    }

    /// <summary>
    /// When node.ᜁ()[0] is not 3, only child 0 is evaluated according to its kind and returned. A
    /// directly read value is converted first, while binary and other results are returned
    /// unconverted. When it is 3, children 0 and 1 are evaluated without conversion and compared by
    /// NumberComparer.ᜀ with true as its last argument.
    /// </summary>
    private object EvaluateCriteriaArgs(FormulaNode node, EvaluationContext context)
    {
        if (node.ᜁ()[0] != 3)
        {
            FormulaNode operand = (FormulaNode)node.ᜃ()[0];
            // Kind ᜁ is read through ReadValue, ᜂ through EvaluateBinary and ᜃ through Evaluate2;
            // any other kind yields null here and in the switches below.
            switch (operand.ᜄ())
            {
                case spr᫁.ᜁ:
                    {
                        object value = ReadValue(operand, context);
                        value = ValueConverter.ᜁ(value, Engine.ᜧ().mdd());
                        return value;
                    }
                case spr᫁.ᜂ:
                    return EvaluateBinary(operand, context);
                case spr᫁.ᜃ:
                    return Evaluate2(operand, context);
                default:
                    return null;
            }
        }

        FormulaNode leftNode = (FormulaNode)node.ᜃ()[0];
        FormulaNode rightNode = (FormulaNode)node.ᜃ()[1];

        object left;
        switch (leftNode.ᜄ())
        {
            case spr᫁.ᜁ:
                left = ReadValue(leftNode, context);
                break;
            case spr᫁.ᜂ:
                left = EvaluateBinary(leftNode, context);
                break;
            case spr᫁.ᜃ:
                left = Evaluate2(leftNode, context);
                break;
            default:
                left = null;
                break;
        }

        object right;
        switch (rightNode.ᜄ())
        {
            case spr᫁.ᜁ:
                right = ReadValue(rightNode, context);
                break;
            case spr᫁.ᜂ:
                right = EvaluateBinary(rightNode, context);
                break;
            case spr᫁.ᜃ:
                right = Evaluate2(rightNode, context);
                break;
            default:
                right = null;
                break;
        }

        // When the context exists and kco().ouz().ᜌ() is true, string operands are replaced with 0
        // before comparing; a null context skips this replacement and compares strings as they
        // are.
        if (context != null && context.kco().ouz().ᜌ())
        {
            if (left is string)
            {
                left = 0d;
            }

            if (right is string)
            {
                right = 0d;
            }
        }

        return NumberComparer.ᜀ(Engine, left, right, true);
    }

    /// <summary>
    /// When node.ᜁ()[0] is 4, compares children 0 and 1 as EvaluateCriteriaArgs does, but passes
    /// false to NumberComparer.ᜀ and never replaces strings. Otherwise it negates child 0: null
    /// gives 0, true gives -1, false gives 0, and doubles and dates are multiplied by -1. The
    /// accepted input types differ by operand kind.
    /// </summary>
    private object EvaluateArrayFormula(FormulaNode node, EvaluationContext context)
    {
        if (node.ᜁ()[0] == 4)
        {
            FormulaNode leftNode = (FormulaNode)node.ᜃ()[0];
            FormulaNode rightNode = (FormulaNode)node.ᜃ()[1];

            object left;
            switch (leftNode.ᜄ())
            {
                case spr᫁.ᜁ:
                    left = ReadValue(leftNode, context);
                    break;
                case spr᫁.ᜂ:
                    left = EvaluateBinary(leftNode, context);
                    break;
                case spr᫁.ᜃ:
                    left = Evaluate2(leftNode, context);
                    break;
                default:
                    left = null;
                    break;
            }

            object right;
            switch (rightNode.ᜄ())
            {
                case spr᫁.ᜁ:
                    right = ReadValue(rightNode, context);
                    break;
                case spr᫁.ᜂ:
                    right = EvaluateBinary(rightNode, context);
                    break;
                case spr᫁.ᜃ:
                    right = Evaluate2(rightNode, context);
                    break;
                default:
                    right = null;
                    break;
            }

            return NumberComparer.ᜀ(Engine, left, right, false);
        }

        FormulaNode operand = (FormulaNode)node.ᜃ()[0];
        object value;
        switch (operand.ᜄ())
        {
            case spr᫁.ᜁ:
                value = ReadValue(operand, context);
                if (value == null)
                {
                    return 0d;
                }

                if (value is ErrorValue)
                {
                    return value;
                }

                // A directly read value accepts strings. A string that passes NameValidator.ᜇ is
                // parsed with double.Parse, which uses the current culture, and negated; for
                // example, a parsed 5 becomes -5. A string that fails the check gives
                // ErrorValue.ᜈ.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        return (bool)value ? -1d : 0d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        // Dates are turned into a number by DateConverter.ᜀ using the engine
                        // setting, then negated like any double.
                        return -1d * DateConverter.ᜀ((DateTime)value, Engine.ᜧ().mdd());
                    case TypeCode.String:
                        if (!NameValidator.ᜇ((string)value))
                        {
                            return ErrorValue.ᜈ;
                        }

                        return -1d * double.Parse((string)value);
                }

                // Any other non-array type, such as an integer type or a decimal, gives
                // ErrorValue.ᜈ.
                if (!(value is object[][]))
                {
                    return ErrorValue.ᜈ;
                }

                // The array is flattened by ArrayFlattener.ᜀ and its cells are then negated in
                // place in the returned rows. Null cells stay null, and strings or other types
                // become ErrorValue.ᜈ for that cell only, so one bad cell does not fail the whole
                // array.
                object[][] readRows = ArrayFlattener.ᜀ((object[][])value);
                for (int rowIndex = 0; rowIndex < readRows.Length; rowIndex++)
                {
                    object[] row = readRows[rowIndex];
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object cell = row[columnIndex];
                        if (cell == null)
                        {
                            continue;
                        }

                        switch (Type.GetTypeCode(cell.GetType()))
                        {
                            case TypeCode.Boolean:
                                row[columnIndex] = (bool)cell ? -1d : 0d;
                                break;
                            case TypeCode.Double:
                                row[columnIndex] = -1d * (double)cell;
                                break;
                            case TypeCode.DateTime:
                                row[columnIndex] = -1d * DateConverter.ᜀ((DateTime)cell, Engine.ᜧ().mdd());
                                break;
                            default:
                                row[columnIndex] = ErrorValue.ᜈ;
                                break;
                        }
                    }
                }

                return readRows;
            case spr᫁.ᜂ:
                value = EvaluateBinary(operand, context);
                if (value == null)
                {
                    return 0d;
                }

                if (value is ErrorValue)
                {
                    return value;
                }

                // Unlike directly read values, a string result from a binary operand is always
                // ErrorValue.ᜈ, with no parsing attempt.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!(bool)value)
                        {
                            return 0d;
                        }

                        return -1d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                    case TypeCode.DateTime:
                        return -1d * DateConverter.ᜀ((DateTime)value, Engine.ᜧ().mdd());
                    case TypeCode.String:
                        return ErrorValue.ᜈ;
                }

                // An array result is accepted only when ContainsTextOperand(operand) returns true;
                // any other array or non-array type gives ErrorValue.ᜈ.
                if (!(value is object[][]) || !ContainsTextOperand(operand))
                {
                    return ErrorValue.ᜈ;
                }

                // Each cell gets the same per-cell negation as the read-value array above.
                object[][] binaryRows = ArrayFlattener.ᜀ((object[][])value);
                for (int rowIndex = 0; rowIndex < binaryRows.Length; rowIndex++)
                {
                    object[] row = binaryRows[rowIndex];
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                    {
                        object cell = row[columnIndex];
                        if (cell == null)
                        {
                            continue;
                        }

                        switch (Type.GetTypeCode(cell.GetType()))
                        {
                            case TypeCode.Boolean:
                                row[columnIndex] = (bool)cell ? -1d : 0d;
                                break;
                            case TypeCode.Double:
                                row[columnIndex] = -1d * (double)cell;
                                break;
                            case TypeCode.DateTime:
                                row[columnIndex] = -1d * DateConverter.ᜀ((DateTime)cell, Engine.ᜧ().mdd());
                                break;
                            default:
                                row[columnIndex] = ErrorValue.ᜈ;
                                break;
                        }
                    }
                }

                return binaryRows;
            case spr᫁.ᜃ:
                value = Evaluate2(operand, context);
                if (value == null)
                {
                    return 0d;
                }

                if (value is ErrorValue)
                {
                    return value;
                }

                // For results of Evaluate2, only booleans and doubles are negated; dates, strings
                // and arrays all fall through to ErrorValue.ᜈ.
                switch (Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!(bool)value)
                        {
                            return 0d;
                        }

                        return -1d;
                    case TypeCode.Double:
                        return -1d * (double)value;
                }

                return ErrorValue.ᜈ;
            // An operand kind other than ᜁ, ᜂ or ᜃ yields null rather than an error.
            default:
                return null;
        }
    }
}
