internal partial class SpanRun : CompoundBase
{
	/// <summary>
	/// The base constructor receives the results of EvaluateArguments before this body runs. The
	/// body then stores the container, its argument info and the array-mode flag.
	/// </summary>
	public SpanRun(Block block, EvalContext context, CompositionMode mode)
		: base(context, EvaluateArguments(block, context, mode))
	{
		pad = block.alzy();
		paf = pad.fku();
		// Same flag EvaluateArguments computes; when true, BuildSpan composes every argument in
		// Array mode instead of each parameter's own mode.
		pae = Block.__n6b86b273ff34fce19d6b804e(context, mode);
		bool flag = true;
		pag = flag;
	}

	/// <summary>
	/// Used by Restrict and Clip with results that are already evaluated; pae stays default here,
	/// so callers copy it in an object initializer.
	/// </summary>
	private SpanRun(Container container, EvalContext context, ComputeResult[] results, bool flag)
		: base(context, results)
	{
		pad = container;
		paf = container.fku();
		pag = flag;
	}

	/// <summary>
	/// Returns one result slot per argument expression. Four kinds pre-fill one slot; the loop
	/// fills every remaining slot whose expression is non-null. Slots for null expressions stay
	/// null.
	/// </summary>
	private static ComputeResult[] EvaluateArguments(Block block, EvalContext context, CompositionMode mode)
	{
		Container container = block.alzy();
		Expression[] array = block.amab();
		ComputeResult[] array2 = new ComputeResult[array.Length];
		ArgumentInfo argumentInfo = container.fku();
		ElementKind kind = container.fkt();
		switch (kind)
		{
		// Kinds 8 and 9 evaluate argument 0 as a Value, then clip (8) or restrict (9) it to index
		// 0. Kinds 101 and 102 route argument 2 through EvaluateTableArgument.
		case ElementKind.EXCEL_97_9_FORMULA_8:
			array2[0] = EvaluateFirstArgument(array[0], context, true);
			break;
		case ElementKind.EXCEL_97_9_FORMULA_9:
			array2[0] = EvaluateFirstArgument(array[0], context, false);
			break;
		case ElementKind.EXCEL_97_9_FORMULA_101:
			array2[2] = EvaluateTableArgument(array[2], context, true);
			break;
		case ElementKind.EXCEL_97_9_FORMULA_102:
			array2[2] = EvaluateTableArgument(array[2], context, false);
			break;
		}
		bool arrayMode = Block.__n6b86b273ff34fce19d6b804e(context, mode);
		for (int num = 0; num < array.Length; num++)
		{
			if (array2[num] != null || array[num] == null)
			{
				continue;
			}

			CompositionMode argumentMode = argumentInfo.__n6b86b273ff34fce19d6b804e(num);
			// Arguments whose parameter mode is not Array, and reference functions, are evaluated
			// now. Other Array-mode arguments are wrapped unevaluated in ElementWrapper.
			if (argumentMode != CompositionMode.Array || IsReferenceFunction(array[num]))
			{
				array2[num] = array[num].__n5feceb66ffc86f38d952786c(context, arrayMode ? CompositionMode.Array : argumentMode);
			}
			else
			{
				array2[num] = new ElementWrapper(array[num]);
			}
		}

		return array2;
	}

	public override NodeKind Kind()
	{
		return NodeKind.Function;
	}

	protected override Expression BuildSpan(int row, int column, LayoutOptions options)
	{
		Expression[] array = new Expression[fjp.Length];
		for (int i = 0; i < array.Length; i++)
		{
			// Each stored result is turned back into an expression for the given row and column,
			// using the same mode rule as construction.
			array[i] = ErrorFactory.arce(fjp[i], fjo, pae ? CompositionMode.Array : paf.__n6b86b273ff34fce19d6b804e(i), row, column);
		}

		Block block = new Block(pad);
		block.amaa(array);
		block.__n5feceb66ffc86f38d952786c(options);
		return block;
	}

	protected override Expression WrapBlock(Expression[] arguments, LayoutOptions options)
	{
		Block block = new Block(pad);
		// With no arguments, one array of fjp.Length null entries is created on first use and
		// reused by later calls.
		if (arguments == null)
		{
			if (pah == null)
			{
				pah = new Expression[fjp.Length];
			}

			arguments = pah;
		}

		block.amaa(arguments);
		block.__n5feceb66ffc86f38d952786c(options);
		return block;
	}

	public override ComputeResult Restrict(int index)
	{
		// When fjj is 1, there is nothing to narrow. Otherwise each non-null result is restricted
		// to index, and a new run is built that keeps the same container, context, flag and pae.
		if (fjj == 1)
		{
			return this;
		}

		ComputeResult[] array = new ComputeResult[fjp.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (fjp[i] == null)
			{
				continue;
			}

			array[i] = fjp[i].__neb1e33e8a81b697b75855af6(index);
		}

		return new SpanRun(pad, fjo, array, pag) { pae = this.pae };
	}

	public override ComputeResult Clip(int index)
	{
		// Mirrors Restrict, but checks fjk and clips each non-null result instead.
		if (fjk == 1)
		{
			return this;
		}

		ComputeResult[] array = new ComputeResult[fjp.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (fjp[i] != null)
			{
				array[i] = fjp[i].__ne29c9c180c6279b0b02abd6a(index);
			}
		}

		return new SpanRun(pad, fjo, array, pag) { pae = this.pae };
	}

	/// <summary>
	/// True only for function nodes whose container kind is FORMULA_148 or FORMULA_78.
	/// </summary>
	private static bool IsReferenceFunction(Expression expression)
	{
		if (expression.__nf5ca38f748a1d6eaf726b8a4() != NodeKind.Function)
		{
			return false;
		}

		ElementKind kind = ((Block)expression).alzy().fkt();
		if (kind != ElementKind.EXCEL_97_9_FORMULA_148 && kind != ElementKind.EXCEL_97_9_FORMULA_78)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// A null argument yields BadReference. The argument is evaluated as a Reference, and a result
	/// for which __n2c624232cdd221771294dfbb is true is returned unchanged. If both size counts
	/// exceed 1, NoValue is returned. For example, counts 3 and 1 with horizontal yield the element
	/// at (0,0). Non-horizontal keeps that result but reduces counts 1 and 3 to (0,0).
	/// </summary>
	private static ComputeResult EvaluateTableArgument(Expression argument, EvalContext context, bool horizontal)
	{
		if (argument == null)
		{
			return new ElementWrapper((Expression)EmptyResult.BadReference);
		}

		ComputeResult result = argument.__n5feceb66ffc86f38d952786c(context, CompositionMode.Reference);
		if (result.__n2c624232cdd221771294dfbb())
		{
			return result;
		}

		if (result.__n6b86b273ff34fce19d6b804e() > 1)
		{
			if (result.__n5feceb66ffc86f38d952786c() > 1)
			{
				return new ElementWrapper((Expression)EmptyResult.NoValue);
			}

			if (horizontal)
			{
				return new ElementWrapper(result.__n35135aaa6cc23891b40cb3f3(0, 0));
			}

			return result;
		}

		if (!horizontal && result.__n5feceb66ffc86f38d952786c() > 1)
		{
			return new ElementWrapper(result.__n35135aaa6cc23891b40cb3f3(0, 0));
		}

		return result;
	}

	private static ComputeResult EvaluateFirstArgument(Expression argument, EvalContext context, bool clip)
	{
		// A missing first argument becomes a NoValue result instead of being evaluated.
		if (argument == null)
		{
			return new ElementWrapper((Expression)EmptyResult.NoValue);
		}

		if (clip)
		{
			return argument.__n5feceb66ffc86f38d952786c(context, CompositionMode.Value).__ne29c9c180c6279b0b02abd6a(0);
		}

		return argument.__n5feceb66ffc86f38d952786c(context, CompositionMode.Value).__neb1e33e8a81b697b75855af6(0);
	}
}
