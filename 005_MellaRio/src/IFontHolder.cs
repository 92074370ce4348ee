/*
 * A disposable holder for a GDI+ Font and Color, with name, size, rotation and style exposed as
 * separate properties.
 */
using System;
using System.Drawing;

internal interface IFontHolder :
	IDisposable
{
	Font Font{get; set;}

	Color Color{get; set;}

	string FontName{get; set;}

	bool IsBold{get; set;}

	int FontSize{get; set;}

	int Rotation{get; set;}

	bool IsItalic{get; set;}

	bool IsStrikethrough{get; set;}
}
