/*
 * Holds a requested font family, size and style and resolves it into a FontHandle, reusing a
 * native font when possible. SetFont only records the request and clears isLoaded.
 * UpdateFontHandle applies it afterwards, choosing between the base font, the current font and a
 * new handle. Scale and GetScale store and return a separate scale factor.
 */
using System.Drawing;

internal partial class FontSelector : FontEditorBase
{
  internal FontSelector(string familyName, int size, FontStyle style, bool owner)
    : base(owner)
  {
    isLoaded = true;
    baseFont = new FontHandle(familyName, size, style, true, (FontHandle) null);
    Initialize();
  }

  internal void SetFont(string familyName, int size, FontStyle style)
  {
    pendingChange = true;
    isLoaded = false;
    fontFamilyName = familyName;
    fontSize = size;
    fontStyle = style;
  }

  protected override bool IsLoaded()
  {
    return isLoaded;
  }

  protected override void Reset()
  {
  }

  protected override void UpdateFontHandle()
  {
    if (fontFamilyName == null)
    {
      isLoaded = true;
      return;
    }
    // A family or style that differs from the base gets a new handle built on the base's native
    // font.
    if (!baseFont.Matches(fontFamilyName, fontStyle))
    {
      currentFont = new FontHandle(fontFamilyName, fontSize, fontStyle, baseFont.GetNativeFont());
      OnFontChanged();
      return;
    }
    if (baseFont.GetSize() == fontSize)
    {
      isLoaded = true;
      return;
    }
    // When the current handle already has this family and style, it is kept if the size is
    // unchanged, or its native font is reused for the new size.
    if (currentFont != null && currentFont.Matches(fontFamilyName, fontStyle))
    {
      if (currentFont.GetSize() == fontSize)
        return;
      if (currentFont.GetNativeFont() != null)
      {
        currentFont = new FontHandle(fontFamilyName, fontSize, fontStyle, currentFont.GetNativeFont());
        OnFontChanged();
        return;
      }
    }
    currentFont = new FontHandle(fontFamilyName, fontSize, fontStyle, baseFont.GetNativeFont());
    OnFontChanged();
  }

  public override double GetScale()
  {
    return fontScale;
  }

  public void Scale(double scale)
  {
    fontScale = scale;
  }
}
