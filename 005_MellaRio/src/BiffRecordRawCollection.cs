/*
 * Keeps an ordered list of raw BIFF records with typed access on top of CollectionBase, and
 * supplies its own forward-only enumerator. Add, Insert, Remove and the indexer setter go through
 * List, so CollectionBase's validation and change hooks run, while Contains and IndexOf search
 * InnerList directly. Enumerator2 reads the collection live through its indexer, so items added or
 * removed during a pass change what it sees by index.
 */
using System;
using System.Collections;

[CLSCompliant(false)]
internal class BiffRecordRawCollection : CollectionBase
{
	public MellaRio.Core.Parser.Biff_Records.BiffRecordRaw this[int index]
	{
		get
		{
			return (MellaRio.Core.Parser.Biff_Records.BiffRecordRaw)this.List[index];
		}
		set
		{
			this.List[index] = value;
		}
	}

	public int Add(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
	{
		return this.List.Add(record);
	}

	public bool Contains(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
	{
		return this.InnerList.Contains(record);
	}

	public void CopyTo(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] array, int index)
	{
		this.List.CopyTo(array, index);
	}

	public BiffRecordRawCollection.Enumerator2 CreateEnumerator()
	{
		return new BiffRecordRawCollection.Enumerator2(this);
	}

	public int IndexOf(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
	{
		return this.InnerList.IndexOf(record);
	}

	public void Insert(int index, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
	{
		this.List.Insert(index, record);
	}

	public void Remove(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw record)
	{
		this.List.Remove(record);
	}

	internal class Enumerator2 : IEnumerator
	{
		public MellaRio.Core.Parser.Biff_Records.BiffRecordRaw Current
		{
			get
			{
				// A null current means MoveNext has not been called yet, the last call returned
				// false, or Reset ran; reading Current throws in all three cases.
				bool flag = this.current == null;
				if (flag)
				{
					throw new ArgumentException(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
				}
				return this.current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.Current;
			}
		}

		public bool MoveNext()
		{
			// Advances only while another slot remains: with Count 3, index goes from -1 to 0, 1
			// and 2, and at 2 the test 2 < 2 fails.
			bool flag = this.index < this.collection.Count - 1;
			bool result;
			if (flag)
			{
				this.index++;
				this.current = this.collection[this.index];
				result = true;
			}
			else
			{
				// Clearing current makes a later Current read throw instead of returning the last
				// record.
				this.current = null;
				result = false;
			}
			return result;
		}

		public void Reset()
		{
			this.index = -1;
			this.current = null;
		}

		public Enumerator2(BiffRecordRawCollection collection)
		{
			this.collection = collection;
		}

		private BiffRecordRawCollection collection;

		private MellaRio.Core.Parser.Biff_Records.BiffRecordRaw current;

		/// <summary>
		/// Starts before the first item so that the first MoveNext lands on index 0.
		/// </summary>
		private int index = -1;
	}
}
