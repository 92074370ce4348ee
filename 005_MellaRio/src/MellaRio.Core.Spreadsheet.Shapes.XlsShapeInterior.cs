/*
 * Exposes a cell format's fill as an interior: solid and pattern colors, the fill pattern and a
 * gradient. Each setter runs between BeginUpdate and EndUpdate. An outermost BeginUpdate swaps the
 * held format for a clone, and the matching outermost EndUpdate marks the workbook changed and
 * raises AfterChange. Choosing the gradient pattern builds a gradient adapter over the format's
 * shape fill, while any other pattern drops the adapter and clears the format's gradient.
 */
using System;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio;

internal partial class GradientInterior : MellaRio.Core.Spreadsheet.CommonWrapper, MellaRio.Core.IInterior, MellaRio.Core.Interfaces.IOptimizedUpdate
{
    private GradientFillAdapter m_gradient;

    private CellFormat7 m_format;

    public event EventHandler AfterChange;

    public GradientInterior()
    {
    }

    public GradientInterior(CellFormat7 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        m_format = format;
        // The adapter is built only when the format already uses the gradient pattern; otherwise
        // m_gradient stays null.
        if (format.GetFillPattern() == ExcelPatternType.Gradient)
        {
            InitGradient();
        }
    }

    ExcelColors IInterior.PatternKnownColor
    {
        get
        {
            return m_format.GetPatternKnownColor();
        }
        set
        {
            BeginUpdate();
            // A color set while a gradient exists first switches to Solid, which nests a second
            // Begin/End pair and clears the gradient. The inner EndUpdate leaves the count above
            // zero, so AfterChange fires once, from the outer EndUpdate.
            if (m_gradient != null)
            {
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            }
            m_format.SetPatternKnownColor(value);
            EndUpdate();
        }
    }

    Color IInterior.PatternColor
    {
        get
        {
            return m_format.GetPatternColor();
        }
        set
        {
            BeginUpdate();
            if (m_gradient != null)
            {
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            }
            m_format.SetPatternColor(value);
            EndUpdate();
        }
    }

    ExcelColors IInterior.KnownColor
    {
        get
        {
            return m_format.GetKnownColor();
        }
        set
        {
            BeginUpdate();
            if (m_gradient != null)
            {
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            }
            m_format.SetKnownColor(value);
            EndUpdate();
        }
    }

    Color IInterior.Color
    {
        get
        {
            return m_format.GetColor();
        }
        set
        {
            BeginUpdate();
            if (m_gradient != null)
            {
                ((IInterior)this).FillPattern = ExcelPatternType.Solid;
            }
            m_format.SetColor(value);
            EndUpdate();
        }
    }

    ExcelGradient IInterior.Gradient
    {
        get
        {
            // Each read wraps the current adapter in a new ExcelGradient.
            return new ExcelGradient(m_gradient);
        }
    }

    ExcelPatternType IInterior.FillPattern
    {
        get
        {
            return m_format.GetFillPattern();
        }
        set
        {
            XlsWorkbook xlsWorkbook = m_format.GetWorkbook();
            // This check runs before BeginUpdate, so a rejected value neither clones the format
            // nor raises AfterChange.
            if (xlsWorkbook.Version == ExcelVersion.Version97to2003 && value == ExcelPatternType.Gradient)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 17));
            }
            BeginUpdate();
            m_format.SetFillPattern(value);
            if (value == ExcelPatternType.Gradient)
            {
                InitGradient();
            }
            else
            {
                // Both the adapter and the format's gradient are cleared, so neither keeps a stale
                // gradient.
                m_gradient = null;
                m_format.SetGradient((IGradient)null);
            }
            EndUpdate();
        }
    }

    public CellFormat7 Format
    {
        get
        {
            return m_format;
        }
    }

    /// <summary>
    /// Handles the adapter's AfterChange by copying its gradient back into the format.
    /// </summary>
    private void GradientChanged(object sender, EventArgs e)
    {
        BeginUpdate();
        m_format.SetGradient((IGradient)m_gradient.GetGradient());
        EndUpdate();
    }

    private void InitGradient()
    {
        XlsWorkbook xlsWorkbook = m_format.GetWorkbook();
        XlsShapeFill xlsShapeFill = (XlsShapeFill)m_format.GetShapeFill();
        // An existing shape fill is reused as it is; only a newly created one has its fill type
        // set here.
        if (xlsShapeFill == null)
        {
            xlsShapeFill = new XlsShapeFill((ParentContainer)xlsWorkbook.AppImplementation, m_format);
            xlsShapeFill.FillType = ShapeFillType.Gradient;
        }
        m_gradient = new GradientFillAdapter(xlsShapeFill);
        // This subscription makes later edits to the adapter reach the format through
        // GradientChanged.
        m_gradient.AfterChange += new EventHandler(GradientChanged);
        BeginUpdate();
        m_format.SetGradient((IGradient)m_gradient.GetGradient());
        EndUpdate();
    }

    public override void BeginUpdate()
    {
        // The count is read before base.BeginUpdate, so in nested calls only the outermost one
        // clones the format.
        if (BeginCallsCount == 0)
        {
            m_format = (CellFormat7)Format.Clone();
        }
        base.BeginUpdate();
    }

    void IOptimizedUpdate.BeginUpdate()
    {
        BeginUpdate();
    }

    public override void EndUpdate()
    {
        // The base call runs first so the count already reflects this closing call. Only when it
        // returns to zero is the workbook flagged and AfterChange raised.
        base.EndUpdate();
        if (BeginCallsCount == 0)
        {
            XlsWorkbook xlsWorkbook = m_format.GetWorkbook();
            xlsWorkbook.SetChanged();
            if (AfterChange != null)
            {
                AfterChange(this, EventArgs.Empty);
            }
        }
    }

    void IOptimizedUpdate.EndUpdate()
    {
        EndUpdate();
    }
}
