/*
 * Disposable named text style entry with a LockState2 alignment, a font and a colour, each read
 * and written through get and set methods.
 */
using System;

internal interface ITextStyleEntry : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	LockState2 Alignment();

	[System.Runtime.CompilerServices.SpecialName]
	void SetAlignment(LockState2 value);

	[System.Runtime.CompilerServices.SpecialName]
	string Name();

	[System.Runtime.CompilerServices.SpecialName]
	void SetName(string value);

	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Font Font();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFont(System.Drawing.Font value);

	/// <summary>
	/// Color is a struct, so edits to a returned value do not reach the entry until they are passed
	/// to SetColor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Color Color();

	[System.Runtime.CompilerServices.SpecialName]
	void SetColor(System.Drawing.Color value);
}
