/*
 * Evaluates binary operations whose two operands are the first two children of a wu node. Each
 * child is turned into a value by one of three evaluators, chosen by casting its ᜄ() tag to sprᫀ.
 * ឥ expands array operands and then hands each pair of values to ᜀ, which applies the operation
 * code stored at node.ᜁ()[0]. ᜀ returns a bfq operand as it is, and when an operand is null it
 * compares the other one against zero. ឤ converts its first operand to a DateTime and passes that
 * with an integer from the second to cy.ᜀ, while ឣ settles null and bfq operands itself and sends
 * the remaining pairs to one of two helpers.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮤ
{
    /// <summary>
    /// Evaluates both children first, then takes one of three paths: element-wise over a left
    /// array, element-wise over a right array, or a single scalar call to ᜀ.
    /// </summary>
    private object ឥ(wu node, abp context)
    {
        wu first = (wu)node.ᜃ()[0];
        wu second = (wu)node.ᜃ()[1];
        object left;
        // A tag outside the three handled sprᫀ members gives a null operand, which ᜀ later treats
        // as a blank value.
        switch ((sprᫀ)first.ᜄ())
        {
            case sprᫀ.ᜁ:
                left = ធ(first, context);
                break;
            case sprᫀ.ᜂ:
                left = ឪ(first, context);
                break;
            case sprᫀ.ᜃ:
                left = ទ(first, context);
                break;
            default:
                left = null;
                break;
        }
        object right;
        switch ((sprᫀ)second.ᜄ())
        {
            case sprᫀ.ᜁ:
                right = ធ(second, context);
                break;
            case sprᫀ.ᜂ:
                right = ឪ(second, context);
                break;
            case sprᫀ.ᜃ:
                right = ទ(second, context);
                break;
            default:
                right = null;
                break;
        }
        // Only the left operand is expanded when both are arrays, so a right array is passed whole
        // to ᜀ for each left element.
        if (left is Array)
        {
            object[][] rows = (object[][])left;
            object[][] result = new object[rows.Length][];
            // The output width comes from the first row, so rows must be non-empty and rows[0]
            // non-null. A later row that is shorter than the first leaves its trailing result
            // cells null.
            int num = rows[0].Length;
            for (int l = 0; l < rows.Length; l++)
            {
                object[] row = rows[l];
                result[l] = new object[num];
                if (row == null)
                {
                    // A null row is filled with one result, computed once from a null left value
                    // against the right operand.
                    object blank = ᜀ((object)null, right, node.ᜁ()[0]);
                    for (int r = 0; r < num; r++)
                    {
                        result[l][r] = blank;
                    }
                }
                else
                {
                    for (int s = 0; s < row.Length; s++)
                    {
                        result[l][s] = ᜀ(row[s], right, node.ᜁ()[0]);
                    }
                }
            }
            return result;
        }
        // Every element of a right array must itself be an Array (one row), because each element
        // is cast before its cells are read.
        if (right is Array)
        {
            Array array = (Array)right;
            object[][] array2 = new object[array.Length][];
            for (int rowIndex = 0; rowIndex < array.Length; rowIndex++)
            {
                Array array3 = (Array)array.GetValue(rowIndex);
                array2[rowIndex] = new object[array3.Length];
                int columnIndex = 0;
                while (columnIndex < array3.Length)
                {
                    object value = array3.GetValue(columnIndex);
                    array2[rowIndex][columnIndex] = ᜀ(left, value, node.ᜁ()[0]);
                    columnIndex++;
                }
            }
            return array2;
        }
        // Blank or whitespace-only strings become 0.0 only on this scalar path and only when the
        // context flag allows it. Array elements reach ᜀ with blank strings unchanged.
        if (context != null && context.kdx().owl().ᜌ())
        {
            if (left is string && ((string)left).Trim() == "")
            {
                left = 0.0;
            }
            if (right is string && ((string)right).Trim() == "")
            {
                right = 0.0;
            }
        }
        return ᜀ(left, right, node.ᜁ()[0]);
    }
    /// <summary>
    /// Combines two values under an operation code. A bfq operand wins before anything else, and
    /// the left one is checked first. Codes other than 9 to 14 give null on every path.
    /// </summary>
    private object ᜀ(object left, object right, byte operation)
    {
        if (left is bfq)
        {
            return left;
        }
        if (right is bfq)
        {
            return right;
        }
        // When both operands are present, the comparison is delegated to sprᩈ.ᜂ with a fixed
        // string argument and the same mem() value that the date conversions use.
        if (left != null && right != null)
        {
            switch (operation)
            {
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                    return sprᩈ.ᜂ(left, right, RecordTableEnumerator.b("", 5), mrd.ᜧ().mem());
                default:
                    return null;
            }
        }
        // With only the left value present, it is tested against zero. A DateTime is first turned
        // into a number by bpr.ᜀ, and a Boolean counts as zero when false. Other types fall back
        // to a fixed answer for each code. For example, left = -3.0 under code 9 gives true, and
        // "abc" under code 12 gives true.
        if (left != null)
        {
            switch (operation)
            {
                case 9:
                    switch (Type.GetTypeCode(left.GetType()))
                    {
                        case TypeCode.Double:
                            return (double)left < 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)left, mrd.ᜧ().mem()) < 0.0;
                        default:
                            return false;
                    }
                case 10:
                    switch (Type.GetTypeCode(left.GetType()))
                    {
                        case TypeCode.Boolean:
                            return !(bool)left;
                        case TypeCode.Double:
                            return (double)left <= 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)left, mrd.ᜧ().mem()) <= 0.0;
                        default:
                            return false;
                    }
                case 11:
                    switch (Type.GetTypeCode(left.GetType()))
                    {
                        case TypeCode.Boolean:
                            return !(bool)left;
                        case TypeCode.Double:
                            return (double)left == 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)left, mrd.ᜧ().mem()) == 0.0;
                        // Only codes 11 and 14 look at strings here, testing whether the string is
                        // empty.
                        case TypeCode.String:
                            return (string)left == "";
                        default:
                            return false;
                    }
                case 12:
                    switch (Type.GetTypeCode(left.GetType()))
                    {
                        case TypeCode.Double:
                            return (double)left >= 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)left, mrd.ᜧ().mem()) >= 0.0;
                        default:
                            return true;
                    }
                case 13:
                    switch (Type.GetTypeCode(left.GetType()))
                    {
                        case TypeCode.Boolean:
                            return (bool)left;
                        case TypeCode.Double:
                            return (double)left > 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)left, mrd.ᜧ().mem()) > 0.0;
                        default:
                            return true;
                    }
                case 14:
                    switch (Type.GetTypeCode(left.GetType()))
                    {
                        case TypeCode.Boolean:
                            return (bool)left;
                        case TypeCode.Double:
                            return (double)left != 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)left, mrd.ᜧ().mem()) != 0.0;
                        case TypeCode.String:
                            return (string)left != "";
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }
        // This branch mirrors the one above with zero on the left side. For example, right = 2.0
        // under code 9 tests 2.0 > 0 and gives true, while code 13 tests right < 0. Booleans and
        // strings again take fixed or code-specific answers.
        if (right != null)
        {
            switch (operation)
            {
                case 9:
                    switch (Type.GetTypeCode(right.GetType()))
                    {
                        case TypeCode.Boolean:
                            return (bool)right;
                        case TypeCode.Double:
                            return (double)right > 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)right, mrd.ᜧ().mem()) > 0.0;
                        default:
                            return true;
                    }
                case 10:
                    switch (Type.GetTypeCode(right.GetType()))
                    {
                        case TypeCode.Double:
                            return (double)right >= 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)right, mrd.ᜧ().mem()) >= 0.0;
                        default:
                            return true;
                    }
                case 11:
                    switch (Type.GetTypeCode(right.GetType()))
                    {
                        case TypeCode.Boolean:
                            return !(bool)right;
                        case TypeCode.Double:
                            return (double)right == 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)right, mrd.ᜧ().mem()) == 0.0;
                        case TypeCode.String:
                            return (string)right == "";
                        default:
                            return false;
                    }
                case 12:
                    switch (Type.GetTypeCode(right.GetType()))
                    {
                        case TypeCode.Boolean:
                            return !(bool)right;
                        case TypeCode.Double:
                            return (double)right <= 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)right, mrd.ᜧ().mem()) <= 0.0;
                        default:
                            return false;
                    }
                case 13:
                    switch (Type.GetTypeCode(right.GetType()))
                    {
                        case TypeCode.Double:
                            return (double)right < 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)right, mrd.ᜧ().mem()) < 0.0;
                        default:
                            return false;
                    }
                case 14:
                    switch (Type.GetTypeCode(right.GetType()))
                    {
                        case TypeCode.Boolean:
                            return (bool)right;
                        case TypeCode.Double:
                            return (double)right != 0.0;
                        case TypeCode.DateTime:
                            return bpr.ᜀ((DateTime)right, mrd.ᜧ().mem()) != 0.0;
                        case TypeCode.String:
                            return (string)right != "";
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }
        // With both operands null, the blank values count as equal, so codes 10, 11 and 12 give
        // true and codes 9, 13 and 14 give false.
        switch (operation)
        {
            case 9:
            case 13:
            case 14:
                return false;
            case 10:
            case 11:
            case 12:
                return true;
            default:
                return null;
        }
    }
    /// <summary>
    /// Normalises the first child with bbj.ᜁ and returns that value unchanged when it is not a
    /// double. In that case the second child is never evaluated, so the first operand's failure
    /// takes priority.
    /// </summary>
    private object ឤ(wu node, abp context)
    {
        object value = bbj.ᜁ(ឫ((wu)node.ᜃ()[0], context), mrd.ᜧ().mem());
        if (!(value is double))
        {
            return value;
        }
        // The number is converted to a DateTime with the same mem() setting that ᜀ uses when it
        // turns dates back into numbers.
        DateTime dateTime = bpr.ᜀ((double)value, mrd.ᜧ().mem());
        object value2 = bbj.ᜁ(ឫ((wu)node.ᜃ()[1], context), mrd.ᜧ().mem());
        if (!(value2 is double))
        {
            return value2;
        }
        // The second operand is cast to int after hs.ᜃ, and cy.ᜀ receives the date together with
        // that integer.
        return cy.ᜀ(dateTime, (int)hs.ᜃ(value2));
    }
    /// <summary>
    /// Evaluates both children in the same way as ឥ but has no array expansion. The null and bfq
    /// cases are settled here before any comparison helper runs.
    /// </summary>
    private object ឣ(wu node, abp context)
    {
        wu first = (wu)node.ᜃ()[0];
        wu second = (wu)node.ᜃ()[1];
        object left;
        switch ((sprᫀ)first.ᜄ())
        {
            case sprᫀ.ᜁ:
                left = ធ(first, context);
                break;
            case sprᫀ.ᜂ:
                left = ឪ(first, context);
                break;
            case sprᫀ.ᜃ:
                left = ទ(first, context);
                break;
            default:
                left = null;
                break;
        }
        object right;
        switch ((sprᫀ)second.ᜄ())
        {
            case sprᫀ.ᜁ:
                right = ធ(second, context);
                break;
            case sprᫀ.ᜂ:
                right = ឪ(second, context);
                break;
            case sprᫀ.ᜃ:
                right = ទ(second, context);
                break;
            default:
                right = null;
                break;
        }
        // Two null operands count as a match and give true. A single null gives false unless the
        // other operand is a bfq, which is returned so that it propagates.
        if (left == null)
        {
            if (right == null)
            {
                return true;
            }
            if (right is bfq)
            {
                return right;
            }
            return false;
        }
        if (right == null)
        {
            if (left is bfq)
            {
                return left;
            }
            return false;
        }
        // context is dereferenced here without a null check, so callers must supply one whenever
        // both operands are non-null. abi.ᜁ is used only when ker() is false and the operation
        // byte is not 97; every other case goes to sprᩚ.ᜀ.
        if (!context.ker() && node.ᜁ()[0] != 97)
        {
            return abi.ᜁ(mrd, left, right);
        }
        return sprᩚ.ᜀ(mrd, left, right);
    }
}
