/*
 * Holds a two-byte flag payload that starts at 1 and is adjusted by ApplyMode.
 */
namespace mellaRio
{
    internal class FlagsPacket : BiffRecord3
	{
		internal FlagsPacket()
		{
			this.fwg((short)4159);
			this.fwc(2);
			this.buffer = new byte[2];
			this.buffer[0] = 1;
		}
		internal void ApplyMode(RecordKind2 A_0, CellKey A_1)
		{
			if (A_0 == (RecordKind2)70 || A_0 == (RecordKind2)72)
			{
				this.buffer[0] = 0;
			}
			// This follows the reset, so a selected key yields 2 for kinds 70 or 72, and 3
			// otherwise.
			if (A_1.IsSelected())
			{
				this.buffer[0] |= 2;
			}
		}
	}
}
