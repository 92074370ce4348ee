/// <summary>
/// Record with id 10 set via fww and a zero length set via fws.
/// </summary>
internal class EndOfFileRecord : GzipWriterBase
{
	internal EndOfFileRecord()
	{
		fww(10);
		fws(0);
	}
}
