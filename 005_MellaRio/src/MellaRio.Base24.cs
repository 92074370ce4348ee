/*
 * Disposable item contract tying an IPaddingStyle owner and an IShapeStyle format to a settable
 * integer index and a settable WeekDay-typed mode. IShape2.SlideItem returns this type.
 */
using System;

internal interface ISlideItem : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IPaddingStyle Owner();

	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Format();

	[System.Runtime.CompilerServices.SpecialName]
	int Index();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIndex(int value);

	[System.Runtime.CompilerServices.SpecialName]
	WeekDay Mode();

	[System.Runtime.CompilerServices.SpecialName]
	void SetMode(WeekDay value);
}
