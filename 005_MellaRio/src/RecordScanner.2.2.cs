/*
 * Shrinks a token byte stream by turning each 14-byte token that begins with 24 and 0x19 into an
 * 11-byte token built from lookups in the supplied context. CountEntries walks the stream using a
 * fixed size for each leading byte and counts those tokens. Rewrite calls it first to size the
 * output at three bytes less per token, then walks the same stream again and copies every other
 * token unchanged. A start of -1 means the stream follows a two-byte little-endian length, which
 * Rewrite updates. Both scans stop at an unlisted leading byte, or at a variable-length token that
 * would run past end or the array.
 */
using System;

internal partial class RecordScanner {
	/// <summary>
	/// Counts the 24/0x19 tokens before end or before the scan stops. Tokens are stepped over by
	/// size without reading their payload, so an unlisted leading byte ends the count with what has
	/// been found so far.
	/// </summary>
	internal static int CountEntries(byte[] data, int start, int end) {
		int count = 0;
		int offset = start;

		// With a stored length of 20, the tokens sit at offsets 2 to 21 and end is 22.
		if (offset == -1) {
			offset = 2;
			end = offset + System.BitConverter.ToUInt16(data, 0);
		}

		while (offset < end) {
			switch (data[offset]) {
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
				case 22: offset += 1; break;

				case 28:
				case 29: offset += 2; break;

				case 30:
				case 33:
				case 41:
				case 65:
				case 73:
				case 97:
				case 105: offset += 3; break;

				case 34:
				case 66:
				case 98: offset += 4; break;

				case 1:
				case 35:
				case 36:
				case 42:
				case 44:
				case 67:
				case 68:
				case 74:
				case 76:
				case 99:
				case 100:
				case 106:
				case 108: offset += 5; break;

				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 57:
				case 58:
				case 60:
				case 72:
				case 89:
				case 90:
				case 92:
				case 104:
				case 121:
				case 122:
				case 124: offset += 7; break;

				case 32:
				case 64:
				case 96: offset += 8; break;

				case 31:
				case 37:
				case 43:
				case 45:
				case 69:
				case 75:
				case 77:
				case 101:
				case 107:
				case 109: offset += 9; break;

				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125: offset += 11; break;

				// The second byte is a character count and the third is a flag: zero means one
				// byte per character, anything else two, plus a 3-byte header. A count of 5 with
				// flag 1 spans 13 bytes.
				case 23: {
					byte strLen = data[offset + 1];
					int strSize = data[offset + 2] == 0 ? strLen + 3 : strLen * 2 + 3;
					if (offset + strSize > end || offset + strSize > data.Length) return count;
					offset += (ushort) strSize;
					break;
				}

				// Only the 0x19 form is counted, because it is the one Rewrite shortens from 14 to
				// 11 bytes.
				case 24:
					if (data[offset + 1] == 0x19) {
						count++;
						offset += 14;
					} else if (data[offset + 1] == 0x1d) {
						offset += 6;
					} else {
						offset += 1;
					}
					break;

				case 25:
					switch (data[offset + 1]) {
						case 4:
							// The size is the two-byte count at offset+2, times 2, plus 6, so a
							// count of 3 spans 12 bytes.
							UInt16 def = System.BitConverter.ToUInt16(data, offset + 2);
							if (offset + def * 2 + 6 > end || offset + def * 2 + 6 > data.Length) return count;
							offset += def * 2 + 6; break;
						default: offset += 4; break;
					}
					break;

				default: return count;
			}
		}

		return count;
	}

	/// <summary>
	/// With nothing to replace, this returns data itself rather than a copy.
	/// </summary>
	internal static byte[] Rewrite(byte[] data, int start, int end, RecordContext context) {
		int count = CountEntries(data, start, end);
		int offset;
		byte[] retval;
		int wildPtr;

		if (count == 0) return data;

		offset = start;
		// The output size depends on CountEntries having found exactly the tokens this loop
		// shortens. wildPtr is the write position in retval.
		retval = new byte[data.Length - count * 3];
		wildPtr = 0;

		// The new prefix is the old length minus 3 per token. Bytes after the stream move back by
		// the same amount: a length of 20 with one token puts them at 19 instead of 22.
		if (offset == -1) {
			offset = 2;
			UInt16 length = System.BitConverter.ToUInt16(data, 0);
			end = offset + length;
			wildPtr = 2;
			Int16 len = (Int16) (length - count * 3);

			System.Array.Copy(System.BitConverter.GetBytes(len), 0, retval, 0, 2);
			if (end <= data.Length)
				System.Array.Copy(data, end, retval, len + 2, data.Length - end);
		}
		else {
			// Bytes before start are kept in place. The tail is copied before the loop, so the
			// early returns below still carry it.
			wildPtr = offset;
			System.Array.Copy(data, 0, retval, 0, offset);
			if (end <= data.Length)
				System.Array.Copy(data, end, retval, end - count * 3, data.Length - end);
		}

		int sheetIndex = context.kuf().sft().lkz(context.kuf().sfx(), context.kws());
		// Template for the replacement token: leading byte 0x5b, then sheetIndex as a
		// little-endian ushort.
		byte[] prefix = new byte[3];
		prefix[0] = 0x5b;
		System.Array.Copy(System.BitConverter.GetBytes((UInt16) sheetIndex), 0, prefix, 1, 2);

		while (offset < end) {
			switch (data[offset]) {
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
					retval[wildPtr++] = data[offset++];
					break;

				case 28:
				case 29:
					System.Array.Copy(data, offset, retval, wildPtr, 2);
					wildPtr += 2;
					offset += 2;
					break;

				case 30:
				case 33:
				case 41:
				case 65:
				case 73:
				case 97:
				case 105:
					System.Array.Copy(data, offset, retval, wildPtr, 3);
					wildPtr += 3;
					offset += 3;
					break;

				case 34:
				case 66:
				case 98:
					System.Array.Copy(data, offset, retval, wildPtr, 4);
					wildPtr += 4;
					offset += 4;
					break;

				case 1:
				case 35:
				case 36:
				case 42:
				case 44:
				case 67:
				case 68:
				case 74:
				case 76:
				case 99:
				case 100:
				case 106:
				case 108:
					System.Array.Copy(data, offset, retval, wildPtr, 5);
					wildPtr += 5;
					offset += 5;
					break;

				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 57:
				case 58:
				case 60:
				case 72:
				case 89:
				case 90:
				case 92:
				case 104:
				case 121:
				case 122:
				case 124:
					System.Array.Copy(data, offset, retval, wildPtr, 7);
					wildPtr += 7;
					offset += 7;
					break;

				case 32:
				case 64:
				case 96:
					System.Array.Copy(data, offset, retval, wildPtr, 8);
					wildPtr += 8;
					offset += 8;
					break;

				case 31:
				case 37:
				case 43:
				case 45:
				case 69:
				case 75:
				case 77:
				case 101:
				case 107:
				case 109:
					System.Array.Copy(data, offset, retval, wildPtr, 9);
					wildPtr += 9;
					offset += 9;
					break;

				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					System.Array.Copy(data, offset, retval, wildPtr, 11);
					wildPtr += 11;
					offset += 11;
					break;

				case 23: {
					byte strLen = data[offset + 1];
					int strSize = data[offset + 2] == 0 ? strLen + 3 : strLen * 2 + 3;
					if (offset + strSize > end || offset + strSize > data.Length) return retval;
					if (data[offset + 2] == 0) {
						System.Array.Copy(data, offset, retval, wildPtr, strLen + 3);
						wildPtr += strLen + 3;
						offset += (ushort) (strLen + 3);
					}
					else {
						System.Array.Copy(data, offset, retval, wildPtr, strLen * 2 + 3);
						wildPtr += strLen * 2 + 3;
						offset += (ushort) (strLen * 2 + 3);
					}
					break;
				}

				case 24:
					if (data[offset + 1] == 0x19) {
						// table column reference becomes an area reference
						int tableId = System.BitConverter.ToInt32(data, offset + 6);
						int column = System.BitConverter.ToUInt16(data, offset + 10);
						CellRef2 term = context.kvk().sob(tableId);
						// If the lookup fails or the column lies past pwd(), only the leading byte
						// is written. The other ten bytes stay zero from the array allocation.
						if (term == null || column >= term.pwd().Count) {
							retval[wildPtr] = 0x3d;
						} else {
							System.Array.Copy(prefix, 0, retval, wildPtr, 3);
							// Flag bits at offset+5 choose the leading byte: 0x8 gives 0x7b,
							// otherwise 0x4 gives 0x5b, otherwise 59.
							if ((data[offset + 5] & 0x8) != 0) {
								retval[wildPtr] = 0x7b;
							} else if ((data[offset + 5] & 0x4) != 0) {
								retval[wildPtr] = 0x5b;
							} else {
								retval[wildPtr] = 59;
							}

							// For example, pvz() 2 and column 1 give 3, pvx() 4 with pwu() above
							// zero gives a first row of 5, and pvy() 10 with pwv() true gives a
							// last row of 9.
							int col = term.pvz() + column;
							int firstRow = term.pvx();
							if (term.pwu() > 0) firstRow++;
							int lastRow = term.pvy();
							if (term.pwv()) lastRow--;

							System.Array.Copy(System.BitConverter.GetBytes((UInt16) firstRow), 0, retval, wildPtr + 3, 2);
							System.Array.Copy(System.BitConverter.GetBytes((UInt16) lastRow), 0, retval, wildPtr + 5, 2);
							// Only the low byte of the column is stored, at +7 and +9, so bytes +8
							// and +10 stay zero.
							retval[wildPtr + 7] = (byte) col;
							retval[wildPtr + 9] = (byte) col;
						}
						// Input moves 14 bytes but output only 11, which is where the 3 bytes per
						// token are saved.
						wildPtr += 11;
						offset += 14;
					} else if (data[offset + 1] == 0x1d) {
						System.Array.Copy(data, offset, retval, wildPtr, 6);
						wildPtr += 6;
						offset += 6;
					} else {
						retval[wildPtr++] = data[offset++];
					}
					break;

				case 25:
					if (data[offset + 1] == 4) {
						UInt16 recLen = System.BitConverter.ToUInt16(data, offset + 2);
						if (offset + recLen * 2 + 6 > end || offset + recLen * 2 + 6 > data.Length) return retval;
						System.Array.Copy(data, offset, retval, wildPtr, recLen * 2 + 6);
						wildPtr += recLen * 2 + 6;
						offset += recLen * 2 + 6;
					} else {
						System.Array.Copy(data, offset, retval, wildPtr, 4);
						wildPtr += 4;
						offset += 4;
					}
					break;

				// These leading bytes are copied and then end the rewrite, leaving the rest of
				// retval as allocated.
				case 26:
				case 27:
					retval[wildPtr++] = data[offset++];
					return retval;

				// An unlisted leading byte returns the output written so far along with the tail
				// copied earlier.
				default:
					return retval;
			}
		}

		return retval;
	}
}
