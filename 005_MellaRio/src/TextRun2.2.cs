/*
 * Carries one piece of text with its font, color and alignment mode, plus size and bounds fields,
 * and exposes them through ITextItem. The constructor stores the values and turns a Text mode with
 * no text into None. Disposing the run disposes the font it holds, so the run owns the font passed
 * in.
 */
using System;
using System.Drawing;


internal class TextRun2 : ITextItem
{
    // Fields
    internal ColorMode alignment;
    /// <summary>
    /// Not set by this class; bounds starts as an empty rectangle at the origin.
    /// </summary>
    internal SizeF size;
    internal RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
    private Font font;
    private string text;
    private Color textColor;
    private bool disposed;

    // Methods
    internal TextRun2(string text, Font font, Color textColor, ColorMode alignment)
    {
        this.text = "";
        this.text = text;
        this.font = font;
        this.textColor = textColor;
        this.alignment = alignment;
        // A null or empty string in Text mode becomes None, e.g. ("", font, color, ColorMode.Text)
        // ends with Alignment None.
        if ((alignment == ColorMode.Text) && ((text == null) || (text == "")))
        {
            this.Alignment = ColorMode.None;
        }
    }

    public void Dispose()
    {
        this.Dispose2(true);
        GC.SuppressFinalize(this);
    }

    ~TextRun2()
    {
        this.Dispose2(false);
    }

    protected virtual void Dispose2(bool disposing)
    {
        if (!this.disposed)
        {
            // The font is released only on the explicit Dispose path; the finalizer path only sets
            // the flag.
            if (disposing && (this.font != null))
            {
                this.font.Dispose();
            }
            this.disposed = true;
        }
    }

    // Properties
    ColorMode ITextItem.Alignment
    {
        get { return this.Alignment; }
    }

    string ITextItem.Text
    {
        get { return this.Text; }
    }

    Font ITextItem.Font
    {
        get { return this.Font; }
    }

    Color ITextItem.TextColor
    {
        get { return this.TextColor; }
    }

    public ColorMode Alignment
    {
        get { return this.alignment; }
        set { this.alignment = value; }
    }

    public string Text
    {
        get { return this.text; }
        set { this.text = value; }
    }

    public Font Font
    {
        get { return this.font; }
        // Setting a new font does not dispose the old one; only the font held at disposal is
        // released.
        set { this.font = value; }
    }

    public Color TextColor
    {
        get { return this.textColor; }
        set { this.textColor = value; }
    }
}
