/*
 * Walks a grid whose size is the largest row and column counts among its child expressions,
 * producing one operand per cell either by stepping through the children in row-major order
 * (Traverse, then repeated TryMatch) or by direct lookup (CreateBranch). The constructor sorts
 * children into single cells, one-row strips and one-column strips, recorded as bits 1, 2 and 4 of
 * flags. It also works out the bounds of the region where children report positioned data. Cells
 * outside that region fall back to one shared value or to a per-row or per-column value, kept in
 * MatchCapture slots so each is evaluated once. Subclasses supply the two evaluation methods that
 * turn a position or a gathered value array into an operand.
 */
using System;

internal abstract class RepeatMatcher : GridViewBase
{
	protected readonly FormulaContext owner;

	protected readonly Expression[] children;

	private readonly int firstRow;

	private readonly int lastRow;

	private readonly int firstColumn;

	private readonly int lastColumn;

	private readonly int minRowCount;

	private readonly int minColumnCount;

	private readonly byte flags;

	/// <summary>
	/// One slot per column (one-row grids, or flags 2 and 3) or per row (one-column grids, or flags
	/// 4 and 5), indexed by position minus firstColumn or firstRow; stays null when no layout needs
	/// it.
	/// </summary>
	private MatchCapture[] captures;

	/// <summary>
	/// Created by the first SharedValue call and reused afterwards, so the shared result is
	/// computed once.
	/// </summary>
	private MatchCapture sharedCapture;

	/// <summary>
	/// Set by Traverse once every capture slot is filled; later Traverse calls then return right
	/// after the base call.
	/// </summary>
	private bool allCaptured;

	/// <summary>
	/// nextRow and nextColumn hold the earliest pending child position in row-major order; both are
	/// -1 until Traverse runs, and fmf or fmg in them means nothing is pending.
	/// </summary>
	private int nextRow;

	private int nextColumn;

	/// <summary>
	/// One flag per child, at the same index as children; true once that child reports no further
	/// position.
	/// </summary>
	private bool[] exhausted;

	/// <summary>
	/// Evaluates the cell at a row and column; CreateBranch passes null for capture when the grid
	/// has more than one row and more than one column.
	/// </summary>
	protected abstract Operand __n5feceb66ffc86f38d952786c(int row, int column, MatchCapture capture);

	/// <summary>
	/// Evaluates from the per-child values gathered for the current cell; entries stay null for
	/// children with nothing at that cell, and SharedValue may pass a null array.
	/// </summary>
	protected abstract Operand __n5feceb66ffc86f38d952786c(Operand[] values, MatchCapture capture);

	public RepeatMatcher(FormulaContext context, Expression[] expressions)
	{
		nextRow = -1;
		nextColumn = -1;
		owner = context;
		children = expressions;
		// fmf and fmg start at 1 and grow to the largest row and column counts among the children.
		fmf = 1;
		fmg = 1;
		// Bounds start inverted (start at int.MaxValue, end at -1) so the first Math.Min or
		// Math.Max sets them.
		int rowStart = int.MaxValue;
		int rowEnd = -1;
		int columnStart = int.MaxValue;
		int columnEnd = -1;
		int rowCount = int.MaxValue;
		int columnCount = int.MaxValue;
		byte kinds = 0;
		for (int i = 0; i < expressions.Length; i++)
		{
			Expression child = expressions[i];
			if (child == null)
			{
				continue;
			}
			// A one-row child is either a single cell (bit 1) or a one-row strip (bit 2); only
			// strips whose last index is above -1 can widen the column bounds.
			int count = child.__n5feceb66ffc86f38d952786c();
			if (count == 1)
			{
				count = child.__n6b86b273ff34fce19d6b804e();
				if (count == 1)
				{
					kinds |= 1;
					continue;
				}
				kinds |= 2;
				if (child.__n4a44dc15364204a80fe80e90() <= -1)
				{
					continue;
				}
				if (columnStart > 0)
				{
					columnStart = Math.Min(child.__n4fc82b26aecb47d2868c4efb(), columnStart);
				}
				if (count > columnEnd + 1)
				{
					columnEnd = Math.Max(child.__n6b51d431df5d7f141cbececc(), columnEnd);
				}
				continue;
			}
			// minRowCount only takes counts that do not raise fmf; it is clamped to fmf after the
			// loop.
			if (count > fmf)
			{
				fmf = count;
			}
			else if (count < rowCount)
			{
				rowCount = count;
			}
			// last holds the child's last index so it is read at most once per child; pending
			// records whether it has been read yet.
			int last = -1;
			bool pending = true;
			if (rowStart > 0)
			{
				last = child.__n4a44dc15364204a80fe80e90();
				pending = false;
				if (last > -1)
				{
					rowEnd = Math.Max(last, rowEnd);
				}
			}
			if (count > rowEnd + 1)
			{
				if (pending)
				{
					last = child.__n4a44dc15364204a80fe80e90();
					pending = false;
				}
				if (last > -1)
				{
					rowStart = Math.Min(child.__n19581e27de7ced00ff1ce50b(), rowStart);
				}
			}
			// Multi-row children with a single column set bit 4 and skip the column bounds.
			count = child.__n6b86b273ff34fce19d6b804e();
			if (count == 1)
			{
				kinds |= 4;
				continue;
			}
			if (count > fmg)
			{
				fmg = count;
			}
			else if (count < columnCount)
			{
				columnCount = count;
			}
			if (columnStart > 0)
			{
				if (pending)
				{
					last = child.__n4a44dc15364204a80fe80e90();
					pending = false;
				}
				if (last > -1)
				{
					columnStart = Math.Min(child.__n4fc82b26aecb47d2868c4efb(), columnStart);
				}
			}
			if (count > columnEnd + 1)
			{
				if (pending)
				{
					last = child.__n4a44dc15364204a80fe80e90();
					pending = false;
				}
				if (last > -1)
				{
					columnEnd = Math.Max(child.__n6b51d431df5d7f141cbececc(), columnEnd);
				}
			}
		}
		// Clamping keeps the min counts within the grid size; a rowCount left at int.MaxValue
		// becomes fmf.
		if (rowCount > fmf)
		{
			rowCount = fmf;
		}
		if (columnCount > fmg)
		{
			columnCount = fmg;
		}
		minRowCount = rowCount;
		minColumnCount = columnCount;
		flags = kinds;
		// A negative rowEnd means no multi-row operand reported a last index. Unless a one-row
		// block has column bounds, all bounds then become -1, so CreateBranch never falls inside
		// the live range.
		if (rowEnd < 0 && (fmf != 1 || columnEnd < 0))
		{
			firstRow = -1;
			lastRow = -1;
			firstColumn = -1;
			lastColumn = -1;
			return;
		}
		firstRow = rowStart;
		lastRow = rowEnd;
		firstColumn = columnStart;
		lastColumn = columnEnd;
		// One-row grid: captures are per column. Example: columnStart 2, columnEnd 5 and
		// minColumnCount 4 give 5 - min(2, 3) + 1 = 4 slots.
		if (fmf == 1)
		{
			if (fmg > 1)
			{
				captures = new MatchCapture[columnEnd - Math.Min(columnStart, minColumnCount - 1) + 1];
			}
			return;
		}
		// One-column grid: captures are per row, sized the same way from the row bounds.
		if (fmg == 1)
		{
			captures = new MatchCapture[rowEnd - Math.Min(rowStart, minRowCount - 1) + 1];
			return;
		}
		// When the bounds cover the whole grid, no captures are made and every cell goes to the
		// position-based evaluation.
		if (rowStart <= 0 && columnStart <= 0 && rowEnd >= fmf - 1 && columnEnd >= fmg - 1)
		{
			return;
		}
		// Otherwise only the pure strip mixes get captures: per column for one-row strips (2, 3)
		// and per row for one-column strips (4, 5); flags 6 and 7 get none.
		switch (flags)
		{
		case 2:
		case 3:
			captures = new MatchCapture[columnEnd - Math.Min(columnStart, minColumnCount - 1) + 1];
			break;
		case 4:
		case 5:
			captures = new MatchCapture[rowEnd - Math.Min(rowStart, minRowCount - 1) + 1];
			break;
		}
	}

	public override void Traverse()
	{
		// The base call comes before the early return, so it runs on every Traverse.
		base.__n4e07408562bedb8b60ce05c1();
		if (allCaptured)
		{
			return;
		}
		// In a one-row or one-column grid a full set of captures means every cell already has a
		// value, so child traversal is skipped from then on.
		if ((fmf == 1 || fmg == 1) && captures != null)
		{
			allCaptured = true;
			for (int i = 0; i < captures.Length; i++)
			{
				if (captures[i] == null)
				{
					allCaptured = false;
					break;
				}
			}
			if (allCaptured)
			{
				return;
			}
		}
		// nextRow starts at fmf, past the last row, so any live child position replaces it.
		ResetExhausted();
		nextRow = fmf;
		for (int i = 0; i < children.Length; i++)
		{
			Expression child = children[i];
			if (child == null)
			{
				continue;
			}
			// Each child is restarted and asked for its first position, and the earliest in
			// row-major order wins: children at (2,5), (2,1) and (3,0) leave next at (2,1).
			child.__n4e07408562bedb8b60ce05c1();
			if (child.__n4b227777d4dd1fc61c6f884f())
			{
				exhausted[i] = false;
				int row = child.__ne7f6c011776e8db7cd330b54();
				int column = child.__n7902699be42c8a8e46fbbb45();
				if (row < nextRow)
				{
					nextRow = row;
					nextColumn = column;
				}
				else if (row == nextRow && column < nextColumn)
				{
					nextColumn = column;
				}
			}
			else
			{
				exhausted[i] = true;
			}
		}
	}

	/// <summary>
	/// Allocates the exhausted array on first use and clears it; Traverse overwrites the -1
	/// positions straight after.
	/// </summary>
	private void ResetExhausted()
	{
		if (exhausted == null)
		{
			exhausted = new bool[children.Length];
		}
		for (int i = 0; i < exhausted.Length; i++)
		{
			exhausted[i] = false;
		}
		nextRow = -1;
		nextColumn = -1;
	}

	/// <summary>
	/// Advances the cursor (fmh, fmi) one cell in row-major order and sets fmj to that cell's
	/// operand; returns false once fmh reaches fmf.
	/// </summary>
	public override bool TryMatch()
	{
		if (fmh >= fmf)
		{
			return false;
		}
		// Moving past the last column wraps to column 0 of the next row.
		fmi++;
		if (fmi >= fmg)
		{
			fmh++;
			fmi = 0;
			if (fmh >= fmf)
			{
				return false;
			}
		}
		// Cells at or past the min counts lie outside every child's extent and yield
		// EmptyCell.rtd.
		if (fmh >= minRowCount || fmi >= minColumnCount)
		{
			fmj = EmptyCell.rtd;
			return true;
		}
		// One-row and one-column grids try the cached captures and shared value first; those can
		// push fmh to the end, hence the fmh < fmf check.
		if (TrySkip())
		{
			return fmh < fmf;
		}
		if (MatchCurrent())
		{
			return true;
		}
		// If the current cell gives nothing, the rest of this row is tried before moving down.
		if (MatchNextColumns())
		{
			return true;
		}
		// For each later row, children that repeat down the grid are rechecked because their
		// positions still refer to the previous row.
		for (fmh++; fmh < fmf; fmh++)
		{
			switch (flags)
			{
			case 2:
			case 3:
			{
				// With flag 3, single-cell children are left out here because FillFixedValues
				// supplies them.
				bool withFixed = flags == 3;
				for (int i = 0; i < children.Length; i++)
				{
					Expression child = children[i];
					if (child == null || child.__n5feceb66ffc86f38d952786c() != 1)
					{
						continue;
					}
					if (withFixed && child.__n6b86b273ff34fce19d6b804e() <= 1)
					{
						continue;
					}
					// One-row strips are restarted so their scan begins again on the new row.
					child.__n4e07408562bedb8b60ce05c1();
					if (child.__n4b227777d4dd1fc61c6f884f())
					{
						exhausted[i] = false;
						nextColumn = Math.Min(child.__n7902699be42c8a8e46fbbb45(), nextColumn);
					}
					else
					{
						exhausted[i] = true;
					}
				}
				break;
			}
			case 4:
			case 5:
			{
				bool withFixed = flags == 5;
				for (int i = 0; i < children.Length; i++)
				{
					Expression child = children[i];
					if (child == null || child.__n6b86b273ff34fce19d6b804e() != 1)
					{
						continue;
					}
					// One-column strips are only looked at when their current row is behind the
					// new row, and they are not restarted.
					if (child.__ne7f6c011776e8db7cd330b54() >= fmh)
					{
						continue;
					}
					if (withFixed && child.__n5feceb66ffc86f38d952786c() <= 1)
					{
						continue;
					}
					if (child.__n4b227777d4dd1fc61c6f884f())
					{
						exhausted[i] = false;
						nextRow = Math.Min(child.__ne7f6c011776e8db7cd330b54(), nextRow);
					}
					else
					{
						exhausted[i] = true;
					}
				}
				break;
			}
			case 6:
			case 7:
			{
				bool withFixed = flags == 7;
				for (int i = 0; i < children.Length; i++)
				{
					Expression child = children[i];
					if (child == null)
					{
						continue;
					}
					if (child.__n5feceb66ffc86f38d952786c() == 1)
					{
						if (withFixed && child.__n6b86b273ff34fce19d6b804e() <= 1)
						{
							continue;
						}
						child.__n4e07408562bedb8b60ce05c1();
						if (child.__n4b227777d4dd1fc61c6f884f())
						{
							exhausted[i] = false;
							nextColumn = Math.Min(child.__n7902699be42c8a8e46fbbb45(), nextColumn);
						}
						else
						{
							exhausted[i] = true;
						}
					}
					else if (child.__n6b86b273ff34fce19d6b804e() == 1 && child.__ne7f6c011776e8db7cd330b54() < fmh)
					{
						if (child.__n4b227777d4dd1fc61c6f884f())
						{
							exhausted[i] = false;
							nextRow = Math.Min(child.__ne7f6c011776e8db7cd330b54(), nextRow);
						}
						else
						{
							exhausted[i] = true;
						}
					}
				}
				break;
			}
			}
			// fmi is set to -1 so MatchNextColumns starts at column 0.
			fmi = -1;
			if (MatchNextColumns())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Steps fmi forward until MatchCurrent produces a non-null operand or the columns run out.
	/// </summary>
	private bool MatchNextColumns()
	{
		fmi++;
		if (fmi >= fmg)
		{
			return false;
		}
		while (!MatchCurrent())
		{
			fmi++;
			if (fmi >= fmg)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Computes fmj for the cursor cell. If a child is positioned exactly there, values are
	/// gathered and children advanced; otherwise the cell gets a column, row or shared value.
	/// </summary>
	private bool MatchCurrent()
	{
		// A cursor past the pending position means children may be behind it, so they are
		// repositioned at the cursor first.
		if (fmh > nextRow || (fmh == nextRow && fmi > nextColumn))
		{
			if (fmf == 1)
			{
				ScanColumn(fmi);
			}
			else if (fmg == 1)
			{
				ScanRow(fmh);
			}
			else
			{
				ScanCell(fmh, fmi);
			}
		}
		Operand[] values = null;
		MatchCapture capture = null;
		if (fmh == nextRow && fmi == nextColumn)
		{
			values = new Operand[children.Length];
			// The next position restarts at the (fmf, fmg) marker and is rebuilt from the children
			// advanced below.
			nextRow = fmf;
			nextColumn = fmg;
			for (int i = 0; i < children.Length; i++)
			{
				if (exhausted[i] || children[i] == null)
				{
					continue;
				}
				Expression child = children[i];
				int row = child.__ne7f6c011776e8db7cd330b54();
				int column = child.__n7902699be42c8a8e46fbbb45();
				bool advance = false;
				// A child on an earlier row or column is pulled to the cursor and read without
				// advancing; a child exactly at the cursor is read and advanced, except a
				// one-column child when the cursor is at column 0.
				if (row <= fmh)
				{
					row = fmh;
					if (column < fmi)
					{
						column = fmi;
					}
					else if (column == fmi && (column > 0 || child.__n6b86b273ff34fce19d6b804e() > 1))
					{
						advance = true;
					}
				}
				if (!advance)
				{
					if (row == fmh && column == fmi)
					{
						values[i] = child.__nef2d127de37b942baad06145();
					}
					continue;
				}
				values[i] = child.__nef2d127de37b942baad06145();
				if (!child.__n4b227777d4dd1fc61c6f884f())
				{
					exhausted[i] = true;
					continue;
				}
				row = child.__ne7f6c011776e8db7cd330b54();
				column = child.__n7902699be42c8a8e46fbbb45();
				// A one-row child stays on row 0, so it only competes for nextColumn.
				if (row <= 0 && child.__n5feceb66ffc86f38d952786c() <= 1)
				{
					nextColumn = Math.Min(column, nextColumn);
				}
				else if (row < nextRow)
				{
					nextRow = row;
					nextColumn = column;
				}
				else if (row == nextRow && column < nextColumn)
				{
					nextColumn = column;
				}
			}
			// In one-row or one-column grids the result's capture is stored under this column or
			// row so SkipColumns, SkipRows and CreateBranch can reuse it.
			if (fmf == 1)
			{
				capture = new MatchCapture();
				captures[fmi - firstColumn] = capture;
			}
			else if (fmg == 1)
			{
				capture = new MatchCapture();
				captures[fmh - firstRow] = capture;
			}
			fmj = __n5feceb66ffc86f38d952786c(values, capture);
			return fmj != null;
		}
		// No child sits at the cursor: a strip mix builds the cell from the strips that cover this
		// column or row.
		switch (flags)
		{
		case 2:
		case 3:
			// A capture already made for this column is reused instead of rereading the strips.
			if (captures[fmi - firstColumn] != null)
			{
				fmj = captures[fmi - firstColumn].pdz();
				return fmj != null;
			}
			for (int i = 0; i < children.Length; i++)
			{
				if (exhausted[i] || children[i] == null)
				{
					continue;
				}
				Expression child = children[i];
				if (child.__n5feceb66ffc86f38d952786c() != 1 || child.__n7902699be42c8a8e46fbbb45() != fmi)
				{
					continue;
				}
				if (values == null)
				{
					values = new Operand[children.Length];
				}
				values[i] = child.__nef2d127de37b942baad06145();
			}
			if (values != null && flags == 3)
			{
				FillFixedValues(values);
			}
			capture = new MatchCapture();
			captures[fmi - firstColumn] = capture;
			break;
		case 4:
		case 5:
			if (captures[fmh - firstRow] != null)
			{
				fmj = captures[fmh - firstRow].pdz();
				return fmj != null;
			}
			for (int i = 0; i < children.Length; i++)
			{
				if (exhausted[i] || children[i] == null)
				{
					continue;
				}
				Expression child = children[i];
				if (child.__n6b86b273ff34fce19d6b804e() != 1 || child.__ne7f6c011776e8db7cd330b54() != fmh)
				{
					continue;
				}
				if (values == null)
				{
					values = new Operand[children.Length];
				}
				values[i] = child.__nef2d127de37b942baad06145();
			}
			if (values != null && flags == 5)
			{
				FillFixedValues(values);
			}
			capture = new MatchCapture();
			captures[fmh - firstRow] = capture;
			break;
		case 6:
		case 7:
			for (int i = 0; i < children.Length; i++)
			{
				if (exhausted[i] || children[i] == null)
				{
					continue;
				}
				Expression child = children[i];
				if (child.__n5feceb66ffc86f38d952786c() == 1)
				{
					if (child.__n7902699be42c8a8e46fbbb45() != fmi)
					{
						continue;
					}
					// At column 0, children with one row and one column are not read here; when
					// flag 7 marks them present, FillFixedValues supplies them.
					if (fmi <= 0 && child.__n6b86b273ff34fce19d6b804e() <= 1)
					{
						continue;
					}
					if (values == null)
					{
						values = new Operand[children.Length];
					}
					values[i] = child.__nef2d127de37b942baad06145();
				}
				else if (child.__n6b86b273ff34fce19d6b804e() == 1 && child.__ne7f6c011776e8db7cd330b54() == fmh)
				{
					if (values == null)
					{
						values = new Operand[children.Length];
					}
					values[i] = child.__nef2d127de37b942baad06145();
				}
			}
			if (values != null && flags == 7)
			{
				FillFixedValues(values);
			}
			break;
		}
		// When no strip covers the cell, the one shared value is used.
		if (values == null)
		{
			fmj = SharedValue();
			return fmj != null;
		}
		fmj = __n5feceb66ffc86f38d952786c(values, capture);
		return fmj != null;
	}

	/// <summary>
	/// Repositions each live child with more than one column at (0, column) and sets nextColumn to
	/// the smallest column they land on; a child that cannot be placed is marked exhausted.
	/// </summary>
	private void ScanColumn(int column)
	{
		nextColumn = fmg;
		for (int i = 0; i < children.Length; i++)
		{
			if (exhausted[i] || children[i] == null)
			{
				continue;
			}
			Expression child = children[i];
			if (child.__n6b86b273ff34fce19d6b804e() <= 1)
			{
				continue;
			}
			if (!child.__n5feceb66ffc86f38d952786c(0, column))
			{
				exhausted[i] = true;
				continue;
			}
			int found = child.__n7902699be42c8a8e46fbbb45();
			if (found < nextColumn)
			{
				nextColumn = found;
			}
		}
	}

	/// <summary>
	/// Row counterpart of ScanColumn for multi-row children; it also clears the exhausted flag of
	/// each child it can place.
	/// </summary>
	private void ScanRow(int row)
	{
		nextRow = fmf;
		for (int i = 0; i < children.Length; i++)
		{
			if (exhausted[i] || children[i] == null)
			{
				continue;
			}
			Expression child = children[i];
			if (child.__n5feceb66ffc86f38d952786c() <= 1)
			{
				continue;
			}
			if (!child.__n5feceb66ffc86f38d952786c(row, 0))
			{
				exhausted[i] = true;
				continue;
			}
			exhausted[i] = false;
			int found = child.__ne7f6c011776e8db7cd330b54();
			if (found < nextRow)
			{
				nextRow = found;
			}
		}
	}

	/// <summary>
	/// Two-dimensional scan: one-row children are placed by column, one-column children by row, and
	/// the rest at (row, column); a strip lowers only its own coordinate.
	/// </summary>
	private void ScanCell(int row, int column)
	{
		nextRow = fmf;
		nextColumn = fmg;
		for (int i = 0; i < children.Length; i++)
		{
			if (exhausted[i] || children[i] == null)
			{
				continue;
			}
			Expression child = children[i];
			if (child.__n5feceb66ffc86f38d952786c() == 1)
			{
				if (child.__n6b86b273ff34fce19d6b804e() <= 1)
				{
					continue;
				}
				if (!child.__n5feceb66ffc86f38d952786c(0, column))
				{
					exhausted[i] = true;
					continue;
				}
				nextColumn = Math.Min(nextColumn, child.__n7902699be42c8a8e46fbbb45());
			}
			else if (child.__n6b86b273ff34fce19d6b804e() == 1)
			{
				if (!child.__n5feceb66ffc86f38d952786c(row, 0))
				{
					exhausted[i] = true;
					continue;
				}
				nextRow = Math.Min(nextRow, child.__ne7f6c011776e8db7cd330b54());
			}
			else
			{
				if (!child.__n5feceb66ffc86f38d952786c(row, column))
				{
					exhausted[i] = true;
					continue;
				}
				int foundRow = child.__ne7f6c011776e8db7cd330b54();
				int foundColumn = child.__n7902699be42c8a8e46fbbb45();
				if (foundRow < nextRow)
				{
					nextRow = foundRow;
					nextColumn = foundColumn;
				}
				else if (foundRow == nextRow && foundColumn < nextColumn)
				{
					nextColumn = foundColumn;
				}
			}
		}
	}

	/// <summary>
	/// For one-row grids, serves the cursor column from cached captures; returns false on reaching
	/// a column with no capture yet, leaving fmi there for MatchCurrent.
	/// </summary>
	private bool SkipColumns()
	{
		if (fmi < firstColumn)
		{
			fmj = SharedValue();
			if (fmj != null)
			{
				return true;
			}
		}
		// fmi is shifted to a capture index while walking and shifted back before every return:
		// with firstColumn 3, fmi 5 reads captures[2].
		fmi -= firstColumn;
		while (fmi < captures.Length)
		{
			MatchCapture capture = captures[fmi];
			if (capture == null)
			{
				fmi += firstColumn;
				return false;
			}
			fmj = capture.pdz();
			if (fmj != null)
			{
				fmi += firstColumn;
				return true;
			}
			// A capture holding a null operand is passed over and the walk moves to the next
			// column.
			fmi++;
		}
		fmi += firstColumn;
		// Past the last column, setting fmh to 1 ends the walk because fmf is 1 here.
		if (fmi >= fmg)
		{
			fmh = 1;
			return true;
		}
		if (fmi >= minColumnCount)
		{
			fmj = EmptyCell.rtd;
			return true;
		}
		fmj = SharedValue();
		if (fmj == null)
		{
			fmh = 1;
		}
		return true;
	}

	/// <summary>
	/// Row counterpart of SkipColumns for one-column grids; setting fmh to fmf ends the walk.
	/// </summary>
	private bool SkipRows()
	{
		if (fmh < firstRow)
		{
			fmj = SharedValue();
			if (fmj != null)
			{
				return true;
			}
		}
		fmh -= firstRow;
		while (fmh < captures.Length)
		{
			MatchCapture capture = captures[fmh];
			if (capture == null)
			{
				fmh += firstRow;
				return false;
			}
			fmj = capture.pdz();
			if (fmj != null)
			{
				fmh += firstRow;
				return true;
			}
			fmh++;
		}
		fmh += firstRow;
		if (fmh >= fmf)
		{
			return true;
		}
		if (fmh >= minRowCount)
		{
			fmj = EmptyCell.rtd;
			return true;
		}
		fmj = SharedValue();
		if (fmj == null)
		{
			fmh = fmf;
		}
		return true;
	}

	/// <summary>
	/// Picks SkipRows or SkipColumns by grid shape and returns false for two-dimensional grids so
	/// the full match path runs.
	/// </summary>
	private bool TrySkip()
	{
		if (fmf >= 2)
		{
			if (fmg >= 2)
			{
				return false;
			}
			return SkipRows();
		}
		if (fmg >= 2)
		{
			return SkipColumns();
		}
		// 1x1 grid: fmi is bumped once more; any value above 0 ends the walk by moving fmh to 1
		// with no result, otherwise the shared value is used.
		fmi++;
		if (fmi > 0)
		{
			fmj = null;
			fmh = 1;
			return true;
		}
		fmj = SharedValue();
		if (fmj == null)
		{
			fmh = 1;
		}
		return true;
	}

	/// <summary>
	/// Puts the (0,0) value of each child passing the __n2c624232cdd221771294dfbb check into values
	/// at that child's index, overwriting any entry there.
	/// </summary>
	private void FillFixedValues(Operand[] values)
	{
		for (int i = 0; i < values.Length; i++)
		{
			Expression child = children[i];
			if (child != null && child.__n2c624232cdd221771294dfbb())
			{
				values[i] = child.__neb1e33e8a81b697b75855af6(0, 0);
			}
		}
	}

	/// <summary>
	/// Value for cells where no child positions data: evaluated once into sharedCapture and read
	/// from it afterwards. Single-cell values are passed only when bit 1 is set; otherwise values
	/// is null.
	/// </summary>
	private Operand SharedValue()
	{
		if (sharedCapture != null)
		{
			return sharedCapture.pdz();
		}
		Operand[] values = null;
		sharedCapture = new MatchCapture();
		if ((flags & 1) != 0)
		{
			values = new Operand[children.Length];
			FillFixedValues(values);
		}
		return __n5feceb66ffc86f38d952786c(values, sharedCapture);
	}

	/// <summary>
	/// Value for a column inside the column bounds but outside the row bounds, built from one-row
	/// children only: single-column ones read at (0,0) when bit 1 is set, the rest at (0, column);
	/// cached per column when captures exist.
	/// </summary>
	private Operand ColumnValue(int column)
	{
		MatchCapture capture = null;
		if (captures != null)
		{
			capture = captures[column - firstColumn];
			if (capture != null)
			{
				return capture.pdz();
			}
			capture = new MatchCapture();
			captures[column - firstColumn] = capture;
		}
		Operand[] values = new Operand[children.Length];
		bool hasFixed = HasFixedCells();
		for (int i = 0; i < children.Length; i++)
		{
			Expression child = children[i];
			if (child == null || child.__n5feceb66ffc86f38d952786c() != 1)
			{
				continue;
			}
			if (hasFixed && child.__n6b86b273ff34fce19d6b804e() == 1)
			{
				values[i] = child.__neb1e33e8a81b697b75855af6(0, 0);
			}
			else
			{
				values[i] = child.__neb1e33e8a81b697b75855af6(0, column);
			}
		}
		return __n5feceb66ffc86f38d952786c(values, capture);
	}

	/// <summary>
	/// Row counterpart of ColumnValue, built from one-column children and cached per row.
	/// </summary>
	private Operand RowValue(int row)
	{
		MatchCapture capture = null;
		if (captures != null)
		{
			capture = captures[row - firstRow];
			if (capture != null)
			{
				return capture.pdz();
			}
			capture = new MatchCapture();
			captures[row - firstRow] = capture;
		}
		Operand[] values = new Operand[children.Length];
		bool hasFixed = HasFixedCells();
		for (int i = 0; i < children.Length; i++)
		{
			Expression child = children[i];
			if (child == null || child.__n6b86b273ff34fce19d6b804e() != 1)
			{
				continue;
			}
			if (hasFixed && child.__n5feceb66ffc86f38d952786c() == 1)
			{
				values[i] = child.__neb1e33e8a81b697b75855af6(0, 0);
			}
			else
			{
				values[i] = child.__neb1e33e8a81b697b75855af6(row, 0);
			}
		}
		return __n5feceb66ffc86f38d952786c(values, capture);
	}

	/// <summary>
	/// Direct lookup of one cell. A grid size of 1 collapses that coordinate to 0, so in a one-row
	/// grid any requested row maps to row 0.
	/// </summary>
	public override Operand CreateBranch(int row, int column)
	{
		if (fmf == 1)
		{
			row = 0;
		}
		if (fmg == 1)
		{
			column = 0;
		}
		if (row >= minRowCount || column >= minColumnCount)
		{
			return EmptyCell.rtd;
		}
		// Outside the row bounds a cell is shared unless its column is inside the bounds of a
		// one-row strip mix; the same holds for columns with one-column strips.
		if (row < firstRow || row > lastRow)
		{
			if (column < firstColumn || column > lastColumn)
			{
				return SharedValue();
			}
			if (flags == 2 || flags == 3)
			{
				return ColumnValue(column);
			}
			return SharedValue();
		}
		if (column < firstColumn || column > lastColumn)
		{
			if (flags == 4 || flags == 5)
			{
				return RowValue(row);
			}
			return SharedValue();
		}
		// Inside the bounds, one-row and one-column grids evaluate once per slot and store the
		// result in its capture; two-dimensional grids evaluate on every call with no capture.
		if (fmf == 1)
		{
			MatchCapture capture = captures[column - firstColumn];
			if (capture != null)
			{
				return capture.pdz();
			}
			capture = new MatchCapture();
			captures[column - firstColumn] = capture;
			Operand result = __n5feceb66ffc86f38d952786c(row, column, capture);
			capture.pdz(result);
			return result;
		}
		if (fmg == 1)
		{
			MatchCapture capture = captures[row - firstRow];
			if (capture != null)
			{
				return capture.pdz();
			}
			capture = new MatchCapture();
			captures[row - firstRow] = capture;
			Operand result = __n5feceb66ffc86f38d952786c(row, column, capture);
			capture.pdz(result);
			return result;
		}
		return __n5feceb66ffc86f38d952786c(row, column, null);
	}

	private bool HasFixedCells()
	{
		return (flags & 1) != 0;
	}

	public override int MinCount()
	{
		return 0;
	}

	/// <summary>
	/// MaxCount and Span give last indexes: a grid with fmf 3 and fmg 4 reports 2 and 3.
	/// </summary>
	public override int MaxCount()
	{
		return fmf - 1;
	}

	public override int __nef2d127de37b942baad06145()
	{
		return 0;
	}

	public override int Span()
	{
		return fmg - 1;
	}
}
