/*
 * Finds matches on the board from the engine's current state and hands them to the columns.
 * ResolveBoard runs its private steps in a fixed order over one position list and one cell array.
 * Duplicate positions are removed and isolated cells are overwritten first. Each position's 2x2
 * block is then scanned, and the matches found are stored in Grid. Those matches are deduplicated,
 * passed to their columns, and finally every column goes through TileRecycler.
 */
using System.Collections.Generic;
using System.Drawing;

internal sealed class TileMatcher
{
	private TileGrid _grid;

	private BoardContext _context;

	public TileGrid Grid
	{
		get
		{
			return _grid;
		}
	}

	public BoardContext Context
	{
		get
		{
			return _context;
		}
	}

	public TileMatcher(BoardContext context)
	{
		_context = context;
		_grid = new TileGrid();
	}

	/// <summary>
	/// Cells are rewritten before scanning, so FindMatches sees the changed kinds. Merging happens
	/// before assignment, so a repeated match is not passed to its columns twice.
	/// </summary>
	internal void ResolveBoard()
	{
		BoardState state = Context.Engine.advn();
		PositionList positions = state.qhp();
		Cell3[,] cells = state.qho();
		RemoveDuplicatePositions(positions);
		ReplaceLoneCells(positions, cells);
		FindMatches(positions, cells);
		MergeMatches();
		AssignMatches();
		RecycleColumns();
	}

	/// <summary>
	/// Two passes are made: columns whose afop count is above zero are recycled first, then those
	/// whose count is zero.
	/// </summary>
	private void RecycleColumns()
	{
		ColumnSet columns = Context.Columns;
		int count = columns.asvp();
		for (int i = 0; i < count; i++)
		{
			if (columns.asvr(i).gux().aqsp().afop() > 0)
			{
				TileRecycler.bacq(columns.asvr(i));
			}
		}
		for (int i = 0; i < count; i++)
		{
			if (columns.asvr(i).gux().aqsp().afop() == 0)
			{
				TileRecycler.bacq(columns.asvr(i));
			}
		}
	}

	/// <summary>
	/// Every column listed in a match receives that match through aqsq, so a column shared by
	/// several matches receives each of them.
	/// </summary>
	private void AssignMatches()
	{
		int matchCount = Grid.epw();
		for (int m = 0; m < matchCount; m++)
		{
			int columnCount = Grid.epy(m).asvj.asvp();
			for (int k = 0; k < columnCount; k++)
			{
				Grid.epy(m).asvj.asvr(k).gux().aqsq(Grid.epy(m));
			}
		}
	}

	/// <summary>
	/// Sorting the columns inside each match and then sorting the matches places equal matches next
	/// to each other. Two neighbours are equal when they pass advr, have the same column count and
	/// have the same guw at every position. For A, A, B, index 0 is removed and i steps back, so
	/// the new pair A, B is compared.
	/// </summary>
	private void MergeMatches()
	{
		int matchCount = Grid.epw();
		for (int m = 0; m < matchCount; m++)
		{
			Grid.epy(m).asvj.asvp(new Column3.ColumnOrderComparer());
		}
		Grid.epw(new Match2.MatchComparer());
		for (int i = 0; i < Grid.epw() - 1; i++)
		{
			if (!ColumnEquality.advr(Grid.epy(i), Grid.epy(i + 1)))
			{
				continue;
			}
			int firstCount = Grid.epy(i).asvj.asvp();
			int secondCount = Grid.epy(i + 1).asvj.asvp();
			if (firstCount != secondCount)
			{
				continue;
			}
			bool same = true;
			for (int k = 0; k < firstCount; k++)
			{
				if (Grid.epy(i).asvj.asvr(k).guw() != Grid.epy(i + 1).asvj.asvr(k).guw())
				{
					same = false;
					break;
				}
			}
			if (same)
			{
				Grid.epw(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Each position is the top-left cell of a 2x2 block. After the four kinds are sorted,
	/// duplicates are dropped, so 2, 5, 2, 7 becomes 2, 5, 7. Meeting -10 empties the list, and
	/// that block yields nothing.
	/// </summary>
	private void FindMatches(PositionList positions, Cell3[,] cells)
	{
		BoardState state = Context.Engine.advn();
		ColumnSet columns = Context.Columns;
		List<short> kinds = new List<short>(4);
		int count = positions.aoyl();
		for (int index = 0; index < count; index++)
		{
			Point p = positions.aoyn(index);
			kinds.Clear();
			kinds.Add(cells[p.X, p.Y].bccs);
			kinds.Add(cells[p.X + 1, p.Y].bccs);
			kinds.Add(cells[p.X, p.Y + 1].bccs);
			kinds.Add(cells[p.X + 1, p.Y + 1].bccs);
			kinds.Sort();
			for (int i = 0; i < kinds.Count - 1; i++)
			{
				if (kinds[i] == -10)
				{
					kinds.Clear();
					break;
				}
				if (kinds[i] == kinds[i + 1])
				{
					kinds.RemoveAt(i);
					i--;
				}
			}
			// With three kinds, one kind appears twice. A repeated kind on either diagonal skips
			// the block, so only pairs that share a row or a column go on.
			if (kinds.Count == 3)
			{
				if (cells[p.X, p.Y].bccs == cells[p.X + 1, p.Y + 1].bccs)
				{
					continue;
				}
				if (cells[p.X + 1, p.Y].bccs == cells[p.X, p.Y + 1].bccs)
				{
					continue;
				}
				Column3[] matchColumns = new Column3[3];
				// The kind values serve directly as column indices.
				matchColumns[0] = columns.asvr(kinds[0]);
				matchColumns[1] = columns.asvr(kinds[1]);
				matchColumns[2] = columns.asvr(kinds[2]);
				Match2 match = MatchFinder.slz(matchColumns, state, positions.aoyn(index));
				if (match != null)
				{
					match.asvj.asvp(columns.asvr(kinds[0]));
					match.asvj.asvp(columns.asvr(kinds[1]));
					match.asvj.asvp(columns.asvr(kinds[2]));
					Grid.epw(match);
				}
			}
			else if (kinds.Count == 4)
			{
				RunScanner.awtz(this, positions, index, kinds);
			}
		}
	}

	/// <summary>
	/// When none of a cell's eight neighbours shares its kind, the cell copies bccs and bccu from
	/// its left neighbour. Changes are made in place, so later checks see them.
	/// </summary>
	private void ReplaceLoneCells(PositionList positions, Cell3[,] cells)
	{
		BoardState state = Context.Engine.advn();
		int count = positions.aoyl();
		for (int index = 0; index < count; index++)
		{
			for (int dx = 0; dx <= 1; dx++)
			{
				for (int dy = 0; dy <= 1; dy++)
				{
					Point p = positions.aoyn(index);
					int x = p.X + dx;
					int y = p.Y + dy;
					int kind = cells[x, y].bccs;
					// With qhq of 10, p.X must be between 1 and 7. Then x + 1 is at most 9 and x -
					// 1 is at least 0.
					if (p.Y < 1 || p.X < 1 || p.Y >= state.qhr() - 2 || p.X >= state.qhq() - 2)
					{
						continue;
					}
					if (cells[x, y - 1].bccs == kind
						|| cells[x + 1, y].bccs == kind
						|| cells[x, y + 1].bccs == kind
						|| cells[x - 1, y].bccs == kind
						|| cells[x + 1, y - 1].bccs == kind
						|| cells[x + 1, y + 1].bccs == kind
						|| cells[x - 1, y + 1].bccs == kind
						|| cells[x - 1, y - 1].bccs == kind)
					{
						continue;
					}
					cells[x, y].bccs = cells[x - 1, y].bccs;
					cells[x, y].bccu = cells[x - 1, y].bccu;
				}
			}
		}
	}

	/// <summary>
	/// Positions are ordered with PointOrderComparer so that equal points sit side by side. Each
	/// duplicate is then removed, and i steps back so the next neighbour is compared too.
	/// </summary>
	private void RemoveDuplicatePositions(PositionList positions)
	{
		Context.Engine.advn().qhp().aoyl(new PointOrderComparer());
		for (int i = 0; i < positions.aoyl() - 1; i++)
		{
			if (positions.aoyn(i) == positions.aoyn(i + 1))
			{
				positions.aoyl(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Orders by X, then by Y. So (1,5) comes before (2,0), and (2,0) comes before (2,3).
	/// </summary>
	private class PointOrderComparer : IComparer<Point>
	{
		public int Compare(Point first, Point second)
		{
			if (first.X < second.X)
			{
				return -1;
			}
			if (first.X > second.X)
			{
				return 1;
			}
			if (first.Y < second.Y)
			{
				return -1;
			}
			if (first.Y > second.Y)
			{
				return 1;
			}
			return 0;
		}
	}
}
