internal sealed partial class SeriesAccumulator : SeriesBase
{
    public SeriesAccumulator(SeriesSource source, SeriesOptions context)
    {
        this.source = source;
        this.context = context;
        runningTotal = 0.0;
        peakValue = 0.0;
    }

    public override RangeBounds __n5feceb66ffc86f38d952786c()
    {
        return new RangeBounds(peakValue, runningTotal);
    }

    public DataPoint BuildEntry()
    {
        // n is afkl().auhi() + 1, or 1 when afkl() is null, and it scales the fallback height used
        // when afkm() is null; for example, auhi() of 2 gives 3 * 347663.
        int n = this.source.afkl() == null ? 1 : (this.source.afkl().auhi() + 1);

        double height = this.source.afkm() != null ? this.source.afkm().sjs() : (double)(347663 * n);
        double width = this.source.afkn() != null ? this.source.afkn().sjs() : 0.0;
        double y = 0.0;

        // y stays 0 unless gsc() is 0; then afka().qgi() is used, or -342900 when afka() is null.
        if (this.gsc() == 0)
        {
            if (source.afka() != null)
            {
                y = this.source.afka().qgi();
            }
            else
            {
                y = -342900.0;
            }
        }

        return new DataPoint(y, height, width);
    }

    public void __n5feceb66ffc86f38d952786c(DataPoint point)
    {
        // The span is set from 0 and the running total before gsd sees the point, and the total
        // then grows by the span's enj() as read after gsd.
        point.gry(new ValueSpan(0.0, this.runningTotal));
        gsd(point);
        runningTotal += point.gry().enj();
        this.UpdatePeak();
    }

    public DataPoint Pop()
    {
        DataEntry entry = gse();
        this.runningTotal -= entry.gry().enj();
        this.UpdatePeak();
        return (DataPoint)entry;
    }

    void UpdatePeak()
    {
        // Because a full scan rebuilds the peak after every push and pop, it never falls below 0
        // and is 0 when gsb() is empty.
        this.peakValue = 0.0;
        DataEntry[] entries = this.gsb();
        for (int k = 0, m = entries.Length; k < m; k++)
        {
            DataEntry entry = entries[k];
            if (entry.gry().eni() > peakValue)
            {
                this.peakValue = entry.gry().eni();
            }
        }
    }
}
