/// <summary>
/// Represents the end of file record.
/// </summary>
internal class EndOfFileRecord : PacketBase
{
	internal EndOfFileRecord()
	{
		SetRecordId(10);
		SetDataLength(0);
	}
}
