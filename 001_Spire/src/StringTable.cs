/*
 * Keeps a table of entries in a SortedList keyed by uint and reads it from, or writes it to, a
 * binary layout. The layout is a header (total size, entry count), then a table of key/offset
 * pairs, then the entry bytes. Key 0 holds a KeyIndex mapping names to keys, key 1 holds an
 * EncodedBlob whose decoded value sets the code page, and entries added by name get keys from 2
 * upward. The stream constructor loads the raw blobs, then reads the code page, then parses the
 * index with that code page. GetEntryByName, SetEntry and RemoveEntry resolve names through the
 * index map.
 */
using System;
using System.Collections;
using System.IO;
using Spire.Presentation.Collections;

internal partial class StringTable
{
	internal ushort CodePage
	{
		get
		{
			return this.codePage;
		}
	}

	internal SortedList Entries
	{
		get
		{
			return this.entries;
		}
	}

	internal KeyIndex Index
	{
		get
		{
			return this.index;
		}
	}

	internal uint NextKey
	{
		get
		{
			// SortedList keeps keys ascending, so the last key is the largest; this needs at least
			// one entry to exist.
			return (uint)this.entries.GetKey(this.entries.Count - 1) + 1U;
		}
	}

	/// <summary>
	/// Builds the default layout: the index at key 0, a code-page blob at key 1, and a ValueHolder
	/// at key 2 that the index maps under PrimaryKey.
	/// </summary>
	internal StringTable()
	{
		this.index = new KeyIndex();
		this.entries[0U] = this.index;
		this.codePage = 1200;
		this.entries[1U] = new EncodedBlob((short)this.codePage);
		this.index.Map()[StringTable.PrimaryKey] = 2U;
		this.valueHolder = new ValueHolder();
		this.entries[2U] = this.valueHolder;
	}

	internal void ResetIndex()
	{
		// Replaces the index with an empty one and stores it at key 0, so all existing name-to-key
		// mappings are dropped.
		this.index = new KeyIndex();
		this.entries[0U] = this.index;
	}

	/// <summary>
	/// A_1 is the table's start offset in the stream; every entry offset read below is relative to
	/// it.
	/// </summary>
	internal StringTable(Stream A_0, uint A_1, int A_2)
	{
		int row = 4;
		A_0.Seek((long)((ulong)A_1), SeekOrigin.Begin);
		BinaryReader binaryReader = new BinaryReader(A_0);
		uint num = binaryReader.ReadUInt32();
		uint num2 = binaryReader.ReadUInt32();
		bool flag = (num & 4369U) == 0U && (num & 286326784U) != 0U;
		if (flag)
		{
			throw new CorruptFileException(TextLineFormatCollection.b("", row));
		}
		bool flag2 = (num2 & 4369U) == 0U && (num2 & 286326784U) != 0U;
		if (flag2)
		{
			throw new CorruptFileException(TextLineFormatCollection.b("", row));
		}
		// Count times 8 is the size of the key/offset table; it is computed in ulong so a large
		// count cannot overflow before being compared with the bytes left.
		bool flag3 = (ulong)num2 * 8UL > (ulong)Math.Max(0L, A_0.Length - A_0.Position);
		if (flag3)
		{
			throw new CorruptFileException(TextLineFormatCollection.b("", row));
		}
		SortedList sortedList = new SortedList();
		SortedList sortedList2 = new SortedList();
		int i = 0;
		while ((long)i < (long)((ulong)num2))
		{
			uint num3 = binaryReader.ReadUInt32();
			uint num4 = binaryReader.ReadUInt32();
			// The pairs are stored by offset so that sorting by offset gives each entry's extent;
			// if two pairs share an offset, the later pair replaces the earlier one.
			sortedList[num4] = num3;
			i++;
		}
		int j = 0;
		while (j < sortedList.Count)
		{
			uint num5 = (uint)sortedList.GetKey(j);
			uint num6 = (uint)sortedList[num5];
			// Each size is the gap to the next offset, and the last size is the total size minus
			// its offset. For example, offsets 24 and 40 with a total of 60 give sizes 16 and 20.
			bool flag4 = j + 1 >= sortedList.Count;
			if (flag4)
			{
				if (num5 > num)
				{
					throw new CorruptFileException(TextLineFormatCollection.b("", row));
				}
				uint num7 = num - num5;
				sortedList2[num6] = num7;
			}
			else
			{
				uint num8 = (uint)sortedList.GetKey(j + 1) - num5;
				sortedList2[num6] = num8;
			}
			j++;
		}
		IDictionaryEnumerator dictionaryEnumerator = sortedList.GetEnumerator();
		try
		{
			while (dictionaryEnumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)dictionaryEnumerator.Current;
				uint num9 = (uint)dictionaryEntry.Key;
				uint num10 = (uint)dictionaryEntry.Value;
				uint num11 = (uint)sortedList2[num10];
				A_0.Seek((long)A_1 + (long)num9, SeekOrigin.Begin);
				byte[] rc = binaryReader.ReadBytes(StringTable.AvailableLength(A_0, num11));
				// Key 0 is skipped here because the index can only be parsed once the code page
				// from key 1 is known.
				bool flag5 = num10 != 0U;
				if (flag5)
				{
					this.entries[num10] = new EncodedBlob(rc);
				}
			}
		}
		finally
		{
			IDisposable disposable = dictionaryEnumerator as IDisposable;
			bool flag6 = disposable != null;
			if (flag6)
			{
				disposable.Dispose();
			}
		}
		bool flag7 = this.entries[1U] != null;
		ushort src;
		if (flag7)
		{
			src = (ushort)((short)EncodedBlob.Decode((EncodedBlob)this.entries[1U], 0));
		}
		else
		{
			// Without a key-1 entry, the code page stays at 1252.
			src = 1252;
		}
		this.codePage = src;
		IDictionaryEnumerator dictionaryEnumerator2 = sortedList.GetEnumerator();
		try
		{
			while (dictionaryEnumerator2.MoveNext())
			{
				DictionaryEntry dictionaryEntry2 = (DictionaryEntry)dictionaryEnumerator2.Current;
				uint num13 = (uint)dictionaryEntry2.Value;
				bool flag8 = num13 == 0U;
				if (flag8)
				{
					uint num12 = (uint)dictionaryEntry2.Key;
					uint num14 = (uint)sortedList2[num13];
					A_0.Seek((long)A_1 + (long)num12, SeekOrigin.Begin);
					byte[] img = binaryReader.ReadBytes(StringTable.AvailableLength(A_0, num14));
					this.index = new KeyIndex(img, this.codePage);
					this.entries[num13] = this.index;
				}
			}
		}
		finally
		{
			IDisposable disposable2 = dictionaryEnumerator2 as IDisposable;
			bool flag8b = disposable2 != null;
			if (flag8b)
			{
				disposable2.Dispose();
			}
		}
		// A_2 equal to 1 replaces the blob that PrimaryKey names with a ValueHolder built from it.
		bool flag9 = A_2 == 1 && this.index != null;
		if (flag9)
		{
			object obj = this.index.Map()[StringTable.PrimaryKey];
			bool flag10 = obj != null;
			if (flag10)
			{
				uint num15 = (uint)obj;
				EncodedBlob rc2 = (EncodedBlob)this.entries[num15];
				this.valueHolder = new ValueHolder(rc2);
				this.entries[num15] = this.valueHolder;
			}
		}
	}

	/// <summary>
	/// Clamps a requested length to the bytes left and to int.MaxValue; for example, size 100 with
	/// 30 bytes left gives 30.
	/// </summary>
	private static int AvailableLength(Stream s, uint size)
	{
		long remaining = Math.Max(0L, s.Length - s.Position);
		return (int)Math.Min((long)size, Math.Min(remaining, (long)int.MaxValue));
	}

	internal byte[] ToBytes()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		// The header and key/offset table are written as zeros first and filled in after the entry
		// sizes are known.
		binaryWriter.Write(0U);
		binaryWriter.Write(0U);
		int count = this.entries.Count;
		binaryWriter.Write(new byte[count * 8]);
		int[] array = new int[count];
		int num = 0;
		IEnumerator enumerator = this.entries.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				byte[] array2 = ((IBinaryItem)((DictionaryEntry)enumerator.Current).Value).ToBytes();
				binaryWriter.Write(array2);
				array[num++] = array2.Length;
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			bool flag = disposable != null;
			if (flag)
			{
				disposable.Dispose();
			}
		}
		memoryStream.Seek(0L, SeekOrigin.Begin);
		binaryWriter.Write((uint)memoryStream.Length);
		binaryWriter.Write((uint)count);
		// The first entry starts right after the header and table. With two entries of 10 and 6
		// bytes, the offsets are 24 and 34 and the total written is 40.
		uint num2 = (uint)(8 + count * 8);
		num = 0;
		IEnumerator enumerator2 = this.entries.GetEnumerator();
		try
		{
			while (enumerator2.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator2.Current;
				uint num3 = (uint)dictionaryEntry.Key;
				binaryWriter.Write(num3);
				binaryWriter.Write(num2);
				num2 += (uint)array[num++];
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator2 as IDisposable;
			bool flag2 = disposable2 != null;
			if (flag2)
			{
				disposable2.Dispose();
			}
		}
		binaryWriter.Close();
		return memoryStream.ToArray();
	}

	internal object GetEntry(uint A_0)
	{
		object obj = this.entries[A_0];
		bool flag = obj != null;
		object result;
		if (flag)
		{
			bool flag2 = obj is EncodedBlob;
			if (flag2)
			{
				EncodedBlob a = (EncodedBlob)obj;
				// Blobs are decoded with the current code page; other stored objects are returned
				// as they are.
				result = EncodedBlob.Decode(a, (int)this.codePage);
			}
			else
			{
				result = obj;
			}
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal object GetEntryByName(string A_0)
	{
		bool flag = this.index != null && this.index.Map().Contains(A_0);
		object result;
		if (flag)
		{
			uint num = (uint)this.index.Map()[A_0];
			result = this.GetEntry(num);
		}
		else
		{
			result = null;
		}
		return result;
	}

	internal void SetEntry(string A_0, object A_1)
	{
		bool flag = this.index == null;
		if (flag)
		{
			this.ResetIndex();
		}
		bool flag2 = !this.index.Map().Contains(A_0);
		if (flag2)
		{
			// A new name takes the smallest unused key from 2 upward, so keys freed by RemoveEntry
			// are reused.
			uint num = 2U;
			while (this.entries.ContainsKey(num))
			{
				num += 1U;
			}
			this.index.Map().Add(A_0, num);
			this.entries.Add(num, A_1);
		}
		else
		{
			uint num2 = (uint)this.index.Map()[A_0];
			this.entries[num2] = A_1;
		}
	}

	internal void RemoveEntry(string A_0)
	{
		bool flag = this.index != null && this.index.Map().Contains(A_0);
		if (flag)
		{
			uint key = (uint)this.index.Map()[A_0];
			this.index.Map().Remove(A_0);
			this.entries.Remove(key);
		}
	}

	static StringTable()
	{
		int row = 9;
		StringTable.PrimaryKey = TextLineFormatCollection.b("", row);
		StringTable.SecondaryKey = TextLineFormatCollection.b("", row);
	}

	internal static string PrimaryKey;

	internal static string SecondaryKey;

	private KeyIndex index;

	private readonly ValueHolder valueHolder;

	private readonly SortedList entries = new SortedList();

	private readonly ushort codePage = 1252;
}
