/*
 * Represents a formula token that names a defined name, either a workbook or sheet-local name
 * owned by an AreaReference, or a name in another book owned by a CellFormat6, with the sign of
 * Index2 telling them apart. Dereference parses the name's stored token bytes, classifies the
 * parsed result and stores the resolved value, the raw parse, an error or nothing in the context's
 * per-owner cache. An optional Cell5 binding redirects results: values are written into it and
 * read back from it, with the field set to null during each write. EvaluateCached adds a second
 * cache on top of Dereference, and AppendFormula turns the name back into formula text.
 */
using System;
using System.Text;
using BitConverter = System.BitConverter;
using Math = System.Math;

internal partial class ParsedReference : BaseRecord
{
	#region Constructors

	/// <summary>
	/// A firstToken of 0 gives Index2 -1 and 3 gives -4, so a name built here never counts as
	/// indexed. A negative firstToken leaves Index2 unassigned by this constructor.
	/// </summary>
	public ParsedReference(AreaReference tokenIndexes, int firstToken)
	{
		this.Owner = tokenIndexes;

		if ( firstToken > -1 )
			this.Index2 = (int) ( -0x01 - firstToken );
	}

	/// <summary>
	/// Index2 is firstToken + 1, so a firstToken of 0 stores 1. Any value of zero or more makes the
	/// reference indexed, and Index2 - 1 is later used as the external-reference position.
	/// </summary>
	public ParsedReference(CellFormat6 record, int firstToken)
	{
		this.Index2 = firstToken + 1;
		this.Owner = record;
	}

	#endregion

	#region Members

	/// <summary>
	/// True only for references created with a CellFormat6 owner and a firstToken of zero or more.
	/// GetTokenData and AppendFormula choose the owner cast by this same sign test.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsIndexed()
	{
		return Index2 > 0;
	}

	#endregion

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind GetTokenType()
	{
		return ValueKind.Name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object GetOwner()
	{
		return Owner;
	}

	/// <summary>
	/// Indexed references are not parsed here. For other references the kind comes from the cached
	/// or freshly parsed definition, and Default is returned when neither exists.
	/// </summary>
	public override ReferenceKind Resolve(EvalContext3 context)
	{
		if ( IsIndexed() )
			return ReferenceKind.Default;

		Cell cell = LookupOrParse(context);
		if ( cell != null )
			return cell.GetReferenceKind(context);
		else
			return ReferenceKind.Default;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte GetTokenCode()
	{
		// Only an Index2 of exactly zero gives the first code. Positive and negative values both
		// give the second.
		return ( Index2 == 0 ) ? (byte) 0x23: (byte) 0x39;
	}

	public override EvalContext2 CachedValue
	{
		get
		{
			return cachedValue;
		}
		set
		{
			cachedValue = value;
		}
	}

	public override Cell5 Binding
	{
		get
		{
			return this.binding;
		}
	}

	public override Boolean TryBind(Cell5 value)
	{
		this.binding = value;
		return true;
	}

	/// <summary>
	/// Returns the cached value while it is current for the context. Otherwise it either writes the
	/// dereferenced target into the binding and reads it back, or evaluates the target recursively,
	/// skipping the recursion when the target is this object. Either way the result refreshes
	/// cachedValue.
	/// </summary>
	public virtual Cell EvaluateCached(EvalContext3 context)
	{
		if (this.cachedValue != null && this.cachedValue.IsCurrent(context))
			return this.cachedValue.GetValue();

		Cell result;
		if (this.binding != null)
		{
			if (this.binding.ValidateWrite(context))
			{
				// The binding is cleared during WriteValue so any call back into this reference
				// takes the unbound path. It is then restored.
				Cell5 bound = this.binding;
				this.binding = null;
				bound.WriteValue(this.ResolveTarget(this.Dereference(context), context), context, true);
				this.binding = bound;
			}
			result = this.binding.CreateValue(context);
		}
		else
		{
			result = this.ResolveTarget(this.Dereference(context), context);
			if (result != null && (object) result != (object) this)
				result = result.EvaluateCached(context);
		}

		if (this.cachedValue != null)
			this.cachedValue.SetValue(context, result);
		return result;
	}

	/// <summary>
	/// Works in four stages: an unreadable binding supplies the value directly; otherwise the
	/// owner's cached cell is used or the token is parsed; a miss is classified to choose what to
	/// cache; and finally the result is pushed into a readable binding.
	/// </summary>
	public override Cell Dereference(EvalContext3 context)
	{
		if ( this.binding != null && !this.binding.CanRead(context) )
			return this.binding.CreateValue(context);

		Cell cell = context.GetCachedValue(this.Owner);
		if ( cell == null )
		{
			cell = this.ParseToken(context, true);
			if ( cell == null )
			{
				cell = CommonErrors.NameError;
				context.SetCachedValue(this.Owner, cell);
			}
			else if ( !context.IsEvaluating(this.Owner) )
			{
				cell = this.NormalizeRange(cell, context);
				// Classify returns the highest of 0, 1 or 2 found in the parse. With 0 the fully
				// resolved cell is cached and a null result caches the Unresolved marker. With 1
				// the unresolved parse is cached. With 2, which any relative reference produces,
				// the cache entry is cleared.
				switch ( this.Classify(context, cell, ReferenceKind.Default) )
				{
					case 0:
						cell = this.NormalizeRange(this.ResolveTarget(cell, context), context);
						if ( cell != null )
							context.SetCachedValue(this.Owner, cell);
						else
							context.SetCachedValue(this.Owner, (Cell) CommonErrors.Unresolved);
						break;
					case 1:
						context.SetCachedValue(this.Owner, cell);
						break;
					case 2:
						context.ClearCachedValue(this.Owner);
						break;
				}
			}
		}
		else if ( (object) cell == (object) CommonErrors.Unresolved )
		{
			cell = null;
		}

		if ( this.binding != null && this.binding.CanRead(context) )
		{
			if ( cell != null )
				cell = this.ResolveTarget(cell, context);
			// When the cell is null or cannot take the binding itself, the value is written into
			// the binding instead.
			if ( cell == null || !cell.TryBind(this.binding) )
			{
				Cell5 bound = this.binding;
				this.binding = null;
				bound.WriteValue(cell, context, true);
				this.binding = bound;
			}
		}

		return cell;
	}

	/// <summary>
	/// With a binding, the cell is written into it under a derived context and the binding's own
	/// value is returned. Without one, the cell is dereferenced, using a derived context for
	/// criteria and function cells, and then sheet-normalized.
	/// </summary>
	private Cell ResolveTarget(Cell cell, EvalContext3 context)
	{
		if ( this.binding != null )
		{
			context = this.CreateContext(context);
			Cell5 bound = this.binding;
			this.binding = null;
			bound.WriteValue(cell, context, false);
			this.binding = bound;
			return bound.CreateValue(context);
		}
		if ( cell == null )
		{
			return null;
		}

		ValueKind kind = cell.GetKind();
		if ( kind == ValueKind.Criteria || kind == ValueKind.Function )
			context = this.CreateContext(context);

		cell = cell.Dereference(context);
		return this.NormalizeRange(cell, context);
	}

	/// <summary>
	/// Only non-indexed references to cell ranges, whose owning name is sheet-local, are rewritten.
	/// A range whose first and last sheet are both 65534 in an internal book is copied and pointed
	/// at the name's sheet in the current book. For example, a sheet index of 3 gives sheet 2.
	/// </summary>
	private Cell NormalizeRange(Cell cell, EvalContext3 context)
	{
		if ( cell == null || cell.GetKind() != ValueKind.Reference || this.IsIndexed() )
			return cell;

		AreaReference name = (AreaReference) Owner;
		if ( name.GetSheetIndex() <= 0 )
			return cell;

		CellRange6 range = ((FormulaReference) cell).GetCursor();
		CellAddress address = range.GetAddress();
		if ( address != null && address.FirstSheet == 65534 && address.LastSheet == 65534
			&& context.GetWorkbook().GetBooks().GetBook(address.Book).GetKind() == CellKind5.Internal )
		{
			range = new CellRange6(range);
			int last = name.GetSheetIndex() - 1;
			range.SetAddress(context.CreateAddress(context.GetBookIndex(), last, last));
			cell = new FormulaReference(range);
		}

		return cell;
	}

	/// <summary>
	/// Copies the context, attaches the binding if one exists, and marks the owner as the origin
	/// with a reference result expected.
	/// </summary>
	private EvalContext3 CreateContext(EvalContext3 context)
	{
		EvalContext3 result;
		if (this.binding == null)
		{
			result = new EvalContext3(context);
		}
		else
		{
			result = new EvalContext3(context);
			this.binding.Attach(result);
		}
		result.ReferenceMode = 2;
		result.ResultMode = 2;
		result.Origin = this.Owner;
		result.ExpectedType = DataType.Ref;
		return result;
	}

	/// <summary>
	/// Parses without the derived context used by ParseToken and without storing the result in the
	/// cache.
	/// </summary>
	private Cell LookupOrParse(EvalContext3 context)
	{
		Cell cell = context.GetCachedValue(this.Owner);
		if (cell != null)
			return cell;

		return new RecordCursor(context).Parse(this.GetTokenData(), 0, -1, false);
	}

	/// <summary>
	/// A null dereference still yields a binding, wrapping a null cell.
	/// </summary>
	public override Binding Bind(EvalContext3 context, ReferenceKind kind)
	{
		context = this.CreateContext(context);
		Cell cell = this.NormalizeRange(this.Dereference(context), context);
		return (Binding) ((cell != null) ? cell.Bind(context, kind) : new CellResult((Cell)null));
	}

	public override Cell GetCell(int row, int column, EvalContext3 context)
	{
		Cell cell = this.Dereference(context);
		if (cell == null)
		{
			return null;
		}
		return cell.GetCell(row, column, context);
	}

	/// <summary>
	/// Non-indexed names parse their whole token stream. Indexed names decode one token, whose code
	/// is found at byte 2 in legacy format and byte 4 otherwise.
	/// </summary>
	private Cell ParseToken(EvalContext3 context, bool flag)
	{
		byte[] data = this.GetTokenData();
		if (data == null)
			return CommonErrors.NameError;

		if (!this.IsIndexed())
			return new RecordCursor(this.CreateContext(context)).Parse(this.GetTokenData(), 0, -1, flag);

		int startIdx = context.IsLegacyFormat() ? 2 : 4;

		byte code = data[startIdx];
		switch ( code )
		{
			case 28:
			{
				return CellValueConverter.FromInt((int) data[startIdx + 1]);
			}
			case 58:
			case 90:
			case 122:
			{
				CellRange6 range = new CellRange6();
				// The book comes from external reference Index2 - 1, and the first and last sheet
				// come from the two words that follow the code.
				range.SetAddress(context.CreateAddress(context.GetWorkbook().GetExternalReferences().GetReference(this.Index2 - 1).Book, (int) BitConverter.ToUInt16(data, startIdx + 1), (int) BitConverter.ToUInt16(data, startIdx + 3)));
				range.SetFirstRow((int) BitConverter.ToUInt16(data, startIdx + 5));
				// The mask keeps the low 14 bits of the column word. The byte at +8 is that word's
				// second byte, and a clear bit 7 or bit 6 marks the row or column as absolute.
				range.SetFirstColumn(BitConverter.ToUInt16(data, startIdx + 7) & 16383);
				byte flags = data[startIdx + 8];
				range.SetFirstRowAbsolute((flags & 128) == 0);
				range.SetFirstColumnAbsolute((flags & 64) == 0);
				// The single-cell token carries only a first corner, so the range is collapsed
				// onto it.
				range.CollapseToCell();
				return new FormulaReference(range);
			}
			case 59:
			case 91:
			case 123:
			{
				CellRange6 range = new CellRange6();
				range.SetAddress(context.CreateAddress(context.GetWorkbook().GetExternalReferences().GetReference(this.Index2 - 1).Book, (int) BitConverter.ToUInt16(data, startIdx + 1), (int) BitConverter.ToUInt16(data, startIdx + 3)));
				range.SetFirstRow((int) BitConverter.ToUInt16(data, startIdx + 5));
				range.SetLastRow((int) BitConverter.ToUInt16(data, startIdx + 7));
				range.SetFirstColumn(BitConverter.ToUInt16(data, startIdx + 9) & 16383);
				range.SetLastColumn(BitConverter.ToUInt16(data, startIdx + 11) & 16383);
				// The flag bytes at +10 and +12 are the second bytes of the first and last column
				// words, read the same way as in the single-cell case.
				byte flags2 = data[startIdx + 10];
				range.SetFirstRowAbsolute((flags2 & 128) == 0);
				range.SetFirstColumnAbsolute((flags2 & 64) == 0);
				flags2 = data[startIdx + 12];
				range.SetLastRowAbsolute((flags2 & 128) == 0);
				range.SetLastColumnAbsolute((flags2 & 64) == 0);
				return new FormulaReference(range);
			}
			case 60:
			case 92:
			case 124:
			case 61:
			case 93:
			case 125:
			{
				// Here the external reference index is read from the word after the code rather
				// than taken from Index2.
				return new CommonErrors(FormulaToken2.DELETED_REF, context.GetWorkbook().GetExternalReferences().GetReference((int) BitConverter.ToUInt16(data, startIdx + 1)));
			}
			default:
			{
				return CommonErrors.NameError;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	private byte[] GetTokenData()
	{
		if (Index2 > 0)
			return ((CellFormat6)Owner).GetTokenData();

		return ((AreaReference)Owner).GetTokenData();
	}

	/// <summary>
	/// Classifies the cached or freshly parsed definition of a nested name, giving 0 when neither
	/// exists.
	/// </summary>
	private int Classify(EvalContext3 context, ReferenceKind kind)
	{
		Cell cell = this.LookupOrParse(context);
		if (cell != null)
			return this.Classify(context, cell, kind);

		return 0;
	}

	/// <summary>
	/// Scores a parsed expression: 0 allows full resolution, 1 caches the parse unresolved, and 2
	/// disables caching. Children are combined with Math.Max and the search stops as soon as a 2 is
	/// found.
	/// </summary>
	private int Classify(EvalContext3 context, Cell cell, ReferenceKind kind)
	{
		switch (cell.GetKind())
		{
			case ValueKind.Criteria:
			{
				CriteriaSpec criteria = (CriteriaSpec) cell;
				int result = 0;
				Cell operand = criteria.GetLeft();
				if (operand != null)
				{
					result = Math.Max(this.Classify(context, operand, kind), result);
					if (result == 2)
						return result;
				}
				operand = criteria.GetRight();
				if (operand != null)
					result = Math.Max(this.Classify(context, operand, kind), result);
				return result;
			}
			case ValueKind.Grid:
			{
				// In value context a grid scores 0. Otherwise a grid with more than one row, or
				// one row with more than one cell, scores 1.
				if (kind == ReferenceKind.Value)
					return 0;
				Cell[][] rows = ((CellGrid) cell).Cells();
				if (rows.Length > 1)
					return 1;
				if (rows[0].Length <= 1)
					return 0;
				return 1;
			}
			case ValueKind.Function:
			{
				int result = 0;
				FunctionCall call = (FunctionCall) cell;
				TokenType type = call.Callee().GetFunctionType();
				if (type == TokenType.Trend || type == TokenType.Growth || type == TokenType.Rand || type == TokenType.RandBetween)
					result = 1;

				BlockBase signature = call.Callee().GetSignature();
				Cell[] arguments = call.Arguments();
				if (arguments == null)
					return result;

				for (int i = 0; i < arguments.Length; i++)
				{
					if (arguments[i] == null)
						continue;
					// Value context passes down to every argument; otherwise each argument takes
					// the kind its position has in the function's signature.
					ReferenceKind argumentKind = (kind == ReferenceKind.Value) ? kind : signature.GetArgumentKind(i);
					result = Math.Max(this.Classify(context, arguments[i], argumentKind), result);
					if (result == 2)
						return result;
				}
				return result;
			}
			case ValueKind.Name:
				return ((ParsedReference) cell).Classify(context, kind);
			case ValueKind.Reference:
			{
				CellRange6 range = ((FormulaReference) cell).GetCursor();
				// A relative row or column on either corner makes the result depend on where it is
				// used, so it scores 2.
				if (!range.IsFirstRowAbsolute() || !range.IsFirstColumnAbsolute() || !range.IsLastRowAbsolute() || !range.IsLastColumnAbsolute())
					return 2;
				if (kind == ReferenceKind.Value)
					return 0;
				if (range.GetRowCount() > 1)
					return 1;
				if (range.GetColumnCount() <= 1)
					return 0;
				return 1;
			}
			default:
				return 0;
		}
	}

	/// <param name="sb">string being built</param>
	public override void AppendFormula(StringBuilder sb, EvalContext3 context)
	{
		if ( this.Index2 > 0 )
		{
			CellFormat6 external = (CellFormat6) Owner;
			CellKind5 kind = external.GetBook().GetKind();
			if ( kind == CellKind5.External )
			{
				// The '!' is written even when there is no context to format the sheet part.
				if ( context != null )
				{
					CellAddress address = context.GetWorkbook().GetExternalReferences().GetReference(this.Index2 - 1);
					CellReferenceFormatter.AppendSheetReference(context, address.Book, address.FirstSheet, address.LastSheet, sb);
				}
				sb.Append('!');
			}
			else if ( kind == CellKind5.Dde )
			{
				// Gives either the quoted book name in brackets or the link's application and
				// topic parts.
				if ( context != null && context.IncludeBookName() )
				{
					sb.Append('[').Append(context.QuoteName(context.GetWorkbook().GetExternalReferences().GetBookName(this.Index2 - 1))).Append(']');
				}
				else
				{
					string application;
					string topic;
					external.GetBook().GetLinkParts(out application, out topic);
					sb.Append(application);
					sb.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
					sb.Append(topic);
				}
				sb.Append('!');
			}

			if ( context != null && CellReferenceFormatter.NeedsQuotes(external.GetName(), context) )
			{
				sb.Append('\'').Append(external.GetName()).Append('\'');
				return;
			}
			sb.Append(external.GetName());
		}
		else
		{
			AreaReference name = (AreaReference) Owner;
			// The owner's sheet index is 1-based, and 0 or less means a workbook-level name with
			// no sheet prefix.
			if ( name.GetSheetIndex() > 0 )
			{
				int sheet = name.GetSheetIndex() - 1;
				if ( context == null )
				{
					sb.Append(name.GetWorkbook().GetWorksheet(sheet).GetName());
					sb.Append('!');
				}
				else if ( this.Index2 < 0 || context.CurrentSheet != sheet )
				{
					sb.Append(context.QuoteName(context.GetWorkbook().GetWorksheet(sheet).GetName()));
					sb.Append('!');
				}
			}
			sb.Append(name.GetName());
		}
	}

	/// <summary>
	/// Two name tokens match when they share the same owner. Any token of another kind never
	/// matches.
	/// </summary>
	public override bool IsSameReference(Cell other)
	{
		if (other.GetKind() != ValueKind.Name)
			return false;

		ParsedReference reference = (ParsedReference) other;
		return Owner == reference.Owner;
	}
}
