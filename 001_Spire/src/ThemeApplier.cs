/// <summary>
/// Runs HeaderLayout.ᜀ and then sprᩕ.ᜁ, each on a new object built from target.
/// </summary>
internal sealed class ThemeApplier
{
	public static void ApplyTheme(sprᤰ target)
	{
		new HeaderLayout(target).ᜀ();
		new sprᩕ(target).ᜁ();
	}
}
