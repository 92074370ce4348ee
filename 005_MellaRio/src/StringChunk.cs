/*
 * Builds packet 639 from a content part: three 4-byte integers, a flag byte at offset 12, then
 * from offset 14 an optional string followed by either raw bytes or a second string. Sizing and
 * writing use the same branches, so they must stay in step.
 */
using System;

internal class StringChunk : PacketBase
{
	internal StringChunk(ContentPart part)
	{
		hqq = 639;
		int num = 14;
		byte[] val = null;
		if (part.agna.aiwr())
		{
			val = part.agna.aixl();
		}
		if (part.agna.aiwn() != null && part.agna.aiwn().Length > 0)
		{
			// A three-character string takes 4 + 6 = 10 bytes. A null or empty one keeps only 4
			// zero bytes.
			num += 4 + part.agna.aiwn().Length * 2;
		}
		else
		{
			num += 4;
		}
		if (part.agna.aiwr())
		{
			num += val.Length;
		}
		else
		{
			num += 4 + part.agnc.Length * 2;
		}
		hqp = new byte[num];
		int kind = 0;
		if (!part.agna.aiws())
		{
			kind = 1;
		}
		Array.Copy(BitConverter.GetBytes(kind), 0, hqp, 0, 4);
		int option = 0;
		if (part.agna.aixm())
		{
			option = 1;
		}
		Array.Copy(BitConverter.GetBytes(option), 0, hqp, 4, 4);
		Array.Copy(BitConverter.GetBytes(CodeMapper.ParseInvariantInt(part.agnb)), 0, hqp, 8, 4);
		byte val2 = 0;
		if (part.agna.aiwr())
		{
			val2 |= 1;
		}
		hqp[12] = val2;
		int num2 = 14;
		if (part.agna.aiwn() != null && part.agna.aiwn().Length > 0)
		{
			ByteWriter.atyn(hqp, ref num2, part.agna.aiwn());
		}
		else
		{
			num2 += 4;
		}
		if (part.agna.aiwr())
		{
			Array.Copy(val, 0, hqp, num2, val.Length);
			return;
		}
		ByteWriter.atyn(hqp, ref num2, part.agnc);
	}
}
