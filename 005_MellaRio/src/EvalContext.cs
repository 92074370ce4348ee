// EvalContext3 is the same context under the name the tokens of another version use.
global using EvalContext3 = EvalContext;
// abs, abp and abl are the formula cell that the evaluators of three other versions hand to each
// function (the cell's row, column and name, as ROW(), COLUMN() and their error texts read them).
global using abs = EvalContext;
global using abp = EvalContext;
global using abl = EvalContext;
// Context is the same context under the name the formula tokens of another version use (ReferenceToken,
// ReferenceToken2, CellResolver, ItemList2, FormulaRecord, the operators and literals): the formula cell's
// workbook, sheet, row and column that a token is evaluated or printed in.
global using Context = EvalContext;

/// <summary>
/// The context a formula is evaluated or printed in, as the reference tokens see it: the workbook (its
/// external-sheet table and its own supporting-book index), the sheet and the zero-based row and column of
/// the cell that holds the formula (relative references and implicit intersection are taken from them),
/// and whether references print in A1 or R1C1 style. The tokens of each version name the same values
/// differently; the names below are those they call.
/// </summary>
internal partial class EvalContext
{
	private readonly SheetContext3 workbook;

	private readonly int sheetIndex;

	private readonly int row;

	private readonly int column;

	private bool a1Style = true;

	internal EvalContext()
	{
	}

	internal EvalContext(SheetContext3 workbook, int sheetIndex, int row, int column)
	{
		this.workbook = workbook;
		this.sheetIndex = sheetIndex;
		this.row = row;
		this.column = column;
	}

	/// <summary>A copy, which a nested evaluation may change without touching the caller's.</summary>
	internal EvalContext(EvalContext other)
		: this(other.workbook, other.sheetIndex, other.row, other.column)
	{
		a1Style = other.a1Style;
		CopyEvaluation(other);
	}

	// The formula cell's row.
	internal int Row => row;
	internal int CurrentRow => row;
	internal int ContextRow => row;
	internal int fld => row;
	internal int feq => row;
	internal int fob => row;
	internal int gvq => row;
	internal int flu => row;
	internal int gwy => row;
	internal int tpc() => row;
	internal int kci() => row;
	internal int kdy() => row;
	internal int kcp() => row;

	// The formula cell's column.
	internal int Column => column;
	internal int CurrentColumn => column;
	internal int ContextColumn => column;
	internal int fle => column;
	internal int fer => column;
	internal int foc => column;
	internal int gvr => column;
	internal int flv => column;
	internal int gwz => column;
	internal int tpd() => column;
	internal int ᜧ() => column;

	// The formula's sheet.
	internal int SheetIndex => sheetIndex;
	internal int GetSheetIndex() => sheetIndex;
	internal int gxc => sheetIndex;

	/// <summary>The name of the formula cell, such as B3.</summary>
	internal string GetCellName()
	{
		return DateConverter.atxt(row, column);
	}

	internal string tpl() => GetCellName();
	internal string ᝀ() => GetCellName();

	/// <summary>Whether references print in A1 style (else R1C1, relative to the formula cell).</summary>
	internal bool IsA1Style
	{
		get { return a1Style; }
		set { a1Style = value; }
	}

	internal bool UseA1Style
	{
		get { return a1Style; }
		set { a1Style = value; }
	}

	internal bool gwv => a1Style;

	/// <summary>The workbook the formula is in.</summary>
	internal SheetContext3 gxj() => workbook;

	/// <summary>The index of the workbook's own supporting book in its external-sheet table.</summary>
	internal int GetBookIndex()
	{
		return workbook.GetBookIndex();
	}

	internal int BookIndex() => GetBookIndex();
	internal int GetSelfBookIndex() => GetBookIndex();
	internal int GetCurrentBookIndex() => GetBookIndex();
	internal int flr() => GetBookIndex();
	internal int fmi() => GetBookIndex();
	internal int gxm() => GetBookIndex();

	/// <summary>
	/// The index in the workbook's external-sheet table of the entry for a book and a span of its sheets;
	/// an entry is added when none stands for them yet.
	/// </summary>
	internal int GetSheetRange(int bookIndex, int firstSheet, int lastSheet)
	{
		return workbook.tcx().FindOrAddEntry(bookIndex, firstSheet, lastSheet);
	}

	/// <summary>
	/// Whether an external-sheet entry stands for the formula's own sheet (the workbook's own book, a span
	/// of just the formula's sheet): a reference with no sheet part is equal to such a reference.
	/// </summary>
	internal bool gvx(CellAddress address)
	{
		return address != null && address.BookIndex == GetBookIndex()
			&& address.FirstSheet == sheetIndex && address.LastSheet == sheetIndex;
	}

	/// <summary>The external-sheet entry of the formula's own sheet.</summary>
	internal CellAddress CurrentSheetReference
	{
		get { return new CellAddress((ushort)GetBookIndex(), (ushort)sheetIndex, (ushort)sheetIndex); }
	}
}
