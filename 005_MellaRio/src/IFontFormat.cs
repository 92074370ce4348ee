/*
 * Reads and changes a font's color, name, size and bold state, and reads italic, underline and
 * weight. Implementers are disposable.
 */
using System;
using System.Drawing;
internal interface IFontFormat : IDisposable
{
	/// <summary>
	/// Takes a System.Drawing.Font as a whole. Among the single setters there are none for italic
	/// or underline.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void SetFont(Font font);

	[System.Runtime.CompilerServices.SpecialName]
	Color Color();

	[System.Runtime.CompilerServices.SpecialName]
	void SetColor(Color color);

	[System.Runtime.CompilerServices.SpecialName]
	string Name();

	[System.Runtime.CompilerServices.SpecialName]
	void SetName(string name);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsBold();

	[System.Runtime.CompilerServices.SpecialName]
	int Size();

	[System.Runtime.CompilerServices.SpecialName]
	int Weight();

	[System.Runtime.CompilerServices.SpecialName]
	void SetSize(int size);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsItalic();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsUnderlined();

	[System.Runtime.CompilerServices.SpecialName]
	void SetBold(bool value);
}
