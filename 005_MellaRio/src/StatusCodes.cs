/// <summary>
/// Integer status values; PacketBuffer's seek, skip and segment methods return Success or Failure.
/// </summary>
internal class StatusCodes
{
	internal static int Abort = -2;

	internal static int Pending = -1;

	internal static int Success = 0;

	internal static int Continue = 1;

	internal static int Failure = 85;
}
