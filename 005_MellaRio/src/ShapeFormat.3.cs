/*
 * Pairs a fill brush with an outline pen, and the constructor sets both to automatic mode with an
 * empty color. Each is exposed twice, under its internal type and under a public surface type, and
 * both accessors return the same object. Disposal goes through one guarded method.
 */
using System;
using System.Drawing;

internal class ShapeFormat : ShapeComponent
{
    private IOutlinePen outline;

    private FillBrush fill;

    private bool disposed;
    #region Constructors (1)

    internal ShapeFormat(ChartModel chart)
    {
        this.fill = new FillBrush(chart, FillMode2.Automatic);
        // The outline is given this object as well as the chart.
        this.outline = new IOutlinePen(chart, this, PenKind.Border);
        this.outline.__n5feceb66ffc86f38d952786c(StrokeMode.Automatic);
        this.outline.ailz(Color.Empty);
        this.fill.aelg(StrokeMode.Automatic);
        this.fill.__n5feceb66ffc86f38d952786c(Color.Empty);
    }

    #endregion Constructors

    #region Properties (4)

    /// <summary>
    /// Fill and FillSurface return the same brush; the second types it as FillTarget.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal FillBrush Fill() { return this.fill; }

    [System.Runtime.CompilerServices.SpecialName]
    public FillTarget FillSurface() { return this.fill; }

    [System.Runtime.CompilerServices.SpecialName]
    internal IOutlinePen Outline() { return this.outline; }

    [System.Runtime.CompilerServices.SpecialName]
    public OutlineTarget OutlineSurface() { return this.outline; }

    #endregion Properties

    #region Methods (3)

    protected override void ReleaseResources()
    {
        // This path passes false, so the outline is left alone and only the disposed flag is set.
        this.Dispose2(false);
    }

    /// <summary>
    /// Explicit disposal releases the outline pen and then suppresses finalization for this object.
    /// </summary>
    public void Dispose() { this.Dispose2(true); System.GC.SuppressFinalize(this); }

    #endregion Methods
    protected virtual void Dispose2(bool disposing)
    {
        // The flag turns every call after the first into a no-op.
        if (this.disposed)
        {
            return;
        }
        if (disposing)
        {
            if (this.outline != null)
            {
                this.outline.Dispose();
            }
        }
        this.disposed = true;
    }
}
