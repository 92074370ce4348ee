/*
 * Evaluates the argument lists of formula function nodes for a cell. Each method takes a
 * RecordNode whose Children are argument nodes, runs each child through EvaluateOperand with the
 * same Cell4, and folds the results into a double, a string, or a passed-through ErrorValue. The
 * two counting methods tally arguments by runtime TypeCode. A double adds its own value instead of
 * 1 when the child's first Data byte is in a listed set, and arrays are expanded through
 * NestedArrayZalnenor helpers. A bad argument count throws FormulaException with
 * ErrorCode3.InvalidArgument and a message built from the cell.
 */
using System;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Tallies 1 to 30 arguments. Each non-null value adds 1, with four exceptions: a double adds
    /// its own value when the child's first Data byte is listed, a string adds 1 only when
    /// NameValidator.bbkg accepts it, an array adds CountLeafElements, and an ErrorValue adds
    /// nothing. For example, a boolean, an array for which CountLeafElements returns 3, and an
    /// ErrorValue give 4.0.
    /// </summary>
    private object SumArguments(RecordNode node, Cell4 cell)
    {
        double result = 0.0;
        object obj = null;
        int num = 0;
        RecordNode child = null;
        string text = null;
        TypeCode typeCode = TypeCode.Empty;
        // The count is checked before any child is evaluated, so a bad call throws without
        // returning a partial tally.
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 30)
        {
            throw new FormulaException(ErrorCode3.InvalidArgument, ArgumentErrorText + cell.uay().agqk().loo() + ArgumentErrorText + cell.FormatPosition());
        }
        while (num < node.Children.Count)
        {
            child = (RecordNode)node.Children[num];
            obj = EvaluateOperand(child, cell);
            // A null operand adds nothing.
            if (obj != null)
            {
                typeCode = Type.GetTypeCode(obj.GetType());
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        result += 1.0;
                        break;
                    case TypeCode.Double:
                        // The first byte of the child's Data decides whether the double adds
                        // itself or counts as 1. A double whose child has no Data counts as 1.
                        if (child.Data != null && child.Data.Length > 0)
                        {
                            byte b = child.Data[0];
                            switch (b)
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
                                    result += (double)obj;
                                    break;
                                default:
                                    result += 1.0;
                                    break;
                            }
                        }
                        else
                        {
                            result += 1.0;
                        }
                        break;
                    case TypeCode.DateTime:
                        result += 1.0;
                        break;
                    case TypeCode.String:
                        text = (string)obj;
                        if (NameValidator.bbkg(text))
                        {
                            result += 1.0;
                        }
                        break;
                    // ErrorValue is a class, so it lands here with the other non-primitive objects
                    // and is the only non-array value that adds nothing.
                    default:
                        if (obj is Array)
                        {
                            result += NestedArrayZalnenor.CountLeafElements(obj);
                        }
                        else if (!(obj is ErrorValue))
                        {
                            result += 1.0;
                        }
                        break;
                }
            }
            num++;
        }
        return result;
    }

    /// <summary>
    /// Same argument-count check and per-type tally as SumArguments, with three differences. The
    /// byte set that lets a double add its own value is larger. Every string counts 1 without
    /// validation. An array adds CountNestedLength, while every other non-primitive object,
    /// ErrorValue included, adds nothing.
    /// </summary>
    private object CountArguments(RecordNode node, Cell4 cell)
    {
        double result = 0.0;
        object obj = null;
        int num = 0;
        RecordNode child = null;
        TypeCode typeCode = TypeCode.Empty;
        if (node.Children == null || node.Children.Count == 0 || node.Children.Count > 30)
        {
            throw new FormulaException(ErrorCode3.InvalidArgument, ArgumentErrorText + cell.uay().agqk().loo() + ArgumentErrorText + cell.FormatPosition());
        }
        while (num < node.Children.Count)
        {
            child = (RecordNode)node.Children[num];
            obj = EvaluateOperand(child, cell);
            if (obj != null)
            {
                typeCode = Type.GetTypeCode(obj.GetType());
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        result += 1.0;
                        break;
                    case TypeCode.Double:
                        if (child.Data != null && child.Data.Length > 0)
                        {
                            byte b = child.Data[0];
                            switch (b)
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
                                    result += (double)obj;
                                    break;
                                default:
                                    result += 1.0;
                                    break;
                            }
                        }
                        else
                        {
                            result += 1.0;
                        }
                        break;
                    case TypeCode.DateTime:
                        result += 1.0;
                        break;
                    case TypeCode.String:
                        result += 1.0;
                        break;
                    // Unlike SumArguments, objects that are not arrays contribute 0 here.
                    default:
                        if (obj is Array)
                        {
                            result += NestedArrayZalnenor.CountNestedLength(obj);
                        }
                        break;
                }
            }
            num++;
        }
        return result;
    }

    /// <summary>
    /// Reads only Children[0]. It returns 1.0 for a null or empty-string operand and the
    /// CountNestedElements result for an array. Anything else gives 0.0, including ErrorValue,
    /// numbers and non-empty strings.
    /// </summary>
    private object EvaluateNumericArgument(RecordNode node, Cell4 cell)
    {
        object obj = null;
        RecordNode child = null;
        child = (RecordNode)node.Children[0];
        obj = EvaluateOperand(child, cell);
        if (obj == null)
        {
            return 1.0;
        }
        if (obj is Array)
        {
            double count = NestedArrayZalnenor.CountNestedElements(obj);
            return count;
        }
        if (obj is string && ((string)obj).Length == 0)
        {
            return 1.0;
        }
        return 0.0;
    }

    /// <summary>
    /// Joins the evaluated arguments left to right into one string and skips null operands. The
    /// first ErrorValue met is returned at once, discarding the text built so far. No
    /// argument-count check is made here.
    /// </summary>
    private object ConcatenateArguments(RecordNode node, Cell4 cell)
    {
        object obj = null;
        TypeCode typeCode = TypeCode.Empty;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i = 0; i < node.Children.Count; i++)
        {
            obj = EvaluateOperand((RecordNode)node.Children[i], cell);
            if (obj != null)
            {
                if (obj is ErrorValue)
                {
                    return obj;
                }
                typeCode = Type.GetTypeCode(obj.GetType());
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        {
                            if ((bool)obj)
                            {
                                stringBuilder.Append("white");
                            }
                            else
                            {
                                stringBuilder.Append("off");
                            }
                            break;
                        }
                    case TypeCode.DateTime:
                        {
                            DateTime dateTime = (DateTime)obj;
                            // A DateTime is appended as the double that DateConverter.avgo derives
                            // from it, not as date text. StringBuilder formats that double in the
                            // current culture.
                            double num = DateConverter.avgo(dateTime, ApplicationContext.afok().zqz());
                            stringBuilder.Append(num);
                            break;
                        }
                    case TypeCode.String:
                        {
                            stringBuilder.Append(obj.ToString());
                            break;
                        }
                    // Doubles and other objects go through ToString, so number formatting follows
                    // the current culture.
                    default:
                        {
                            stringBuilder.Append(obj.ToString());
                            break;
                        }
                }
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Starts at node's parent, not at node itself. It returns true as soon as an ancestor's Name
    /// equals MarkerNodeName, and false once the root is passed. For node → A → B with only B
    /// marked, it checks A, then B, and returns true.
    /// </summary>
    private bool IsSimpleReference(RecordNode node)
    {
        RecordNode parent = node.Parent;
        bool flag = false;
        while (parent != null && !flag)
        {
            string text = parent.Name;
            if (text != null && text == MarkerNodeName)
            {
                flag = true;
            }
            else
            {
                parent = parent.Parent;
            }
        }
        return flag;
    }

    /// <summary>
    /// Requires exactly one argument. A child whose Data starts with 30 or 31 returns 1.0 without
    /// being evaluated. Otherwise an ErrorValue passes through, and an array gives its total
    /// Length, so a 2×3 array gives 6.0. A double is returned as is, and any other type gives
    /// ErrorValue.Value.
    /// </summary>
    private object EvaluateSingleArgument(RecordNode node, Cell4 cell)
    {
        RecordNode child = null;
        object obj = null;
        if (node.Children == null || node.Children.Count != 1)
        {
            throw new FormulaException(ErrorCode3.InvalidArgument, ArgumentErrorText + cell.uay().agqk().loo() + ArgumentErrorText + cell.FormatPosition());
        }
        child = (RecordNode)node.Children[0];
        // The byte test needs Length > 1, so a child with one-byte Data always goes on to
        // evaluation.
        if (child.Data != null && child.Data.Length > 1)
        {
            byte b = child.Data[0];
            switch (b)
            {
                case 30:
                case 31:
                    return 1.0;
            }
        }
        obj = EvaluateOperand(child, cell);
        if (obj is ErrorValue)
        {
            return obj;
        }
        if (obj is Array)
        {
            Array array = (Array)obj;
            return (double)array.Length;
        }
        TypeCode typeCode = Type.GetTypeCode(obj.GetType());
        if (typeCode == TypeCode.Double)
        {
            return obj;
        }
        return ErrorValue.Value;
    }

    /// <summary>
    /// With no arguments the result comes from the cell. If node.Name equals RowFunctionName it is
    /// uax() + 1, so uax() returning 4 gives 5.0; otherwise it is ube() + 1. A null cell gives 1.0.
    /// </summary>
    private object EvaluateRowIndex(RecordNode node, Cell4 cell)
    {
        RecordNode child = null;
        object obj = null;
        if (node.Children == null || node.Children.Count == 0)
        {
            if (cell == null)
            {
                return 1.0;
            }
            if (node.Name == RowFunctionName)
            {
                return (double)(cell.uax() + 1);
            }
            return (double)(cell.ube() + 1);
        }
        if (node.Children.Count > 1)
        {
            throw new FormulaException(ErrorCode3.InvalidArgument, ArgumentErrorText + cell.uay().agqk().loo() + ArgumentErrorText + cell.FormatPosition());
        }
        // A single child whose first Data byte is 23, 29, 30 or 31 is rejected before evaluation.
        child = (RecordNode)node.Children[0];
        if (child.Data != null)
        {
            byte b = child.Data[0];
            switch (b)
            {
                case 23:
                case 29:
                case 30:
                case 31:
                    throw new FormulaException(ErrorCode3.InvalidArgument, ArgumentErrorText + cell.uay().agqk().loo() + ArgumentErrorText + cell.FormatPosition());
            }
        }
        // After evaluation, a double or an array is returned unchanged and an ErrorValue passes
        // through. Any other type becomes ErrorValue.Value.
        obj = EvaluateOperand(child, cell);
        if (obj is ErrorValue)
        {
            return obj;
        }
        TypeCode typeCode = Type.GetTypeCode(obj.GetType());
        if (typeCode == TypeCode.Double)
        {
            return obj;
        }
        if (obj is Array)
        {
            return obj;
        }
        return ErrorValue.Value;
    }
}
