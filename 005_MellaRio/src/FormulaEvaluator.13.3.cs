internal partial class FormulaEvaluator
{
	/// <summary>
	/// Takes exactly two operands and returns the product y * (int)(x / y), with the quotient
	/// truncated toward zero; for example 7 and 2 give (int)3.5 = 3, so the result is 6. Results
	/// and error values are returned as objects, so callers must handle doubles and ErrorValue
	/// instances alike.
	/// </summary>
	private object EvaluateModulo(FormulaNode3 A_0, EvalContext A_1)
	{
		int argCount = A_0.qqd().Count;
		object arg = null;
		object arg2 = null;
		
		// 解析第一个操作数
		if (argCount == 2)
		{
			FormulaNode3 argNode0 = (FormulaNode3)A_0.qqd()[0];
			arg = zuf(argNode0, A_1);
		}
		else
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x13) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x13) + A_1.tpl());
		}
		// A null first operand gives 0d at once, so the second operand is never evaluated in that
		// case.
		if (arg == null) return 0d;

		// The casts to double further down rely on the converter returning either an ErrorValue or
		// a double.
		arg = ValueConverter.alen(arg, Context.aely().ytl());
		if (arg is ErrorValue) return arg; // 错误码传播
		// A zero first operand is returned as it is, without evaluating the second operand, so an
		// error that only the second operand would produce does not show up here.
		if ((double)arg == 0) return arg;

		// 解析第二个操作数
		FormulaNode3 argNode1 = (FormulaNode3)A_0.qqd()[1];
		arg2 = zuf(argNode1, A_1);
		// A null divisor counts as zero and maps to the same Div0 error as an explicit zero.
		if (arg2 == null) return ErrorValue.Div0;

		arg2 = ValueConverter.alen(arg2, Context.aely().ytl());
		if (arg2 is ErrorValue) return arg2;

		double x = (double)arg;
		double y = (double)arg2;

		// The zero check must come before the division, otherwise x / y would give infinity or NaN
		// and the int cast would be meaningless.
		if (y == 0) return ErrorValue.Div0;
		// Operands with opposite signs give a negative product and yield Num; for example -7 and 2
		// give -14 < 0. A zero first operand never reaches this point.
		if (x * y < 0)
		{
			return ErrorValue.Num;
		}

		return (int)(x / y) * y;
	}
	
	/// <summary>
	/// Evaluates its arguments left to right, converting each one and passing the five numbers to
	/// Calculator.jtw. The first converted value that is not a double is returned unchanged, and
	/// later arguments are then not evaluated.
	/// </summary>
	private object EvaluateSixArgumentFunction(FormulaNode3 A_0, EvalContext A_1)
	{
		int argCount = A_0.qqd().Count;
		if (A_0.qqd() == null || argCount < 2 || argCount > 5)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xb) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xb) + A_1.tpl());
		}

		// 提取第一个参数
		object obj1 = zuf((FormulaNode3)A_0.qqd()[0], A_1);
		object arg1 = ValueConverter.alen(obj1, Context.aely().ytl());
		if (!(arg1 is double))
		{
			return arg1;
		}

		object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		object arg2 = ValueConverter.alen(obj2, Context.aely().ytl());
		if (!(arg2 is double))
		{
			return arg2;
		}

		object obj3 = zuf((FormulaNode3)A_0.qqd()[2], A_1);
		object arg3 = ValueConverter.alen(obj3, Context.aely().ytl());
		if (!(arg3 is double))
		{
			return arg3;
		}
		double arg3d = (double)arg3;

		// A missing fourth argument defaults to 0.
		double arg4d = 0;
		if (argCount > 3)
		{
			object obj4 = zuf((FormulaNode3)A_0.qqd()[3], A_1);
			object arg4 = ValueConverter.alen(obj4, Context.aely().ytl());
			if (!(arg4 is double))
			{
				return arg4;
			}
			arg4d = (double)arg4;
		}

		double arg5d = 0;
		if (argCount > 4)
		{
			object obj5 = zuf((FormulaNode3)A_0.qqd()[4], A_1);
			object arg5 = ValueConverter.alen(obj5, Context.aely().ytl());
			if (!(arg5 is double))
			{
				return arg5;
			}
			// The fifth argument is reduced to a flag, where 0 stays 0d and any other value
			// becomes 1d; for example 2.5 gives 1 and -3 gives 1. When it is missing it stays 0,
			// which acts as an unset flag.
			arg5d = (double)arg5 == 0 ? 0d : 1d;
		}

		return Calculator.jtw((double)arg1, (double)arg2, arg3d, arg4d, arg5d);
	}
	
	/// <summary>
	/// Accepts three or four arguments and passes three numbers and a boolean to
	/// ArithmeticFunctions.qqj. Each argument is converted in order, and any result that is not a
	/// double, such as an error value, is returned straight away.
	/// </summary>
	private object EvaluateFourArgumentFunction(FormulaNode3 A_0, EvalContext A_1)
	{
		int argCount = A_0.qqd().Count;
		if (A_0.qqd() == null || argCount < 3 || argCount > 4)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + A_1.tpl());
		}
		double arg2d = 0;
		double arg3d = 0;
		bool condition = false;

		// 提取第一个参数
		object obj1 = zuf((FormulaNode3)A_0.qqd()[0], A_1);
		object arg1 = ValueConverter.alen(obj1, Context.aely().ytl());
		if (!(arg1 is double))
		{
			return arg1;
		}

		object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		object arg2 = ValueConverter.alen(obj2, Context.aely().ytl());
		if (!(arg2 is double))
		{
			return arg2;
		}
		arg2d = (double)arg2;

		object obj3 = zuf((FormulaNode3)A_0.qqd()[2], A_1);
		object arg3 = ValueConverter.alen(obj3, Context.aely().ytl());
		if (!(arg3 is double))
		{
			return arg3;
		}
		arg3d = (double)arg3;
		
		if (argCount > 3)
		{
			object obj4 = zuf((FormulaNode3)A_0.qqd()[3], A_1);
			object obj5 = ValueConverter.alen(obj4, Context.aely().ytl());
			if (!(obj5 is double))
			{
				return obj5;
			}
			// Any nonzero fourth argument becomes true, so 0.5 counts as true; when the argument
			// is omitted the flag stays false.
			condition = (double)obj5 != 0;
		}
		else
		{
			condition = false;
		}

		return ArithmeticFunctions.qqj((double)arg1, arg2d, arg3d, condition);
	}
	
	/// <summary>
	/// Needs exactly three arguments; all three must convert to doubles before
	/// ArithmeticFunctions.qql is called, otherwise the first failing conversion result is
	/// returned.
	/// </summary>
	private object EvaluateThreeArgumentFunction(FormulaNode3 A_0, EvalContext A_1)
	{		
		if (A_0.qqd() == null || A_0.qqd().Count != 3)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + A_1.tpl());
		}
		
		object obj1 = zuf((FormulaNode3)A_0.qqd()[0], A_1);
		object arg1 = ValueConverter.alen(obj1, Context.aely().ytl());
		if (!(arg1 is double))
		{
			return arg1;
		}
		
		// 提取第二个参数
		object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		object arg2 = ValueConverter.alen(obj2, Context.aely().ytl());
		if (!(arg2 is double))
		{
			return arg2;
		}
		
		object obj3 = zuf((FormulaNode3)A_0.qqd()[2], A_1);
		object arg3 = ValueConverter.alen(obj3, Context.aely().ytl());
		if (!(arg3 is double))
		{
			return arg3;
		}
		double arg3d = (double)arg3;
		
		return ArithmeticFunctions.qql((double)arg1, (double)arg2, arg3d);
	}
	
	/// <summary>
	/// Needs exactly four arguments, and the count is checked only after the argument list has been
	/// checked for null.
	/// </summary>
	private object EvaluateFourArgumentLogical(FormulaNode3 A_0, EvalContext A_1)
	{
		if (A_0.qqd() == null)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.tpl());
		}
		
		int argCount = A_0.qqd().Count;
		double[] arg;
		object obj;
		if (argCount == 4)
		{
			int i = 0;
			arg = new double[argCount];
			// The loop stops at the first argument that does not convert to a double and returns
			// that value; the arguments after it are not evaluated.
			while(i < argCount)
			{
				obj = zuf((FormulaNode3)A_0.qqd()[i], A_1);
				object o = ValueConverter.alen(obj, Context.aely().ytl());
				if (!(o is double))
				{
					return o;
				}
				arg[i] = (double)o;
				i++;
			}
		}
		else
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.tpl());
		}

		// The first two values are truncated toward zero by the int casts, so 3.9 becomes 3 and
		// -2.7 becomes -2. The fourth value becomes a boolean that is true for any nonzero input.
		return ArithmeticFunctions.qqj((int)arg[0], (int)arg[1], arg[2], !(arg[3] == 0));
	}
	
	/// <summary>
	/// Needs exactly three arguments, which are collected into an array and converted one by one,
	/// with the same early return on the first value that is not a double.
	/// </summary>
	private object EvaluateThreeArgumentLogical(FormulaNode3 A_0, EvalContext A_1)
	{
		if (A_0.qqd() == null)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.tpl());
		}
		
		int argCount = A_0.qqd().Count;
		double[] arg;
		object obj;
		if (argCount == 3)
		{
			int i = 0;
			arg = new double[argCount];
			while(i < argCount)
			{
				obj = zuf((FormulaNode3)A_0.qqd()[i], A_1);
				object o = ValueConverter.alen(obj, Context.aely().ytl());
				if (!(o is double))
				{
					return o;
				}
				arg[i] = (double)o;
				i++;
			}
		}
		else
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.tpl());
		}

		// The third value is passed as a flag, so 0 gives false and any other number, such as -1,
		// gives true.
		return ArithmeticFunctions.qqj(arg[0], arg[1], !(arg[2] == 0));
	}
	
	/// <summary>
	/// Accepts three to five arguments and passes five numbers to ArithmeticFunctions.qqk, filling
	/// in defaults for any trailing arguments that are omitted.
	/// </summary>
	private object EvaluateFiveArgumentFunction(FormulaNode3 A_0, EvalContext A_1)
	{
		int argCount = A_0.qqd().Count;
		if (A_0.qqd() == null || argCount < 3 || argCount > 5)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xb) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xb) + A_1.tpl());
		}
		
		// 提取第一个参数
		object obj1 = zuf((FormulaNode3)A_0.qqd()[0], A_1);
		object arg1 = ValueConverter.alen(obj1, Context.aely().ytl());
		if (!(arg1 is double))
		{
			return arg1;
		}

		// 提取第二个参数
		object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		object arg2 = ValueConverter.alen(obj2, Context.aely().ytl());
		if (!(arg2 is double))
		{
			return arg2;
		}

		// 提取第三个参数
		object obj3 = zuf((FormulaNode3)A_0.qqd()[2], A_1);
		object arg3 = ValueConverter.alen(obj3, Context.aely().ytl());
		if (!(arg3 is double))
		{
			return arg3;
		}
		double arg3d = (double)arg3;

		double arg4d = 0;
		// 提取第四个参数
		if (argCount > 3)
		{
			object obj4 = zuf((FormulaNode3)A_0.qqd()[3], A_1);
			object arg4 = ValueConverter.alen(obj4, Context.aely().ytl());
			if(!(arg4 is double)) return arg4;
			arg4d = (double)arg4;
		}

		// Unlike the six-argument evaluator, the fifth value here defaults to 1 and is passed
		// through raw instead of being reduced to 0 or 1; for example 2.5 stays 2.5.
		double arg5d = 1;
		if (argCount > 4)
		{
			object obj5 = zuf((FormulaNode3)A_0.qqd()[4], A_1);
			object arg5 = ValueConverter.alen(obj5, Context.aely().ytl());
			if(!(arg5 is double)) return arg5;
			arg5d = (double)arg5;
		}

		return ArithmeticFunctions.qqk((double)arg1, (double)arg2, arg3d, arg4d, arg5d);
	}
	
	/// <summary>
	/// Has the same argument handling as EvaluateFiveArgumentFunction, with three to five
	/// arguments, a default of 0 for the fourth and 1 for the fifth, but it calls the five-double
	/// overload of ArithmeticFunctions.qqj.
	/// </summary>
	private object EvaluateFiveArgumentAlternate(FormulaNode3 A_0, EvalContext A_1)
	{
		int argCount = A_0.qqd().Count;
		if (A_0.qqd() == null || argCount < 3 || argCount > 5)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + A_1.tpl());
		}
		
		object obj1 = zuf((FormulaNode3)A_0.qqd()[0], A_1);
		object arg1 = ValueConverter.alen(obj1, Context.aely().ytl());
		if (!(arg1 is double))
		{
			return arg1;
		}

		object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		object arg2 = ValueConverter.alen(obj2, Context.aely().ytl());
		if (!(arg2 is double))
		{
			return arg2;
		}

		object obj3 = zuf((FormulaNode3)A_0.qqd()[2], A_1);
		object arg3 = ValueConverter.alen(obj3, Context.aely().ytl());
		if (!(arg3 is double))
		{
			return arg3;
		}
		double arg3d = (double)arg3;
		
		double arg4d = 0;
		if (argCount > 3)
		{
			object obj4 = zuf((FormulaNode3)A_0.qqd()[3], A_1);
			object arg4 = ValueConverter.alen(obj4, Context.aely().ytl());
			if (!(arg4 is double))
			{
				return arg4;
			}
			arg4d = (double)arg4;
		}

		double arg5d = 1;
		if (argCount > 4)
		{
			object obj5 = zuf((FormulaNode3)A_0.qqd()[4], A_1);
			object arg5 = ValueConverter.alen(obj5, Context.aely().ytl());
			if (!(arg5 is double))
			{
				return arg5;
			}
			arg5d = (double)arg5;
		}

		return ArithmeticFunctions.qqj((double)arg1, (double)arg2, arg3d, arg4d, arg5d);
	}
	
	/// <summary>
	/// Needs exactly three numeric arguments; the third one is truncated toward zero before the
	/// call.
	/// </summary>
	private object EvaluateThreeArgumentRounded(FormulaNode3 A_0, EvalContext A_1)
	{
		if (A_0.qqd() == null || A_0.qqd().Count != 3)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x13) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x13) + A_1.tpl());
		}

		object obj1 = zuf((FormulaNode3)A_0.qqd()[0], A_1);
		object arg1 = ValueConverter.alen(obj1, Context.aely().ytl());
		if (!(arg1 is double))
		{
			return arg1;
		}

		object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
		object arg2 = ValueConverter.alen(obj2, Context.aely().ytl());
		if (!(arg2 is double))
		{
			return arg2;
		}

		object obj3 = zuf((FormulaNode3)A_0.qqd()[2], A_1);
		object arg3 = ValueConverter.alen(obj3, Context.aely().ytl());
		if (!(arg3 is double))
		{
			return arg3;
		}
		double arg3d = (double)arg3;

		// The int cast drops the fraction, so 2.9 becomes 2 and -1.5 becomes -1; values outside
		// the int range are not handled here.
		return ArithmeticFunctions.qqj((double)arg1, (double)arg2, (int)arg3d);
	}
	
	/// <summary>
	/// Needs exactly two arguments, each converted in order, and returns the first value that is
	/// not a double without evaluating the rest.
	/// </summary>
	private object EvaluateTwoArgumentFunction(FormulaNode3 A_0, EvalContext A_1)
	{
		if (A_0.qqd() == null)
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + A_1.tpl());
		}

		int argCount = A_0.qqd().Count;
		object arg1 = null;
		object arg2 = null;
		if (argCount == 2)
		{
			object obj1 = zuf((FormulaNode3)A_0.qqd()[0], A_1);
			arg1 = ValueConverter.alen(obj1, Context.aely().ytl());
			if (!(arg1 is double))
			{
				return arg1;
			}
			
			object obj2 = zuf((FormulaNode3)A_0.qqd()[1], A_1);
			arg2 = ValueConverter.alen(obj2, Context.aely().ytl());
			if(!(arg2 is double))
			{
				return arg2;
			}
		}
		else
		{
			throw new FormulaException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + A_1.tov().afnx().lfg() +
			                  MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + A_1.tpl());
		}
		
		// Both casts are valid here because every path that reaches this line has confirmed that
		// arg1 and arg2 are doubles.
		return ArithmeticFunctions.qql((double)arg1, (double)arg2);
	}
}
