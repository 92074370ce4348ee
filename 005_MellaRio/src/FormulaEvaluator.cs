/*
 * Evaluates parsed formula trees against a workbook and returns plain values, jagged object
 * arrays, range descriptors or FormulaError values. Evaluate is the entry point: it first
 * redirects shared-formula cells to their master cell, then sends each node by kind to token,
 * operator or function handlers, which call Evaluate again on child nodes. Range reads go through
 * ResolveRange and FindOrBuildRange, which share a list of at most ten loaded cell blocks. A
 * per-sheet row-limit buffer is also kept between calls. Reset clears this shared state and drops
 * the evaluator set by Configure, so Configure must be called again after a Reset.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// Starts with an empty range list and an empty evaluation cache; the workbook becomes Context
	/// and is used by every later lookup.
	/// </summary>
	internal FormulaEvaluator(Workbook2 workbook)
	{
		this.Context = workbook;
		this.rangeEntries = new ArrayList();
		this.evaluationCache = new Hashtable();
		this.position = workbook.Options().method_25();
	}

	/// <summary>
	/// The evaluator stored here lasts only until the next Reset, which sets it back to null.
	/// </summary>
	internal void Configure(bool keep, IFormulaEvaluator evaluator)
	{
		this.keepResults = keep;
		this.externalEvaluator = evaluator;
	}

	/// <summary>
	/// Setting indexBuffer to null makes the next GetPosition rebuild its per-sheet values;
	/// namedCache is created lazily elsewhere, so it may still be null here.
	/// </summary>
	internal void Reset()
	{
		this.rangeEntries.Clear();
		this.evaluationCache.Clear();
		this.externalEvaluator = null;
		if (this.namedCache != null)
		{
			this.namedCache.Clear();
		}
		this.cursor = 0;
		this.indexBuffer = null;
	}

	/// <summary>
	/// Builds the buffer lazily with one value per sheet, taken from method_139 and raised to 0
	/// when negative. The buffer is rebuilt only after Reset or when the sheet count changes. A
	/// sheetIndex outside 0..count-1 throws IndexOutOfRangeException.
	/// </summary>
	internal int GetPosition(int sheetIndex)
	{
		int count = this.Context.Sheets().Count;
		if (this.indexBuffer == null || count != this.indexBuffer.Length)
		{
			this.indexBuffer = new int[count];
			for (int i = 0; i < count; i++)
			{
				this.indexBuffer[i] = this.Context.Sheets().method_35(i).method_10().method_139();
				if (this.indexBuffer[i] < 0)
				{
					this.indexBuffer[i] = 0;
				}
			}
		}
		return this.indexBuffer[sheetIndex];
	}

	/// <summary>
	/// Turns a ViewState2 area into a cached RangeEntry. Rows are put in ascending order but
	/// columns are not, and the end row is cut to the sheet's last row. The cached limit from
	/// GetPosition or a fresh method_141(0) value is used, depending on useCachedLimit.
	/// </summary>
	internal RangeEntry ResolveRange(ViewState2 area, bool create, bool load, bool useCachedLimit)
	{
		int sheetIndex = area.Y;
		int startRow = area.struct80_0.StartRow;
		int startColumn = area.struct80_0.StartColumn;
		int endRow = area.struct80_0.EndRow;
		int endColumn = area.struct80_0.EndColumn;
		// The RangeEntry lookup compares exact bounds, so a reversed row pair must be normalised
		// first or it would never match the same block.
		if (startRow > endRow)
		{
			int swap = startRow;
			startRow = endRow;
			endRow = swap;
		}
		int lastRow;
		if (useCachedLimit)
		{
			lastRow = this.GetPosition(sheetIndex);
		}
		else
		{
			lastRow = this.Context.Sheets().method_35(sheetIndex).method_10().method_141(0);
		}
		// Cuts the end row only when the limit lies strictly inside the range. For rows 0..1048575
		// and a limit of 50 this gives 0..50. With a limit of 0 and start 0, nothing changes.
		if (endRow > lastRow && lastRow > startRow)
		{
			endRow = lastRow;
		}
		return this.FindOrBuildRange(sheetIndex, startRow, startColumn, endRow, endColumn, create, load);
	}

	/// <summary>
	/// Searches the cached entries by matching sheet and all four bounds. A hit forces loading. A
	/// miss creates a new entry only when create is set, and otherwise returns null.
	/// </summary>
	internal RangeEntry FindOrBuildRange(int sheetIndex, int startRow, int startColumn, int endRow, int endColumn, bool create, bool load)
	{
		RangeEntry entry = null;
		bool found = false;
		for (int i = 0; i < this.rangeEntries.Count; i++)
		{
			entry = (RangeEntry)this.rangeEntries[i];
			if (entry.int_0 == sheetIndex && entry.int_2 == startColumn && entry.int_1 == startRow && entry.int_3 == endRow && entry.int_4 == endColumn)
			{
				found = true;
				// A cached entry is always loaded, even if the caller passed load = false, because
				// later callers expect its cell data.
				load = true;
				break;
			}
		}
		if (!found)
		{
			entry = null;
			if (create)
			{
				entry = new RangeEntry
				{
					int_0 = sheetIndex,
					int_1 = startRow,
					int_2 = startColumn,
					int_3 = endRow,
					int_4 = endColumn
				};
				// The cache holds at most ten entries, and the oldest one at index 0 is dropped
				// first. A hit does not move its entry, so eviction follows insertion order.
				if (this.rangeEntries.Count >= 10)
				{
					this.rangeEntries.RemoveAt(0);
				}
				this.rangeEntries.Add(entry);
			}
		}
		// An entry's data is filled at most once; after object_0 is set, later calls reuse it as
		// it is.
		if (load && entry != null && entry.object_0 == null)
		{
			// For rows 3..7 and columns 1..2 this gives 5 row slots of 2 cells each.
			int rowCount = endRow - startRow + 1;
			int columnCount = endColumn - startColumn + 1;
			entry.object_0 = new object[rowCount][];
			// Row 0 is always allocated, even if that sheet row is absent. Rows with no sheet row
			// stay null. EvaluateElementwise reads the width from row 0, so this allocation must
			// stay.
			entry.object_0[0] = new object[columnCount];
			RowCollection rows = this.Context.Sheets().method_35(sheetIndex).method_10().method_7();
			// A result of -1 means no row falls in the range, and the entry keeps only its empty
			// first row.
			int index = rows.FindRowInRange(startRow, endRow);
			if (index != -1)
			{
				while (index < rows.Count)
				{
					Row2 row = rows.GetRowAt(index);
					int rowIndex = row.method_44();
					// The loop stops at the first row past endRow, so it treats the row collection
					// as ordered by row index.
					if (rowIndex > endRow)
					{
						break;
					}
					int offset = rowIndex - startRow;
					entry.object_0[offset] = new object[columnCount];
					for (int j = 0; j < columnCount; j++)
					{
						Cell cell = row.method_18(startColumn + j);
						if (cell != null)
						{
							// A formula cell whose state is not 2 is stored as the Cell itself, so
							// its value can be computed later. Every other cell is stored as its
							// comparable value, and missing cells stay null.
							if (cell.HasFormula() && cell.GetFormulaState() != 2)
							{
								entry.object_0[offset][j] = cell;
							}
							else
							{
								entry.object_0[offset][j] = cell.GetComparableValue();
							}
						}
					}
					index++;
				}
			}
		}
		return entry;
	}

	/// <summary>
	/// For a shared-formula cell, the row (bytes 3–4) and column (byte 5) are read from the formula
	/// bytes. If they point to another cell, the master's state decides the result. State 0
	/// evaluates the master and copies the value into it, then returns this cell's value. State 1
	/// returns error const_7. State 2 returns the current value. If the master has no node, or its
	/// state is something else, evaluation falls through to this cell's own node.
	/// </summary>
	internal object Evaluate(FormulaNode node, Cell cell)
	{
		object obj = null;
		if (cell != null && cell.IsSharedFormulaMaster())
		{
			byte[] formula = cell.GetFormulaBytes();
			ushort row = BitConverter.ToUInt16(formula, 3);
			byte column = formula[5];
			if (row != cell.GetRow() || column != cell.GetColumn())
			{
				Cell master = cell.GetWorksheet().method_33((int)row, (int)column, false);
				switch (master.GetFormulaState())
				{
				case 0:
				{
					FormulaNode masterNode = this.Context.Sheets().method_92().method_10(master);
					if (masterNode != null)
					{
						obj = this.Evaluate(masterNode, master);
						ObjectCopier.smethod_2(obj, master);
						return cell.GetComparableValue();
					}
					break;
				}
				case 1:
					return FormulaError.const_7;
				case 2:
					return cell.GetComparableValue();
				}
			}
		}
		if (node == null)
		{
			return null;
		}
		// Node kinds other than const_1, const_2, const_3 and const_5 produce null.
		switch (node.method_12())
		{
		case FormulaFlags.const_1:
			obj = this.EvaluateToken(node, cell);
			break;
		case FormulaFlags.const_2:
			obj = this.EvaluateOperator(node, cell);
			break;
		case FormulaFlags.const_3:
		case FormulaFlags.const_5:
			obj = this.EvaluateFunction(node, cell);
			break;
		}
		return obj;
	}

	/// <summary>
	/// Dispatches on the first byte of method_10. Codes 9 to 14 are the comparisons, which
	/// ApplyComparison maps to &lt;, &lt;=, =, &gt;=, &gt; and &lt;&gt;. Code 21 evaluates its
	/// single child directly. Codes 36, 68 and 100 are treated as tokens. Any other code yields
	/// null.
	/// </summary>
	private object EvaluateOperator(FormulaNode node, Cell cell)
	{
		switch (node.method_10()[0])
		{
		case 3:
		case 18:
			return this.EvaluateLogicalCompare(node, cell);
		case 4:
		case 19:
			return this.EvaluateNegation(node, cell);
		case 5:
			return this.EvaluateMultiplication(node, cell);
		case 6:
			return this.EvaluateAddition(node, cell);
		case 7:
			return this.EvaluateAdd(node, cell);
		case 8:
			return this.EvaluateConcatenate(node, cell);
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
			return this.EvaluateElementwise(node, cell);
		case 15:
			return this.EvaluateRangeOverlap(node, cell);
		case 16:
			return this.EvaluatePair(node, cell);
		case 17:
			return this.EvaluateRangeIntersection(node, cell);
		case 20:
			return this.EvaluatePercentage(node, cell);
		case 21:
		{
			FormulaNode inner = (FormulaNode)node.method_8()[0];
			return this.Evaluate(inner, cell);
		}
		case 36:
		case 68:
		case 100:
			return this.EvaluateToken(node, cell);
		}
		return null;
	}

	/// <summary>
	/// A blank operand counts as 0.0. A value that does not convert to a double gives const_8.
	/// Otherwise the value is divided by 100, so 50 becomes 0.5. Operand kinds outside const_1 to
	/// const_3 are treated as blank here.
	/// </summary>
	private object EvaluatePercentage(FormulaNode node, Cell cell)
	{
		FormulaNode operand = (FormulaNode)node.method_8()[0];
		object obj;
		switch (operand.method_12())
		{
		case FormulaFlags.const_1:
			obj = this.EvaluateToken(operand, cell);
			break;
		case FormulaFlags.const_2:
			obj = this.EvaluateOperator(operand, cell);
			break;
		case FormulaFlags.const_3:
			obj = this.EvaluateFunction(operand, cell);
			break;
		default:
			obj = null;
			break;
		}
		obj = ValueConverter.smethod_31(obj, this.Context.Options().method_1());
		if (obj == null)
		{
			return 0.0;
		}
		if (Type.GetTypeCode(obj.GetType()) != TypeCode.Double)
		{
			return FormulaError.const_8;
		}
		return (double)obj / 100.0;
	}

	/// <summary>
	/// The right side is not evaluated when the left side already returns an error. Both results
	/// are flattened into one list and returned as a single-row array, so two values on each side
	/// give a 1×4 row.
	/// </summary>
	private object EvaluatePair(FormulaNode node, Cell cell)
	{
		FormulaNode leftNode = (FormulaNode)node.method_8()[0];
		FormulaNode rightNode = (FormulaNode)node.method_8()[1];
		object obj = this.Evaluate(leftNode, cell);
		if (obj is FormulaError)
		{
			return obj;
		}
		object obj2 = this.Evaluate(rightNode, cell);
		if (obj2 is FormulaError)
		{
			return obj2;
		}
		ArrayList arrayList = new ArrayList();
		ValueConverter.smethod_36(arrayList, obj);
		ValueConverter.smethod_36(arrayList, obj2);
		object[][] result = new object[1][];
		result[0] = new object[arrayList.Count];
		for (int i = 0; i < arrayList.Count; i++)
		{
			result[0][i] = arrayList[i];
		}
		return result;
	}

	/// <summary>
	/// Builds the box that covers both operands: the smaller start and the larger end on each axis.
	/// For rows 0..1, columns 0..1 and rows 2..3, columns 1..2, the result is rows 0..3, columns
	/// 0..2. The result is read as an array when there is no cell or the cell is a shared master.
	/// </summary>
	private object EvaluateRangeIntersection(FormulaNode node, Cell cell)
	{
		FormulaNode leftNode = (FormulaNode)node.method_8()[0];
		FormulaNode rightNode = (FormulaNode)node.method_8()[1];
		object obj = this.Evaluate(leftNode, cell);
		if (obj is FormulaError)
		{
			return obj;
		}
		object obj2 = this.Evaluate(rightNode, cell);
		if (obj2 is FormulaError)
		{
			return obj2;
		}
		bool asArray = cell == null || cell.IsSharedFormulaMaster();
		string text = obj as string;
		// Two strings that both pass smethod_3 are parsed into row and column pairs and then
		// sorted per axis. This path needs a cell with a worksheet; otherwise the method falls
		// through to null.
		if (text != null)
		{
			string text2 = obj2 as string;
			if (text2 != null && CellRefValidator.smethod_3(text) && CellRefValidator.smethod_3(text2))
			{
				int startRow;
				int startColumn;
				DateConverter.smethod_3(text, out startRow, out startColumn);
				int endRow;
				int endColumn;
				DateConverter.smethod_3(text2, out endRow, out endColumn);
				if (startRow > endRow)
				{
					int swap = endRow;
					endRow = startRow;
					startRow = swap;
				}
				if (startColumn > endColumn)
				{
					int swap = endColumn;
					endColumn = startColumn;
					startColumn = swap;
				}
				if (cell != null && cell.GetWorksheet() != null)
				{
					return this.EvaluateWithFlag(node, cell.GetWorksheet().method_8(), cell, startRow, endRow, startColumn, endColumn, asArray);
				}
			}
		}
		else if (obj is ViewState2 && obj2 is ViewState2)
		{
			ViewState2 first = (ViewState2)obj;
			ViewState2 second = (ViewState2)obj2;
			// Areas on different sheets cannot be combined and give const_8.
			if (first.Y != second.Y)
			{
				return FormulaError.const_8;
			}
			int startRow;
			if (first.struct80_0.StartRow < second.struct80_0.StartRow)
			{
				startRow = first.struct80_0.StartRow;
			}
			else
			{
				startRow = second.struct80_0.StartRow;
			}
			int startColumn;
			if (first.struct80_0.StartColumn < second.struct80_0.StartColumn)
			{
				startColumn = first.struct80_0.StartColumn;
			}
			else
			{
				startColumn = second.struct80_0.StartColumn;
			}
			int endRow;
			if (first.struct80_0.EndRow < second.struct80_0.EndRow)
			{
				endRow = second.struct80_0.EndRow;
			}
			else
			{
				endRow = first.struct80_0.EndRow;
			}
			int endColumn;
			if (first.struct80_0.EndColumn < second.struct80_0.EndColumn)
			{
				endColumn = second.struct80_0.EndColumn;
			}
			else
			{
				endColumn = first.struct80_0.EndColumn;
			}
			// For AREAS only the count matters: 1.0 when the box is non-empty, otherwise const_4.
			if (node.method_6() != null && node.method_4() == "AREAS")
			{
				if (endColumn >= startColumn && endRow >= startRow)
				{
					return 1.0;
				}
				return FormulaError.const_4;
			}
			else
			{
				// Without a cell there is nothing to evaluate against, so the combined area is
				// returned as a descriptor instead of as values.
				if (cell == null)
				{
					ViewState2 combined = default(ViewState2);
					combined.Y = first.Y;
					combined.struct80_0.StartRow = startRow;
					combined.struct80_0.StartColumn = startColumn;
					combined.struct80_0.EndRow = endRow;
					combined.struct80_0.EndColumn = endColumn;
					return combined;
				}
				return this.EvaluateWithFlag(node, this.Context.Sheets().method_35(first.Y), cell, startRow, endRow, startColumn, endColumn, asArray);
			}
		}
		return null;
	}

	/// <summary>
	/// Both operands must be areas on the same sheet. If smethod_6 yields null for their bounds,
	/// the result is const_4. Otherwise the CellArea2 it returns is read, always as a non-array
	/// result. AREAS gets 1.0 instead.
	/// </summary>
	private object EvaluateRangeOverlap(FormulaNode node, Cell cell)
	{
		FormulaNode leftNode = (FormulaNode)node.method_8()[0];
		FormulaNode rightNode = (FormulaNode)node.method_8()[1];
		object obj = this.Evaluate(leftNode, cell);
		if (obj is FormulaError)
		{
			return obj;
		}
		object obj2 = this.Evaluate(rightNode, cell);
		if (obj2 is FormulaError)
		{
			return obj2;
		}
		if (obj is ViewState2 && obj2 is ViewState2)
		{
			ViewState2 first = (ViewState2)obj;
			ViewState2 second = (ViewState2)obj2;
			if (first.Y != second.Y)
			{
				return FormulaError.const_8;
			}
			object obj3 = RangeShifter.smethod_6(first.struct80_0, second.struct80_0);
			if (obj3 == null)
			{
				return FormulaError.const_4;
			}
			if (node.method_6() != null && node.method_4() == "AREAS")
			{
				return 1.0;
			}
			CellArea2 area = (CellArea2)obj3;
			return this.EvaluateWithFlag(node, this.Context.Sheets().method_35(first.Y), cell, area.StartRow, area.EndRow, area.StartColumn, area.EndColumn, false);
		}
		return null;
	}

	/// <summary>
	/// Compares each element when either side is an array, using the operator byte of this node.
	/// When both sides are arrays, the left branch wins and the whole right array is passed as one
	/// operand.
	/// </summary>
	private object EvaluateElementwise(FormulaNode node, Cell cell)
	{
		FormulaNode leftNode = (FormulaNode)node.method_8()[0];
		FormulaNode rightNode = (FormulaNode)node.method_8()[1];
		object obj;
		switch (leftNode.method_12())
		{
		case FormulaFlags.const_1:
			obj = this.EvaluateToken(leftNode, cell);
			break;
		case FormulaFlags.const_2:
			obj = this.EvaluateOperator(leftNode, cell);
			break;
		case FormulaFlags.const_3:
			obj = this.EvaluateFunction(leftNode, cell);
			break;
		default:
			obj = null;
			break;
		}
		object obj2;
		switch (rightNode.method_12())
		{
		case FormulaFlags.const_1:
			obj2 = this.EvaluateToken(rightNode, cell);
			break;
		case FormulaFlags.const_2:
			obj2 = this.EvaluateOperator(rightNode, cell);
			break;
		case FormulaFlags.const_3:
			obj2 = this.EvaluateFunction(rightNode, cell);
			break;
		default:
			obj2 = null;
			break;
		}
		if (obj is Array)
		{
			// The left array must be a jagged object[][], or the cast throws. Null rows, which
			// FindOrBuildRange leaves for absent sheet rows, are filled with the result of
			// comparing a blank against the right side. Every row takes the width of row 0.
			object[][] array = (object[][])obj;
			object[][] array2 = new object[array.Length][];
			int num = array[0].Length;
			for (int i = 0; i < array.Length; i++)
			{
				object[] array3 = array[i];
				array2[i] = new object[num];
				if (array3 == null)
				{
					object emptyResult = this.ApplyComparison(null, obj2, node.method_10()[0]);
					for (int j = 0; j < num; j++)
					{
						array2[i][j] = emptyResult;
					}
				}
				else
				{
					for (int k = 0; k < array3.Length; k++)
					{
						object item = array3[k];
						array2[i][k] = this.ApplyComparison(item, obj2, node.method_10()[0]);
					}
				}
			}
			return array2;
		}
		if (obj2 is Array)
		{
			// The right array is walked through the general Array API, so any array of arrays
			// works here. Each element is compared with the left scalar.
			Array array4 = (Array)obj2;
			object[][] array5 = new object[array4.Length][];
			for (int l = 0; l < array4.Length; l++)
			{
				Array array6 = (Array)array4.GetValue(l);
				array5[l] = new object[array6.Length];
				for (int m = 0; m < array6.Length; m++)
				{
					object value = array6.GetValue(m);
					array5[l][m] = this.ApplyComparison(obj, value, node.method_10()[0]);
				}
			}
			return array5;
		}
		// When the worksheet's method_97 option is on, scalar strings that are empty or only
		// whitespace compare as 0.0.
		if (cell != null && cell.GetWorksheet().method_8().method_97())
		{
			if (obj != null && obj is string && ((string)obj).Trim() == "")
			{
				obj = 0.0;
			}
			if (obj2 != null && obj2 is string && ((string)obj2).Trim() == "")
			{
				obj2 = 0.0;
			}
		}
		return this.ApplyComparison(obj, obj2, node.method_10()[0]);
	}

	/// <summary>
	/// Errors pass through, checked on the left side first. A blank side is treated like 0, "" or
	/// false: blank &lt; 5 is true, blank &lt; -1 is false, and blank = "" is true. When neither
	/// side is blank, the comparison goes to CriteriaComparer with the matching operator text.
	/// </summary>
	private object ApplyComparison(object left, object right, byte op)
	{
		if (left != null && left is FormulaError)
		{
			return left;
		}
		if (right != null && right is FormulaError)
		{
			return right;
		}
		if (left == null)
		{
			// Two blanks count as equal, so =, <= and >= are true, while <, > and <> are false.
			if (right == null)
			{
				switch (op)
				{
				case 9:
				case 13:
					return false;
				case 10:
				case 11:
				case 12:
					return true;
				case 14:
					return false;
				}
				return null;
			}
			// Dates are first turned into serial numbers with the workbook's method_1 option, so
			// blank compares with them as with 0. Strings and other types fall to the default at
			// the end of each case.
			switch (op)
			{
			case 9:
				switch (Type.GetTypeCode(right.GetType()))
				{
				case TypeCode.DateTime:
					if (DateConverter.smethod_15((DateTime)right, this.Context.Options().method_1()) <= 0.0)
					{
						return false;
					}
					break;
				case TypeCode.Double:
					if ((double)right <= 0.0)
					{
						return false;
					}
					break;
				case TypeCode.Boolean:
					if (!(bool)right)
					{
						return false;
					}
					break;
				}
				return true;
			case 10:
				switch (Type.GetTypeCode(right.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)right, this.Context.Options().method_1()) >= 0.0;
				case TypeCode.Double:
					return (double)right >= 0.0;
				}
				return true;
			case 11:
				switch (Type.GetTypeCode(right.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)right, this.Context.Options().method_1()) == 0.0;
				case TypeCode.Double:
					return (double)right == 0.0;
				case TypeCode.String:
					return (string)right == "";
				case TypeCode.Boolean:
					return !(bool)right;
				}
				return false;
			case 12:
				switch (Type.GetTypeCode(right.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)right, this.Context.Options().method_1()) <= 0.0;
				case TypeCode.Double:
					return (double)right <= 0.0;
				case TypeCode.Boolean:
					return !(bool)right;
				}
				return false;
			case 13:
				switch (Type.GetTypeCode(right.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)right, this.Context.Options().method_1()) < 0.0;
				case TypeCode.Double:
					return (double)right < 0.0;
				}
				return false;
			case 14:
				switch (Type.GetTypeCode(right.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)right, this.Context.Options().method_1()) != 0.0;
				case TypeCode.Double:
					return (double)right != 0.0;
				case TypeCode.String:
					return (string)right != "";
				case TypeCode.Boolean:
					return (bool)right;
				}
				return true;
			}
			return null;
		}
		// Mirrors the blank-left rules with the sides swapped. For example, 3 > blank is true and
		// "" = blank is true.
		if (right == null)
		{
			switch (op)
			{
			case 9:
				switch (Type.GetTypeCode(left.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)left, this.Context.Options().method_1()) < 0.0;
				case TypeCode.Double:
					return (double)left < 0.0;
				}
				return false;
			case 10:
				switch (Type.GetTypeCode(left.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)left, this.Context.Options().method_1()) <= 0.0;
				case TypeCode.Double:
					return (double)left <= 0.0;
				case TypeCode.Boolean:
					return !(bool)left;
				}
				return false;
			case 11:
				switch (Type.GetTypeCode(left.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)left, this.Context.Options().method_1()) == 0.0;
				case TypeCode.Double:
					return (double)left == 0.0;
				case TypeCode.String:
					return (string)left == "";
				case TypeCode.Boolean:
					return !(bool)left;
				}
				return false;
			case 12:
				switch (Type.GetTypeCode(left.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)left, this.Context.Options().method_1()) >= 0.0;
				case TypeCode.Double:
					return (double)left >= 0.0;
				}
				return true;
			case 13:
				switch (Type.GetTypeCode(left.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)left, this.Context.Options().method_1()) > 0.0;
				case TypeCode.Double:
					return (double)left > 0.0;
				case TypeCode.Boolean:
					return (bool)left;
				}
				return true;
			case 14:
				switch (Type.GetTypeCode(left.GetType()))
				{
				case TypeCode.DateTime:
					return DateConverter.smethod_15((DateTime)left, this.Context.Options().method_1()) != 0.0;
				case TypeCode.Double:
					return (double)left != 0.0;
				case TypeCode.String:
					return (string)left != "";
				case TypeCode.Boolean:
					return (bool)left;
				}
				return true;
			}
			return null;
		}
		switch (op)
		{
		case 9:
			return CriteriaComparer.EvaluateCriterion(left, right, "<", this.Context.Options().method_1());
		case 10:
			return CriteriaComparer.EvaluateCriterion(left, right, "<=", this.Context.Options().method_1());
		case 11:
			return CriteriaComparer.EvaluateCriterion(left, right, "=", this.Context.Options().method_1());
		case 12:
			return CriteriaComparer.EvaluateCriterion(left, right, ">=", this.Context.Options().method_1());
		case 13:
			return CriteriaComparer.EvaluateCriterion(left, right, ">", this.Context.Options().method_1());
		case 14:
			return CriteriaComparer.EvaluateCriterion(left, right, "<>", this.Context.Options().method_1());
		}
		return null;
	}

	/// <summary>
	/// Converts the first argument to a number and then to a DateTime. The second argument is cut
	/// to an int and passed to DateBuilder.smethod_0 together with that DateTime. If either
	/// argument does not convert to a double, the converted value is returned unchanged; the 1900
	/// date assigned first is never returned.
	/// </summary>
	private object EvaluateDate(FormulaNode node, Cell cell)
	{
		DateTime dateTime = new DateTime(1900, 1, 1);
		object obj = ValueConverter.smethod_31(this.Evaluate((FormulaNode)node.method_8()[0], cell), this.Context.Options().method_1());
		if (obj is double)
		{
			dateTime = DateConverter.smethod_14((double)obj, this.Context.Options().method_1());
			object obj2 = ValueConverter.smethod_31(this.Evaluate((FormulaNode)node.method_8()[1], cell), this.Context.Options().method_1());
			if (obj2 is double)
			{
				int amount = (int)NumberConverter.smethod_1(obj2);
				return DateBuilder.smethod_0(dateTime, amount);
			}
			return obj2;
		}
		return obj;
	}

	/// <summary>
	/// Two blanks are equal. A blank against a value gives false, unless that value is an error,
	/// which is passed on. Two values go to ArithmeticHelper.smethod_8 only for a cell that is not
	/// a shared master with an operator byte other than 97. All other cases use
	/// ArrayHelper.smethod_8.
	/// </summary>
	private object EvaluateEquals(FormulaNode node, Cell cell)
	{
		FormulaNode leftNode = (FormulaNode)node.method_8()[0];
		FormulaNode rightNode = (FormulaNode)node.method_8()[1];
		object obj;
		switch (leftNode.method_12())
		{
		case FormulaFlags.const_1:
			obj = this.EvaluateToken(leftNode, cell);
			break;
		case FormulaFlags.const_2:
			obj = this.EvaluateOperator(leftNode, cell);
			break;
		case FormulaFlags.const_3:
			obj = this.EvaluateFunction(leftNode, cell);
			break;
		default:
			obj = null;
			break;
		}
		object obj2;
		switch (rightNode.method_12())
		{
		case FormulaFlags.const_1:
			obj2 = this.EvaluateToken(rightNode, cell);
			break;
		case FormulaFlags.const_2:
			obj2 = this.EvaluateOperator(rightNode, cell);
			break;
		case FormulaFlags.const_3:
			obj2 = this.EvaluateFunction(rightNode, cell);
			break;
		default:
			obj2 = null;
			break;
		}
		if (obj == null)
		{
			if (obj2 == null)
			{
				return true;
			}
			if (obj2 is FormulaError)
			{
				return obj2;
			}
			return false;
		}
		else
		{
			if (obj2 == null)
			{
				if (obj is FormulaError)
				{
					return obj;
				}
				return false;
			}
			else
			{
				if (cell != null && !cell.IsSharedFormulaMaster() && node.method_10()[0] != 97)
				{
					return ArithmeticHelper.smethod_8(this.Context, obj, obj2);
				}
				return ArrayHelper.smethod_8(this.Context, obj, obj2);
			}
		}
	}

	/// <summary>
	/// Two arrays are joined by ArrayHelper.smethod_6. A left array whose node byte is 123 is
	/// joined with the scalar by smethod_7. Any other left array falls through to the scalar path
	/// below.
	/// </summary>
	private object EvaluateConcatenate(FormulaNode node, Cell cell)
	{
		FormulaNode leftNode = (FormulaNode)node.method_8()[0];
		FormulaNode rightNode = (FormulaNode)node.method_8()[1];
		object obj;
		switch (leftNode.method_12())
		{
		case FormulaFlags.const_1:
			obj = this.EvaluateToken(leftNode, cell);
			break;
		case FormulaFlags.const_2:
			obj = this.EvaluateOperator(leftNode, cell);
			break;
		case FormulaFlags.const_3:
			obj = this.EvaluateFunction(leftNode, cell);
			break;
		default:
			obj = null;
			break;
		}
		object obj2;
		switch (rightNode.method_12())
		{
		case FormulaFlags.const_1:
			obj2 = this.EvaluateToken(rightNode, cell);
			break;
		case FormulaFlags.const_2:
			obj2 = this.EvaluateOperator(rightNode, cell);
			break;
		case FormulaFlags.const_3:
			obj2 = this.EvaluateFunction(rightNode, cell);
			break;
		default:
			obj2 = null;
			break;
		}
		if (obj is Array)
		{
			Array array = (Array)obj;
			if (obj2 is Array)
			{
				Array array2 = (Array)obj2;
				return ArrayHelper.smethod_6(array, array2);
			}
			if (leftNode.method_10()[0] == 123)
			{
				return ArrayHelper.smethod_7(array, obj2);
			}
		}
		// A blank becomes "", so a blank joined with "x" gives "x". Other values are converted by
		// smethod_29, and any error it returns stops the join.
		if (obj == null)
		{
			obj = "";
		}
		else
		{
			obj = ValueConverter.smethod_29(obj);
			if (obj is FormulaError)
			{
				return obj;
			}
		}
		if (obj2 == null)
		{
			obj2 = "";
		}
		else
		{
			obj2 = ValueConverter.smethod_29(obj2);
			if (obj2 is FormulaError)
			{
				return obj2;
			}
		}
		return obj.ToString() + obj2.ToString();
	}

	/// <summary>
	/// Both sides are evaluated before any error check, and blanks become 0.0. A left array uses
	/// ArrayHelper.smethod_5. A right array with a scalar on the left goes to
	/// ArithmeticHelper.smethod_10 like two scalars.
	/// </summary>
	private object EvaluateAdd(FormulaNode node, Cell cell)
	{
		FormulaNode leftNode = (FormulaNode)node.method_8()[0];
		FormulaNode rightNode = (FormulaNode)node.method_8()[1];
		object obj = this.Evaluate(leftNode, cell);
		object obj2 = this.Evaluate(rightNode, cell);
		if (obj == null)
		{
			obj = 0.0;
		}
		if (obj2 == null)
		{
			obj2 = 0.0;
		}
		if (obj is FormulaError)
		{
			return obj;
		}
		if (obj2 is FormulaError)
		{
			return obj2;
		}
		if (obj is Array)
		{
			return ArrayHelper.smethod_5(this.Context, obj, obj2);
		}
		return ArithmeticHelper.smethod_10(this.Context, obj, obj2);
	}

	/// <summary>
	/// Computes (x - mean) / deviation. A blank x or mean counts as 0, while a blank or zero
	/// deviation gives const_0. For example, x 10, mean 4 and deviation 2 give 3. The casts expect
	/// smethod_31 to return doubles for any result that is not an error.
	/// </summary>
	private object EvaluateStandardScore(FormulaNode node, Cell cell)
	{
		FormulaNode valueNode = (FormulaNode)node.method_8()[0];
		FormulaNode meanNode = (FormulaNode)node.method_8()[1];
		FormulaNode deviationNode = (FormulaNode)node.method_8()[2];
		object obj = this.Evaluate(valueNode, cell);
		object obj2 = this.Evaluate(meanNode, cell);
		object obj3 = this.Evaluate(deviationNode, cell);
		if (obj == null)
		{
			obj = 0.0;
		}
		if (obj2 == null)
		{
			obj2 = 0.0;
		}
		if (obj3 == null)
		{
			return FormulaError.const_0;
		}
		obj = ValueConverter.smethod_31(obj, this.Context.Options().method_1());
		if (obj is FormulaError)
		{
			return obj;
		}
		obj2 = ValueConverter.smethod_31(obj2, this.Context.Options().method_1());
		if (obj2 is FormulaError)
		{
			return obj2;
		}
		obj3 = ValueConverter.smethod_31(obj3, this.Context.Options().method_1());
		if (obj3 is FormulaError)
		{
			return obj3;
		}
		double num = (double)obj;
		double num2 = (double)obj2;
		double num3 = (double)obj3;
		if (num3 == 0.0)
		{
			return FormulaError.const_0;
		}
		return (num - num2) / num3;
	}

	/// <summary>
	/// Computes (a - b) * (c - d + 1) * 2 / (c * (c + 1)). A blank a or b counts as 0, a blank or
	/// zero c gives const_0, and d ≥ c + 1 gives const_5. For example, a 5, b 2, c 4 and d 1 give 3
	/// * 4 * 2 / 20 = 1.2.
	/// </summary>
	private object EvaluateRankStatistic(FormulaNode node, Cell cell)
	{
		FormulaNode firstNode = (FormulaNode)node.method_8()[0];
		FormulaNode secondNode = (FormulaNode)node.method_8()[1];
		FormulaNode thirdNode = (FormulaNode)node.method_8()[2];
		FormulaNode fourthNode = (FormulaNode)node.method_8()[3];
		object obj = this.Evaluate(firstNode, cell);
		object obj2 = this.Evaluate(secondNode, cell);
		object obj3 = this.Evaluate(thirdNode, cell);
		object obj4 = this.Evaluate(fourthNode, cell);
		if (obj == null)
		{
			obj = 0.0;
		}
		if (obj2 == null)
		{
			obj2 = 0.0;
		}
		if (obj3 == null)
		{
			return FormulaError.const_0;
		}
		obj = ValueConverter.smethod_31(obj, this.Context.Options().method_1());
		if (obj is FormulaError)
		{
			return obj;
		}
		obj2 = ValueConverter.smethod_31(obj2, this.Context.Options().method_1());
		if (obj2 is FormulaError)
		{
			return obj2;
		}
		obj3 = ValueConverter.smethod_31(obj3, this.Context.Options().method_1());
		if (obj3 is FormulaError)
		{
			return obj3;
		}
		obj4 = ValueConverter.smethod_31(obj4, this.Context.Options().method_1());
		if (obj4 is FormulaError)
		{
			return obj4;
		}
		double num = (double)obj;
		double num2 = (double)obj2;
		double num3 = (double)obj3;
		double num4 = (double)obj4;
		if (num3 == 0.0)
		{
			return FormulaError.const_0;
		}
		if (num4 >= num3 + 1.0)
		{
			return FormulaError.const_5;
		}
		return (num - num2) * (num3 - num4 + 1.0) * 2.0 / (num3 * (num3 + 1.0));
	}

	/// <summary>
	/// The first three arguments are read through ToNumberValue, and the first error met is
	/// returned. The fourth is converted by smethod_16 into a double[]. All four are then passed to
	/// ArithmeticFunctions.PowerSeries.
	/// </summary>
	private object EvaluateLookup(FormulaNode node, Cell cell)
	{
		object obj = this.ToNumberValue((FormulaNode)node.method_8()[0], cell);
		if (obj is FormulaError)
		{
			return obj;
		}
		double num = (double)obj;
		obj = this.ToNumberValue((FormulaNode)node.method_8()[1], cell);
		if (obj is FormulaError)
		{
			return obj;
		}
		double num2 = (double)obj;
		obj = this.ToNumberValue((FormulaNode)node.method_8()[2], cell);
		if (obj is FormulaError)
		{
			return obj;
		}
		double num3 = (double)obj;
		obj = this.Evaluate((FormulaNode)node.method_8()[3], cell);
		obj = ValueConverter.smethod_16(obj, cell, this.Context.Options().method_1(), true);
		if (obj is FormulaError)
		{
			return obj;
		}
		double[] coefficients = (double[])obj;
		return ArithmeticFunctions.PowerSeries(num, num2, num3, coefficients);
	}

	internal ToggleState5 toggleState;

	internal bool skipEvaluation;

	/// <summary>
	/// Set by Configure and left unchanged by Reset.
	/// </summary>
	private bool keepResults;

	/// <summary>
	/// Holds at most ten RangeEntry objects, in insertion order; see FindOrBuildRange for eviction.
	/// </summary>
	private ArrayList rangeEntries;

	private Hashtable evaluationCache;

	/// <summary>
	/// One value per sheet. Null means GetPosition must rebuild it, and Reset sets it to null.
	/// </summary>
	private int[] indexBuffer;

	private ArrayList pendingItems = new ArrayList();

	/// <summary>
	/// Set by Configure and cleared by Reset.
	/// </summary>
	private IFormulaEvaluator externalEvaluator;

	private int cursor;

	/// <summary>
	/// The workbook passed to the constructor, which supplies sheets, options and the formula
	/// lookup.
	/// </summary>
	internal Workbook2 Context;

	private bool calcPending;

	/// <summary>
	/// May stay null; Reset clears it only when present.
	/// </summary>
	private Hashtable namedCache;

	/// <summary>
	/// Set once in the constructor from the workbook options' method_25 value, and not changed by
	/// Reset.
	/// </summary>
	private int position;
}
