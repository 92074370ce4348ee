/// <summary>
/// Carries a single mutable Name string, which is null until a caller sets it.
/// </summary>
internal class NameHolder
{
	internal string Name;
}
