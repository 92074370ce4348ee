/*
 * Wraps a cell style's interior fill (known colors, RGB colors, pattern and gradient) behind
 * IInterior. Each setter brackets its change in BeginUpdate/EndUpdate: the outermost BeginUpdate
 * swaps m_cell for a clone of itself, and the matching outermost EndUpdate marks the parent
 * workbook changed and raises the handlers registered through AddChangedHandler. Setting any color
 * while a gradient proxy exists first switches the pattern to Solid, which drops the gradient.
 * Choosing Gradient builds a GradientProxy whose change events copy the gradient back into the
 * cell.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

class CellInterior : CommonWrapper, IInterior, IOptimizedUpdate
{
    #region Fields

    /// <summary>
    /// Set by ProcessGradientInfo and cleared when FillPattern is set to anything but Gradient; the
    /// color setters test it to tell whether a gradient is active.
    /// </summary>
    private GradientProxy m_gradient;
    /// <summary>
    /// Handlers added through AddChangedHandler; raised once per outermost EndUpdate.
    /// </summary>
    private EventHandler m_dChanged;

    #endregion

    #region Constructors
    public CellInterior()
    {
    }

    public CellInterior(CellStyle4 interior)
    {
        if (interior == null)
            throw new ArgumentNullException("interior");

        m_cell = interior;

        // A style that already uses a gradient needs its proxy built at once, so edits made
        // through the Gradient property reach the cell.
        if (interior.FillPattern == ExcelPatternType.Gradient)
            ProcessGradientInfo();
    }

    #endregion

    #region IInterior Members
    ExcelColors IInterior.PatternKnownColor
    {
        get { return m_cell.PatternKnownColor; }
        set
        {
            BeginUpdate();
            // The Solid switch runs as a nested update inside the still-open outer one, so it
            // neither clones again nor notifies on its own.
            if (m_gradient != null)
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            m_cell.PatternKnownColor = value;
            EndUpdate();
        }
    }


    Color IInterior.PatternColor
    {
        get { return m_cell.PatternColor; }
        set
        {
            BeginUpdate();
            if (m_gradient != null)
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            m_cell.PatternColor = value;
            EndUpdate();
        }
    }

    ExcelColors IInterior.KnownColor
    {
        get { return m_cell.KnownColor; }
        set
        {
            BeginUpdate();
            if (m_gradient != null)
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            m_cell.KnownColor = value;
            EndUpdate();
        }
    }

    Color IInterior.Color
    {
        get { return m_cell.Color; }
        set
        {
            BeginUpdate();
            if (m_gradient != null)
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            m_cell.Color = value;
            EndUpdate();
        }
    }

    ExcelGradient IInterior.Gradient
    {
        get
        {
            // m_gradient stays null until a gradient fill has been set up.
            return new ExcelGradient(m_gradient);
        }
    }

    ExcelPatternType IInterior.FillPattern
    {
        get { return m_cell.FillPattern; }
        set
        {
            XlsWorkbook book = m_cell.ParentWorkbook;

            // gradient is only supported for OfficeOpenXml
            if (book.Version == ExcelVersion.Version97to2003)
                if (value == ExcelPatternType.Gradient)
                    throw new ArgumentException("Gradient fill pattern is not supported for this version.");

            // The version check runs before BeginUpdate, so a rejected value leaves the style
            // untouched and no change is signalled.
            BeginUpdate();
            m_cell.FillPattern = value;

            if (value == ExcelPatternType.Gradient)
            {
                ProcessGradientInfo();
            }
            else
            {
                m_gradient = null;
                // Clearing both the proxy and the cell's gradient keeps them in step for any
                // non-gradient pattern.
                m_cell.SetInterior((IGradient)null);
            }
            EndUpdate();
        }
    }

    public void AddChangedHandler(EventHandler handler)
    {
        m_dChanged += handler;
    }

    public void RemoveChangedHandler(EventHandler handler)
    {
        m_dChanged -= handler;
    }

    #endregion

    #region Work with internal gradient class
    /// <summary>
    /// Occurs, when object in gradient chaged
    /// </summary>
    private void OnGradientChanged(object gradient, EventArgs args)
    {
        BeginUpdate();
        // Copies the proxy's current gradient into the cell inside an update, so every gradient
        // edit flags the workbook and reaches listeners.
        m_cell.SetInterior(m_gradient.GetGradient());
        EndUpdate();
    }

    
    private void ProcessGradientInfo()
    {
        XlsWorkbook book = m_cell.ParentWorkbook;
        XlsShapeFill fill = (XlsShapeFill)m_cell.XlsFill;

        // With no existing fill, a new one is created for this cell and typed as gradient;
        // otherwise the existing fill's settings are reused.
        if (fill == null)
        {
            fill = new XlsShapeFill((AppContext)book.AppImplementation, m_cell);
            fill.FillType = ShapeFillType.Gradient;
        }

        m_gradient = new GradientProxy(fill);
        m_gradient.GradientChanged += new EventHandler(OnGradientChanged);

        BeginUpdate();
        m_cell.SetInterior(m_gradient.GetGradient());
        EndUpdate();
    }

    #endregion

    #region Update
    public CellStyle4 GetTarget()
    {
        return m_cell;
    }

    public override void BeginUpdate()
    {
        if (BeginCallsCount == 0)
        {
            // The count is read before base.BeginUpdate, so only the outermost call clones and
            // nested calls keep working on that same copy.
            m_cell = (CellStyle4)GetTarget().Clone();
        }
        base.BeginUpdate();
    }

    void IOptimizedUpdate.BeginUpdate()
    {
        BeginUpdate();
    }

    public override void EndUpdate()
    {
        base.EndUpdate();
        // Checked after base.EndUpdate, so only the call closing the outermost update flags the
        // workbook and raises m_dChanged.
        if (BeginCallsCount == 0)
        {
            XlsWorkbook book = m_cell.ParentWorkbook;
            book.SetChanged();
            if (m_dChanged != null)
                m_dChanged(this, EventArgs.Empty);
        }
    }

    void IOptimizedUpdate.EndUpdate()
    {
        EndUpdate();
    }

    #endregion
}
