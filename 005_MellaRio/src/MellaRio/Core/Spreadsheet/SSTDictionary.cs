using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Written from its callers (no file of the fragment holds it under any name): the workbook's shared
	/// string table. Each string (plain text or a rich-text object) stands once, at the index that the
	/// label cells keep, with a count of the cells that use it. The readers add strings or count an index
	/// again, the cell editors let go of an index, and the writers drop the strings no cell uses before
	/// they write the table.
	/// </summary>
	internal class SSTDictionary
	{
		private readonly XlsWorkbook workbook;
		private readonly List<object> strings = new List<object>();
		private readonly List<int> refCounts = new List<int>();
		private readonly Dictionary<object, int> indexes = new Dictionary<object, int>();

		internal SSTDictionary(XlsWorkbook workbook)
		{
			this.workbook = workbook;
			IndexMap = new Dictionary<int, int>();
		}

		/// <summary>The workbook that owns the table.</summary>
		public XlsWorkbook Workbook
		{
			get { return workbook; }
		}

		/// <summary>Number of entries, used or not.</summary>
		public int Count
		{
			get { return strings.Count; }
		}

		/// <summary>Number of entries that at least one cell uses.</summary>
		public int ActiveCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < refCounts.Count; i++)
				{
					if (refCounts[i] > 0)
						count++;
				}
				return count;
			}
		}

		/// <summary>
		/// Index of an entry of the shared strings part, mapped to the index of the entry it stands for
		/// (only the entries whose two indexes differ).
		/// </summary>
		public Dictionary<int, int> IndexMap { get; set; }

		internal Dictionary<int, int> crq
		{
			get { return IndexMap; }
			set { IndexMap = value; }
		}

		internal Dictionary<int, int> cqo
		{
			get { return IndexMap; }
			set { IndexMap = value; }
		}

		/// <summary>Adds the string unless it stands already, counts one more use of it and returns its index.</summary>
		public int AddIncrease(object key)
		{
			return AddIncrease(key, true);
		}

		/// <summary>Adds the string unless it stands already and returns its index; counts one more use of it when <paramref name="increase"/> is set.</summary>
		public int AddIncrease(object key, bool increase)
		{
			int index;
			if (!indexes.TryGetValue(key, out index))
			{
				index = strings.Count;
				strings.Add(key);
				refCounts.Add(0);
				indexes.Add(key, index);
			}
			if (increase)
				refCounts[index]++;
			return index;
		}

		/// <summary>Counts one more use of the entry at <paramref name="index"/>.</summary>
		public void AddIncrease(int index)
		{
			refCounts[index]++;
		}

		/// <summary>Counts one use less of the entry at <paramref name="index"/>.</summary>
		public void RemoveDecrease(int index)
		{
			if (refCounts[index] > 0)
				refCounts[index]--;
		}

		/// <summary>
		/// Makes room for the <paramref name="count"/> entries of a shared strings part whose text is
		/// kept unread: each index up to count can then be counted by the cells that use it.
		/// </summary>
		public void UpdateRefCounts(int count)
		{
			while (strings.Count < count)
			{
				strings.Add(null);
				refCounts.Add(0);
			}
		}

		/// <summary>The string (text or rich-text object) at <paramref name="index"/>; null for an entry that holds none.</summary>
		public object GetSSTContentByIndex(int index)
		{
			return strings[index];
		}

		/// <summary>
		/// Drops the strings that no cell uses. The entries of used strings keep their index (the cells
		/// hold it): an unused entry in between is emptied, the unused entries at the end are removed.
		/// </summary>
		public void RemoveUnnecessaryStrings()
		{
			for (int i = 0; i < strings.Count; i++)
			{
				object key = strings[i];
				if (refCounts[i] == 0 && key != null)
				{
					int stored;
					if (indexes.TryGetValue(key, out stored) && stored == i)
						indexes.Remove(key);
					strings[i] = null;
				}
			}
			int last = strings.Count - 1;
			while (last >= 0 && refCounts[last] == 0)
			{
				strings.RemoveAt(last);
				refCounts.RemoveAt(last);
				last--;
			}
		}
	}
}
