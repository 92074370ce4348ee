/*
 * Exposes a shape's properties as getter-style methods: id, width, height, record part, argument
 * kind, palette, borders, fill, number format, alignment, two dimensions, a first and last row and
 * column, rotation, visibility, lock, print, hidden, selected and grouped flags, protection, text
 * and size. Only Id and Rotation have setters. It extends ExportSession and IDisposable, so
 * implementers must also meet the export contract and release resources when disposed.
 */
using System;
using System.Drawing;
internal interface IShapeProperties : ExportSession, IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	int Id();

	[System.Runtime.CompilerServices.SpecialName]
	void SetId(int id);

	[System.Runtime.CompilerServices.SpecialName]
	int Width();

	[System.Runtime.CompilerServices.SpecialName]
	int Height();

	[System.Runtime.CompilerServices.SpecialName]
	IRecordPart RecordPart();

	[System.Runtime.CompilerServices.SpecialName]
	ArgumentKind ArgumentKind();

	[System.Runtime.CompilerServices.SpecialName]
	IColorPalette Palette();

	[System.Runtime.CompilerServices.SpecialName]
	IBorderStyle Borders();

	[System.Runtime.CompilerServices.SpecialName]
	IFillStyle Fill();

	[System.Runtime.CompilerServices.SpecialName]
	INumberFormat2 NumberFormat();

	[System.Runtime.CompilerServices.SpecialName]
	IAlignment Alignment();

	[System.Runtime.CompilerServices.SpecialName]
	IDimension FirstDimension();

	[System.Runtime.CompilerServices.SpecialName]
	IDimension SecondDimension();

	[System.Runtime.CompilerServices.SpecialName]
	int FirstRow();

	[System.Runtime.CompilerServices.SpecialName]
	int FirstColumn();

	[System.Runtime.CompilerServices.SpecialName]
	int LastRow();

	[System.Runtime.CompilerServices.SpecialName]
	int LastColumn();

	[System.Runtime.CompilerServices.SpecialName]
	int Rotation();

	[System.Runtime.CompilerServices.SpecialName]
	void SetRotation(int rotation);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsLocked();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsPrintable();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsHidden();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsSelected();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsGrouped();

	[System.Runtime.CompilerServices.SpecialName]
	IProtection Protection();

	[System.Runtime.CompilerServices.SpecialName]
	string Text();

	/// <summary>
	/// Returns a System.Drawing.Size, apart from the int Width and Height getters. The interface
	/// does not tie these together.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	Size Size();
}
