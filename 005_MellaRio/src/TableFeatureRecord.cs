/// <summary>
/// Fills the record's byte buffer in one of two layouts. One is a short header with an id at offset
/// 16. The other is a longer body built from a table's fields and its format, with optional extra
/// data. Each call replaces the buffer.
/// </summary>
internal class TableFeatureRecord : RecordBase
{
	internal TableFeatureRecord()
	{
		ᜁ((short)2171);
	}

	internal void WriteBody(SharedStringTable2 table)
	{
		sprₖ format = table.ssb;
		// The body length is 18 + 8 + 17 = 43 bytes, plus table.ᜁ() when table.ssd is set.
		int num = 18;
		num += 8;
		if (table.ssd != null)
		{
			num += table.ᜁ();
		}
		num += 17;
		ᜂ((short)num);
		base.ere = new byte[num];
		base.ere[0] = 123;
		base.ere[1] = 8;
		int i = 12;
		i += 4;
		System.Array.Copy(System.BitConverter.GetBytes((short)table.ᜄ), 0, base.ere, i, 2);
		i += 2;
		System.Array.Copy(System.BitConverter.GetBytes((short)table.ssc), 0, base.ere, i, 2);
		i += 2;
		int kind = ((int)format.ᜆ() == 0) ? (int)format.lkx() : 6;
		base.ere[i] = tw.ᜀ((BlockKind)kind);
		i++;
		base.ere[i] = (byte)bxv.ᜀ(format);
		i++;
		System.Array.Copy(System.BitConverter.GetBytes((ushort)format.ᜌ()), 0, base.ere, i, 2);
		i += 2;
		// Bit 0 of this flags byte is always set, and bit 1 is added when format.ᜁ() is true.
		base.ere[i] = 1;
		if (format.ᜁ())
		{
			base.ere[i] |= 2;
		}
		i++;
		// A 1 here marks that extra data follows, written by bxv.ᜀ. Without ssd the byte stays 0
		// and is skipped.
		if (table.ssd != null)
		{
			base.ere[i] = 1;
			i++;
			i = bxv.ᜀ(table.sse, table.ssd, base.ere, i);
		}
		else
		{
			i++;
		}
		bxv.ᜀ(format, base.ere, i);
	}

	internal void WriteHeader(int id)
	{
		ᜂ(18);
		base.ere = new byte[ᜋ()];
		base.ere[0] = 123;
		base.ere[1] = 8;
		base.ere[12] = 1;
		System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, base.ere, 16, 2);
	}
}
