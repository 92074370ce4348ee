/// <summary>
/// Serializes one block of sheet cells into a 4-byte header followed by a slot per column. Each
/// slot is a type byte plus payload: number 1, string 2, boolean 4, error 16. Non-string slots are
/// 9 bytes and strings vary in length. SerializeSheet first stores MeasureCellBlock's total in
/// _remainingSize. A total of at most 8224 fills ffi in one pass. Otherwise ffi gets 8224 bytes and
/// StartNextChunk adds RecordChunk parts to _chunks as each buffer fills. WriteParts then emits
/// ffp(), ffl(), ffi and the chunks in creation order.
/// </summary>
internal class SheetRecordWriter : RecordBase
{
	private System.Collections.ArrayList _chunks;

	private int _remainingSize;

	internal SheetRecordWriter()
	{
		this.ffq(90);
	}

	/// <summary>
	/// Returns 0 when the sheet check fails. Otherwise every column from first to last is sized at
	/// 9 bytes. A string cell whose text is not an error kind swaps its 9 for a 4-byte header plus
	/// its text. Example: columns 2..4
	/// with one 3-char single-byte string gives 3*9 - 9 + 7 + 4 = 29.
	/// </summary>
	internal int MeasureCellBlock(SheetModel A_0, System.Collections.ArrayList A_1)
	{
		if (!A_0.kqb())
		{
			return 0;
		}
		// The first and last entries give the column span, so the list is taken as sorted by
		// column. An empty ArrayList throws here.
		int firstColumn = ((CellRecord)A_1[0]).icm;
		int lastColumn = ((CellRecord)A_1[A_1.Count - 1]).icm;
		int size = lastColumn - firstColumn + 1;
		size *= 9;
		for (int i = 0; i < A_1.Count; i++)
		{
			CellRecord cell = (CellRecord)A_1[i];
			if (cell.icp() != CellValueType.String || ParseErrorText(cell.icn.ToString()) != ValueKind2.None)
			{
				continue;
			}
			size -= 9;
			string text = cell.icn.ToString();
			// The size chosen here has to equal the length of zrf's bytes for the same text,
			// because SerializeSheet allocates exactly this total when it fits in one part.
			if (!StringUtil.zro(text))
			{
				size += 4 + text.Length * 2;
			}
			else
			{
				size += 4 + text.Length;
			}
		}
		// Adds the 4-byte header written before the first slot.
		size += 4;
		return size;
	}

	/// <summary>
	/// Closes the part being filled at the offset reached: sets its length through ffm, subtracts
	/// the bytes used from _remainingSize and resets the offset to 0. It then allocates a next
	/// buffer of min(8224, remaining). Example: 10000 remaining with 8220 used leaves 1780, so the
	/// next buffer is 1780 bytes.
	/// </summary>
	private RecordBase StartNextChunk(RecordBase A_0, ref int A_1)
	{
		A_0.ffm((short)A_1);
		this._remainingSize -= A_1;
		A_1 = 0;
		RecordChunk chunk = new RecordChunk();
		byte[] array = null;
		if (this._remainingSize >= 8224)
		{
			array = new byte[8224];
		}
		else
		{
			array = new byte[this._remainingSize];
		}
		chunk.ffq(array);
		this._chunks.Add(chunk);
		return chunk;
	}

	internal void SerializeSheet(SheetModel A_0)
	{
		System.Collections.ArrayList cells = A_0.kqd();
		this._remainingSize = this.MeasureCellBlock(A_0, cells);
		// 8224 is the per-part limit, the same limit StartNextChunk uses for chunk buffers.
		if (this._remainingSize <= 8224)
		{
			this.ffm((short)this._remainingSize);
			this.ffi = new byte[this._remainingSize];
			int offset = 4;
			this.ffi[0] = (byte)A_0.kpz();
			this.ffi[1] = (byte)A_0.kqc();
			// Starting one column before the column in byte 1 means a first cell at that column
			// opens no gap.
			int lastColumn = this.ffi[1] - 1;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)A_0.kpy()), 0, this.ffi, 2, 2);
			for (int i = 0; i < cells.Count; i++)
			{
				CellRecord cell = (CellRecord)cells[i];
				if (lastColumn + 1 != cell.icm)
				{
					// Skipped columns stay as zeroed 9-byte slots. Example: last column 3 and next
					// cell at 6 advances the offset by 2 * 9 = 18.
					offset += (cell.icm - lastColumn - 1) * 9;
				}
				lastColumn = cell.icm;
				if (cell.icn == null)
				{
					offset += 9;
					continue;
				}
				switch (cell.icp())
				{
				case CellValueType.Empty:
					offset += 9;
					break;
				case CellValueType.Number:
					this.ffi[offset] = 1;
					System.Array.Copy(System.BitConverter.GetBytes(cell.icq()), 0, this.ffi, offset + 1, 8);
					offset += 9;
					break;
				case CellValueType.Error:
					this.ffi[offset] = 16;
					this.WriteErrorCode(cell.icr(), this.ffi, offset);
					offset += 9;
					break;
				case CellValueType.Boolean:
					this.ffi[offset] = 4;
					if (cell.ict())
					{
						this.ffi[offset + 1] = 1;
					}
					offset += 9;
					break;
				case CellValueType.String:
				default:
				{
					string text = cell.icn.ToString();
					bool parsed = false;
					// Text that parses to an error kind becomes a 9-byte error slot. This matches
					// MeasureCellBlock, which leaves such cells at 9.
					ValueKind2 kind = FormatParser2.auwt(text, out parsed);
					if (parsed && kind != ValueKind2.None)
					{
						this.ffi[offset] = 16;
						this.WriteErrorCode(kind, this.ffi, offset);
						offset += 9;
						break;
					}
					this.ffi[offset] = 2;
					byte[] bytes = StringUtil.zrf(text);
					if (bytes == null)
					{
						this.ffi[offset + 3] = 0;
						offset += 4;
						break;
					}
					// Bytes 1 and 2 hold the character count, not the byte count.
					System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, this.ffi, offset + 1, 2);
					// The flag is 0 when the encoding used one byte per character and 1 otherwise.
					// Example: "abc" as 3 bytes gives 0, and as 6 bytes gives 1.
					this.ffi[offset + 3] = (byte)((bytes.Length != text.Length) ? 1 : 0);
					System.Array.Copy(bytes, 0, this.ffi, offset + 4, bytes.Length);
					offset += 4 + bytes.Length;
					break;
				}
				}
			}
		}
		else
		{
			byte[] buffer;
			this.ffi = buffer = new byte[8224];
			// current tracks the part whose buffer is being filled. It starts as this record,
			// whose own ffi is the first buffer.
			RecordBase current = this;
			this._chunks = new System.Collections.ArrayList();
			int offset = 4;
			this.ffi[0] = (byte)A_0.kpz();
			this.ffi[1] = (byte)A_0.kqc();
			int lastColumn = this.ffi[1] - 1;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)A_0.kpy()), 0, this.ffi, 2, 2);
			for (int i = 0; i < cells.Count; i++)
			{
				CellRecord cell = (CellRecord)cells[i];
				// Gaps between columns keep their 9-byte zeroed slots, each moved whole to the
				// next chunk when it does not fit.
				for (int gap = lastColumn + 1; gap < cell.icm; gap++)
				{
					if (offset + 9 > buffer.Length)
					{
						current = this.StartNextChunk(current, ref offset);
						buffer = current.ffo();
					}
					offset += 9;
				}
				lastColumn = cell.icm;
				// Only plain strings may be split across parts. Every other slot is moved whole to
				// the next part.
				if (cell.icp() == CellValueType.String && ParseErrorText(cell.icn.ToString()) == ValueKind2.None)
				{
					if (offset + 4 > buffer.Length)
					{
						current = this.StartNextChunk(current, ref offset);
						buffer = current.ffo();
					}
					string text = cell.icn.ToString();
					byte[] bytes = StringUtil.zrf(text);
					buffer[offset] = 2;
					System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, buffer, offset + 1, 2);
					buffer[offset + 3] = 0;
					if (bytes == null)
					{
						offset += 4;
						continue;
					}
					// Steps past the type and length bytes only. The flag byte at the new offset
					// is written by the loop or after it, replacing the 0 set above.
					offset += 3;
					int position = 0;
					int free = buffer.Length - offset;
					// needed counts the text bytes still to copy plus one flag byte.
					int needed = bytes.Length - position + 1;
					bool compressed = bytes.Length == text.Length;
					byte flag = (byte)(compressed ? 0 : 1);
					// Each pass writes a flag, fills the rest of the buffer with text and opens
					// the next part, which then begins with its own flag. Example: 100 bytes free
					// and 300 two-byte bytes left gives flag, 99 trimmed to 98 bytes copied, and
					// then 203 needed in the next part.
					while (free < needed)
					{
						buffer[offset] = flag;
						offset++;
						free--;
						// For two-byte text, an odd remaining byte count is trimmed by one
						// before the copy.
						if (!compressed && free % 2 != 0)
						{
							free--;
						}
						System.Array.Copy(bytes, position, buffer, offset, free);
						position += free;
						offset += free;
						// MeasureCellBlock did not count the flag byte that each continuation
						// repeats, so one is added before sizing the next buffer.
						this._remainingSize++;
						current = this.StartNextChunk(current, ref offset);
						buffer = current.ffo();
						offset = 0;
						free = buffer.Length - offset;
						needed = bytes.Length - position + 1;
					}
					buffer[offset] = flag;
					offset++;
					// The remainder fits, so needed - 1 text bytes follow the flag.
					System.Array.Copy(bytes, position, buffer, offset, needed - 1);
					offset += needed - 1;
					continue;
				}
				if (offset + 9 > buffer.Length)
				{
					current = this.StartNextChunk(current, ref offset);
					buffer = current.ffo();
				}
				if (cell.icn == null)
				{
					offset += 9;
					continue;
				}
				switch (cell.icp())
				{
				case CellValueType.Empty:
					offset += 9;
					break;
				case CellValueType.Number:
					buffer[offset] = 1;
					System.Array.Copy(System.BitConverter.GetBytes(cell.icq()), 0, buffer, offset + 1, 8);
					offset += 9;
					break;
				case CellValueType.Error:
					buffer[offset] = 16;
					this.WriteErrorCode(cell.icr(), buffer, offset);
					offset += 9;
					break;
				case CellValueType.Boolean:
					buffer[offset] = 4;
					if (cell.ict())
					{
						buffer[offset + 1] = 1;
					}
					offset += 9;
					break;
				case CellValueType.String:
				default:
					// Plain strings were handled above, so a string-typed cell reaching here holds
					// error text or a ValueKind2.
					if (cell.icn is ValueKind2)
					{
						buffer[offset] = 16;
						this.WriteErrorCode((ValueKind2)cell.icn, buffer, offset);
						offset += 9;
					}
					else if (cell.icp() == CellValueType.String)
					{
						buffer[offset] = 16;
						this.WriteErrorCode(ParseErrorText(cell.icn.ToString()), buffer, offset);
						offset += 9;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns None when the text does not parse, whatever kind auwt reports.
	/// </summary>
	private static ValueKind2 ParseErrorText(string A_0)
	{
		bool parsed = false;
		ValueKind2 kind = FormatParser2.auwt(A_0, out parsed);
		return parsed ? kind : ValueKind2.None;
	}

	/// <summary>
	/// Writes one code byte just after the type byte. Kinds not listed leave that byte as it was,
	/// which is zero in a new buffer.
	/// </summary>
	private void WriteErrorCode(ValueKind2 A_0, byte[] A_1, int A_2)
	{
		switch (A_0)
		{
		case ValueKind2.DivideByZero:
			A_1[A_2 + 1] = 7;
			break;
		case ValueKind2.NotAvailable:
			A_1[A_2 + 1] = 42;
			break;
		case ValueKind2.InvalidName:
			A_1[A_2 + 1] = 29;
			break;
		case ValueKind2.Null:
			A_1[A_2 + 1] = 0;
			break;
		case ValueKind2.InvalidNumber:
			A_1[A_2 + 1] = 36;
			break;
		case ValueKind2.InvalidReference:
			A_1[A_2 + 1] = 23;
			break;
		case ValueKind2.InvalidValue:
			A_1[A_2 + 1] = 15;
			break;
		}
	}

	internal override void WriteParts(IRecordWriter A_0)
	{
		// ffp() and ffl() are written before this record's own buffer. Chunks follow only when the
		// chunked path ran.
		A_0.acgw(this.ffp());
		A_0.acgw(this.ffl());
		A_0.acgw(this.ffi);
		if (this._chunks == null)
		{
			return;
		}
		for (int i = 0; i < this._chunks.Count; i++)
		{
			RecordChunk chunk = (RecordChunk)this._chunks[i];
			chunk.__n5feceb66ffc86f38d952786c(A_0);
		}
	}
}
