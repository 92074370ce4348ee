/*
 * Builds a 14-byte payload: six 16-bit words at offsets 0–10 in machine byte order, a flag byte at
 * 12, and byte 13 left zero. The constructor seeds defaults into the low bytes. EncodeState then
 * overwrites every word and the flag byte from a WorkbookContext2.
 */
using System;

internal class ParameterBlock : PacketBase
{
	internal ParameterBlock()
	{
		fye(4154);
		fya(14);
		fxw = new byte[14];
		fxw[0] = 20;
		fxw[2] = 15;
		fxw[4] = 30;
		fxw[6] = 100;
		fxw[8] = 100;
		fxw[10] = 150;
	}

	internal void SetWordAt0(int A_0)
	{
		// Only the low 16 bits survive, so 70000 is written as 4464. Short and ushort casts give
		// identical bytes.
		Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, fxw, 0, 2);
	}

	internal void SetWordAt2(int A_0)
	{
		Array.Copy(BitConverter.GetBytes((short)A_0), 0, fxw, 2, 2);
	}

	internal void SetWordAt4(int A_0)
	{
		Array.Copy(BitConverter.GetBytes((short)A_0), 0, fxw, 4, 2);
	}

	internal void SetWordAt6(int A_0)
	{
		Array.Copy(BitConverter.GetBytes((short)A_0), 0, fxw, 6, 2);
	}

	internal void SetWordAt8(int A_0)
	{
		Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, fxw, 8, 2);
	}

	internal void SetWordAt10(int A_0)
	{
		Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, fxw, 10, 2);
	}

	internal void EncodeState(WorkbookContext2 A_0)
	{
		SetWordAt0(A_0.rqp());
		SetWordAt2(A_0.rqr());
		SetWordAt4((int)A_0.rqu());
		SetWordAt6(A_0.rqt());
		SetWordAt8(A_0.rqw());
		SetWordAt10(A_0.rpz());
		// Starts as 0x14. For example, with rqs false, rpw true, kind 9 and rqo false: 20&251=16,
		// then |2=18.
		byte flags = 20;
		if (!A_0.rqs())
		{
			flags &= 251;
		}
		if (!A_0.rpw())
		{
			flags |= 1;
		}
		RecordKind kind = A_0.rpc();
		if (kind == (RecordKind)9
			|| kind == (RecordKind)18
			|| kind == (RecordKind)21
			|| kind == (RecordKind)24
			|| kind == (RecordKind)28
			|| kind == (RecordKind)31
			|| kind == (RecordKind)50
			|| kind == (RecordKind)53)
		{
			flags |= 2;
		}
		if (A_0.rqo())
		{
			flags |= 32;
		}
		fxw[12] = flags;
	}
}
