/// <summary>
/// How a tab color is mixed: none, lighter or darker.
/// </summary>
internal enum TabColorMixType
{
	None,
	Light,
	Dark
}
