/*
 * Holds one color choice with its caption, hint and options, plus a dirty flag that is cleared
 * whenever the Color property is assigned.
 */
using System.Drawing;

internal class ColorSetting
{
    internal Color colorValue = Color.Empty;
    private bool isDirty;
    internal string Caption;
    internal string Hint;
    internal Color Color
    {
        get
        {
            return colorValue;
        }
        set
        {
            colorValue = value;
            // Writing colorValue directly leaves the flag unchanged.
            isDirty = false;
        }
    }
    internal bool IsDirty
    {
        get
        {
            return isDirty;
        }
        set
        {
            isDirty = value;
        }
    }
    internal ColorOptions options = new ColorOptions();
}
