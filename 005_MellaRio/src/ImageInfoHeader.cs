/*
 * Builds six bytes: 100 and 1 when StatusChecker.ajxb accepts aien(). Otherwise it writes aiex()
 * as 16 bits, then 2 for Stack or 1 for Stretch, then flags starting at 1, adding 2 for aifd() and
 * 4 for aifr().
 */
using System;
using System.Text;

internal class ImageInfoHeader : PacketBase
{
	internal ImageInfoHeader(SheetContext2 A_0, ChartObject A_1)
	{
		eos((short)4123);
		eoj = A_0;
		eoo(6);
		eok = new byte[6];
		if (StatusChecker.ajxb(A_1.aien()))
		{
			eok[0] = 100;
			eok[2] = 1;
			return;
		}
		Array.Copy(BitConverter.GetBytes((ushort)A_1.aiex()), 0, eok, 0, 2);
		switch (A_1.aifp())
		{
		case FillMode3.Stack:
			eok[2] = 2;
			break;
		case FillMode3.Stretch:
			eok[2] = 1;
			break;
		}
		eok[4] = 1;
		if (A_1.aifd())
		{
			eok[4] |= 2;
		}
		if (A_1.aifr())
		{
			eok[4] |= 4;
		}
	}
}
