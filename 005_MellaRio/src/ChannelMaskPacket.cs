/// <summary>
/// Builds a 34-byte buffer whose bytes 2 to 33 start fully set, then lets callers clear single bits
/// by index.
/// </summary>
internal class ChannelMaskPacket : PacketBase
{
	internal ChannelMaskPacket()
	{
		this.fyz(171);
		this.fyv(34);
		fyr = new byte[34];
		fyr[0] = 32;
		fyr[1] = 0;
		int num = 2;
		while (true)
		{
			if (num >= 34)
			{
				break;
			}
			fyr[num] = byte.MaxValue;
			num++;
		}
	}

	internal void ClearChannelBit(byte i)
	{
		byte b = (byte)(i / 8);
		byte b2 = (byte)(i % 8);
		byte b3 = (byte)(1 << (int)b2);
		// Bit i lives in byte 2 + i/8, so any byte index fits; for example, i = 10 subtracts 4
		// from byte 3.
		fyr[2 + (int)b] -= b3;
	}
}
