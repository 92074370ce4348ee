/*
 * Describes one point of a series: a double Value and Weight, a double Score, a float Ratio, Name,
 * Title and Description strings, object Tag and Data, a set of bool flags, and two InputMethod
 * values. Style, Label, Marker and Shape are read-only style parts. The Next accessors let points
 * be chained, and the type is disposable.
 */
using System;
using System.Runtime.CompilerServices;

internal interface ISeriesPoint : IDisposable
{
	/// <summary>
	/// Next can be set, so points can be linked one after another; the interface sets no rule for
	/// how a chain ends or whether it may loop.
	/// </summary>
	[SpecialName]
	ISeriesPoint get_Next();

	[SpecialName]
	void set_Next(ISeriesPoint value);

	[SpecialName]
	bool get_IsVisible();

	[SpecialName]
	void set_IsVisible(bool value);

	[SpecialName]
	bool get_IsSelected();

	[SpecialName]
	void set_IsSelected(bool value);

	[SpecialName]
	bool get_IsHighlighted();

	[SpecialName]
	void set_IsHighlighted(bool value);

	[SpecialName]
	bool get_IsEmpty();

	[SpecialName]
	void set_IsEmpty(bool value);

	[SpecialName]
	bool get_IsMarked();

	[SpecialName]
	void set_IsMarked(bool value);

	/// <summary>
	/// These four getters return different types, IPaddingStyle, IShapeStyle, ISlideItem and
	/// IDocumentNode, and have no setters.
	/// </summary>
	[SpecialName]
	IPaddingStyle get_Style();

	[SpecialName]
	IShapeStyle get_Label();

	[SpecialName]
	ISlideItem get_Marker();

	[SpecialName]
	IDocumentNode get_Shape();

	[SpecialName]
	double get_Value();

	[SpecialName]
	void set_Value(double value);

	/// <summary>
	/// Kind and Category share the InputMethod type.
	/// </summary>
	[SpecialName]
	InputMethod get_Kind();

	[SpecialName]
	void set_Kind(InputMethod value);

	/// <summary>
	/// Tag and Data are both untyped objects, so the compiler does not check what a caller stores
	/// in them.
	/// </summary>
	[SpecialName]
	object get_Tag();

	[SpecialName]
	void set_Tag(object value);

	[SpecialName]
	string get_Name();

	[SpecialName]
	void set_Name(string value);

	[SpecialName]
	bool get_IsLinked();

	[SpecialName]
	void set_IsLinked(bool value);

	[SpecialName]
	double get_Weight();

	[SpecialName]
	void set_Weight(double value);

	[SpecialName]
	InputMethod get_Category();

	[SpecialName]
	void set_Category(InputMethod value);

	[SpecialName]
	object get_Data();

	[SpecialName]
	void set_Data(object value);

	[SpecialName]
	string get_Title();

	[SpecialName]
	void set_Title(string value);

	[SpecialName]
	bool get_IsActive();

	[SpecialName]
	void set_IsActive(bool value);

	[SpecialName]
	double get_Score();

	[SpecialName]
	void set_Score(double value);

	[SpecialName]
	string get_Description();

	[SpecialName]
	void set_Description(string value);

	[SpecialName]
	bool get_IsDefault();

	[SpecialName]
	void set_IsDefault(bool value);

	/// <summary>
	/// Ratio is a float, while Value, Weight and Score are doubles.
	/// </summary>
	[SpecialName]
	float get_Ratio();

	[SpecialName]
	void set_Ratio(float value);

	[SpecialName]
	bool get_IsEnabled();

	[SpecialName]
	void set_IsEnabled(bool value);

	[SpecialName]
	bool get_IsAnchored();

	[SpecialName]
	void set_IsAnchored(bool value);
}
