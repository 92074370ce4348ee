/*
 * Gives a layout context fill and color styling through IStyleProvider. The constructor builds an
 * AxisInfo as the fill and a StyleBinder as the color style, and starts both with no fill kind and
 * an empty color. The interface members forward to public getters that return these same
 * instances, and Dispose releases the binder alone.
 */
using System;
using System.Drawing;


internal class StyleProvider : IStyleProvider
{
    // Fields
    private StyleBinder binder;
    private AxisInfo fillStyle;
    private bool disposed;

    // Methods
    internal StyleProvider(LayoutContext context)
    {
        this.fillStyle = new AxisInfo(context, ModelDefaults.Fill);
        this.binder = new StyleBinder(context, this, RenderOptions.Fill);
        this.binder.SetFillKind(FillKind2.None);
        this.binder.SetColor(Color.Empty);
        this.fillStyle.SetFillKind(FillKind2.None);
        this.fillStyle.SetColor(Color.Empty);
    }

    public void Dispose()
    {
        this.Dispose3(true);
        GC.SuppressFinalize(this);
    }

    ~StyleProvider()
    {
        this.Dispose3(false);
    }

    /// <summary>
    /// The flag makes repeated calls harmless; the binder is disposed only on the explicit Dispose
    /// path, not from the finalizer.
    /// </summary>
    protected virtual void Dispose3(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing && (this.binder != null))
            {
                this.binder.Dispose();
            }
            this.disposed = true;
        }
    }

    // Properties
    BorderTarget IStyleProvider.GetFill()
    {
        return this.GetFill();
    }

    IColorStyle IStyleProvider.GetColorStyle()
    {
        return this.GetColorStyle();
    }

    internal AxisInfo FillStyle
    {
        get { return this.fillStyle; }
    }

    public BorderTarget GetFill()
    {
        return this.fillStyle;
    }

    internal StyleBinder Binder
    {
        get { return this.binder; }
    }

    public IColorStyle GetColorStyle()
    {
        return this.binder;
    }
}
