/*
 * Evaluates the spreadsheet functions MOD, MROUND, LEN, LEFT, RIGHT and MID from a parsed function
 * Element. Each method first checks the argument count and throws XlsCalcError when it is wrong.
 * It then evaluates arguments through GetCalcRe and converts numbers using the culture of mpu's
 * workbook. A converted argument that is not a number is handed straight back as the result. The
 * needRefSwitch flag routes the text functions to ByteStringUtil byte counts instead of character
 * counts, and CalcByCalculator hands the whole element to a fresh FFormulaCalculator.
 */
using System;

internal partial class FTextFunction
{
    /// <summary>
    /// Mod function.
    /// </summary>
    /// <param name="func">Function element.</param>
    /// <param name="iSheet">Excel sheet.</param>
    /// <returns></returns>
    private object CalcMOD(Element func, NativeExcelSheet iSheet)
    {
        // Exactly two arguments are required; a missing list or any other count is raised as an
        // exception rather than returned as a cell error.
        if (func.ParamList == null || func.ParamList.Count != 2)
        {
            throw new XlsCalcError(ErrorCode.ErrWorkBookNameErr, "SylaLix.SpreadSheet.Forms.FormulaEnvironment.CalcFunction ! ! " + iSheet.GetWorkbook().GetBookInfo().GetName() + "   contains invalid Parameters !" + iSheet.GetName());
        }

        Element element = (Element)func.ParamList[0];
        object dividend = GetCalcRe(element, iSheet);
        element = (Element)func.ParamList[1];
        object divisor = GetCalcRe(element, iSheet);
        // A missing divisor yields #DIV/0! before the dividend is looked at; otherwise a missing
        // dividend gives 0.
        if (divisor == null)
            return Value.XlErrDiv0;
        if (dividend == null)
            return 0d;

        dividend = ValueConverter.ToNumber(dividend, mpu.GetWorkbook().GetCulture());
        divisor = ValueConverter.ToNumber(divisor, mpu.GetWorkbook().GetCulture());
        // ToNumber yields something other than a double when an argument cannot be read as a
        // number; that result is returned unchanged, with the dividend checked first.
        if (!(dividend is double))
            return dividend;
        if (!(divisor is double))
            return divisor;

        double dividend_double = (double)dividend;
        double divisor_double = (double)divisor;
        // No nonzero double has a magnitude below double.Epsilon, so these tests match only zero,
        // positive or negative.
        if (Math.Abs(divisor_double) < double.Epsilon)
            return Value.XlErrDiv0;
        if (Math.Abs(dividend_double) < double.Epsilon)
            return 0d;
        double ret = dividend_double % divisor_double;
        // C# % keeps the dividend's sign, but here the result takes the divisor's sign. Example:
        // MOD(-7, 3) gives -7 % 3 = -1, the signs differ, so -1 + 3 = 2; MOD(7, -3) gives 1 + -3 =
        // -2.
        if (ret != 0 && Math.Sign(dividend_double) != Math.Sign(divisor_double))
            ret += divisor_double;
        return ret;
    }

    /// <summary>
    /// Mround function.
    /// </summary>
    /// <param name="func">Function element.</param>
    /// <param name="iSheet">Excel sheet.</param>
    /// <returns></returns>
    private object CalcMround(Element func, NativeExcelSheet iSheet)
    {
        if (func.ParamList == null || func.ParamList.Count != 2)
        {
            throw new XlsCalcError(ErrorCode.ErrWorkBookNameErr, "SylaLix.SpreadSheet.Forms.FormulaEnvironment.CalcFunction ! ! " + iSheet.GetWorkbook().GetBookInfo().GetName() + "   contains invalid Parameters !" + iSheet.GetName());
        }

        // Each argument is converted and checked before the next one is evaluated, so an error in
        // the first argument is returned without evaluating the second.
        object res0 = ValueConverter.ToNumber(GetCalcRe((Element)func.ParamList[0], iSheet), mpu.GetWorkbook().GetCulture());
        if (res0 is Value)
            return res0;
        object res1 = ValueConverter.ToNumber(GetCalcRe((Element)func.ParamList[1], iSheet), mpu.GetWorkbook().GetCulture());
        if (res1 is Value)
            return res1;

        // These casts rely on ToNumber yielding a double whenever it does not yield a Value.
        double val = (double)res0;
        double data = (double)res1;

        if (val == 0d)
            return 0d;
        if (data == 0d)
            return 0d;
        // Arguments of opposite sign give #NUM!; a zero in either argument was already answered
        // with 0.
        if (val * data < 0)
            return Value.XlErrNum;

        // The quotient is non-negative here, so adding 0.5 and truncating rounds half up. Example:
        // MROUND(7, 3) gives 7/3 = 2.33, plus 0.5 is 2.83, truncated to 2, result 6; MROUND(7.5,
        // 3) gives 2.5 + 0.5 = 3, result 9.
        int n = (int)(val / data + 0.5);
        return data * n;
    }

    private object CalcByCalculator(Element func, NativeExcelSheet iSheet)
    {
        // A new calculator is built on every call, receiving this instance and mpu.
        FFormulaCalculator calculator = new FFormulaCalculator(this, mpu);
        return calculator.Calculate(func, iSheet);
    }

    /// <summary>
    /// Len function.
    /// </summary>
    /// <param name="func">Function element.</param>
    /// <param name="iSheet">Excel sheet.</param>
    /// <returns></returns>
    private object CalcLen(Element func, NativeExcelSheet iSheet, bool needRefSwitch)
    {
        if (func.ParamList == null || func.ParamList.Count != 1)
        {
            throw new XlsCalcError(ErrorCode.ErrWorkBookNameErr, "SylaLix.SpreadSheet.Forms.FormulaEnvironment.CalcFunction ! ! " + iSheet.GetWorkbook().GetBookInfo().GetName() + "   contains invalid Parameters !" + iSheet.GetName());
        }

        Element element = (Element)func.ParamList[0];
        object val = GetCalcRe(element, iSheet);
        if (val == null)
            return 0d;
        if (val is Value)
            return val;

        // An array argument is measured cell by cell into a jagged array of the same shape. Null
        // rows stay null in the result, and null cells count as 0.
        if (val is Array)
        {
            Array rows = (Array)val;
            object[][] ret = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                Array row = (Array)rows.GetValue(i);
                if (row == null)
                    continue;
                ret[i] = new object[row.Length];
                for (int j = 0; j < row.Length; j++)
                {
                    object item = row.GetValue(j);
                    if (item == null)
                        ret[i][j] = 0d;
                    else if (needRefSwitch)
                        ret[i][j] = (double)ByteStringUtil.GetByteCount(item.ToString());
                    else
                        ret[i][j] = (double)item.ToString().Length;
                }
            }
            return ret;
        }

        // A date is measured by the text of its serial number, not by a formatted date string.
        if (val is DateTime)
            val = DateConverter.ToSerialNumber((DateTime)val, mpu.GetWorkbook().GetCulture());

        string text = val.ToString();
        // With needRefSwitch the length is ByteStringUtil's byte count instead of the number of
        // UTF-16 chars.
        if (needRefSwitch)
            return (double)ByteStringUtil.GetByteCount(text);
        return (double)text.Length;
    }

    /// <summary>
    /// Left function.
    /// </summary>
    /// <param name="func">Function element.</param>
    /// <param name="iSheet">Excel sheet.</param>
    /// <returns></returns>
    private object CalcLeft(Element func, NativeExcelSheet iSheet, bool needRefSwitch)
    {
        if (func.ParamList == null || (func.ParamList.Count != 1 && func.ParamList.Count != 2))
        {
            throw new XlsCalcError(ErrorCode.ErrWorkBookNameErr, "SylaLix.SpreadSheet.Forms.FormulaEnvironment.CalcFunction ! ! " + iSheet.GetWorkbook().GetBookInfo().GetName() + "   contains invalid Parameters !" + iSheet.GetName());
        }

        object val, res1;
        Element element;
        element = (Element)func.ParamList[0];
        val = ValueConverter.GetActualValue(GetCalcRe(element, iSheet));
        if (val is Value)
            return val;

        // With only the text argument, the first character is returned; empty text gives "".
        if (func.ParamList.Count == 1)
        {
            string str = val.ToString();
            if (needRefSwitch)
                return ByteStringUtil.Left(str);
            if (str.Length > 0)
                return str.Substring(0, 1);
            else
                return "";
        }

        element = (Element)func.ParamList[1];
        res1 = ValueConverter.ToNumber(GetCalcRe(element, iSheet), mpu.GetWorkbook().GetCulture());
        if (res1 is Value)
            return res1;

        string text = val.ToString();
        // The count is truncated toward zero, so 2.9 becomes 2. The byte-based branch receives it
        // before the negative check, so ByteStringUtil handles negatives itself.
        int count = (int)NumberUtil.ToDouble(res1);
        if (needRefSwitch)
            return ByteStringUtil.Left(text, count);
        if (count < 0)
            return Value.XlErrValue;
        // A count at or beyond the text length returns the whole text. For example, LEFT("abc", 5)
        // gives "abc".
        if (count >= text.Length)
            return text;
        return text.Substring(0, count);
    }

    /// <summary>
    /// Right function.
    /// </summary>
    /// <param name="func">Function element.</param>
    /// <param name="iSheet">Excel sheet.</param>
    /// <returns></returns>
    private object CalcRight(Element func, NativeExcelSheet iSheet, bool needRefSwitch)
    {
        if (func.ParamList == null || (func.ParamList.Count != 1 && func.ParamList.Count != 2))
        {
            throw new XlsCalcError(ErrorCode.ErrWorkBookNameErr, "SylaLix.SpreadSheet.Forms.FormulaEnvironment.CalcFunction ! ! " + iSheet.GetWorkbook().GetBookInfo().GetName() + "   contains invalid Parameters !" + iSheet.GetName());
        }

        object val, res1;
        Element element;
        element = (Element)func.ParamList[0];
        val = ValueConverter.GetActualValue(GetCalcRe(element, iSheet));
        if (val is Value)
            return val;

        // With only the text argument, the last character is returned; empty text gives "".
        if (func.ParamList.Count == 1)
        {
            string str = val.ToString();
            if (needRefSwitch)
                return ByteStringUtil.Right(str);
            if (str.Length > 0)
            {
                return str.Substring(str.Length - 1, 1);
            }
            else
                return "";
        }

        string text = (string)val;
        element = (Element)func.ParamList[1];
        res1 = ValueConverter.ToNumber(GetCalcRe(element, iSheet), mpu.GetWorkbook().GetCulture());
        if (res1 is Value)
            return res1;

        int count = (int)NumberUtil.ToDouble(res1);
        if (needRefSwitch)
            return ByteStringUtil.Right(text, count);
        if (count < 0)
            return Value.XlErrValue;
        if (count >= text.Length)
            return text;
        // The tail is taken from the end. Example: RIGHT("abcdef", 2) gives Substring(4, 2), which
        // is "ef".
        return text.Substring(text.Length - count, count);
    }

    /// <summary>
    /// Mid function.
    /// </summary>
    /// <param name="func">Function element.</param>
    /// <param name="iSheet">Excel sheet.</param>
    /// <returns></returns>
    private object CalcMID(Element func, NativeExcelSheet iSheet, bool needRefSwitch)
    {
        if (func.ParamList == null || func.ParamList.Count != 3)
        {
            throw new XlsCalcError(ErrorCode.ErrWorkBookNameErr, "SylaLix.SpreadSheet.Forms.FormulaEnvironment.CalcFunction ! ! " + iSheet.GetWorkbook().GetBookInfo().GetName() + "   contains invalid Parameters !" + iSheet.GetName());
        }

        Element element = (Element)func.ParamList[0];
        object objst = GetCalcRe(element, iSheet);
        element = (Element)func.ParamList[1];
        object objstart = GetCalcRe(element, iSheet);
        element = (Element)func.ParamList[2];
        object objlen = GetCalcRe(element, iSheet);
        // A missing start or length gives #VALUE! before the text is checked, so an empty text
        // cell still yields the error.
        if (objstart == null)
        {
            return Value.XlErrValue;
        }
        if (objlen == null)
        {
            return Value.XlErrValue;
        }
        if (objst == null)
        {
            return "";
        }
        if (objst is Value)
        {
            return objst;
        }

        string st;
        if (objst is bool)
        {
            st = (bool)objst ? "" : "";
        }
        else if (objst is Array)
        {
            Array values = (Array)objst;
            // An array argument is accepted only when it has one row holding one cell; anything
            // larger gives #VALUE!.
            if (values.Length > 1)
                return Value.XlErrValue;
            values = (Array)values.GetValue(0);
            if (values.Length > 1)
                return Value.XlErrValue;
            object item = values.GetValue(0);
            if (item == null)
                return "";
            st = item.ToString();
        }
        else
        {
            st = objst.ToString();
        }

        objstart = ValueConverter.ToNumber(objstart, mpu.GetWorkbook().GetCulture());
        if (!(objstart is double))
            return objstart;
        // The 1-based start becomes a 0-based index, so a start of 2 becomes 1. Any start below 1
        // gives #VALUE!.
        int start = (int)NumberUtil.ToDouble(objstart) - 1;
        if (start < 0)
            return Value.XlErrValue;

        objlen = ValueConverter.ToNumber(objlen, mpu.GetWorkbook().GetCulture());
        if (!(objlen is double))
            return objlen;
        int olen = (int)NumberUtil.ToDouble(objlen);

        // The byte-based variant gets the original 1-based start and a length that has not been
        // checked for being negative.
        if (needRefSwitch)
            return ByteStringUtil.Mid(st, start + 1, olen);
        if (olen < 0)
            return Value.XlErrValue;
        if (start >= st.Length)
            return "";
        // Example: MID("abcdef", 2, 3) has start 1, and 1+3 ≤ 6 gives "bcd". MID("abc", 2, 5) has
        // 1+5 > 3, so it gives the rest, "bc". A start of 4 on "abc" gives "".
        if (start + olen <= st.Length)
            return st.Substring(start, olen);
        return st.Substring(start);
    }
}
