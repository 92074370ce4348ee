/*
 * Packs six values from a CellReader into a 48-byte payload, eight bytes each at offsets 0, 8, 16,
 * 24, 32 and 40 in call order, in BitConverter's platform byte order.
 */
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class EightFieldRecord : BaseRecord
	{
		internal EightFieldRecord(CellReader A_0)
		{
			ᜁ = 476;
			flv = new byte[48];
			Array.Copy(BitConverter.GetBytes(A_0.kux()), 0, flv, 0, 8);
			Array.Copy(BitConverter.GetBytes(A_0.ᜎ()), 0, flv, 8, 8);
			Array.Copy(BitConverter.GetBytes(A_0.ᜈ()), 0, flv, 16, 8);
			Array.Copy(BitConverter.GetBytes(A_0.kva()), 0, flv, 24, 8);
			Array.Copy(BitConverter.GetBytes(A_0.kuu()), 0, flv, 32, 8);
			Array.Copy(BitConverter.GetBytes(A_0.ᜆ()), 0, flv, 40, 8);
		}
	}
}
