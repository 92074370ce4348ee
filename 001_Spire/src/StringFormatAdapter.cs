/*
 * Holds a horizontal and a vertical StringAlignment as two plain settable properties, with no
 * logic of its own.
 */
using System.Drawing;
using spire = Spire.Presentation;
using system = System;

internal class StringFormatAdapter
{
    private StringAlignment _alignment;
    private StringAlignment _lineAlignment;

    public StringAlignment Alignment
    {
        get { return _alignment; }
        set { _alignment = value; }
    }

    public StringAlignment LineAlignment
    {
        get { return _lineAlignment; }
        set { _lineAlignment = value; }
    }
}
