internal abstract partial class RecordStreamReader
{
	protected int position;

	protected int end;

	protected int size;

	protected byte[] data;

	public int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public bool HasMore()
	{
		return position < end;
	}

	public abstract void Load(byte[] buffer, int offset, int length);

	/// <summary>
	/// Advances position past the record at position without decoding it, by a fixed length chosen
	/// from its first byte; bytes 24 and 25 pick between two lengths by the following byte. For 25
	/// followed by 4, a 16-bit count at position+2 adds two bytes per item plus six, so a count of
	/// 3 advances 12. The advances for 35/67/99 (5) and 57/89/121 (7) match those in ReadReference.
	/// </summary>
	public virtual bool ScanNextRecord()
	{
		byte b = data[position];
		switch (b)
		{
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
		case 18:
		case 19:
		case 20:
		case 21:
		case 22:
			position++;
			return true;
		case 24:
			if (data[position + 1] != 25)
			{
				position += 6;
				return true;
			}
			position += 14;
			return true;
		case 25:
			if (data[position + 1] != 4)
			{
				position += 4;
				return true;
			}
			position += System.BitConverter.ToUInt16(data, position + 2) * 2 + 6;
			return true;
		case 28:
		case 29:
			position += 2;
			return true;
		case 30:
		case 33:
		case 41:
		case 46:
		case 47:
		case 65:
		case 73:
		case 78:
		case 79:
		case 97:
		case 105:
		case 110:
		case 111:
			position += 3;
			return true;
		case 34:
		case 66:
		case 98:
			position += 4;
			return true;
		case 35:
		case 67:
		case 99:
			position += 5;
			return true;
		case 31:
			position += 9;
			return true;
		case 38:
		case 39:
		case 40:
		case 57:
		case 70:
		case 71:
		case 72:
		case 89:
		case 102:
		case 103:
		case 104:
		case 121:
			position += 7;
			return true;
		// An unrecognized byte is logged, and position jumps to end so HasMore turns false and
		// scanning stops.
		default:
			ExceptionLogger.Log(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("▾㩀\udb9b", 15) + data[position]);
			position = end;
			return false;
		}
	}

	public abstract CellCursor ReadCursor(ParseContext context);

	/// <summary>
	/// Like the other two Is* checks, this only peeks at the byte at position and never advances.
	/// </summary>
	public bool IsFirstTokenKind()
	{
		byte b = data[position];
		switch (b)
		{
		case 36:
		case 44:
		case 58:
		case 60:
		case 68:
		case 76:
		case 90:
		case 92:
		case 100:
		case 108:
		case 122:
		case 124:
			return true;
		default:
			return false;
		}
	}

	public bool IsOperatorToken()
	{
		byte b = data[position];
		switch (b)
		{
		case 37:
		case 45:
		case 59:
		case 61:
		case 69:
		case 77:
		case 91:
		case 93:
		case 101:
		case 109:
		case 123:
		case 125:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// These are exactly the first bytes that ReadReference resolves rather than returning null
	/// for.
	/// </summary>
	public bool IsStructuredRefStart()
	{
		byte b = data[position];
		switch (b)
		{
		case 35:
		case 57:
		case 67:
		case 89:
		case 99:
		case 121:
			return true;
		default:
			return false;
		}
	}

	public abstract ArrayElement[][] ReadArray();

	/// <summary>
	/// Decodes the reference at position and advances past it; any other first byte returns null
	/// and leaves position unchanged.
	/// </summary>
	public ReferenceNode ReadReference(StyleSheet styleSheet)
	{
		switch (data[position])
		{
		case 35:
		case 67:
		case 99:
		{
			// The stored value is one-based, so a stored 1 gives index 0.
			int index = System.BitConverter.ToUInt16(data, position + 1) - 1;
			ChunkNode chunk = styleSheet.adzh().ses().pty(index);
			position += 5;
			// A book index of -1 marks a reference resolved without a book lookup.
			return new ReferenceNode(chunk, -1);
		}
		case 57:
		case 89:
		case 121:
		{
			int bookIndex = System.BitConverter.ToUInt16(data, position + 1);
			int itemIndex = System.BitConverter.ToUInt16(data, position + 3) - 1;
			position += 7;
			WorkbookContext workbook = styleSheet.adzh();
			int builderIndex = workbook.sft().lkz(bookIndex);
			ElementBuilder builder = null;
			// If the builder list is absent, the mapped index falls outside it, or amon() is true,
			// the item is resolved through ses().pty instead, keeping the book index.
			if (workbook.sgm() != null && builderIndex < workbook.sgm().Count)
			{
				builder = workbook.sgm().aigs(builderIndex);
				if (builder.amon())
				{
					builder = null;
				}
			}
			if (builder != null)
			{
				return new ReferenceNode((CellRange4)builder.amoi()[itemIndex], bookIndex);
			}
			ChunkNode chunk = workbook.ses().pty(itemIndex);
			return new ReferenceNode(chunk, bookIndex);
		}
		default:
			return null;
		}
	}

	public abstract string Describe();

	protected RecordStreamReader()
	{
	}
}
