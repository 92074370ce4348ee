/*
 * Fills a byte buffer, sized through fvr and read back through fvq, with a 20-byte header followed
 * by up to two UTF-16 strings, each string's character count kept in one header byte.
 */
using System;
using System.Text;

internal class UnicodeStringRecord : BiffRecord4
{
	internal UnicodeStringRecord(StringPairSource source)
	{
		fvv((short)2190);
		fvr(20);
		if (source.asks() != null)
		{
			// Each present string adds two bytes per char, so strings of 3 and 4 chars give 20 + 6
			// + 8 = 34 bytes.
			fvr((short)(fvq() + (source.asks().Length << 1)));
		}
		if (source.askt() != null)
		{
			fvr((short)(fvq() + (source.askt().Length << 1)));
		}
		fvn = new byte[fvq()];
		fvn[0] = 142;
		fvn[1] = 8;
		fvn[12] = 145;
		int num = 20;
		if (source.asks() != null)
		{
			fvn[16] = (byte)source.asks().Length;
			byte[] array = Encoding.Unicode.GetBytes(source.asks());
			Array.Copy(array, 0, fvn, num, array.Length);
			num += array.Length;
		}
		if (source.askt() != null)
		{
			fvn[18] = (byte)source.askt().Length;
			byte[] array2 = Encoding.Unicode.GetBytes(source.askt());
			Array.Copy(array2, 0, fvn, num, array2.Length);
		}
	}
}
