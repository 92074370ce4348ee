/*
 * Disposable fill contract exposing gradient and pattern formats, with Configure setting fore and
 * back colours together with a GDI+ HatchStyle.
 */
using System;
using System.Drawing.Drawing2D;

internal interface IFillPatterns : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IGradientFormat Gradient();

	[System.Runtime.CompilerServices.SpecialName]
	IPictureStyle Pattern();

	void Configure(System.Drawing.Color foreColor, System.Drawing.Color backColor, HatchStyle hatchStyle);
}
