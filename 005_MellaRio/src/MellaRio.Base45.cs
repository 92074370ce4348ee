/*
 * Disposable link from an IShapeStyle format to an IPaddingStyle target.
 */
using System;

internal interface IFormatHolder : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Format();

	[System.Runtime.CompilerServices.SpecialName]
	IPaddingStyle Target();
}
