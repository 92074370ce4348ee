/// <summary>
/// Fills an 18-byte record buffer, which the constructor passes with 61 to the base-class methods
/// fwc and fwg, from the calculation settings and the row collection. Each ushort field is copied
/// from BitConverter at its offset, and flag bits are ORed into byte 8. The setters, called after
/// construction, overwrite the same offsets and bits: the first visible tab at 10, the scroll-bar
/// bits 3 and 4, and tab bit 5 with the ratio at 12.
/// </summary>
internal class Window1Record : BiffRecord3
{
    internal Window1Record(RowCollection rows)
    {
        this.fwg(61);
        this.fwc(18);
        this.buffer = new byte[18];
        CalculationContext settings = rows.srt().aemp();
        // Each value is cast to ushort before conversion, so it keeps only its low 16 bits; for
        // example, 70000 is stored as 4464.
        System.Array.Copy(System.BitConverter.GetBytes((ushort)settings.ywc()), 0, this.buffer, 0, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)settings.ywf()), 0, this.buffer, 2, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)settings.ywi()), 0, this.buffer, 4, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)settings.yvw()), 0, this.buffer, 6, 2);
        this.buffer[14] = 1;
        this.buffer[16] = 88;
        this.buffer[17] = 2;
        System.Array.Copy(System.BitConverter.GetBytes((ushort)rows.ssb()), 0, this.buffer, 10, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)rows.ste()), 0, this.buffer, 12, 2);
        // This write replaces the two constant bytes set at offsets 16 and 17 just above.
        System.Array.Copy(System.BitConverter.GetBytes((ushort)settings.yuy()), 0, this.buffer, 16, 2);
        if (settings.yvu())
        {
            this.buffer[8] |= 1;
        }
        if (settings.yvs())
        {
            this.buffer[8] |= 2;
        }
        if (settings.yvb())
        {
            this.buffer[8] |= 8;
        }
        if (settings.yvd())
        {
            this.buffer[8] |= 16;
        }
        if (settings.yuz())
        {
            this.buffer[8] |= 32;
        }
    }
    internal void SetFirstVisibleTab(ushort index)
    {
        // This replaces the value taken from rows.ssb in the constructor.
        System.Array.Copy(System.BitConverter.GetBytes(index), 0, this.buffer, 10, 2);
    }
    internal void SetHorizontalScrollBar(bool visible)
    {
        if (visible)
        {
            this.buffer[8] |= 8;
            return;
        }
        this.buffer[8] &= 247;
    }
    internal void SetVerticalScrollBar(bool visible)
    {
        if (visible)
        {
            this.buffer[8] |= 16;
            return;
        }
        this.buffer[8] &= 239;
    }
    internal void SetTabRatio(bool visible, int ratio)
    {
        if (visible)
        {
            this.buffer[8] |= 32;
        }
        else
        {
            this.buffer[8] &= 223;
        }
        // Only the first two bytes of the int's BitConverter output are copied, which replaces the
        // value taken from rows.ste.
        System.Array.Copy(System.BitConverter.GetBytes(ratio), 0, this.buffer, 12, 2);
    }
}
