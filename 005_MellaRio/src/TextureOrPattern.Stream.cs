using System;
using System.Collections;

/// <summary>
/// Builds run tables for formatted cell text.
/// </summary>
internal class RangeTableBuilder
{
	/// <summary>
	/// Converts the list of text runs to a byte array of offset and format pairs.
	/// </summary>
	/// <param name="defaultIndex">Format value written where a run ends</param>
	/// <param name="text">Text to apply the runs to</param>
	/// <param name="runs">List of text runs</param>
	/// <param name="workbook">Workbook that receives the run formats</param>
	/// <returns>Offset and format pairs as byte collection</returns>
	internal static byte[] BuildOffsetTable(int defaultIndex, string text, CellRecord[] runs, Workbook3 workbook)
	{
		int index = 0;
		// Keyed by text offset, so entries stay in offset order and a later run replaces the
		// format of an earlier run that starts at the same offset.
		SortedList sortedList = new SortedList();
		for (int i = 0; i < runs.Length; i++)
		{
			CellRecord run = runs[i];
			if (run.method_7() != null)
			{
				workbook.method_115(run.method_7());
				// A run that reaches the end of the text hides every later boundary, so all keys
				// after its start are removed.
				if (run.method_2() + run.method_3() >= text.Length)
				{
					sortedList[run.method_2()] = run.method_6().method_56();
					index = sortedList.IndexOfKey(run.method_2());
					while (sortedList.Count - 1 > index)
					{
						sortedList.RemoveAt(sortedList.Count - 1);
					}
				}
				else
				{
					sortedList[run.method_2()] = run.method_6().method_56();
					index = sortedList.IndexOfKey(run.method_2());
					if (index != sortedList.Count - 1)
					{
						for (int j = index + 1; j < sortedList.Count; j++)
						{
							int key = (int)sortedList.GetKey(j);
							if (key < run.method_2() + run.method_3())
							{
								key = j + 1 < sortedList.Count ? (int)sortedList.GetKey(j + 1) : int.MaxValue;
								if (key <= run.method_2() + run.method_3())
								{
									sortedList.RemoveAt(j);
									j--;
									continue;
								}
								int format = (int)sortedList.GetByIndex(j);
								sortedList.RemoveAt(j);
								sortedList[run.method_2() + run.method_3()] = format;
								break;
							}
							if (key <= run.method_2() + run.method_3())
							{
								break;
							}
							sortedList[run.method_2() + run.method_3()] = defaultIndex;
						}
					}
					else
					{
						// This run is the last entry, so its end offset gets defaultIndex and the
						// text after it returns to the default format.
						sortedList[run.method_2() + run.method_3()] = defaultIndex;
					}
				}
			}
		}
		// Each entry is four bytes: the offset, then the format index, each cut to ushort in
		// BitConverter byte order.
		byte[] array = new byte[sortedList.Count * 4];
		for (int i = 0; i < sortedList.Count; i++)
		{
			index = (int)sortedList.GetKey(i);
			int value = (int)sortedList.GetByIndex(i);
			Array.Copy(BitConverter.GetBytes((ushort)index), 0, array, 4 * i, 2);
			Array.Copy(BitConverter.GetBytes((ushort)value), 0, array, 4 * i + 2, 2);
		}
		return array;
	}

	/// <summary>
	/// Break the properties to run wise.
	/// </summary>
	/// <param name="runs">List of text runs</param>
	/// <param name="length">Length of the string</param>
	/// <param name="baseFont">Format used where no run applies</param>
	/// <param name="flag">Flag passed to the runs created from the base format</param>
	internal static void MergeRuns(ArrayList runs, int length, FontRecord baseFont, bool flag)
	{
		// Every run start and end, plus 0 and length, sorted, splits the text into segments that
		// no run boundary crosses. Example: runs [0,5) and [3,8) with length 10 give 0,3,5,8,10.
		ArrayList boundaries = new ArrayList();
		if (!boundaries.Contains(0))
		{
			boundaries.Add(0);
		}
		if (!boundaries.Contains(length))
		{
			boundaries.Add(length);
		}
		CellRecord run;
		for (int i = 0; i < runs.Count; i++)
		{
			run = (CellRecord)runs[i];
			if (!boundaries.Contains(run.method_2()))
			{
				boundaries.Add(run.method_2());
			}
			if (!boundaries.Contains(run.method_2() + run.method_3()))
			{
				boundaries.Add(run.method_2() + run.method_3());
			}
		}
		boundaries.Sort();
		Hashtable runsByStart = new Hashtable();
		ArrayList mergedRuns = new ArrayList();
		for (int index = 0; index < boundaries.Count - 1; index++)
		{
			int start = (int)boundaries[index];
			int end = (int)boundaries[index + 1];
			if (end <= start + length)
			{
				run = null;
				bool covered = false;
				for (int i = 0; i < runs.Count; i++)
				{
					run = (CellRecord)runs[i];
					// A run either covers a whole segment or misses it. The first covering run
					// creates the merged run, and later ones are passed to method_72 on it.
					if (start >= run.method_2() && end <= run.method_2() + run.method_3())
					{
						if (runsByStart.Contains(start))
						{
							((CellRecord)runsByStart[start]).method_6().method_72(run.method_6());
						}
						else
						{
							CellRecord merged = new CellRecord(start, end - start, run.class1584_0, run.method_0());
							merged.method_6().method_55(run.method_6());
							mergedRuns.Add(merged);
							runsByStart[start] = merged;
						}
						covered = true;
					}
				}
				// Segments that no run covers get a baseFont run, so text outside every run still
				// has a format.
				if (!covered)
				{
					run = new CellRecord(start, end - start, baseFont.class1584_0, flag);
					run.method_8(baseFont);
					mergedRuns.Add(run);
				}
			}
		}
		// Filled in place so the caller's list holds the merged runs, ordered by start.
		runs.Clear();
		runs.AddRange(mergedRuns);
	}
}
