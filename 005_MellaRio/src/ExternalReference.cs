/*
 * Resolves a formula reference whose target is either a Workbook or a Worksheet, parsing its
 * stored formula bytes into reference or error tokens, evaluating them and writing the reference
 * back out as text. Calculate is the core: it consults a per-target memo kept in the EvalContext,
 * parses on a miss, classifies the result, and memoizes or releases it. ResolveValue layers an
 * optional ValueHolder cache and an optional Expression over Calculate. Where a call path runs the
 * Expression, the expression field is nulled for the call's duration and then restored, so nested
 * ResolveTarget and Calculate calls take the plain path instead of re-entering it.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class ExternalReference : ExpressionBase
{
	/// <summary>
	/// Holds a Workbook or a Worksheet; the sign of index decides which cast the other members
	/// apply.
	/// </summary>
	private object target;

	/// <summary>
	/// Encodes both kind and position: positive means worksheet entry index-1, negative means
	/// workbook bound to sheet -index-1, zero means an unbound workbook.
	/// </summary>
	private int index;

	private ValueHolder cache;

	private Expression expression;

	public ExternalReference(Workbook workbook, int sheetIndex)
	{
		target = workbook;
		if (sheetIndex > -1)
		{
			// Maps sheet 0 to -1 and sheet 2 to -3, keeping bound workbook references below zero;
			// sheetIndex -1 leaves index at 0.
			index = -sheetIndex - 1;
		}
	}

	public ExternalReference(Worksheet worksheet, int sheetIndex)
	{
		// Shifts by one so sheet 0 gives 1, keeping every worksheet reference above zero and
		// distinct from the unbound case.
		index = sheetIndex + 1;
		target = worksheet;
	}

	[SpecialName]
	public bool IsExternal()
	{
		return index > 0;
	}

	[SpecialName]
	public override TokenType GetTokenType()
	{
		return TokenType.External;
	}

	[SpecialName]
	public override object Source()
	{
		return target;
	}

	public override FormulaValue Evaluate(EvalContext context)
	{
		EvaluatedValue definition = default(EvaluatedValue);
		if (!IsExternal())
		{
			definition = GetDefinition(context);
			// Workbook references use the memoized or freshly parsed definition; worksheet
			// references always yield FormulaValue.Value.
			return ((definition == null) ? FormulaValue.Value : definition.Evaluate(context));
		}
		return FormulaValue.Value;
	}

	[SpecialName]
	public override byte ResultClass()
	{
		if (index != 0)
		{
			return 57;
		}
		return 35;
	}

	[SpecialName]
	public override ValueHolder CachedValue()
	{
		return cache;
	}

	[SpecialName]
	public override void SetCachedValue(ValueHolder holder)
	{
		cache = holder;
	}

	[SpecialName]
	public override Expression Fallback()
	{
		return expression;
	}

	public override bool TrySetExpression(Expression value)
	{
		expression = value;
		return true;
	}

	public virtual EvaluatedValue ResolveValue(EvalContext context)
	{
		EvaluatedValue value = default(EvaluatedValue);
		// A holder that reports a value for this context short-circuits all evaluation.
		if (cache != null && cache.pbc(context))
		{
			return cache.pbc();
		}
		if (expression != null)
		{
			// The saved expression receives the resolved target while the field is null, so
			// ResolveTarget and Calculate below cannot reach it again.
			if (expression.sak(context))
			{
				Expression saved = expression;
				expression = null;
				saved.sak(ResolveTarget(Calculate(context), context), context, true);
				expression = saved;
			}
			value = expression.sah(context);
		}
		else
		{
			value = ResolveTarget(Calculate(context), context);
			// Resolution continues through the returned token, but stops when it is this object to
			// avoid recursing into itself.
			if (value != null && (object)value != this)
			{
				value = value.ResolveValue(context);
			}
		}
		if (cache != null)
		{
			cache.pbc(context, value);
		}
		return value;
	}

	public override EvaluatedValue Calculate(EvalContext context)
	{
		EvaluatedValue value = default(EvaluatedValue);
		// An expression that does not take part (sar false) supplies the value directly, bypassing
		// the memo.
		if (expression != null && !expression.sar(context))
		{
			return expression.sah(context);
		}
		value = context.fmd(target);
		if (value != null)
		{
			// The ErrorOperand.rqa sentinel in the memo records an earlier failed resolution and
			// becomes null for the caller.
			if ((object)value == (object)ErrorOperand.rqa)
			{
				value = null;
			}
		}
		else
		{
			value = ReadReference(context, true);
			if (value == null)
			{
				// Unparseable data memoizes ErrorOperand.rpv so the bytes are not parsed again for
				// this target.
				value = ErrorOperand.rpv;
				context.fmd(target, value);
			}
			else if (!context.fmq(target))
			{
				value = AdjustRange(value, context);
				// Classify returns 0, 1 or 2; 0 resolves and memoizes the final value, 1 memoizes
				// the unresolved value, 2 calls fmr on the target instead of memoizing.
				switch (Classify(context, value, FormulaValue.Value))
				{
				case 0:
					value = AdjustRange(ResolveTarget(value, context), context);
					if (value != null)
					{
						context.fmd(target, value);
					}
					else
					{
						context.fmd(target, (EvaluatedValue)ErrorOperand.rqa);
					}
					break;
				case 1:
					context.fmd(target, value);
					break;
				case 2:
					context.fmr(target);
					break;
				}
			}
		}
		if (expression != null && expression.sar(context))
		{
			if (value != null)
			{
				value = ResolveTarget(value, context);
			}
			// When the resolved value does not accept the expression, the expression is run
			// against it with the field cleared for the call.
			if (value == null || !value.TrySetExpression(expression))
			{
				Expression saved = expression;
				expression = null;
				saved.sak(value, context, true);
				expression = saved;
			}
		}
		return value;
	}

	private EvaluatedValue ResolveTarget(EvaluatedValue value, EvalContext context)
	{
		if (expression != null)
		{
			context = CreateContext(context);
			Expression saved = expression;
			expression = null;
			// The false argument distinguishes this call from the true calls in ResolveValue and
			// Calculate; the derived context is what sah then reads.
			saved.sak(value, context, false);
			expression = saved;
			return saved.sah(context);
		}
		if (value == null)
		{
			return null;
		}
		TokenType tokenType = value.GetTokenType();
		switch (tokenType)
		{
		// Names and functions are calculated in a context re-pointed at this target, other tokens
		// in the caller's context.
		case TokenType.Name:
		case TokenType.Function:
			context = CreateContext(context);
			break;
		}
		return AdjustRange(value.Calculate(context), context);
	}

	private EvaluatedValue AdjustRange(EvaluatedValue value, EvalContext context)
	{
		// Only applies to workbook references whose xth() is positive; worksheet references and
		// other token types pass through.
		if (value != null && value.GetTokenType() == TokenType.Reference && !IsExternal() && ((Workbook)target).xth() > 0)
		{
			AreaReference range = ((RangeReferenceNode)(object)value).Range();
			CellRef first = range.abbm();
			if (first != null && first.iib == 0xFFFE && first.iic == 0xFFFE)
			{
				if (context.fmf().rct().ahej((int)first.iia).allu() != CellKind.Dynamic)
				{
					return value;
				}
				// Copies the range so the original token is left untouched, then sets both sheet
				// bounds to xth()-1; xth() of 3 gives sheet 2 to 2.
				range = new AreaReference(range);
				int sheetIndex = ((Workbook)target).xth() - 1;
				range.abbl(context.fmh(context.fmi(), sheetIndex, sheetIndex));
				value = new RangeReferenceNode(range);
			}
		}
		return value;
	}

	private EvalContext CreateContext(EvalContext context)
	{
		// Works on a copy so the caller's context keeps its own settings; the expression may
		// adjust the copy before the fixed values are set.
		EvalContext result = new EvalContext(context);
		if (expression != null)
		{
			expression.sbr(result);
		}
		result.flw = 2;
		result.flx = 2;
		result.flt = target;
		result.flp = ParseFlags.Name;
		return result;
	}

	private EvaluatedValue GetDefinition(EvalContext context)
	{
		EvaluatedValue definition = context.fmd(target);
		if (definition != null)
		{
			return definition;
		}
		// Non-strict parse of the whole byte array (offset 0, length -1); the result is not
		// memoized here.
		return new RefFinder(context).rqk(GetFormulaBytes(), 0, -1, false);
	}

	public override EvalResult BuildNode(EvalContext context, FormulaValue kind)
	{
		context = CreateContext(context);
		EvaluatedValue value = AdjustRange(Calculate(context), context);
		if (value == null)
		{
			// An unresolved reference still yields a node, wrapping a null value.
			return new ErrorResult((EvaluatedValue)null);
		}
		return value.BuildNode(context, kind);
	}

	public override EvaluatedValue ResolveAt(int row, int column, EvalContext context)
	{
		EvaluatedValue value = Calculate(context);
		if (value != null)
		{
			return value.ResolveAt(row, column, context);
		}
		return null;
	}

	private EvaluatedValue ReadReference(EvalContext context, bool strict)
	{
		byte[] data = GetFormulaBytes();
		if (data == null)
		{
			return ErrorOperand.rpv;
		}
		if (!IsExternal())
		{
			return new RefFinder(CreateContext(context)).rqk(GetFormulaBytes(), 0, -1, strict);
		}
		// The token byte sits 2 or 4 bytes in depending on context.fmg().
		int offset = context.fmg() ? 2 : 4;
		byte token = data[offset];
		switch (token)
		{
		case 28:
			return ParseHelper.arct((int)data[offset + 1]);
		case 58:
		case 90:
		case 122:
		{
			AreaReference cell = new AreaReference();
			// The sheet span comes from the external sheet entry at index-1 together with the two
			// 16-bit values at offset+1 and offset+3.
			cell.abbl(context.fmh((int)context.fmf().rda().kjb(index - 1).iia, (int)BitConverter.ToUInt16(data, offset + 1), (int)BitConverter.ToUInt16(data, offset + 3)));
			cell.abbo((int)BitConverter.ToUInt16(data, offset + 5));
			// On little-endian machines the 16-bit value at offset+7 includes byte offset+8, so
			// the mask keeps its low 14 bits and drops the two flag bits read next.
			cell.abbq(BitConverter.ToUInt16(data, offset + 7) & 0x3FFF);
			byte flags = data[offset + 8];
			// A cleared flag bit passes true, a set bit false.
			cell.abbo((flags & 0x80) == 0);
			cell.abbs((flags & 0x40) == 0);
			cell.abbo();
			return new RangeReferenceNode(cell);
		}
		case 59:
		case 91:
		case 123:
		{
			AreaReference area = new AreaReference();
			area.abbl(context.fmh((int)context.fmf().rda().kjb(index - 1).iia, (int)BitConverter.ToUInt16(data, offset + 1), (int)BitConverter.ToUInt16(data, offset + 3)));
			area.abbo((int)BitConverter.ToUInt16(data, offset + 5));
			area.abbl((int)BitConverter.ToUInt16(data, offset + 7));
			// As in the single-cell case, the values at offset+9 and offset+11 overlap the flag
			// bytes at offset+10 and offset+12, which the masks exclude.
			area.abbq(BitConverter.ToUInt16(data, offset + 9) & 0x3FFF);
			area.abbs(BitConverter.ToUInt16(data, offset + 11) & 0x3FFF);
			byte flags = data[offset + 10];
			area.abbo((flags & 0x80) == 0);
			area.abbs((flags & 0x40) == 0);
			flags = data[offset + 12];
			area.abbq((flags & 0x80) == 0);
			area.abbn((flags & 0x40) == 0);
			return new RangeReferenceNode(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// Error tokens carry the external sheet entry selected by the 16-bit value at
			// offset+1.
			return new ErrorOperand(ErrorCode.Reference, context.fmf().rda().kjb((int)BitConverter.ToUInt16(data, offset + 1)));
		default:
			return ErrorOperand.rpv;
		}
	}

	[SpecialName]
	private byte[] GetFormulaBytes()
	{
		if (index > 0)
		{
			return ((Worksheet)target).autd();
		}
		return ((Workbook)target).xsk();
	}

	/// <summary>
	/// Used when another reference is being classified; with no definition it reports 0.
	/// </summary>
	private int Classify(EvalContext context, FormulaValue kind)
	{
		EvaluatedValue definition = GetDefinition(context);
		if (definition == null)
		{
			return 0;
		}
		return Classify(context, definition, kind);
	}

	/// <summary>
	/// Scores are combined with Math.Max, so any 2 from a nested token wins and ends the scan
	/// early.
	/// </summary>
	private int Classify(EvalContext context, EvaluatedValue value, FormulaValue kind)
	{
		TokenType tokenType = value.GetTokenType();
		switch (tokenType)
		{
		case TokenType.Reference:
		{
			AreaReference range = ((RangeReferenceNode)(object)value).Range();
			// Any of the four range checks failing gives 2, regardless of the requested kind.
			if (!range.abbp() || !range.abbr() || !range.abbu() || !range.abbs())
			{
				return 2;
			}
			if (kind == FormulaValue.Array)
			{
				return 0;
			}
			if (range.abbx() > 1)
			{
				return 1;
			}
			// A range counts as 1 when abbx() or abbl() exceeds 1; otherwise 0.
			return (range.abbl() > 1) ? 1 : 0;
		}
		case TokenType.External:
			return ((ExternalReference)(object)value).Classify(context, kind);
		case TokenType.Array:
		{
			if (kind == FormulaValue.Array)
			{
				return 0;
			}
			EvaluatedValue[][] rows = ((ArrayToken)(object)value).ajnm();
			if (rows.Length > 1)
			{
				return 1;
			}
			return (rows[0].Length > 1) ? 1 : 0;
		}
		case TokenType.Function:
		{
			int result = 0;
			FormulaCell function = (FormulaCell)(object)value;
			FunctionCode code = function.aman().flk();
			// These function codes score at least 1 even with no arguments.
			if (code == FunctionCode.Trend || code == FunctionCode.Growth || code == FunctionCode.Rand || code == FunctionCode.Extended)
			{
				result = 1;
			}
			ParsedBody body = function.aman().fll();
			EvaluatedValue[] arguments = function.amaq();
			if (arguments == null || arguments.Length <= 0)
			{
				return result;
			}
			for (int i = 0; i < arguments.Length; i++)
			{
				if (arguments[i] == null)
				{
					continue;
				}
				// An Array request is passed down unchanged; otherwise each argument uses the kind
				// its parsed body gives for position i.
				FormulaValue argumentKind = (kind == FormulaValue.Array) ? kind : body.__n6b86b273ff34fce19d6b804e(i);
				result = Math.Max(Classify(context, arguments[i], argumentKind), result);
				if (result == 2)
				{
					return result;
				}
			}
			return result;
		}
		case TokenType.Name:
		{
			NameToken name = (NameToken)(object)value;
			EvaluatedValue part = name.rpp();
			int result = 0;
			if (part != null)
			{
				result = Math.Max(Classify(context, part, kind), result);
				if (result == 2)
				{
					return result;
				}
			}
			part = name.rpr();
			if (part != null)
			{
				result = Math.Max(Classify(context, part, kind), result);
			}
			return result;
		}
		default:
			return 0;
		}
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		if (index > 0)
		{
			// Worksheet references write a workbook or file prefix depending on the CellKind, then
			// the sheet name, quoted when FormatUtil.ihj requires it.
			Worksheet sheet = (Worksheet)target;
			CellKind kind = sheet.ausy().allu();
			if (kind == CellKind.Internal)
			{
				if (context != null)
				{
					CellRef cell = context.fmf().rda().kjb(index - 1);
					FormatUtil.ihj(context, (int)cell.iia, (int)cell.iib, (int)cell.iic, builder);
				}
				builder.Append('!');
			}
			else if (kind == CellKind.External)
			{
				if (context != null && context.fmp())
				{
					builder.Append('[');
					builder.Append(context.fmq(context.fmf().rda().kjd(index - 1)));
					builder.Append(']');
				}
				else
				{
					string firstName;
					string lastName;
					// Without a context flagged by fmp, the first and last names are joined by the
					// separator string.
					sheet.ausy().allw(out firstName, out lastName);
					builder.Append(firstName);
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					builder.Append(lastName);
				}
				builder.Append('!');
			}
			if (context != null && FormatUtil.ihj(sheet.autf(), context))
			{
				builder.Append('\'').Append(sheet.autf()).Append('\'');
				return;
			}
			builder.Append(sheet.autf());
			return;
		}
		Workbook workbook = (Workbook)target;
		if (workbook.xth() > 0)
		{
			int sheetIndex = workbook.xth() - 1;
			if (context == null)
			{
				builder.Append(workbook.xsu().rcs(sheetIndex).jss());
				builder.Append('!');
			}
			else if (index < 0 || context.fly != sheetIndex)
			{
				builder.Append(context.fmq(context.fmf().rcs(sheetIndex).jss()));
				builder.Append('!');
			}
		}
		builder.Append(workbook.xsv());
	}

	public override bool IsEquivalent(EvaluatedValue value)
	{
		if (value.GetTokenType() != TokenType.External)
		{
			return false;
		}
		ExternalReference other = (ExternalReference)(object)value;
		// Compares only the target instance by reference; index is ignored, so two references to
		// one workbook with different sheet bindings are equivalent.
		return target == other.target;
	}
}
