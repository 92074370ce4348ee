/*
 * A disposable text style: a Font and a ForeColor that can be set, a read-only IShapeStyle Border,
 * and bold, italic, underline and strikeout flags.
 */
using System.Runtime.CompilerServices;
using System;
using System.Drawing;

internal interface ITextStyle2 : IDisposable
{
	[SpecialName]
	Font get_Font();

	[SpecialName]
	void set_Font(Font value);

	[SpecialName]
	Color get_ForeColor();

	[SpecialName]
	void set_ForeColor(Color value);

	[SpecialName]
	IShapeStyle get_Border();

	/// <summary>
	/// These four flags stand beside Font, which has a style of its own, and the interface does not
	/// say how the two are kept in step.
	/// </summary>
	[SpecialName]
	bool get_IsBold();

	[SpecialName]
	void set_IsBold(bool value);

	[SpecialName]
	bool get_IsItalic();

	[SpecialName]
	void set_IsItalic(bool value);

	[SpecialName]
	bool get_IsUnderline();

	[SpecialName]
	void set_IsUnderline(bool value);

	[SpecialName]
	bool get_IsStrikeout();

	[SpecialName]
	void set_IsStrikeout(bool value);
}
