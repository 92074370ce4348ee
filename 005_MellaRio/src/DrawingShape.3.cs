internal partial class DrawingShape
{
    /// <summary>
    /// Sets the left position in pixels. Values outside 0..UnitScale.fra are ignored silently.
    /// Nothing changes when the shape is a primary view, tag-default or locked. Otherwise the new
    /// bounds are written while the mode is Absolute, and the caller's mode is then restored.
    /// </summary>
    public void SetLeftPixels(int value)
    {
        if (value < 0 || value > UnitScale.fra)
        {
            return;
        }
        if (this.IsPrimaryView())
        {
            return;
        }
        if (this.IsTagDefault())
        {
            return;
        }
        if (this.IsLocked())
        {
            return;
        }
        // Both inputs to ComputeLeftBounds are read here. spanX is read before the mode switch
        // below, and height is read from frz after it.
        int spanX = this.GetSpanX();
        CellKind7 mode = this.GetMode();
        // Nothing wraps these steps in try/finally. If ComputeLeftBounds or a setter throws, the
        // shape is left in Absolute mode.
        this.SetMode(CellKind7.Absolute);
        int height = this.Commands().awye().frz();
        int[] bounds = this.ComputeLeftBounds(spanX, value, height);
        this.Commands().awye().frt(bounds[0]);
        this.Commands().awye().frn(bounds[1]);
        this.SetMode(mode);
    }

    /// <summary>
    /// Resolves the left position in a fixed order. A primary view gives 0. A tag-default shape is
    /// scaled against its Folder2 host. A locked shape gives 0. Relative mode returns frt
    /// unchanged. Any other mode converts a start, offset and extent through ComputeBounds.
    /// </summary>
    public int GetLeftPixels()
    {
        if (this.IsPrimaryView())
        {
            return 0;
        }
        if (this.IsTagDefault())
        {
            Folder2 host = (Folder2) this.Host;
            // frx + frw is taken as a count of 4000ths of the host width, and adding 0.5 before
            // the cast rounds non-negative results to the nearest pixel. Example: frx = 1000 and
            // frw = 1000 with a host width of 800 gives 2000 * 800 / 4000 = 400.
            int width = (int) ((this.Commands().awye().frx() + this.Commands().awye().frw()) *
                    host.ComputeWidthPixels() / 4000f + 0.5);
            // Element 0 of the result is the left value. GetTopPixels makes the same call and
            // takes element 1.
            int[] hostBounds = this.ComputeBounds(host.GetEndX(), host.GetEndY(), width);
            return hostBounds[0];
        }
        if (this.IsLocked())
        {
            return 0;
        }
        if (this.GetMode() == CellKind7.Relative)
        {
            return this.Commands().awye().frt();
        }
        int start = 0;
        int offset = 0;
        int extent = this.Commands().awye().frw();
        // Absolute mode takes its start and offset from frv and frx. Any other non-Relative mode
        // starts from 0, 0 and folds frx into the extent instead.
        if (this.GetMode() == CellKind7.Absolute)
        {
            start = this.Commands().awye().frv();
            offset = this.Commands().awye().frx();
        }
        else
        {
            extent += this.Commands().awye().frx();
        }
        int[] bounds = this.ComputeBounds(start, offset, extent);
        return bounds[0];
    }

    /// <summary>
    /// Unlike SetLeftPixels and SetRightPixels, this setter has no range check. The value goes
    /// through NameValidator.bbka first, and the same three guards then apply.
    /// </summary>
    public void SetTopPixels(int value)
    {
        NameValidator.bbka(value);
        if (this.IsPrimaryView())
        {
            return;
        }
        if (this.IsTagDefault())
        {
            return;
        }
        if (this.IsLocked())
        {
            return;
        }
        // This is read before SetMode, so GetTopPixels still resolves through the shape's original
        // mode rather than Absolute.
        int top = this.GetTopPixels();
        CellKind7 mode = this.GetMode();
        this.SetMode(CellKind7.Absolute);
        int width = this.Commands().awye().frw();
        // The bounds are computed from the new value, the current top and frw. Element 0 is stored
        // in frw and element 1 in fry.
        int[] bounds = this.ComputeRightBounds(value, top, width);
        this.Commands().awye().frw(bounds[0]);
        this.Commands().awye().fry(bounds[1]);
        this.SetMode(mode);
    }

    /// <summary>
    /// Follows the same branch order as GetLeftPixels. It returns element 1 of the bounds, and in
    /// Relative mode it returns frw instead of frt.
    /// </summary>
    public int GetTopPixels()
    {
        if (this.IsPrimaryView())
        {
            return 0;
        }
        if (this.IsTagDefault())
        {
            Folder2 host = (Folder2) this.Host;
            int width = (int) ((this.Commands().awye().frx() + this.Commands().awye().frw()) *
                    host.ComputeWidthPixels() / 4000f + 0.5);
            int[] hostBounds = this.ComputeBounds(host.GetEndX(), host.GetEndY(), width);
            return hostBounds[1];
        }
        if (this.IsLocked())
        {
            return 0;
        }
        if (this.GetMode() == CellKind7.Relative)
        {
            return this.Commands().awye().frw();
        }
        int start = 0;
        int offset = 0;
        int extent = this.Commands().awye().frw();
        if (this.GetMode() == CellKind7.Absolute)
        {
            start = this.Commands().awye().frv();
            offset = this.Commands().awye().frx();
        }
        else
        {
            extent += this.Commands().awye().frx();
        }
        int[] bounds = this.ComputeBounds(start, offset, extent);
        return bounds[1];
    }

    /// <summary>
    /// Values outside 0..UnitScale.fqz are ignored. Note that the upper limit differs from the fra
    /// limit used by SetLeftPixels.
    /// </summary>
    public void SetRightPixels(int value)
    {
        if (value < 0 || value > UnitScale.fqz)
        {
            return;
        }
        if (this.IsPrimaryView())
        {
            return;
        }
        if (this.IsTagDefault())
        {
            return;
        }
        if (this.IsLocked())
        {
            return;
        }
        // The current left is read before the switch to Absolute, so it reflects the original
        // mode. SetRightPixels must therefore be called while that mode is the one that matters.
        int left = this.GetLeftPixels();
        CellKind7 mode = this.GetMode();
        this.SetMode(CellKind7.Absolute);
        int width = this.Commands().awye().frw();
        int[] bounds = this.ComputeRightBounds(left, value, width);
        this.Commands().awye().frw(bounds[0]);
        this.Commands().awye().fry(bounds[1]);
        this.SetMode(mode);
    }

    /// <summary>
    /// Returns 0 when the top position is 0. Otherwise it measures with ComputeRangeWidth from
    /// (left, 0) to (left, top).
    /// </summary>
    public int GetRightBound()
    {
        int left = this.GetLeftPixels();
        int top = this.GetTopPixels();
        if (top == 0)
        {
            return 0;
        }
        return this.ComputeRangeWidth(left, 0, left, top);
    }

    /// <summary>
    /// Mirrors GetRightBound, but uses both spans and MeasureRange. A zero spanY gives 0 without
    /// any measuring.
    /// </summary>
    public int GetBottomBound()
    {
        int spanX = this.GetSpanX();
        int spanY = this.GetSpanY();
        if (spanY == 0)
        {
            return 0;
        }
        return this.MeasureRange(spanX, 0, spanX, spanY);
    }

    /// <summary>
    /// A tag-default shape scales frw against the host width, so frw = 2000 with a host width of
    /// 600 gives 300. A locked shape uses frw unchanged in Absolute mode, scales the fraction frw -
    /// frx against the width from the workbook context in Relative mode, and gives 0 in any other
    /// mode. An unlocked shape returns frw in Absolute or Anchored mode, and otherwise measures its
    /// column range.
    /// </summary>
    public int ComputeWidthPixels()
    {
        if (this.IsTagDefault())
        {
            Folder2 host = (Folder2) this.Host;
            return (int) (this.Commands().awye().frw() / 4000f * host.ComputeWidthPixels() + 0.5);
        }
        if (this.IsLocked())
        {
            switch (this.GetMode())
            {
                case CellKind7.Absolute:
                    return this.Commands().awye().frw();
                case CellKind7.Relative:
                {
                    WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
                    return (int) (context.roy().ComputeWidthPixels() *
                            (this.Commands().awye().frw() - this.Commands().awye().frx()) / 4000f + 0.5);
                }
            }
            return 0;
        }
        if (this.GetMode() == CellKind7.Absolute || this.GetMode() == CellKind7.Anchored)
        {
            return this.Commands().awye().frw();
        }
        int startColumn = this.Commands().awye().frv();
        int endColumn = this.Commands().awye().frt();
        int startOffset = this.Commands().awye().frx();
        int endOffset = this.Commands().awye().frw();
        return this.ComputeRangeWidth(startColumn, startOffset, endColumn, endOffset);
    }

    /// <summary>
    /// Inverse of ComputeWidthPixels for each branch. Tag-default shapes and locked shapes in modes
    /// other than Absolute or Relative are left unchanged.
    /// </summary>
    public void ApplyWidthPixels(int value)
    {
        if (this.IsTagDefault())
        {
            return;
        }
        if (this.IsLocked())
        {
            switch (this.GetMode())
            {
                case CellKind7.Absolute:
                    this.Commands().awye().frp(value);
                    return;
                case CellKind7.Relative:
                {
                    WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
                    // Converts pixels back to 4000ths and adds frx as the starting fraction.
                    // Example: 150 px against a width of 600 gives 1000, and adding frx = 500
                    // gives 1500. The result is capped at 4000, but there is no lower bound.
                    int width = (int) (4000f * value / context.roy().ComputeWidthPixels() + 0.5) +
                            this.Commands().awye().frx();
                    UnitScale scale = this.Commands().awye();
                    scale.frp(width > 4000 ? 4000 : width);
                    return;
                }
            }
            return;
        }
        if (this.GetMode() == CellKind7.Absolute || this.GetMode() == CellKind7.Anchored)
        {
            this.Commands().awye().frp(value);
            return;
        }
        int startColumn = this.Commands().awye().frv();
        int startOffset = this.Commands().awye().frx();
        // ComputeBounds turns the start column, start offset and pixel width into an end pair,
        // which is stored in fru and frp.
        int[] bounds = this.ComputeBounds(startColumn, startOffset, value);
        this.Commands().awye().fru(bounds[0]);
        this.Commands().awye().frp(bounds[1]);
    }

    public double GetWidthPoints()
    {
        return this.ToPoints((double) this.ComputeWidthPixels());
    }

    public void SetWidthPoints(double value)
    {
        this.ApplyWidthPixels(this.ToDeviceUnits(value));
    }

    /// <summary>
    /// Multiplies the pixel width by 72 and divides by Options().tfg(). For example, with tfg = 96,
    /// 96 px becomes 72.
    /// </summary>
    public double GetWidthInches()
    {
        return this.ComputeWidthPixels() * 72f / this.Options().tfg();
    }

    public void SetWidthInches(double value)
    {
        // Applies the inverse of GetWidthInches and rounds to the nearest whole unit before the
        // value is applied.
        this.ApplyWidthPixels((int) (value * this.Options().tfg() / 72d + 0.5));
    }

    public double GetWidthCentimeters()
    {
        return this.FromDrawingUnits(this.ComputeWidthPixels());
    }

    public void SetWidthCentimeters(double value)
    {
        this.ApplyWidthPixels(this.ToDrawingUnits(value));
    }

    /// <summary>
    /// Mirrors ComputeWidthPixels for the vertical axis. It uses frz as the extent, fru as the
    /// start fraction, and frs/fry as the rows.
    /// </summary>
    public int ComputeHeightPixels()
    {
        if (this.IsTagDefault())
        {
            Folder2 host = (Folder2) this.Host;
            return (int) (this.Commands().awye().frz() * host.ComputeHeightPixels() / 4000f + 0.5);
        }
        if (this.IsLocked())
        {
            switch (this.GetMode())
            {
                case CellKind7.Absolute:
                    return this.Commands().awye().frz();
                case CellKind7.Relative:
                {
                    WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
                    return (int) (context.roy().ComputeHeightPixels() *
                            (this.Commands().awye().frz() - this.Commands().awye().fru()) / 4000f + 0.5);
                }
            }
            return 0;
        }
        if (this.GetMode() == CellKind7.Absolute || this.GetMode() == CellKind7.Anchored)
        {
            return this.Commands().awye().frz();
        }
        int startRow = this.Commands().awye().frs();
        int endRow = this.Commands().awye().fry();
        int startOffset = this.Commands().awye().fru();
        int endOffset = this.Commands().awye().frz();
        return this.MeasureRange(startRow, startOffset, endRow, endOffset);
    }

    /// <summary>
    /// Mirrors ApplyWidthPixels for height. In the unlocked row-range case, ComputeSpan's results
    /// are stored in frx and frz.
    /// </summary>
    public void ApplyHeightPixels(int value)
    {
        if (this.IsTagDefault())
        {
            return;
        }
        if (this.IsLocked())
        {
            switch (this.GetMode())
            {
                case CellKind7.Absolute:
                    this.Commands().awye().frz(value);
                    return;
                case CellKind7.Relative:
                {
                    WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
                    // For a relative locked shape, the height is converted to 4000ths and offset
                    // by fru, then capped at 4000.
                    int height = (int) (4000f * value / context.roy().ComputeHeightPixels() + 0.5) +
                            this.Commands().awye().fru();
                    UnitScale scale = this.Commands().awye();
                    scale.frz(height > 4000 ? 4000 : height);
                    return;
                }
            }
            return;
        }
        if (this.GetMode() == CellKind7.Absolute || this.GetMode() == CellKind7.Anchored)
        {
            this.Commands().awye().frz(value);
            return;
        }
        int startRow = this.Commands().awye().frs();
        int startOffset = this.Commands().awye().fru();
        int[] bounds = this.ComputeSpan(startRow, startOffset, value);
        this.Commands().awye().frx(bounds[0]);
        this.Commands().awye().frz(bounds[1]);
    }

    public double GetHeightPoints()
    {
        return this.ToPoints((double) this.ComputeHeightPixels());
    }

    public void SetHeightPoints(double value)
    {
        this.ApplyHeightPixels(this.ToDeviceUnits(value));
    }

    public double GetHeightInches()
    {
        return this.ComputeHeightPixels() * 72f / this.Options().tfg();
    }

    public void SetHeightInches(double value)
    {
        this.ApplyHeightPixels((int) (value * this.Options().tfg() / 72d + 0.5));
    }

    public double GetHeightCentimeters()
    {
        return this.FromDrawingUnits(this.ComputeHeightPixels());
    }

    public void SetHeightCentimeters(double value)
    {
        this.ApplyHeightPixels(this.ToDrawingUnits(value));
    }

    /// <summary>
    /// A locked shape scales frx by the context width. Otherwise the scaled width of column
    /// GetEndX() is multiplied by GetEndY() as a fraction of UnitScale.fqz. For example, an end Y
    /// of half fqz in a 64 px column gives 32.
    /// </summary>
    public int ComputeColumnSpan()
    {
        if (this.IsLocked())
        {
            WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
            return (int) (context.roy().ComputeWidthPixels() * this.Commands().awye().frx() / 4000f + 0.5);
        }
        RecordTable3 table = this.Metrics().loi();
        int columnWidth = table.GetColumnScaledWidth(this.GetEndX());
        return (int) (columnWidth * this.GetEndY() / UnitScale.fqz + 0.5);
    }

    /// <summary>
    /// A locked shape stores value as 4000ths of the context width in fry, capped at 4000. An
    /// unlocked shape has value converted back to a fraction of fqz for SetBottom.
    /// </summary>
    public void ApplyColumnSpan(int value)
    {
        if (this.IsTagDefault())
        {
            return;
        }
        if (this.IsLocked())
        {
            WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
            int span = (int) (value * 4000f / context.roy().ComputeWidthPixels() + 0.5);
            if (span > 4000)
            {
                span = 4000;
            }
            this.Commands().awye().fry(span);
            return;
        }
        RecordTable3 table = this.Metrics().loi();
        int columnWidth = table.GetColumnScaledWidth(this.GetEndX());
        // A span wider than the column cannot be expressed as a fraction of it, so an
        // ArgumentException is thrown.
        if (columnWidth < value)
        {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "元元元元元元元元元\x1b22" +
                    "元鱪元믿元ꩋ元\x6e5c元袖元녦元ⲭ元잗元\x1a72元傱元", 19));
        }
        this.SetBottom((int) (value * UnitScale.fqz / columnWidth + 0.5));
    }

    public double GetColumnSpanPoints()
    {
        return this.ToPoints((double) this.ComputeColumnSpan());
    }

    public void SetColumnSpanPoints(double value)
    {
        this.ApplyColumnSpan(this.ToDeviceUnits(value));
    }

    public double GetColumnSpanCentimeters()
    {
        return this.FromDrawingUnits(this.ComputeColumnSpan());
    }

    public void SetColumnSpanCentimeters(double value)
    {
        this.ApplyColumnSpan(this.ToDrawingUnits(value));
    }

    /// <summary>
    /// A primary view gives 0. A locked shape scales fru against the context height. Otherwise the
    /// pixel width of column GetStartX() is multiplied by GetStartY() over UnitScale.fra.
    /// </summary>
    public int ComputeRowSpan()
    {
        if (this.IsPrimaryView())
        {
            return 0;
        }
        if (this.IsLocked())
        {
            WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
            return (int) (this.Commands().awye().fru() * context.roy().ComputeHeightPixels() / 4000f + 0.5);
        }
        RecordTable3 table = this.Metrics().loi();
        int columnWidth = table.GetColumnPixelWidth(this.GetStartX());
        return (int) (columnWidth * this.GetStartY() / UnitScale.fra + 0.5);
    }

    /// <summary>
    /// Mirrors ApplyColumnSpan. A locked shape writes frn, and the unlocked path goes through
    /// SetTop using the fra scale.
    /// </summary>
    public void ApplyRowSpan(int value)
    {
        if (this.IsTagDefault())
        {
            return;
        }
        if (this.IsLocked())
        {
            WorkbookContext2 context = (WorkbookContext2) this.Owner().vzi();
            int span = (int) (value * 4000f / context.roy().ComputeHeightPixels() + 0.5);
            if (span > 4000)
            {
                span = 4000;
            }
            this.Commands().awye().frn(span);
            return;
        }
        RecordTable3 table = this.Metrics().loi();
        int columnWidth = table.GetColumnPixelWidth(this.GetStartX());
        // The same limit applies here: a value larger than the start column's pixel width throws.
        if (columnWidth < value)
        {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                    "元元元元元元元元元\x1b22" +
                    "元鱪元믿元ꩋ元\x6e5c元袖元녦元ⲭ元잗元\x1a72元傱元", 19));
        }
        this.SetTop((int) (value * UnitScale.fra / columnWidth + 0.5));
    }

    public double GetRowSpanPoints()
    {
        return this.ToPoints((double) this.ComputeRowSpan());
    }

    public void SetRowSpanPoints(double value)
    {
        this.ApplyRowSpan(this.ToDeviceUnits(value));
    }

    public double GetRowSpanCentimeters()
    {
        return this.FromDrawingUnits(this.ComputeRowSpan());
    }

    public void SetRowSpanCentimeters(double value)
    {
        this.ApplyRowSpan(this.ToDrawingUnits(value));
    }

    /// <summary>
    /// A locked shape gives 0. An Anchored shape that is not tag-default returns fru directly.
    /// Otherwise the result is measured from the origin (0, 0) to the start cell.
    /// </summary>
    internal int ComputeFillColor()
    {
        if (this.IsLocked())
        {
            return 0;
        }
        if (this.GetMode() == CellKind7.Anchored && !this.IsTagDefault())
        {
            return this.Commands().awye().fru();
        }
        return this.MeasureRange(0, 0, this.GetStartX(), this.GetStartY());
    }

    /// <summary>
    /// Locked and tag-default shapes are left unchanged. For the rest, frn is written while the
    /// mode is Anchored, and the previous mode is then restored.
    /// </summary>
    internal void ApplyFillColor(int value)
    {
        if (this.IsLocked())
        {
            return;
        }
        if (this.IsTagDefault())
        {
            return;
        }
        CellKind7 mode = this.GetMode();
        this.SetMode(CellKind7.Anchored);
        this.Commands().awye().frn(value);
        this.SetMode(mode);
    }
}
