/*
 * A disposable style for a view area. It has a read-only Padding and Container, a Font and
 * BackColor, position and size as separate ints and as a Rectangle, and flags for visible,
 * enabled, focused, hovered and pressed states.
 */
using System.Runtime.CompilerServices;
using System;
using System.Drawing;

internal interface IViewStyle : IDisposable
{
	[SpecialName]
	IPaddingStyle get_Padding();

	[SpecialName]
	IShapeStyle get_Container();

	[SpecialName]
	Font get_Font();

	[SpecialName]
	void set_Font(Font value);

	[SpecialName]
	Color get_BackColor();

	[SpecialName]
	void set_BackColor(Color value);

	[SpecialName]
	int get_Width();

	[SpecialName]
	void set_Width(int value);

	[SpecialName]
	int get_Height();

	[SpecialName]
	void set_Height(int value);

	[SpecialName]
	int get_Top();

	[SpecialName]
	void set_Top(int value);

	[SpecialName]
	int get_Left();

	[SpecialName]
	void set_Left(int value);

	/// <summary>
	/// Bounds covers the same values as Left, Top, Width and Height, but the interface does not say
	/// whether setting one side updates the other.
	/// </summary>
	[SpecialName]
	Rectangle get_Bounds();

	[SpecialName]
	void set_Bounds(Rectangle value);

	[SpecialName]
	bool get_IsVisible();

	[SpecialName]
	void set_IsVisible(bool value);

	[SpecialName]
	bool get_IsEnabled();

	[SpecialName]
	void set_IsEnabled(bool value);

	/// <summary>
	/// Focused, hovered and pressed are independent setters, so the interface itself does not stop
	/// combinations such as pressed while disabled.
	/// </summary>
	[SpecialName]
	bool get_IsFocused();

	[SpecialName]
	void set_IsFocused(bool value);

	[SpecialName]
	bool get_IsHovered();

	[SpecialName]
	void set_IsHovered(bool value);

	[SpecialName]
	bool get_IsPressed();

	[SpecialName]
	void set_IsPressed(bool value);
}
