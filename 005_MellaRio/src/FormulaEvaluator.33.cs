/*
 * Evaluates one-operand spreadsheet math functions and builds cell-reference text for formula
 * nodes. Every method reads its operands from the node's qqd() list and gets each operand's value
 * through zuf with the same evaluation context. Most methods then normalise that value with
 * ValueConverter.alen, using the setting from Context.aely().ytl(). Most also throw a
 * FormulaException when the operand count is wrong, pass error results straight back, and turn
 * several out-of-domain inputs into ErrorValue.Num instead of returning NaN or infinity.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Requires exactly one operand. When alen's result is not a double it is returned unchanged,
    /// so an error from the operand reaches the caller instead of reaching Math.Tan, which works in
    /// radians.
    /// </summary>
    private object EvaluateTan(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 4;
        if (node.qqd().Count != 1)
        {
            // The message puts two copies of the same RecordTableEnumerator.b result around
            // evalContext.tov().afnx().lfg() and evalContext.tpl(); each count check below builds
            // it the same way.
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = ValueConverter.alen(zuf(argument, evalContext), this.Context.aely().ytl());
        if (!(obj is double))
        {
            return obj;
        }
        return Math.Tan((double)obj);
    }

    /// <summary>
    /// Same one-operand pattern as EvaluateTan; Math.Tanh keeps finite inputs between -1 and 1, so
    /// no domain check is needed.
    /// </summary>
    private object EvaluateTanh(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 2;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = ValueConverter.alen(zuf(argument, evalContext), this.Context.aely().ytl());
        if (!(obj is double))
        {
            return obj;
        }
        return Math.Tanh((double)obj);
    }

    private object EvaluateAsinh(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 4;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = ValueConverter.alen(zuf(argument, evalContext), this.Context.aely().ytl());
        if (!(obj is double))
        {
            return obj;
        }
        // Inverse hyperbolic sine through ln(x + sqrt(x^2 + 1)), defined for every real x; for x =
        // 0 this gives ln(1) = 0.
        double value = (double)obj;
        return Math.Log(value + Math.Sqrt(value * value + 1.0));
    }

    private object EvaluateAcosh(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 6;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = ValueConverter.alen(zuf(argument, evalContext), this.Context.aely().ytl());
        if (!(obj is double))
        {
            return obj;
        }
        double value = (double)obj;
        // Inverse hyperbolic cosine only exists for x >= 1; below that the square root would get a
        // negative value, so ErrorValue.Num is returned. At x = 1 the formula gives ln(1 + 0) = 0.
        if (value < 1.0)
        {
            return ErrorValue.Num;
        }
        return Math.Log(value + Math.Sqrt(value * value - 1.0));
    }

    private object EvaluateAtanh(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 18;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = ValueConverter.alen(zuf(argument, evalContext), this.Context.aely().ytl());
        if (!(obj is double))
        {
            return obj;
        }
        double value = (double)obj;
        // Only the open interval -1 < x < 1 is accepted: at either end the fraction becomes 0 or
        // divides by zero, and outside it the fraction is negative, so its logarithm is not real.
        if (value <= -1.0)
        {
            return ErrorValue.Num;
        }
        if (value >= 1.0)
        {
            return ErrorValue.Num;
        }
        // Computes ln((1 + x) / (1 - x)) / 2; for x = 0.5 that is ln(3) / 2, about 0.5493.
        return Math.Log((1.0 + value) / (1.0 - value)) / 2.0;
    }

    private object EvaluateAtan(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 14;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = ValueConverter.alen(zuf(argument, evalContext), this.Context.aely().ytl());
        if (!(obj is double))
        {
            return obj;
        }
        return Math.Atan((double)obj);
    }

    private object EvaluateAtan2(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 4;
        // Unlike the one-operand methods, this also rejects a null operand list and needs exactly
        // two operands.
        if (node.qqd() == null || node.qqd().Count != 2)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        // The first formula operand is the x coordinate and the second is y, while Math.Atan2
        // takes y first, so the call below swaps them; x = 1, y = 1 gives pi / 4.
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object x = zuf(argument, evalContext);
        x = ValueConverter.alen(x, this.Context.aely().ytl());
        // Each operand is evaluated and checked before the next is read, so an error in the first
        // is returned without evaluating the second.
        if (x is ErrorValue)
        {
            return x;
        }
        argument = (FormulaNode3)node.qqd()[1];
        object y = zuf(argument, evalContext);
        y = ValueConverter.alen(y, this.Context.aely().ytl());
        if (y is ErrorValue)
        {
            return y;
        }
        // Both coordinates zero has no defined angle, so ErrorValue.DivisionByZero is returned
        // instead of the 0 that Math.Atan2 would give.
        if ((double)y == 0.0 && (double)x == 0.0)
        {
            return ErrorValue.DivisionByZero;
        }
        return Math.Atan2((double)y, (double)x);
    }

    private object EvaluateSqrt(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 4;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = ValueConverter.alen(zuf(argument, evalContext), this.Context.aely().ytl());
        if (!(obj is double))
        {
            return obj;
        }
        // A negative input has no real root, so ErrorValue.Num replaces the NaN from Math.Sqrt.
        if ((double)obj < 0.0)
        {
            return ErrorValue.Num;
        }
        return Math.Sqrt((double)obj);
    }

    private object EvaluateExp(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 17;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = zuf(argument, evalContext);
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue)
        {
            return obj;
        }
        double result = Math.Exp((double)obj);
        // Math.Exp overflows to infinity once the exponent passes about 709.78, so 710 yields
        // ErrorValue.Num; very negative inputs underflow to 0 and are returned as is.
        if (double.IsInfinity(result))
        {
            return ErrorValue.Num;
        }
        return result;
    }

    private object EvaluateLog(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 9;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = zuf(argument, evalContext);
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue)
        {
            return obj;
        }
        double value = (double)obj;
        // Math.Log gives negative infinity for zero and NaN for negatives, so both become
        // ErrorValue.Num.
        if (value <= 0.0)
        {
            return ErrorValue.Num;
        }
        return Math.Log(value);
    }

    private object EvaluateLog10(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 11;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = zuf(argument, evalContext);
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue)
        {
            return obj;
        }
        // Same domain rule as EvaluateLog, applied before Math.Log10; for 1000 the result is 3.
        if ((double)obj <= 0.0)
        {
            return ErrorValue.Num;
        }
        return Math.Log10((double)obj);
    }

    private object EvaluateSign(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 4;
        if (node.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("台天粦天", key) + evalContext.tpl());
        }
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = zuf(argument, evalContext);
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue)
        {
            return obj;
        }
        double value = (double)obj;
        // Results are -1, 1 or 0 as doubles; -0.0 is neither below nor above 0, so it also gives
        // 0.
        if (value < 0.0)
        {
            return -1.0;
        }
        if (value > 0.0)
        {
            return 1.0;
        }
        return 0.0;
    }

    /// <summary>
    /// Takes the first operand and works on zuf's raw result rather than an alen-converted value,
    /// so it handles each supported type itself.
    /// </summary>
    private object EvaluateAbs(FormulaNode3 node, EvalContext evalContext)
    {
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = zuf(argument, evalContext);
        // An empty operand counts as zero.
        if (obj == null)
        {
            return 0.0;
        }
        if (obj is ErrorValue)
        {
            return obj;
        }
        if (obj is Array)
        {
            // Array results go to AddressHelper.aeyl with the context, and whatever it returns
            // becomes the result.
            return AddressHelper.aeyl(this.Context, obj);
        }
        TypeCode typeCode = Type.GetTypeCode(obj.GetType());
        // Booleans map to 1 or 0, which are already non-negative.
        if (typeCode == TypeCode.Boolean)
        {
            if ((bool)obj)
            {
                return 1.0;
            }
            return 0.0;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return Math.Abs((double)obj);
            case TypeCode.DateTime:
                // A DateTime is first turned into a number by DateConverter2.atwy with the same
                // ytl() setting used for alen, then made non-negative.
                return Math.Abs(DateConverter2.atwy((DateTime)obj, this.Context.aely().ytl()));
            default:
                // Strings and every other type give ErrorValue.Value.
                return ErrorValue.Value;
        }
    }

    /// <summary>
    /// Builds reference text from a 1-based row and column, an optional mode operand choosing which
    /// parts get a marker string, a fourth operand whose value is not used, and an optional sheet
    /// name.
    /// </summary>
    private object EvaluateTextFormat(FormulaNode3 node, EvalContext evalContext)
    {
        int key = 18;
        int row = 0;
        int column = 0;
        bool absoluteRow;
        bool absoluteColumn;
        string sheetName = null;
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object obj = zuf(argument, evalContext);
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue)
        {
            return obj;
        }
        // The int cast drops any fraction from jtg's result; a row below 1 gives ErrorValue.Value,
        // and the column is checked the same way.
        row = (int)NumberConverter.jtg(obj);
        if (row < 1)
        {
            return ErrorValue.Value;
        }
        argument = (FormulaNode3)node.qqd()[1];
        obj = zuf(argument, evalContext);
        obj = ValueConverter.alen(obj, this.Context.aely().ytl());
        if (obj is ErrorValue)
        {
            return obj;
        }
        column = (int)NumberConverter.jtg(obj);
        if (column < 1)
        {
            return ErrorValue.Value;
        }
        // Both indices become zero-based before DateConverter2.atwy is called, so row 3, column 2
        // is passed as (2, 1).
        row--;
        column--;
        // Without a third operand, both parts get the marker.
        absoluteRow = true;
        absoluteColumn = true;
        if (node.qqd().Count > 2)
        {
            argument = (FormulaNode3)node.qqd()[2];
            obj = zuf(argument, evalContext);
            // A null from an operand whose first qqb() entry is 22 is treated as mode 1. Any other
            // null goes through alen, and if it stays null the switch is skipped and both markers
            // remain.
            if (obj == null && argument.qqb()[0] == 22)
            {
                obj = 1.0;
            }
            else
            {
                obj = ValueConverter.alen(obj, this.Context.aely().ytl());
            }
            if (obj is ErrorValue)
            {
                return obj;
            }
            if (obj != null)
            {
                // Modes 5 to 8 behave like 1 to 4: 1 keeps both markers, 2 drops the column
                // marker, 3 drops the row marker and 4 drops both. Any other number gives
                // ErrorValue.Value.
                switch ((int)NumberConverter.jtg(obj))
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
                        absoluteRow = false;
                        absoluteColumn = false;
                        break;
                    default:
                        return ErrorValue.Value;
                }
            }
        }
        if (node.qqd().Count > 3)
        {
            argument = (FormulaNode3)node.qqd()[3];
            // The fourth operand is evaluated, but its value is discarded.
            zuf(argument, evalContext);
        }
        if (node.qqd().Count > 4)
        {
            object sheet = zuf((FormulaNode3)node.qqd()[4], evalContext);
            if (sheet != null)
            {
                // The sheet operand is converted with alep, and an error from it is returned.
                sheet = ValueConverter.alep(sheet);
                if (sheet is ErrorValue)
                {
                    return sheet;
                }
                sheetName = (string)sheet;
                // When NameValidator.azyn accepts the name, it is wrapped on both sides in the
                // RecordTableEnumerator.b result for this method's key.
                if (sheetName != null && NameValidator.azyn(sheetName))
                {
                    sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                }
            }
        }
        string text = DateConverter2.atwy(row, column);
        if (absoluteRow)
        {
            // The row marker goes in once, before the first digit in the text. The column marker
            // is inserted afterwards at position 0, so it ends up first.
            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] >= '0' && text[index] <= '9')
                {
                    text = text.Insert(index, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                    break;
                }
            }
        }
        if (absoluteColumn)
        {
            text = text.Insert(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        if (sheetName != null)
        {
            // The sheet name, wrapped or not, is joined to the reference with another b result
            // between them.
            text = sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + text;
        }
        return text;
    }
}
