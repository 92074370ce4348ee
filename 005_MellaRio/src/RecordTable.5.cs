/*
 * Reads, builds and writes a segmented table that maps 16-bit character codes to indices. The
 * constructor finds a record of type 3 with flag 0 or 1 whose subtable has format 4, and
 * ReadSubtable loads its per-segment arrays. LoadOffsets instead builds the arrays from code and
 * index pairs. FindEntries turns every code of every segment into an entry, and WriteContent
 * writes one record and the subtable in the layout ReadSubtable reads.
 */
using System;

internal class RecordTable : TableBase
{
	internal int ColumnType;

	internal int ColumnFlag;

	internal int ColumnCount;

	internal int EntryCount;

	internal int BucketBase;

	internal int BucketShift;

	internal int OverflowCount;

	internal int[] KeyStarts;

	internal int[] KeyOffsets;

	internal int[] KeyDeltas;

	internal int[] KeySizes;

	internal int[] Lookup;

	private const int SubtableFormat = 4;

	internal const int KindNone = 0;

	internal const int KindShort = 1;

	internal const int KindDense = 3;

	internal const int ModeLegacy = 0;

	internal const int ModeStandard = 1;

	internal const int ErrorCode = 10;

	internal const int TypeFirst = 0;

	internal const int TypeSecond = 1;

	internal const int TypeThird = 2;

	internal const int TypeFourth = 3;

	internal const int StateDone = 25;

	internal const int LocaleId = 1033;

	internal const int LocaleNone = 0;

	/// <summary>
	/// Record offsets count from the table start, so that position is kept. A record that fails the
	/// type, flag or format test is skipped, and the method throws when no record passes.
	/// </summary>
	internal RecordTable(BinaryDataReader A_0)
	{
		int messageId = 18;
		int position = (int)A_0.BaseStream().Position;
		if (A_0.ReadUInt16() != 0)
		{
			throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageId));
		}
		int tableCount = A_0.ReadUInt16();
		for (int i = 0; i < tableCount; i++)
		{
			this.ColumnType = A_0.ReadUInt16();
			this.ColumnFlag = A_0.ReadUInt16();
			int offset = A_0.ReadInt32();
			if (this.ColumnType != 3)
			{
				continue;
			}
			if (this.ColumnFlag != 1 && this.ColumnFlag != 0)
			{
				continue;
			}
			int savedPosition = (int)A_0.BaseStream().Position;
			int subtablePosition = position + offset;
			// If the format word does not match, the stream goes back to the record list so the
			// next record reads correctly; on a match it is rewound so ReadSubtable sees the
			// format again.
			A_0.BaseStream().Position = subtablePosition;
			if (A_0.ReadUInt16() != 4)
			{
				A_0.BaseStream().Position = savedPosition;
				continue;
			}
			A_0.BaseStream().Position = subtablePosition;
			this.ReadSubtable(A_0);
			return;
		}
		throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageId));
	}

	private void ReadSubtable(BinaryDataReader A_0)
	{
		int messageId = 17;
		int position = (int)A_0.BaseStream().Position;
		int format = A_0.ReadUInt16();
		if (format != 4)
		{
			throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageId));
		}
		int length = A_0.ReadUInt16();
		this.ColumnCount = A_0.ReadUInt16();
		this.EntryCount = A_0.ReadUInt16();
		this.BucketBase = A_0.ReadUInt16();
		this.BucketShift = A_0.ReadUInt16();
		this.OverflowCount = A_0.ReadUInt16();
		// EntryCount holds twice the number of segments, so 10 gives five values in each
		// per-segment array.
		int segmentCount = this.EntryCount / 2;
		this.KeyStarts = ReadUInt16Array(A_0, segmentCount);
		// A spare word between the first two arrays is dropped; WriteSubtable writes a zero there.
		A_0.ReadUInt16();
		this.KeyOffsets = ReadUInt16Array(A_0, segmentCount);
		this.KeyDeltas = ReadInt16Array(A_0, segmentCount);
		this.KeySizes = ReadUInt16Array(A_0, segmentCount);
		// Whatever the declared length leaves after the arrays becomes Lookup, two bytes per value
		// and clamped at zero; if four more bytes exist past that end, two further values are
		// read.
		int end = position + length;
		int remaining = end - (int)A_0.BaseStream().Position;
		int lookupCount = remaining / 2;
		if (lookupCount < 0)
		{
			lookupCount = 0;
		}
		if (end + 4 <= A_0.BaseStream().Length)
		{
			lookupCount += 2;
		}
		this.Lookup = ReadUInt16Array(A_0, lookupCount);
	}

	internal CharEntryList FindEntries(KeyTable A_0, string A_1)
	{
		int messageId = ErrorCode;
		CharEntryList list = new CharEntryList();
		int segmentCount = this.KeyStarts.Length;
		A_1.ToLower().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageId));
		for (int i = 0; i < segmentCount; i++)
		{
			// A segment covers codes from its KeyOffsets value up to its KeyStarts value
			// inclusive.
			for (int code = this.KeyOffsets[i]; code <= this.KeyStarts[i]; code++)
			{
				int index;
				if (code == 65535)
				{
					index = 0;
				}
				else
				{
					int rangeOffset = this.KeySizes[i];
					if (rangeOffset == 0)
					{
						// The delta is signed and the sum wraps at 16 bits, so code 65 with delta
						// -29 gives 36.
						index = code + this.KeyDeltas[i] & 65535;
						if (index == 65535)
						{
							index = 0;
						}
					}
					else if (rangeOffset == 65535)
					{
						index = 0;
					}
					else
					{
						// With 4 segments, segment 1, range offset 8 and distance 2, the Lookup
						// index is 4 + 2 - 4 + 1 = 3.
						int distance = code - this.KeyOffsets[i];
						int lookupIndex = this.KeySizes[i] / 2 + distance - segmentCount + i;
						if (lookupIndex < 0 || lookupIndex >= this.Lookup.Length)
						{
							index = 0;
						}
						else
						{
							index = this.Lookup[lookupIndex];
							if (index != 0)
							{
								index = index + this.KeyDeltas[i] & 65535;
							}
						}
					}
				}
				KeyInfo info = A_0.GetInfo(index);
				long value = code;
				// With fewer than 255 infos, codes above 61440 keep only their low 12 bits, so
				// 61505 becomes 65.
				if (A_0.Entries.Length < 255 && code > 61440 && code != 65535)
				{
					value &= 4095L;
				}
				CharEntry entry = new CharEntry((char)value, index, info.Width, info.Height);
				list.Add(entry);
				if (entry.Flags() == 0)
				{
					list.AddMapped(entry);
				}
			}
		}
		return list;
	}

	internal void LoadOffsets(IndecydaRel A_0)
	{
		int messageId = 14;
		// The list must end with code 65535 and index 0, or the method throws before any field
		// changes.
		int last = A_0.Count() - 1;
		if (A_0.GetCode(last) != 65535)
		{
			throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageId));
		}
		if ((int)A_0.GetIndex(last) != 0)
		{
			throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", messageId));
		}
		int count = A_0.Count();
		this.EntryCount = count * 2;
		// BucketBase is twice the largest power of two not above count, BucketShift is one less
		// than its base-two log, and OverflowCount is the rest of EntryCount; count 5 gives 8, 2
		// and 2.
		this.BucketBase = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2.0));
		this.BucketShift = (int)(Math.Log(this.BucketBase / 2.0) / Math.Log(2.0));
		this.OverflowCount = 2 * count - this.BucketBase;
		this.KeyStarts = new int[count];
		this.KeyOffsets = new int[count];
		this.KeyDeltas = new int[count];
		this.KeySizes = new int[count];
		this.Lookup = new int[0];
		for (int i = 0; i < A_0.Count(); i++)
		{
			int code = A_0.GetCode(i);
			int index = (int)A_0.GetIndex(i);
			// Each pair becomes a one-code segment whose delta reaches the index directly, with a
			// zero range offset, so Lookup stays empty.
			this.KeyStarts[i] = code;
			this.KeyOffsets[i] = code;
			this.KeyDeltas[i] = index - code;
		}
	}

	internal override void WriteContent(OutputWriter A_0)
	{
		A_0.Write(0);
		A_0.Write(1);
		A_0.Write(this.ColumnType);
		A_0.Write(this.ColumnFlag);
		A_0.Write(12u);
		this.WriteSubtable(A_0);
	}

	private void WriteSubtable(OutputWriter A_0)
	{
		_ = A_0.BaseStream().Position;
		A_0.Write(4);
		// The four per-segment arrays total EntryCount times four bytes, and Lookup adds two bytes
		// per value; count 5 with an empty Lookup gives 56.
		int length = 16 + this.EntryCount * 4 + this.Lookup.Length * 2;
		A_0.Write(length);
		A_0.Write(this.ColumnCount);
		A_0.Write(this.EntryCount);
		A_0.Write(this.BucketBase);
		A_0.Write(this.BucketShift);
		A_0.Write(this.OverflowCount);
		WriteArray(this.KeyStarts, A_0);
		A_0.Write(0);
		WriteArray(this.KeyOffsets, A_0);
		WriteArray(this.KeyDeltas, A_0);
		WriteArray(this.KeySizes, A_0);
		WriteArray(this.Lookup, A_0);
	}

	private static int[] ReadUInt16Array(BinaryDataReader A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < A_1; i++)
		{
			array[i] = A_0.ReadUInt16();
		}
		return array;
	}

	private static int[] ReadInt16Array(BinaryDataReader A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < A_1; i++)
		{
			array[i] = A_0.ReadInt16();
		}
		return array;
	}

	private static void WriteArray(int[] A_0, OutputWriter A_1)
	{
		int[] array = A_0;
		for (int i = 0; i < array.Length; i++)
		{
			int value = array[i];
			A_1.Write(value);
		}
	}
}
