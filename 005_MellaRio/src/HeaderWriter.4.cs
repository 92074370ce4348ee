/*
 * Sizes hpt at 20 bytes plus 16 per nub() item. It writes nua() at byte 0 and three 32-bit values
 * at offsets 4, 8 and 12, then has spr1010.atxk write the items from offset 16.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class HeaderWriter : BaseHeader
{
	internal void BuildHeader(spr6444 alert)
	{
		this.hpt = new byte[20 + (alert.nub().Count * 0x10)];
		this.hpt[0] = alert.nua();
		Array.Copy(BitConverter.GetBytes(alert.nuc()), 0, this.hpt, 4, 4);
		Array.Copy(BitConverter.GetBytes(alert.ntz()), 0, this.hpt, 8, 4);
		Array.Copy(BitConverter.GetBytes(alert.nue()), 0, this.hpt, 12, 4);
		spr1010.atxk(alert.nub(), this.hpt, 0x10);
	}


	internal HeaderWriter()
	{
		this.hpu = 152;
	}
}
