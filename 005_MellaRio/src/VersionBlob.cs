/// <summary>
/// Holds major and minor byte versions plus a data array that is null by default.
/// </summary>
internal struct VersionBlob
{
	internal byte Major;

	internal byte Minor;

	internal byte[] Data;
}
