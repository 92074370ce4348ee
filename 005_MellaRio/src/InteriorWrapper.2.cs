/*
 * Presents a cell format's interior fill (pattern, colors and gradient) through IInterior, sending
 * every change through nested update brackets. Each setter calls BeginUpdate, changes format, then
 * EndUpdate. The outermost BeginUpdate replaces format with a clone, and the matching EndUpdate
 * marks the workbook changed and raises Changed. A GradientFill wrapper exists only while the
 * pattern is Gradient, and its own Changed event pushes its fill back into format.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Drawing;

internal partial class InteriorWrapper : CommonWrapper, IInterior, MellaRio.Core.Interfaces.IOptimizedUpdate
{
    private GradientFill gradient;

    public event EventHandler Changed;

    public InteriorWrapper() {
    }

    /// <summary>
    /// A format whose pattern is already Gradient gets its wrapper built here, so gradient edits
    /// reach the format from the start.
    /// </summary>
    public InteriorWrapper(CellFormat3 A_0) {
        int num = 16;
        if (A_0 == null) {
            throw new ArgumentNullException(RecordTableEnumerator.DecryptString("", num));
        }

        format = A_0;
        if (A_0.GetFillPattern() == ExcelPatternType.Gradient) {
            CreateGradient();
        }
    }

    ExcelColors IInterior.PatternKnownColor  {
        get  {
            return format.GetPatternKnownColor();
        }
        set  {
            BeginUpdate();
            // A set gradient field means the fill is a gradient, so it is switched to a solid
            // pattern before the new color is stored.
            if (gradient != null) {
                ApplyPattern(ExcelPatternType.Solid);
            }

            format.SetPatternKnownColor(value);
            EndUpdate();
        }
    }

    Color IInterior.PatternColor  {
        get  {
            return format.GetPatternColor();
        }
        set  {
            BeginUpdate();
            if (gradient != null) {
                ApplyPattern(ExcelPatternType.Solid);
            }

            format.SetPatternColor(value);
            EndUpdate();
        }
    }

    ExcelColors IInterior.KnownColor  {
        get  {
            return format.GetKnownColor();
        }
        set  {
            BeginUpdate();
            if (gradient != null) {
                ApplyPattern(ExcelPatternType.Solid);
            }

            format.SetKnownColor(value);
            EndUpdate();
        }
    }

    Color IInterior.Color  {
        get  {
            return format.GetColor();
        }
        set  {
            BeginUpdate();
            if (gradient != null) {
                ApplyPattern(ExcelPatternType.Solid);
            }

            format.SetColor(value);
            EndUpdate();
        }
    }

    ExcelGradient IInterior.Gradient  {
        get  {
            // A new ExcelGradient is built on every read around the current field, which is null
            // unless the pattern is Gradient.
            return new ExcelGradient(gradient);
        }
    }

    ExcelPatternType IInterior.FillPattern  {
        get  {
            return format.GetFillPattern();
        }
        set  {
            int num = 14;
            XlsWorkbook workbook = format.GetWorkbook();

            // Workbooks in the 97-2003 format cannot hold a gradient fill, so that value is
            // rejected before any update starts.
            if (workbook.Version == ExcelVersion.Version97to2003 && value == ExcelPatternType.Gradient) {
                throw new ArgumentException(RecordTableEnumerator.DecryptString("", num));
            }

            BeginUpdate();
            format.SetFillPattern(value);
            // A non-gradient pattern drops the wrapper and clears the format's gradient, so a
            // later switch back to Gradient builds a fresh fill.
            if (value != ExcelPatternType.Gradient) {
                gradient = null;
                format.SetGradient(null);
            } else {
                CreateGradient();
            }

            EndUpdate();
        }
    }

    /// <summary>
    /// Runs whenever the gradient wrapper changes and copies its fill into format inside its own
    /// update bracket.
    /// </summary>
    private void OnGradientChanged(object A_0, EventArgs A_1) {
        BeginUpdate();
        format.SetGradient((IGradient)gradient.GetFill());
        EndUpdate();
    }

    private void CreateGradient() {
        XlsWorkbook workbook = format.GetWorkbook();
        // An existing gradient on the format is reused; only when none exists is a new fill made
        // with its type set to Gradient.
        XlsShapeFill fill = (XlsShapeFill)format.GetGradient();

        if (fill == null) {
            fill = new XlsShapeFill((ApplicationImplementation)workbook.AppImplementation, format);
            fill.FillType = ShapeFillType.Gradient;
        }

        gradient = new GradientFill(fill);
        gradient.Changed += new EventHandler(this.OnGradientChanged);
        BeginUpdate();
        format.SetGradient((IGradient)gradient.GetFill());
        EndUpdate();
    }

    public CellFormat3 Wrapped {
        get {
            return format;
        }
    }

    public override void BeginUpdate() {
        // Only the outermost call clones, so nested brackets all share one copy.
        if (BeginCallsCount == 0) {
            format = (CellFormat3)Wrapped.Clone();
        }

        base.BeginUpdate();
    }

    void MellaRio.Core.Interfaces.IOptimizedUpdate.BeginUpdate() {
        BeginUpdate();
    }

    public override void EndUpdate() {
        base.EndUpdate();

        // Workbook notification and the Changed event fire once, when the outermost bracket
        // closes.
        if (BeginCallsCount == 0) {
            XlsWorkbook xlsWorkbook = format.GetWorkbook();
            xlsWorkbook.SetChanged();

            if (Changed != null) {
                Changed(this, EventArgs.Empty);
            }
        }
    }

    void MellaRio.Core.Interfaces.IOptimizedUpdate.EndUpdate() {
        EndUpdate();
    }
}
