/*
 * Fills a fixed eight-byte payload in fxh. The constructor sizes it, and each setter writes
 * markers or 16-bit values at fixed offsets. The setters share bytes 4 and 5, so whichever runs
 * last decides them.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class CellRecord2 : RecordBase
{
	internal CellRecord2()
	{
		this.fxp((short)4102);
		this.fxl((short)8);
		this.fxh = new byte[8];
	}

	internal void SetDefaults()
	{
		this.fxh[4] = 0x2;
	}

	internal void SetReference(int first, int second)
	{
		this.fxh[0] = 255;
		this.fxh[1] = 255;
		// The ushort cast keeps only the low 16 bits, so 70000 is stored as 4464.
		Array.Copy(BitConverter.GetBytes((ushort)first), 0, this.fxh, 2, 2);
		Array.Copy(BitConverter.GetBytes((ushort)second), 0, this.fxh, 4, 2);
	}

	internal void SetIndex(int index)
	{
		this.fxh[0] = 255;
		this.fxh[1] = 255;
		Array.Copy(BitConverter.GetBytes((ushort)index), 0, this.fxh, 2, 2);
		this.fxh[4] = 0x1;
	}

	internal void SetFlag(bool enabled)
	{
		if (enabled)
		{
			// Only bit 0 is set, so passing false leaves an earlier set bit in place.
			this.fxh[6] |= 0x1;
		}
	}

	internal void SetTokenKind(TokenKind2 kind)
	{
		int code = (int)kind;
		// Kinds 0–11, 14–20 and 69–72 throw before any byte is changed.
		if ((code >= 0 && code <= 11) || (code >= 14 && code <= 20) || (code >= 69 && code <= 72))
		{
			throw new Exception(RecordTableEnumerator.b("辏卢썃쏠", 6));
		}
		this.fxh[4] = 253;
		this.fxh[5] = byte.MaxValue;
	}
}
