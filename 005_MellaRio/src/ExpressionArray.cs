/*
 * A function-call token that evaluates its arguments before the base constructor runs and keeps
 * what is needed to rebuild them later. EvaluateArguments handles Row, Column, HLookup and VLookup
 * specially for one argument, then evaluates the rest by their per-position kinds. BuildArguments
 * and CreateFromParts rebuild a FormulaBuilder from parts. Unwrap and Resolve project each
 * argument by index into a new token that shares the sheet context, the ownership flag and the
 * force-array flag.
 */
using System;
using MellaRio.Core.Parser;

internal partial class ExpressionArray : BiffTokenBase
{
	public ExpressionArray(FormulaBuilder builder, FormulaContext context, ArgumentKind kind)
		: base(context, EvaluateArguments(builder, context, kind))
	{
		// The sheet context, its per-position kind table and the force-array flag are the same
		// ones EvaluateArguments used, so BuildArguments can re-evaluate with identical kinds.
		afic = builder.acll();
		afie = afic.lrv();
		afid = FormulaBuilder.__n6b86b273ff34fce19d6b804e(context, kind);
		bool ownsArguments = true;
		afif = ownsArguments;
	}

	private ExpressionArray(SheetContext2 sheetContext, FormulaContext context, FormulaResult[] results, bool ownsArguments)
		: base(context, results)
	{
		afic = sheetContext;
		afie = sheetContext.lrv();
		afif = ownsArguments;
	}

	private static FormulaResult[] EvaluateArguments(FormulaBuilder builder, FormulaContext context, ArgumentKind kind)
	{
		SheetContext2 sheetContext = builder.acll();
		ArrayElement[] elements = builder.aclo();
		FormulaResult[] results = new FormulaResult[elements.Length];
		TokenCode2 code = sheetContext.lru();
		// Row and Column pre-evaluate only the first argument, and the lookups only the third. The
		// element array must have at least 1 or 3 entries for these codes.
		switch (code)
		{
		case TokenCode2.Row:
			results[0] = EvaluateFirst(elements[0], context, true);
			break;
		case TokenCode2.Column:
			results[0] = EvaluateFirst(elements[0], context, false);
			break;
		case TokenCode2.HLookup:
			results[2] = EvaluateSingle(elements[2], context, true);
			break;
		case TokenCode2.VLookup:
			results[2] = EvaluateSingle(elements[2], context, false);
			break;
		}
		TokenPosition argumentKinds = sheetContext.lrv();
		bool forceArray = FormulaBuilder.__n6b86b273ff34fce19d6b804e(context, kind);
		for (int index = 0; index < elements.Length; index++)
		{
			// Slots already filled by the switch are skipped, and so are absent arguments, which
			// stay null in the results.
			if (results[index] != null || elements[index] == null)
			{
				continue;
			}
			ArgumentKind argumentKind = argumentKinds.__n6b86b273ff34fce19d6b804e(index);
			// An argument expected as Array that is not an OFFSET or INDIRECT call becomes an
			// error result wrapping the element itself, instead of being evaluated.
			if (argumentKind == ArgumentKind.Array && !IsReferenceFunction(elements[index]))
			{
				results[index] = new FormulaErrorResult(elements[index]);
				continue;
			}
			// When forceArray is set, each remaining argument is evaluated as Array, overriding
			// its per-position kind.
			results[index] = elements[index].__n5feceb66ffc86f38d952786c(context, forceArray ? ArgumentKind.Array : argumentKind);
		}
		return results;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override DataType TokenClass()
	{
		return DataType.Function;
	}

	protected override ArrayElement BuildArguments(int row, int column, FormatVisitor visitor)
	{
		ArrayElement[] parts = new ArrayElement[afhe.Length];
		for (int index = 0; index < parts.Length; index++)
		{
			// Each part is rebuilt at the given row and column by the construction rule: Array
			// when afid is set, otherwise the kind for that position.
			parts[index] = Evaluator.ztr(afhe[index], afhd, afid ? ArgumentKind.Array : afie.__n6b86b273ff34fce19d6b804e(index), row, column);
		}
		FormulaBuilder builder = new FormulaBuilder(afic);
		builder.__n5feceb66ffc86f38d952786c(parts);
		((ArrayValueBase)builder).__n5feceb66ffc86f38d952786c(visitor);
		return builder;
	}

	protected override ArrayElement CreateFromParts(ArrayElement[] parts, FormatVisitor visitor)
	{
		FormulaBuilder builder = new FormulaBuilder(afic);
		// A null parts array is replaced by afig, which is created once, sized to afhe, and reused
		// on later calls with its entries initially null.
		if (parts == null)
		{
			if (afig == null)
			{
				afig = new ArrayElement[afhe.Length];
			}
			parts = afig;
		}
		builder.__n5feceb66ffc86f38d952786c(parts);
		((ArrayValueBase)builder).__n5feceb66ffc86f38d952786c(visitor);
		return builder;
	}

	public override FormulaResult Unwrap(int index)
	{
		// When ackn is 1 the token itself is returned. Otherwise each non-null afhe entry is
		// projected at the same index, and null entries stay null.
		if (ackn == 1)
		{
			return this;
		}
		FormulaResult[] results = new FormulaResult[afhe.Length];
		for (int position = 0; position < results.Length; position++)
		{
			if (afhe[position] != null)
			{
				results[position] = afhe[position].__n6f4b6612125fb3a0daecd279(index);
			}
		}
		// The private constructor does not set afid, so it is copied explicitly to keep the
		// force-array behaviour.
		return new ExpressionArray(afic, afhd, results, afif) { afid = this.afid };
	}

	public override FormulaResult Resolve(int index)
	{
		// Same pattern as Unwrap, keyed on acko and using the projection accessor that
		// EvaluateFirst uses for Row.
		if (acko == 1)
		{
			return this;
		}
		FormulaResult[] results = new FormulaResult[afhe.Length];
		for (int position = 0; position < results.Length; position++)
		{
			if (afhe[position] != null)
			{
				results[position] = afhe[position].__n785f3ec7eb32f30b90cd0fcf(index);
			}
		}
		return new ExpressionArray(afic, afhd, results, afif) { afid = this.afid };
	}

	private static bool IsReferenceFunction(ArrayElement element)
	{
		if (element.__n59e19706d51d39f66711c265() != DataType.Function)
		{
			return false;
		}
		// The cast throws if a Function-class element is not a FormulaBuilder.
		TokenCode2 code = ((FormulaBuilder)(object)element).acll().lru();
		if (code == TokenCode2.Offset)
		{
			return true;
		}
		return code == TokenCode2.Indirect;
	}

	private static FormulaResult EvaluateSingle(ArrayElement element, FormulaContext context, bool byRow)
	{
		if (element == null)
		{
			return new FormulaErrorResult((ArrayElement)ErrorConstants.xcn);
		}
		// A null element yields an xcn error. Error results are returned unchanged.
		FormulaResult result = element.__n5feceb66ffc86f38d952786c(context, ArgumentKind.Value);
		if (result.__n2c624232cdd221771294dfbb())
		{
			return result;
		}
		// With the first count at most 1, a row lookup accepts the result. A column lookup also
		// needs the second count at most 1, so counts 1 and 3 give an error wrapping element (0,
		// 0).
		if (result.__n6b86b273ff34fce19d6b804e() <= 1)
		{
			if (byRow)
			{
				return result;
			}
			if (result.__n5feceb66ffc86f38d952786c() <= 1)
			{
				return result;
			}
			return new FormulaErrorResult(result.__n9400f1b21cb527d7fa3d3eab(0, 0));
		}
		if (result.__n5feceb66ffc86f38d952786c() <= 1)
		{
			if (!byRow)
			{
				return result;
			}
			return new FormulaErrorResult(result.__n9400f1b21cb527d7fa3d3eab(0, 0));
		}
		// Both counts above 1 give an xcm error.
		return new FormulaErrorResult((ArrayElement)ErrorConstants.xcm);
	}

	private static FormulaResult EvaluateFirst(ArrayElement element, FormulaContext context, bool byRow)
	{
		if (element == null)
		{
			return new FormulaErrorResult((ArrayElement)ErrorConstants.xcm);
		}
		// The argument is evaluated as a reference and projected at index 0: Column uses Unwrap's
		// accessor and Row uses Resolve's. A null element gives xcm.
		if (!byRow)
		{
			return element.__n5feceb66ffc86f38d952786c(context, ArgumentKind.Reference).__n6f4b6612125fb3a0daecd279(0);
		}
		return element.__n5feceb66ffc86f38d952786c(context, ArgumentKind.Reference).__n785f3ec7eb32f30b90cd0fcf(0);
	}
}
