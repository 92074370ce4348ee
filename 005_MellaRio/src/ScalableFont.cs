/*
 * Keeps a base font handle built at construction and a second handle for the latest requested
 * name, size and style. SetFont records a request and clears the ready flag, and RebuildFont later
 * resolves it.
 */
using System.Drawing;

internal class ScalableFont : FontBase
{
    internal ScalableFont(string name, int size, FontStyle style, bool flag)
        : base(flag)
    {
        base.afkj = true;
        wpt = new FontHandle(name, size, style, true, (FontHandle)null);
        wpx();
    }

    internal void SetFont(string name, int size, FontStyle style)
    {
        base.afkk = true;
        base.afkj = false;
        base.afkl = name;
        base.afkm = size;
        base.afkn = style;
    }

    protected override bool IsReady()
    {
        return base.afkj;
    }

    protected override void Reset()
    {
    }

    protected override void RebuildFont()
    {
        if (afkl == null)
        {
            base.afkj = true;
            return;
        }
        // A request matching the base handle exactly marks the font ready without a new handle,
        // and a fully matching second handle is kept. Otherwise a new handle is built from the
        // second handle's ahsk(), or else from the base handle's.
        if (wpt.ahsh(afkl, afkn))
        {
            if (wpt.ahsh() == afkm)
            {
                base.afkj = true;
                return;
            }
            if (wpu != null && wpu.ahsh(afkl, afkn))
            {
                if (wpu.ahsh() == afkm)
                {
                    return;
                }
                if (wpu.ahsk() != null)
                {
                    wpu = new FontHandle(afkl, afkm, afkn, wpu.ahsk());
                    wpy();
                    return;
                }
            }
        }
        wpu = new FontHandle(afkl, afkm, afkn, wpt.ahsk());
        wpy();
    }

    public override double __n4e07408562bedb8b60ce05c1()
    {
        return base.afko;
    }

    public void SetScale(double value)
    {
        base.afko = value;
    }
}
