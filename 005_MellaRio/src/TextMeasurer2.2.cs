/*
 * Measures text, font heights and region bounds with a GDI+ Graphics object drawn on an offscreen
 * bitmap, so nothing is drawn to the canvas itself. The constructor sizes the bitmap from the
 * canvas and wraps it in that Graphics object. Before measuring, each measuring call copies the
 * canvas's page unit and page scale onto the Graphics object, and GetBounds also copies its
 * transform, so results follow the canvas's current coordinate settings. ReleaseResources disposes
 * both objects and must be the last call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class TextMeasurer2 : ITextMeasurer
{
    private Graphics admu;
    private Bitmap admv;

    internal TextMeasurer2(EmfGraphicsCanvas A_0)
    {
        admt = A_0;
        // The bitmap's size comes from two values read from the canvas. Graphics.FromImage needs
        // this bitmap to attach to, so this line must come before the next one.
        admv = new Bitmap(A_0.jyo(), A_0.jyp());
        admu = Graphics.FromImage(admv);
    }

    public GraphicsUnit PageUnit
    {
        get
        {
            return admu.PageUnit;
        }
        set
        {
            admu.PageUnit = value;
        }
    }

    /// <summary>
    /// GDI+ gets and sets Transform by copy, so changes to a returned Matrix have no effect until
    /// it is assigned back.
    /// </summary>
    public Matrix Transform
    {
        get
        {
            return admu.Transform;
        }
        set
        {
            admu.Transform = value;
        }
    }

    public RectangleF GetBounds(Region A_0)
    {
        // Only GetBounds copies the canvas transform; the other calls measure under whatever
        // Transform was last set.
        admu.Transform = admt.__nb17ef6d19c7a5b1ee83b907c();
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return A_0.GetBounds(admu);
    }

    public float GetFontHeight(Font A_0)
    {
        // The canvas settings are not copied here, so the height is in whatever PageUnit the last
        // call or setter left.
        return A_0.GetHeight(admu);
    }

    public bool IsRegionEmpty(Region A_0)
    {
        return A_0.IsEmpty(admu);
    }

    public Region[] MeasureCharacterRanges(string A_0, Font A_1, RectangleF A_2, StringFormat A_3)
    {
        // This overwrites any PageUnit set through the property, and every MeasureString overload
        // does the same.
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureCharacterRanges(A_0, A_1, A_2, A_3);
    }

    public SizeF MeasureString(string A_0, Font A_1)
    {
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureString(A_0, A_1);
    }

    public SizeF MeasureString(string A_0, Font A_1, SizeF A_2)
    {
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureString(A_0, A_1, A_2);
    }

    public SizeF MeasureString(string A_0, Font A_1, int A_2)
    {
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureString(A_0, A_1, A_2);
    }

    public SizeF MeasureString(string A_0, Font A_1, PointF A_2, StringFormat A_3)
    {
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureString(A_0, A_1, A_2, A_3);
    }

    public SizeF MeasureString(string A_0, Font A_1, SizeF A_2, StringFormat A_3)
    {
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureString(A_0, A_1, A_2, A_3);
    }

    public SizeF MeasureString(string A_0, Font A_1, int A_2, StringFormat A_3)
    {
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureString(A_0, A_1, A_2, A_3);
    }

    public SizeF MeasureString(string A_0, Font A_1, SizeF A_2, StringFormat A_3, out int A_4, out int A_5)
    {
        admu.PageUnit = admt.__n4fc82b26aecb47d2868c4efb();
        admu.PageScale = admt.__n6b51d431df5d7f141cbececc();
        return admu.MeasureString(A_0, A_1, A_2, A_3, out A_4, out A_5);
    }

    public float GetFontDescent(Font A_0)
    {
        return 0.0f;
    }

    public float GetFontEmHeight(Font A_0)
    {
        return 0.0f;
    }

    public void ReleaseResources()
    {
        // The Graphics is disposed before the bitmap it draws on, and neither can be used
        // afterward.
        admu.Dispose();
        admv.Dispose();
    }
}
