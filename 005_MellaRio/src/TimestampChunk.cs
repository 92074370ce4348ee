/*
 * Builds packet 471: a kind code, a double at offset 4, flags at 12 and 16, and optional trailing
 * bytes with their length at 20. Without those bytes the body stays 24 bytes.
 */
using System;

internal class TimestampChunk : PacketBase
{
	internal TimestampChunk(Segment2 segment)
	{
		hqq = 471;
		byte[] val = null;
		if (segment.jxi())
		{
			val = segment.jxj();
		}
		if (val == null)
		{
			hqp = new byte[24];
		}
		else
		{
			hqp = new byte[24 + val.Length];
		}
		Array.Copy(BitConverter.GetBytes(SpreadsheetRecordMapper.DataKindCode(segment.jxk())), 0, hqp, 0, 4);
		double value = segment.jxh();
		Array.Copy(BitConverter.GetBytes(value), 0, hqp, 4, 8);
		if (segment.jxl())
		{
			hqp[12] = 1;
			hqp[16] = 1;
		}
		if (val != null)
		{
			Array.Copy(BitConverter.GetBytes(val.Length), 0, hqp, 20, 4);
			Array.Copy(val, 0, hqp, 24, val.Length);
		}
	}
}
