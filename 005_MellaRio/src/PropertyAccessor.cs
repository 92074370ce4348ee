/*
 * Reads and writes numeric, color and flag settings of one CellObject, each under a fixed integer
 * key in the PropertySet returned by owner.fki().auyz(). The store is fetched through the owner on
 * every call and is never cached. Each accessor passes a fallback value along with its key, and
 * several convert the stored integer by dividing by UnitScale.lpl.
 */
using System.Drawing;

internal class PropertyAccessor
{
    private CellObject owner;

    public PropertyAccessor(CellObject owner)
    {
        this.owner = owner;
    }

    internal PropertySet GetPropertyStore()
    {
        return owner.fki().auyz();
    }

    public Alignment5 GetAlignment()
    {
        int value = GetPropertyStore().ayog(512, 0);
        return (Alignment5)value;
    }

    public void SetAlignment(Alignment5 value)
    {
        // Stores the enum as its int value with PropertyOption.None under key 512, the key that
        // GetAlignment reads.
        GetPropertyStore().ayoc(512, PropertyOption.None, (int)value);
    }

    internal Color SetBorderColor()
    {
        // Key 513: the Color built from this ARGB value is passed to ayoc with the key, and
        // whatever ayoc returns is the result.
        Color defaultColor = Color.FromArgb(8421504);
        return GetPropertyStore().ayoc(513, defaultColor);
    }

    internal Color SetGridColor()
    {
        Color defaultColor = Color.FromArgb(13355979);
        return GetPropertyStore().ayoc(514, defaultColor);
    }

    internal double GetZoom()
    {
        return GetPropertyStore().ayog(516, 1f);
    }

    internal double GetLeftMargin()
    {
        // The four margins use keys 517 to 520 with the same integer fallback 25400, and each
        // stored integer is divided by UnitScale.lpl before it is returned.
        int value = GetPropertyStore().ayog(517, 25400);
        return value / UnitScale.lpl;
    }

    internal double GetRightMargin()
    {
        int value = GetPropertyStore().ayog(518, 25400);
        return value / UnitScale.lpl;
    }

    internal double GetTopMargin()
    {
        int value = GetPropertyStore().ayog(519, 25400);
        return value / UnitScale.lpl;
    }

    internal double GetBottomMargin()
    {
        int value = GetPropertyStore().ayog(520, 25400);
        return value / UnitScale.lpl;
    }

    internal double GetPrintScale()
    {
        return GetPropertyStore().ayog(521, 1f);
    }

    internal double GetOffsetX()
    {
        return GetPropertyStore().ayog(522, 0f);
    }

    internal double GetOffsetY()
    {
        return GetPropertyStore().ayog(523, 0f);
    }

    internal double GetScale()
    {
        return GetPropertyStore().ayog(524, 1f);
    }

    internal double GetIndent()
    {
        return GetPropertyStore().ayog(525, 0f);
    }

    internal double GetLineWeight()
    {
        return GetPropertyStore().ayog(526, 0f);
    }

    internal double GetTabStops()
    {
        // Returned as the raw integer with no UnitScale conversion, unlike the margins and the
        // header and footer heights.
        int value = GetPropertyStore().ayog(527, 256);
        return value;
    }

    internal double GetHeaderHeight()
    {
        int value = GetPropertyStore().ayog(528, 0);
        return value / UnitScale.lpl;
    }

    internal double GetFooterHeight()
    {
        int value = GetPropertyStore().ayog(529, 0);
        return value / UnitScale.lpl;
    }

    internal bool GetFlagValue()
    {
        // GetFlagValue and GetDefaultFlag read the same key 575 and differ only in the second
        // argument, 1 versus 0.
        return GetPropertyStore().ayog(575, 1, false);
    }

    internal bool GetDefaultFlag()
    {
        return GetPropertyStore().ayog(575, 0, false);
    }
}
