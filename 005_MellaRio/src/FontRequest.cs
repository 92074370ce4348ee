/*
 * Holds a base FontSpec built once in the constructor, plus a pending name, size and style that
 * SetFont records. RebuildFont later compares those pending values with rio and rip, then either
 * marks the request applied or builds a new rip and calls rit.
 */
using System.Drawing;

internal class FontRequest : FontRequestBase
{
    internal FontRequest(
        string lFontName, 
        int iSize, 
        System.Drawing.FontStyle lStyle, 
        bool notAlwaysCreateGlyph)
        : base(notAlwaysCreateGlyph)
    {
        aloe = true;
        rio = new FontSpec(lFontName, iSize, lStyle, true, null);
        ris();
    }

    internal void SetFont(
        string lFontName, 
        int iSize, 
        System.Drawing.FontStyle lStyle)
    {
        alof = true;
        // Clearing aloe makes IsApplied report false until RebuildFont settles the pending values.
        aloe = false;
        alog = lFontName;
        aloh = iSize;
        aloi = lStyle;
    }

    protected override bool IsApplied()
    {
        return aloe;
    }

    protected override void Flush()
    {
    }

    protected override void RebuildFont()
    {
        if (alog == null)
        {
            aloe = true;
            return;
        }
        if (!rio.hzj(alog, aloi))
        {
            rip = new FontSpec(alog, aloh, aloi, rio.hzm());
            rit();
            return;
        }
        if (rio.hzj() == aloh)
        {
            aloe = true;
            return;
        }
        if (rip != null && rip.hzj(alog, aloi))
        {
            // A matching rip of equal size returns without setting aloe, so IsApplied keeps
            // reporting false.
            if (rip.hzj() == aloh)
                return;
            if (rip.hzm() != null)
            {
                rip = new FontSpec(alog, aloh, aloi, rip.hzm());
                rit();
                return;
            }
        }
        rip = new FontSpec(alog, aloh, aloi, rio.hzm());
        rit();
    }

    public override double __n4e07408562bedb8b60ce05c1()
    {
        return aloj;
    }

    public void SetSize(double size)
    {
        aloj = size;
    }
}
