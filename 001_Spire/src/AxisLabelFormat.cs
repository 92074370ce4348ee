/*
 * Holds the appearance settings of one axis label that belongs to an AxisRange. Each setting is
 * exposed through public accessor methods, and explicit sprἽ members forward to those methods.
 * Spacing is tracked with a flag: while useDefaultSpacing is set, the reported spacing is 0, and
 * setting an explicit spacing clears the flag. Font() reduces the stored font to a rounded-up
 * whole number through the owner.
 */
using System;
using System.Drawing;

internal class AxisLabelFormat : sprἽ
{
    #region Vars

    AxisRange owner;
    Font font;
    Color color;
    String label;
    int size;
    int spacing;
    /// <summary>
    /// isBold and bold are separate flags with opposite defaults: IsBold() and Bold(bool) use
    /// isBold, while Bold() and Underline(bool) use bold.
    /// </summary>
    bool isBold = false;
    int width = 0;

    bool bold = true;
    bool useDefaultSpacing = true;


    #endregion
    #region 生成者と破壊者


    /// <summary>
    /// Takes the starting font from the owner, so the owner must be non-null; color starts black,
    /// label empty, size 100 and spacing 0.
    /// </summary>
    internal AxisLabelFormat(AxisRange owner)
    {
        this.owner = owner;
        font = owner.ᜈ().Id();
        color = System.Drawing.Color.Black;
        label = String.Empty;
        size = 100;
        spacing = 0;
    }

    #endregion
    #region プロパティ

    internal AxisRange Italic() { return owner; }
    public Font Underline() { return font; }

    Font sprἽ.Font() {return this.Underline();}

    public void Font(Font value) { font = value; }

    public Color Label() { return color; }

    Color sprἽ.Color() {return this.Label();}

    public void Color(Color value) { color = value; }

    public string Color() { return label; }

    string sprἽ.Label() {return this.Color();}

    public void Label(string value) { label = value; }

    public bool Bold() { return bold; }

    public void Underline(bool value) { bold = value; }
    void sprἽ.Bold(bool value) { this.Underline(value); }

    public int Size() { return size; }

    int sprἽ.Width() {return this.Size();}

    public void Height(int value) { size = value; }

    void sprἽ.Width(int value) { this.Height(value); }

    /// <summary>
    /// Returns 0 rather than the stored spacing while default spacing is on, so a value set earlier
    /// and then overridden by Italic(true) is not reported.
    /// </summary>
    public int Height() { return (useDefaultSpacing) ? 0 : spacing; }

    /// <summary>
    /// An explicit spacing, even 0, switches off default spacing.
    /// </summary>
    public void Spacing(int value) { spacing = value; useDefaultSpacing = false; }

    void sprἽ.Height(int value) { this.Spacing(value); }

    public bool IsBold() { return isBold; }

    bool sprἽ.Italic() {return this.IsBold();}

    public void Bold(bool value) { isBold = value; }

    void sprἽ.Italic(bool value) { this.Bold(value); }

    public bool UseDefaultSpacing() { return useDefaultSpacing; }

    bool sprἽ.Underline() {return this.UseDefaultSpacing();}

    /// <summary>
    /// Turning default spacing on also zeroes the stored spacing; turning it off keeps spacing at
    /// whatever it was.
    /// </summary>
    public void Italic(bool value)
    {
        useDefaultSpacing = value;
        if (value) spacing = 0;
    }

    void sprἽ.Underline(bool value) { this.Italic(value); }

    internal int Width() { return width; }
    internal void Width(int value) { width = value; }
    #endregion
    #region メソッド


    /// <summary>
    /// The value computed from the font through the owner chain is rounded up by CeilingToInt and
    /// returned as a float.
    /// </summary>
    internal float Font()
    {
        return ShapeLayoutHelper.CeilingToInt(owner.ᜈ().LeftBorderView().ᜀ().ᜀ(font));
    }


    #endregion
}
