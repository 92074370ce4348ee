/*
 * Record with code 2215; the constructor sets no length or payload.
 */
#pragma warning disable 1591

internal class PingMessage : BiffRecord3
{
	internal PingMessage()
	{
		base.SetRecordCode((short)2215);
	}
}
