/*
 * Walks a byte buffer of one-byte tokens, each followed by a fixed-size or length-prefixed
 * payload, from position up to end, and moves each token's position past it. When relocate is set,
 * some tokens have 16-bit row fields. Those rows are passed to StepWithinRange, ScanRangeWithFlags
 * or StepRangeBounds with firstRow, rowCount and a 65535 limit. Then either the row the helper
 * returned through ref is written back, or, if the helper returns true, the token byte itself is
 * changed. Tokens that name a sheet are handled only when the sheet index matches
 * record.GetItemCountValue(). Any token not listed ends the walk.
 */
using System;

internal partial class InstructionPatcher {
	/// <summary>
	/// Changes data in place and never assigns a new array to it. rowBase turns a signed relative
	/// row into an absolute one, and rowOrigin turns it back before it is stored.
	/// </summary>
	internal static void RelocateInstructions(WorksheetRecord record, bool relocate, int firstRow, int rowCount, int rowBase, int rowOrigin, int position, int end, ref byte[] data) {
		int row;
		int lastRow;
		int sheetRef;
		byte length;
		byte attribute;
		bool firstRelative;
		bool lastRelative;

		// A position of -1 means the buffer starts with a 16-bit byte count: if the first two
		// bytes give 10, the walk covers offsets 2 through 11.
		if (position == -1) {
			position = 2;
			end = position + BitConverter.ToUInt16(data, 0);
		}

		// Every case must add that token's exact payload size, or the next pass reads a payload
		// byte as a token.
		while (position < end) {
			byte token = data[position];
			switch (token) {
				case 1:
					// Here the row is shifted and clamped without any helper: with firstRow 4 and
					// rowCount 5, row 65534 becomes 65535, while row 3 stays as it is.
					if (relocate) {
						row = BitConverter.ToUInt16(data, position + 1);
						if (row >= firstRow) {
							row += rowCount;
							if (row > 65535) {
								row = 65535;
							}
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
						}
					}
					position += 5;
					break;
				// These tokens have no payload, so only the token byte is skipped.
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					position++;
					break;
				case 23:
					// The byte at +2 marks two bytes per unit: length 5 skips 13 bytes when it is
					// nonzero, and 8 bytes when it is zero.
					length = data[position + 1];
					if (data[position + 2] != 0) {
						position += (ushort)(length * 2 + 3);
					} else {
						position += (ushort)(length + 3);
					}
					break;
				case 25:
					attribute = data[position + 1];
					// Attribute 4 has a 16-bit count at +2 and skips 2*count+6 bytes, so a count
					// of 3 skips 12. Any other attribute skips 4.
					if (attribute == 4) {
						position += 2 * BitConverter.ToUInt16(data, position + 2) + 6;
					} else {
						position += 4;
					}
					break;
				// This case and each skip-only case after it move past a fixed payload and leave
				// its bytes unchanged.
				case 28: case 29:
					position += 2;
					break;
				case 30: case 33: case 65: case 97:
					position += 3;
					break;
				case 31:
					position += 9;
					break;
				case 32: case 64: case 96:
					position += 8;
					break;
				case 34: case 66: case 98:
					position += 4;
					break;
				case 35: case 67: case 99:
					position += 5;
					break;
				case 36: case 68: case 100:
					// Acts only when the flag byte at +4 has its high flag set. If the helper
					// returns true, the token byte gets 6 added instead of a row being stored.
					if (relocate && IsHighFlagSet(data[position + 4])) {
						row = BitConverter.ToUInt16(data, position + 1);
						if (StepWithinRange(firstRow, rowCount, ref row, 65535)) {
							data[position] = (byte)(data[position] + 6);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
						}
					}
					position += 5;
					break;
				case 37: case 69: case 101:
					if (relocate) {
						row = BitConverter.ToUInt16(data, position + 1);
						lastRow = BitConverter.ToUInt16(data, position + 3);
						// The flag bytes at +6 and +8 go to the helper along with the two rows.
						// Either both rows are written back, or neither is and the token gets 6
						// added.
						if (ScanRangeWithFlags(firstRow, rowCount, ref row, data[position + 6], ref lastRow, data[position + 8], 65535)) {
							data[position] = (byte)(data[position] + 6);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
							Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
						}
					}
					position += 9;
					break;
				case 38: case 39: case 40: case 70: case 71: case 72: case 102: case 103: case 104:
					position += 7;
					break;
				case 41: case 73: case 105:
					position += 3;
					break;
				case 42: case 74: case 106:
					position += 5;
					break;
				case 43: case 75: case 107:
					position += 9;
					break;
				case 44: case 76: case 108:
					if (relocate) {
						firstRelative = IsHighFlagSet(data[position + 4]);
						// A relative row is a signed offset: an offset of -2 with rowBase 10 gives
						// row 8. Storing row - rowOrigin with rowOrigin 10 gives -2 again if the
						// row does not change.
						if (firstRelative) {
							row = BitConverter.ToInt16(data, position + 1) + rowBase;
						} else {
							row = BitConverter.ToUInt16(data, position + 1);
						}
						if (StepWithinRange(firstRow, rowCount, ref row, 65535)) {
							data[position] = (byte)(data[position] - 2);
						} else if (firstRelative) {
							Array.Copy(BitConverter.GetBytes((short)(row - rowOrigin)), 0, data, position + 1, 2);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
						}
					}
					position += 5;
					break;
				case 45: case 77: case 109:
					if (relocate) {
						// Each end of the range is checked for being relative on its own, so one
						// row may be an offset and the other absolute.
						firstRelative = IsHighFlagSet(data[position + 6]);
						lastRelative = IsHighFlagSet(data[position + 8]);
						if (firstRelative) {
							row = BitConverter.ToInt16(data, position + 1) + rowBase;
						} else {
							row = BitConverter.ToUInt16(data, position + 1);
						}
						if (lastRelative) {
							lastRow = BitConverter.ToInt16(data, position + 3) + rowBase;
						} else {
							lastRow = BitConverter.ToUInt16(data, position + 3);
						}
						if (StepRangeBounds(firstRow, rowCount, ref row, ref lastRow, 65535)) {
							data[position] = (byte)(data[position] - 2);
						} else {
							if (firstRelative) {
								Array.Copy(BitConverter.GetBytes((short)(row - rowOrigin)), 0, data, position + 1, 2);
							} else {
								Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 1, 2);
							}
							if (lastRelative) {
								Array.Copy(BitConverter.GetBytes((short)(lastRow - rowOrigin)), 0, data, position + 3, 2);
							} else {
								Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 3, 2);
							}
						}
					}
					position += 9;
					break;
				case 57: case 89: case 121:
					position += 7;
					break;
				case 58: case 90: case 122:
					sheetRef = BitConverter.ToUInt16(data, position + 1);
					// Unlike the tokens above, this one does not check relocate. Its row sits at
					// +3, after the 16-bit sheet reference, and it is changed only when the sheet
					// index matches and the high flag at +6 is set.
					if (record.GetRows().GetExternSheets().GetSheetIndex(sheetRef) == record.GetItemCountValue() && IsHighFlagSet(data[position + 6])) {
						row = BitConverter.ToUInt16(data, position + 3);
						if (StepWithinRange(firstRow, rowCount, ref row, 65535)) {
							data[position] = (byte)(data[position] + 2);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
						}
					}
					position += 7;
					break;
				case 59: case 91: case 123:
					sheetRef = BitConverter.ToUInt16(data, position + 1);
					// Both rows come after the sheet reference, at +3 and +5, and the flags are at
					// +8 and +10.
					if (record.GetRows().GetExternSheets().GetSheetIndex(sheetRef) == record.GetItemCountValue()) {
						row = BitConverter.ToUInt16(data, position + 3);
						lastRow = BitConverter.ToUInt16(data, position + 5);
						if (ScanRangeWithFlags(firstRow, rowCount, ref row, data[position + 8], ref lastRow, data[position + 10], 65535)) {
							data[position] = (byte)(data[position] + 2);
						} else {
							Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, position + 3, 2);
							Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, position + 5, 2);
						}
					}
					position += 11;
					break;
				case 60: case 92: case 124:
					position += 7;
					break;
				case 61: case 93: case 125:
					position += 11;
					break;
				// An unlisted token returns at once, so any bytes after it up to end are left
				// unscanned and unchanged.
				default:
					return;
			}
		}
	}
}
