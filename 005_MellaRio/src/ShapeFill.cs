/// <summary>
/// Holds a shape's fill color, line color and alpha, resolving colors against the workbook given at
/// construction. SetFillColor and SetLineColor store an ARGB integer under kind 0x2, and all three
/// color setters then call orm when the owner is an AttrList. The alpha setters and CopyFrom do not
/// call orm. Alpha is one integer that the unit, percent and transparency accessors convert
/// between. CopyFrom turns kind-0x3 colors into ARGB values when the two instances use different
/// workbooks.
/// </summary>
internal class ShapeFill
{
    object owner;
    internal WorkbookContext3 workbook;
    internal ColorValue fillColors = new ColorValue(true);
    internal ColorValue lineColors = new ColorValue(true);
    /// <summary>
    /// Alpha is in thousandths of a percent, so the default 100000 reads as 100 percent and
    /// transparency 0.
    /// </summary>
    private int alpha = 100000;

    internal ShapeFill(object A_0, WorkbookContext3 A_1)
    {
        this.owner = A_0;
        this.workbook = A_1;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public global::System.Drawing.Color GetFillColor()
    {
        return this.fillColors.GetColor(this.workbook);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetFillColor(global::System.Drawing.Color A_0)
    {
        this.fillColors.SetKind((BorderLineStyle)0x2, A_0.ToArgb());
        if (this.owner is AttrList)
        {
            ((AttrList)this.owner).orm();
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetFillCellsColor()
    {
        return new global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(this.workbook, this.fillColors);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetFillCellsColor(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor A_0)
    {
        // Takes over the argument's ColorValue instead of setting a kind, then notifies the owner
        // as SetFillColor does.
        this.fillColors = A_0.bhk;
        if (this.owner is AttrList)
        {
            ((AttrList)this.owner).orm();
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal global::System.Drawing.Color GetLineColor()
    {
        return this.lineColors.GetColor(this.workbook);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetLineColor(global::System.Drawing.Color A_0)
    {
        this.lineColors.SetKind((BorderLineStyle)0x2, A_0.ToArgb());
        if (this.owner is AttrList)
        {
            ((AttrList)this.owner).orm();
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal int GetAlphaUnits()
    {
        return this.alpha;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetAlphaUnits(int A_0)
    {
        this.alpha = A_0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal int GetAlphaPercent()
    {
        // Integer division drops sub-percent precision, so 75500 reads as 75.
        return (int)(this.alpha / 1000);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void SetAlphaPercent(int A_0)
    {
        this.alpha = (int)(A_0 * 1000);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public double GetTransparency()
    {
        // Alpha 75000 gives percent 75, so this returns (100 - 75) / 100 = 0.25.
        return global::System.Math.Round(((int)(0x64 - this.GetAlphaPercent()) / 100.0), 2); ;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void SetTransparency(double A_0)
    {
        // Values outside 0 to 1 inclusive throw before alpha changes.
        if ((((double)(A_0) > 1) || ((double)(A_0) < 0)))
        {
            throw new FormulaException((ErrorCode3)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0x2));;
        }
        // The cast truncates, so 0.333 gives 100 - 33 = 67 percent, stored as 67000, which reads
        // back as 0.33.
        int loc_1 = (int)(0x64 - (int)(A_0 * 0x64));
        this.SetAlphaPercent(loc_1);
    }

    internal void CopyFrom(ShapeFill A_0)
    {
        this.alpha = A_0.alpha;
        // When the workbooks differ, a kind-0x3 color is resolved through the source's own
        // workbook and stored as kind 0x2. Otherwise it is copied through CopyFrom.
        if (A_0.fillColors.Kind() == (BorderLineStyle)0x3 && (object)A_0.workbook != (object)this.workbook)
        {
            this.fillColors.SetKind((BorderLineStyle)0x2, A_0.fillColors.GetArgbValue(A_0.workbook));
        }
        else
        {
            this.fillColors.CopyFrom(A_0.fillColors);
        }
        if (A_0.lineColors.Kind() == (BorderLineStyle)0x3 && (object)A_0.workbook != (object)this.workbook)
        {
            this.lineColors.SetKind((BorderLineStyle)0x2, A_0.lineColors.GetArgbValue(A_0.workbook));
        }
        else
        {
            this.lineColors.CopyFrom(A_0.lineColors);
        }
    }
}
