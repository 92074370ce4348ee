internal partial class spr⃮ : l
{
	/// <summary>
	/// The owning spreadsheet control, used only by the range parser to resolve named ranges
	/// through its fu indexer.
	/// </summary>
	private Spire.Spreadsheet.Forms.Spreadsheet spreadsheet;

	/// <summary>
	/// Built once by the static constructor and shared by all instances; the single-cell parser
	/// reads its two named groups for the column letters and the row digits.
	/// </summary>
	private static System.Text.RegularExpressions.Regex cellPattern;

	public spr⃮(Spire.Spreadsheet.Forms.Spreadsheet owner)
	{
		spreadsheet = owner;
	}

	/// <summary>
	/// Evaluates a formula or reference to one value by casting the context to bm and handing both
	/// to the engine its accessor returns. The context must be a bm, or the cast throws.
	/// </summary>
	public object ᜁ(string formula, object context)
	{
		bm evaluator = (bm)context;
		return evaluator.__nf1d07b80994e46a0992108fb().ᜁ(formula, evaluator);
	}

	/// <summary>
	/// Explicit interface entry; callers going through l reach the public single-value evaluator
	/// unchanged.
	/// </summary>
	object l.ᜀ(string formula, object context)
	{
		return ᜁ(formula, context);
	}

	/// <summary>
	/// Works like the single-value evaluator but asks the engine for a two-dimensional result,
	/// which suits references that cover more than one cell.
	/// </summary>
	public object[,] ᜂ(string formula, object context)
	{
		bm evaluator = (bm)context;
		return evaluator.__nf1d07b80994e46a0992108fb().ᜂ(formula, evaluator);
	}

	/// <summary>
	/// Explicit interface entry that forwards to the array-returning evaluator.
	/// </summary>
	object[,] l.ᜁ(string formula, object context)
	{
		return ᜂ(formula, context);
	}

	/// <summary>
	/// Runs one of nine built-in reference functions, picked by name, on already evaluated
	/// arguments. Failures come back as cg error values, not exceptions. When returnReference is
	/// true, the reference-producing cases return address text instead of evaluating it.
	/// </summary>
	public object ᜀ(string functionName, System.Collections.ArrayList arguments, bool returnReference, object context)
	{
		bm evaluator = (bm)context;
		// The name is upper-cased before lookup. A name not found in the table yields a Name
		// error.
		string upperName = functionName.ToUpper();
		if (upperName == null)
		{
			return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
		}
		// The name-to-case table is built on first use and kept in ci.ᜃ, so later calls reuse it
		// instead of rebuilding it.
		if (ci.ᜃ == null)
		{
			System.Collections.Generic.Dictionary<string, int> functionIndexes = new System.Collections.Generic.Dictionary<string, int>(9);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 0);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 1);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 2);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 3);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 4);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 5);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 6);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 7);
			functionIndexes.Add(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), 8);
			ci.ᜃ = functionIndexes;
		}
		int functionIndex;
		if (!ci.ᜃ.TryGetValue(upperName, out functionIndex))
		{
			return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
		}
		switch (functionIndex)
		{
		// With no argument this returns the 1-based row of the cell being evaluated, read from the
		// top of the engine's fs stack, or -1 when that entry is null.
		case 0:
		{
			if (arguments.Count == 0)
			{
				ak currentCell = (ak)evaluator.__nf1d07b80994e46a0992108fb().fs.Peek();
				if (currentCell == null)
				{
					return -1;
				}
				return currentCell.ᜎ() + 1;
			}
			// A single string argument is tried first as a range, which gives its top row after
			// the swap in the parser, and then as a single cell.
			if (arguments.Count != 1 || !(arguments[0] is string))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			string reference = (string)arguments[0];
			int startColumn;
			int startRow;
			int endColumn;
			int endRow;
			string sheetName;
			if (ᜀ(reference, out startColumn, out startRow, out endColumn, out endRow, out sheetName))
			{
				return startRow + 1;
			}
			// Fallback for a single cell such as "B7": the parser gives row index 6, so the result
			// is 7. A negative row means the text did not parse.
			ᜀ((string)arguments[0], out startColumn, out startRow);
			if (startRow < 0)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			return startRow + 1;
		}
		// Mirrors the row case but reports the 1-based column. For example, "C4" gives column
		// index 2 and returns 3.
		case 1:
		{
			if (arguments.Count == 0)
			{
				ak currentCell = (ak)evaluator.__nf1d07b80994e46a0992108fb().fs.Peek();
				if (currentCell == null)
				{
					return -1;
				}
				return currentCell.ᜉ() + 1;
			}
			if (arguments.Count != 1 || !(arguments[0] is string))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			string reference = (string)arguments[0];
			int startColumn;
			int startRow;
			int endColumn;
			int endRow;
			string sheetName;
			if (ᜀ(reference, out startColumn, out startRow, out endColumn, out endRow, out sheetName))
			{
				return startColumn + 1;
			}
			ᜀ((string)arguments[0], out startColumn, out startRow);
			if (startColumn < 0)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			return startColumn + 1;
		}
		// Counts rows. A range string gives endRow - startRow + 1, so "A2:C5" returns 4. Row-only
		// ranges work too, but column-only ranges give -1 - -1 + 1 = 1.
		case 2:
		{
			if (arguments.Count != 1)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (arguments[0] is string)
			{
				string reference = (string)arguments[0];
				int startColumn;
				int startRow;
				int endColumn;
				int endRow;
				string sheetName;
				if (!ᜀ(reference, out startColumn, out startRow, out endColumn, out endRow, out sheetName))
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
				}
				return endRow - startRow + 1;
			}
			// Any argument that is not a string must be a rank-2 array, such as a range already
			// evaluated to values. The row count is read from dimension 0, so a 3x4 array returns
			// 3.
			if (!(arguments[0] is System.Array))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			System.Array values = (System.Array)arguments[0];
			if (values.Rank != 2)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			return values.GetUpperBound(0) + 1;
		}
		// Column counterpart of the row-count case. "A2:C5" gives 2 - 0 + 1 = 3, and an array's
		// count is read from dimension 1.
		case 3:
		{
			if (arguments.Count != 1)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (arguments[0] is string)
			{
				string reference = (string)arguments[0];
				int startColumn;
				int startRow;
				int endColumn;
				int endRow;
				string sheetName;
				if (!ᜀ(reference, out startColumn, out startRow, out endColumn, out endRow, out sheetName))
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
				}
				return endColumn - startColumn + 1;
			}
			if (!(arguments[0] is System.Array))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			System.Array values = (System.Array)arguments[0];
			if (values.Rank != 2)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			return values.GetUpperBound(1) + 1;
		}
		// Builds a shifted, resized reference. It needs exactly five arguments: a reference
		// string, row and column offsets (int or double), and height and width (strictly int).
		case 4:
		{
			if (arguments.Count != 5 || !(arguments[0] is string))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (!(arguments[1] is int) && !(arguments[1] is double))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (!(arguments[2] is int) && !(arguments[2] is double))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (!(arguments[3] is int) || !(arguments[4] is int))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			string reference = (string)arguments[0];
			// Convert.ToInt32 rounds a double offset to the nearest integer, with ties going to
			// even, so 2.5 becomes 2.
			int rowOffset = System.Convert.ToInt32(arguments[1]);
			int columnOffset = System.Convert.ToInt32(arguments[2]);
			int height = (int)arguments[3];
			int width = (int)arguments[4];
			// A height or width of zero or less cannot describe any block, so it is rejected as a
			// reference error before any parsing.
			if (height <= 0 || width <= 0)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			int startColumn;
			int startRow;
			int endColumn;
			int endRow;
			string sheetName;
			// When the text is not a range, it is split into an optional sheet part and a single
			// cell, so that the sheet name can be carried into the result.
			if (!ᜀ(reference, out startColumn, out startRow, out endColumn, out endRow, out sheetName))
			{
				string sheetPrefix;
				string cellText;
				// Quoted sheet form: for "'Sheet 2'!B3" the closing quote is at index 8, sheetName
				// is "Sheet 2", and cellText is "B3". At least one character must follow the '!'.
				if (reference[0] == '\'')
				{
					int quoteEnd = reference.IndexOf('\'', 1);
					if (quoteEnd < 0 || reference.Length < quoteEnd + 3 || reference[quoteEnd + 1] != '!')
					{
						return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
					}
					sheetPrefix = reference.Substring(0, quoteEnd + 1);
					sheetName = reference.Substring(1, quoteEnd - 1);
					cellText = reference.Substring(quoteEnd + 2);
				}
				else
				{
					// An unquoted reference that starts with the fixed marker text is rejected
					// here, in the same way as in the range parser.
					if (reference.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7)))
					{
						return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
					}
					// An unquoted prefix before '!' serves as both prefix and sheet name. Without
					// '!', the whole text is the cell.
					int separator = reference.IndexOf('!');
					if (separator < 0)
					{
						sheetPrefix = null;
						sheetName = null;
						cellText = reference;
					}
					else
					{
						sheetPrefix = reference.Substring(0, separator);
						sheetName = sheetPrefix;
						cellText = reference.Substring(separator + 1);
					}
				}
				// A sheet-qualified cell whose text starts with the fixed marker is rejected as a
				// reference error.
				if (sheetPrefix != null && cellText.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7)))
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
				}
				// The whole reference string is given to the single-cell parser. Either index
				// coming back negative means no usable cell was found.
				ᜀ(reference, out startColumn, out startRow);
				if (startRow < 0 || startColumn < 0)
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
				}
			}
			// The offset moves only the top-left corner, and the size alone sets the far corner.
			// For example, start row 1 and column 0 with offsets 3 and 1 and size 2x2 give rows
			// 4–5 and columns 1–2.
			startRow += rowOffset;
			startColumn += columnOffset;
			endRow = startRow + height - 1;
			endColumn = startColumn + width - 1;
			// Negative offsets can push the block above row 0 or left of column 0, and any such
			// block is a reference error.
			if (startRow < 0 || endRow < 0 || startColumn < 0 || endColumn < 0)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			// Both corners are formatted by s.ᜁ. When they are equal, the result is a single-cell
			// address rather than a range.
			string startAddress = s.ᜁ(startRow, startColumn);
			string endAddress = s.ᜁ(endRow, endColumn);
			string address;
			if (startAddress == endAddress)
			{
				address = startAddress;
			}
			else
			{
				address = string.Concat(startAddress, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), endAddress);
			}
			// The sheet name comes either from the range parser or from the split above, and it is
			// wrapped in fixed text ahead of the address.
			if (sheetName != null && sheetName.Length > 0)
			{
				address = string.Concat(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), sheetName, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7), address);
			}
			if (returnReference)
			{
				return address;
			}
			// Without returnReference, a single cell is evaluated to one value, while a multi-cell
			// block goes to the array evaluator.
			if (startAddress == endAddress)
			{
				return ((l)this).ᜀ(address, context);
			}
			return ((l)this).ᜁ(address, context);
		}
		// Resolves reference text. A lone string, or a string with true, is taken as A1 text and
		// returned or evaluated. A string with false is converted from R1C1 form first.
		case 5:
		{
			if (arguments.Count == 1 && arguments[0] is string)
			{
				if (returnReference)
				{
					return arguments[0];
				}
				return ((l)this).ᜀ((string)arguments[0], context);
			}
			if (arguments.Count != 2 || !(arguments[0] is string) || !(arguments[1] is bool))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if ((bool)arguments[1])
			{
				if (returnReference)
				{
					return arguments[0];
				}
				return ((l)this).ᜀ((string)arguments[0], context);
			}
			// R1C1 offsets are taken from the current cell on the fs stack. When there is none,
			// the bases stay -1 and relative parts fall back to absolute handling.
			int baseRow = -1;
			int baseColumn = -1;
			ak currentCell = (ak)evaluator.__nf1d07b80994e46a0992108fb().fs.Peek();
			if (currentCell != null)
			{
				baseRow = currentCell.ᜎ();
				baseColumn = currentCell.ᜉ();
			}
			// The converter returns either A1 text or a cg error, and an error is passed straight
			// back to the caller.
			object converted = ConvertR1C1ToA1((string)arguments[0], baseRow, baseColumn);
			if (converted is cg)
			{
				return converted;
			}
			if (!(converted is string))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (returnReference)
			{
				return converted;
			}
			return ((l)this).ᜀ((string)converted, context);
		}
		// Takes exactly two arguments. It returns the second one only when the first, upper-cased
		// as text, equals one fixed string, and otherwise gives a CellValue error.
		case 6:
		{
			if (arguments.Count != 2)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			string firstValue = arguments[0].ToString().ToUpper();
			if (firstValue == null || firstValue != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7))
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.CellValue, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			return arguments[1];
		}
		// Returns true only when the named cell exists and both of its ᜑ() and ᜂ() values are
		// null. A non-string argument or an unknown cell gives false.
		case 7:
		{
			if (arguments.Count != 1)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (!(arguments[0] is string))
			{
				return false;
			}
			ak cell = ᜀ(arguments[0].ToString(), context);
			if (cell == null)
			{
				return false;
			}
			if (cell.ᜑ() != null || cell.ᜂ() != null)
			{
				return false;
			}
			return true;
		}
		// Returns true when the text resolves to a cell object through ᜀ, and false otherwise,
		// including when the argument is not a string.
		case 8:
		{
			if (arguments.Count != 1)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
			}
			if (!(arguments[0] is string))
			{
				return false;
			}
			ak cell = ᜀ(arguments[0].ToString(), context);
			if (cell != null)
			{
				return true;
			}
			return false;
		}
		default:
			return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 7));
		}
	}

	/// <summary>
	/// Parses range text into 0-based bounds and an optional sheet name, and returns false when the
	/// text is not a two-part range. Every out value starts at -1 or null, so callers can test them
	/// even after a failure.
	/// </summary>
	internal bool ᜀ(string reference, out int startColumn, out int startRow, out int endColumn, out int endRow, out string sheetName)
	{
		startColumn = -1;
		endColumn = -1;
		startRow = -1;
		endRow = -1;
		sheetName = null;
		// Text without the fixed marker is treated as a name and looked up among the spreadsheet's
		// named ranges. Its RefersTo text, with the first character removed, is then parsed in
		// place of the name.
		if (reference.IndexOf(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5)) < 0)
		{
			Spire.Spreadsheet.Forms.INamedRange namedRange = spreadsheet.fu[reference];
			if (namedRange == null)
			{
				return false;
			}
			reference = namedRange.RefersTo.Remove(0, 1);
		}
		string rangeText;
		// Quoted sheet form: in "'Sheet 2'!A1:B2" the quote closes at index 8, so sheetName is
		// "Sheet 2" and rangeText is "A1:B2".
		if (reference[0] == '\'')
		{
			int quoteEnd = reference.IndexOf('\'', 1);
			if (quoteEnd < 0 || reference.Length < quoteEnd + 3 || reference[quoteEnd + 1] != '!')
			{
				return false;
			}
			sheetName = reference.Substring(1, quoteEnd - 1);
			rangeText = reference.Substring(quoteEnd + 2);
		}
		else
		{
			if (reference.ToUpper().StartsWith(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 5)))
			{
				return false;
			}
			int separator = reference.IndexOf('!');
			if (separator < 0)
			{
				sheetName = null;
				rangeText = reference;
			}
			else
			{
				sheetName = reference.Substring(0, separator);
				rangeText = reference.Substring(separator + 1);
			}
		}
		// Exactly one ':' is allowed. Both "A1" and "A1:B2:C3" fail here.
		string[] parts = rangeText.Split(new char[1] { ':' });
		if (parts.Length != 2)
		{
			return false;
		}
		// Each half is parsed on its own. A half with only digits gives column -1, and a half with
		// only letters gives row -1.
		ᜀ(parts[0], out startColumn, out startRow);
		ᜀ(parts[1], out endColumn, out endRow);
		// Both halves must be the same kind: both whole rows ("3:5" gives rows 2–4), both whole
		// columns ("B:D"), or both full cells. A mix such as "A1:5" fails.
		bool wholeRows = startColumn < 0 && startRow >= 0 && endColumn < 0 && endRow >= 0;
		bool wholeColumns = startColumn >= 0 && startRow < 0 && endColumn >= 0 && endRow < 0;
		bool cells = startColumn >= 0 && startRow >= 0 && endColumn >= 0 && endRow >= 0;
		if (!wholeRows && !wholeColumns && !cells)
		{
			return false;
		}
		// The corners are normalised so that start is less than or equal to end. For example,
		// "C5:A2" becomes columns 0–2 and rows 1–4.
		if (startColumn > endColumn)
		{
			int swap = startColumn;
			startColumn = endColumn;
			endColumn = swap;
		}
		if (startRow > endRow)
		{
			int swap = startRow;
			startRow = endRow;
			endRow = swap;
		}
		return true;
	}

	/// <summary>
	/// Turns one cell name into 0-based indexes, leaving -1 for any part the pattern does not
	/// match. This lets callers tell rows, columns and cells apart.
	/// </summary>
	internal void ᜀ(string cellName, out int column, out int row)
	{
		column = -1;
		row = -1;
		System.Text.RegularExpressions.Match match = cellPattern.Match(cellName);
		if (!match.Success)
		{
			return;
		}
		System.Text.RegularExpressions.Group columnGroup = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0)];
		if (columnGroup.Success)
		{
			string letters = columnGroup.Value;
			// Column letters are read case-insensitively, and only one or two letters are decoded.
			// For "AB", 'A' gives 0 and then (1 + 0) * 26 + 1 = 27.
			column = char.ToUpper(letters[0]) - 65;
			if (letters.Length == 2)
			{
				column = (1 + column) * 26 + char.ToUpper(letters[1]) - 65;
			}
		}
		else
		{
			column = -1;
		}
		System.Text.RegularExpressions.Group rowGroup = match.Groups[Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0)];
		if (rowGroup.Success)
		{
			// Row digits are 1-based in the text, so "12" becomes index 11.
			row = int.Parse(rowGroup.Value) - 1;
		}
		else
		{
			row = -1;
		}
	}

	/// <summary>
	/// Rewrites R1C1 references inside the text into A1 form, relative to the given 0-based base
	/// cell, while copying other text through. Quoted text is skipped so that letters inside string
	/// literals are not converted.
	/// </summary>
	private object ConvertR1C1ToA1(string formula, int baseRow, int baseColumn)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		int copyStart = 0;
		int lastConverted = -1;
		int index = 0;
		while (index < formula.Length)
		{
			char ch = formula[index];
			if (ch == '"')
			{
				index++;
				while (index < formula.Length && formula[index] != '"')
				{
					index++;
				}
			}
			else if (ch == 'R' || ch == 'r')
			{
				// An 'R' opens a reference only when it is not preceded by a letter and is
				// followed by a non-letter or by 'C'. This keeps words such as "ERR" or "RE"
				// intact.
				bool startsReference = index <= 0 || !char.IsLetter(formula[index - 1]);
				bool followedByColumn = index + 1 >= formula.Length || !char.IsLetter(formula[index + 1]) || formula[index + 1] == 'C' || formula[index + 1] == 'c';
				if (startsReference && followedByColumn)
				{
					if (index != copyStart)
					{
						builder.Append(formula, copyStart, index - copyStart);
					}
					// The reference runs over letters, digits and anything inside brackets, and it
					// ends just before the first other character. For "R[1]C2+1", the end is index
					// 5.
					int referenceEnd = formula.Length - 1;
					bool inBracket = false;
					for (int scan = index + 1; scan < formula.Length; scan++)
					{
						char next = formula[scan];
						if (next == '[')
						{
							inBracket = true;
						}
						else if (next == ']')
						{
							inBracket = false;
						}
						else if (!inBracket && !char.IsLetterOrDigit(next))
						{
							referenceEnd = scan - 1;
							break;
						}
					}
					// A '[' with no closing bracket before the end of the text cannot be parsed,
					// so the whole conversion returns a reference error.
					if (inBracket)
					{
						return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
					}
					// The writer may extend referenceEnd through the ref parameter, for example
					// over the second half of "R1:R3". The scan then resumes after it, and pending
					// copy text restarts there.
					AppendRowReference(builder, formula, index, ref referenceEnd, baseRow, baseColumn);
					index = referenceEnd;
					copyStart = referenceEnd + 1;
					lastConverted = referenceEnd;
				}
			}
			else if (ch == 'C' || ch == 'c')
			{
				// A column-first reference such as "C2" or "C[1]" is recognised only when the 'C'
				// is not preceded by a letter and is followed by a digit or '['.
				if ((index <= 0 || !char.IsLetter(formula[index - 1])) && index + 1 < formula.Length && (char.IsDigit(formula[index + 1]) || formula[index + 1] == '['))
				{
					AppendColumnReference(builder, formula, copyStart, ref index, baseRow, baseColumn);
					copyStart = index + 1;
					lastConverted = index;
				}
			}
			index++;
		}
		// Any text after the last converted reference is copied through. When nothing was
		// converted, lastConverted is -1 and the whole input is copied.
		if (lastConverted != formula.Length - 1)
		{
			builder.Append(formula, lastConverted + 1, formula.Length - lastConverted - 1);
		}
		return builder.ToString();
	}

	/// <summary>
	/// Writes one R-led reference spanning start..end in A1 form. For example, "R[1]C2" with base
	/// row 4 gives "$B6", and "R3C2" gives "$B$3".
	/// </summary>
	private static object AppendRowReference(System.Text.StringBuilder builder, string formula, int start, ref int end, int baseRow, int baseColumn)
	{
		bool absoluteRow = true;
		bool absoluteColumn = true;
		int columnIndex = -1;
		for (int index = start; index <= end; index++)
		{
			if (formula[index] == 'C' || formula[index] == 'c')
			{
				columnIndex = index;
				break;
			}
		}
		// Without a 'C', the reference covers whole rows: "R2" becomes "$2:$2", and "R[-1]" with
		// base row 4 becomes "4:4".
		if (columnIndex == -1)
		{
			// A following ':' means a row range. For "R1:R3", the first part writes "$1", and the
			// second part rescans from the later 'R' and pushes end to the last digit, giving
			// "$1:$3".
			if (end + 1 != formula.Length && formula[end + 1] == ':')
			{
				int partStart = start;
				for (int part = 0; part < 2; part++)
				{
					if (part == 1)
					{
						builder.Append(':');
						partStart = end + 2;
						bool inBracket = false;
						for (int index = partStart + 1; index < formula.Length; index++)
						{
							char ch = formula[index];
							if (ch == '[')
							{
								inBracket = true;
							}
							else if (ch == ']')
							{
								inBracket = false;
							}
							else if (!inBracket && !char.IsDigit(ch))
							{
								end = index - 1;
								break;
							}
						}
						// When the scan reaches the end of the text without a break, end is set to
						// the last index, so the second half reaches the end.
						if (partStart > end)
						{
							end = formula.Length - 1;
						}
					}
					if (formula[partStart + 1] == '[')
					{
						absoluteRow = false;
					}
					// A relative row adds its bracketed offset to the 1-based base row. Text such
					// as "R[]" with no offset keeps the base row unchanged.
					if (!absoluteRow && baseRow != -1)
					{
						int row = baseRow + 1;
						if (end > partStart + 2)
						{
							row += int.Parse(formula.Substring(partStart + 2, end - partStart - 2));
						}
						if (row < 1)
						{
							return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
						}
						builder.Append(row);
					}
					else
					{
						builder.Append('$');
						int row = 0;
						if (end > partStart)
						{
							row = int.Parse(formula.Substring(partStart + 1, end - partStart));
						}
						if (row < 1)
						{
							return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
						}
						builder.Append(row);
					}
				}
				return null;
			}
			// A bracket right after the 'R' marks the row as relative to the base cell.
			if (formula[start + 1] == '[')
			{
				absoluteRow = false;
			}
			int rowNumber;
			if (!absoluteRow && baseRow != -1)
			{
				rowNumber = baseRow + 1;
				if (end > start + 2)
				{
					rowNumber += int.Parse(formula.Substring(start + 2, end - start - 2));
				}
				if (rowNumber < 1)
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
				}
				builder.Append(rowNumber);
				builder.Append(':');
				builder.Append(rowNumber);
			}
			else
			{
				builder.Append('$');
				rowNumber = 0;
				if (end > start)
				{
					rowNumber = int.Parse(formula.Substring(start + 1, end - start));
				}
				if (rowNumber < 1)
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
				}
				builder.Append(rowNumber);
				builder.Append(':');
				builder.Append('$');
				builder.Append(rowNumber);
			}
			return null;
		}
		if (formula[start + 1] == '[')
		{
			absoluteRow = false;
		}
		// The column is relative only when a bracket directly follows the 'C'. A bare trailing 'C'
		// is handled on its own below.
		if (columnIndex != end && formula[columnIndex + 1] == '[')
		{
			absoluteColumn = false;
		}
		try
		{
			// A relative column adds its bracketed offset to the 0-based base column. The result
			// must stay within 0..255, which AppendColumnName writes as "A" through "IV".
			if (!absoluteColumn && baseColumn != -1)
			{
				int column = baseColumn + int.Parse(formula.Substring(columnIndex + 2, end - columnIndex - 2));
				if (column > 255 || column < 0)
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
				}
				AppendColumnName(builder, column);
			}
			else if (columnIndex == end)
			{
				// A bare 'C' refers to the base cell's column, or to column A when there is no
				// base.
				if (baseColumn != -1)
				{
					AppendColumnName(builder, baseColumn);
				}
				else
				{
					builder.Append('A');
				}
			}
			else
			{
				// An absolute column number is 1-based in R1C1 and 0-based for AppendColumnName,
				// so "C2" becomes "$B".
				builder.Append('$');
				int column = int.Parse(formula.Substring(columnIndex + 1, end - columnIndex)) - 1;
				if (column < 0)
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
				}
				AppendColumnName(builder, column);
			}
			if (!absoluteRow && baseRow != -1)
			{
				// The offset sits between "R[" and "]C". For "R[1]C2" the slice is Substring(2,
				// 1), which is "1", so base row 4 gives 4 + 1 + 1 = 6.
				int row = baseRow + int.Parse(formula.Substring(start + 2, columnIndex - start - 3)) + 1;
				if (row < 1)
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
				}
				builder.Append(row);
			}
			else if (start + 1 == columnIndex)
			{
				// A bare 'R' right before the 'C' means the base cell's row, written 1-based, or
				// row 1 when there is no base.
				if (baseRow != -1)
				{
					builder.Append(baseRow + 1);
				}
				else
				{
					builder.Append('1');
				}
			}
			else
			{
				builder.Append('$');
				int row = int.Parse(formula.Substring(start + 1, columnIndex - start - 1));
				if (row < 1)
				{
					return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
				}
				builder.Append(row);
			}
			return null;
		}
		catch (System.Exception)
		{
			// int.Parse failures, such as non-numeric bracket text, or a substring beyond the
			// text's bounds, become a reference error instead of escaping.
			return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
		}
	}

	/// <summary>
	/// Writes a C-led column reference as whole-column A1 text. "C2:C4" gives "$B:$D". The ref
	/// position moves to the reference's last character so that the caller continues after it.
	/// </summary>
	private object AppendColumnReference(System.Text.StringBuilder builder, string formula, int copyStart, ref int position, int baseRow, int baseColumn)
	{
		bool inBracket = false;
		bool isRange = false;
		int firstEnd = formula.Length - 1;
		int lastEnd = formula.Length - 1;
		int index = position + 1;
		// The scan splits an optional "Cx:Cy" range. firstEnd ends the first part, and lastEnd
		// ends the whole reference at the first character outside brackets that is not a digit.
		while (index < formula.Length)
		{
			char ch = formula[index];
			if (ch == '[')
			{
				inBracket = true;
			}
			else if (ch == ']')
			{
				inBracket = false;
			}
			else if (!inBracket)
			{
				if (ch == ':' && index + 1 < formula.Length && (formula[index + 1] == 'C' || formula[index + 1] == 'c'))
				{
					firstEnd = index - 1;
					index++;
					isRange = true;
				}
				else if (!char.IsDigit(ch))
				{
					lastEnd = index - 1;
					if (!isRange)
					{
						firstEnd = index - 1;
					}
					break;
				}
			}
			index++;
		}
		// Text between the last conversion and this 'C' is copied out before the converted column
		// is appended.
		if (copyStart != position)
		{
			builder.Append(formula, copyStart, position - copyStart);
		}
		bool absoluteColumn = true;
		int column = 0;
		int partEnd = firstEnd;
		for (int part = 0; part < 2; part++)
		{
			if (part == 1)
			{
				builder.Append(':');
				// A single column still produces a range: the column variable is written again
				// after ':', so "C2" becomes "$B:B".
				if (!isRange)
				{
					AppendColumnName(builder, column);
					position = lastEnd;
					return null;
				}
				// For a range, the second part starts at the 'C' after the ':' and runs to
				// lastEnd. Its relative flag carries over from the first part.
				position = partEnd + 2;
				partEnd = lastEnd;
			}
			if (position != partEnd && formula[position + 1] == '[')
			{
				absoluteColumn = false;
			}
			try
			{
				// A relative column adds the bracketed offset to the 0-based base column, and only
				// a negative result is rejected.
				if (!absoluteColumn && baseColumn != -1)
				{
					column = baseColumn + int.Parse(formula.Substring(position + 2, partEnd - position - 2));
					if (column < 0)
					{
						return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
					}
					AppendColumnName(builder, column);
				}
				else if (position == partEnd)
				{
					if (baseColumn != -1)
					{
						AppendColumnName(builder, baseColumn);
					}
					else
					{
						builder.Append('A');
					}
				}
				else
				{
					builder.Append('$');
					column = int.Parse(formula.Substring(position + 1, partEnd - position)) - 1;
					if (column < 0)
					{
						return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
					}
					AppendColumnName(builder, column);
				}
			}
			catch (System.Exception)
			{
				return new cg(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.ErrRef, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 0));
			}
		}
		// The caller picks up after lastEnd, which skips the whole converted text.
		position = lastEnd;
		return null;
	}

	/// <summary>
	/// Turns a 0-based column index into one or two letters: 0 becomes "A", 25 becomes "Z", and 27
	/// becomes 27 / 26 - 1 = 0 ('A') plus 27 % 26 = 1 ('B'), giving "AB".
	/// </summary>
	private static void AppendColumnName(System.Text.StringBuilder builder, int column)
	{
		if (column < 26)
		{
			builder.Append((char)(65 + column));
			return;
		}
		builder.Append((char)(column / 26 - 1 + 65));
		builder.Append((char)(column % 26 + 65));
	}

	/// <summary>
	/// Compiles the cell-name pattern once for the type before any instance parses cell names.
	/// </summary>
	static spr⃮()
	{
		cellPattern = new System.Text.RegularExpressions.Regex(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", 11));
	}
}
