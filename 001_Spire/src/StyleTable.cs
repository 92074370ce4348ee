/*
 * Parses a counted list of style entries from a byte block and keeps a private copy of the block
 * so it can be written back out. The constructor copies the bytes and then runs the parse, which
 * builds one Cell2 per entry in entries. Each entry has two flag words, and the set bits of each
 * word say which optional fields follow it, so the cursor must advance exactly as the flags
 * dictate. When the header version is below 5, fields an entry leaves out are taken from the
 * previous entry. A second pass walks the stored copy with the same layout and sends selected
 * index fields through a SortedList lookup to BinaryHelper.apwz, and that pass does nothing once
 * parsing has failed.
 */
using System;
using System.Collections;
using System.Drawing;

internal class StyleTable : BlockItem
{
	/// <summary>
	/// Equals the value the default constructor stores in dhu and the value returned by the
	/// parameterless override at the end.
	/// </summary>
	internal const int RecordLength = 4003;

	/// <summary>
	/// Set when parsing throws; entries then holds only the entries read before the failure, and
	/// the remap pass returns at once.
	/// </summary>
	internal bool HasFailed = false;

	/// <summary>
	/// Cell2 objects in the order they appear in the block; the parse looks back at the last one
	/// added to inherit missing fields.
	/// </summary>
	internal ArrayList entries = new ArrayList();

	internal StyleTable()
	{
		base.dhu = 4003;
	}

	internal StyleTable(object context, int type, int offset, int length, byte[] data, short header)
	{
		base.dhu = type;
		base.dic = context;
		// Only the high bits of header are kept: a header of 0x0052 gives 5, which selects the
		// versioned layout below.
		base.dhy = (short)(header >> 4);
		base.dhv = length;
		base.dhw = new byte[length];
		// The copy is what the remap and write methods use; Array.Copy throws before any parsing
		// if offset plus length runs past the end of data.
		Array.Copy(data, offset, base.dhw, 0, length);
		// Parsing reads from data at offset, not from the copy, so at this point both hold the
		// same bytes.
		__n5feceb66ffc86f38d952786c(data, offset, length);
	}

	/// <summary>
	/// Walks the block with a cursor relative to offset: first a leading entry count, then for each
	/// entry a flag word, its optional fields, a second flag word and that word's optional fields.
	/// Every set bit that is read must move pos by the field's size, because each later field's
	/// position depends on it; a wrong size would misalign every entry after it.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
	{
		int pos = 0;
		// A count of zero or below leaves entries empty.
		short count = BinaryHelper.apws(data, offset + pos);
		pos += 2;
		for (int index = 0; index < count; index++)
		{
			Cell2 cell = new Cell2();
			Cell2 previous = null;
			// Inheritance applies only to headers below 5 and never to the first entry; with
			// previous null, every absent field keeps its Cell2 default.
			if (index > 0 && base.dhy < 5)
			{
				previous = (Cell2)entries[index - 1];
			}
			try
			{
				// Versioned entries start with two bytes that are skipped.
				if (base.dhy >= 5)
				{
					pos += 2;
				}
				cell.dip.dir = (uint)BinaryHelper.apww(data, offset + pos);
				pos += 4;
				// Any of the four low bits means one 2-byte field is present; when none are set,
				// the previous entry's low bits are merged in so the cell reports the inherited
				// field as present. Bits ORed in by inheritance are always ones already tested, so
				// they never change how far pos moves.
				if ((cell.dip.dir & 0xFu) != 0)
				{
					cell.dip.dis = (ushort)BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.dip.dir |= previous.dip.dir & 0xFu;
					cell.dip.dis = previous.dip.dis;
				}
				if ((cell.dip.dir & 0x80u) != 0)
				{
					cell.dip.dit = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.dip.dit = previous.dip.dit;
					cell.dip.dir |= 0x80u;
				}
				if ((cell.dip.dir & 0x10u) != 0)
				{
					cell.dip.diu = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.dip.diu = previous.dip.diu;
					cell.dip.dir |= 0x10u;
				}
				if ((cell.dip.dir & 0x40u) != 0)
				{
					cell.dip.div = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.dip.div = previous.dip.div;
					cell.dip.dir |= 0x40u;
				}
				if ((cell.dip.dir & 0x20u) != 0)
				{
					// Color word: all ones yields Black with diy 3 and diz set; if the top seven
					// bits are all set, the low 24 bits go to ErrorLogger.aeqe (0xFE00FF00 passes
					// 0x00FF00); otherwise the top byte is a flag byte.
					uint color = (uint)BinaryHelper.apww(data, offset + pos);
					cell.dip.dix = color;
					pos += 4;
					if (color == uint.MaxValue)
					{
						cell.dip.diw = Color.Black;
						cell.dip.diy = 3;
						cell.dip.diz = true;
					}
					else
					{
						cell.dip.diz = false;
						cell.dip.diy = -1;
						if ((color & 0xFE000000u) == 0xFE000000u)
						{
							color &= 0xFFFFFFu;
							cell.dip.diw = ErrorLogger.aeqe(color);
						}
						else
						{
							byte colorFlags = (byte)(color >> 24);
							// With flag bit 8 set, the low 16 bits are kept, so 0x08001234 gives
							// 0x1234; without it the flag byte itself is kept, so 0x05000000 gives
							// 5.
							cell.dip.diy = (int)(((colorFlags & 8) != 0) ? (color & 0xFFFFu) : colorFlags);
							cell.dip.diw = Color.Black;
						}
					}
				}
				else if (previous != null)
				{
					cell.dip.diw = previous.dip.diw;
					cell.dip.diy = previous.dip.diy;
					cell.dip.diz = previous.dip.diz;
					cell.dip.dir |= 0x20u;
				}
				// Every entry except the first of an unversioned block uses this layout; that
				// first entry takes the else branch, where the same bits map to different fields
				// and sizes (0x8000, for example, is read there but skipped here).
				if (index != 0 || base.dhy >= 5)
				{
					if ((cell.dip.dir & 0x800u) != 0)
					{
						cell.dip.dja = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					else if (previous != null)
					{
						cell.dip.dja = previous.dip.dja;
						cell.dip.dir |= 0x800u;
					}
					if ((cell.dip.dir & 0x1000u) != 0)
					{
						cell.dip.djb = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					else if (previous != null)
					{
						cell.dip.djb = previous.dip.djb;
						cell.dip.dir |= 0x1000u;
					}
					if ((cell.dip.dir & 0x2000u) != 0)
					{
						cell.dip.djc = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					else if (previous != null)
					{
						cell.dip.djc = previous.dip.djc;
						cell.dip.dir |= 0x2000u;
					}
					if ((cell.dip.dir & 0x4000u) != 0)
					{
						cell.dip.djd = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					else if (previous != null)
					{
						cell.dip.djd = previous.dip.djd;
						cell.dip.dir |= 0x4000u;
					}
					// Bits like this one mark 2-byte fields that are present in the data but not
					// stored on the cell.
					if ((cell.dip.dir & 0x8000u) != 0)
					{
						pos += 2;
					}
					if ((cell.dip.dir & 0x100u) != 0)
					{
						cell.dip.dje = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					else if (previous != null)
					{
						cell.dip.dje = previous.dip.dje;
						cell.dip.dir |= 0x100u;
					}
					if ((cell.dip.dir & 0x200u) != 0)
					{
						pos += 2;
					}
					if ((cell.dip.dir & 0x400u) != 0)
					{
						cell.dip.djf = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					else if (previous != null)
					{
						cell.dip.djf = previous.dip.djf;
						cell.dip.dir |= 0x400u;
					}
					if ((cell.dip.dir & 0x10000u) != 0)
					{
						pos += 2;
					}
					// Up to three 1-bit values share one 2-byte field, and only the values whose
					// flag bit is set are taken; with 0x20000 alone and a stored value of 6, djn
					// becomes 0.
					if ((cell.dip.dir & 0xE0000u) != 0)
					{
						short bits = BinaryHelper.apws(data, offset + pos);
						pos += 2;
						if ((cell.dip.dir & 0x20000u) != 0)
						{
							cell.dip.djn = (short)(bits & 1);
						}
						if ((cell.dip.dir & 0x40000u) != 0)
						{
							cell.dip.djo = (short)(bits >> 1 & 1);
						}
						if ((cell.dip.dir & 0x80000u) != 0)
						{
							cell.dip.djp = (short)(bits >> 2 & 1);
						}
					}
					else if (previous != null)
					{
						cell.dip.djn = previous.dip.djn;
						cell.dip.djo = previous.dip.djo;
						cell.dip.djp = previous.dip.djp;
						cell.dip.dir |= previous.dip.dir & 0xE0000u;
					}
					// A count followed by four bytes per item, all skipped; a count of 3 moves pos
					// by 2 + 12 bytes, and a negative count skips only the count itself.
					if ((cell.dip.dir & 0x100000u) != 0)
					{
						short tabCount = BinaryHelper.apws(data, offset + pos);
						pos += 2;
						for (int tab = 0; tab < tabCount; tab++)
						{
							pos += 4;
						}
					}
					if ((cell.dip.dir & 0x200000u) != 0)
					{
						cell.dip.djq = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					else if (previous != null)
					{
						cell.dip.djq = previous.dip.djq;
						cell.dip.dir |= 0x200000u;
					}
				}
				else
				{
					// Any of the bits 0x100 to 0x800 selects a single dja field here, unlike the
					// separate bits of the branch above.
					if ((cell.dip.dir & 0xF00u) != 0)
					{
						cell.dip.dja = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					if ((cell.dip.dir & 0x1000u) != 0)
					{
						cell.dip.djb = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					if ((cell.dip.dir & 0x2000u) != 0)
					{
						cell.dip.djc = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					if ((cell.dip.dir & 0x4000u) != 0)
					{
						cell.dip.djd = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					if ((cell.dip.dir & 0x8000u) != 0)
					{
						cell.dip.dje = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					if ((cell.dip.dir & 0x10000u) != 0)
					{
						cell.dip.djf = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					if ((cell.dip.dir & 0x20000u) != 0)
					{
						cell.dip.djg = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
					if ((cell.dip.dir & 0x200000u) != 0)
					{
						short tabCount = BinaryHelper.apws(data, offset + pos);
						pos += 2;
						for (int tab = 0; tab < tabCount; tab++)
						{
							pos += 4;
						}
					}
					if ((cell.dip.dir & 0x40000u) != 0)
					{
						pos += 2;
					}
					if ((cell.dip.dir & 0x80000u) != 0)
					{
						short bits = BinaryHelper.apws(data, offset + pos);
						pos += 2;
						cell.dip.djn = (short)(bits & 1);
						cell.dip.djo = (short)(bits >> 1 & 1);
						cell.dip.djp = (short)(bits >> 2 & 1);
					}
					if ((cell.dip.dir & 0x100000u) != 0)
					{
						cell.dip.djq = BinaryHelper.apws(data, offset + pos);
						pos += 2;
					}
				}
				// Each bit from 22 upward adds one skipped 2-byte field; the loop counts the set
				// bits, so a flag word of 0x00C00000 skips 4 bytes.
				for (uint extra = cell.dip.dir >> 22; extra > 0; extra >>= 1)
				{
					if ((extra & 1u) != 0)
					{
						pos += 2;
					}
				}
				// The second flag word is handled the same way: its low 16 bits together stand for
				// one 2-byte field, and each higher bit for a single field.
				cell.diq.djr = (uint)BinaryHelper.apww(data, offset + pos);
				pos += 4;
				if ((cell.diq.djr & 0xFFFFu) != 0)
				{
					// djt is cleared only when the field is read here; an inherited value copies
					// the previous entry's djt.
					cell.diq.djt = false;
					cell.diq.djs = (ushort)BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.diq.djt = previous.diq.djt;
					cell.diq.djs = previous.diq.djs;
					cell.diq.djr |= previous.diq.djr & 0xFFFFu;
				}
				if ((cell.diq.djr & 0x10000u) != 0)
				{
					cell.diq.dju = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.diq.dju = previous.diq.dju;
					cell.diq.djr |= 0x10000u;
				}
				if ((cell.diq.djr & 0x200000u) != 0)
				{
					cell.diq.djv = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.diq.djv = previous.diq.djv;
					cell.diq.djr |= 0x200000u;
				}
				if ((cell.diq.djr & 0x400000u) != 0)
				{
					cell.diq.djy = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.diq.djy = previous.diq.djy;
					cell.diq.djr |= 0x400000u;
				}
				if ((cell.diq.djr & 0x800000u) != 0)
				{
					cell.diq.djz = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.diq.djz = previous.diq.djz;
					cell.diq.djr |= 0x800000u;
				}
				if ((cell.diq.djr & 0x20000u) != 0)
				{
					cell.diq.djw = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.diq.djw = previous.diq.djw;
					cell.diq.djr |= 0x20000u;
				}
				// Same color decoding as in the first block, stored into dka, dkb, dkc and dkd.
				if ((cell.diq.djr & 0x40000u) != 0)
				{
					uint color = (uint)BinaryHelper.apww(data, offset + pos);
					cell.diq.dkc = color;
					pos += 4;
					if (color == uint.MaxValue)
					{
						cell.diq.dka = Color.Black;
						cell.diq.dkb = 3;
						cell.diq.dkd = true;
					}
					else
					{
						cell.diq.dkd = false;
						cell.diq.dkb = -1;
						if ((color & 0xFE000000u) == 0xFE000000u)
						{
							color &= 0xFFFFFFu;
							cell.diq.dka = ErrorLogger.aeqe(color);
						}
						else
						{
							byte colorFlags = (byte)(color >> 24);
							cell.diq.dkb = (int)(((colorFlags & 8) != 0) ? (color & 0xFFFFu) : colorFlags);
							cell.diq.dka = Color.Black;
						}
					}
				}
				else if (previous != null)
				{
					cell.diq.dka = previous.diq.dka;
					cell.diq.dkc = previous.diq.dkc;
					cell.diq.dkb = previous.diq.dkb;
					cell.diq.dkd = previous.diq.dkd;
					cell.diq.djr |= 0x40000u;
				}
				if ((cell.diq.djr & 0x80000u) != 0)
				{
					cell.diq.djx = BinaryHelper.apws(data, offset + pos);
					pos += 2;
				}
				else if (previous != null)
				{
					cell.diq.djx = previous.diq.djx;
					cell.diq.djr |= 0x80000u;
				}
				if ((cell.diq.djr & 0x100000u) != 0)
				{
					pos += 2;
				}
				// Bits 24 to 31 each skip a 2-byte field, counted as above.
				for (uint extra = cell.diq.djr >> 24; extra > 0; extra >>= 1)
				{
					if ((extra & 1u) != 0)
					{
						pos += 2;
					}
				}
				// Added only after the whole entry is read, so an entry whose read failed never
				// appears in entries.
				entries.Add(cell);
			}
			catch (Exception ex)
			{
				// The first failure stops parsing for good; later entries are not attempted, since
				// the cursor position after a failure is unknown.
				ErrorLogger.aeqe(ex);
				HasFailed = true;
				return;
			}
		}
	}

	/// <summary>
	/// Walks the stored copy with the same layout as the parse, using only the raw flag words with
	/// no inheritance. For each index field present (bit 0x10 of the first word; bits 0x10000,
	/// 0x200000, 0x400000 and 0x800000 of the second), it looks the stored value up in indexMap.
	/// Any size change in the parse must be mirrored here, or these positions drift.
	/// </summary>
	internal void __n5feceb66ffc86f38d952786c(SortedList indexMap)
	{
		if (HasFailed)
		{
			return;
		}
		int pos = 0;
		short count = BinaryHelper.apws(base.dhw, pos);
		pos += 2;
		for (int index = 0; index < count; index++)
		{
			try
			{
				if (base.dhy >= 5)
				{
					pos += 2;
				}
				uint flags = (uint)BinaryHelper.apww(base.dhw, pos);
				pos += 4;
				if ((flags & 0xFu) != 0)
				{
					pos += 2;
				}
				if ((flags & 0x80u) != 0)
				{
					pos += 2;
				}
				if ((flags & 0x10u) != 0)
				{
					// The key is a boxed int, and the cast of the mapped value throws unless that
					// value is a boxed int. A value missing from the map is left as stored. Mapped
					// values outside the short range are truncated by the cast, so 70000 becomes
					// 4464.
					int key = BinaryHelper.apws(base.dhw, pos);
					if (indexMap.ContainsKey(key))
					{
						BinaryHelper.apwz(base.dhw, pos, (short)(int)indexMap[key]);
					}
					pos += 2;
				}
				if ((flags & 0x40u) != 0)
				{
					pos += 2;
				}
				if ((flags & 0x20u) != 0)
				{
					pos += 4;
				}
				// Same branch choice as the parse, which keeps the remapped positions aligned with
				// the fields the parse read.
				if (index != 0 || base.dhy >= 5)
				{
					if ((flags & 0x800u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x1000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x2000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x4000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x8000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x100u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x200u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x400u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x10000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0xE0000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x100000u) != 0)
					{
						short tabCount = BinaryHelper.apws(base.dhw, pos);
						pos += 2;
						for (int tab = 0; tab < tabCount; tab++)
						{
							pos += 4;
						}
					}
					if ((flags & 0x200000u) != 0)
					{
						pos += 2;
					}
				}
				else
				{
					if ((flags & 0xF00u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x1000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x2000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x4000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x8000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x10000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x20000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x200000u) != 0)
					{
						short tabCount = BinaryHelper.apws(base.dhw, pos);
						pos += 2;
						for (int tab = 0; tab < tabCount; tab++)
						{
							pos += 4;
						}
					}
					if ((flags & 0x40000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x80000u) != 0)
					{
						pos += 2;
					}
					if ((flags & 0x100000u) != 0)
					{
						pos += 2;
					}
				}
				// Skips the same bit-22-and-up fields as the parse does.
				for (uint extra = flags >> 22; extra > 0; extra >>= 1)
				{
					if ((extra & 1u) != 0)
					{
						pos += 2;
					}
				}
				// In this word only the four 2-byte index fields are remapped; the 4-byte color at
				// 0x40000 and the other fields are only skipped.
				uint textFlags = (uint)BinaryHelper.apww(base.dhw, pos);
				pos += 4;
				if ((textFlags & 0xFFFFu) != 0)
				{
					pos += 2;
				}
				if ((textFlags & 0x10000u) != 0)
				{
					int key = BinaryHelper.apws(base.dhw, pos);
					if (indexMap.ContainsKey(key))
					{
						BinaryHelper.apwz(base.dhw, pos, (short)(int)indexMap[key]);
					}
					pos += 2;
				}
				if ((textFlags & 0x200000u) != 0)
				{
					int key = BinaryHelper.apws(base.dhw, pos);
					if (indexMap.ContainsKey(key))
					{
						BinaryHelper.apwz(base.dhw, pos, (short)(int)indexMap[key]);
					}
					pos += 2;
				}
				if ((textFlags & 0x400000u) != 0)
				{
					int key = BinaryHelper.apws(base.dhw, pos);
					if (indexMap.ContainsKey(key))
					{
						BinaryHelper.apwz(base.dhw, pos, (short)(int)indexMap[key]);
					}
					pos += 2;
				}
				if ((textFlags & 0x800000u) != 0)
				{
					int key = BinaryHelper.apws(base.dhw, pos);
					if (indexMap.ContainsKey(key))
					{
						BinaryHelper.apwz(base.dhw, pos, (short)(int)indexMap[key]);
					}
					pos += 2;
				}
				if ((textFlags & 0x20000u) != 0)
				{
					pos += 2;
				}
				if ((textFlags & 0x40000u) != 0)
				{
					pos += 4;
				}
				if ((textFlags & 0x80000u) != 0)
				{
					pos += 2;
				}
				if ((textFlags & 0x100000u) != 0)
				{
					pos += 2;
				}
				for (uint extra = textFlags >> 24; extra > 0; extra >>= 1)
				{
					if ((extra & 1u) != 0)
					{
						pos += 2;
					}
				}
			}
			catch (Exception ex)
			{
				// A failure ends the pass with HasFailed untouched; index fields handled before
				// the failure keep their new values.
				ErrorLogger.aeqe(ex);
				return;
			}
		}
	}

	/// <summary>
	/// Copies the stored block, remapped if the remap ran, into buffer at offset and returns its
	/// byte count; buffer needs that much room past offset, or Array.Copy throws.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		Array.Copy(base.dhw, 0, buffer, offset, base.dhw.Length);
		return GetDataLength();
	}

	internal override int GetDataLength()
	{
		return base.dhw.Length;
	}

	internal override int __n5feceb66ffc86f38d952786c()
	{
		// Same constant as RecordLength.
		return 4003;
	}
}
