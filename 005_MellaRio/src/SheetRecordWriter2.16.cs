/*
 * Builds a list of [row, column] int pairs from the fields of atos and the given format, and
 * appends them to segments. It fills rows along one row when byRows and atos.gbs() are both true,
 * fills columns along one column when byRows is false and atos.gbu() is true, and otherwise adds
 * nothing. When atoz matches the branch's LayoutMode, each pair is repeated once for every offset
 * read from CollectRanges, with the position shifted by that offset.
 */
using System.Collections;
using System.Drawing.Drawing2D;

internal partial class SheetRecordWriter2
{
	private void CollectSegments(ArrayList cells, ArrayList segments, ExtendedFormat format, bool byRows)
	{
		// This row branch always returns at its end, so the column branch below never runs after
		// it.
		if (byRows && atos.gbs())
		{
			bool useRanges = false;
			ArrayList offsets = new ArrayList();
			// The offsets are the jtn entries of every CellArray in CollectRanges's first list. If
			// that list is empty, the range mode adds no pairs at all.
			if (atoz == LayoutMode.Rows)
			{
				useRanges = true;
				ArrayList ranges = new ArrayList();
				ArrayList firstUnused = new ArrayList();
				ArrayList secondUnused = new ArrayList();
				CollectRanges(cells, ranges, firstUnused, secondUnused);
				for (int rangeIndex = 0; rangeIndex < ranges.Count; rangeIndex++)
				{
					CellArray range = (CellArray)ranges[rangeIndex];
					for (int item = 0; item < range.jtn.Count; item++)
					{
						offsets.Add((int)range.jtn[item]);
					}
				}
			}

			if (format.IsPivot())
			{
				// A HorizontalAlign of 255 means no span, so only one column, fyr - 1, is used.
				if (format.HorizontalAlign != 255)
				{
					// The bounds are inclusive, from fyn + HorizontalAlign through fyn + aonk. If
					// HorizontalAlign is greater than aonk, nothing is added.
					for (int column = atos.fyn + format.HorizontalAlign; column <= atos.fyn + format.aonk; column++)
					{
						if (!useRanges)
						{
							segments.Add(new int[] { atos.fym, column });
						}
						else
						{
							for (int k = 0; k < offsets.Count; k++)
							{
								// The row is shifted by the offset: with fym 10, aqsf() 2 and
								// offset 0, the row is 9.
								segments.Add(new int[] { atos.fym - atos.gbg().aqsf() + 1 + (int)offsets[k], column });
							}
						}
					}
				}
				else if (!useRanges)
				{
					segments.Add(new int[] { atos.fym, atos.fyr - 1 });
				}
				else
				{
					for (int k = 0; k < offsets.Count; k++)
					{
						segments.Add(new int[] { atos.fym - atos.gbg().aqsf() + 1 + (int)offsets[k], atos.fyr - 1 });
					}
				}
			}
			else
			{
				// The columns run from fyn through fyr - 1. For example, fyn 3 and fyr 6 give
				// columns 3, 4 and 5.
				for (int step = 0; step <= atos.fyr - 1 - atos.fyn; step++)
				{
					if (!useRanges)
					{
						segments.Add(new int[] { atos.fym, atos.fyn + step });
					}
					else
					{
						for (int k = 0; k < offsets.Count; k++)
						{
							segments.Add(new int[] { atos.fym - atos.gbg().aqsf() + 1 + (int)offsets[k], atos.fyn + step });
						}
					}
				}
			}
			return;
		}

		if (byRows || !atos.gbu())
		{
			return;
		}

		bool useColumnRanges = false;
		ArrayList columnOffsets = new ArrayList();
		if (atoz == LayoutMode.Columns)
		{
			useColumnRanges = true;
			ArrayList firstList = new ArrayList();
			ArrayList columnRanges = new ArrayList();
			ArrayList lastList = new ArrayList();
			// Unlike the row branch, this uses CollectRanges's second list for the offsets.
			CollectRanges(cells, firstList, columnRanges, lastList);
			for (int rangeIndex = 0; rangeIndex < columnRanges.Count; rangeIndex++)
			{
				CellArray range = (CellArray)columnRanges[rangeIndex];
				for (int item = 0; item < range.jtn.Count; item++)
				{
					columnOffsets.Add((int)range.jtn[item]);
				}
			}
		}

		// Rows start below fyl unless gbe().aqsf() is 0, in which case fyl itself is included.
		int start = atos.fyl + 1;
		if (atos.gbe().aqsf() == 0)
		{
			start = atos.fyl;
		}

		if (format.IsPivot())
		{
			// A Rotation of 255 means no span, so only row fyq - 1 is used.
			if (format.Rotation != 255)
			{
				for (int row = start + format.Rotation; row <= start + format.aoni; row++)
				{
					if (!useColumnRanges)
					{
						segments.Add(new int[] { row, atos.fyo });
					}
					else
					{
						for (int k = 0; k < columnOffsets.Count; k++)
						{
							segments.Add(new int[] { row, atos.fyo - atos.gbg().aqsf() + 1 + (int)columnOffsets[k] });
						}
					}
				}
			}
			else if (!useColumnRanges)
			{
				segments.Add(new int[] { atos.fyq - 1, atos.fyo });
			}
			else
			{
				for (int k = 0; k < columnOffsets.Count; k++)
				{
					segments.Add(new int[] { atos.fyq - 1, atos.fyo - atos.gbg().aqsf() + 1 + (int)columnOffsets[k] });
				}
			}
		}
		else
		{
			// No pairs are added when start is fyq or greater.
			for (int row = start; row <= atos.fyq - 1; row++)
			{
				if (!useColumnRanges)
				{
					segments.Add(new int[] { row, atos.fyo });
				}
				else
				{
					for (int k = 0; k < columnOffsets.Count; k++)
					{
						segments.Add(new int[] { row, atos.fyo - atos.gbg().aqsf() + 1 + (int)columnOffsets[k] });
					}
				}
			}
		}
	}
}
