/// <summary>
/// Serializes formatting properties from a PropertyBag2 into the byte array eok in two passes that
/// must agree. The constructor sets a running size of 6 with eoo, and BuildFlags builds a flags
/// word and grows that size by 118, 8 or 4 for each block the bag reports. WriteData then allocates
/// eok at that size, writes flags and options as a 6-byte header, and writes the same blocks in the
/// same order, with offset tracking the write position. Both passes call amja/amjb, amjc/amje, amiw
/// and amjf in the same order, so that the sizes and the blocks stay in step.
/// </summary>
internal class ItemRecordWriter : PacketBase
{
	private PropertyBag2 properties;

	private uint flags;

	private ushort options;

	private int offset;

	internal ItemRecordWriter(PropertyBag2 A_0)
	{
		properties = A_0;
		eoo(6);
		BuildFlags();
		WriteData();
	}

	private void BuildFlags()
	{
		// Starts with the low 22 bits set (0x3FFFFF); each block setter ORs in a higher bit and
		// may clear some low bits. If no block applies, flags is reset to 0, and WriteData then
		// writes only the header.
		flags = 4194303u;
		bool flag = false;
		if (properties != null)
		{
			properties.amja();
			if (properties.amjb())
			{
				flag = true;
				SetFontFlags();
				// This must equal the 118 bytes that WriteFont advances, or the later fixed-offset
				// writes overrun eok.
				eoo((short)(eon() + 118));
			}
			properties.amjc();
			if (properties.amje())
			{
				flag = true;
				SetBorderFlags();
				eoo((short)(eon() + 8));
			}
			if (properties.amiw())
			{
				flag = true;
				SetPatternFlags();
				eoo((short)(eon() + 4));
			}
			properties.amjf();
		}
		if (!flag)
		{
			flags = 0u;
		}
	}

	private void SetNumberFormatFlags()
	{
		// This sets bit 25. With text, the size grows by 5 plus 2 per character, so "0.00" adds
		// 13; without text, bit 19 is cleared (4294443007 is ~0x80000) and 2 is added.
		flags |= 33554432u;
		if (properties.amju() != null)
		{
			options |= 1;
			eoo((short)(eon() + (short)(5 + properties.amju().Length * 2)));
		}
		else
		{
			flags &= 4294443007u;
			eoo((short)(eon() + 2));
		}
	}

	private void SetFontFlags()
	{
		flags |= 67108864u;
	}

	private void SetAlignmentFlags()
	{
		flags |= 134217728u;
	}

	private void SetBorderFlags()
	{
		flags |= 268435456u;
		// Each edge role present clears one low bit: roles 2 to 5 clear bits 10 to 13.
		if (properties.amik((ColorRole)2))
		{
			flags &= 4294966271u;
		}
		if (properties.amik((ColorRole)3))
		{
			flags &= 4294965247u;
		}
		if (properties.amik((ColorRole)4))
		{
			flags &= 4294963199u;
		}
		if (properties.amik((ColorRole)5))
		{
			flags &= 4294959103u;
		}
	}

	private void SetPatternFlags()
	{
		flags |= 536870912u;
		// Roles 33 to 35 clear bits 16, 17 and 18.
		if (properties.amik((ColorRole)33))
		{
			flags &= 4294901759u;
		}
		if (properties.amik((ColorRole)34))
		{
			flags &= 4294836223u;
		}
		if (properties.amik((ColorRole)35))
		{
			flags &= 4294705151u;
		}
	}

	private void SetProtectionFlags()
	{
		flags |= 1073741824u;
	}

	private void WriteData()
	{
		// The array length is the total accumulated in BuildFlags. New arrays are zero-filled, so
		// bytes that no writer touches stay 0.
		eok = new byte[(int)eon()];
		// BitConverter uses machine byte order; flags fill bytes 0 to 3 and options fill bytes 4
		// and 5.
		System.Array.Copy(System.BitConverter.GetBytes(flags), 0, eok, 0, 4);
		System.Array.Copy(System.BitConverter.GetBytes(options), 0, eok, 4, 2);
		if (properties == null || flags == 0)
		{
			return;
		}
		// Blocks begin right after the 6-byte header, and each writer advances offset by its fixed
		// size.
		offset = 6;
		properties.amja();
		if (properties.amjb())
		{
			WriteFont();
		}
		properties.amjc();
		if (properties.amje())
		{
			WriteBorder();
		}
		if (properties.amiw())
		{
			WritePattern();
		}
		properties.amjf();
	}

	private void WriteNumberFormat(ref int A_0)
	{
		// For "0%" this writes 9, then the count 2, then a byte 1, then 4 bytes of UTF-16,
		// advancing A_0 by 9. Otherwise only the second of two bytes is set.
		if (properties.amju() != null && properties.amju() != "")
		{
			string text = properties.amju();
			System.Array.Copy(System.BitConverter.GetBytes(5 + text.Length * 2), 0, eok, A_0, 2);
			A_0 += 2;
			System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, eok, A_0, 2);
			eok[A_0 + 2] = 1;
			A_0 += 3;
			System.Array.Copy(System.Text.Encoding.Unicode.GetBytes(text), 0, eok, A_0, text.Length * 2);
			A_0 += text.Length * 2;
			return;
		}
		eok[A_0 + 1] = (byte)properties.amjg();
		A_0 += 2;
	}

	private void WriteFont()
	{
		// Bytes 0 to 63 of the 118-byte block are cleared.
		for (int i = 0; i < 64; i++)
		{
			eok[offset + i] = 0;
		}
		if (properties.amik((ColorRole)12))
		{
			// The value is scaled by 20, so 11 is written as 220. When role 12 is absent, all four
			// bytes are set to 0xFF instead.
			System.Array.Copy(System.BitConverter.GetBytes(properties.amjk().vjn() * 20), 0, eok, offset + 64, 4);
		}
		else
		{
			eok[offset + 64] = byte.MaxValue;
			eok[offset + 65] = byte.MaxValue;
			eok[offset + 66] = byte.MaxValue;
			eok[offset + 67] = byte.MaxValue;
		}
		// The |= relies on byte 68 being 0 from allocation; bits 1 and 7 carry the two boolean
		// values.
		eok[offset + 68] |= (byte)(properties.amjk().vix() ? 2u : 0u);
		eok[offset + 68] |= (byte)(properties.amjk().vjd() ? 128u : 0u);
		if (properties.amik((ColorRole)17))
		{
			if (properties.amjk().viz())
			{
				System.Array.Copy(System.BitConverter.GetBytes((short)700), 0, eok, offset + 72, 2);
			}
			else
			{
				System.Array.Copy(System.BitConverter.GetBytes((short)400), 0, eok, offset + 72, 2);
			}
		}
		else
		{
			eok[offset + 72] = byte.MaxValue;
			eok[offset + 73] = byte.MaxValue;
		}
		// This stays -1 unless role 23 is present, in which case vjh gives 2 and vja gives 1.
		short value = -1;
		if (properties.amik((ColorRole)23))
		{
			if (properties.amjk().vjh())
			{
				value = 2;
			}
			else if (properties.amjk().vja())
			{
				value = 1;
			}
		}
		System.Array.Copy(System.BitConverter.GetBytes(value), 0, eok, offset + 74, 2);
		// 0xFF remains when role 19 is absent or the kind matches no case.
		byte b = byte.MaxValue;
		if (properties.amik((ColorRole)19))
		{
			switch (properties.amjk().vjj())
			{
			case ValueKind2.CellNone:
				b = 1;
				break;
			case ValueKind2.CellSingle:
				b = 2;
				break;
			case ValueKind2.CellDouble:
				b = 33;
				break;
			case ValueKind2.CellAccounting:
				b = 34;
				break;
			}
		}
		eok[offset + 76] = b;
		for (int j = 0; j < 3; j++)
		{
			eok[offset + 77 + j] = 0;
		}
		int num = -1;
		if (properties.amik((ColorRole)16))
		{
			// 32767 is passed as the second argument; -1 is written when role 16 is absent.
			num = properties.amik(properties.amjk().vie, 32767);
		}
		System.Array.Copy(System.BitConverter.GetBytes(num), 0, eok, offset + 80, 4);
		for (int k = 0; k < 4; k++)
		{
			eok[offset + 84 + k] = 0;
		}
		int value2 = 154;
		if (properties.amik((ColorRole)17) || properties.amik((ColorRole)18))
		{
			value2 = 152;
		}
		if (properties.amik((ColorRole)20))
		{
			// This clears bit 7, so 154 becomes 26 and 152 becomes 24.
			value2 &= -129;
		}
		System.Array.Copy(System.BitConverter.GetBytes(value2), 0, eok, offset + 88, 4);
		int value3 = 1;
		if (properties.amik((ColorRole)23))
		{
			value3 = 0;
		}
		System.Array.Copy(System.BitConverter.GetBytes(value3), 0, eok, offset + 92, 4);
		int value4 = 1;
		if (properties.amik((ColorRole)19))
		{
			value4 = 0;
		}
		System.Array.Copy(System.BitConverter.GetBytes(value4), 0, eok, offset + 96, 4);
		if (properties.amik((ColorRole)17))
		{
			eok[offset + 100] = 0;
			eok[offset + 101] = 0;
			eok[offset + 102] = 0;
			eok[offset + 103] = 0;
		}
		else
		{
			eok[offset + 100] = 1;
			eok[offset + 101] = 0;
			eok[offset + 102] = 0;
			eok[offset + 103] = 0;
		}
		for (int l = 0; l < 12; l++)
		{
			eok[offset + 104 + l] = 0;
		}
		// The final two bytes (116 and 117) hold 1, completing the 118 bytes.
		System.Array.Copy(System.BitConverter.GetBytes((short)1), 0, eok, offset + 116, 2);
		offset += 118;
	}

	private void WriteAlignment(ref int A_0)
	{
		if (properties.amik((ColorRole)25))
		{
			properties.amjo();
		}
		if (properties.amik((ColorRole)29) && properties.amjp())
		{
			eok[A_0] |= 8;
		}
		if (properties.amik((ColorRole)26))
		{
			properties.amjn();
		}
		if (properties.amik((ColorRole)28))
		{
			int num = properties.amjl();
			if (num < 0)
			{
				// A negative result is shifted up, so -45 is stored as 225.
				num += 270;
			}
			eok[A_0 + 1] = (byte)num;
		}
		// Byte 2 is capped at 15, while bytes 4 to 7 keep the full value.
		if (properties.amji() > 15)
		{
			eok[A_0 + 2] = 15;
		}
		else
		{
			eok[A_0 + 2] = (byte)properties.amji();
		}
		if (properties.amjv())
		{
			eok[A_0 + 2] |= 16;
		}
		System.Array.Copy(System.BitConverter.GetBytes(properties.amji()), 0, eok, A_0 + 4, 4);
		A_0 += 8;
	}

	private void WriteBorder()
	{
		// num packs a 4-bit style per edge at shifts 0, 4, 8 and 12, and num2 packs color values
		// at shifts 0, 7, 16 and 23. The value 64 is passed as the second argument of amik.
		int num = 0;
		int num2 = 0;
		int value = 64;
		if (properties.amik((ColorRole)2))
		{
			num |= (int)properties.amip().yrw((BorderEdge)1).ayeb();
			value = properties.amik(properties.amip().yrw((BorderEdge)1).aydw, 64);
			num2 |= value;
		}
		if (properties.amik((ColorRole)3))
		{
			num |= (int)properties.amip().yrw((BorderEdge)2).ayeb() << 4;
			value = properties.amik(properties.amip().yrw((BorderEdge)2).aydw, 64);
			num2 |= value << 7;
		}
		if (properties.amik((ColorRole)4))
		{
			num |= (int)properties.amip().yrw((BorderEdge)4).ayeb() << 8;
			value = properties.amik(properties.amip().yrw((BorderEdge)4).aydw, 64);
			num2 |= value << 16;
		}
		if (properties.amik((ColorRole)5))
		{
			num |= (int)properties.amip().yrw((BorderEdge)8).ayeb() << 12;
			value = properties.amik(properties.amip().yrw((BorderEdge)8).aydw, 64);
			num2 |= value << 23;
		}
		// Two bytes of styles, four bytes of colors and two zero bytes make up 8 bytes.
		System.Array.Copy(System.BitConverter.GetBytes((short)num), 0, eok, offset, 2);
		System.Array.Copy(System.BitConverter.GetBytes(num2), 0, eok, offset + 2, 4);
		eok[offset + 6] = 0;
		eok[offset + 7] = 0;
		offset += 8;
	}

	private void WritePattern()
	{
		int num = 0;
		int num2 = 0;
		if (properties.amik((ColorRole)33))
		{
			// The amio value is placed at bit 10 of the first short.
			num |= (int)properties.amio() << 10;
		}
		System.Array.Copy(System.BitConverter.GetBytes((short)num), 0, eok, offset, 2);
		bool a_ = false;
		int num3 = properties.amhq.fpy(properties.amiq(), 64, out a_);
		num2 |= num3;
		bool a_2 = false;
		// The second color is shifted by 7 so it sits above the first in the same short.
		int num4 = properties.amhp.fpy(properties.amiq(), 65, out a_2);
		num2 |= num4 << 7;
		System.Array.Copy(System.BitConverter.GetBytes((short)num2), 0, eok, offset + 2, 2);
		offset += 4;
	}

	private void WriteProtection(ref int A_0)
	{
		// These bits go into eok[0], the first flags byte, whatever A_0 holds.
		if (properties.amjr())
		{
			eok[0] |= 1;
		}
		if (properties.amik())
		{
			eok[0] |= 2;
		}
		A_0 += 2;
	}
}
