/*
 * Holds a constant double within a formula. It reports itself as a FLOAT token, depends on no
 * worksheet, binds to itself, and builds its text and boolean forms straight from the stored
 * number.
 */
using System;
using System.Text;

class NumberLiteral : FormulaToken2
	{
		static readonly NumberLiteral Zero2 = new NumberLiteral(0.0);

		readonly double number;

		public NumberLiteral(double value)
		{
			number = value;
		}

		public double Value
		{
			get { return number; }
		}

		public override TokenKind NumericKind
		{
			get { return TokenKind.FLOAT; }
		}

		public override object ValueObject
		{
			get { return number; }
		}

		public override byte PtgCode
		{
			get
			{
				// A whole number from 0 to 65535 (for example 42.0) gives 30. Anything else, such
				// as 42.5, -1 or 70000, gives 31.
				double num = number;
				int num2 = (int)num;
				if (number == num2)
				{
					if (num2 >= 0)
					{
						if (num2 <= 65535)
						{
							return 30;
						}
					}
				}
				return 31;
			}
		}

		public override bool DependsOn(Worksheet sheet)
		{
			return false;
		}

		public override bool IsNumber
		{
			get { return true; }
		}

		public override NumberLiteral Bind(EvalContext evalContext, IResolver resolver)
		{
			return this;
		}

		public override ResultValue ToText(EvalContext evalContext)
		{
			return new ResultValue(number.ToString());
		}

		public override BoolValue ToBool(EvalContext evalContext)
		{
			// Any nonzero value, including NaN, is true.
			return new BoolValue(number != 0.0);
		}

		public override void AppendTo(StringBuilder builder, EvalContext evalContext)
		{
			// Values of 1e21 or more, and any value whose magnitude is at most 1e-21 (zero
			// included), use double.ToString. All others go through NumberFormatter3.
			if (number >= 1e+21 || Math.Abs(number) <= 1E-21)
			{
				builder.Append(number.ToString());
				return;
			}
			builder.Append(NumberFormatter3.Format(number));
		}

		public override bool IsSameAs(Expression other)
		{
			// The cast is reached only after the token kind is checked to be FLOAT, and the
			// numbers are then compared with ==.
			return (other.GetTokenKind() == TokenKind.FLOAT && ((NumberLiteral)other).number == number);
		}
	}
