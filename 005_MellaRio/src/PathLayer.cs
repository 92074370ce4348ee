/*
 * Holds the settings of one layer: an owned Extent, an index, a text string, two TextAlignment
 * values and an item collection, each read and written through get/set methods. The constructor
 * sets both alignments to ArrowMark and passes AnchorMode.AUTOMATIC to two parts of the new
 * Extent. isNew starts true and is cleared by SetRevision. Disposing the layer disposes the
 * Extent.
 */
using System;

internal class PathLayer : CellWriter3
{
    #region Fields

    private Extent m_markFormat;
    private int m_markFormatIndex;
    private string _picUrl;
    private TextAlignment _markStyle;
    private TextAlignment _markSize;
    private ItemCollection2 _arrowRanges;
    internal bool isNew;
    private bool m_isDisposed;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    internal PathLayer(ChartModel2 container, object parent, ResourceOptions worksheet)
    {

        // Stays true until SetRevision is called.
        isNew = true;

        m_markFormat = new Extent(container, parent, worksheet);

        m_markFormatIndex = 0;
        _picUrl = "";

        m_markFormat.agzf().__n5feceb66ffc86f38d952786c(AnchorMode.AUTOMATIC);

        _markStyle = TextAlignment.ArrowMark;
        _markSize = TextAlignment.ArrowMark;
        m_markFormat.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(AnchorMode.AUTOMATIC);

        _arrowRanges = new ItemCollection2();
    }

    #endregion

    #region Properties

    internal Extent GetCore()
    {
        return m_markFormat;
    }

    /// <summary>
    /// Returns the same Extent as GetCore, typed as CellFill.
    /// </summary>
    public CellFill GetHost()
    {
        return m_markFormat;
    }

    public int GetRevision()
    {
        return m_markFormatIndex;
    }

    public void SetRevision(int value)
    {
        m_markFormatIndex = value;
        // Any index that is set, even 0, marks the layer as no longer new.
        isNew = false;
    }

    public string GetText()
    {
        return _picUrl;
    }

    public void SetText(string value)
    {
        _picUrl = value;
    }

    public TextAlignment GetLeftStyle()
    {
        return _markStyle;
    }

    public void SetLeftStyle(TextAlignment value)
    {
        _markStyle = value;
    }

    public TextAlignment GetRightStyle()
    {
        return _markSize;
    }

    public void SetRightStyle(TextAlignment value)
    {
        _markSize = value;
    }

    public CellCollection4 GetItems()
    {
        return _arrowRanges;
    }

    internal bool HasItems()
    {
        return _arrowRanges.Count > 0;
    }
    #endregion

    #region Methods

    internal bool HasText()
    {
        // Both null and an empty string count as no text.
        return _picUrl != null && _picUrl.Length > 0;
    }

    #region IDisposable Members
    /// <summary>
    /// Finalizes this instance.
    /// </summary>
    protected override void Finalize()
    {
        try
        {
            // The finalizer passes false, so the Extent is not disposed from this path.
            Dispose(false);
        }
        finally
        {
            base.Finalize();
        }
    }

    /// <summary>
    /// Common dispose function
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose function
    /// </summary>
    /// <param name="disposing">Flag of dispose from user</param>
    protected virtual void Dispose(bool disposing)
    {
        // The Extent is disposed only on the first call made with disposing true. Later calls only
        // set the flag again.
        if (!m_isDisposed)
        {
            if (disposing)
            {
                if (m_markFormat != null)
                    m_markFormat.Dispose();
            }
        }

        // The flag is set on every path, including the finalizer path.
        m_isDisposed = true;
    }

    #endregion
    #endregion
}
