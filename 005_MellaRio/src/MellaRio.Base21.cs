/*
 * Disposable grid settings linked to a parent IViewStyle. They hold an enabled flag, a DataType
 * kind, and the ICellStyleSet that supplies cell styles by index.
 */
using System;

internal interface IGridSettings : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IViewStyle Parent();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsEnabled(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	DataType Kind();

	[System.Runtime.CompilerServices.SpecialName]
	void SetKind(DataType value);

	[System.Runtime.CompilerServices.SpecialName]
	ICellStyleSet Cells();
}
