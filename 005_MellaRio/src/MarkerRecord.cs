/// <summary>
/// Record that sets only its code, 161, leaving length and payload as they were.
/// </summary>
internal class MarkerRecord : PacketBase
{
	internal MarkerRecord()
	{
		base.SetCode(161);
	}
}
