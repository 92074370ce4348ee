/*
 * Represents a named reference inside a formula, backed either by a Workbook (negative or zero
 * aqxr) or by a TextConstant carrying a positive reference index in aqxr. Bind resolves the tokens
 * to an expression through a per-context cache keyed by aqxq, parsing on a miss and using
 * GetDimension to decide what gets cached. Follow then evaluates the bound expression further, and
 * AdjustForSheet pins workbook-level areas to a specific sheet. An optional LayoutMetrics chain in
 * aqxt intercepts both steps, and aqxs caches Resolve results. The node can also write its text
 * form into a StringBuilder and compares equal to any reference sharing the same aqxq instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaReference : ExpressionNode
{
	public FormulaReference(Workbook workbook, int index)
	{
		// For index 0 aqxr becomes -1 and for index 3 it becomes -4, so aqxr stays negative and
		// HasRefIndex is false; an index of -1 or below leaves aqxr at 0.
		aqxq = workbook;
		if (index > -1)
		{
			aqxr = -index - 1;
		}
	}

	public FormulaReference(TextConstant text, int index)
	{
		// Stores index plus one so aqxr is at least 1 for any index of 0 or more; Parse and the
		// text output subtract one to get the index back.
		aqxr = index + 1;
		aqxq = text;
	}

	[SpecialName]
	public bool HasRefIndex()
	{
		// Only the TextConstant constructor can make aqxr positive, so this also tells which type
		// aqxq holds.
		return aqxr > 0;
	}

	[SpecialName]
	public override TokenKind __n4e07408562bedb8b60ce05c1()
	{
		return TokenKind.Reference;
	}

	[SpecialName]
	public override object __nef2d127de37b942baad06145()
	{
		return aqxq;
	}

	public override CellValue EvaluateIn(EvalContext context)
	{
		// Text-backed references never evaluate here and yield CellValue.None.
		if (HasRefIndex())
		{
			return CellValue.None;
		}
		FormulaExpression expression = LookupOrParse(context);
		if (expression != null)
		{
			return expression.__n5feceb66ffc86f38d952786c(context);
		}
		return CellValue.None;
	}

	[SpecialName]
	public override byte Priority()
	{
		// Any nonzero aqxr, whether text-backed or workbook-backed with an index, gives 57; only a
		// workbook reference built with a negative index gives 35.
		if (aqxr != 0)
		{
			return 57;
		}
		return 35;
	}

	[SpecialName]
	public override FormulaNode Node()
	{
		return aqxs;
	}

	[SpecialName]
	public override void __n5feceb66ffc86f38d952786c(FormulaNode node)
	{
		aqxs = node;
	}

	[SpecialName]
	public override LayoutMetrics Chain()
	{
		return aqxt;
	}

	public override bool __n5feceb66ffc86f38d952786c(LayoutMetrics chain)
	{
		aqxt = chain;
		return true;
	}

	public virtual FormulaExpression Resolve(EvalContext context)
	{
		FormulaExpression result;
		// A cached result in aqxs that oxs accepts for this context skips binding entirely.
		if (aqxs != null && aqxs.oxs(context))
		{
			return aqxs.oxs();
		}
		if (aqxt == null)
		{
			result = Follow(Bind(context), context);
			if (result != null && result != this)
			{
				// The extra step is skipped when Follow hands back this node itself.
				result = result.__n4e07408562bedb8b60ce05c1(context);
			}
		}
		else
		{
			// aqxt is cleared while rwx runs, so any call back into this node during the refresh
			// takes the path with no chain, then it is restored.
			if (aqxt.rwx(context))
			{
				LayoutMetrics chain = aqxt;
				aqxt = null;
				chain.rwx(Follow(Bind(context), context), context, true);
				aqxt = chain;
			}
			result = aqxt.rwu(context);
		}
		// Whatever was resolved, including null, is written back to aqxs for the next call.
		if (aqxs != null)
		{
			aqxs.oxs(context, result);
		}
		return result;
	}

	public override FormulaExpression Bind(EvalContext context)
	{
		// While the chain reports nothing to recompute, its stored expression is reused.
		if (aqxt != null && !aqxt.rxe(context))
		{
			return aqxt.rwu(context);
		}
		FormulaExpression cdRef = context.fiz(aqxq);
		if (cdRef != null)
		{
			// ParseError.rmm marks a name whose resolution was cached as null, so the marker is
			// turned back into null.
			if (cdRef == (FormulaExpression)ParseError.rmm)
			{
				cdRef = null;
			}
		}
		else
		{
			// On a cache miss, a parse failure is cached as ParseError.rmh so later calls skip
			// parsing.
			cdRef = Parse(context, true);
			if (cdRef == null)
			{
				cdRef = ParseError.rmh;
				context.fiz(aqxq, cdRef);
			}
			else if (!context.fjm(aqxq))
			{
				cdRef = AdjustForSheet(cdRef, context);
				// Dimension 0 caches the followed value (or the rmm marker when it is null), 1
				// caches the parsed expression unevaluated, and 2 passes aqxq to fjn instead of
				// caching.
				switch (GetDimension(context, cdRef, CellValue.None))
				{
				case 0:
					cdRef = AdjustForSheet(Follow(cdRef, context), context);
					if (cdRef != null)
					{
						context.fiz(aqxq, cdRef);
					}
					else
					{
						context.fiz(aqxq, (FormulaExpression)ParseError.rmm);
					}
					break;
				case 1:
					context.fiz(aqxq, cdRef);
					break;
				case 2:
					context.fjn(aqxq);
					break;
				}
			}
		}
		if (aqxt == null || !aqxt.rxe(context))
		{
			return cdRef;
		}
		if (cdRef != null)
		{
			cdRef = Follow(cdRef, context);
		}
		// If the expression accepts the chain it is returned directly; otherwise the chain is
		// refreshed with it, again with aqxt cleared during the call.
		if (cdRef != null && cdRef.__n5feceb66ffc86f38d952786c(aqxt))
		{
			return cdRef;
		}
		LayoutMetrics chain = aqxt;
		aqxt = null;
		chain.rwx(cdRef, context, true);
		aqxt = chain;
		return cdRef;
	}

	private FormulaExpression Follow(FormulaExpression expression, EvalContext context)
	{
		if (aqxt != null)
		{
			// With a chain present, the chain evaluates the expression in a derived context and
			// supplies the result.
			context = CreateContext(context);
			LayoutMetrics chain = aqxt;
			aqxt = null;
			chain.rwx(expression, context, false);
			aqxt = chain;
			return chain.rwu(context);
		}
		if (expression == null)
		{
			return null;
		}
		switch (expression.__n4523540f1504cd17100c4835())
		{
		// Names and function calls are evaluated in a derived context so they see this reference
		// as the current source.
		case TokenKind.Name:
		case TokenKind.Function:
			context = CreateContext(context);
			break;
		}
		expression = expression.__nd4735e3a265e16eee03f5971(context);
		return AdjustForSheet(expression, context);
	}

	private FormulaExpression AdjustForSheet(FormulaExpression expression, EvalContext context)
	{
		if (expression == null || expression.__n4523540f1504cd17100c4835() != TokenKind.Compiled)
		{
			return expression;
		}
		// Text-backed references and workbooks whose xpj() is 0 or less are left as they are.
		if (HasRefIndex() || ((Workbook)aqxq).xpj() <= 0)
		{
			return expression;
		}
		AreaReference area = ((CompiledToken)expression).kbx();
		RangeInfo range = area.aaxg();
		// Only areas whose range has both ifa and ifb equal to 65534 and whose location kind is
		// Workbook are rewritten.
		if (range == null || range.ifa != 65534 || range.ifb != 65534)
		{
			return expression;
		}
		if (context.fjb().qyw().ahae((int)range.iez).alhl() != LocationKind.Workbook)
		{
			return expression;
		}
		// The area is copied before editing so the cached expression is not changed; with xpj() of
		// 3 both sheet bounds become 2.
		area = new AreaReference(area);
		int sheet = ((Workbook)aqxq).xpj() - 1;
		area.aaxf(context.fjd(context.fje(), sheet, sheet));
		return new CompiledToken(area);
	}

	private EvalContext CreateContext(EvalContext context)
	{
		EvalContext created = new EvalContext(context);
		if (aqxt != null)
		{
			aqxt.rye(created);
		}
		// The derived context records aqxq in fip and asks for a Value operand; the chain, if any,
		// applies its own settings first.
		created.fis = 2;
		created.fit = 2;
		created.fip = aqxq;
		created.fil = OperandType.Value;
		return created;
	}

	private FormulaExpression LookupOrParse(EvalContext context)
	{
		FormulaExpression cached = context.fiz(aqxq);
		if (cached != null)
		{
			return cached;
		}
		// Uses the cache only; a miss parses a fresh expression that is not stored.
		return new CoercedValue(context).rmw(Tokens(), 0, -1, false);
	}

	public override EvalResult __n5feceb66ffc86f38d952786c(EvalContext context, CellValue value)
	{
		context = CreateContext(context);
		// An unbindable reference yields an ErrorResult instead of null.
		FormulaExpression expression = AdjustForSheet(Bind(context), context);
		if (expression == null)
		{
			return new ErrorResult((FormulaExpression)null);
		}
		return expression.__n5feceb66ffc86f38d952786c(context, value);
	}

	public override FormulaExpression __n5feceb66ffc86f38d952786c(int row, int column, EvalContext context)
	{
		FormulaExpression expression = Bind(context);
		if (expression == null)
		{
			return null;
		}
		return expression.__n5feceb66ffc86f38d952786c(row, column, context);
	}

	private FormulaExpression Parse(EvalContext context, bool flag)
	{
		byte[] tokens = Tokens();
		if (tokens == null)
		{
			return ParseError.rmh;
		}
		if (!HasRefIndex())
		{
			return new CoercedValue(CreateContext(context)).rmw(Tokens(), 0, -1, flag);
		}
		// Token data starts 2 bytes in when context.fjc() is true and 4 bytes in otherwise; the
		// byte at that offset picks the branch.
		int offset = context.fjc() ? 2 : 4;
		byte token = tokens[offset];
		switch (token)
		{
		case 28:
			// Converts the single byte that follows the token with ByteHelper.aqyj.
			return ByteHelper.aqyj(tokens[offset + 1]);
		case 58:
		case 90:
		case 122:
		{
			AreaReference reference = new AreaReference();
			// The sheet comes from the range entry at aqxr minus one, and the next two 16-bit
			// fields give the sheet span passed to fjd.
			reference.aaxf(context.fjd((int)context.fjb().qzk().kfy(aqxr - 1).iez, BitConverter.ToUInt16(tokens, offset + 1), BitConverter.ToUInt16(tokens, offset + 3)));
			reference.aaxi(BitConverter.ToUInt16(tokens, offset + 5));
			// Masking with 16383 keeps the low 14 bits of the field; bits 128 and 64 of the flag
			// byte are inverted into two boolean settings.
			reference.aaxk(BitConverter.ToUInt16(tokens, offset + 7) & 16383);
			byte flags = tokens[offset + 8];
			reference.aaxi((flags & 128) == 0);
			reference.aaxm((flags & 64) == 0);
			reference.aaxi();
			return new CompiledToken(reference);
		}
		case 59:
		case 91:
		case 123:
		{
			AreaReference area = new AreaReference();
			// Same layout as the single-cell case but with two row and two column fields, each
			// column masked to 14 bits and each followed by its own flag byte.
			area.aaxf(context.fjd((int)context.fjb().qzk().kfy(aqxr - 1).iez, BitConverter.ToUInt16(tokens, offset + 1), BitConverter.ToUInt16(tokens, offset + 3)));
			area.aaxi(BitConverter.ToUInt16(tokens, offset + 5));
			area.aaxf(BitConverter.ToUInt16(tokens, offset + 7));
			area.aaxk(BitConverter.ToUInt16(tokens, offset + 9) & 16383);
			area.aaxm(BitConverter.ToUInt16(tokens, offset + 11) & 16383);
			byte flags = tokens[offset + 10];
			area.aaxi((flags & 128) == 0);
			area.aaxm((flags & 64) == 0);
			flags = tokens[offset + 12];
			area.aaxk((flags & 128) == 0);
			area.aaxh((flags & 64) == 0);
			return new CompiledToken(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// Reports a Ref error carrying the range entry whose index is read from the 16-bit
			// field after the token.
			return new ParseError(ParseErrorCode.Ref, context.fjb().qzk().kfy(BitConverter.ToUInt16(tokens, offset + 1)));
		default:
			return ParseError.rmh;
		}
	}

	[SpecialName]
	private byte[] Tokens()
	{
		if (aqxr > 0)
		{
			// aqxr above zero means aqxq is a TextConstant; any other value casts it to Workbook.
			return ((TextConstant)aqxq).auok();
		}
		return ((Workbook)aqxq).xom();
	}

	/// <summary>
	/// Resolves through LookupOrParse, so an uncached name is parsed again on each call.
	/// </summary>
	private int GetDimension(EvalContext context, CellValue value)
	{
		FormulaExpression expression = LookupOrParse(context);
		if (expression == null)
		{
			return 0;
		}
		return GetDimension(context, expression, value);
	}

	private int GetDimension(EvalContext context, FormulaExpression expression, CellValue value)
	{
		// Returns 0, 1 or 2 and combines parts with Math.Max; reaching 2 stops the walk early
		// because no higher value exists.
		switch (expression.__n4523540f1504cd17100c4835())
		{
		case TokenKind.Name:
		{
			NameRef name = (NameRef)expression;
			FormulaExpression part = name.rmb();
			int result = 0;
			if (part != null)
			{
				result = Math.Max(GetDimension(context, part, value), result);
				if (result == 2)
				{
					return result;
				}
			}
			part = name.rmd();
			if (part != null)
			{
				result = Math.Max(GetDimension(context, part, value), result);
			}
			return result;
		}
		case TokenKind.Array:
		{
			// When the caller requires a single value, an array counts as 0; otherwise any array
			// larger than 1x1, such as 2 rows by 1 column, gives 1.
			if (value == CellValue.Value)
			{
				return 0;
			}
			FormulaExpression[][] rows = ((ArrayFormula)expression).ajjd();
			if (rows.Length > 1 || rows[0].Length > 1)
			{
				return 1;
			}
			return 0;
		}
		case TokenKind.Function:
		{
			int result = 0;
			FunctionCall call = (FunctionCall)expression;
			FunctionId id = call.alwe().fig();
			// These four functions start at 1 even before their arguments are examined.
			if (id == FunctionId.Trend || id == FunctionId.Growth || id == FunctionId.Rand || id == FunctionId.RandBetween)
			{
				result = 1;
			}
			FunctionInfo info = call.alwe().fih();
			FormulaExpression[] arguments = call.alwh();
			if (arguments == null || arguments.Length <= 0)
			{
				return result;
			}
			for (int index = 0; index < arguments.Length; index++)
			{
				if (arguments[index] == null)
				{
					continue;
				}
				// A forced Value requirement passes down to every argument; otherwise each
				// argument uses the kind FunctionInfo lists for its position.
				CellValue argumentValue = value == CellValue.Value ? value : info.__n6b86b273ff34fce19d6b804e(index);
				result = Math.Max(GetDimension(context, arguments[index], argumentValue), result);
				if (result == 2)
				{
					return result;
				}
			}
			return result;
		}
		case TokenKind.Reference:
			return ((FormulaReference)expression).GetDimension(context, value);
		case TokenKind.Compiled:
		{
			AreaReference area = ((CompiledToken)expression).kbx();
			// If any of the four area flags is false, the result is 2, whatever value kind is
			// asked for.
			if (!area.aaxj() || !area.aaxl() || !area.aaxo() || !area.aaxm())
			{
				return 2;
			}
			if (value == CellValue.Value)
			{
				return 0;
			}
			// An area spanning more than one row or column gives 1, a single cell gives 0.
			if (area.aaxr() > 1 || area.aaxf() > 1)
			{
				return 1;
			}
			return 0;
		}
		default:
			return 0;
		}
	}

	public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, EvalContext context)
	{
		if (aqxr > 0)
		{
			TextConstant text = (TextConstant)aqxq;
			LocationKind kind = text.auof().alhl();
			if (kind == LocationKind.Internal)
			{
				// Without a context only the '!' separator is written, not the sheet span.
				if (context != null)
				{
					RangeInfo range = context.fjb().qzk().kfy(aqxr - 1);
					FormatHelper.iei(context, (int)range.iez, (int)range.ifa, (int)range.ifb, builder);
				}
				builder.Append('!');
			}
			else if (kind == LocationKind.External)
			{
				// When context.fjl() is true the external workbook is written in brackets as fjm
				// returns it; otherwise book and sheet names come from the TextConstant.
				if (context != null && context.fjl())
				{
					builder.Append('[');
					builder.Append(context.fjm(context.fjb().qzk().kga(aqxr - 1)));
					builder.Append(']');
				}
				else
				{
					string book;
					string sheet;
					text.auof().alhn(out book, out sheet);
					builder.Append(book);
					builder.Append(RecordTableEnumerator.b("", 5));
					builder.Append(sheet);
				}
				builder.Append('!');
			}
			// The name is quoted only when a context exists and FormatHelper.iei says the text
			// needs it.
			if (context == null || !FormatHelper.iei(text.auom(), context))
			{
				builder.Append(text.auom());
				return;
			}
			builder.Append('\'').Append(text.auom()).Append('\'');
			return;
		}
		Workbook workbook = (Workbook)aqxq;
		if (workbook.xpj() > 0)
		{
			int sheetIndex = workbook.xpj() - 1;
			// Without a context the sheet prefix is always written; with one it is written for
			// negative aqxr or when the current sheet fiu differs.
			if (context == null)
			{
				builder.Append(workbook.xow().qzf(sheetIndex).jpp());
				builder.Append('!');
			}
			else if (aqxr < 0 || context.fiu != sheetIndex)
			{
				builder.Append(context.fjm(context.fjb().qzf(sheetIndex).jpp()));
				builder.Append('!');
			}
		}
		builder.Append(workbook.xox());
	}

	public override bool __n5feceb66ffc86f38d952786c(FormulaExpression other)
	{
		if (other.__n4523540f1504cd17100c4835() != TokenKind.Reference)
		{
			return false;
		}
		FormulaReference reference = (FormulaReference)other;
		// Equality compares aqxq by reference, so two nodes built over the same Workbook or
		// TextConstant match regardless of aqxr.
		return aqxq == reference.aqxq;
	}
}
