/// <summary>
/// Holds two boolean fields, ᜀ and ᜁ, both starting as true.
/// </summary>
internal class sprᬼ
{
	internal bool ᜀ = true;

	internal bool ᜁ = true;
}
