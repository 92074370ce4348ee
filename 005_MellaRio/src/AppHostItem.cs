/// <summary>
/// Thin subclass whose constructor passes both arguments to the base class unchanged.
/// </summary>
internal class AppHostItem : AppHostItemBase
{
	internal AppHostItem(AppHost A_0, object A_1) : base(A_0, A_1)
	{
	}
}
