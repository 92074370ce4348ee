/*
 * Evaluates function-call nodes for a single cell. Each method reads the node's argument list from
 * rat(), evaluates each argument through aaqy against the same cell, and folds the results into a
 * double, a string or an ErrorValue. Argument-count rules are enforced up front by throwing a
 * RecordException whose message carries the sheet name and the cell address. Apart from the
 * Context used for date conversion, the methods share no state, so they can be called in any
 * order.
 */
using System;
using System.Text;

partial class FormulaEvaluator2
{
    /// <summary>
    /// Builds a running double rather than a plain sum: most non-empty arguments add 1, and only
    /// some doubles add their own value. For example, arguments TRUE, a double 5.0 whose first
    /// token byte is 23, and a null give 1 + 5 + 0 = 6.
    /// </summary>
    object SumArgumentValues(FormulaNode node, CellValue8 cell)
    {
        // Accepts between 1 and 30 arguments; a missing list, an empty list or more than 30
        // arguments throws.
        if (node.rat() == null || node.rat().Count == 0 || node.rat().Count > 30)
        {
            throw new RecordException(ErrorCode.const195_none, spr7495.const161_txt559 + cell.Sheet().agpp().lns() + spr7495.const161_txt559 + cell.ToAddress());
        }

        double total = 0.0;
        int index = 0;
        while (index < node.rat().Count)
        {
            FormulaNode argument = (FormulaNode)node.rat()[index];
            object value = this.aaqy(argument, cell);
            // The index is advanced before any continue, so skipped arguments cannot stall the
            // loop.
            index++;

            if (value == null)
            {
                continue;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            // Booleans are handled before the switch and always add exactly 1, whatever their
            // value.
            if (typeCode == TypeCode.Boolean)
            {
                total += (double)1;
                continue;
            }

            switch (typeCode)
            {
                case TypeCode.Double:
                    // A double whose node has no token bytes cannot be classified, so it adds 1.
                    if (argument.rav() == null || argument.rav().Length <= 0)
                    {
                        total += (double)1;
                        break;
                    }

                    byte token = argument.rav()[0];
                    // Only the first token byte of the argument node decides whether the evaluated
                    // number or a flat 1 is added.
                    switch (token)
                    {
                        case 23:
                        case 35:
                        case 36:
                        case 37:
                        case 45:
                        case 59:
                        case 67:
                        case 68:
                        case 69:
                        case 77:
                        case 91:
                        case 99:
                        case 100:
                        case 101:
                        case 109:
                        case 123:
                            total += (double)value;
                            break;
                        default:
                            total += (double)1;
                            break;
                    }

                    break;
                case TypeCode.DateTime:
                    total += (double)1;
                    break;
                case TypeCode.String:
                    string text = (string)value;
                    // A string adds 1 only when NameValidator2.bbjl accepts it; any other string
                    // adds nothing.
                    if (NameValidator2.bbjl(text))
                    {
                        total += (double)1;
                    }

                    break;
                default:
                    // An array adds the count that ArrayOperations.CountNumericElements returns,
                    // instead of a flat 1.
                    if (value is System.Array)
                    {
                        total += ArrayOperations.CountNumericElements(value);
                        break;
                    }

                    // Any other non-null value adds 1 unless it is an ErrorValue, which is
                    // silently skipped rather than returned.
                    if (!(value is ErrorValue))
                    {
                        total += (double)1;
                    }

                    break;
            }
        }

        return total;
    }

    /// <summary>
    /// Follows the same loop as SumArgumentValues with three differences: a wider set of token
    /// bytes lets the double's own value through, every string adds 1, and values that are neither
    /// arrays nor handled types add nothing.
    /// </summary>
    object SumNumericValues(FormulaNode node, CellValue8 cell)
    {
        if (node.rat() == null || node.rat().Count == 0 || node.rat().Count > 30)
        {
            throw new RecordException(ErrorCode.const195_none, spr7495.const161_txt559 + cell.Sheet().agpp().lns() + spr7495.const161_txt559 + cell.ToAddress());
        }

        double total = 0;
        int index = 0;

        while (index < node.rat().Count)
        {
            FormulaNode argument = (FormulaNode)node.rat()[index];
            object value = this.aaqy(argument, cell);
            index++;

            if (value == null)
            {
                continue;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Boolean)
            {
                total += (double)(1);
                continue;
            }

            switch (typeCode)
            {
                case System.TypeCode.Double:
                    if (argument.rav() == null || argument.rav().Length <= 0)
                    {
                        total += (double)(1);
                        break;
                    }

                    byte token = argument.rav()[0];
                    // Unlike the earlier list, 23 is absent here, while 44, 58, 76, 90, 108 and
                    // 122 are included.
                    switch (token)
                    {
                        case 35:
                        case 36:
                        case 37:
                        case 44:
                        case 45:
                        case 58:
                        case 59:
                        case 67:
                        case 68:
                        case 69:
                        case 76:
                        case 77:
                        case 90:
                        case 91:
                        case 99:
                        case 100:
                        case 101:
                        case 108:
                        case 109:
                        case 122:
                        case 123:
                            total += (double)value;
                            break;
                        default:
                            total += (double)(1);
                            break;
                    }

                    break;
                case System.TypeCode.DateTime:
                    total += (double)(1);
                    break;
                case System.TypeCode.String:
                    total += (double)(1);
                    break;
                default:
                    // Arrays add CountLeafElements; every other value, including an ErrorValue,
                    // falls through without changing the total.
                    if (value is System.Array)
                    {
                        total += ArrayOperations.CountLeafElements(value);
                    }

                    break;
            }
        }

        return total;
    }

    /// <summary>
    /// Reads only the first argument and never checks the argument count. Null or an empty string
    /// gives 1.0, an array gives CountElements, and anything else gives 0.0.
    /// </summary>
    object EvaluateSingleArgument2(FormulaNode node, CellValue8 cell)
    {
        object value = null;
        FormulaNode argument;
        double count;
        argument = (FormulaNode)node.rat()[0];
        value = this.aaqy(argument, cell);

        if (value == null)
        {
            return 1.0;
        }

        if (value is System.Array)
        {
            count = ArrayOperations.CountElements(value);
            return count;
        }

        if (value is string)
        {
            if (((string)value).Length == 0)
            {
                return 1.0;
            }

            return 0.0;
        }

        return 0.0;
    }

    /// <summary>
    /// Concatenates the text of each argument in order. Null arguments are skipped, and the first
    /// ErrorValue found is returned at once, discarding any text built so far.
    /// </summary>
    object ConcatenateArgumentText(FormulaNode node, CellValue8 cell)
    {
        object value;
        TypeCode typeCode;
        StringBuilder builder = new StringBuilder();
        int index = 0;
        FormulaNode argument;
        double serial;

        while (index < node.rat().Count)
        {
            argument = (FormulaNode)node.rat()[index];
            value = this.aaqy(argument, cell);
            index++;

            if (value == null)
            {
                continue;
            }

            if (value is ErrorValue)
            {
                return value;
            }

            typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                builder.Append((bool)value ? spr7495.const161_txt559 : spr7495.const161_txt559);
                continue;
            }

            switch (typeCode)
            {
                case TypeCode.DateTime:
                    // Dates are written as a serial number from DateConverter.avft, using a
                    // setting taken from the Context, rather than as date text.
                    serial = DateConverter.avft((System.DateTime)value, this.Context.afnp().zqe());
                    builder.Append(serial);
                    break;
                default:
                    builder.Append(value.ToString());
                    break;
            }
        }

        return builder.ToString();
    }

    /// <summary>
    /// Follows the chain returned by ras(), starting from the node's ras() rather than from the
    /// node itself. It returns true as soon as any node in that chain has an rau() equal to the
    /// constant, and false when the chain ends.
    /// </summary>
    bool IsReferenceTerminal(FormulaNode node)
    {
        FormulaNode current;
        bool found;
        string name;
        current = node.ras();
        found = false;

        while ((current != null) && (!found))
        {
            name = current.rau();

            if (name != null && name == spr7495.const161_txt559)
            {
                found = true;
            }
            else
            {
                current = current.ras();
            }
        }

        return found;
    }

    /// <summary>
    /// Requires exactly one argument. Arrays yield their total element count, doubles are returned
    /// unchanged, errors pass through, and any other type yields ErrorValue.Value.
    /// </summary>
    object CountArrayElements(FormulaNode node, CellValue8 cell)
    {
        FormulaNode argument;
        byte token;
        object value;
        if (node.rat() == null || node.rat().Count != 1)
        {
            throw new RecordException(ErrorCode.const195_none, spr7495.const161_txt559 + cell.Sheet().agpp().lns() + spr7495.const161_txt559 + cell.ToAddress());
        }

        argument = (FormulaNode)node.rat()[0];

        // When the token array holds more than one byte and starts with 30 or 31, the result is
        // 1.0 and the argument is never evaluated.
        if (argument.rav() != null && argument.rav().Length > 1)
        {
            token = argument.rav()[0];
            if (token == 30 || token == 31)
            {
                return 1.0;
            }
        }

        value = this.aaqy(argument, cell);

        if (value is ErrorValue)
        {
            return value;
        }

        if (value is System.Array)
        {
            System.Array array = (System.Array)value;
            // Array.Length counts every element across all dimensions, so a 3 by 2 array gives
            // 6.0.
            return (double)array.Length;
        }

        if (Type.GetTypeCode(value.GetType()) != TypeCode.Double)
        {
            return ErrorValue.Value;
        }

        return value;
    }

    /// <summary>
    /// With no arguments, the result depends on the calling cell. With one argument, doubles,
    /// arrays and errors are returned unchanged, and any other value becomes ErrorValue.Value.
    /// </summary>
    object CountNonEmptyValues(FormulaNode node, CellValue8 cell)
    {
        FormulaNode argument;
        object value;
        byte token;

        if (node.rat() == null || node.rat().Count == 0)
        {
            // A call made without a cell cannot supply a position, so it falls back to 1.0.
            if (cell == null)
            {
                return 1.0;
            }

            // The node's rau() selects between uac() and Column(). Either way, one is added, so a
            // value of 0 gives 1.0.
            if (node.rau() == spr7495.const161_txt559)
            {
                return (double)(cell.uac() + 1);
            }

            return (double)(cell.Column() + 1);
        }

        if (node.rat().Count > 1)
        {
            throw new RecordException(ErrorCode.const195_none, spr7495.const161_txt559 + cell.Sheet().agpp().lns() + spr7495.const161_txt559 + cell.ToAddress());
        }

        argument = (FormulaNode)node.rat()[0];

        // Arguments whose first token byte is 23, 29, 30 or 31 are rejected with the same
        // exception, before any evaluation.
        if (argument.rav() != null)
        {
            token = argument.rav()[0];
            switch (token)
            {
                case 23:
                case 29:
                case 30:
                case 31:
                    throw new RecordException(ErrorCode.const195_none, spr7495.const161_txt559 + cell.Sheet().agpp().lns() + spr7495.const161_txt559 + cell.ToAddress());
            }
        }

        value = this.aaqy(argument, cell);

        if (value is ErrorValue)
        {
            return value;
        }

        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
        {
            return value;
        }

        if (value is System.Array)
        {
            return value;
        }

        return ErrorValue.Value;
    }
}
