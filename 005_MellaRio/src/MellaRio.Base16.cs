/*
 * Disposable contract for axis-like options exposed as explicit get and set method pairs rather
 * than C# properties, with SpecialName marking each accessor. Format, Lookup and Target are
 * read-only links to a style, a lookup and a document node. Every other member pairs a getter with
 * a setter of the same type. Because the interface is partial, further members may be declared in
 * other parts.
 */
using System;

internal partial interface IAxisOptions : IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Format();

	[System.Runtime.CompilerServices.SpecialName]
	IShapeLookup Lookup();

	[System.Runtime.CompilerServices.SpecialName]
	double Weight();

	[System.Runtime.CompilerServices.SpecialName]
	void SetWeight(double value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsEnabled();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsEnabled(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsVisible(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	double Scale();

	[System.Runtime.CompilerServices.SpecialName]
	void SetScale(double value);

	[System.Runtime.CompilerServices.SpecialName]
	double Offset();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOffset(double value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsAutoScaled();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsAutoScaled(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	string Label();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLabel(string value);

	[System.Runtime.CompilerServices.SpecialName]
	int Precision();

	[System.Runtime.CompilerServices.SpecialName]
	void SetPrecision(int value);

	[System.Runtime.CompilerServices.SpecialName]
	int Rank();

	[System.Runtime.CompilerServices.SpecialName]
	void SetRank(int value);

	/// <summary>
	/// Category takes and returns MessageKind2, the same type that IShapeLookup.IndexOfKind and
	/// IndexOfName search by.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	MessageKind2 Category();

	[System.Runtime.CompilerServices.SpecialName]
	void SetCategory(MessageKind2 value);

	[System.Runtime.CompilerServices.SpecialName]
	IDocumentNode Target();

	[System.Runtime.CompilerServices.SpecialName]
	int Step();

	[System.Runtime.CompilerServices.SpecialName]
	void SetStep(int value);

	/// <summary>
	/// Tension and Smoothness use float, unlike the double-valued Weight, Scale and Offset, so
	/// values passed here keep only single precision.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float Tension();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTension(float value);

	[System.Runtime.CompilerServices.SpecialName]
	float Smoothness();

	[System.Runtime.CompilerServices.SpecialName]
	void SetSmoothness(float value);
}
