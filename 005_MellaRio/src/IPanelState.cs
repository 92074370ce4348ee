/*
 * Large state contract for a panel element. It is made of get/set pairs for boolean flags covering
 * visibility, interaction, text styling, layout and visual effects, plus float opacity and weight,
 * double scale and an integer index. Through ISidePanels it also exposes left and right panels. It
 * inherits IDisposable, so whoever owns an instance must dispose it.
 */
using System;

internal interface IPanelState : IDisposable, ISidePanels
{
    // Methods
    bool GetIsVisible();
    void SetIsVisible(bool value);
    bool GetIsEnabled();
    void SetIsEnabled(bool value);
    bool GetIsChecked();
    void SetIsChecked(bool value);
    bool GetIsSelected();
    void SetIsSelected(bool value);
    bool GetIsFocused();
    void SetIsFocused(bool value);
    bool GetIsDefault();
    void SetIsDefault(bool value);
    bool GetIsCancel();
    void SetIsCancel(bool value);
    bool GetIsLocked();
    void SetIsLocked(bool value);
    bool GetIsBold();
    void SetIsBold(bool value);
    bool GetIsItalic();
    void SetIsItalic(bool value);
    bool GetIsUnderline();
    void SetIsUnderline(bool value);
    bool GetIsStrike();
    void SetIsStrike(bool value);
    bool GetIsAutoSize();
    void SetIsAutoSize(bool value);
    bool GetIsWrapped();
    void SetIsWrapped(bool value);
    bool GetIsShrink();
    void SetIsShrink(bool value);
    bool GetIsMerged();
    void SetIsMerged(bool value);
    /// <summary>
    /// Opacity and weight are float, while scale below is double, so passing values between them
    /// involves a conversion.
    /// </summary>
    float GetOpacity();
    void SetOpacity(float value);
    bool GetIsTransparent();
    void SetIsTransparent(bool value);
    /// <summary>
    /// Readability and display mode have getters only in this contract, unlike the flag pairs
    /// around them.
    /// </summary>
    bool GetIsReadable();
    DisplayMode GetDisplayMode();
    bool GetIsAnimated();
    void SetIsAnimated(bool value);
    bool GetIsClipped();
    void SetIsClipped(bool value);
    bool GetIsRounded();
    void SetIsRounded(bool value);
    bool GetIsDashed();
    void SetIsDashed(bool value);
    bool GetIsFilled();
    void SetIsFilled(bool value);
    bool GetIsOutlined();
    void SetIsOutlined(bool value);
    bool GetIsShadowed();
    void SetIsShadowed(bool value);
    bool GetIsGlowing();
    void SetIsGlowing(bool value);
    bool GetIsReflected();
    void SetIsReflected(bool value);
    bool GetIsSoft();
    void SetIsSoft(bool value);
    bool GetIsSmooth();
    void SetIsSmooth(bool value);
    double GetScale();
    void SetScale(double value);
    bool GetIsRotated();
    void SetIsRotated(bool value);
    bool GetIsFlipped();
    void SetIsFlipped(bool value);
    bool GetIsLinked();
    void SetIsLinked(bool value);
    float GetWeight();
    void SetWeight(float value);
    int GetIndex();
    void SetIndex(int value);
    bool GetIsPrinted();
    void SetIsPrinted(bool value);
}
