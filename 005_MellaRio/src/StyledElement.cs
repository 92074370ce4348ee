/*
 * Combines a BackgroundData and a ShapeFormat with a border width and a visibility setting, and
 * exposes them through ILegend. The constructor derives the default width from the font provider's
 * DPI. SameAs compares two instances, returning early when both are hidden. Dispose releases the
 * BackgroundData once, and the finalizer only marks the instance disposed.
 */
using System;
using System.Drawing;

internal class StyledElement : ILegend
{
    private BackgroundData m_impl;
    private ShapeFormat m_cellStylePro;
    private Color m_cellFillColor = Color.Empty;
    private Color m_patternFillColor = Color.Empty;
    private int m_indent;

    private Alignment5 m_hAlign;
    private ColorPreset m_vAlign = ColorPreset.Automatic;

    private object m_parent;
    private bool m_isDisposed = false;


    internal StyledElement(SeriesSource book, object parent)
    {
        m_parent = parent;

        float koef;
        if (book.FontProvider == null)
            koef = 96.0f;
        else
            koef = book.FontProvider.Dpi;
        // Converts 5 points to pixels with rounding; at 96 DPI, 5 * 96 / 72 = 6.67, and adding 0.5
        // truncates to 7.
        m_indent = (int)((5.0f * koef / 72.0f) + 0.5f);

        m_impl = new BackgroundData(book);
        m_cellStylePro = new ShapeFormat(book);
    }

    #region Properties

    internal BackgroundData Box
    {
        get { return m_impl; }
    }

    public ElementWriter Renderer
    {
        // Renderer and Box return the same BackgroundData instance.
        get { return m_impl; }
    }

    ElementWriter ILegend.Renderer
    {
        get { return Renderer; }
    }
    #endregion


    #region Metrics
    internal ShapeFormat Measurer
    {
        get { return m_cellStylePro; }
    }

    public IAxis Metrics
    {
        get { return m_cellStylePro; }
    }

    IAxis ILegend.Metrics
    {
        get { return Metrics; }
    }
    #endregion

    public int BorderWidth
    {
        get { return this.m_indent; }
        set { m_indent = value; }
    }

    int ILegend.BorderWidth
    {
        get
        {
            return BorderWidth;
        }
    }

    #region Visibility
    public Alignment5 Visibility
    {
        get
        {
            // Visibility is None whenever m_vAlign is None, whatever was assigned; otherwise it
            // returns the assigned value.
            if (m_vAlign == ColorPreset.None)
                return Alignment5.None;
            return m_hAlign;
        }
        set
        {
            m_hAlign = value;
        }
    }

    Alignment5 ILegend.Visibility
    {
        get { return Visibility; }
    }

    public bool IsVisible
    {
        get
        {
            if (Visibility == Alignment5.None)
                return false;
            return true;
        }
    }
    #endregion

    /// <summary>
    /// other must not be null. Two hidden elements compare equal regardless of background, shape
    /// format or width.
    /// </summary>
    public bool SameAs(StyledElement other)
    {
        if (IsVisible != other.IsVisible)
            return false;

        if (!IsVisible)
            return true;

        if (Visibility != other.Visibility)
            return false;

        if (!m_impl.Matches(other.Box))
            return false;

        if (!m_cellStylePro.MatchesStyle(other.Measurer))
            return false;

        if (Visibility != other.Visibility)
            return false;

        if (BorderWidth != other.BorderWidth)
            return false;

        return true;
    }

    #region IDisposable Members

    ~StyledElement()
    {
        // Passing false keeps the finalizer from disposing m_impl.
        DisposeCore(false);
    }


    public void Dispose()
    {
        DisposeCore(true);
        // Suppresses the finalizer once disposal has already run.
        GC.SuppressFinalize(this);
    }

    protected virtual void DisposeCore(bool disposing)
    {
        // Repeated calls return here without disposing m_impl again.
        if (m_isDisposed)
            return;
        if (disposing)
        {
            if (m_impl != null)
                m_impl.Dispose();
        }
        m_isDisposed = true;
    }
    #endregion
}
