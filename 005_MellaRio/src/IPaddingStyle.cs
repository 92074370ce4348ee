/*
 * A disposable style with an Enabled flag, a Color, a Shadow color, a FontWeight2 Kind, and a
 * read-only IFillPatterns Container that a caller can change only through the returned object.
 */
using System.Runtime.CompilerServices;
using System;
using System.Drawing;

internal interface IPaddingStyle : IDisposable
{
	[SpecialName]
	bool get_Enabled();

	[SpecialName]
	void set_Enabled(bool value);

	[SpecialName]
	Color get_Color();

	[SpecialName]
	void set_Color(Color value);

	[SpecialName]
	IFillPatterns get_Container();

	[SpecialName]
	Color get_Shadow();

	[SpecialName]
	void set_Shadow(Color value);

	[SpecialName]
	FontWeight2 get_Kind();

	[SpecialName]
	void set_Kind(FontWeight2 value);
}
