/*
 * Implements the one-argument math functions of the formula evaluator, plus Atan2 and Address, as
 * methods of sprᮦ that each take a node and an abs context. Most methods first check the argument
 * count on node.ᜃ(). They evaluate each argument with ឫ and pass the result through bbc.ᜁ with
 * mpo.ᜧ().mcx() before using it as a double. A bfg value that comes back is returned unchanged,
 * and several methods return bfg.ᜅ for inputs where the .NET call would give NaN or infinity. Abs
 * and Address follow their own paths: Abs branches on the runtime type of the raw value, while
 * Address builds reference text from a row, a column, a reference type and a sheet name.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮦ {
    /// <summary>
    /// Anything that is not a double after bbc.ᜁ, such as a bfg value, is returned as is, so only
    /// doubles reach Math.Tan, which works in radians.
    /// </summary>
    private object Tan(wt node, abs context) {
        // Any count other than one throws xl with bse.ᜅ and a message built from
        // context.kch().ous().ᜮ() and context.ᝀ(); the same check opens most methods below.
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double tan = Math.Tan((double)value);
        return tan;
    }
    /// <summary>
    /// Follows the same steps as Tan; Math.Tanh stays between -1 and 1, so no range check is needed
    /// afterwards.
    /// </summary>
    private object Tanh(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double tanh = Math.Tanh((double)value);
        return tanh;
    }
    private object Asinh(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double num = (double)value;
        // asinh(x) = ln(x + sqrt(x² + 1)), which is defined for every real number, so no guard
        // comes before it; for x = 0 this is ln(1) = 0.
        double result = Math.Log(num + Math.Sqrt(num * num + 1.0));
        return result;
    }
    private object Acosh(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double num = (double)value;
        // acosh is defined only from 1 upward, so x = 0.5 returns bfg.ᜅ, while x = 1 gives ln(1 +
        // 0) = 0.
        if (num < 1.0)
        {
            return bfg.ᜅ;
        }
        double result = Math.Log(num + Math.Sqrt(num * num - 1.0));
        return result;
    }
    private object Atanh(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double num = (double)value;
        // Both ends are excluded because the log argument would be zero or infinite there; x = 0.5
        // gives ln(1.5 / 0.5) / 2 = ln 3 / 2, about 0.549.
        if (num <= -1.0 || num >= 1.0)
        {
            return bfg.ᜅ;
        }
        double result = Math.Log((1.0 + num) / (1.0 - num)) / 2.0;
        return result;
    }
    private object Atan(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double atan = Math.Atan((double)value);
        return atan;
    }
    private object Atan2(wt node, abs context) {
        if (node.ᜃ() == null || node.ᜃ().Count != 2)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        // The first argument is x and the second is y, and Math.Atan2 below receives them as (y,
        // x). Each is checked for bfg right after conversion, so the second argument is not
        // evaluated when the first already gives bfg.
        object xValue = ឫ((wt)node.ᜃ()[0], context);
        xValue = bbc.ᜁ(xValue, mpo.ᜧ().mcx());
        if (xValue is bfg)
        {
            return xValue;
        }
        object yValue = ឫ((wt)node.ᜃ()[1], context);
        yValue = bbc.ᜁ(yValue, mpo.ᜧ().mcx());
        if (yValue is bfg)
        {
            return yValue;
        }
        // When both are zero the method returns bfg.ᜀ instead of the 0 that Math.Atan2(0, 0) would
        // give.
        if ((double)yValue == 0.0 && (double)xValue == 0.0)
        {
            return bfg.ᜀ;
        }
        return Math.Atan2((double)yValue, (double)xValue);
    }
    private object Sqrt(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        // Negative inputs return bfg.ᜅ instead of the NaN that Math.Sqrt would give; zero passes
        // through and gives 0.
        if ((double)value < 0.0)
        {
            return bfg.ᜅ;
        }
        double result = Math.Sqrt((double)value);
        return result;
    }
    private object Exp(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (value is bfg)
        {
            return value;
        }
        double num = Math.Exp((double)value);
        // An input such as 1000 overflows, so Math.Exp returns positive infinity and that becomes
        // bfg.ᜅ; large negative inputs underflow to 0, which is returned.
        if (double.IsInfinity(num))
        {
            return bfg.ᜅ;
        }
        return num;
    }
    private object Ln(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (value is bfg)
        {
            return value;
        }
        double num = (double)value;
        // Zero and negative inputs return bfg.ᜅ, which covers the negative infinity and NaN that
        // Math.Log would produce.
        if (num <= 0.0)
        {
            return bfg.ᜅ;
        }
        double result = Math.Log(num);
        return result;
    }
    private object Log10(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (value is bfg)
        {
            return value;
        }
        // Uses the same domain rule as Ln: 100 gives 2, while 0 or less gives bfg.ᜅ.
        if ((double)value <= 0.0)
        {
            return bfg.ᜅ;
        }
        double result = Math.Log10((double)value);
        return result;
    }
    private object Sign(wt node, abs context) {
        if (node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, "" + context.kch().ous().ᜮ() + "" + context.ᝀ());
        }
        wt argument = (wt)node.ᜃ()[0];
        object value = ឫ(argument, context);
        value = bbc.ᜁ(value, mpo.ᜧ().mcx());
        if (value is bfg)
        {
            return value;
        }
        double num = (double)value;
        // An input of -3 gives -1.0 and 2.5 gives 1.0; zero, including negative zero, falls
        // through to 0.0, and so does NaN, since both comparisons are false.
        if (num < 0.0)
        {
            return -1.0;
        }
        if (num > 0.0)
        {
            return 1.0;
        }
        return 0.0;
    }
    private object Abs(wt node, abs context) {
        // Reads node.ᜃ()[0] without a count check and without bbc.ᜁ, so the raw evaluated value
        // decides which branch runs.
        object value = ឫ((wt)node.ᜃ()[0], context);
        // A null result counts as 0.0.
        if (value == null)
        {
            return 0.0;
        }
        if (value is bfg)
        {
            return value;
        }
        // An array is handed whole to sprᩚ.ᜀ together with mpo.
        if (value is System.Array)
        {
            return sprᩚ.ᜀ(mpo, value);
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        // true becomes 1.0 and false becomes 0.0, so Abs never returns a bool.
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)value)
            {
                return 1.0;
            }
            return 0.0;
        }
        switch (typeCode)
        {
        case TypeCode.Double:
            return Math.Abs((double)value);
        // A DateTime is turned into a number by bpo.ᜀ with mpo.ᜧ().mcx() before the absolute value
        // is taken.
        case TypeCode.DateTime:
            return Math.Abs(bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx()));
        // Any other type gives bfg.ᜈ; this includes strings, since no conversion has run.
        default:
            return bfg.ᜈ;
        }
    }
    /// <summary>
    /// Row and column are each converted through bbc.ᜁ and hr.ᜃ, cast to int and required to be at
    /// least 1, or else bfg.ᜈ is returned. The row is evaluated and checked before the column is
    /// evaluated.
    /// </summary>
    private object Address(wt node, abs context) {
        int row = 0;
        int column = 0;
        object rowValue = ឫ((wt)node.ᜃ()[0], context);
        rowValue = bbc.ᜁ(rowValue, mpo.ᜧ().mcx());
        if (rowValue is bfg)
        {
            return rowValue;
        }
        row = (int)hr.ᜃ(rowValue);
        if (row < 1)
        {
            return bfg.ᜈ;
        }
        object columnValue = ឫ((wt)node.ᜃ()[1], context);
        columnValue = bbc.ᜁ(columnValue, mpo.ᜧ().mcx());
        if (columnValue is bfg)
        {
            return columnValue;
        }
        column = (int)hr.ᜃ(columnValue);
        if (column < 1)
        {
            return bfg.ᜈ;
        }
        // Both become zero-based before bpo.ᜀ, so row 3, column 2 is passed as 2, 1.
        row--;
        column--;
        // Both flags stay true when no third argument is given.
        bool absoluteRow = true;
        bool absoluteColumn = true;
        if (node.ᜃ().Count > 2)
        {
            wt referenceTypeArgument = (wt)node.ᜃ()[2];
            object referenceType = ឫ(referenceTypeArgument, context);
            // A null evaluation whose argument has 22 as its first ᜁ() entry is read as type 1,
            // which keeps both flags true; every other value goes through bbc.ᜁ.
            if (referenceType == null && referenceTypeArgument.ᜁ()[0] == 22)
            {
                referenceType = 1.0;
            }
            else
            {
                referenceType = bbc.ᜁ(referenceType, mpo.ᜧ().mcx());
            }
            if (referenceType is bfg)
            {
                return referenceType;
            }
            if (referenceType != null)
            {
                // Types 5 to 8 map the same way as 1 to 4: 1 and 5 keep both flags, 2 and 6 clear
                // the column flag, 3 and 7 clear the row flag, and 4 and 8 clear both. Any other
                // number returns bfg.ᜈ.
                switch ((int)hr.ᜃ(referenceType))
                {
                case 1:
                case 5:
                    break;
                case 2:
                case 6:
                    absoluteColumn = false;
                    break;
                case 3:
                case 7:
                    absoluteRow = false;
                    break;
                case 4:
                case 8:
                    absoluteRow = (absoluteColumn = false);
                    break;
                default:
                    return bfg.ᜈ;
                }
            }
        }
        if (node.ᜃ().Count > 3)
        {
            ឫ((wt)node.ᜃ()[3], context);
        }
        string sheetName = null;
        if (node.ᜃ().Count > 4)
        {
            object sheetValue = ឫ((wt)node.ᜃ()[4], context);
            if (sheetValue != null)
            {
                // The sheet value is converted with bbc.ᜀ and a bfg result is returned; when bxg.ᜆ
                // accepts the name, it is wrapped in braces.
                sheetValue = bbc.ᜀ(sheetValue);
                if (sheetValue is bfg)
                {
                    return sheetValue;
                }
                sheetName = (string)sheetValue;
                if (sheetName != null && bxg.ᜆ(sheetName))
                {
                    sheetName = "{" + sheetName + "}";
                }
            }
        }
        // With the row flag set, a brace is inserted before the first digit of the text; with the
        // column flag set, another goes at the start. If the text were B3 with both flags set, the
        // result would be {B{3.
        string text = bpo.ᜀ(row, column);
        if (absoluteRow)
        {
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] >= '0' && text[index] <= '9')
                {
                    text = text.Insert(index, "{");
                    break;
                }
            }
        }
        if (absoluteColumn)
        {
            text = text.Insert(0, "{");
        }
        // A sheet name is joined in front, with a closing brace between it and the reference text.
        if (sheetName != null)
        {
            text = sheetName + "}" + text;
        }
        return text;
    }
}
