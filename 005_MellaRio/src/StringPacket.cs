/*
 * Builds two request layouts that share a shape: an 18-byte header with the text length at offset
 * 16, the encoded text from offset 18, then a two-byte trailing value.
 */
using System;

internal class StringPacket : PacketBase
{
	internal StringPacket()
	{
		fye(0x802);
	}

	internal void WriteRequest(Preferences preferences)
	{
		string text = preferences.adkf;
		// The 20 covers the 18 header bytes plus the two-byte trailer.
		fya((short)(20 + NameValidator2.bbjp(text)));
		fxw = new byte[fxz()];
		fxw[0] = 2;
		fxw[1] = 8;
		// Anything longer than 14 bytes runs into offset 16 and is overwritten by the length
		// written next.
		Array.Copy(preferences.adkg, 0, fxw, 2, preferences.adkg.Length);
		Array.Copy(BitConverter.GetBytes((short)text.Length), 0, fxw, 16, 2);
		int num = 18;
		// With empty text nothing is encoded, so the trailer lands at offset 18.
		if (text.Length > 0)
		{
			num += TextDecoder.alfu(fxw, num, text);
		}
		Array.Copy(BitConverter.GetBytes(preferences.adkh), 0, fxw, num, 2);
	}

	internal void WriteQuery(string text, bool flag)
	{
		fya((short)(20 + NameValidator2.bbjp(text)));
		fxw = new byte[fxz()];
		fxw[0] = 2;
		fxw[1] = 8;
		fxw[4] = 1;
		fxw[6] = 1;
		fxw[12] = 2;
		fxw[14] = 0x10;
		Array.Copy(BitConverter.GetBytes((short)text.Length), 0, fxw, 16, 2);
		int num = 18;
		num += TextDecoder.alfu(fxw, num, text);
		// A true flag writes 0 and a false flag writes 1.
		int num2 = (flag ? 0 : 1);
		Array.Copy(BitConverter.GetBytes((short)num2), 0, fxw, num, 2);
	}
}
