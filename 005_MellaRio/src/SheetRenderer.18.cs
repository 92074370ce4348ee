/*
 * Fills a list with [row, column] int pairs drawn from the shared context record. CollectSegments
 * walks either the bottom row across columns (byRows) or the start column down rows, and a check
 * on context can make it add nothing. When mode matches the direction, WriteFields supplies bands
 * or groups whose jux values become offsets, and each pair repeats once per offset. When
 * format.aopf() holds, format's fields bound the span, and 255 means a single pair at a fixed
 * edge.
 */
using System.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// Every branch of CollectSegments reads this record, so it has to be set before the call.
	/// </summary>
	private CellRecord14 context;

	/// <summary>
	/// Only Row for the byRows walk, or Column for the other walk, turns on per-offset repetition.
	/// </summary>
	private ContentKind2 mode;

	/// <summary>
	/// Appends to result without clearing it, and reads items only through WriteFields.
	/// </summary>
	private void CollectSegments(ArrayList items, ArrayList result, CellFormat2 format, bool byRows)
	{
		if (byRows)
		{
			if (!context.IsSelected())
			{
				return;
			}
			bool hasOffsets = false;
			ArrayList offsets = new ArrayList();
			if (mode == ContentKind2.Row)
			{
				hasOffsets = true;
				ArrayList bands = new ArrayList();
				ArrayList groups = new ArrayList();
				ArrayList extras = new ArrayList();
				WriteFields(items, bands, groups, extras);
				for (int bandIndex = 0; bandIndex < bands.Count; bandIndex++)
				{
					Band band = (Band)bands[bandIndex];
					for (int itemIndex = 0; itemIndex < band.jux.Count; itemIndex++)
					{
						offsets.Add((int)band.jux[itemIndex]);
					}
				}
			}
			if (format.aopf())
			{
				if (format.aoou == 255)
				{
					if (!hasOffsets)
					{
						result.Add(new int[2]
						{
							context.BottomRow,
							context.ColumnOffset - 1
						});
						return;
					}
					for (int offsetIndex = 0; offsetIndex < offsets.Count; offsetIndex++)
					{
						// Each offset shifts the row: BottomRow 10, Groups().aqtq() 3 and offset 2
						// give 10 - 3 + 1 + 2 = 10.
						result.Add(new int[2]
						{
							context.BottomRow - context.Groups().aqtq() + 1 + (int)offsets[offsetIndex],
							context.ColumnOffset - 1
						});
					}
					return;
				}
				// Inclusive range relative to EndRow: EndRow 4, aoou 1 and aoov 3 give columns 5,
				// 6 and 7.
				for (int column = context.EndRow + format.aoou; column <= context.EndRow + format.aoov; column++)
				{
					if (!hasOffsets)
					{
						result.Add(new int[2]
						{
							context.BottomRow,
							column
						});
						continue;
					}
					for (int offsetIndex = 0; offsetIndex < offsets.Count; offsetIndex++)
					{
						result.Add(new int[2]
						{
							context.BottomRow - context.Groups().aqtq() + 1 + (int)offsets[offsetIndex],
							column
						});
					}
				}
				return;
			}
			// Covers columns EndRow through ColumnOffset - 1, so EndRow 4 and ColumnOffset 8 give
			// 4 to 7; nothing is added when ColumnOffset - 1 is below EndRow.
			for (int step = 0; step <= context.ColumnOffset - 1 - context.EndRow; step++)
			{
				if (!hasOffsets)
				{
					result.Add(new int[2]
					{
						context.BottomRow,
						context.EndRow + step
					});
					continue;
				}
				for (int offsetIndex = 0; offsetIndex < offsets.Count; offsetIndex++)
				{
					result.Add(new int[2]
					{
						context.BottomRow - context.Groups().aqtq() + 1 + (int)offsets[offsetIndex],
						context.EndRow + step
					});
				}
			}
			return;
		}
		if (!context.IsLocked3())
		{
			return;
		}
		bool hasColumnOffsets = false;
		ArrayList columnOffsets = new ArrayList();
		if (mode == ContentKind2.Column)
		{
			hasColumnOffsets = true;
			ArrayList bands = new ArrayList();
			ArrayList groups = new ArrayList();
			ArrayList extras = new ArrayList();
			WriteFields(items, bands, groups, extras);
			for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
			{
				Band band = (Band)groups[groupIndex];
				for (int itemIndex = 0; itemIndex < band.jux.Count; itemIndex++)
				{
					columnOffsets.Add((int)band.jux[itemIndex]);
				}
			}
		}
		// Rows start one past BaseRow, unless Footers().aqtq() is zero, which makes BaseRow the
		// first row.
		int firstRow = context.BaseRow + 1;
		if (context.Footers().aqtq() == 0)
		{
			firstRow = context.BaseRow;
		}
		if (format.aopf())
		{
			if (format.aoos == 255)
			{
				if (!hasColumnOffsets)
				{
					result.Add(new int[2]
					{
						context.BaseIndex - 1,
						context.StartColumn
					});
					return;
				}
				for (int offsetIndex = 0; offsetIndex < columnOffsets.Count; offsetIndex++)
				{
					result.Add(new int[2]
					{
						context.BaseIndex - 1,
						context.StartColumn - context.Groups().aqtq() + 1 + (int)columnOffsets[offsetIndex]
					});
				}
				return;
			}
			for (int row = firstRow + format.aoos; row <= firstRow + format.aoot; row++)
			{
				if (!hasColumnOffsets)
				{
					result.Add(new int[2]
					{
						row,
						context.StartColumn
					});
					continue;
				}
				for (int offsetIndex = 0; offsetIndex < columnOffsets.Count; offsetIndex++)
				{
					result.Add(new int[2]
					{
						row,
						context.StartColumn - context.Groups().aqtq() + 1 + (int)columnOffsets[offsetIndex]
					});
				}
			}
			return;
		}
		// Ends at BaseIndex - 1, the row the 255 case uses, so a firstRow past it adds nothing.
		for (int row = firstRow; row <= context.BaseIndex - 1; row++)
		{
			if (!hasColumnOffsets)
			{
				result.Add(new int[2]
				{
					row,
					context.StartColumn
				});
				continue;
			}
			for (int offsetIndex = 0; offsetIndex < columnOffsets.Count; offsetIndex++)
			{
				result.Add(new int[2]
				{
					row,
					context.StartColumn - context.Groups().aqtq() + 1 + (int)columnOffsets[offsetIndex]
				});
			}
		}
	}
}
