/*
 * Evaluates a group of single-value math functions and a cell-address builder for a formula
 * evaluator, each taking the parsed argument node and the cell being computed. Most of the numeric
 * functions follow one pattern. They check the argument count and evaluate the child node with
 * EvaluateOperand. They pass the result through ValueConverter.amjs with a setting from
 * ApplicationContext. Then they either compute on the resulting double or hand back whatever
 * non-double value came out, so error values flow through unchanged. Domain violations return
 * ErrorValue.Num rather than NaN or infinity. EvaluateAddress reads up to five arguments and
 * assembles address text from zero-based row and column indexes, inserting markers for absolute
 * parts and prefixing a sheet name.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	#region Function: EvaluateTan(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the tangent of a single argument.
	/// </summary>
	private object EvaluateTan(RecordNode args, Cell4 context)
    {
        object lvalue = null;

		// A wrong argument count throws a FormulaException rather than returning an error value,
		// so it aborts the whole evaluation. The message joins text taken from the context with
		// the cell position from FormatPosition.
		if (args.Children.Count != 1)
		throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 8) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 8) + context.FormatPosition());

        RecordNode operand = (RecordNode) ((System.Collections.IList) args.Children)[0];
        
        lvalue = EvaluateOperand(operand, context);
        
        // The conversion runs before the type test. Anything that is still not a double
        // afterwards, such as an ErrorValue, is returned as is instead of being computed.
        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());
        
        if (lvalue is double)
        {
            return Math.Tan((double)lvalue);
        }
        return lvalue;
    }
	#endregion

	#region Function: EvaluateTanh(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the hyperbolic tangent of a single argument.
	/// </summary>
	private object EvaluateTanh(RecordNode args, Cell4 context)
    {
        object lvalue = null;

		if (args.Children.Count != 1)
		throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 5) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 5) + context.FormatPosition());

        RecordNode operand = (RecordNode) ((System.Collections.IList) args.Children)[0];
        
        lvalue = EvaluateOperand(operand, context);
        
        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());
        
        if (lvalue is double)
        {
            return Math.Tanh((double)lvalue);
        }
        return lvalue;
    }
	#endregion

	#region Function: EvaluateAsinh(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the inverse hyperbolic sine of a single argument.
	/// </summary>
	private object EvaluateAsinh(RecordNode args, Cell4 context)
    {
        object lvalue = null;
        if (args.Children.Count != 1)
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 4) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 4) + context.FormatPosition());

        RecordNode operand = (RecordNode)((System.Collections.IList)args.Children)[0];

        lvalue = EvaluateOperand(operand, context);

        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        if (lvalue is double)
        {
            double x = (double)lvalue;
            // Computes asinh as ln(x + sqrt(x*x + 1)). The value under the root is at least 1, so
            // every finite input has a result. Example: x = 0 gives ln(0 + 1) = 0.
            return Math.Log(x + Math.Sqrt(x * x + 1d));
        }
        return lvalue;
    }
	#endregion

	#region Function: EvaluateAcosh(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the inverse hyperbolic cosine of a single argument.
	/// </summary>
	private object EvaluateAcosh(RecordNode args, Cell4 context)
    {
        object lvalue = null;
        double x = 0;

		if (args.Children.Count != 1)
		throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 4) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 4) + context.FormatPosition());

        RecordNode operand = (RecordNode) ((System.Collections.IList) args.Children)[0];
        
        lvalue = EvaluateOperand(operand, context);
        
        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        if (!(lvalue is double))
            return lvalue;

        x = (double)lvalue;
        
        // Inputs below 1 are outside the domain of acosh and give #NUM. At x = 1 the root is 0 and
        // the result is ln(1) = 0.
        if (x < 1)
            return ErrorValue.Num;
        
        // Uses ln(x + sqrt(x*x - 1)). For x = 2 that is ln(2 + 1.732), about 1.317.
        return Math.Log(x + Math.Sqrt(x * x - 1));
    }
	#endregion

	#region Function: EvaluateAtanh(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the inverse hyperbolic tangent of a single argument.
	/// </summary>
	private object EvaluateAtanh(RecordNode args, Cell4 context)
    {
        object lvalue = null;

        RecordNode operand;

        double a = 0;

		if (args.Children.Count != 1)
		throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 8) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 8) + context.FormatPosition());

        operand = (RecordNode) ((System.Collections.IList) args.Children)[0];
        
        lvalue = EvaluateOperand(operand, context);
        
        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        if (!(lvalue is double))
            return lvalue;

        a = (double)lvalue;

        // Both ends are excluded because the formula below would divide by zero at 1 and take the
        // log of zero at -1.
        if (a <= -1 || a >= 1)
            return ErrorValue.Num;

        // Example: a = 0.5 gives ln(1.5 / 0.5) / 2 = ln(3) / 2, about 0.549.
        return Math.Log((1 + a) / (1 - a)) / 2;
    }
	#endregion

	#region Function: EvaluateAtan(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the arctangent of a single argument.
	/// </summary>
	private object EvaluateAtan(RecordNode args, Cell4 context)
    {
        object lvalue = null;
        if (args.Children.Count != 1)
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 12) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 12) + context.FormatPosition());

        RecordNode operand = (RecordNode)((System.Collections.IList)args.Children)[0];

        lvalue = EvaluateOperand(operand, context);

        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        if (lvalue is double)
        {
            double x = (double)lvalue;
            return Math.Atan(x);
        }
        return lvalue;
    }
	#endregion

	#region Function: EvaluateAtan2(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the arctangent of the given x and y coordinates.
	/// </summary>
	private object EvaluateAtan2(RecordNode args, Cell4 context)
    {
        object lvalue = null;
        object y = null;
        if (args.Children == null || args.Children.Count != 2)
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 15) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 15) + context.FormatPosition());

        // The first argument is the x coordinate and the second the y coordinate. Each is
        // evaluated and converted in turn, and an error in the first returns before the second is
        // evaluated.
        RecordNode r0 = (RecordNode)args.Children[0];
        lvalue = EvaluateOperand(r0, context);
        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());
        if (lvalue is ErrorValue)
            return lvalue;

        RecordNode r1 = (RecordNode)args.Children[1];
        y = EvaluateOperand(r1, context);
        y = ValueConverter.amjs(y, ApplicationContext.afok().zqz());
        if (y is ErrorValue)
            return y;

        // The origin has no defined angle, so two zeros give #DIV/0!. Any other pair goes to
        // Math.Atan2 with y first.
        if ((double)y == 0 && (double)lvalue == 0)
            return ErrorValue.Div0;

        // Example: first argument 1 and second 1 give Atan2(1, 1) = π/4, about 0.785. First
        // argument -1 and second 0 give π.
        return Math.Atan2((double)y, (double)lvalue);
    }
	#endregion

	#region Function: EvaluateSqrt(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the square root of a single argument.
	/// </summary>
	private object EvaluateSqrt(RecordNode args, Cell4 context)
    {
        object lvalue = null;
        if (args.Children.Count != 1)
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 17) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 17) + context.FormatPosition());

        RecordNode operand = (RecordNode)((System.Collections.IList)args.Children)[0];

        lvalue = EvaluateOperand(operand, context);

        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        if (lvalue is double)
        {
            // Negative inputs give #NUM instead of the NaN that Math.Sqrt would return.
            if ((double)lvalue < 0)
                return ErrorValue.Num;
            return Math.Sqrt((double)lvalue);
        }
        return lvalue;
    }
	#endregion

	#region Function: EvaluateExp(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns e raised to the power of a single argument.
	/// </summary>
	private object EvaluateExp(RecordNode args, Cell4 context)
    {
        object lvalue = null;
        if (args.Children.Count != 1)
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 17) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 17) + context.FormatPosition());

        RecordNode operand = (RecordNode)((System.Collections.IList)args.Children)[0];

        lvalue = EvaluateOperand(operand, context);

        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        // Here the test is for an error rather than for a double, so every non-error value is cast
        // to double.
        if (!(lvalue is ErrorValue))
        {
            double pi = Math.Exp((double)lvalue);
            // Math.Exp returns positive infinity once the result exceeds the double range, for
            // example at an argument of 710, and that case is reported as #NUM. Large negative
            // arguments give 0 and are returned normally.
            if (Double.IsInfinity(pi))
                return ErrorValue.Num;
            return pi;
        }
        return lvalue;
    }
	#endregion

	#region Function: EvaluateLog(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the natural logarithm of a single argument.
	/// </summary>
	private object EvaluateLog(RecordNode args, Cell4 context)
    {
        object lvalue = null;

        RecordNode operand;

        double x = 0;

		if (args.Children.Count != 1)
		throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 10) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 10) + context.FormatPosition());

        operand = (RecordNode) ((System.Collections.IList) args.Children)[0];
        
        lvalue = EvaluateOperand(operand, context);
        
        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        if (lvalue is ErrorValue)
            return lvalue;

        x = (double)lvalue;

        // Zero and negative inputs have no logarithm. They return #NUM in place of the negative
        // infinity or NaN that Math.Log would give.
        if (x <= 0)
            return ErrorValue.Num;

        return Math.Log(x);
    }
	#endregion

	#region Function: EvaluateLog10(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the base-10 logarithm of a single argument.
	/// </summary>
	private object EvaluateLog10(RecordNode args, Cell4 context)
    {
        object lvalue = null;
        if (args.Children.Count != 1)
            throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 17) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 17) + context.FormatPosition());

        RecordNode operand = (RecordNode)((System.Collections.IList)args.Children)[0];

        lvalue = EvaluateOperand(operand, context);

        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());

        if (lvalue is ErrorValue)
            return lvalue;

        // Same domain rule as the natural logarithm: only positive values reach Math.Log10, so an
        // argument of 1000 gives 3.
        if ((double)lvalue <= 0)
            return ErrorValue.Num;
        return Math.Log10((double)lvalue);
    }
	#endregion

	#region Function: EvaluateSign(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns -1, 0 or 1 according to the sign of a single argument.
	/// </summary>
	private object EvaluateSign(RecordNode args, Cell4 context)
    {
        object lvalue = null;

        RecordNode operand;

        double a = 0;

		if (args.Children.Count != 1)
		throw new FormulaException(ErrorCode3.WrongArgumentCount, RecordTableEnumerator.b("", 3) + context.uay().agqk().loo() + RecordTableEnumerator.b("", 3) + context.FormatPosition());

        operand = (RecordNode) ((System.Collections.IList) args.Children)[0];
        
        lvalue = EvaluateOperand(operand, context);
        
        lvalue = ValueConverter.amjs(lvalue, ApplicationContext.afok().zqz());
        
        if (lvalue is ErrorValue)
            return lvalue;

        a = (double) lvalue;

        // The sign is returned as a double (-1, 0 or 1) so it combines with other numeric results.
        // NaN fails both tests and falls through to 0.
        if (a < 0)
            return - 1d;
        
        if (a > 0)
            return 1d;

        return 0d;
    }
	#endregion

	#region Function: EvaluateAbs(RecordNode args, Cell4 context)

	/// <summary>
	/// Returns the absolute value of a single argument.
	/// </summary>
	private object EvaluateAbs(RecordNode args, Cell4 context)
    {
        object lvalue = null;

        // Unlike the other functions here, the operand is not passed through ValueConverter.amjs,
        // so its raw type decides the branch below.
        RecordNode operand = (RecordNode)((System.Collections.IList)args.Children)[0];

        lvalue = EvaluateOperand(operand, context);

        // An empty operand counts as zero.
        if (lvalue == null)
		return (double)0;

		if (lvalue is ErrorValue)
			return lvalue;

        // Array results are handed whole to NestedArrayZalnenor.AbsoluteNestedDoubles with the
        // application context, and its result is returned as is.
        if (lvalue is Array)
        {
			return NestedArrayZalnenor.AbsoluteNestedDoubles(ApplicationContext, lvalue);
        }
        
        // The type code chooses the handling. Doubles take their absolute value and true and false
        // become 1 and 0. Dates are turned into a number by DateConverter.avgo using the same
        // application setting and then made positive. Every other type, strings included, gives
        // #VALUE!.
        switch (System.Type.GetTypeCode(lvalue.GetType()))
        {
            case System.TypeCode.Double:
                {
                    lvalue = Math.Abs((double)lvalue);
                    break;
                }
            case System.TypeCode.Boolean:
                {
                    if ((bool)lvalue)
                        lvalue = (double)1;
                    else
                        lvalue = (double)0;
                    break;
                }
            case System.TypeCode.DateTime:
                {
                    lvalue = Math.Abs(DateConverter.avgo((DateTime)lvalue, ApplicationContext.afok().zqz()));
                    break;
                }
            default:
                lvalue = ErrorValue.Value;
                break;
        }
        return lvalue;
    }
	#endregion

	#region Function: EvaluateAddress(RecordNode args, Cell4 context)

	/// <summary>
	/// Builds the text of a cell address from row, column, reference type and sheet name.
	/// </summary>
	private object EvaluateAddress(RecordNode args, Cell4 context)
    {
        // referenceType stays null unless a third argument is given. Both absolute flags start
        // true, so with no third argument the address is fully absolute.
        object row = null,
                column = null,
                referenceType = null;

        string sheet = null;

        string str = null;

        bool absoluteRow = true,
            absoluteColumn = true;

        RecordNode operand;

        int rowIndex = 0,
            columnIndex = 0;

        operand = (RecordNode) ((System.Collections.IList) args.Children)[0];
        
        row = EvaluateOperand(operand, context);
        
        row = ValueConverter.amjs(row, ApplicationContext.afok().zqz());

		if (row is ErrorValue)
			return row;

        // The cast truncates toward zero, so a row of 2.9 becomes 2 and 0.5 becomes 0, which fails
        // the check below with #VALUE!.
        rowIndex = (int) ValueConverter3.ToDouble(row);
        if (rowIndex < 1)
            return ErrorValue.Value;

        operand = (RecordNode) ((System.Collections.IList) args.Children)[1];

        column = EvaluateOperand(operand, context);

        column = ValueConverter.amjs(column, ApplicationContext.afok().zqz());

        if (column is ErrorValue)
            return column;

        columnIndex = (int) ValueConverter3.ToDouble(column);
        if (columnIndex < 1)
            return ErrorValue.Value;

        // Both indexes are made zero-based here, after validation, for the DateConverter.avgo call
        // below. Row 1, column 1 becomes 0, 0.
        rowIndex --;
        columnIndex --;

        if (args.Children.Count > 2)
        {
			operand = (RecordNode) ((System.Collections.IList) args.Children)[2];
	        
            referenceType = EvaluateOperand(operand, context);

            // An operand that evaluates to null and whose first data byte is 22 is treated as
            // reference type 1. Any other value is converted before the switch.
            if (referenceType == null && operand.Data[0] == 22)
                referenceType = 1d;
            else
                referenceType = ValueConverter.amjs(referenceType, ApplicationContext.afok().zqz());

            if (referenceType is ErrorValue)
                return referenceType;

            if (referenceType != null)
            {
                // Types 1 to 4 and 5 to 8 pair up with the same meaning. Type 1 keeps both parts
                // absolute, 2 makes the column relative, 3 makes the row relative and 4 makes both
                // relative. Any other whole number gives #VALUE!, and a value of 2.7 truncates to
                // 2.
                switch ((int) ValueConverter3.ToDouble(referenceType))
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
                        absoluteRow = absoluteColumn = false;
                        break;
                    default:
                        return ErrorValue.Value;
                }
            }
        }

        if (args.Children.Count > 3)
        {
			operand = (RecordNode) ((System.Collections.IList) args.Children)[3];
            EvaluateOperand(operand, context);
        }

        if (args.Children.Count > 4)
        {
            // The fifth argument is an optional sheet name. A null result leaves sheet null, so no
            // prefix is added.
            object result = EvaluateOperand((RecordNode) ((System.Collections.IList) args.Children)[4], context);
            if (result != null)
            {
                result = ValueConverter.amju(result);
                if (result is ErrorValue)
                    return result;

                sheet = (string)result;
                // When NameValidator.bbkh accepts the name, it is wrapped on both sides with the
                // same marker string used elsewhere in this method.
                if (sheet != null && NameValidator.bbkh(sheet))
                    sheet = RecordTableEnumerator.b("", 14) + sheet + RecordTableEnumerator.b("", 14);
            }
        }

        // Builds the plain address text from the zero-based indexes. The marker insertions below
        // change only this string.
        str = DateConverter.avgo(rowIndex, columnIndex);

        if (absoluteRow)
        {
            int position = 0;
            // The scan stops at the first digit and inserts the marker before it, separating the
            // leading non-digit part from the row digits. If no digit is found, nothing is
            // inserted.
            while (position < str.Length)
            {
                if (str[position] >= '0' && str[position] <= '9')
                {
                    str = str.Insert(position, RecordTableEnumerator.b("", 14));
                    break;
                }

                position ++;
            }
        }

        // Inserting at index 0 puts the column marker in front of the whole text. It runs after
        // the row scan, so the scan sees the unmodified address.
        if (absoluteColumn)
            str = str.Insert(0, RecordTableEnumerator.b("", 14));

        // The sheet prefix goes on last, so none of the marker insertions above land inside the
        // sheet name.
        if (sheet != null)
            str = sheet + RecordTableEnumerator.b("", 14) + str;

        return str;
    }
    #endregion
}
