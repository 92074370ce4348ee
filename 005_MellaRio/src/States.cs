/// <summary>
/// Holds only constants and cannot be instantiated. It has four negative public values and internal
/// values from 2 to 16.
/// </summary>
sealed class States
{
	public const int Cancelled = -1;
	public const int Failed = -2;
	public const int Pending = -3;
	public const int Unknown = -4;

	internal const int BlockSize = 4;
	internal const int HeaderSize = 2;
	internal const int PageSize = 8;
	internal const int MaxSize = 0x10;
	internal const int MinSize = 8;
	internal const int DefaultSize = 8;

	private States()
	{
	}
}
