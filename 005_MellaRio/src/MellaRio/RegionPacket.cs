/*
 * Holds a 12-byte payload that each setter rebuilds from scratch with the same two leading bytes.
 * Each setter then fills it from byte 4 onward with either four coordinates or a fixed pattern
 * chosen by number.
 */
using System;
using System.Text;

namespace mellaRio
{
    internal class RegionPacket : BiffRecord3
	{
		internal RegionPacket()
		{
			this.fwg((short)2130);
		}
		internal void SetRectangle(int A_0, int A_1, int A_2, int A_3)
		{
			this.fwc(12);
			this.buffer = new byte[(int)this.fwb()];
			this.buffer[0] = 82;
			this.buffer[1] = 8;
			// Each value is cast to ushort and copied in platform byte order, so 70000 is stored
			// as 4464.
			Array.Copy(BitConverter.GetBytes((ushort)A_0), 0, this.buffer, 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)A_1), 0, this.buffer, 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)A_2), 0, this.buffer, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)A_3), 0, this.buffer, 10, 2);
		}
		internal void SetAlert(int A_0)
		{
			this.fwc(12);
			this.buffer = new byte[(int)this.fwb()];
			this.buffer[0] = 82;
			this.buffer[1] = 8;
			switch (A_0)
			{
			case 1:
				this.buffer[4] = 13;
				return;
			default:
				// Values other than 1 and 2 leave only the two leading bytes set.
				return;
			case 2:
				this.buffer[4] = 2;
				this.buffer[6] = 5;
				this.buffer[8] = byte.MaxValue;
				this.buffer[9] = byte.MaxValue;
				return;
			}
		}
		internal void SetMode(int A_0)
		{
			this.fwc(12);
			this.buffer = new byte[(int)this.fwb()];
			this.buffer[0] = 82;
			this.buffer[1] = 8;
			switch (A_0)
			{
			case 1:
				this.buffer[4] = 13;
				return;
			case 2:
				this.buffer[4] = 4;
				this.buffer[8] = 1;
				return;
			default:
				return;
			}
		}
	}
}
