using System;

/// <summary>
/// Builds its own byte buffer in Emit, then holds one RecordWriter4 child per list entry, which
/// VisitChildren walks after the base node.
/// </summary>
internal class BlockNode : PacketBase
{
	private PacketBase[] idp;

	internal BlockNode()
	{
		ᜁ((short)2174);
	}

	/// <summary>
	/// The base is visited first, then each child in array order; if Emit has not run, only the
	/// base is visited.
	/// </summary>
	internal override void VisitChildren(ByteSink sink)
	{
		base.VisitChildren(sink);
		if (idp == null)
		{
			return;
		}
		PacketBase[] children = idp;
		for (int index = 0; index < children.Length; index++)
		{
			PacketBase child = children[index];
			child.VisitChildren(sink);
		}
	}

	internal void Emit(spr᭄ context)
	{
		// Because the children are cleared first, a failure later in Emit leaves none from an
		// earlier call.
		idp = null;
		FontRecord fonts = (FontRecord)context.ᜄ();
		ᜂ(60);
		epv = new byte[(int)ᜋ()];
		int offset = WriteHeader(context);
		epv[offset] = (byte)context.ᜅ();
		offset += 2;
		if (context.ᜇ())
		{
			epv[offset] = 1;
		}
		// Offsets that are only advanced keep zero, since a new byte array starts zeroed.
		offset += 4;
		offset += 8;
		int valueCount = fonts.Count;
		int recordCount = 0;
		foreach (object item in fonts)
		{
			if (item is spr᫆)
			{
				recordCount++;
			}
		}
		// With 5 items, 2 of them spr᫆, valueCount is 3, or 4 if fonts.ᜀ() holds; recordCount is
		// 2.
		valueCount -= recordCount;
		if (fonts.ᜀ())
		{
			valueCount++;
		}
		Array.Copy(BitConverter.GetBytes(valueCount), 0, epv, offset, 4);
		offset += 4;
		Array.Copy(BitConverter.GetBytes(recordCount), 0, epv, offset, 4);
		offset += 4;
		epv[offset] = 8;
		offset++;
		offset += 5;
		Array.Copy(BitConverter.GetBytes(-1), 0, epv, offset, 4);
		// Children go in this order: plain values, then the optional null writer, then the spr᫆
		// records.
		idp = new PacketBase[valueCount + recordCount];
		int next = 0;
		foreach (object item in fonts)
		{
			if (!(item is spr᫆))
			{
				RecordWriter4 valueWriter = new RecordWriter4();
				valueWriter.WriteValue(context, item);
				idp[next++] = valueWriter;
			}
		}
		if (fonts.ᜀ())
		{
			RecordWriter4 nullWriter = new RecordWriter4();
			nullWriter.WriteNull(context);
			idp[next++] = nullWriter;
		}
		foreach (object item in fonts)
		{
			if (item is spr᫆)
			{
				RecordWriter4 recordWriter = new RecordWriter4();
				recordWriter.WriteRecord(context, (spr᫆)item);
				idp[next++] = recordWriter;
			}
		}
	}

	/// <summary>
	/// Fills bytes 0 to 11 and returns 12, the next free offset; byte 3 stays zero.
	/// </summary>
	private int WriteHeader(spr᭄ context)
	{
		epv[0] = 126;
		epv[1] = 8;
		epv[2] = 1;
		CellRange range = context.ᜆ().ᜀ().ᜇ();
		Array.Copy(BitConverter.GetBytes(range.nwh), 0, epv, 4, 2);
		Array.Copy(BitConverter.GetBytes(range.ᜁ), 0, epv, 6, 2);
		Array.Copy(BitConverter.GetBytes(range.ᜂ), 0, epv, 8, 2);
		Array.Copy(BitConverter.GetBytes(range.ᜃ), 0, epv, 10, 2);
		return 12;
	}
}
