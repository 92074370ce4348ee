using System;
using System.Drawing;
using System.Drawing.Drawing2D;

// Moved out of InternalTypes.2.cs, whose other types compile without the types that these name.

/// <summary>
/// Each state is exposed as a getter method, and writable ones also have a same-named or
/// Set-prefixed method taking a bool. IsLocked, GetOpacity, GetRotation and GetZOrder have no
/// setter here, so implementers only have to support reading them.
/// </summary>
internal interface IPresentationState
{
    bool IsEnabled();
    void IsEnabled(bool value);
    bool IsVisible();
    void IsVisible(bool value);
    bool IsLocked();
    bool IsSelected();
    void IsSelected(bool value);
    IColorFill GetFill();
    ShapeBase2 GetPosition();
    ISlideProperties GetSize();
    object GetTag();
    string GetName();
    bool IsDefault();
    void SetFilled(bool value);
    double GetOpacity();
    string GetTitle();
    bool IsHidden();
    void SetHidden(bool value);
    double GetRotation();
    string GetDescription();
    bool IsGrouped();
    void SetGrouped(bool value);
    int GetZOrder();
    void SetSize(bool value);
}

internal interface IShapeContainer
{
    IFormatSettings GetFormat();
    IColorFill GetStyle();
}

/// <summary>
/// Items are read by position. The shown members offer only Add and no removal, so Count can only
/// grow through this interface.
/// </summary>
internal interface IRecordList
{
    int Count { get; }
    ISlideElement this[int index] { get; }
    void Add(ISlideElement item);
}

internal interface IFormatSettings
{
    void SetColor(Color value);
    IShapeProperties GetFont();
    SixAlignment GetFill();
    void SetFill(SixAlignment value);
    GradientStyleBase GetGradient();
    bool IsBold();
    void SetBold(bool value);
}

/// <summary>
/// The context is IDisposable, so whoever creates it, including a layer returned by CreateLayer,
/// must dispose it. Save and Restore, and Begin and End, come in pairs.
/// </summary>
internal interface IRenderContext : IDisposable
{
    PixelSize GetPixelSize();
    Viewport GetMatrix();
    /// <summary>
    /// The returned id is what DrawImage expects, so an image must be added before it can be drawn.
    /// </summary>
    uint AddImage(Bitmap bitmap);
    void DrawImage(uint imageId);
    void Scale(double x, double y);
    IRenderContext CreateLayer(int width, int height, double x, double y);
    Bitmap GetBitmap();
    void Save();
    void Restore();
    void SetColor(FloatColor color);
    void Rotate(double a, double b, double c);
    void ClosePath();
    void Flush();
    void Begin();
    void Skew(double a, double b, double c);
    void SetLineWidth(double width);
    void Shear(double a, double b, double c);
    void Offset(double x, double y);
    void End();
    void SetOpacity(double opacity);
}

internal interface IIndexedCollection
{
    IPresentationState this[int index] { get; }
    int Count { get; }
    int IndexOf(double value);
    void AddRange(params double[] values);
}
