/// <summary>
/// Builds a 6-byte payload: the first four bytes of aqbp's value, then flag bits from aqbk and from
/// aqbm negated in byte 4.
/// </summary>
internal class ViewFlagsRecord : RecordBase
{
	internal ViewFlagsRecord(RadioController controller)
	{
		hqv = 163;
		hqu = new byte[6];
		System.Array.Copy(System.BitConverter.GetBytes(controller.aqbp()), 0, hqu, 0, 4);
		byte flags = 0;
		if (controller.aqbk())
		{
			flags |= 1;
		}
		if (!controller.aqbm())
		{
			flags |= 2;
		}
		hqu[4] = flags;
	}
}
