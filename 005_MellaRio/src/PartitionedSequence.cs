/*
 * Presents an array of child evaluators as one sequence where each child covers a fixed block of
 * partitionSize rows, so global row i is local row i % partitionSize of child i / partitionSize.
 * Random access (GetItem, GetChild, MoveTo) splits the index this way and delegates, treating null
 * children as empty. Sequential iteration needs Reset first; it tracks the active child in current
 * and currentIndex, and Advance skips null or exhausted children.
 */
using System;

#pragma warning disable 1591

internal class PartitionedSequence : ArgumentEvaluator
{
	private readonly ArgumentEvaluator[] children;
	private readonly int partitionSize;
	private readonly int width;
	private readonly int minStart;
	private readonly int maxStart;
	private readonly int minWidth;
	private readonly int maxWidth;
	private int currentIndex;
	private ArgumentEvaluator current;

	/// <summary>
	/// Nulls out, in the caller's own array, each child whose MaxStart is -1 or below, so iteration
	/// later skips it. minStart comes from the first surviving child and maxStart from the last,
	/// each offset by slot times partSize; e.g. partSize 10 with the last live child in slot 3 at
	/// MaxStart 4 gives 34. The width scans stop querying once the minimum reaches 0 or the maximum
	/// reaches columns - 1.
	/// </summary>
	public PartitionedSequence(ArgumentEvaluator[] parts, int partSize, int columns)
	{
		children = parts;
		partitionSize = partSize;
		width = columns;
		int first = -1;
		int last = -1;
		int narrowest = int.MaxValue;
		int widest = -1;
		columns--;
		for (int i = 0; i < parts.Length; i++)
		{
			if ((current = parts[i]) == null)
			{
				continue;
			}
			int start = current.MaxStart();
			if (start <= -1)
			{
				parts[i] = null;
				continue;
			}
			last = i * partSize + start;
			if (first < 0)
			{
				first = i * partSize + current.MinStart();
			}
			if (narrowest > 0)
			{
				narrowest = Math.Min(current.MinWidth(), narrowest);
			}
			if (widest < columns)
			{
				widest = Math.Max(current.MaxWidth(), widest);
			}
		}
		if (last >= 0)
		{
			maxStart = last;
			minStart = first;
			maxWidth = widest;
			minWidth = narrowest;
		}
		else
		{
			maxStart = -1;
			minStart = -1;
			maxWidth = -1;
			minWidth = -1;
		}
		// Starting past the end makes MoveNext return false until Reset is called.
		currentIndex = parts.Length;
	}

	internal ArgumentEvaluator[] Children()
	{
		return children;
	}

	public int Length()
	{
		return partitionSize * children.Length;
	}

	public int Width()
	{
		return width;
	}

	public int Size()
	{
		return Length() * width;
	}

	public bool IsReadOnly()
	{
		return false;
	}

	public Cell GetItem(int index, int column)
	{
		ArgumentEvaluator obj = children[index / partitionSize];
		if (obj == null)
		{
			return null;
		}
		return obj.GetItem(index % partitionSize, column);
	}

	public ExpressionKind Kind()
	{
		return ExpressionKind.Array;
	}

	public void Reset()
	{
		if (maxStart < 0)
		{
			return;
		}
		currentIndex = 0;
		current = children[currentIndex];
		while (current == null)
		{
			currentIndex++;
			if (currentIndex == children.Length)
			{
				return;
			}
			current = children[currentIndex];
		}
		current.Reset();
	}

	public bool MoveTo(int index, int column)
	{
		currentIndex = index / partitionSize;
		current = children[currentIndex];
		if (current != null && current.MoveTo(index % partitionSize, column))
		{
			return true;
		}
		// If the target child is null or cannot reach the position, iteration falls through to the
		// start of the next live child.
		return Advance();
	}

	public bool MoveNext()
	{
		if (currentIndex >= children.Length)
		{
			return false;
		}
		if (current.MoveNext())
		{
			return true;
		}
		return Advance();
	}

	private bool Advance()
	{
		while (true)
		{
			currentIndex++;
			if (currentIndex == children.Length)
			{
				return false;
			}
			current = children[currentIndex];
			if (current == null)
			{
				continue;
			}
			current.Reset();
			if (current.MoveNext())
			{
				return true;
			}
		}
	}

	public Cell CurrentValue()
	{
		return current.CurrentValue();
	}

	public int Position()
	{
		// Turns the child's local position back into a global row, e.g. slot 2 with partitionSize
		// 100 at local 5 gives 205.
		return partitionSize * currentIndex + current.Position();
	}

	public int LocalIndex()
	{
		return current.LocalIndex();
	}

	public ArgumentEvaluator GetChild(int index)
	{
		ArgumentEvaluator obj = children[index / partitionSize];
		if (obj == null)
		{
			// A null slot answers with an empty block of this sequence's width rather than null.
			return new CellBlock(null, false, 0, width, 0, 1, ExpressionKind.Array);
		}
		return obj.GetChild(index % partitionSize);
	}

	public ArgumentEvaluator Slice(int column)
	{
		ArgumentEvaluator[] array = new ArgumentEvaluator[children.Length];
		for (int i = 0; i < array.Length; i++)
		{
			if (children[i] != null)
			{
				array[i] = children[i].Slice(column);
			}
		}
		return new PartitionedSequence(array, partitionSize, 1);
	}

	public int MinStart()
	{
		return minStart;
	}

	public int MaxStart()
	{
		return maxStart;
	}

	public int MinWidth()
	{
		return minWidth;
	}

	public int MaxWidth()
	{
		return maxWidth;
	}
}
