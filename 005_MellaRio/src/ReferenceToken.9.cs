/*
 * Represents a defined name inside a parsed formula, either a workbook-local name (an ArrayData
 * payload) or an external name (a CellGroup payload), and turns it into the expression it stands
 * for. The sign of the offset field records which kind it is. Resolve parses the name's formula
 * bytes, binds sheet-relative references to the name's sheet, and caches the result per payload in
 * the FormulaContext2. Reduce adds the head cache and the optional tail on top of Resolve.
 * GetResultShape classifies the resolved expression so that Resolve can decide whether to cache it
 * with the tail applied, cache it as is, or drop the cache entry.
 */
using System;
using System.Text;

internal partial class ReferenceToken : ExpressionBase, IExpression
{
	public ReferenceToken(ArrayData name, int sheet)
	{
		// The payload is the cache key in the context and the identity used by IsSameAs.
		this.payload = name;
		// A sheet of 0 stores offset -1 and sheet 2 stores -3, so any negative offset means the
		// name was created with an explicit sheet; a sheet of -1 or lower leaves offset at 0.
		if (sheet > -1)
		{
			this.offset = -sheet - 1;
		}
	}

	public ReferenceToken(CellGroup externalName, int index)
	{
		// Index 0 is stored as 1, keeping external names strictly positive; the ExternalReferences
		// entry is later read back as offset - 1.
		this.offset = index + 1;
		this.payload = externalName;
	}

	public bool HasOffset()
	{
		// True only for the external-name constructor; both local-name forms have offset 0 or
		// below.
		return this.offset > 0;
	}

	public override OperandKind TokenType()
	{
		return OperandKind.Name;
	}

	public override object Value()
	{
		return this.payload;
	}

	public override CalcOptions Evaluate(FormulaContext2 context)
	{
		// External names are not evaluated here and give the default options.
		if (this.HasOffset())
		{
			return CalcOptions.Default;
		}
		IExpression expression = this.GetCachedOrParse(context);
		if (expression != null)
		{
			return expression.Evaluate(context);
		}
		return CalcOptions.Default;
	}

	public override byte Marker()
	{
		// The returned marker depends only on whether the local name was created without a sheet
		// (offset 0).
		if (this.offset == 0)
		{
			return 35;
		}
		return 57;
	}

	public override ResultCache Head()
	{
		return this.head;
	}

	public override void Head(ResultCache value)
	{
		this.head = value;
	}

	public override EvaluationContext Tail()
	{
		return this.tail;
	}

	public override bool TryAssignTail(EvaluationContext value)
	{
		this.tail = value;
		return true;
	}

	IExpression IExpression.Reduce(FormulaContext2 context)
	{
		// A valid head cache entry wins outright, so nothing is resolved again while it stays
		// valid.
		if (this.head != null && this.head.IsValid(context))
		{
			return this.head.Value();
		}
		IExpression expression;
		if (this.tail != null)
		{
			if (this.tail.CanAccept(context))
			{
				// The tail is cleared while Resolve and ApplyTail run so that they take their
				// no-tail path instead of feeding the tail into itself, then restored so GetResult
				// can read it.
				EvaluationContext savedTail = this.tail;
				this.tail = null;
				savedTail.Apply(this.ApplyTail(this.Resolve(context), context), context, true);
				this.tail = savedTail;
			}
			expression = this.tail.GetResult(context);
		}
		else
		{
			expression = this.ApplyTail(this.Resolve(context), context);
			// The result is reduced further only when it is a different expression, which stops a
			// name from reducing into itself forever.
			if (expression != null && expression != this)
			{
				expression = expression.Reduce(context);
			}
		}
		if (this.head != null)
		{
			// Whatever was produced, null included, is stored in the head cache when one exists.
			this.head.Store(context, expression);
		}
		return expression;
	}

	public override IExpression Resolve(FormulaContext2 context)
	{
		// A tail that needs no more input already holds the answer, so parsing and the cache are
		// skipped.
		if (this.tail != null && !this.tail.NeedsInput(context))
		{
			return this.tail.GetResult(context);
		}
		IExpression expression = context.GetCached(this.payload);
		if (expression == null)
		{
			// The parse uses a child context with expand set, unlike GetCachedOrParse.
			expression = this.Parse(context, true);
			if (expression == null)
			{
				// A failed parse is cached as an invalid reference so later lookups of the same
				// payload do not parse again.
				expression = FormulaError.InvalidReference;
				context.SetCached(this.payload, expression);
			}
			else if (!context.IsInCycle(this.payload))
			{
				expression = this.BindToSheet(expression, context);
				switch (this.GetResultShape(context, expression, CalcOptions.Default))
				{
				// Shape 0 caches the expression after applying the tail and binding; a null result
				// is cached as FormulaError.Nothing so the entry is not read as a miss.
				case 0:
					expression = this.BindToSheet(this.ApplyTail(expression, context), context);
					if (expression != null)
					{
						context.SetCached(this.payload, expression);
					}
					else
					{
						context.SetCached(this.payload, (IExpression)FormulaError.Nothing);
					}
					break;
				case 1:
					context.SetCached(this.payload, expression);
					break;
				// Shape 2 drops the cache entry so the name is resolved again on the next call.
				case 2:
					context.RemoveCached(this.payload);
					break;
				}
			}
		}
		else if (expression == FormulaError.Nothing)
		{
			expression = null;
		}
		if (this.tail != null && this.tail.NeedsInput(context))
		{
			if (expression != null)
			{
				expression = this.ApplyTail(expression, context);
			}
			// If the expression cannot take the tail itself, the tail is fed the expression
			// directly, with the tail field cleared during the call as in Reduce.
			if (expression == null || !expression.TryAssignTail(this.tail))
			{
				EvaluationContext savedTail = this.tail;
				this.tail = null;
				savedTail.Apply(expression, context, true);
				this.tail = savedTail;
			}
		}
		return expression;
	}

	private IExpression ApplyTail(IExpression expression, FormulaContext2 context)
	{
		if (this.tail != null)
		{
			// The tail runs in a child context with its last argument false, and its result
			// replaces the expression.
			context = this.CreateChildContext(context);
			EvaluationContext savedTail = this.tail;
			this.tail = null;
			savedTail.Apply(expression, context, false);
			this.tail = savedTail;
			return savedTail.GetResult(context);
		}
		if (expression == null)
		{
			return null;
		}
		OperandKind kind = expression.TokenType();
		// Only composite and function expressions get a child context before being resolved; other
		// kinds resolve in the caller's context.
		if (kind == OperandKind.Composite || kind == OperandKind.Function)
		{
			context = this.CreateChildContext(context);
		}
		expression = expression.Resolve(context);
		return this.BindToSheet(expression, context);
	}

	private IExpression BindToSheet(IExpression expression, FormulaContext2 context)
	{
		// Only local names with SheetNumber above 0 are bound; the HasOffset test comes first so
		// an external payload is never cast to ArrayData.
		if (expression == null || expression.TokenType() != OperandKind.Reference || this.HasOffset() || ((ArrayData)this.payload).SheetNumber() <= 0)
		{
			return expression;
		}
		ExpressionBuilder range = ((ReferenceNode)expression).Owner();
		CellEntry3 sheet = range.Sheet();
		// The reference is rewritten only when both sheet bounds equal 65534 and its book entry is
		// a self reference; any other reference is returned unchanged.
		if (sheet == null || (int)sheet.FirstSheet != 65534 || (int)sheet.LastSheet != 65534 || context.Book().ExternalBooks().Get((int)sheet.BookIndex).Kind() != ValueKind2.SelfReference)
		{
			return expression;
		}
		// The builder is copied before its sheet is changed, so the original reference keeps its
		// sheet.
		range = new ExpressionBuilder(range);
		// SheetNumber is one-based here, so SheetNumber 3 binds the reference to sheet index 2 as
		// both first and last sheet.
		int sheetIndex = ((ArrayData)this.payload).SheetNumber() - 1;
		range.SetSheet(context.CreateSheetReference(context.SheetIndex(), sheetIndex, sheetIndex));
		return new ReferenceNode(range);
	}

	private FormulaContext2 CreateChildContext(FormulaContext2 context)
	{
		// The child inherits from the given context, takes the tail attached when there is one,
		// records this payload as its owner and uses the General number format.
		FormulaContext2 child = new FormulaContext2(context);
		if (this.tail != null)
		{
			this.tail.Attach(child);
		}
		child.ReferenceMode = 2;
		child.ArrayMode = 2;
		child.Owner = this.payload;
		child.NumberFormat = NumericFormat.General;
		return child;
	}

	private IExpression GetCachedOrParse(FormulaContext2 context)
	{
		IExpression expression = context.GetCached(this.payload);
		if (expression == null)
		{
			// On a cache miss the bytes are parsed in the caller's context with expand off, and
			// the result is not stored in the cache.
			expression = new ExpressionParser(context).Parse(this.FormulaBytes(), 0, -1, false);
		}
		return expression;
	}

	public override IValueRange Compute(FormulaContext2 context, CalcOptions options)
	{
		context = this.CreateChildContext(context);
		IExpression expression = this.BindToSheet(this.Resolve(context), context);
		if (expression != null)
		{
			return expression.Compute(context, options);
		}
		// A name that resolves to nothing yields an ExpressionResult wrapping null rather than
		// null.
		return new ExpressionResult((IExpression)null);
	}

	public override IExpression Slice(int row, int column, FormulaContext2 context)
	{
		IExpression expression = this.Resolve(context);
		if (expression == null)
		{
			return null;
		}
		return expression.Slice(row, column, context);
	}

	private IExpression Parse(FormulaContext2 context, bool expand)
	{
		byte[] data = this.FormulaBytes();
		// Missing formula bytes count as an invalid reference for both kinds of name.
		if (data == null)
		{
			return FormulaError.InvalidReference;
		}
		if (!this.HasOffset())
		{
			return new ExpressionParser(this.CreateChildContext(context)).Parse(this.FormulaBytes(), 0, -1, expand);
		}
		// The token byte sits after a 2- or 4-byte prefix, depending on the context.
		int start = context.UsesShortPrefix() ? 2 : 4;
		byte token = data[start];
		switch (token)
		{
		case 28:
			// The byte after the token is passed to FromErrorCode.
			return FormulaEvaluator.FromErrorCode(data[start + 1]);
		case 58:
		case 90:
		case 122:
		{
			ExpressionBuilder cell = new ExpressionBuilder();
			// The book comes from ExternalReferences entry offset - 1, and the two 16-bit values
			// after the token give the first and last sheet.
			cell.SetSheet(context.CreateSheetReference((int)context.Book().ExternalReferences().Get(this.offset - 1).BookIndex, BitConverter.ToUInt16(data, start + 1), BitConverter.ToUInt16(data, start + 3)));
			cell.SetFirstRow(BitConverter.ToUInt16(data, start + 5));
			// Only the low 14 bits of the column word are kept; a clear flag bit marks the row or
			// column as absolute.
			cell.SetFirstColumn(BitConverter.ToUInt16(data, start + 7) & 16383);
			byte flags = data[start + 8];
			cell.SetFirstRowAbsolute((flags & 128) == 0);
			cell.SetFirstColumnAbsolute((flags & 64) == 0);
			cell.MakeSingleCell();
			return new ReferenceNode(cell);
		}
		case 59:
		case 91:
		case 123:
		{
			// Areas read first and last row, then first and last column, each 16 bits, with
			// separate flag bytes for the first and last corner.
			ExpressionBuilder area = new ExpressionBuilder();
			area.SetSheet(context.CreateSheetReference((int)context.Book().ExternalReferences().Get(this.offset - 1).BookIndex, BitConverter.ToUInt16(data, start + 1), BitConverter.ToUInt16(data, start + 3)));
			area.SetFirstRow(BitConverter.ToUInt16(data, start + 5));
			area.SetLastRow(BitConverter.ToUInt16(data, start + 7));
			area.SetFirstColumn(BitConverter.ToUInt16(data, start + 9) & 16383);
			area.SetLastColumn(BitConverter.ToUInt16(data, start + 11) & 16383);
			byte flags = data[start + 10];
			area.SetFirstRowAbsolute((flags & 128) == 0);
			area.SetFirstColumnAbsolute((flags & 64) == 0);
			flags = data[start + 12];
			area.SetLastRowAbsolute((flags & 128) == 0);
			area.SetLastColumnAbsolute((flags & 64) == 0);
			return new ReferenceNode(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// These tokens give a reference error tied to the ExternalReferences entry whose index
			// is the 16-bit value after the token.
			return new FormulaError(ErrorValue2.Reference, context.Book().ExternalReferences().Get(BitConverter.ToUInt16(data, start + 1)));
		default:
			return FormulaError.InvalidReference;
		}
	}

	private byte[] FormulaBytes()
	{
		// A positive offset means the payload is a CellGroup; any other value means an ArrayData.
		if (this.offset > 0)
		{
			return ((CellGroup)this.payload).FormulaData();
		}
		return ((ArrayData)this.payload).FormulaData();
	}

	private int GetResultShape(FormulaContext2 context, CalcOptions options)
	{
		// An expression that cannot be parsed counts as shape 0.
		IExpression expression = this.GetCachedOrParse(context);
		if (expression == null)
		{
			return 0;
		}
		return this.GetResultShape(context, expression, options);
	}

	private int GetResultShape(FormulaContext2 context, IExpression expression, CalcOptions options)
	{
		// Shapes are 0 for a single value, 1 for more than one cell, and 2 for a reference that
		// Resolve must not cache; parts combine by maximum, and 2 returns at once.
		switch (expression.TokenType())
		{
		case OperandKind.Composite:
		{
			ArrayShape pair = (ArrayShape)expression;
			IExpression part = pair.First();
			int shape = 0;
			if (part != null)
			{
				shape = Math.Max(this.GetResultShape(context, part, options), shape);
				if (shape == 2)
				{
					return shape;
				}
			}
			part = pair.Second();
			if (part != null)
			{
				shape = Math.Max(this.GetResultShape(context, part, options), shape);
			}
			return shape;
		}
		case OperandKind.ArrayLiteral:
		{
			// Under Scalar options any array literal counts as a single value; otherwise a 1x3
			// literal gives 1 and a 1x1 literal gives 0.
			if (options == CalcOptions.Scalar)
			{
				return 0;
			}
			IExpression[][] rows = ((IArrayLiteral)expression).Rows();
			if (rows.Length > 1)
			{
				return 1;
			}
			if (rows[0].Length <= 1)
			{
				return 0;
			}
			return 1;
		}
		case OperandKind.Function:
		{
			int shape = 0;
			FunctionToken function = (FunctionToken)expression;
			OperatorType kind = function.Function().Operator();
			// These four operators give at least shape 1, whatever their arguments are.
			if (kind == OperatorType.Trend || kind == OperatorType.Growth || kind == OperatorType.Rand || kind == OperatorType.Indirect)
			{
				shape = 1;
			}
			ArgumentList arguments = function.Function().Arguments();
			IExpression[] operands = function.Operands();
			if (operands == null || operands.Length <= 0)
			{
				return shape;
			}
			for (int i = 0; i < operands.Length; i++)
			{
				if (operands[i] == null)
				{
					continue;
				}
				// Scalar options pass to every argument; otherwise each argument uses the options
				// its argument list gives for its position.
				CalcOptions argumentOptions = options == CalcOptions.Scalar ? options : arguments.GetOptions(i);
				shape = Math.Max(this.GetResultShape(context, operands[i], argumentOptions), shape);
				if (shape == 2)
				{
					return shape;
				}
			}
			return shape;
		}
		case OperandKind.Name:
			// A nested name is classified from its own cached or parsed expression.
			return ((ReferenceToken)expression).GetResultShape(context, options);
		case OperandKind.Reference:
		{
			ExpressionBuilder range = ((ReferenceNode)expression).Owner();
			// A reference with no rows or columns, one spanning sheets, or one that is not valid
			// gives 2, even under Scalar options.
			if (!range.HasRows() || !range.HasColumns() || !range.IsOnSingleSheet() || !range.IsValid())
			{
				return 2;
			}
			if (options == CalcOptions.Scalar)
			{
				return 0;
			}
			if (range.RowCount() > 1)
			{
				return 1;
			}
			if (range.ColumnCount() <= 1)
			{
				return 0;
			}
			return 1;
		}
		default:
			return 0;
		}
	}

	public override void AppendText(StringBuilder builder, FormulaContext2 context)
	{
		// Local names print an optional sheet prefix followed by the bare name.
		if (this.offset <= 0)
		{
			ArrayData name = (ArrayData)this.payload;
			if (name.SheetNumber() > 0)
			{
				int sheet = name.SheetNumber() - 1;
				// Without a context the sheet name comes from the name's own book and is not
				// quoted.
				if (context == null)
				{
					builder.Append(name.Book().Sheet(sheet).Name());
					builder.Append('!');
				}
				else if (this.offset < 0 || context.ActiveSheet != sheet)
				{
					builder.Append(context.QuoteName(context.Book().Sheet(sheet).Name()));
					builder.Append('!');
				}
			}
			builder.Append(name.Name());
			return;
		}
		CellGroup externalName = (CellGroup)this.payload;
		ValueKind2 kind = externalName.Source().Kind();
		if (kind == ValueKind2.Internal)
		{
			if (context != null)
			{
				CellEntry3 reference = context.Book().ExternalReferences().Get(this.offset - 1);
				RecordWriter2.AppendSheetReference(context, (int)reference.BookIndex, (int)reference.FirstSheet, (int)reference.LastSheet, builder);
			}
			builder.Append('!');
		}
		else if (kind == ValueKind2.External)
		{
			// External sources print the quoted book name in brackets when the context asks for
			// it, otherwise the source's folder and file parts.
			if (context != null && context.ShowBookName())
			{
				builder.Append('[');
				builder.Append(context.QuoteName(context.Book().ExternalReferences().GetBookName(this.offset - 1)));
				builder.Append(']');
			}
			else
			{
				string folder;
				string file;
				externalName.Source().SplitPath(out folder, out file);
				builder.Append(folder);
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 6));
				builder.Append(file);
			}
			builder.Append('!');
		}
		// Without a context the name is never quoted.
		if (context == null || !RecordWriter2.NeedsQuotes(externalName.Name(), context))
		{
			builder.Append(externalName.Name());
			return;
		}
		builder.Append('\'').Append(externalName.Name()).Append('\'');
	}

	public override bool IsSameAs(IExpression other)
	{
		// Two names match only when they share the same payload object; equal text in different
		// payloads does not match.
		return other.TokenType() == OperandKind.Name && this.payload == ((ReferenceToken)other).payload;
	}
}
