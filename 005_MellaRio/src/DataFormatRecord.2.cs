/*
 * Fills a fixed 8-byte epv payload. Bytes 0–1 are set to 255, bytes 2–3 and 4–5 take series
 * fields, and byte 6 holds a flag bit. ApplyKind either rejects a token kind or overwrites bytes
 * 4–5.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class DataFormatRecord : PacketBase
{
	internal DataFormatRecord()
	{
		ᜁ(4102);
		ᜂ(8);
		epv = new byte[8];
	}

	internal void SetSecondSeries()
	{
		epv[4] = 2;
	}

	internal void SetSeries(int seriesIndex, int seriesNumber)
	{
		epv[0] = byte.MaxValue;
		epv[1] = byte.MaxValue;
		// The ushort casts keep only the low 16 bits, so an index of 70000 is stored as 4464.
		Array.Copy(BitConverter.GetBytes((ushort)seriesIndex), 0, epv, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)seriesNumber), 0, epv, 4, 2);
	}

	internal void SetSeries(int seriesIndex)
	{
		epv[0] = byte.MaxValue;
		epv[1] = byte.MaxValue;
		Array.Copy(BitConverter.GetBytes((ushort)seriesIndex), 0, epv, 2, 2);
		epv[4] = 1;
	}

	internal void SetFlag(bool enabled)
	{
		if (enabled)
		{
			// This only ORs the bit in, so passing false leaves an earlier set bit untouched.
			epv[6] |= 1;
		}
	}

	internal void ApplyKind(TokenKind3 kind)
	{
		switch (kind)
		{
		case TokenKind3.ᜀ:
		case TokenKind3.ᜁ:
		case TokenKind3.ᜂ:
		case TokenKind3.ᜃ:
		case TokenKind3.ᜄ:
		case TokenKind3.ᜅ:
		case TokenKind3.ᜆ:
		case TokenKind3.ᜇ:
		case TokenKind3.ᜈ:
		case TokenKind3.ᜉ:
		case TokenKind3.ᜊ:
		case TokenKind3.ᜋ:
		case TokenKind3.ᜎ:
		case TokenKind3.ᜏ:
		case TokenKind3.ᜐ:
		case TokenKind3.ᜑ:
		case (TokenKind3)18:
		case (TokenKind3)19:
		case (TokenKind3)20:
		case TokenKind3.ᝅ:
		case TokenKind3.ᝆ:
		case TokenKind3.ᝇ:
		case TokenKind3.ᝈ:
			throw new Exception(RecordTableEnumerator.b("楾汹瑧譠距匤汢曮潣摵漠牥胠⁲慣桴æ牢獩檢湔卥敲楩睼牯潢⁫畺楰楦獴瘠ródä", 9));
		}
		// Any kind not listed above falls through to here, and bytes 4–5 become 253 and 255,
		// replacing any series number written earlier.
		epv[4] = 253;
		epv[5] = byte.MaxValue;
	}
}
