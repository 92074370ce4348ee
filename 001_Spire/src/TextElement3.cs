/*
 * Describes one text run: its string, font, color and RunOptions mode, plus the layout fields
 * TextSize and Bounds, which stay empty until they are set from outside.
 */
using System.Drawing;

internal class TextElement3 : IStyledItem
{
    internal RunOptions CurrentMode;

    internal SizeF TextSize;

    internal RectangleF Bounds = new RectangleF(0f, 0f, 0f, 0f);

    private string text = "";

    private Font font;

    private Color color;

    internal TextElement3(string text, Font font, Color color, RunOptions mode)
    {
        this.text = text;
        this.font = font;
        this.color = color;
        this.CurrentMode = mode;
        // A Text run with null or empty text is switched to Empty, but the text is kept as given,
        // and later SetText calls do not check the mode again.
        if (mode == RunOptions.Text)
        {
            if (text == null)
            {
                this.SetMode(RunOptions.Empty);
            }
            else if (text == "")
            {
                this.SetMode(RunOptions.Empty);
            }
        }
    }

    public RunOptions GetMode()
    {
        return this.CurrentMode;
    }

    public void SetMode(RunOptions mode)
    {
        this.CurrentMode = mode;
    }

    public string Text()
    {
        return this.text;
    }

    public void SetText(string value)
    {
        this.text = value;
    }

    public Font Font()
    {
        return this.font;
    }

    public void SetFont(Font value)
    {
        this.font = value;
    }

    public Color GetColor()
    {
        return this.color;
    }

    public void SetColor(Color value)
    {
        this.color = value;
    }
}
