/*
 * Exposes an XlsShapeFill's gradient colours, style and variant through IGradient, and routes
 * every setter and gradient method through a BeginUpdate/EndUpdate pair. The outermost BeginUpdate
 * replaces the held fill with the result of Clone, and nested calls only raise the base counter.
 * The outermost EndUpdate marks the owning workbook changed and raises the handlers added through
 * AddChangedHandler, so changes made between the calls land on the instance that Clone returned.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class GradientFillWrapper : CommonWrapper, IGradient, IOptimizedUpdate
{
    #region Fields

    /// <summary>
    /// Backing fill for every member; BeginUpdate may replace it, so it is not fixed after
    /// construction.
    /// </summary>
    private XlsShapeFill fill;

    /// <summary>
    /// Handler chain changed only by the compare-exchange loops below and invoked at the end of the
    /// outermost EndUpdate.
    /// </summary>
    private EventHandler fillChanged;

    #endregion Fields


    #region Constructors

    public GradientFillWrapper() { }
    public GradientFillWrapper(XlsShapeFill fill)
    {
        if (fill == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        this.fill = fill;
    }
    #endregion Constructors


    #region IGradient Members

    OColor IGradient.BackColorObject
    {
        get { return fill.BackColorObject; }
    }
    Color IGradient.BackColor
    {
        get { return fill.BackColor; }
        set
        {
            // Equal values return early, so assigning the current colour neither replaces the fill
            // nor marks the workbook changed.
            if (value != ((IGradient)this).BackColor)
            {
                BeginUpdate();
                fill.BackColor = value;
                EndUpdate();
            }
        }
    }
    ExcelColors IGradient.BackKnownColor
    {
        get { return fill.BackKnownColor; }
        set
        {
            if (value != ((IGradient)this).BackKnownColor)
            {
                BeginUpdate();
                fill.BackKnownColor = value;
                EndUpdate();
            }
        }
    }
    OColor IGradient.ForeColorObject
    {
        get { return fill.ForeColorObject; }
    }
    Color IGradient.ForeColor
    {
        get { return fill.ForeColor; }
        set
        {
            if (value != ((IGradient)this).ForeColor)
            {
                BeginUpdate();
                fill.ForeColor = value;
                EndUpdate();
            }
        }
    }
    ExcelColors IGradient.ForeKnownColor
    {
        get { return fill.ForeKnownColor; }
        set
        {
            if (value != ((IGradient)this).ForeKnownColor)
            {
                BeginUpdate();
                fill.ForeKnownColor = value;
                EndUpdate();
            }
        }
    }

    GradientStyleType IGradient.GradientStyle
    {
        get { return fill.GradientStyle; }
        set
        {
            if (value != ((IGradient)this).GradientStyle)
            {
                BeginUpdate();
                fill.GradientStyle = value;
                EndUpdate();
            }
        }
    }

    GradientVariantsType IGradient.GradientVariant
    {
        get { return fill.GradientVariant; }
        set
        {
            // Validation runs before the equality check, so an invalid variant throws even when it
            // equals the current one.
            CheckGradient(value);
            if (value != ((IGradient)this).GradientVariant)
            {
                BeginUpdate();
                fill.GradientVariant = value;
                EndUpdate();
            }
        }
    }
    public int CompareTo(IGradient other)
    {
        // Delegates the comparison to the held fill, passing the other gradient unchanged.
        return fill.CompareTo(other);
    }

    public void TwoColorGradient()
    {
        // Wrapping the call gives one workbook change mark and one notification for the whole
        // two-colour setup.
        BeginUpdate();
        fill.TwoColorGradient();
        EndUpdate();
    }

    public void TwoColorGradient(GradientStyleType style, GradientVariantsType variant)
    {
        BeginUpdate();
        fill.TwoColorGradient(style, variant);
        EndUpdate();
    }
    #endregion IGradient Members




    #region Properties
    public XlsShapeFill GetShapeFill()
    {
        // Returns the instance held now, which a later BeginUpdate may replace.
        return fill;
    }
    #endregion Properties




    #region Events

    /// <summary>
    /// Adds a handler that is called when a property was changed.
    /// </summary>
    public void AddChangedHandler(EventHandler value)
    {
        EventHandler oldHandler;
        // Lock-free update: if another thread changes fillChanged between the read and the
        // exchange, CompareExchange returns that newer value and the loop retries with it.
        EventHandler currentHandler = fillChanged;
        do
        {
            oldHandler = currentHandler;
            EventHandler newHandler
                = (EventHandler)Delegate.Combine(oldHandler, value);
            currentHandler
                = System.Threading.Interlocked.CompareExchange(
                    ref fillChanged, newHandler, oldHandler
                    );
        } while (currentHandler != oldHandler);
    }

    /// <summary>
    /// Removes a handler that is called when a property was changed.
    /// </summary>
    public void RemoveChangedHandler(EventHandler value)
    {
        EventHandler oldHandler;
        EventHandler currentHandler = fillChanged;
        do
        {
            oldHandler = currentHandler;
            EventHandler newHandler
                = (EventHandler)Delegate.Remove(oldHandler, value);
            currentHandler
                = System.Threading.Interlocked.CompareExchange(
                    ref fillChanged, newHandler, oldHandler
                    );
        } while (currentHandler != oldHandler);
    }

    #endregion Events

    #region Methods

    public override void BeginUpdate()
    {
        // Checked before base.BeginUpdate raises the counter, so only the outermost call replaces
        // the fill.
        if (BeginCallsCount == 0)
            fill = fill.Clone(fill.Parent);
        base.BeginUpdate();
    }

    /// <summary>
    /// Decrements internal calls counter and triggers update procedure if reaches 0.
    /// </summary>
    public override void EndUpdate()
    {
        base.EndUpdate();

        // A nested EndUpdate returns here; only the call that brings the counter back to zero
        // marks the workbook changed and notifies.
        if (BeginCallsCount != 0)
            return;
        // Reaches the workbook by casting the fill's Parent to BorderWriter, so the parent must be
        // of that type.
        XlsWorkbook workbook = ((BorderWriter)fill.Parent).__n8527a891e224136950ff32ca();
        workbook.SetChanged();
        if (fillChanged == null)
            return;
        fillChanged(this, EventArgs.Empty);
    }

    #endregion Methods

    #region Helper Methods


    /// <summary>
    /// Checks correctness of Gradient Style and Variants
    /// </summary>
    private void CheckGradient(GradientVariantsType variant)
    {
        // Validation uses the current style, so setting the style before the variant decides which
        // variants are accepted.
        GradientStyleType style = ((IGradient)this).GradientStyle;
        switch (style)
        {
            case (GradientStyleType.Horizontal):
            case (GradientStyleType.Vertical):
            case (GradientStyleType.Diagonl_Up):
            case (GradientStyleType.Diagonl_Down):
                // For example, a Vertical style rejects ShadingVariants4 and accepts the other
                // variants.
                if (variant == GradientVariantsType.ShadingVariants4)
                    throw new ArgumentException(RecordTableEnumerator.b("", 2));
                break;

            case (GradientStyleType.From_Corner):
                // From_Corner accepts every variant.
                break;

            case (GradientStyleType.From_Center):
                // From_Center accepts only variants other than 2, 3 and 4; styles with no case
                // here pass without a check.
                if (variant == GradientVariantsType.ShadingVariants2
                    || variant == GradientVariantsType.ShadingVariants3
                    || variant == GradientVariantsType.ShadingVariants4)
                    throw new ArgumentException(RecordTableEnumerator.b("", 2));
                break;
        }
    }

    #endregion Helper Methods

}
