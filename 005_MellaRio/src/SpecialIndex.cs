/// <summary>
/// Named negative index markers; all four lie below zero, apart from every non-negative index.
/// </summary>
internal sealed class SpecialIndex
{
	public const int NotSet = -1;

	public const int Pending = -2;

	public const int Skipped = -3;

	public const int Deferred = -4;
}
