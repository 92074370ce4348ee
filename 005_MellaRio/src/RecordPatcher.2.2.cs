/*
 * Walks a byte stream of variable-length tokens and rewrites every 14-byte token that starts with
 * 24 then 25 into an 11-byte token. Each token's first byte fixes its length, and some lengths are
 * read from the bytes that follow. CountEntries first only counts those tokens, so RebuildBuffer
 * can allocate its output at exactly 3 bytes shorter per token before it copies and converts. Both
 * passes must use the same length table and stop rules, or the output size and copy offsets no
 * longer line up. A pos of -1 means the stream carries its own UInt16 length prefix at offset 0.
 */
using System;

internal partial class RecordPatcher
{
	/// <summary>
	/// Returns how many 24-then-25 tokens lie between pos and end, stopping early with the count so
	/// far at the first byte that has no known length, which includes 26 and 27.
	/// </summary>
	internal static int CountEntries(byte[] bit, int pos, int end)
	{
		int statements = 0;
		// With pos -1 the range comes from the buffer: tokens start after the two-byte length, so
		// a prefix of 40 gives the range 2 to 42.
		if (pos == -1)
		{
			pos = 2;
			end = pos + BitConverter.ToUInt16(bit, 0);
		}
		while (pos < end)
		{
			byte b = bit[pos];
			switch (b)
			{
			case 23:
			{
				byte num = bit[pos + 1];
				// A nonzero flag byte doubles the body: with 5 at pos+1, the token is 13 bytes if
				// the flag is set and 8 if not.
				if (bit[pos + 2] != 0)
				{
					pos += (ushort)(num * 2 + 3);
				}
				else
				{
					pos += (ushort)(num + 3);
				}
				break;
			}
			case 24:
				// Only this 14-byte form is counted, because it is the one RebuildBuffer shrinks.
				if (bit[pos + 1] == 25)
				{
					statements++;
					pos += 14;
				}
				else if (bit[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
				if (bit[pos + 1] == 4)
				{
					// A UInt16 count at pos+2 sizes the token, so a count of 3 gives 3*2+6 = 12
					// bytes.
					pos += BitConverter.ToUInt16(bit, pos + 2) * 2 + 6;
				}
				else
				{
					pos += 4;
				}
				break;
			case 28:
			case 29:
				pos += 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				pos += 3;
				break;
			case 34:
			case 66:
			case 98:
				pos += 4;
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
				pos += 5;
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
				pos += 7;
				break;
			case 32:
			case 64:
			case 96:
				pos += 8;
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
				pos += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				pos += 11;
				break;
			default:
				// Bytes 3 to 22 are one-byte tokens, and any other byte ends the walk.
				if (b >= 3 && b <= 22)
				{
					pos++;
					break;
				}
				return statements;
			}
		}
		return statements;
	}

	/// <summary>
	/// Returns a new buffer with each counted token converted, or the input array itself when there
	/// are none.
	/// </summary>
	internal static byte[] RebuildBuffer(byte[] bit, int pos, int end, WorkbookContext context)
	{
		int num = CountEntries(bit, pos, end);
		if (num == 0)
		{
			return bit;
		}
		// Each conversion drops 3 bytes, so 2 conversions in a 100-byte buffer give 94 bytes.
		byte[] array = new byte[bit.Length - (num * 3)];
		int num2 = 0;
		if (pos == -1)
		{
			pos = 2;
			int length = BitConverter.ToUInt16(bit, 0);
			end = pos + length;
			num2 = 2;
			// The rewritten prefix is the old length minus the removed bytes, and the bytes after
			// the token range move up to follow the shorter range.
			short value = (short)(length - (num * 3));
			Array.Copy(BitConverter.GetBytes(value), 0, array, 0, 2);
			if (end <= bit.Length)
			{
				Array.Copy(bit, end, array, value + 2, bit.Length - end);
			}
		}
		else
		{
			// Without a prefix, bytes before pos are copied unchanged and writing resumes at pos,
			// while bytes after end shift down by 3 per conversion.
			num2 = pos;
			Array.Copy(bit, 0, array, 0, pos);
			if (end <= bit.Length)
			{
				Array.Copy(bit, end, array, end - (num * 3), bit.Length - end);
			}
		}
		// Computed once, so every converted token gets the same value in its bytes 1 and 2.
		int num10 = context.lnj().tcx().mef(context.lnj().tdb(), context.lpx());
		byte[] array2 = new byte[3] { 91, 0, 0 };
		Array.Copy(BitConverter.GetBytes((ushort)num10), 0, array2, 1, 2);
		while (pos < end)
		{
			byte b = bit[pos];
			switch (b)
			{
			case 23:
			{
				int num14 = bit[pos + 1];
				if (bit[pos + 2] != 0)
				{
					Array.Copy(bit, pos, array, num2, num14 * 2 + 3);
					num2 += num14 * 2 + 3;
					pos += (ushort)(num14 * 2 + 3);
				}
				else
				{
					Array.Copy(bit, pos, array, num2, num14 + 3);
					num2 += num14 + 3;
					pos += (ushort)(num14 + 3);
				}
				break;
			}
			case 24:
				if (bit[pos + 1] == 25)
				{
					// The Int32 at pos+6 selects the CellIterator, and the UInt16 at pos+10 must
					// be an index below its qrt() count.
					int num4 = BitConverter.ToInt32(bit, pos + 6);
					int num5 = BitConverter.ToUInt16(bit, pos + 10);
					CellIterator Operator = context.lop().tle(num4);
					if (Operator != null && num5 < Operator.qrt().Count)
					{
						Array.Copy(array2, 0, array, num2, 3);
						// Bit 8 of the byte at pos+5 takes priority over bit 4 when choosing the
						// leading byte 123, 91 or 59.
						if ((bit[pos + 5] & 8) != 0)
						{
							array[num2] = 123;
						}
						else if ((bit[pos + 5] & 4) != 0)
						{
							array[num2] = 91;
						}
						else
						{
							array[num2] = 59;
						}
						int num7 = Operator.qrp() + num5;
						int num8 = Operator.qrn();
						// num8 and num9 are adjusted by qsk() and qsl() before being written as
						// UInt16 values at offsets 3 and 5.
						if (Operator.qsk() > 0)
						{
							num8++;
						}
						int num9 = Operator.qro();
						if (Operator.qsl())
						{
							num9--;
						}
						Array.Copy(BitConverter.GetBytes((ushort)num8), 0, array, num2 + 3, 2);
						Array.Copy(BitConverter.GetBytes((ushort)num9), 0, array, num2 + 5, 2);
						// Only the low byte of qrp()+num5 is kept, written at offsets 7 and 9,
						// while offsets 8 and 10 stay zero from the fresh array.
						array[num2 + 7] = (byte)num7;
						array[num2 + 9] = (byte)num7;
					}
					else
					{
						// On a failed lookup only the leading byte 61 is written, and the other
						// ten bytes stay zero.
						array[num2] = 61;
					}
					// Either way the output advances 11 and the input 14, matching the 3 bytes per
					// token reserved by the allocation.
					num2 += 11;
					pos += 14;
				}
				else if (bit[pos + 1] == 29)
				{
					Array.Copy(bit, pos, array, num2, 6);
					num2 += 6;
					pos += 6;
				}
				else
				{
					array[num2++] = bit[pos++];
				}
				break;
			case 25:
				if (bit[pos + 1] == 4)
				{
					int num15 = BitConverter.ToUInt16(bit, pos + 2);
					Array.Copy(bit, pos, array, num2, num15 * 2 + 6);
					num2 += num15 * 2 + 6;
					pos += num15 * 2 + 6;
				}
				else
				{
					Array.Copy(bit, pos, array, num2, 4);
					num2 += 4;
					pos += 4;
				}
				break;
			case 26:
			case 27:
				array[num2++] = bit[pos++];
				// 26 and 27 are copied and end the rebuild at once, and CountEntries also stops on
				// them, so no counted token lies past this point.
				return array;
			case 28:
			case 29:
				Array.Copy(bit, pos, array, num2, 2);
				num2 += 2;
				pos += 2;
				break;
			case 30:
			case 33:
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				Array.Copy(bit, pos, array, num2, 3);
				num2 += 3;
				pos += 3;
				break;
			case 34:
			case 66:
			case 98:
				Array.Copy(bit, pos, array, num2, 4);
				num2 += 4;
				pos += 4;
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
				Array.Copy(bit, pos, array, num2, 5);
				num2 += 5;
				pos += 5;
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
				Array.Copy(bit, pos, array, num2, 7);
				num2 += 7;
				pos += 7;
				break;
			case 32:
			case 64:
			case 96:
				Array.Copy(bit, pos, array, num2, 8);
				num2 += 8;
				pos += 8;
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
				Array.Copy(bit, pos, array, num2, 9);
				num2 += 9;
				pos += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				Array.Copy(bit, pos, array, num2, 11);
				num2 += 11;
				pos += 11;
				break;
			default:
				// Any other byte ends the rebuild at the same point where CountEntries stops.
				if (b >= 3 && b <= 22)
				{
					array[num2++] = bit[pos++];
					break;
				}
				return array;
			}
		}
		return array;
	}
}
