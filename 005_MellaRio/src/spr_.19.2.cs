/*
 * Evaluates tangent, hyperbolic, inverse, square root, exponential, logarithm, sign and absolute
 * value functions, plus a two-argument arctangent and a cell-address builder, for a wu formula
 * node in its abp context. Most methods first check the node's argument count and throw an xm on a
 * mismatch. They then evaluate each argument through ឫ and normalise it with bbj.ᜁ, using the
 * setting from this.mrd.ᜧ().mem(), before calling System.Math. A bfq result is returned unchanged
 * so it propagates up the formula, and inputs outside a function's domain return a bfq constant
 * instead of throwing.
 */
using System;

internal partial class sprᮤ
{
	private object EvaluateTan(wu node, abp context)
	{
		// The count check runs before any argument is evaluated, so a wrong arity throws without
		// side effects from ឫ; the message joins text from RecordTableEnumerator.b with
		// context.kdx().owl().ᜮ() and context.ᝀ().
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!J4bk.z(+I\\K\0@", 4) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("!J4bk.z(+I\\K\0@", 4) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		// ឫ evaluates the argument and bbj.ᜁ converts it; anything still not a double is handed
		// back as is rather than cast.
		object value = bbj.ᜁ(ឫ(argument, context), this.mrd.ᜧ().mem());
		if (!(value is double))
		{
			return value;
		}
		return Math.Tan((double)value);
	}

	private object EvaluateTanh(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("~5>(\"s>89u,Q\0]", 18) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("~5>(\"s>89u,Q\0]", 18) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = bbj.ᜁ(ឫ(argument, context), this.mrd.ᜧ().mem());
		if (!(value is double))
		{
			return value;
		}
		return Math.Tanh((double)value);
	}

	private object EvaluateAsinh(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("-1=:(!p>!@6<5*Q\0^", 1) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("-1=:(!p>!@6<5*Q\0^", 1) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = bbj.ᜁ(ឫ(argument, context), this.mrd.ᜧ().mem());
		if (!(value is double))
		{
			return value;
		}
		double d = (double)value;
		// asinh is computed as ln(d + sqrt(d² + 1)); the square root's argument is at least 1, so
		// no domain check is needed, and d = 0 gives ln(1) = 0.
		return Math.Log(d + Math.Sqrt((d * d) + 1.0));
	}

	private object EvaluateAcosh(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("U37&r 2\"'w\0*R", 16) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("U37&r 2\"'w\0*R", 16) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = bbj.ᜁ(ឫ(argument, context), this.mrd.ᜧ().mem());
		if (!(value is double))
		{
			return value;
		}
		double num2 = (double)value;
		// acosh needs x ≥ 1, so 0.5 returns bfq.ᜅ, while 1 gives ln(1 + 0) = 0.
		if (num2 < 1.0)
		{
			return bfq.ᜅ;
		}
		return Math.Log(num2 + Math.Sqrt((num2 * num2) - 1.0));
	}

	private object EvaluateAtanh(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("-4*>20y !\\\"\0um", 3) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("-4*>20y !\\\"\0um", 3) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = bbj.ᜁ(ឫ(argument, context), this.mrd.ᜧ().mem());
		if (!(value is double))
		{
			return value;
		}
		double num2 = (double)value;
		// Both ends are excluded because at -1 the ratio is 0 and at 1 the denominator is 0; for
		// 0.5 the result is ln(1.5 / 0.5) / 2 = ln 3 / 2 ≈ 0.549.
		if (num2 <= -1.0)
		{
			return bfq.ᜅ;
		}
		if (num2 >= 1.0)
		{
			return bfq.ᜅ;
		}
		return Math.Log((1.0 + num2) / (1.0 - num2)) / 2.0;
	}

	private object EvaluateAtan(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("7+?`x=_Lv9vF4\0", 10) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("7+?`x=_Lv9vF4\0", 10) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = bbj.ᜁ(ឫ(argument, context), this.mrd.ᜧ().mem());
		if (!(value is double))
		{
			return value;
		}
		double num = (double)value;
		return Math.Atan(num);
	}

	private object EvaluateAtan2(wu node, abp context)
	{
		if (node.ᜃ() == null || node.ᜃ().Count != 2)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("@2~xb.p,>$ub(-?3\r", 13) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("@2~xb.p,>$ub(-?3\r", 13) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		// The first argument is x and the second is y, passed to Math.Atan2 as (y, x), so x = 1, y
		// = 1 gives π/4; y is not evaluated when x is already a bfq.
		object xValue = ឫ(argument, context);
		xValue = bbj.ᜁ(xValue, this.mrd.ᜧ().mem());
		if (xValue is bfq)
		{
			return xValue;
		}
		argument = (wu)node.ᜃ()[1];
		object yValue = ឫ(argument, context);
		yValue = bbj.ᜁ(yValue, this.mrd.ᜧ().mem());
		if (yValue is bfq)
		{
			return yValue;
		}
		// The origin has no defined angle, so it returns bfq.ᜀ instead of the 0 that Math.Atan2
		// would give.
		if ((double)yValue == 0.0 && (double)xValue == 0.0)
		{
			return bfq.ᜀ;
		}
		return Math.Atan2((double)yValue, (double)xValue);
	}

	private object EvaluateSqrt(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+=&=|.:*))L.\0L", 1) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+=&=|.:*))L.\0L", 1) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = bbj.ᜁ(ឫ(argument, context), this.mrd.ᜧ().mem());
		if (!(value is double))
		{
			return value;
		}
		// Negative input returns bfq.ᜅ, so Math.Sqrt never yields NaN here.
		if ((double)value < 0.0)
		{
			return bfq.ᜅ;
		}
		return Math.Sqrt((double)value);
	}

	private object EvaluateExp(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2< '#3:x.\"p. ", 12) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2< '#3:x.\"p. ", 12) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = ឫ(argument, context);
		value = bbj.ᜁ(value, this.mrd.ᜧ().mem());
		if (value is bfq)
		{
			return value;
		}
		// Math.Exp overflows to positive infinity for arguments above about 709.78, e.g. 710, and
		// that case is reported as bfq.ᜅ; underflow to 0 is returned as 0.
		double d = Math.Exp((double)value);
		if (double.IsInfinity(d))
		{
			return bfq.ᜅ;
		}
		return d;
	}

	private object EvaluateLn(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("*470wn\0;up`u;Y", 16) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("*470wn\0;up`u;Y", 16) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = ឫ(argument, context);
		value = bbj.ᜁ(value, this.mrd.ᜧ().mem());
		if (value is bfq)
		{
			return value;
		}
		double num = (double)value;
		// Zero and negatives are rejected because Math.Log would return negative infinity or NaN
		// for them.
		if (num <= 0.0)
		{
			return bfq.ᜅ;
		}
		return Math.Log(num);
	}

	private object EvaluateLog10(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("*470wn\0;up`u;Y", 8) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("*470wn\0;up`u;Y", 8) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = ឫ(argument, context);
		value = bbj.ᜁ(value, this.mrd.ᜧ().mem());
		if (value is bfq)
		{
			return value;
		}
		// The same domain rule as the natural log applies: only strictly positive values reach
		// Math.Log10.
		if ((double)value <= 0.0)
		{
			return bfq.ᜅ;
		}
		return Math.Log10((double)value);
	}

	private object EvaluateSign(wu node, abp context)
	{
		if (node.ᜃ().Count != 1)
		{
			throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".)(!*u8<^  ,u9", 5) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(".)(!*u8<^  ,u9", 5) + context.ᝀ());
		}
		wu argument = (wu)node.ᜃ()[0];
		object value = ឫ(argument, context);
		value = bbj.ᜁ(value, this.mrd.ᜧ().mem());
		if (value is bfq)
		{
			return value;
		}
		double d = (double)value;
		// A NaN fails both comparisons and falls through to 0.0.
		if (d < 0.0)
		{
			return -1.0;
		}
		if (d > 0.0)
		{
			return 1.0;
		}
		return 0.0;
	}

	private object EvaluateAbs(wu node, abp context)
	{
		wu argument = (wu)node.ᜃ()[0];
		// This method works on the raw evaluated value, without bbj.ᜁ, and picks its result by
		// runtime type.
		object value = ឫ(argument, context);
		if (value == null)
		{
			// An empty (null) argument counts as 0.
			return 0.0;
		}
		if (value is bfq)
		{
			return value;
		}
		if (value is Array)
		{
			// Arrays are handed as a whole to sprᩚ.ᜀ together with mrd.
			return sprᩚ.ᜀ(this.mrd, value);
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return (bool)value ? 1.0 : 0.0;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			return Math.Abs((double)value);
		case TypeCode.DateTime:
			// A DateTime is first turned into a number by bpr.ᜀ with the same mrd setting, then
			// made non-negative.
			return Math.Abs(bpr.ᜀ((DateTime)value, this.mrd.ᜧ().mem()));
		default:
			// Any other type, such as a string, gets bfq.ᜈ.
			return bfq.ᜈ;
		}
	}

	private object EvaluateAddress(wu node, abp context)
	{
		object rowValue = ឫ((wu)node.ᜃ()[0], context);
		rowValue = bbj.ᜁ(rowValue, this.mrd.ᜧ().mem());
		if (rowValue is bfq)
		{
			return rowValue;
		}
		// Row and column go through hs.ᜃ and an int cast, and each must be at least 1 or the
		// result is bfq.ᜈ.
		int rowIndex = (int)hs.ᜃ(rowValue);
		if (rowIndex < 1)
		{
			return bfq.ᜈ;
		}
		object columnValue = ឫ((wu)node.ᜃ()[1], context);
		columnValue = bbj.ᜁ(columnValue, this.mrd.ᜧ().mem());
		if (columnValue is bfq)
		{
			return columnValue;
		}
		int columnIndex = (int)hs.ᜃ(columnValue);
		if (columnIndex < 1)
		{
			return bfq.ᜈ;
		}
		// These are converted to zero-based indexes for bpr.ᜀ, so row 1, column 3 become 0 and 2.
		rowIndex--;
		columnIndex--;
		// Without a third argument both parts stay absolute.
		bool rowAbsolute = true;
		bool columnAbsolute = true;
		if (node.ᜃ().Count > 2)
		{
			wu typeNode = (wu)node.ᜃ()[2];
			object typeValue = ឫ(typeNode, context);
			// When the third argument evaluates to null and typeNode.ᜁ()[0] is 22, the type is
			// taken as 1. Any other null keeps both flags true, because the switch below is
			// skipped.
			if (typeValue == null && typeNode.ᜁ()[0] == 22)
			{
				typeValue = 1.0;
			}
			else
			{
				typeValue = bbj.ᜁ(typeValue, this.mrd.ᜧ().mem());
			}
			if (typeValue is bfq)
			{
				return typeValue;
			}
			if (typeValue != null)
			{
				// Values 5–8 map exactly like 1–4. 1 keeps both parts absolute, 2 keeps only the
				// row absolute, 3 keeps only the column absolute, and 4 keeps neither; anything
				// else returns bfq.ᜈ.
				switch ((int)hs.ᜃ(typeValue))
				{
				case 1:
				case 5:
					break;
				case 2:
				case 6:
					columnAbsolute = false;
					break;
				case 3:
				case 7:
					rowAbsolute = false;
					break;
				case 4:
				case 8:
					rowAbsolute = (columnAbsolute = false);
					break;
				default:
					return bfq.ᜈ;
				}
			}
		}
		if (node.ᜃ().Count > 3)
		{
			ឫ((wu)node.ᜃ()[3], context);
		}
		string sheetName = null;
		if (node.ᜃ().Count > 4)
		{
			object sheetValue = ឫ((wu)node.ᜃ()[4], context);
			if (sheetValue != null)
			{
				// The fifth argument is converted by bbj.ᜀ. When bxj.ᜆ holds for the name, text
				// from RecordTableEnumerator.b is added on both sides of it.
				sheetValue = bbj.ᜀ(sheetValue);
				if (sheetValue is bfq)
				{
					return sheetValue;
				}
				sheetName = (string)sheetValue;
				if (sheetName != null && bxj.ᜆ(sheetName))
				{
					sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
				}
			}
		}
		string address = bpr.ᜀ(rowIndex, columnIndex);
		if (rowAbsolute)
		{
			// The row marker is inserted before the first character between '0' and '9' in the
			// text from bpr.ᜀ; if there is no such character, nothing is inserted.
			for (int position = 0; position < address.Length; position++)
			{
				if (address[position] >= '0' && address[position] <= '9')
				{
					address = address.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
					break;
				}
			}
		}
		if (columnAbsolute)
		{
			// The column marker always goes at index 0 of the address.
			address = address.Insert(0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		if (sheetName != null)
		{
			// The sheet name and its separator are prefixed last, so they sit in front of any
			// markers already added.
			address = sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + address;
		}
		return address;
	}
}
