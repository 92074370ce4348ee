partial class FunctionCall : ExpressionNode
{
	public FunctionCall(FunctionDefinition definition)
	{
		class1936_0 = definition;
	}

	public FunctionDefinition Function()
	{
		return class1936_0;
	}

	public override CellKind3 Kind()
	{
		return CellKind3.const_7;
	}

	public override object Value()
	{
		return class1936_0;
	}

	/// <summary>
	/// Starts from the function's declared result type and raises it to Code2 when some argument
	/// produces Code2 in a parameter slot that is not declared Code2; a call with no arguments
	/// keeps the declared type.
	/// </summary>
	public override WrapMode4 Evaluate(EvaluationContext context)
	{
		WrapMode4 result = class1936_0.method_2().imethod_0();
		if (result != WrapMode4.Code2 && interface128_1 != null && interface128_1.Length != 0 && HasArrayArgument(context))
		{
			result = WrapMode4.Code2;
		}
		return result;
	}

	/// <summary>
	/// Null arguments are skipped, and a parameter that imethod_2 declares as Code2 never counts,
	/// so only a Code2 argument in a non-Code2 slot returns true.
	/// </summary>
	private bool HasArrayArgument(EvaluationContext context)
	{
		IRowColumnInfo info = class1936_0.method_2();
		for (int i = 0; i < interface128_1.Length; i++)
		{
			IGridRange argument = interface128_1[i];
			if (argument != null && info.imethod_2(i) != WrapMode4.Code2 && argument.GetDataType(context) == WrapMode4.Code2)
			{
				return true;
			}
		}
		return false;
	}

	public override byte Code()
	{
		if (class1936_0.method_2().GetIsExpanded())
		{
			return 33;
		}
		return 34;
	}

	public int ArgumentCount()
	{
		if (interface128_1 != null)
		{
			return interface128_1.Length;
		}
		return 0;
	}

	public IGridRange[] Arguments()
	{
		return interface128_1;
	}

	public void SetArguments(IGridRange[] arguments)
	{
		// An empty array is stored as null, so ArgumentCount reports 0 and AppendTo prints empty
		// parentheses.
		if (arguments != null && arguments.Length < 1)
		{
			arguments = null;
		}
		interface128_1 = arguments;
		if (arguments != null)
		{
			IRowColumnInfo info = class1936_0.method_2();
			// GetRowIndex is the upper bound and GetColumnIndex the lower bound on the count; the
			// array is already stored in the field when either check throws FormulaException.
			if (arguments.Length > info.GetRowIndex())
			{
				throw new FormulaException(ErrorCode2.const_5, "You have entered too many parameters for function " + class1936_0.method_0());
			}
			if (arguments.Length < info.GetColumnIndex())
			{
				throw new FormulaException(ErrorCode2.const_5, "You have entered too few parameters for function " + class1936_0.method_0());
			}
		}
	}

	public override void AppendTo(System.Text.StringBuilder builder, EvaluationContext context)
	{
		builder.Append(class1936_0.method_0());
		builder.Append('(');
		if (interface128_1 != null && interface128_1.Length != 0)
		{
			// ';' is used only when a context is given and method_14 returns OpcodeKind2.Value14;
			// otherwise ',' is used.
			char separator = ((context == null || context.method_14() != OpcodeKind2.Value14) ? ',' : ';');
			IGridRange[] array = interface128_1;
			foreach (IGridRange argument in array)
			{
				if (argument != null)
				{
					argument.AppendTo(builder, context);
				}
				builder.Append(separator);
			}
			// A separator follows each argument, null or not, and the last one is removed here, so
			// arguments A, null, B print as F(A,,B).
			builder.Length--;
		}
		builder.Append(')');
	}

	protected override IGridRange Reduce(EvaluationContext context)
	{
		return null;
	}

	public override IRangeSet Bind(EvaluationContext context, WrapMode4 mode)
	{
		// const_63 always wraps the call itself and const_78 skips the array check. Any other
		// function binds through ArrayCall when it is not declared Code2, has arguments, and
		// either the context is eager or an argument is Code2; otherwise the resolved value is
		// iterated, or an empty ResultWrapper is returned.
		switch (class1936_0.method_1())
		{
		case FunctionKind.const_78:
			break;
		case FunctionKind.const_63:
			return new ResultWrapper(this);
		default:
			if (class1936_0.method_2().imethod_0() != WrapMode4.Code2 && interface128_1 != null && interface128_1.Length != 0 && (IsEagerContext(context, mode) || HasArrayArgument(context)))
			{
				return new ArrayCall(this, context, mode);
			}
			break;
		}
		IGridRange resolved = ResolveSelf(context);
		if (resolved != null)
		{
			return resolved.CreateIterator(context, mode);
		}
		return new ResultWrapper(null);
	}

	internal static bool IsEagerContext(EvaluationContext context, WrapMode4 mode)
	{
		if (!context.method_10())
		{
			return mode == WrapMode4.Code2;
		}
		return true;
	}

	public override bool __na44bdbc4f5485adaa42db404(IGridRange other)
	{
		if (other.GetCellStyleKind() != CellKind3.const_7)
		{
			return false;
		}
		FunctionCall call = (FunctionCall)other;
		if (class1936_0.method_0() != call.class1936_0.method_0())
		{
			return false;
		}
		if (!FormulaHelpers.ArraysEqual(interface128_1, call.interface128_1))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns this node on a match, else the first non-null Union result over the arguments in
	/// order.
	/// </summary>
	public override IGridRange FindMatch(IGridRange target)
	{
		if (__n2d9a5dbf7e807b22e2e3035d(target))
		{
			return this;
		}
		if (interface128_1 != null && interface128_1.Length != 0)
		{
			for (int i = 0; i < interface128_1.Length; i++)
			{
				if (interface128_1[i] != null)
				{
					IGridRange result = interface128_1[i].Union(target);
					if (result != null)
					{
						return result;
					}
				}
			}
		}
		return null;
	}
}
