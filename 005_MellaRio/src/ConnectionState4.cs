/// <summary>
/// Two connection states, with Disconnected as zero and therefore the default value.
/// </summary>
internal enum ConnectionState4
{
	Disconnected = 0,
	Connected = 1
}
