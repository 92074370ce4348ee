/*
 * Builds a 16-byte record after passing 2057 to ᜁ. WriteHeader must run first because it allocates
 * the body; each constructor then fills bytes 2–3, and SetHistoryFlags may later overwrite bytes
 * 12–15.
 */
using System;

internal class BeginFileRecord : PacketBase
{
	internal BeginFileRecord(sprẠ A_0, sprἋ A_1)
	{
		WriteHeader(A_1);
		SetSubstreamType(A_0);
		// Replaces the 4 that WriteHeader put in byte 13.
		epv[13] = 3;
	}

	private void WriteHeader(sprἋ A_0)
	{
		ᜁ((short)2057);
		ᜂ(16);
		epv = new byte[16];
		epv[1] = 6;
		if (A_0 == sprἋ.ᜁ)
		{
			epv[4] = 124;
			epv[5] = 32;
		}
		else
		{
			epv[4] = 23;
			epv[5] = 25;
		}
		epv[6] = 205;
		epv[7] = 7;
		epv[8] = 201;
		epv[9] = 192;
		epv[12] = 6;
		epv[13] = 4;
	}

	internal BeginFileRecord(sprἋ A_0)
	{
		WriteHeader(A_0);
		epv[2] = 5;
		epv[3] = 0;
	}

	private void SetSubstreamType(sprẠ A_0)
	{
		switch (A_0)
		{
		case sprẠ.ᜃ:
			epv[2] = 64;
			epv[3] = 0;
			return;
		case sprẠ.ᜂ:
			epv[2] = 32;
			epv[3] = 0;
			return;
		case sprẠ.ᜁ:
			epv[2] = 16;
			epv[3] = 0;
			return;
		}
		// Any unlisted value gets the same 16 as sprẠ.ᜁ.
		epv[2] = 16;
		epv[3] = 0;
	}

	internal void SetHistoryFlags(int A_0)
	{
		Array.Copy(BitConverter.GetBytes(A_0), 0, epv, 12, 4);
	}
}
