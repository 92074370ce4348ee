/*
 * Disposable contract for a cell's appearance: visibility, a System.Drawing font, a fill colour
 * and an integer padding, each as a get and set pair.
 */
using System;

internal interface ICellStyle : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsVisible(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Font Font();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFont(System.Drawing.Font value);

	/// <summary>
	/// System.Drawing.Color is a struct, so changing a returned FillColor does not change the cell
	/// until it is passed to SetFillColor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	System.Drawing.Color FillColor();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFillColor(System.Drawing.Color value);

	[System.Runtime.CompilerServices.SpecialName]
	int Padding();

	[System.Runtime.CompilerServices.SpecialName]
	void SetPadding(int value);
}
