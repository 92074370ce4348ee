/*
 * Declares the internal contracts through which slide elements, slide-level settings, fills,
 * fonts, chart series, binary storage and slide collections are read and changed. They hold only
 * signatures, so every behavior lives in the implementing classes. Most changeable settings pair a
 * Get or Is method with a Set method, while values such as width, height, name and size have only
 * a getter. System.Drawing supplies the Size, Color and Font types in these signatures.
 */
using System.Drawing;

internal interface IEffectBuilder
{
	Spire.Presentation.Drawing.EffectNode Build(Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorAdjuster adjuster);
}

/// <summary>
/// Implementers must also supply every member of IRowSource, which this interface extends.
/// </summary>
internal interface ISlideElement : IRowSource
{
	int GetX();
	void SetX(int value);
	int GetY();
	void SetY(int value);
	int GetZOrder();
	ShapeCollection2 GetShapes();
	ShapeCollection2 GetChildShapes();
	ShapeCollection2 GetPlaceholders();
	Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart GetChartType();
	IShapeContainer GetContainer();
	ImageData GetImageData();
	IColorBox GetColorBox();
	IPrimaryAndSecondaryPair GetPair();
	IShapeContainer GetParentContainer();
	IShapeContainer GetRootContainer();
	int GetWidth();
	bool IsLocked();
	int GetHeight();
	int GetRowCount();
	int GetColumnCount();
	int GetFirstRow();
	int GetFirstColumn();
	int GetLevel();
	bool IsHidden();
	void SetHidden(bool value);
	bool IsGrouped();
	bool IsVisible();
	void SetVisible(bool value);
	bool IsEmpty();
	bool IsReadOnly();
	IRecordList GetRecords();
	bool HasText();
	string GetName();
	Size GetSize();
	[ToggleAttribute(true)]
	void Refresh();
}

internal interface ISlideProperties
{
	IColorBox GetColorBox();
	bool HasBackground();
	bool ShowNumber();
	void SetShowNumber(bool value);
	bool ShowDate();
	void SetShowDate(bool value);
	bool ShowFooter();
	void SetShowFooter(bool value);
	bool ShowHeader();
	void SetShowHeader(bool value);
	LabelPosition2 GetLabelPosition();
	void SetLabelPosition(LabelPosition2 value);
	PaperSize2 GetPaperSize();
	void SetPaperSize(PaperSize2 value);
	int GetFirstNumber();
	void SetFirstNumber(int value);
	TextAlignment GetHorizontalAlignment();
	void SetHorizontalAlignment(TextAlignment value);
	TextAlignment GetVerticalAlignment();
	void SetVerticalAlignment(TextAlignment value);
	string GetHeaderText();
	void SetHeaderText(string value);
	bool IsFitToPage();
	void SetFitToPage(bool value);
	bool IsDefault();
	string GetFooterText();
	void SetFooterText(string value);
	IStyledItemList GetStyles();
	bool IsGridlinesVisible();
	void SetGridlinesVisible(bool value);
}

internal interface ISlideResolver
{
	BinaryChoice Resolve(IMetadataSink sink);
}

internal interface IColorFill
{
	bool IsVisible();
	Color Color();
	SixAlignment Fill();
	void SetFill(SixAlignment value);
}

internal interface IBinaryStore
{
	/// <summary>
	/// Store reports its outcome as a StorageResult, whose named values are Success (0), Failed (1)
	/// and Skipped (2).
	/// </summary>
	StorageResult Store(int id, byte[] data, string name, string contentType, string extension);
	string GetName(int id, int index);
	void Write(int id, byte[] data);
}

internal interface IFontStyle2
{
	Font GetFont();
	Color Color();
	IFormatSettings GetFormat();
	bool IsBold();
	bool IsItalic();
	bool IsUnderline();
	void SetUnderline(bool value);
	bool IsStrikethrough();
}

internal interface IChartSeries
{
	IFormatSettings GetFormat();
	ChartAxis2 Axis();
	double GetMinimum();
	bool IsAutoMinimum();
	bool IsAutoMaximum();
	double GetMaximum();
	double GetMajorUnit();
	bool IsReversed();
	void SetReversed(bool value);
	string GetNumberFormat();
	int GetIndex();
	int GetOrder();
	SixKind GetKind();
	ISlideProperties GetProperties();
	int GetCount();
}

/// <summary>
/// Count and Items are methods, not properties, so callers write Count() and Items().
/// </summary>
internal interface ISlideCollection
{
	int Count();
	Slide2[] Items();
	bool Contains(Slide2 slide);
}
