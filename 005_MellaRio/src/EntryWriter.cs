/*
 * Packs a record's fields into a reused byte buffer at fixed offsets, in the machine's byte order,
 * and WriteEntry picks the two middle fields.
 */
using System;

internal class EntryWriter : BiffRecord2
{
	internal EntryWriter()
	{
		fvk((short) 520);
		fvg(16);
		fvc = new byte[fvf()];
	}

	internal void WriteEntry(Record A_0)
	{
		if (A_0.aiyd() > 0)
		{
			WriteRecord(A_0, A_0.aiyq(), A_0.aize() + 1);
		}
		else
		{
			WriteRecord(A_0, 0, 0);
		}
	}

	internal void WriteRecord(Record A_0, int A_1, int A_2)
	{
		Array.Copy(BitConverter.GetBytes((ushort) A_0.aixx), 0, fvc, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort) A_1), 0, fvc, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort) A_2), 0, fvc, 4, 2);
		Array.Copy(BitConverter.GetBytes(A_0.aiyt()), 0, fvc, 6, 2);
		int num = A_0.aiyl();
		// Moves bits 12–15 up to 28–31 and clears 12–15, so 0x1234 becomes 0x10000234.
		num = (num & 61440) << 16 | num & 268374015;
		Array.Copy(BitConverter.GetBytes(num), 0, fvc, 12, 4);
	}
}
