/*
 * Builds a 16-byte payload from a CellProperties: bounds Left and aeer as ushorts at offsets 0 and
 * 2, aees and Bottom cut to single bytes at 4 and 5, onr() at 6, and byte 7 left zero.
 */
using System;

internal  class ControlHeaderWriter : PacketBase
{
	internal  ControlHeaderWriter(CellProperties A_0)
	{
		fyz((short)566);
		fyr = new byte[16];
		fyv(16);
		CellBounds cellBounds = A_0.onl;
		Array.Copy(BitConverter.GetBytes((ushort)cellBounds.Left), 0, fyr, 0, 2);
		Array.Copy(BitConverter.GetBytes((ushort)cellBounds.aeer), 0, fyr, 2, 2);
		fyr[4] = (byte)cellBounds.aees;
		fyr[5] = (byte)cellBounds.Bottom;
		fyr[6] = A_0.onr();
		// When onx() is true, onm, onn, ono and onp fill bytes 8-15. Otherwise onu() gives only
		// onm and onn, and failing both, ono and onp go to 8 and 10. Unwritten bytes stay zero.
		if (A_0.onx())
		{
			Array.Copy(BitConverter.GetBytes((ushort)A_0.onm), 0, fyr, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)A_0.onn), 0, fyr, 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)A_0.ono), 0, fyr, 12, 2);
			Array.Copy(BitConverter.GetBytes((ushort)A_0.onp), 0, fyr, 14, 2);
			return;
		}
		if (A_0.onu())
		{
			Array.Copy(BitConverter.GetBytes((ushort)A_0.onm), 0, fyr, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)A_0.onn), 0, fyr, 10, 2);
			return;
		}
		Array.Copy(BitConverter.GetBytes((ushort)A_0.ono), 0, fyr, 8, 2);
		Array.Copy(BitConverter.GetBytes((ushort)A_0.onp), 0, fyr, 10, 2);
	}
}
