/*
 * Constant number node holding a double, which converts to itself as a number, to text, or to a
 * boolean that is true when nonzero, and never depends on a cell. A shared Zero instance is
 * created once in the static constructor.
 */
namespace MellaRio.Core.Spreadsheet.Collections
{
	internal partial class NumberLiteral : ConstantBase
	{
		public NumberLiteral(double value)
		{
			numberValue = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public double Value()
		{
			return numberValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override ValueKind Kind()
		{
			return ValueKind.Number;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override object ObjectValue()
		{
			return numberValue;
		}

		/// <summary>
		/// 30 for a whole number in 0 to 65535, otherwise 31; 3.0 gives 30, while 3.5 gives 31
		/// because the cast truncates it to 3, and -1 and 70000 also give 31.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public override byte TokenCode()
		{
			int num = (int)numberValue;
			if (numberValue == num && num >= 0 && num <= 65535)
			{
				return 30;
			}
			return 31;
		}

		public override bool DependsOn(ICellValue cell)
		{
			return false;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public override bool IsConstant()
		{
			return true;
		}

		public override NumberLiteral ToNumber(EvalContext context, CriteriaContext criteria)
		{
			return this;
		}

		public override TextCriteria ToText(EvalContext context)
		{
			return new TextCriteria(numberValue.ToString());
		}

		public override BooleanOperand ToBoolean(EvalContext context)
		{
			// Any nonzero value, NaN included, converts to true.
			return new BooleanOperand(numberValue != 0.0);
		}

		public override void AppendText(System.Text.StringBuilder builder, EvalContext context)
		{
			// Values of 1E+21 or more, and values whose magnitude is at most 1E-21, zero included,
			// use double.ToString; all others go through NumberFormatter2.
			if (!(numberValue >= 1E+21))
			{
				if (!(System.Math.Abs(numberValue) <= 1E-21))
				{
					builder.Append(NumberFormatter2.Format(numberValue));
				}
				else
				{
					builder.Append(numberValue.ToString());
				}
			}
			else
			{
				builder.Append(numberValue.ToString());
			}
		}

		public override bool EqualsExpression(Operand other)
		{
			// Equal only to another Number operand with the same value, so NaN never equals
			// anything.
			if (other.GetKind() == ValueKind.Number)
			{
				return ((NumberLiteral)other).numberValue == numberValue;
			}
			return false;
		}

		static NumberLiteral()
		{
			Zero = new NumberLiteral(0.0);
		}
	}
}
