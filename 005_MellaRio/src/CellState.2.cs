/*
 * Keeps a cell's content in one field, handle, which the Formula, Text and ErrorValue properties
 * read and write as null, a string, an ErrorCode2 or an Expression. CollectPositions walks a
 * rectangle from GetViewport or GetSelectionBounds and gathers the cells that pass a test, made
 * either by evaluating a BinaryNode or through CellReader.asvy. IndexOfValue and FindRowIndex
 * search ColumnGroups through Segment wrappers. CopyFormat copies the flagged parts of one
 * CellFormat7 onto another, and ApplyStyle looks up the format that Formula holds for a
 * FontStyle3.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellState
{
	#region Valid FormuIe
	/// <summary>
	/// Returns int[] {row, column} pairs in row-major order. Both bounds are inclusive, so rows 2
	/// to 3 and columns 1 to 2 test four cells.
	/// </summary>
	internal ArrayList CollectPositions(BinaryNode record, bool IsReference, EvalContext book)
	{
		#region A1 Notation
		int ValueRow;
		int ValueColumn;
		ArrayList RefList = new ArrayList();
		CellRange4 Value;
		Cell3 formula;

		if (IsReference)
			Value = GetViewport();
		else
			Value = GetSelectionBounds();
		for (ValueRow = Value.adcy; ValueRow <= Value.LastRow; ValueRow++)
		{
			for (ValueColumn = Value.adda; ValueColumn <= Value.LastColumn; ValueColumn++)
			{
				formula = Book.szl.lfm().afpd(ValueRow, ValueColumn);
				// The same record is reused: each cell is attached to it first, and then the node
				// is evaluated against book.
				record.AttachFirst(ArrayHelper2.asux(formula, book), false);
				CellValue6 result = record.__nd4735e3a265e16eee03f5971(book);
				// The result is cast to BoolResult, so any other CellValue6 type throws
				// InvalidCastException. A cell is kept only when acsv returns true.
				if (((BoolResult)(object)result).acsv())
				{
					RefList.Add(new int[] { ValueRow, ValueColumn });
				}
			}
		}
		#endregion
		return RefList;
	}
	/// <summary>
	/// Walks the cells in the same way, but passes each cell's ConvertValue result to
	/// CellReader.asvy with record. A cell is kept only when asvy returns a boxed true, so a result
	/// that is not a bool counts as no match.
	/// </summary>
	internal ArrayList CollectPositions(object record, bool IsReference)
	{
		#region A1 Notation
		int ValueRow;
		int ValueColumn;
		ArrayList RefList = new ArrayList();
		CellRange4 Value;
		Cell3 formula;

		if (IsReference)
			Value = GetViewport();
		else
			Value = GetSelectionBounds();
		for (ValueRow = Value.adcy; ValueRow <= Value.LastRow; ValueRow++)
		{
			for (ValueColumn = Value.adda; ValueColumn <= Value.LastColumn; ValueColumn++)
			{
				formula = Book.szl.lfm().afpd(ValueRow, ValueColumn);
				object fmRef = CellReader.asvy(formula.ConvertValue(), record, RecordTableEnumerator.b("", 19), false);
				if (fmRef is bool && (bool)fmRef)
				{
					RefList.Add(new int[] { ValueRow, ValueColumn });
				}
			}
		}
		#endregion
		return RefList;
	}
	/// <summary>
	/// Returns the first ColumnGroups index whose Segment passes jlu and has a jlx equal to
	/// lastIndex. When nothing matches it also returns 0, the same as a match at index 0.
	/// </summary>
	internal int IndexOfValue(int lastIndex)
	{
		int i;
		Segment u;

		for (i = 0; i < ColumnGroups.Count; i++)
		{
			u = new Segment((int[])ColumnGroups[i]);
			if (u.jlu() && u.jlx() == lastIndex)
			{
				return i;
			}
		}
		return 0;
	}
	/// <summary>
	/// The key is slot fromDepth + 4 of entry lastIndex - ColumnIndex. For example, with
	/// ColumnIndex 3, lastIndex 5 and fromDepth 1, slot 5 of entry 2 is read. The first entry that
	/// passes jlt and has jlq[fromDepth] equal to the key is returned with ColumnIndex added back.
	/// No match gives 0.
	/// </summary>
	internal int FindRowIndex(int lastIndex, int fromDepth)
	{
		int[] formula;
		int i;
		int j;

		formula = (int[])ColumnGroups[lastIndex - ColumnIndex];
		j = formula[fromDepth + 4];
		for (i = 0; i < ColumnGroups.Count; i++)
		{
			Segment u = new Segment((int[])ColumnGroups[i]);
			if (u.jlt() && u.jlq[fromDepth] == j)
			{
				return i + ColumnIndex;
			}
		}
		return 0;
	}
	#endregion
	/// <summary>
	/// Each helper object is built around this instance, and CurrentIndex and Anchor2 start at -1.
	/// </summary>
	internal CellState(Workbook3 book)
	{
		CurrentIndex = -1;
		CanEdit = true;
		CanCopy = true;
		CanSort = true;
		CanFilter = true;
		DefaultName = RecordTableEnumerator.b("", 4);
		HasValue = true;
		IsInitialized = true;
		isLoaded = true;
		Anchor2 = -1;
		Precision = 19;
		Book = book;
		Closed = true;
		Computer = new Computer(this);
		CellStore = new SheetRecord(this);
		Dependents = new StyleSheet(this);
		Activation = new ActivationController();
		FormulaHost = new FormulaHost();
		Enabled = true;
		Active = true;
		FormatRules = new CellFormatter2(this);
		Extent = new CellValidator(this);
	}
	/// <summary>
	/// Gets or sets the formula.
	/// </summary>
	internal Expression Formula
	{
		// Never returns null, because a null, string or ErrorCode2 handle is converted through
		// Book, and any other non-Expression handle becomes code 37.
		get
		{
			if (handle == null)
				return Book.szl.lfj().sug().asln((ErrorCode2)0);
			else if (handle is string)
				return Book.szl.lfj().sug().aslo((string)handle);
			else if (handle is ErrorCode2)
				return Book.szl.lfj().sug().asln((ErrorCode2)handle);
			else if (handle is Expression)
				return (Expression)handle;
			return Book.szl.lfj().sug().asln((ErrorCode2)37);
		}
		set
		{
			// Unlike the Text and ErrorValue setters, this one leaves HasValue unchanged.
			handle = value;
		}
	}
	public string Text
	{
		get
		{
			if (handle == null)
				return null;
			else if (handle is string)
				return (string)handle;
			else if (handle is Expression)
				return ((Expression)handle).ajfb();
			return BitHelper.fwq((ErrorCode2)handle);
		}
		set
		{
			ErrorCode2 sheetName;
			HasValue = true;
			// Text that fwq maps to 0 or 85 is stored as the string itself. Any other code is
			// stored in place of the text.
			sheetName = BitHelper.fwq(value);
			if (sheetName == (ErrorCode2)85 || (int)sheetName == 0)
			{
				handle = value;
			}
			else
			{
				handle = sheetName;
			}
		}
	}
	public ErrorCode2 ErrorValue
	{
		get
		{
			// These two cases match the codes that the Text setter keeps as plain strings.
			if (handle == null)
				return (ErrorCode2)0;
			else if (handle is string)
				return (ErrorCode2)85;
			return (ErrorCode2)handle;
		}
		set
		{
			HasValue = true;
			handle = value;
		}
	}

	#region copy
	/// <summary>
	/// Copies into A_0 only the parts whose flags Target has, grouped under flags 11, 1 and 32.
	/// Several branches also set the copied flag on A_0 with anvg.
	/// </summary>
	private void CopyFormat(CellFormat7 A_0, CellFormat7 Target)
	{
		if (Target.anvj((ColorFlag)11))
		{
			if (Target.anvj((ColorFlag)13))
			{
				A_0.anwj().wua(Target.anwj().wuf(), Target.anwj().wvb());
			}
			if (Target.anvj((ColorFlag)12))
			{
				A_0.anwj().wuh(Target.anwj().wuu());
			}
			if (Target.anvj((ColorFlag)16))
			{
				A_0.anwj().wtl = Target.anwj().wtl;
				A_0.anvg((ColorFlag)16);
			}
			if (Target.anvj((ColorFlag)18))
			{
				A_0.anwj().wuf(Target.anwj().wue());
			}
			if (Target.anvj((ColorFlag)17))
			{
				A_0.anwj().wuh(Target.anwj().wug());
			}
			if (Target.anvj((ColorFlag)19))
			{
				A_0.anwj().wua(Target.anwj().wuq());
			}
			if (Target.anvj((ColorFlag)23))
			{
				A_0.anwj().wty(Target.anwj().wum());
			}
			if (Target.anvj((ColorFlag)20))
			{
				A_0.anwj().wug(Target.anwj().wuk());
			}
		}
		if (Target.anvj((ColorFlag)1))
		{
			if (Target.anvj((ColorFlag)2))
			{
				A_0.anvo().aado((FieldId)1).azrh(Target.anvo().aado((FieldId)1));
				A_0.anvg((ColorFlag)2);
			}
			if (Target.anvj((ColorFlag)3))
			{
				A_0.anvo().aado((FieldId)2).azrh(Target.anvo().aado((FieldId)2));
				A_0.anvg((ColorFlag)3);
			}
			if (Target.anvj((ColorFlag)4))
			{
				A_0.anvo().aado((FieldId)4).azrh(Target.anvo().aado((FieldId)4));
				A_0.anvg((ColorFlag)4);
			}
			if (Target.anvj((ColorFlag)5))
			{
				A_0.anvo().aado((FieldId)8).azrh(Target.anvo().aado((FieldId)8));
				A_0.anvg((ColorFlag)5);
			}
		}
		if (Target.anvj((ColorFlag)32))
		{
			if (Target.anvj((ColorFlag)33))
			{
				A_0.anvj(Target.anvn());
			}
			if (Target.anvj((ColorFlag)34))
			{
				A_0.anup = Target.anup;
				A_0.anvg((ColorFlag)34);
			}
			if (Target.anvj((ColorFlag)35))
			{
				// When A_0's anvn is 0 or 1, Target.anuo goes into anup under flag 34 and the
				// method returns at once.
				if ((int)A_0.anvn() == 0 || A_0.anvn() == (CellFlag2)1)
				{
					A_0.anvj((CellFlag2)1);
					A_0.anup = Target.anuo;
					A_0.anvg((ColorFlag)34);
					return;
				}
				A_0.anuo = Target.anuo;
				A_0.anvg((ColorFlag)35);
			}
		}
	}
	private void ApplyStyle(CellFormat7 A_0, FontStyle3 A_1)
	{
		NodeInfo formula = Formula.ajfc().avrp(A_1);
		// If Formula has no node for A_1, nothing is copied.
		if (formula == null)
		{
			return;
		}
		if (A_0 != null)
		{
			CopyFormat(A_0, formula.zlx());
		}
		else
		{
			A_0 = formula.zlx();
		}
	}
	#endregion
}
