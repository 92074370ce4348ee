/*
 * Disposable pairing of an IShapeStyle format with its IPaddingStyle parent.
 */
using System;

internal interface IFormatOwner : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Format();

	[System.Runtime.CompilerServices.SpecialName]
	IPaddingStyle Parent();
}
