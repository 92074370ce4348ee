/// <summary>
/// Holds a cell style's side, diagonal, all-around and outline border styles plus two
/// diagonal-direction flags, and moves them between this form and a CellStyle3. ReadBorders fills
/// an instance from a style and WriteBorders pushes a non-null part back through the style's
/// descriptors, so the two are meant to be used as a pair. Null fields mean "no such border".
/// AreEqual compares two sets field by field.
/// </summary>
internal class BorderSet3
{
    internal int ItemCount;
    internal BorderStyle3 TopBorder;
    internal BorderStyle3 LeftBorder;
    internal BorderStyle3 BottomBorder;
    internal BorderStyle3 RightBorder;
    internal BorderStyle3 DiagonalBorder;
    internal BorderStyle3 AllBorders;
    internal BorderStyle3 OuterBorders;
    /// <summary>
    /// Leading selects the DiagonalDown descriptor and trailing the DiagonalUp one; both true means
    /// one DiagonalBorder style drives both diagonals.
    /// </summary>
    internal bool HasLeadingEdge;
    internal bool HasTrailingEdge;

    /// <summary>
    /// Copies one border style onto a descriptor; shared by every branch of WriteBorders, so a
    /// change here affects all edges.
    /// </summary>
    private void ApplyBorder(
      BorderStyle3 border,
      BorderDescriptor descriptor)
    {
        // A null or empty aokz leaves the descriptor's current value untouched, while aola is
        // copied in every case.
        if((border.aokz != null) && (border.aokz.Length > 0))
        {
            descriptor.azro(NumberFormatter3.amdb(border.aokz));
        }
        descriptor.azrl.gxs(border.aola);
    }

    internal void WriteBorders(CellStyle3 style)
    {
        if(TopBorder != null)
        {
            this.ApplyBorder(TopBorder, style.anvt().aadr(BorderFlag.Top));
        }
        if(BottomBorder != null)
        {
            this.ApplyBorder(BottomBorder, style.anvt().aadr(BorderFlag.Bottom));
        }
        if(LeftBorder != null)
        {
            this.ApplyBorder(LeftBorder, style.anvt().aadr(BorderFlag.Left));
        }
        if(RightBorder != null)
        {
            this.ApplyBorder(RightBorder, style.anvt().aadr(BorderFlag.Right));
        }
        // The all-around and outline branches each build a fresh BorderDescriptor with their flag
        // before the style is applied to the descriptor read back from aado or aadq.
        if(AllBorders != null)
        {
            style.anvt().aadp(new BorderDescriptor(style.anvt(), BorderFlag.All));
            this.ApplyBorder(AllBorders, style.anvt().aado());
        }
        if(OuterBorders != null)
        {
            style.anvt().aadr(new BorderDescriptor(style.anvt(), BorderFlag.Outline));
            this.ApplyBorder(OuterBorders, style.anvt().aadq());
        }
        // The single DiagonalBorder is written to each enabled direction, so with both flags set
        // DiagonalDown and DiagonalUp get identical settings.
        if(DiagonalBorder != null)
        {
            if(HasLeadingEdge)
            {
                this.ApplyBorder(DiagonalBorder, style.anvt().aadr(BorderFlag.DiagonalDown));
            }
            if(HasTrailingEdge)
            {
                this.ApplyBorder(DiagonalBorder, style.anvt().aadr(BorderFlag.DiagonalUp));
            }
        }
    }

    internal static BorderSet3 ReadBorders(CellStyle3 style)
    {
        BorderSet3 result = new BorderSet3();
        result.TopBorder = BorderStyle3.aolc(style, BorderFlag.Top);
        result.LeftBorder = BorderStyle3.aolc(style, BorderFlag.Left);
        result.BottomBorder = BorderStyle3.aolc(style, BorderFlag.Bottom);
        result.RightBorder = BorderStyle3.aolc(style, BorderFlag.Right);
        if(style.anvt().aado() != null)
        {
            result.AllBorders = BorderStyle3.aolc(style.anvt().aado());
        }
        if(style.anvt().aadq() != null)
        {
            result.OuterBorders = BorderStyle3.aolc(style.anvt().aadq());
        }
        // Modes 1 and 2 each enable one direction and 3 enables both; 0 or any other value leaves
        // both flags at their default false.
        int diagonalMode = style.anvt().aadu();
        switch(diagonalMode)
        {
            case 0:
                result.HasLeadingEdge = false;
                result.HasTrailingEdge = false;
                break;
            case 1:
                result.HasLeadingEdge = true;
                result.HasTrailingEdge = false;
                break;
            case 2:
                result.HasLeadingEdge = false;
                result.HasTrailingEdge = true;
                break;
            case 3:
                result.HasLeadingEdge = true;
                result.HasTrailingEdge = true;
                break;
        }

        // With mode 3 only the DiagonalDown style is read and returned early, so DiagonalUp's own
        // settings are dropped; mode 2 reaches the DiagonalUp read instead.
        if(result.HasLeadingEdge)
        {
            result.DiagonalBorder = BorderStyle3.aolc(style, BorderFlag.DiagonalDown);
            return result;
        }
        if(result.HasTrailingEdge)
        {
            result.DiagonalBorder = BorderStyle3.aolc(style, BorderFlag.DiagonalUp);
        }
        return result;
    }

    /// <summary>
    /// Two nulls count as equal and one null as unequal; otherwise every border is compared through
    /// the two-argument aolc, then both flags. ItemCount takes no part.
    /// </summary>
    internal static bool AreEqual(BorderSet3 first, BorderSet3 second)
    {
        if(first == null)
        {
            return second == null;
        }
        if(second == null)
        {
            return false;
        }
        if(!BorderStyle3.aolc(first.BottomBorder, second.BottomBorder))
        {
            return false;
        }
        if(!BorderStyle3.aolc(first.TopBorder, second.TopBorder))
        {
            return false;
        }
        if(!BorderStyle3.aolc(first.LeftBorder, second.LeftBorder))
        {
            return false;
        }
        if(!BorderStyle3.aolc(first.RightBorder, second.RightBorder))
        {
            return false;
        }
        if(!BorderStyle3.aolc(first.DiagonalBorder, second.DiagonalBorder))
        {
            return false;
        }
        if(!BorderStyle3.aolc(first.AllBorders, second.AllBorders))
        {
            return false;
        }
        if(!BorderStyle3.aolc(first.OuterBorders, second.OuterBorders))
        {
            return false;
        }
        if(first.HasLeadingEdge != second.HasLeadingEdge)
        {
            return false;
        }
        if(first.HasTrailingEdge != second.HasTrailingEdge)
        {
            return false;
        }
        return true;
    }
}
