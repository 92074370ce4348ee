/*
 * Fills the inherited epv buffer with one record's bytes: WriteRecord builds the full form from a
 * RecordSpec and passes its variable parts to RecordEncoder, while WriteShortRecord builds an
 * 18-byte form carrying one 16-bit value.
 */
using System;

namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class ConditionalFormatExPacket : PacketBase
	{
		internal ConditionalFormatExPacket()
		{
			ᜁ((short)2171);
		}

		internal void WriteRecord(RecordSpec A_0)
		{
			sprₕ item = A_0.sqp;
			// The size is 26 fixed bytes (offsets 0 to 25), plus A_0.ᜁ() extra bytes when sqr is
			// set, plus 17 for the tail; with sqr null the buffer is 43 bytes and the last encoder
			// starts at offset 26.
			int num = 18;
			num += 8;
			if (A_0.sqr != null)
			{
				num += A_0.ᜁ();
			}
			num += 17;
			ᜂ((short)num);
			epv = new byte[num];
			epv[0] = 123;
			epv[1] = 8;
			int i = 12;
			i += 4;
			Array.Copy(BitConverter.GetBytes((short)A_0.ᜄ), 0, epv, i, 2);
			i += 2;
			Array.Copy(BitConverter.GetBytes((short)A_0.sqq), 0, epv, i, 2);
			i += 2;
			int kind = ((int)item.ᜆ() != 0) ? 6 : (int)item.ljo();
			epv[i] = ValueEncoder.ᜀ((CellKind)kind);
			i++;
			epv[i] = (byte)RecordEncoder.ᜀ(item);
			i++;
			Array.Copy(BitConverter.GetBytes((ushort)item.ᜌ()), 0, epv, i, 2);
			i += 2;
			// Flags byte at offset 24: bit 0 is always set, and bit 1 is added when item.ᜁ() is
			// true.
			epv[i] = 1;
			if (item.ᜁ())
			{
				epv[i] |= 2;
			}
			i++;
			if (A_0.sqr != null)
			{
				epv[i] = 1;
				i++;
				i = RecordEncoder.ᜀ(A_0.sqs, A_0.sqr, epv, i);
			}
			else
			{
				i++;
			}
			i = RecordEncoder.ᜀ(item, epv, i);
		}

		internal void WriteShortRecord(int A_0)
		{
			ᜂ(18);
			epv = new byte[ᜋ()];
			epv[0] = 123;
			epv[1] = 8;
			epv[12] = 1;
			Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, epv, 16, 2);
		}
	}
}
