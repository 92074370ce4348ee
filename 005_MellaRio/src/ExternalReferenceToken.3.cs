/*
 * Represents a formula token whose value comes from a separate token list held either by a
 * SheetTable or by an ExternalBook, chosen by the constructor. Dereference parses those bytes
 * through ParseTokens, adjusts sheet references with BindToSheet, rates the result with Measure,
 * and stores it per book in the FormulaContext. Resolve, Compile and Offset build on Dereference,
 * while Evaluate and GetDimension use the lighter Lookup. The optional CacheEntry is shared by
 * Resolve, Dereference and Normalize. Each of them clears the field while refreshing the entry, so
 * nested calls take the uncached path. AppendTo writes the reference as text.
 */
using System;
using System.Text;

internal class ExternalReferenceToken : BasePtg
{
	/// <summary>
	/// Sign encodes the source: positive means book is an ExternalBook (ref1 + 1), negative means a
	/// SheetTable built with reference &gt;= 0 (reference 3 gives -4), and zero means a SheetTable
	/// built with a negative reference.
	/// </summary>
	private int externalIndex;

	/// <summary>
	/// Holds either a SheetTable or an ExternalBook; GetTokens and AppendTo pick the cast from the
	/// sign of externalIndex.
	/// </summary>
	private object book;

	private Operand operand;

	private CacheEntry cache;

	public ExternalReferenceToken(SheetTable content, int reference)
	{
		book = content;
		// A negative reference leaves externalIndex at 0, which still counts as the SheetTable
		// form.
		if (reference > -1)
		{
			externalIndex = -reference - 1;
		}
	}

	public ExternalReferenceToken(ExternalBook r, int ref1)
	{
		// Adding one keeps index 0 distinguishable from the SheetTable forms, so HasIndex is true
		// for it.
		externalIndex = ref1 + 1;
		book = r;
	}

	public bool HasIndex()
	{
		return externalIndex > 0;
	}

	public override TokenKind GetTokenKind()
	{
		return TokenKind.ExternalReference;
	}

	public override object GetSource()
	{
		return book;
	}

	public override CellRange Evaluate(FormulaContext context)
	{
		if (HasIndex())
		{
			return CellRange.None;
		}
		Token token = Lookup(context);
		if (token == null)
		{
			return CellRange.None;
		}
		return token.__n5feceb66ffc86f38d952786c(context);
	}

	public override byte Code()
	{
		// Both a positive and a negative index give 57; only the zero index gives 35.
		if (externalIndex != 0)
		{
			return 57;
		}
		return 35;
	}

	public override Operand Operand()
	{
		return operand;
	}

	public override void SetOperand(Operand value)
	{
		operand = value;
	}

	public override CacheEntry Cache()
	{
		return cache;
	}

	public override bool SetCache(CacheEntry value)
	{
		cache = value;
		return true;
	}

	public virtual Token Resolve(FormulaContext scope)
	{
		Token result = null;
		// A value already held by the operand for this scope wins over both the cache and a new
		// dereference.
		if (operand != null && operand.atti(scope))
		{
			return operand.atti();
		}
		if (cache == null)
		{
			result = Normalize(Dereference(scope), scope);
			// Skipping the follow-up call when the token resolved to itself avoids calling back
			// into this same token.
			if (result != null && (object)result != (object)this)
			{
				result = result.__n4e07408562bedb8b60ce05c1(scope);
			}
		}
		else
		{
			// When the entry reports it is stale, it is refilled. The field is cleared first, so
			// Dereference and Normalize, which run as arguments after the clear, take their
			// uncached branches instead of reading the old entry.
			if (cache.lmz(scope))
			{
				CacheEntry entry = cache;
				cache = null;
				entry.lmz(Normalize(Dereference(scope), scope), scope, true);
				cache = entry;
			}
			result = cache.lmw(scope);
		}
		// The outcome, including null, is handed to the operand for reuse on the next call with
		// this scope.
		if (operand != null)
		{
			operand.atti(scope, result);
		}
		return result;
	}

	public override Token Dereference(FormulaContext scope)
	{
		Token result;
		// A cache that does not ask for refresh short-circuits everything, including the per-book
		// value in the scope.
		if (cache != null && !cache.lng(scope))
		{
			result = cache.lmw(scope);
			return result;
		}
		result = scope.arue(book);
		if (result != null)
		{
			// This sentinel records in the scope that the book was already processed and produced
			// nothing, so it is reported as null without reparsing.
			if ((object)result == (object)ErrorValue.tnv)
			{
				result = null;
			}
		}
		else
		{
			result = ParseTokens(scope, true);
			if (result != null)
			{
				if (!scope.arur(book))
				{
					result = BindToSheet(result, scope);
					// The Measure rating decides storage: 0 stores a normalized, rebound copy (or
					// the sentinel when that is null), 1 stores the bound token as is, and 2 calls
					// arus instead of storing.
					switch (Measure(scope, result, CellRange.None))
					{
					case 0:
						result = BindToSheet(Normalize(result, scope), scope);
						if (result != null)
						{
							scope.arue(book, result);
						}
						else
						{
							scope.arue(book, (Token)ErrorValue.tnv);
						}
						break;
					case 1:
						scope.arue(book, result);
						break;
					case 2:
						scope.arus(book);
						break;
					}
				}
			}
			else
			{
				// Reaching here means parsing gave null; the error token is cached in the scope so
				// the book is not parsed again.
				result = ErrorValue.tnq;
				scope.arue(book, result);
			}
		}
		if (cache == null || !cache.lng(scope))
		{
			return result;
		}
		if (result != null)
		{
			result = Normalize(result, scope);
		}
		// If the result accepts the cache entry as it stands, nothing is rewritten; otherwise the
		// entry is refilled with the cache field cleared.
		if (result != null && result.__n5feceb66ffc86f38d952786c(cache))
		{
			return result;
		}
		CacheEntry saved = cache;
		cache = null;
		saved.lmz(result, scope, true);
		cache = saved;
		return result;
	}

	private Token Normalize(Token token, FormulaContext scope)
	{
		// With a cache, normalization is delegated to the entry under a fresh external context,
		// and the entry's view of the token is returned instead of the token itself.
		if (cache != null)
		{
			scope = CreateContext(scope);
			CacheEntry entry = cache;
			cache = null;
			entry.lmz(token, scope, false);
			cache = entry;
			return entry.lmw(scope);
		}
		if (token == null)
		{
			return null;
		}
		switch (token.__ne629fa6598d732768f7c726b())
		{
		// Parameter and Function tokens are transformed under an external context; other kinds use
		// the caller's scope.
		case TokenKind.Parameter:
		case TokenKind.Function:
			scope = CreateContext(scope);
			break;
		}
		token = token.__nd4735e3a265e16eee03f5971(scope);
		return BindToSheet(token, scope);
	}

	private Token BindToSheet(Token token, FormulaContext scope)
	{
		if (token == null || token.__ne629fa6598d732768f7c726b() != TokenKind.Reference || HasIndex() || ((SheetTable)book).tdb() <= 0)
		{
			return token;
		}
		CellRange2 range = ((ReferenceToken)(object)token).Anchor();
		CellRef first = range.tmm();
		// Only a range whose first cell has arvq and arvr both equal to 65534, and whose arvp
		// entry is of type AddIn, is rebound; every other token is returned unchanged.
		if (first == null || first.arvq != 65534 || first.arvr != 65534)
		{
			return token;
		}
		if (scope.arug().fgb().phh((int)first.arvp).aofj() != CellType.AddIn)
		{
			return token;
		}
		// The range is copied before changing it, so the token it came from keeps its anchor. With
		// tdb() = 3, the copy is bound to sheet index 2.
		range = new CellRange2(range);
		int sheetIndex = ((SheetTable)book).tdb() - 1;
		range.tml(scope.arui(scope.aruj(), sheetIndex, sheetIndex));
		return new ReferenceToken(range);
	}

	private FormulaContext CreateContext(FormulaContext scope)
	{
		// Builds a child context that marks evaluation as coming from this book; the cache may
		// adjust it first.
		FormulaContext result = new FormulaContext(scope);
		if (cache != null)
		{
			cache.loh(result);
		}
		result.artx = 2;
		result.arty = 2;
		result.artu = book;
		result.artq = ContextFlag.External;
		return result;
	}

	private Token Lookup(FormulaContext scope)
	{
		Token token = scope.arue(book);
		if (token != null)
		{
			return token;
		}
		// Unlike ParseTokens, this uses the caller's scope and passes false, and it stores nothing
		// in the scope.
		return new ReferenceResolver(scope).huv(GetTokens(), 0, -1, false);
	}

	public override CellResult Compile(FormulaContext scope, CellRange cv)
	{
		scope = CreateContext(scope);
		Token token = BindToSheet(Dereference(scope), scope);
		if (token == null)
		{
			return new ErrorResult((Token)null);
		}
		return token.__n5feceb66ffc86f38d952786c(scope, cv);
	}

	public override Token Offset(int rowOffset, int columnOffset, FormulaContext scope)
	{
		Token token = Dereference(scope);
		if (token == null)
		{
			return null;
		}
		return token.__n5feceb66ffc86f38d952786c(rowOffset, columnOffset, scope);
	}

	private Token ParseTokens(FormulaContext scope, bool flag)
	{
		byte[] data = GetTokens();
		if (data == null)
		{
			return ErrorValue.tnq;
		}
		if (!HasIndex())
		{
			return new ReferenceResolver(CreateContext(scope)).huv(GetTokens(), 0, -1, flag);
		}
		// In the ExternalBook form the stored bytes hold one token at offset 2 or 4, depending on
		// scope.aruh(). The area codes read up to offset + 12, so the buffer must be at least that
		// long.
		int offset = scope.aruh() ? 2 : 4;
		byte code = data[offset];
		if (code == 28)
		{
			return ErrorCodeTable.akni((int)data[offset + 1]);
		}
		byte flags;
		switch (code)
		{
		case 58:
		case 90:
		case 122:
		{
			CellRange2 reference = new CellRange2();
			reference.tml(scope.arui((int)scope.arug().fgp().wwn(externalIndex - 1).arvp, (int)BitConverter.ToUInt16(data, offset + 1), (int)BitConverter.ToUInt16(data, offset + 3)));
			reference.tmo((int)BitConverter.ToUInt16(data, offset + 5));
			// Only the low 14 bits form the value. On a little-endian machine the byte at offset +
			// 8 is the high byte of this word, so 0xC005 gives 5 with both flag bits set, making
			// both setters receive false.
			reference.tmq(BitConverter.ToUInt16(data, offset + 7) & 16383);
			flags = data[offset + 8];
			reference.tmo((flags & 128) == 0);
			reference.tms((flags & 64) == 0);
			reference.tmo();
			return new ReferenceToken(reference);
		}
		case 59:
		case 91:
		case 123:
		{
			CellRange2 area = new CellRange2();
			area.tml(scope.arui((int)scope.arug().fgp().wwn(externalIndex - 1).arvp, (int)BitConverter.ToUInt16(data, offset + 1), (int)BitConverter.ToUInt16(data, offset + 3)));
			area.tmo((int)BitConverter.ToUInt16(data, offset + 5));
			area.tml((int)BitConverter.ToUInt16(data, offset + 7));
			area.tmq(BitConverter.ToUInt16(data, offset + 9) & 16383);
			area.tms(BitConverter.ToUInt16(data, offset + 11) & 16383);
			// As in the single-cell case, each flag byte is the high byte of the word just masked:
			// offset + 10 for offset + 9, and offset + 12 for offset + 11.
			flags = data[offset + 10];
			area.tmo((flags & 128) == 0);
			area.tms((flags & 64) == 0);
			flags = data[offset + 12];
			area.tmq((flags & 128) == 0);
			area.tmn((flags & 64) == 0);
			return new ReferenceToken(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// These codes yield a Reference error that carries the entry indexed by the word at
			// offset + 1.
			return new ErrorValue(ErrorKind.Reference, scope.arug().fgp().wwn((int)BitConverter.ToUInt16(data, offset + 1)));
		default:
			return ErrorValue.tnq;
		}
	}

	private byte[] GetTokens()
	{
		if (externalIndex > 0)
		{
			return ((ExternalBook)book).trf();
		}
		return ((SheetTable)book).tce();
	}

	private int GetDimension(FormulaContext scope, CellRange mode)
	{
		Token token = Lookup(scope);
		if (token == null)
		{
			return 0;
		}
		return Measure(scope, token, mode);
	}

	/// <summary>
	/// Rates a token as 0, 1 or 2 and combines the parts with Math.Max, stopping early at 2 since
	/// nothing ranks higher. In Array mode, arrays and references that pass the four checks count
	/// as 0.
	/// </summary>
	private int Measure(FormulaContext scope, Token token, CellRange mode)
	{
		switch (token.__ne629fa6598d732768f7c726b())
		{
		case TokenKind.Parameter:
		{
			ParameterToken parameter = (ParameterToken)(object)token;
			Token inner = parameter.tne();
			int result = 0;
			if (inner != null)
			{
				result = Math.Max(Measure(scope, inner, mode), result);
				if (result == 2)
				{
					return result;
				}
			}
			inner = parameter.tng();
			if (inner != null)
			{
				result = Math.Max(Measure(scope, inner, mode), result);
			}
			return result;
		}
		case TokenKind.Array:
		{
			if (mode == CellRange.Array)
			{
				return 0;
			}
			Token[][] rows = ((ArrayTokenSource)(object)token).ahyc();
			if (rows.Length > 1)
			{
				return 1;
			}
			// A 1x3 array has one row of three items, so it rates 1; a 1x1 array rates 0.
			if (rows[0].Length <= 1)
			{
				return 0;
			}
			return 1;
		}
		case TokenKind.Function:
		{
			int result = 0;
			FunctionToken function = (FunctionToken)(object)token;
			FunctionCode code = function.tnk().attp();
			if (code == FunctionCode.Trend || code == FunctionCode.Growth || code == FunctionCode.Rand || code == FunctionCode.ArrayResult)
			{
				result = 1;
			}
			TokenArguments arguments = function.tnk().attq();
			Token[] args = function.tnn();
			if (args == null || args.Length <= 0)
			{
				return result;
			}
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == null)
				{
					continue;
				}
				// An outer Array mode is forced onto every argument; otherwise each argument
				// position supplies its own mode.
				CellRange argumentMode = (mode == CellRange.Array) ? mode : arguments.__n6b86b273ff34fce19d6b804e(i);
				result = Math.Max(Measure(scope, args[i], argumentMode), result);
				if (result == 2)
				{
					return result;
				}
			}
			return result;
		}
		case TokenKind.ExternalReference:
			return ((ExternalReferenceToken)(object)token).GetDimension(scope, mode);
		case TokenKind.Reference:
		{
			CellRange2 range = ((ReferenceToken)(object)token).Anchor();
			// A reference failing any of these four checks rates 2, whatever the mode.
			if (!range.tmp() || !range.tmr() || !range.tmu() || !range.tms())
			{
				return 2;
			}
			if (mode == CellRange.Array)
			{
				return 0;
			}
			if (range.tmx() > 1)
			{
				return 1;
			}
			if (range.tml() <= 1)
			{
				return 0;
			}
			return 1;
		}
		default:
			return 0;
		}
	}

	public override void AppendTo(StringBuilder builder, FormulaContext scope)
	{
		if (externalIndex > 0)
		{
			ExternalBook externalBook = (ExternalBook)book;
			CellType type = externalBook.tra().aofj();
			if (type == CellType.Internal)
			{
				if (scope != null)
				{
					CellRef sheet = scope.arug().fgp().wwn(externalIndex - 1);
					ColumnFormatter.arvc(scope, (int)sheet.arvp, (int)sheet.arvq, (int)sheet.arvr, builder);
				}
				builder.Append('!');
			}
			else if (type == CellType.External)
			{
				// Shows the book as the bracketed text arur returns for the wwp entry when aruq
				// holds; otherwise it writes the book and sheet names joined by the separator
				// string.
				if (scope != null && scope.aruq())
				{
					builder.Append('[');
					builder.Append(scope.arur(scope.arug().fgp().wwp(externalIndex - 1)));
					builder.Append(']');
				}
				else
				{
					string bookName;
					string sheetName;
					externalBook.tra().aofl(out bookName, out sheetName);
					builder.Append(bookName);
					builder.Append(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 10));
					builder.Append(sheetName);
				}
				builder.Append('!');
			}
			// The name is wrapped in single quotes only when a scope is given and arvc returns
			// true for it.
			if (scope == null || !ColumnFormatter.arvc(externalBook.trh(), scope))
			{
				builder.Append(externalBook.trh());
				return;
			}
			builder.Append('\'').Append(externalBook.trh()).Append('\'');
			return;
		}
		SheetTable sheetTable = (SheetTable)book;
		if (sheetTable.tdb() > 0)
		{
			int sheetIndex = sheetTable.tdb() - 1;
			if (scope == null)
			{
				builder.Append(sheetTable.tco().fgk(sheetIndex).argm());
				builder.Append('!');
			}
			else if (externalIndex < 0 || scope.artz != sheetIndex)
			{
				builder.Append(scope.arur(scope.arug().fgk(sheetIndex).argm()));
				builder.Append('!');
			}
		}
		builder.Append(sheetTable.tcp());
	}

	public override bool IsSame(Token other)
	{
		if (other.__ne629fa6598d732768f7c726b() != TokenKind.ExternalReference)
		{
			return false;
		}
		ExternalReferenceToken token = (ExternalReferenceToken)(object)other;
		// Two tokens match exactly when they refer to the same book object; the index is not
		// compared.
		return book == token.book;
	}
}
