internal partial class FontSetting : FontBase
{
    /// <summary>
    /// Builds the base handle sqq from the given font, passing true and null as its last two
    /// arguments, and sets amxp before squ() runs.
    /// </summary>
    internal FontSetting(string name, int size, System.Drawing.FontStyle style, bool option)
        : base(option)
    {
        amxp = true;
        sqq = new FontHandle(name, size, style, true, null);
        squ();
    }

    /// <summary>
    /// Only records the request and clears amxp; no handle is built until ApplyFont reads amxr,
    /// amxs and amxt.
    /// </summary>
    internal void SetFont(string name, int size, System.Drawing.FontStyle style)
    {
        amxq = true;
        amxp = false;
        amxr = name;
        amxs = size;
        amxt = style;
    }

    protected override bool IsPending()
    {
        return amxp;
    }

    protected override void Reset()
    {
    }

    protected override void ApplyFont()
    {
        // With no name recorded, there is nothing to build, so amxp is set again.
        if (amxr == null)
        {
            amxp = true;
            return;
        }

        // A request that matches sqq in name, style and size needs no new handle. A request that
        // differs only in size reuses a matching sqr, either as is or through its jgj(). Otherwise
        // the new handle is seeded from sqq.jgj().
        if (sqq.jgg(amxr, amxt))
        {
            if (sqq.jgh() == amxs)
            {
                amxp = true;
                return;
            }

            if (sqr != null && sqr.jgg(amxr, amxt))
            {
                if (sqr.jgh() == amxs)
                {
                    return;
                }

                if (sqr.jgj() != null)
                {
                    sqr = new FontHandle(amxr, amxs, amxt, sqr.jgj());
                    sqv();
                    return;
                }
            }
        }

        sqr = new FontHandle(amxr, amxs, amxt, sqq.jgj());
        sqv();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override double __n4e07408562bedb8b60ce05c1()
    {
        return amxu;
    }

    public void Scale(double value)
    {
        amxu = value;
    }
}
