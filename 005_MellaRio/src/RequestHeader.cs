/*
 * Record 4123 with a 6-byte payload. Charts that aren't plain scatter get the bubble scale, a mode
 * byte (1 SinglePage, 2 EveryEvenPage, else 0) and flags: bit 0 set, bit 1 negative bubbles, bit 2
 * shadow. Plain scatter gets scale 100 and mode 1.
 */
using System;

#pragma warning disable 1591

internal class RequestHeader : BiffRecord3
{
	internal RequestHeader(Session session, CellKey key)
	{
		base.SetRecordCode((short)4123);
		this.session = session;
		base.SetLength(6);
		this.buffer = new byte[6];
		if (!ColorGroup.IsPlainScatter(key.GetChartType()))
		{
			BitConverter.GetBytes((ushort)key.GetBubbleScale()).CopyTo(this.buffer, 0);
			switch (key.GetSizeRepresents())
			{
			case FlagKind2.SinglePage:
				this.buffer[2] = 1;
				break;
			case FlagKind2.EveryEvenPage:
				this.buffer[2] = 2;
				break;
			}
			this.buffer[4] = 1;
			if (key.GetShowNegativeBubbles())
			{
				this.buffer[4] |= 2;
			}
			if (key.GetHasShadow())
			{
				this.buffer[4] |= 4;
			}
		}
		else
		{
			this.buffer[0] = 100;
			this.buffer[2] = 1;
		}
	}
}
