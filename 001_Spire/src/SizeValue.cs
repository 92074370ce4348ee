/*
 * Holds a non-negative integer width and height; the constructor goes through the checked setters,
 * so a negative argument throws ArgumentOutOfRangeException.
 */
using System;

#pragma warning disable 109
internal sealed class SizeValue : ICloneable
{
    private int width;

    private int height;

    public SizeValue(int initialWidth, int initialHeight)
    {
        Width = initialWidth;
        Height = initialHeight;
    }

    public int Width
    {
        get
        {
            return width;
        }
        set
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3));
            }
            width = value;
        }
    }

    public int Height
    {
        get
        {
            return height;
        }
        set
        {
            if (value < 0)
            {
                throw new ArgumentOutOfRangeException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 9));
            }
            height = value;
        }
    }

    /// <summary>
    /// Returns Copy typed as object; the stored values already passed the setter checks, so copying
    /// them cannot throw.
    /// </summary>
    public object Clone()
    {
        return Copy();
    }

    public SizeValue Copy()
    {
        return new SizeValue(width, height);
    }
}
