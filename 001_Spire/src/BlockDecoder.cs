/*
 * Decodes a count-prefixed list of entries from a binary record. Each entry has two 32-bit flag
 * words, and each word is followed by the 16-bit or 32-bit fields whose bits are set. The
 * constructor copies the record's bytes into Data and parses them into Entries. In the layout
 * below version 5, a field absent from an entry is taken from the entry before it, and the first
 * entry uses its own field order. RemapReferences walks the same layout over Data and rewrites
 * index fields in place, so its skipping must match Parse step for step. WriteTo emits Data as it
 * is, so edits made to Entries objects do not reach the output; only those in-place rewrites do.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

internal class BlockDecoder : BinaryBlock
{
	/// <summary>
	/// Set when Parse hits an exception. Entries then holds only the entries decoded before it, and
	/// RemapReferences leaves Data untouched.
	/// </summary>
	internal bool HasFailed;

	/// <summary>
	/// Decoded ObjectRecord2 items in stream order. Parse reads Entries[i - 1] as the inheritance
	/// source, which relies on each finished entry being appended before the next one starts.
	/// </summary>
	internal ArrayList Entries = new ArrayList();

	/// <summary>
	/// Record kind used by the parameterless constructor and returned by GetRecordType.
	/// </summary>
	internal const int DefaultKind = 4003;

	/// <summary>
	/// Creates a decoder of the default kind and parses nothing, so Entries stays empty.
	/// </summary>
	internal BlockDecoder()
	{
		RecordType = 4003;
	}

	internal BlockDecoder(object item, int id, int offset, int length, byte[] data, short version)
	{
		RecordType = id;
		Parent = item;
		// Only the bits above the low four are kept. For example, a raw value of 0x50 gives 5,
		// which selects the newer layout in both Parse and RemapReferences.
		Version = (short)(version >> 4);
		Length = length;
		Data = new byte[length];
		// Data holds its own copy of just this record's bytes starting at index 0. This is why
		// RemapReferences walks from 0 while Parse walks the caller's buffer from offset.
		Array.Copy(data, offset, Data, 0, length);
		Parse(data, offset, length);
	}

	/// <summary>
	/// Reads the entry count, then decodes each entry's state word and defaults word along with the
	/// fields they flag. Any exception, such as a read past the end, is logged, sets HasFailed and
	/// stops the whole parse, keeping the entries already added.
	/// </summary>
	protected override void Parse(byte[] data, int offset, int length)
	{
		short num = 0;
		int offset2 = offset;
		// A 16-bit count; zero or a negative value gives no entries.
		num = BinaryIO.ReadInt16(data, offset2);
		offset2 += 2;
		for (int i = 0; i < num; i++)
		{
			ObjectRecord2 entry = new ObjectRecord2();
			ObjectRecord2 previous = null;
			// Inheritance only applies in the older layout. From version 5 on, previous stays
			// null, so a field that is not stored keeps the new object's default.
			if (i > 0 && Version < 5)
			{
				previous = (ObjectRecord2)Entries[i - 1];
			}
			try
			{
				if (Version >= 5)
				{
					// The newer layout puts two bytes before each entry's flag word; they are
					// skipped, not decoded.
					offset2 += 2;
				}
				entry.State.Revision = (uint)BinaryIO.ReadInt32(data, offset2);
				offset2 += 4;
				// Any of the low four bits flags a stored Marker. When all four are clear, those
				// bits and the Marker are copied from the previous entry.
				if ((entry.State.Revision & 15u) != 0)
				{
					entry.State.Marker = (ushort)BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.State.Revision |= previous.State.Revision & 15u;
					entry.State.Marker = previous.State.Marker;
				}
				if ((entry.State.Revision & 128u) != 0)
				{
					entry.State.FirstIndex = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.State.FirstIndex = previous.State.FirstIndex;
					// An inherited field gets its flag bit set, so Revision describes every field
					// the entry now carries, not only those stored in the bytes.
					entry.State.Revision |= 128u;
				}
				if ((entry.State.Revision & 16u) != 0)
				{
					entry.State.SecondIndex = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.State.SecondIndex = previous.State.SecondIndex;
					entry.State.Revision |= 16u;
				}
				if ((entry.State.Revision & 64u) != 0)
				{
					entry.State.ThirdIndex = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.State.ThirdIndex = previous.State.ThirdIndex;
					entry.State.Revision |= 64u;
				}
				if ((entry.State.Revision & 32u) != 0)
				{
					// A 32-bit style word. All ones means automatic, with black and thickness 3.
					// Otherwise, the top byte selects either a color in the low 24 bits or a
					// thickness.
					uint num3 = (uint)BinaryIO.ReadInt32(data, offset2);
					entry.State.Stamp = num3;
					offset2 += 4;
					if (num3 == uint.MaxValue)
					{
						entry.State.AccentColor = Color.Black;
						entry.State.Thickness = 3;
						entry.State.IsAutomatic = true;
					}
					else
					{
						entry.State.IsAutomatic = false;
						entry.State.Thickness = -1;
						// A top byte of 0xFE or 0xFF marks a color in the low 24 bits; the
						// all-ones word was already handled above. For example, 0xFE00FF00 passes
						// 0x00FF00 to ToColor.
						if ((num3 & 0xFE000000u) == 0xFE000000u)
						{
							entry.State.AccentColor = ErrorLogger.ToColor(num3 & 0xFFFFFFu);
						}
						else
						{
							byte b = (byte)(num3 >> 24);
							// For example, 0x08000123 has top byte 0x08 with bit 3 set, so
							// Thickness is 0x0123, which is 291. A word of 0x05000000 gives
							// Thickness 5.
							entry.State.Thickness = ((b & 8) != 0) ? (int)(num3 & 0xFFFFu) : b;
							entry.State.AccentColor = Color.Black;
						}
					}
				}
				else if (previous != null)
				{
					entry.State.AccentColor = previous.State.AccentColor;
					entry.State.Thickness = previous.State.Thickness;
					entry.State.IsAutomatic = previous.State.IsAutomatic;
					entry.State.Revision |= 32u;
				}
				// The first entry of an older-layout record has its own field order: any bit in
				// 0x0F00 flags MinRow, and Level and a counted list appear. Every later entry, and
				// every entry in the newer layout, takes the else branch.
				if (i == 0 && Version < 5)
				{
					if ((entry.State.Revision & 0xF00u) != 0)
					{
						entry.State.MinRow = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					if ((entry.State.Revision & 4096u) != 0)
					{
						entry.State.MinColumn = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					if ((entry.State.Revision & 8192u) != 0)
					{
						entry.State.MaxRow = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					if ((entry.State.Revision & 16384u) != 0)
					{
						entry.State.MaxColumn = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					if ((entry.State.Revision & 32768u) != 0)
					{
						entry.State.CurrentRow = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					if ((entry.State.Revision & 65536u) != 0)
					{
						entry.State.CurrentColumn = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					if ((entry.State.Revision & 131072u) != 0)
					{
						entry.State.Level = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					if ((entry.State.Revision & 2097152u) != 0)
					{
						// A counted list of 4-byte items is stepped over without being stored. For
						// example, a count of 3 advances 2 + 12 bytes, and a negative count
						// advances only the 2.
						short count = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
						for (int j = 0; j < count; j++)
						{
							offset2 += 4;
						}
					}
					if ((entry.State.Revision & 262144u) != 0)
					{
						offset2 += 2;
					}
					if ((entry.State.Revision & 524288u) != 0)
					{
						// One 16-bit word packs three edge flags in bits 0, 1 and 2. For example,
						// 5 gives LeftEdge 1, TopEdge 0 and RightEdge 1.
						short num2 = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
						entry.State.LeftEdge = (short)(num2 & 1);
						entry.State.TopEdge = (short)((num2 >> 1) & 1);
						entry.State.RightEdge = (short)((num2 >> 2) & 1);
					}
					if ((entry.State.Revision & 1048576u) != 0)
					{
						entry.State.Tag = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
				}
				else
				{
					if ((entry.State.Revision & 2048u) != 0)
					{
						entry.State.MinRow = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					else if (previous != null)
					{
						entry.State.MinRow = previous.State.MinRow;
						entry.State.Revision |= 2048u;
					}
					if ((entry.State.Revision & 4096u) != 0)
					{
						entry.State.MinColumn = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					else if (previous != null)
					{
						entry.State.MinColumn = previous.State.MinColumn;
						entry.State.Revision |= 4096u;
					}
					if ((entry.State.Revision & 8192u) != 0)
					{
						entry.State.MaxRow = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					else if (previous != null)
					{
						entry.State.MaxRow = previous.State.MaxRow;
						entry.State.Revision |= 8192u;
					}
					if ((entry.State.Revision & 16384u) != 0)
					{
						entry.State.MaxColumn = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					else if (previous != null)
					{
						entry.State.MaxColumn = previous.State.MaxColumn;
						entry.State.Revision |= 16384u;
					}
					// Some flagged 2-byte fields are only skipped. They must still be stepped over
					// so that later fields line up.
					if ((entry.State.Revision & 32768u) != 0)
					{
						offset2 += 2;
					}
					if ((entry.State.Revision & 256u) != 0)
					{
						entry.State.CurrentRow = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					else if (previous != null)
					{
						entry.State.CurrentRow = previous.State.CurrentRow;
						entry.State.Revision |= 256u;
					}
					if ((entry.State.Revision & 512u) != 0)
					{
						offset2 += 2;
					}
					if ((entry.State.Revision & 1024u) != 0)
					{
						entry.State.CurrentColumn = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					else if (previous != null)
					{
						entry.State.CurrentColumn = previous.State.CurrentColumn;
						entry.State.Revision |= 1024u;
					}
					if ((entry.State.Revision & 65536u) != 0)
					{
						offset2 += 2;
					}
					// Bits 0x20000, 0x40000 and 0x80000 (917504 together) share one 16-bit word,
					// and each set bit decides which edge flag is taken from it. For example, with
					// only 0x40000 set, just TopEdge is read.
					if ((entry.State.Revision & 917504u) != 0)
					{
						short num2 = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
						if ((entry.State.Revision & 131072u) != 0)
						{
							entry.State.LeftEdge = (short)(num2 & 1);
						}
						if ((entry.State.Revision & 262144u) != 0)
						{
							entry.State.TopEdge = (short)((num2 >> 1) & 1);
						}
						if ((entry.State.Revision & 524288u) != 0)
						{
							entry.State.RightEdge = (short)((num2 >> 2) & 1);
						}
					}
					else if (previous != null)
					{
						entry.State.LeftEdge = previous.State.LeftEdge;
						entry.State.TopEdge = previous.State.TopEdge;
						entry.State.RightEdge = previous.State.RightEdge;
						// All three edge values are copied, but only the edge bits the previous
						// entry had are added to Revision.
						entry.State.Revision |= previous.State.Revision & 917504u;
					}
					if ((entry.State.Revision & 1048576u) != 0)
					{
						short count = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
						for (int j = 0; j < count; j++)
						{
							offset2 += 4;
						}
					}
					if ((entry.State.Revision & 2097152u) != 0)
					{
						entry.State.Tag = BinaryIO.ReadInt16(data, offset2);
						offset2 += 2;
					}
					else if (previous != null)
					{
						entry.State.Tag = previous.State.Tag;
						entry.State.Revision |= 2097152u;
					}
				}
				// Each set bit from bit 22 upward stands for one more 2-byte field to skip. For
				// example, Revision >> 22 equal to 0b101 skips 4 bytes.
				uint num5 = entry.State.Revision >> 22;
				while (num5 > 0)
				{
					if ((num5 & 1u) != 0)
					{
						offset2 += 2;
					}
					num5 >>= 1;
				}
				// The second flag word follows the state fields and governs the defaults part of
				// the entry with its own bit layout.
				entry.Defaults.Serial = (uint)BinaryIO.ReadInt32(data, offset2);
				offset2 += 4;
				// Any of the low 16 bits set means a Code value is stored and marks the entry not
				// active. Otherwise both values come from the previous entry.
				if ((entry.Defaults.Serial & 0xFFFFu) != 0)
				{
					entry.Defaults.IsActive = false;
					entry.Defaults.Code = (ushort)BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.Defaults.IsActive = previous.Defaults.IsActive;
					entry.Defaults.Code = previous.Defaults.Code;
					entry.Defaults.Serial |= previous.Defaults.Serial & 0xFFFFu;
				}
				if ((entry.Defaults.Serial & 0x10000u) != 0)
				{
					entry.Defaults.HeadIndex = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.Defaults.HeadIndex = previous.Defaults.HeadIndex;
					entry.Defaults.Serial |= 0x10000u;
				}
				if ((entry.Defaults.Serial & 0x200000u) != 0)
				{
					entry.Defaults.BodyIndex = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.Defaults.BodyIndex = previous.Defaults.BodyIndex;
					entry.Defaults.Serial |= 0x200000u;
				}
				if ((entry.Defaults.Serial & 0x400000u) != 0)
				{
					entry.Defaults.LeftBound = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.Defaults.LeftBound = previous.Defaults.LeftBound;
					entry.Defaults.Serial |= 0x400000u;
				}
				if ((entry.Defaults.Serial & 0x800000u) != 0)
				{
					entry.Defaults.RightBound = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.Defaults.RightBound = previous.Defaults.RightBound;
					entry.Defaults.Serial |= 0x800000u;
				}
				if ((entry.Defaults.Serial & 0x20000u) != 0)
				{
					entry.Defaults.TailIndex = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.Defaults.TailIndex = previous.Defaults.TailIndex;
					entry.Defaults.Serial |= 0x20000u;
				}
				if ((entry.Defaults.Serial & 0x40000u) != 0)
				{
					// Decoded like the state style word. All ones gives black, weight 3 and
					// IsEnabled. A top byte of 0xFE or 0xFF gives a color; otherwise the word
					// gives a weight.
					uint num6 = (uint)BinaryIO.ReadInt32(data, offset2);
					entry.Defaults.Timestamp = num6;
					offset2 += 4;
					if (num6 == uint.MaxValue)
					{
						entry.Defaults.HighlightColor = Color.Black;
						entry.Defaults.Weight = 3;
						entry.Defaults.IsEnabled = true;
					}
					else
					{
						entry.Defaults.IsEnabled = false;
						entry.Defaults.Weight = -1;
						if ((num6 & 0xFE000000u) == 0xFE000000u)
						{
							entry.Defaults.HighlightColor = ErrorLogger.ToColor(num6 & 0xFFFFFFu);
						}
						else
						{
							byte b = (byte)(num6 >> 24);
							entry.Defaults.Weight = ((b & 8) != 0) ? (int)(num6 & 0xFFFFu) : b;
							entry.Defaults.HighlightColor = Color.Black;
						}
					}
				}
				else if (previous != null)
				{
					entry.Defaults.HighlightColor = previous.Defaults.HighlightColor;
					entry.Defaults.Timestamp = previous.Defaults.Timestamp;
					entry.Defaults.Weight = previous.Defaults.Weight;
					entry.Defaults.IsEnabled = previous.Defaults.IsEnabled;
					entry.Defaults.Serial |= 0x40000u;
				}
				if ((entry.Defaults.Serial & 0x80000u) != 0)
				{
					entry.Defaults.Limit = BinaryIO.ReadInt16(data, offset2);
					offset2 += 2;
				}
				else if (previous != null)
				{
					entry.Defaults.Limit = previous.Defaults.Limit;
					entry.Defaults.Serial |= 0x80000u;
				}
				if ((entry.Defaults.Serial & 0x100000u) != 0)
				{
					offset2 += 2;
				}
				// Bits 24 to 31 each flag a trailing 2-byte field that is skipped.
				uint num7 = entry.Defaults.Serial >> 24;
				while (num7 > 0)
				{
					if ((num7 & 1u) != 0)
					{
						offset2 += 2;
					}
					num7 >>= 1;
				}
				// An entry is added only after all its fields are decoded, so a failure never
				// leaves a half-filled entry in the list.
				Entries.Add(entry);
			}
			catch (Exception ex)
			{
				// The parse stops here rather than moving to the next entry, because that entry's
				// start offset can no longer be known.
				ErrorLogger.Log(ex);
				HasFailed = true;
				return;
			}
		}
	}

	/// <summary>
	/// Rewrites in Data the stored SecondIndex, HeadIndex, BodyIndex, LeftBound and RightBound
	/// values that appear as keys in map, using the mapped value cut to 16 bits. It walks only the
	/// raw bytes, so fields that were inherited rather than stored are not touched, and Entries is
	/// not updated. An exception is logged and stops the walk, and earlier rewrites are kept.
	/// </summary>
	internal void RemapReferences(SortedList map)
	{
		// A failed parse means the layout could not be walked to its end, so nothing is rewritten.
		if (HasFailed)
		{
			return;
		}
		int num = 0;
		short num2 = BinaryIO.ReadInt16(Data, num);
		num += 2;
		for (int num3 = 0; num3 < num2; num3++)
		{
			try
			{
				if (Version >= 5)
				{
					num += 2;
				}
				uint num4 = (uint)BinaryIO.ReadInt32(Data, num);
				num += 4;
				if ((num4 & 15u) != 0)
				{
					num += 2;
				}
				if ((num4 & 128u) != 0)
				{
					num += 2;
				}
				if ((num4 & 16u) != 0)
				{
					// The lookup key is the signed 16-bit value widened to int. For example, a
					// stored 7 with map holding 7 mapped to 12 is overwritten with 12 at the same
					// position.
					int key = BinaryIO.ReadInt16(Data, num);
					if (map.ContainsKey(key))
					{
						// The mapped value is unboxed as int and truncated to 16 bits before it is
						// written back.
						BinaryIO.WriteInt16(Data, num, (short)(int)map[key]);
					}
					num += 2;
				}
				if ((num4 & 64u) != 0)
				{
					num += 2;
				}
				if ((num4 & 32u) != 0)
				{
					num += 4;
				}
				// Same split as in Parse: the first entry of the older layout has its own field
				// order, including the counted list under bit 0x200000.
				if (num3 == 0 && Version < 5)
				{
					if ((num4 & 0xF00u) != 0)
					{
						num += 2;
					}
					if ((num4 & 4096u) != 0)
					{
						num += 2;
					}
					if ((num4 & 8192u) != 0)
					{
						num += 2;
					}
					if ((num4 & 16384u) != 0)
					{
						num += 2;
					}
					if ((num4 & 32768u) != 0)
					{
						num += 2;
					}
					if ((num4 & 65536u) != 0)
					{
						num += 2;
					}
					if ((num4 & 131072u) != 0)
					{
						num += 2;
					}
					if ((num4 & 2097152u) != 0)
					{
						short count = BinaryIO.ReadInt16(Data, num);
						num += 2;
						for (int j = 0; j < count; j++)
						{
							num += 4;
						}
					}
					if ((num4 & 262144u) != 0)
					{
						num += 2;
					}
					if ((num4 & 524288u) != 0)
					{
						num += 2;
					}
					if ((num4 & 1048576u) != 0)
					{
						num += 2;
					}
				}
				else
				{
					if ((num4 & 2048u) != 0)
					{
						num += 2;
					}
					if ((num4 & 4096u) != 0)
					{
						num += 2;
					}
					if ((num4 & 8192u) != 0)
					{
						num += 2;
					}
					if ((num4 & 16384u) != 0)
					{
						num += 2;
					}
					if ((num4 & 32768u) != 0)
					{
						num += 2;
					}
					if ((num4 & 256u) != 0)
					{
						num += 2;
					}
					if ((num4 & 512u) != 0)
					{
						num += 2;
					}
					if ((num4 & 1024u) != 0)
					{
						num += 2;
					}
					if ((num4 & 65536u) != 0)
					{
						num += 2;
					}
					// One shared word holds all three edge bits, matching Parse.
					if ((num4 & 917504u) != 0)
					{
						num += 2;
					}
					if ((num4 & 1048576u) != 0)
					{
						short count = BinaryIO.ReadInt16(Data, num);
						num += 2;
						for (int j = 0; j < count; j++)
						{
							num += 4;
						}
					}
					if ((num4 & 2097152u) != 0)
					{
						num += 2;
					}
				}
				uint num5 = num4 >> 22;
				while (num5 > 0)
				{
					if ((num5 & 1u) != 0)
					{
						num += 2;
					}
					num5 >>= 1;
				}
				// Defaults flag word. HeadIndex, BodyIndex, LeftBound and RightBound are the
				// remapped fields in this part.
				uint num8 = (uint)BinaryIO.ReadInt32(Data, num);
				num += 4;
				if ((num8 & 0xFFFFu) != 0)
				{
					num += 2;
				}
				if ((num8 & 0x10000u) != 0)
				{
					int key2 = BinaryIO.ReadInt16(Data, num);
					if (map.ContainsKey(key2))
					{
						BinaryIO.WriteInt16(Data, num, (short)(int)map[key2]);
					}
					num += 2;
				}
				if ((num8 & 0x200000u) != 0)
				{
					int key3 = BinaryIO.ReadInt16(Data, num);
					if (map.ContainsKey(key3))
					{
						BinaryIO.WriteInt16(Data, num, (short)(int)map[key3]);
					}
					num += 2;
				}
				if ((num8 & 0x400000u) != 0)
				{
					int key4 = BinaryIO.ReadInt16(Data, num);
					if (map.ContainsKey(key4))
					{
						BinaryIO.WriteInt16(Data, num, (short)(int)map[key4]);
					}
					num += 2;
				}
				if ((num8 & 0x800000u) != 0)
				{
					int key5 = BinaryIO.ReadInt16(Data, num);
					if (map.ContainsKey(key5))
					{
						BinaryIO.WriteInt16(Data, num, (short)(int)map[key5]);
					}
					num += 2;
				}
				if ((num8 & 0x20000u) != 0)
				{
					num += 2;
				}
				// The style word takes four bytes, not two.
				if ((num8 & 0x40000u) != 0)
				{
					num += 4;
				}
				if ((num8 & 0x80000u) != 0)
				{
					num += 2;
				}
				if ((num8 & 0x100000u) != 0)
				{
					num += 2;
				}
				uint num9 = num8 >> 24;
				while (num9 > 0)
				{
					if ((num9 & 1u) != 0)
					{
						num += 2;
					}
					num9 >>= 1;
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.Log(ex);
				// Unlike Parse, this path does not set HasFailed, and values already rewritten
				// stay in Data.
				return;
			}
		}
	}

	/// <summary>
	/// Copies Data unchanged into buffer at offset and returns the number of bytes written. The
	/// buffer needs Data.Length bytes free from offset.
	/// </summary>
	internal override int WriteTo(int offset, byte[] buffer)
	{
		Array.Copy(Data, 0, buffer, offset, Data.Length);
		return GetLength();
	}

	/// <summary>
	/// The size is that of the raw copy, and remapping writes in place, so it never changes the
	/// size.
	/// </summary>
	internal override int GetLength()
	{
		return Data.Length;
	}

	/// <summary>
	/// Returns the fixed kind 4003, whatever id the second constructor stored in RecordType.
	/// </summary>
	internal override int GetRecordType()
	{
		return 4003;
	}
}
