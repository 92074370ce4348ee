/*
 * Disposable bundle of picture, transform and fill settings, each read through a getter method and
 * mostly written through a matching Set method.
 */
using System;

internal interface IRenderContext : IDisposable
{
    System.Drawing.Image Picture();
    void SetPicture(System.Drawing.Image A_0);
    int Step();
    void SetStep(int A_0);
    /// <summary>
    /// Mirrored is the only setting with no setter.
    /// </summary>
    bool Mirrored();
    double Rotation();
    double Tilt();
    void SetTilt(double A_0);
    double Brightness();
    void SetBrightness(double A_0);
    Anchor Anchor();
    void SetAnchor(Anchor A_0);
    ImageSource Quality();
    void SetQuality(ImageSource A_0);
    FillMode2 FillMode();
    void SetFillMode(FillMode2 A_0);
    double PanX();
    void SetPanX(double A_0);
    double PanY();
    void SetPanY(double A_0);
    /// <summary>
    /// This setter for Rotation is declared apart from its getter.
    /// </summary>
    void SetRotation(double A_0);
    double ShiftX();
    void SetShiftX(double A_0);
    double Scale();
    void SetScale(double A_0);
}
