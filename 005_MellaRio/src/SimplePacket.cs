/// <summary>
/// Record with no payload fields of its own; its constructor only passes 2215 to fyn.
/// </summary>
internal class SimplePacket : BaseRecord
{
	internal SimplePacket()
	{
		fyn(2215);
	}
}
