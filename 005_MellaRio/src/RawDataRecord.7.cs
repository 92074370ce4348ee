/*
 * Builds a record with ᜁ set to 585 whose body copies the reference's ᜇ bytes, or is empty when
 * they are null.
 */
using System;

internal class RawDataRecord : BaseRecord
{
	internal RawDataRecord(SheetReference A_0)
	{
		ᜁ = 585;
		if (A_0.ᜇ() != null)
		{
			int num = A_0.ᜇ().Length;
			flv = new byte[num];
			Array.Copy(A_0.ᜇ(), 0, flv, 0, num);
		}
		else
		{
			flv = new byte[0];
		}
	}
}
