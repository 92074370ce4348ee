abstract partial class OperatorBase : ExpressionNode
{
	public virtual bool IsUnary()
	{
		return false;
	}

	/// <summary>
	/// The left operand lives in interface128_1 and the right in interface128_2; IsComplete,
	/// AppendTo and the equality test read these fields directly.
	/// </summary>
	public IGridRange Left()
	{
		return interface128_1;
	}

	/// <summary>
	/// With setOwner true, a non-null operand gets this operator as its owner; passing null only
	/// clears the slot.
	/// </summary>
	public void SetLeft(IGridRange operand, bool setOwner)
	{
		interface128_1 = operand;
		if (setOwner && operand != null)
		{
			operand.SetOwner(this);
		}
	}

	public IGridRange Right()
	{
		return interface128_2;
	}

	public void SetRight(IGridRange operand, bool setOwner)
	{
		interface128_2 = operand;
		if (setOwner && operand != null)
		{
			operand.SetOwner(this);
		}
	}

	/// <summary>
	/// A unary operator is complete with exactly one operand, on either side; a binary one needs
	/// both.
	/// </summary>
	public bool IsComplete()
	{
		if (IsUnary())
		{
			if (interface128_1 == null)
			{
				return interface128_2 != null;
			}
			return interface128_2 == null;
		}
		if (interface128_1 != null)
		{
			return interface128_2 != null;
		}
		return false;
	}

	/// <summary>
	/// The left operand is checked first; either side being Code2 makes the whole operator Code2,
	/// otherwise the result is Code1.
	/// </summary>
	public override WrapMode4 Evaluate(EvaluationContext context)
	{
		IGridRange operand = Left();
		if (operand != null && operand.GetDataType(context) == WrapMode4.Code2)
		{
			return WrapMode4.Code2;
		}
		operand = Right();
		if (operand != null && operand.GetDataType(context) == WrapMode4.Code2)
		{
			return WrapMode4.Code2;
		}
		return WrapMode4.Code1;
	}

	/// <summary>
	/// A missing operand prints nothing, so a unary operator with only a right operand prints as
	/// its symbol followed by that operand.
	/// </summary>
	public override void AppendTo(System.Text.StringBuilder builder, EvaluationContext context)
	{
		if (interface128_1 != null)
		{
			interface128_1.AppendTo(builder, context);
		}
		AppendSymbol(builder, context);
		if (interface128_2 != null)
		{
			interface128_2.AppendTo(builder, context);
		}
	}

	public override CellKind3 __naca0a11514740d48878c7283()
	{
		return CellKind3.const_5;
	}

	public override object Value()
	{
		return null;
	}

	public override IRangeSet Bind(EvaluationContext context, WrapMode4 mode)
	{
		// An eager context or Code2 mode always defers the whole operator.
		if (context.method_10() || mode == WrapMode4.Code2)
		{
			return new DeferredBinary(this, context, mode);
		}
		IGridRange operand = Left();
		// When only the left side is Code2, the right side is resolved now with GetBelow and a
		// DeferredBinary is built from the level and both operands; when the right side is Code2,
		// the left side is resolved the same way instead.
		if (operand != null && operand.GetDataType(context) == WrapMode4.Code2)
		{
			IGridRange right = Right();
			if (right != null && right.GetDataType(context) != WrapMode4.Code2)
			{
				return new DeferredBinary(GetLevel(), Left(), right.GetBelow(context), context, mode);
			}
			return new DeferredBinary(this, context, mode);
		}
		operand = Right();
		if (operand != null && operand.GetDataType(context) == WrapMode4.Code2)
		{
			IGridRange left = ((Left() != null) ? Left().GetBelow(context) : null);
			return new DeferredBinary(GetLevel(), left, operand, context, mode);
		}
		IGridRange resolved = ResolveSelf(context);
		if (resolved != null)
		{
			return resolved.CreateIterator(context, mode);
		}
		return new ResultWrapper(null);
	}

	/// <summary>
	/// Equal only to another operator node of the same level whose operands match pairwise, meaning
	/// both are absent, or both are present and pass IsSameAs.
	/// </summary>
	public override bool __na44bdbc4f5485adaa42db404(IGridRange other)
	{
		if (other.GetCellStyleKind() != CellKind3.const_5)
		{
			return false;
		}
		OperatorBase op = (OperatorBase)other;
		if (op.GetLevel() != GetLevel())
		{
			return false;
		}
		if (interface128_1 == null)
		{
			if (op.interface128_1 != null)
			{
				return false;
			}
		}
		else
		{
			if (op.interface128_1 == null)
			{
				return false;
			}
			if (!op.interface128_1.IsSameAs(interface128_1))
			{
				return false;
			}
		}
		if (interface128_2 == null)
		{
			if (op.interface128_2 != null)
			{
				return false;
			}
		}
		else
		{
			if (op.interface128_2 == null)
			{
				return false;
			}
			if (!op.interface128_2.IsSameAs(interface128_2))
			{
				return false;
			}
		}
		return true;
	}

	public override IGridRange FindMatch(IGridRange target)
	{
		if (__n2d9a5dbf7e807b22e2e3035d(target))
		{
			return this;
		}
		// Left is searched before right, and the first non-null Union result wins.
		if (interface128_1 != null)
		{
			IGridRange match = interface128_1.Union(target);
			if (match != null)
			{
				return match;
			}
		}
		if (interface128_2 != null)
		{
			IGridRange match = interface128_2.Union(target);
			if (match != null)
			{
				return match;
			}
		}
		return null;
	}

	/// <summary>
	/// Covers the same fifteen characters that CreateFromSymbol maps, so every delimiter yields an
	/// operator there.
	/// </summary>
	public static bool IsDelimiter(char symbol)
	{
		switch (symbol)
		{
		case ' ':
		case '%':
		case '&':
		case '(':
		case ')':
		case '*':
		case '+':
		case ',':
		case '-':
		case '/':
		case ':':
		case '<':
		case '=':
		case '>':
		case '^':
			return true;
		default:
			return false;
		}
	}

	public static OperatorBase CreateByCode(byte code)
	{
		// Inverse of the Code overrides: 8 builds ConcatOperator, 16 builds UnionOperator and 21
		// builds ParenthesisGroup, matching the values those classes return; codes outside 3 to 21
		// give null.
		return code switch
		{
			3 => new AddOperator(), 
			4 => new SubtractOperator(), 
			5 => new MultiplyOperator(), 
			6 => new DivideOperator(), 
			7 => new PowerOperator(), 
			8 => new ConcatOperator(), 
			9 => new LessThanOperator(), 
			10 => new LessOrEqualOperator(), 
			11 => new EqualOperator(), 
			12 => new GreaterOrEqualOperator(), 
			13 => new GreaterThanOperator(), 
			14 => new NotEqualOperator(), 
			15 => new IntersectOperator(), 
			16 => new UnionOperator(), 
			17 => new RangeOperator(), 
			18 => new UnaryPlusOperator(), 
			19 => new UnaryMinusOperator(), 
			20 => new PercentOperator(), 
			21 => new ParenthesisGroup(), 
			_ => null, 
		};
	}

	public static OperatorBase CreateFromSymbol(char symbol)
	{
		// Maps one character at a time: '(' and ')' both give ParenthesisGroup, '+' and '-' give
		// the binary add and subtract operators, and '<' and '>' give the strict comparisons, so
		// no two-character comparison is produced here.
		return symbol switch
		{
			' ' => new IntersectOperator(), 
			'%' => new PercentOperator(), 
			'&' => new ConcatOperator(), 
			'(' => new ParenthesisGroup(), 
			')' => new ParenthesisGroup(), 
			'*' => new MultiplyOperator(), 
			'+' => new AddOperator(), 
			',' => new UnionOperator(), 
			'-' => new SubtractOperator(), 
			'/' => new DivideOperator(), 
			':' => new RangeOperator(), 
			'<' => new LessThanOperator(), 
			'=' => new EqualOperator(), 
			'>' => new GreaterThanOperator(), 
			'^' => new PowerOperator(), 
			_ => null, 
		};
	}
}
