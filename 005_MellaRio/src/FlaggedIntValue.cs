/*
 * Builds a five-byte payload in flp from an int and a flag.
 */
using System;

internal class FlaggedIntValue : PayloadBase
{
	internal FlaggedIntValue(int value, bool flag)
	{
		ᜁ = 363;
		flp = new byte[5];
		// The int fills bytes 0–3 in machine byte order.
		Array.Copy(BitConverter.GetBytes(value), 0, flp, 0, 4);
		if (flag)
		{
			flp[4] = 1;
		}
		else
		{
			flp[4] = 0;
		}
	}
}
