/*
 * Declares the settings of a chart element as pairs of get_ and set_ methods marked SpecialName,
 * not as C# properties, so callers and implementers use these method names directly. Most members
 * are read-write pairs of bool, double, int, string or enum values. The style objects Content,
 * Header, Footer, Layout, Template and Formatter have only a getter, so a caller changes them
 * through the returned object rather than by replacing it. The interface extends IDisposable, so
 * an instance can be released with Dispose or a using statement.
 */
using System.Runtime.CompilerServices;
using System;

internal interface IChartElement : IDisposable
{
	/// <summary>
	/// SpecialName marks the method as special-named in metadata, and get_/set_ is the naming the
	/// runtime uses for property accessors. With no property declaration, C# code still calls
	/// get_IsVisible() and set_IsVisible(value) as ordinary methods.
	/// </summary>
	[SpecialName]
	bool get_IsVisible();

	[SpecialName]
	void set_IsVisible(bool value);

	[SpecialName]
	IShapeStyle get_Content();

	/// <summary>
	/// Alignment, Anchor and Mode all use RankTier, so a value read from one can be passed to
	/// another without a cast.
	/// </summary>
	[SpecialName]
	RankTier get_Alignment();

	[SpecialName]
	void set_Alignment(RankTier value);

	[SpecialName]
	SelectionMode2 get_Position();

	[SpecialName]
	void set_Position(SelectionMode2 value);

	[SpecialName]
	double get_Opacity();

	[SpecialName]
	void set_Opacity(double value);

	[SpecialName]
	DragState get_Direction();

	[SpecialName]
	void set_Direction(DragState value);

	[SpecialName]
	bool get_IsActive();

	[SpecialName]
	void set_IsActive(bool value);

	[SpecialName]
	double get_Scale();

	[SpecialName]
	void set_Scale(double value);

	[SpecialName]
	bool get_IsBold();

	[SpecialName]
	void set_IsBold(bool value);

	[SpecialName]
	bool get_IsItalic();

	[SpecialName]
	void set_IsItalic(bool value);

	[SpecialName]
	bool get_IsUnderlined();

	[SpecialName]
	void set_IsUnderlined(bool value);

	[SpecialName]
	IShapeStyle get_Header();

	[SpecialName]
	IShapeStyle get_Footer();

	/// <summary>
	/// Style and Kind both use StreamKind.
	/// </summary>
	[SpecialName]
	StreamKind get_Style();

	[SpecialName]
	void set_Style(StreamKind value);

	[SpecialName]
	double get_Weight();

	[SpecialName]
	void set_Weight(double value);

	[SpecialName]
	RankTier get_Anchor();

	[SpecialName]
	void set_Anchor(RankTier value);

	[SpecialName]
	double get_Angle();

	[SpecialName]
	void set_Angle(double value);

	[SpecialName]
	StreamKind get_Kind();

	[SpecialName]
	void set_Kind(StreamKind value);

	[SpecialName]
	double get_Offset();

	[SpecialName]
	void set_Offset(double value);

	[SpecialName]
	RankTier get_Mode();

	[SpecialName]
	void set_Mode(RankTier value);

	[SpecialName]
	double get_Tension();

	[SpecialName]
	void set_Tension(double value);

	[SpecialName]
	HashKind get_Shape();

	[SpecialName]
	void set_Shape(HashKind value);

	[SpecialName]
	ITextStyle get_Layout();

	/// <summary>
	/// Index, Priority and Rank are plain ints, and the interface sets no range for them.
	/// </summary>
	[SpecialName]
	int get_Index();

	[SpecialName]
	void set_Index(int value);

	[SpecialName]
	bool get_IsClosed();

	[SpecialName]
	void set_IsClosed(bool value);

	[SpecialName]
	int get_Priority();

	[SpecialName]
	void set_Priority(int value);

	[SpecialName]
	ITextBlock get_Template();

	[SpecialName]
	bool get_IsReadOnly();

	[SpecialName]
	void set_IsReadOnly(bool value);

	[SpecialName]
	bool get_IsHidden();

	[SpecialName]
	void set_IsHidden(bool value);

	[SpecialName]
	bool get_IsFixed();

	[SpecialName]
	void set_IsFixed(bool value);

	[SpecialName]
	bool get_IsMerged();

	[SpecialName]
	void set_IsMerged(bool value);

	[SpecialName]
	ITextRange get_Formatter();

	[SpecialName]
	string get_Title();

	[SpecialName]
	void set_Title(string value);

	[SpecialName]
	bool get_IsSorted();

	[SpecialName]
	void set_IsSorted(bool value);

	[SpecialName]
	int get_Rank();

	[SpecialName]
	void set_Rank(int value);

	/// <summary>
	/// Threshold, Minimum and Maximum are separate doubles, and the interface itself sets no order
	/// between them, such as Minimum ≤ Threshold ≤ Maximum.
	/// </summary>
	[SpecialName]
	double get_Threshold();

	[SpecialName]
	void set_Threshold(double value);

	[SpecialName]
	double get_Minimum();

	[SpecialName]
	void set_Minimum(double value);

	[SpecialName]
	double get_Maximum();

	[SpecialName]
	void set_Maximum(double value);

	[SpecialName]
	bool get_IsTransparent();

	[SpecialName]
	void set_IsTransparent(bool value);
}
