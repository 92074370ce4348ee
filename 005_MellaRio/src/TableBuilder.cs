/*
 * Turns formatted text runs into run tables. One method encodes the positions where fonts change
 * as position/font-index pairs. The other splits overlapping ranges at every boundary into
 * non-overlapping pieces with merged formats, and rewrites the caller's list in place.
 */
using System;
using System.Collections;

internal class TableBuilder
{
	internal static byte[] BuildPageIndex(int defaultFontIndex, string text, CellRange2[] runs, WorkbookContext4 context)
	{
		// Keys are positions where a font takes effect and values are font indexes; a later run
		// overrides earlier ones over the span it covers.
		SortedList sortedList = new SortedList();
		for (int i = 0; i < runs.Length; i++)
		{
			CellRange2 run = runs[i];
			if (run.GetFont() == null)
			{
				continue;
			}
			context.AddFont(run.GetFont());
			// A run ending before the text end must restore a font at its end. With text length
			// 10, default 0, and runs (0,3,font 5) then (2,4,font 7), the first run gives
			// {0:5,3:0}. The second sets 2:7, finds 3 inside its span and moves that font to 6,
			// giving {0:5,2:7,6:0}.
			if (run.GetStart() + run.GetLength() < text.Length)
			{
				sortedList[run.GetStart()] = run.GetFormat().GetFontIndex();
				int index = sortedList.IndexOfKey(run.GetStart());
				if (index == sortedList.Count - 1)
				{
					sortedList[run.GetStart() + run.GetLength()] = defaultFontIndex;
					continue;
				}
				for (int num = index + 1; num < sortedList.Count; num++)
				{
					int key = (int)sortedList.GetKey(num);
					if (key >= run.GetStart() + run.GetLength())
					{
						if (key <= run.GetStart() + run.GetLength())
						{
							break;
						}
						sortedList[run.GetStart() + run.GetLength()] = defaultFontIndex;
					}
					else
					{
						// Entries inside the run are dropped; the last one carries its font to the
						// run's end so it resumes there.
						key = num + 1 < sortedList.Count ? (int)sortedList.GetKey(num + 1) : int.MaxValue;
						if (key > run.GetStart() + run.GetLength())
						{
							int format = (int)sortedList.GetByIndex(num);
							sortedList.RemoveAt(num);
							sortedList[run.GetStart() + run.GetLength()] = format;
							break;
						}
						sortedList.RemoveAt(num);
						num--;
					}
				}
			}
			else
			{
				sortedList[run.GetStart()] = run.GetFormat().GetFontIndex();
				int index = sortedList.IndexOfKey(run.GetStart());
				// A run reaching the text end discards every later change.
				while (sortedList.Count - 1 > index)
				{
					sortedList.RemoveAt(sortedList.Count - 1);
				}
			}
		}
		// Each entry takes 4 bytes: position then font index, each as a ushort.
		byte[] array = new byte[sortedList.Count * 4];
		for (int j = 0; j < sortedList.Count; j++)
		{
			int key = (int)sortedList.GetKey(j);
			int value = (int)sortedList.GetByIndex(j);
			Array.Copy(BitConverter.GetBytes((ushort)key), 0, array, 4 * j, 2);
			Array.Copy(BitConverter.GetBytes((ushort)value), 0, array, 4 * j + 2, 2);
		}
		return array;
	}

	internal static void MergeSortedRanges(ArrayList ranges, int textLength, CellFormat9 defaultFormat, bool isDefault)
	{
		ArrayList boundaries = new ArrayList();
		// The list starts empty, so 0 and textLength are both added unless textLength is 0.
		if (!boundaries.Contains(0))
		{
			boundaries.Add(0);
		}
		if (!boundaries.Contains(textLength))
		{
			boundaries.Add(textLength);
		}
		for (int i = 0; i < ranges.Count; i++)
		{
			CellRange2 range = (CellRange2)ranges[i];
			if (!boundaries.Contains(range.GetStart()))
			{
				boundaries.Add(range.GetStart());
			}
			if (!boundaries.Contains(range.GetStart() + range.GetLength()))
			{
				boundaries.Add(range.GetStart() + range.GetLength());
			}
		}
		boundaries.Sort();
		Hashtable hashtable = new Hashtable();
		ArrayList result = new ArrayList();
		// With text length 10 and one range at 2 of length 3, the boundaries are 0,2,5,10, so
		// [0,2) and [5,10) get default fillers and [2,5) gets a copy of the range.
		for (int j = 0; j < boundaries.Count - 1; j++)
		{
			int start = (int)boundaries[j];
			int end = (int)boundaries[j + 1];
			if (end > start + textLength)
			{
				continue;
			}
			bool covered = false;
			for (int k = 0; k < ranges.Count; k++)
			{
				CellRange2 range = (CellRange2)ranges[k];
				if (start < range.GetStart() || end > range.GetStart() + range.GetLength())
				{
					continue;
				}
				// The first range covering a segment supplies its format, and later ones merge
				// into it.
				if (!hashtable.Contains(start))
				{
					CellRange2 piece = new CellRange2(start, end - start, range.FormatKind, range.IsDefault());
					piece.GetFormat().CopyFrom(range.GetFormat());
					result.Add(piece);
					hashtable[start] = piece;
				}
				else
				{
					((CellRange2)hashtable[start]).GetFormat().MergeFrom(range.GetFormat());
				}
				covered = true;
			}
			if (!covered)
			{
				CellRange2 filler = new CellRange2(start, end - start, defaultFormat.Kind, isDefault);
				filler.SetFormat(defaultFormat);
				result.Add(filler);
			}
		}
		ranges.Clear();
		ranges.AddRange(result);
	}
}
