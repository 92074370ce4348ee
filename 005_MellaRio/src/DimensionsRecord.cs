/*
 * Writes an 8-byte payload tagged 248: aera at 0, aerb at 2 and aerc at 6, leaving bytes 4–5 zero.
 */
using System;

internal class DimensionsRecord : BaseRecord
{
	internal DimensionsRecord(DimensionsSource source)
	{
		this.fyn((short)248);
		this.fyj(8);
		this.fyf = new byte[(int)this.fyi()];
		Array.Copy(BitConverter.GetBytes(source.aera), 0, fyf, 0, 2);
		Array.Copy(BitConverter.GetBytes(source.aerb), 0, fyf, 2, 2);
		Array.Copy(BitConverter.GetBytes(source.aerc), 0, fyf, 6, 2);
	}
}
