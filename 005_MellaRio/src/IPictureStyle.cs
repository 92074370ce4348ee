/*
 * Picture and line style settings for a drawn image. They cover the Image itself, line weight,
 * visibility, opacity, rotation, per-axis scale and offset, alignment, dash style, line cap and
 * margins. The interface inherits IDisposable, so the owner of an instance should dispose it.
 */
using System;
using System.Drawing;

internal interface IPictureStyle : IDisposable
{
    // Methods
    Image GetPicture();
    void SetPicture(Image picture);
    int GetLineWeight();
    void SetLineWeight(int weight);
    bool GetVisible();
    void SetVisible(bool visible);
    double GetOpacity();
    void SetOpacity(double opacity);
    double GetRotation();
    void SetRotation(double rotation);
    double GetScaleX();
    void SetScaleX(double scale);
    double GetScaleY();
    void SetScaleY(double scale);
    AlignmentMode2 GetAlignment();
    void SetAlignment(AlignmentMode2 alignment);
    EditMode GetDashStyle();
    void SetDashStyle(EditMode dashStyle);
    MediaKind GetLineCap();
    void SetLineCap(MediaKind lineCap);
    double GetOffsetX();
    void SetOffsetX(double offset);
    double GetOffsetY();
    void SetOffsetY(double offset);
    /// <summary>
    /// Margins are declared for left, top and right only, and there is no bottom margin accessor.
    /// </summary>
    double GetMarginLeft();
    void SetMarginLeft(double margin);
    double GetMarginTop();
    void SetMarginTop(double margin);
    double GetMarginRight();
    void SetMarginRight(double margin);
}
