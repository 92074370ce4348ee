/*
 * Disposable formatting contract for a text range under an IViewStyle parent, covering alignment,
 * font name and size, underline, strikethrough and bold, each through get and set method pairs.
 */
using System;

internal interface ITextRange : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IViewStyle Parent();

	[System.Runtime.CompilerServices.SpecialName]
	ReturnCode Alignment();

	[System.Runtime.CompilerServices.SpecialName]
	void SetAlignment(ReturnCode value);

	[System.Runtime.CompilerServices.SpecialName]
	string FontName();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFontName(string value);

	/// <summary>
	/// FontSize is an int, so fractional sizes cannot be set through this contract.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int FontSize();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFontSize(int value);

	/// <summary>
	/// Underline and Strikethrough use TextAlignmentMode rather than a bool like IsBold, so they
	/// take that type's values instead of a plain on or off.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	TextAlignmentMode Underline();

	[System.Runtime.CompilerServices.SpecialName]
	void SetUnderline(TextAlignmentMode value);

	[System.Runtime.CompilerServices.SpecialName]
	TextAlignmentMode Strikethrough();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStrikethrough(TextAlignmentMode value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsBold();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsBold(bool value);
}
