/*
 * Disposable text style whose fonts, colour, caption, emphasis flags, size, spacing, family name
 * and wrapping are each read and written as get and set method pairs. Because the interface is
 * partial, further members may be declared in other parts.
 */
using System;

internal partial interface ITextStyle : IDisposable
{
	/// <summary>
	/// TextFont and DefaultFont carry System.Drawing.Font, and FontFamily carries a plain string.
	/// Nothing in this contract ties them to IsBold, IsItalic, IsUnderlined, IsStrikeout or Size,
	/// so whether setting one updates another depends on the implementation.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Font TextFont();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTextFont(System.Drawing.Font value);

	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Font DefaultFont();

	[System.Runtime.CompilerServices.SpecialName]
	void SetDefaultFont(System.Drawing.Font value);

	/// <summary>
	/// System.Drawing.Color is a struct, so TextColor returns a copy, and a change takes effect
	/// only through SetTextColor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Color TextColor();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTextColor(System.Drawing.Color value);

	[System.Runtime.CompilerServices.SpecialName]
	string Caption();

	[System.Runtime.CompilerServices.SpecialName]
	void SetCaption(string value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsBold();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsBold(bool value);

	/// <summary>
	/// Size and Spacing are ints, so fractional sizes cannot pass through this contract.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int Size();

	[System.Runtime.CompilerServices.SpecialName]
	void SetSize(int value);

	[System.Runtime.CompilerServices.SpecialName]
	int Spacing();

	[System.Runtime.CompilerServices.SpecialName]
	void SetSpacing(int value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsItalic();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsItalic(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsUnderlined();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsUnderlined(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	string FontFamily();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFontFamily(string value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsStrikeout();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsStrikeout(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool WordWrap();

	[System.Runtime.CompilerServices.SpecialName]
	void SetWordWrap(bool value);
}
