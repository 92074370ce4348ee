/*
 * Walks a byte buffer of tokens, one token code at a time, and moves row numbers stored in the
 * tokens by rowShift when they are at or past firstRow. Each token code fixes how many bytes the
 * token takes, so the offset can step to the next token. Tokens that carry rows are rewritten in
 * place, either by writing the new row back or by changing the token code when a helper returns
 * true. Rows that are stored relative to a position are turned into absolute rows using sourceRow,
 * and are stored again relative to targetRow.
 */
using System;

internal partial class RecordScanner {
	internal static void PatchInstructions(RecordContext context, bool adjustLocal, int firstRow, int rowShift, int sourceRow, int targetRow, int offset, int bound, byte[] bytes) {
		int first = 0;
		int last = 0;
		int sheet = 0;
		// An offset of -1 makes the method read a 16-bit length from the first two bytes and then
		// scan the tokens that follow them, so the scan covers bytes 2 through length+1.
		if (offset == -1) {
			offset = 2;
			bound = offset + BitConverter.ToUInt16(bytes, 0);
		}
		while (offset < bound) {
			byte token = bytes[offset];
			switch (token) {
			case 1:
				if (adjustLocal) {
					first = BitConverter.ToUInt16(bytes, offset + 1);
					// Rows below firstRow stay as they are. For example, 100 with firstRow 50 and
					// rowShift 10 becomes 110, while 65530 would become 65540 and is clamped to
					// 65535.
					if (first >= firstRow) {
						first += rowShift;
						if (first > 65535) {
							first = 65535;
						}
						Array.Copy(BitConverter.GetBytes((ushort)first), 0, bytes, offset + 1, 2);
					}
				}
				offset += 5;
				break;
			case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
			case 11: case 12: case 13: case 14: case 15: case 16: case 17:
			case 18: case 19: case 20: case 21: case 22:
				offset++;
				break;
			// The byte after the code is a length, and a nonzero flag after that means two bytes
			// per unit. A length of 5 skips 13 bytes with the flag set and 8 bytes without it.
			case 23: {
				byte length = bytes[offset + 1];
				if (bytes[offset + 2] != 0) {
					offset += (ushort)(length * 2 + 3);
				} else {
					offset += (ushort)(length + 3);
				}
				break;
			}
			case 25: {
				// Only kind 4 carries a 16-bit size at offset+4. The token then spans that size
				// plus 4 bytes.
				byte kind = bytes[offset + 1];
				if (kind == 4) {
					ushort size = BitConverter.ToUInt16(bytes, offset + 4);
					offset += size + 4;
				} else {
					offset += 4;
				}
				break;
			}
			case 28: case 29:
				offset += 2;
				break;
			case 30: case 33: case 41: case 65: case 73: case 97: case 105:
				offset += 3;
				break;
			case 34: case 66: case 98:
				offset += 4;
				break;
			case 35: case 42: case 67: case 74: case 99: case 106:
				offset += 5;
				break;
			case 38: case 39: case 70: case 71: case 102: case 103:
			case 40: case 57: case 60: case 72: case 89: case 92: case 104: case 121: case 124:
				offset += 7;
				break;
			case 32: case 64: case 96:
				offset += 8;
				break;
			case 31: case 43: case 75: case 107:
				offset += 9;
				break;
			case 61: case 93: case 125:
				offset += 11;
				break;
			case 36: case 68: case 100:
				if (adjustLocal) {
					first = BitConverter.ToUInt16(bytes, offset + 1);
					if (StepWithinLimit(firstRow, rowShift, ref first, 65535)) {
						// When the helper returns true, only the token code changes (by adding 6),
						// and the row bytes are left as they were.
						bytes[offset] = (byte)(bytes[offset] + 6);
					} else {
						Array.Copy(BitConverter.GetBytes((ushort)first), 0, bytes, offset + 1, 2);
					}
				}
				offset += 5;
				break;
			case 37: case 69: case 101:
				if (adjustLocal) {
					first = BitConverter.ToUInt16(bytes, offset + 1);
					last = BitConverter.ToUInt16(bytes, offset + 3);
					// A range from row 0 to 65535 is left untouched.
					if (first != 0 || last != 65535) {
						if (StepRange(firstRow, rowShift, ref first, ref last, 65535)) {
							bytes[offset] = (byte)(bytes[offset] + 6);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)first), 0, bytes, offset + 1, 2);
							Array.Copy(BitConverter.GetBytes((ushort)last), 0, bytes, offset + 3, 2);
						}
					}
				}
				offset += 9;
				break;
			case 44: case 76: case 108:
				if (adjustLocal) {
					// Bit 7 of the byte at offset+4 marks the row as a signed offset from
					// sourceRow rather than an absolute row.
					bool relative = IsBit7Set(bytes[offset + 4]);
					if (relative) {
						first = BitConverter.ToInt16(bytes, offset + 1) + sourceRow;
					} else {
						first = BitConverter.ToUInt16(bytes, offset + 1);
					}
					if (StepWithinLimit(firstRow, rowShift, ref first, 65535)) {
						bytes[offset] = (byte)(bytes[offset] - 2);
					} else if (relative) {
						// The shifted row is stored back as a signed offset from targetRow, so it
						// keeps its relative form.
						Array.Copy(BitConverter.GetBytes((short)(first - targetRow)), 0, bytes, offset + 1, 2);
					} else {
						Array.Copy(BitConverter.GetBytes((ushort)first), 0, bytes, offset + 1, 2);
					}
				}
				offset += 5;
				break;
			case 45: case 77: case 109:
				if (adjustLocal) {
					// The first and last rows each have their own relative flag, so each row is
					// converted and written back separately.
					bool firstRelative = IsBit7Set(bytes[offset + 6]);
					bool lastRelative = IsBit7Set(bytes[offset + 8]);
					if (firstRelative) {
						first = BitConverter.ToInt16(bytes, offset + 1) + sourceRow;
					} else {
						first = BitConverter.ToUInt16(bytes, offset + 1);
					}
					if (lastRelative) {
						last = BitConverter.ToInt16(bytes, offset + 3) + sourceRow;
					} else {
						last = BitConverter.ToUInt16(bytes, offset + 3);
					}
					if (StepRange(firstRow, rowShift, ref first, ref last, 65535)) {
						bytes[offset] = (byte)(bytes[offset] - 2);
					} else {
						if (firstRelative) {
							Array.Copy(BitConverter.GetBytes((short)(first - targetRow)), 0, bytes, offset + 1, 2);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)first), 0, bytes, offset + 1, 2);
						}
						if (lastRelative) {
							Array.Copy(BitConverter.GetBytes((short)(last - targetRow)), 0, bytes, offset + 3, 2);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)last), 0, bytes, offset + 3, 2);
						}
					}
				}
				offset += 9;
				break;
			case 58: case 90: case 122:
				// These tokens are patched whether or not adjustLocal is set, but only when the
				// sheet index they carry resolves to context.kws().
				sheet = BitConverter.ToUInt16(bytes, offset + 1);
				if (context.kuf().sft().llb(sheet) == context.kws()) {
					first = BitConverter.ToUInt16(bytes, offset + 3);
					if (StepWithinLimit(firstRow, rowShift, ref first, 65535)) {
						bytes[offset] = (byte)(bytes[offset] + 2);
					} else {
						Array.Copy(BitConverter.GetBytes((ushort)first), 0, bytes, offset + 3, 2);
					}
				}
				offset += 7;
				break;
			case 59: case 91: case 123:
				sheet = BitConverter.ToUInt16(bytes, offset + 1);
				if (context.kuf().sft().llb(sheet) == context.kws()) {
					first = BitConverter.ToUInt16(bytes, offset + 3);
					last = BitConverter.ToUInt16(bytes, offset + 5);
					if (first != 0 || last != 65535) {
						if (StepRange(firstRow, rowShift, ref first, ref last, 65535)) {
							bytes[offset] = (byte)(bytes[offset] + 2);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)first), 0, bytes, offset + 3, 2);
							Array.Copy(BitConverter.GetBytes((ushort)last), 0, bytes, offset + 5, 2);
						}
					}
				}
				offset += 11;
				break;
			// An unknown token code ends the scan at once, and any bytes after it are left
			// unpatched.
			default:
				return;
			}
		}
	}
}
