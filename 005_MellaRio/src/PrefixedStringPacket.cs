/*
 * Sets hqv to 508 and fills hqu with the count, then asls, then aslt. An absent string becomes
 * four 0xFF bytes.
 */
using Spire.License;
using System;
using MellaRio.Base;

internal class PrefixedStringPacket : RecordBase
{
	internal PrefixedStringPacket(belsarel24 A_0)
	{
		hqv = 508;
		// Each string takes 4 plus 2×length bytes. Lengths 3 and null give 4+10+4=18.
		int num = 4;
		if (A_0.aslt() != null)
		{
			num += 4 + A_0.aslt().Length * 2;
		}
		else
		{
			num += 4;
		}
		if (A_0.asls() != null)
		{
			num += 4 + A_0.asls().Length * 2;
		}
		else
		{
			num += 4;
		}
		hqu = new byte[num];
		byte[] value = new byte[4] { 255, 255, 255, 255 };
		Array.Copy(BitConverter.GetBytes(A_0.Count), 0, hqu, 0, 4);
		int num2 = 4;
		if (A_0.asls() != null)
		{
			BiffStringWriter.atys(hqu, ref num2, A_0.asls());
		}
		else
		{
			Array.Copy(value, 0, hqu, num2, 4);
			num2 += 4;
		}
		if (A_0.aslt() != null)
		{
			BiffStringWriter.atys(hqu, ref num2, A_0.aslt());
		}
		else
		{
			Array.Copy(value, 0, hqu, num2, 4);
			num2 += 4;
		}
	}
}
