/*
 * Disposable contract for a drawable shape covering integer position and size, naming, visibility
 * and lock flags, rotation, flipping, layering, opacity and blend mode. It also links the shape to
 * its formats, text, parent, children and surfaces. Most state is read through a SpecialName
 * getter and written through a matching Set method, while the links to other objects, such as
 * ILineFormat, IShapeStyle and IShapeLookup, are read-only. Translate, ScaleBy and RotateBy act on
 * the shape with variable-length double arguments. IShapeCollection hands out these objects
 * through ShapeAt and GetShapesByKind.
 */
using System;
using System.Collections.Generic;

internal interface IShape2 : IDisposable
{
	/// <summary>
	/// Left, Top, Width and Height are ints, so positions and sizes are whole units and a caller
	/// with fractional layout values must round them first.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int Left();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLeft(int value);

	[System.Runtime.CompilerServices.SpecialName]
	int Top();

	[System.Runtime.CompilerServices.SpecialName]
	void SetTop(int value);

	/// <summary>
	/// TextFrame gives a single ISeriesPoint, while Paragraphs returns an array of the same type.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ISeriesPoint TextFrame();

	[System.Runtime.CompilerServices.SpecialName]
	IDocumentNode Link();

	/// <summary>
	/// LineFormat and BorderLine both return ILineFormat, so the type alone does not show which
	/// line each one edits.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ILineFormat LineFormat();

	[System.Runtime.CompilerServices.SpecialName]
	ILineFormat BorderLine();

	/// <summary>
	/// Format, Fill, EffectFormat, TextFormat and Background all return IShapeStyle, so the type
	/// alone does not show which part of the shape a returned style governs.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Format();

	[System.Runtime.CompilerServices.SpecialName]
	IPaddingStyle Parent();

	[System.Runtime.CompilerServices.SpecialName]
	ISlideItem SlideItem();

	[System.Runtime.CompilerServices.SpecialName]
	string Name();

	[System.Runtime.CompilerServices.SpecialName]
	void SetName(string value);

	/// <summary>
	/// IsVisible and IsHidden are separate pairs, and nothing in this contract makes one the
	/// inverse of the other.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsVisible(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	INumberSeries Tags();

	[System.Runtime.CompilerServices.SpecialName]
	ISeriesPoint[] Paragraphs();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsSelected();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsSelected(bool value);

	/// <summary>
	/// Children returns an IShapeLookup, which finds positions by MessageKind2 and hands back
	/// IAxisOptions by index.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	IShapeLookup Children();

	/// <summary>
	/// ChartKind is the same type that IShapeCollection.GetShapesByKind selects on.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	ChartKind Kind();

	[System.Runtime.CompilerServices.SpecialName]
	void SetKind(ChartKind value);

	[System.Runtime.CompilerServices.SpecialName]
	ExportFormat Anchor();

	[System.Runtime.CompilerServices.SpecialName]
	void SetAnchor(ExportFormat value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsLocked();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsLocked(bool value);

	/// <summary>
	/// Rotation is an int, while Angle is a double and RotateBy takes doubles; the contract does
	/// not say how the three relate.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	int Rotation();

	[System.Runtime.CompilerServices.SpecialName]
	void SetRotation(int value);

	[System.Runtime.CompilerServices.SpecialName]
	int ZOrder();

	[System.Runtime.CompilerServices.SpecialName]
	void SetZOrder(int value);

	[System.Runtime.CompilerServices.SpecialName]
	bool FlipHorizontal();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFlipHorizontal(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool FlipVertical();

	[System.Runtime.CompilerServices.SpecialName]
	void SetFlipVertical(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsHidden();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsHidden(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Fill();

	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle EffectFormat();

	[System.Runtime.CompilerServices.SpecialName]
	bool HasShadow();

	[System.Runtime.CompilerServices.SpecialName]
	void SetHasShadow(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool HasReflection();

	[System.Runtime.CompilerServices.SpecialName]
	void SetHasReflection(bool value);

	/// <summary>
	/// Keywords exposes a mutable List&lt;string&gt;, and the contract does not state whether edits
	/// to a returned list reach the shape without a call to SetKeywords.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	List<string> Keywords();

	[System.Runtime.CompilerServices.SpecialName]
	void SetKeywords(List<string> value);

	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle TextFormat();

	[System.Runtime.CompilerServices.SpecialName]
	IViewStyle Surface();

	[System.Runtime.CompilerServices.SpecialName]
	IViewStyle Canvas();

	[System.Runtime.CompilerServices.SpecialName]
	int Width();

	[System.Runtime.CompilerServices.SpecialName]
	void SetWidth(int value);

	[System.Runtime.CompilerServices.SpecialName]
	int Height();

	[System.Runtime.CompilerServices.SpecialName]
	void SetHeight(int value);

	[System.Runtime.CompilerServices.SpecialName]
	int Layer();

	[System.Runtime.CompilerServices.SpecialName]
	void SetLayer(int value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsGroup();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsGroup(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	IShapeStyle Background();

	[System.Runtime.CompilerServices.SpecialName]
	int Id();

	[System.Runtime.CompilerServices.SpecialName]
	void SetId(int value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsEmpty();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsEmpty(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	ToggleState4 Geometry();

	[System.Runtime.CompilerServices.SpecialName]
	void SetGeometry(ToggleState4 value);

	[System.Runtime.CompilerServices.SpecialName]
	int SortKey();

	[System.Runtime.CompilerServices.SpecialName]
	void SetSortKey(int value);

	/// <summary>
	/// Translate, ScaleBy and RotateBy take params double[], so they compile with any number of
	/// arguments, including none. Only the implementation decides how many values each needs.
	/// </summary>
	void Translate(params double[] values);

	void ScaleBy(params double[] values);

	void RotateBy(params double[] values);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsReadOnly();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsReadOnly(bool value);

	/// <summary>
	/// Opacity is a float, and this contract sets no valid range for it.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	float Opacity();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOpacity(float value);

	[System.Runtime.CompilerServices.SpecialName]
	PaddingKind BlendMode();

	[System.Runtime.CompilerServices.SpecialName]
	void SetBlendMode(PaddingKind value);

	[System.Runtime.CompilerServices.SpecialName]
	double Angle();

	[System.Runtime.CompilerServices.SpecialName]
	void SetAngle(double value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsRounded();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsRounded(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsDashed();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsDashed(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsShadowed();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsShadowed(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsGlowing();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsGlowing(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsSoftEdged();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsSoftEdged(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsBevelled();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsBevelled(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	bool IsRotatedWithText();

	[System.Runtime.CompilerServices.SpecialName]
	void SetIsRotatedWithText(bool value);

	[System.Runtime.CompilerServices.SpecialName]
	ThemeVariant Orientation();

	[System.Runtime.CompilerServices.SpecialName]
	void SetOrientation(ThemeVariant value);
}
