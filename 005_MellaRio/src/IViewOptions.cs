/*
 * Exposes an ElementWriter theme, a get/set visibility flag, and mutable string lists of names and
 * tags.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal interface IViewOptions
{
	[SpecialName]
	ElementWriter GetTheme();

	[SpecialName]
	bool IsVisible();

	[SpecialName]
	void SetVisible(bool visible);

	[SpecialName]
	List<string> GetNames();

	[SpecialName]
	List<string> GetTags();
}
