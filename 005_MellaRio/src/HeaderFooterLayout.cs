/*
 * Works out a printable rectangle and two axis scale factors from a cell format and page setup,
 * then collects sections of text and image items and draws them stacked vertically inside that
 * rectangle. The constructor seeds one empty section, so AddRecords and AddImage always have a
 * last section to append to. Each add recomputes contentSize. DrawSections uses that size for
 * bottom placement and uses contentBounds for horizontal alignment.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>Stores and draws the sections of a header or footer</summary>
internal class HeaderFooterLayout
{
    #region Private Members
    protected ArrayList sections;
    protected Canvas3 graphics;
    protected PageDescriptor pageSetup;

    public TextAlignment3 itemAlignment;
    public TextAlignment3 layoutMode;

    private EvaluationContext context;

    /// <summary>Size of all sections</summary>
    protected SizeF contentSize = default(SizeF);

    /// <summary>Printable area of the page</summary>
    protected RectangleF contentBounds = default(RectangleF);

    /// <summary>
    /// Both axes default to 1, and the constructor may replace them from pageSetup.pkd.
    /// </summary>
    public double[] scales = { 1, 1 };

    #endregion Private Members

    #region Constructor

    public HeaderFooterLayout(Canvas3 graphics, PageDescriptor pageSetup, CellFormat11 format,
                              TextAlignment3 itemAlignment, TextAlignment3 layoutMode, EvaluationContext context)
    {
        sections = new ArrayList();

        // Keeps sections non-empty, so indexing sections.Count - 1 in the add methods never fails.
        this.AddEmptySection();
        this.graphics = graphics;
        this.pageSetup = pageSetup;
        this.itemAlignment = itemAlignment;
        this.layoutMode = layoutMode;
        this.context = context;

        // When format.whl() is false, left and right fall back to 54 points. Otherwise the format
        // values are multiplied by 72 to get points.
        float left;
        if (format.whl())
            left = (float)format.wgs() * 72f;
        else
            left = 54f;

        // Clamped to at least 1 point, so a zero value gives a margin of 1.
        float top = Math.Max((float)format.wgz() * 72f, 1f);
        float bottom = Math.Max((float)format.wgx() * 72f, 1f);

        float right;
        if (format.whl())
            right = (float)format.wgj() * 72f;
        else
            right = 54f;

        PointF point = new PointF(left, top);
        double dWidth = 0;
        double dHeight = 0;
        PageLayoutHelper.abzl(format, out dWidth, out dHeight);
        // For example, an 8.5 wide page with 54-point side margins gives 612 - 54 - 54 = 504
        // points of width.
        SizeF size = new SizeF((float)(dWidth * 72 - left - right), (float)(dHeight * 72 - top - bottom));

        // Fit-to-page replaces the size with pku plus two offsets per axis, each scaled by
        // 72/2.54, minus the same margins.
        if (context.afnr() != null && context.afnr().SheetFitToPage)
        {
            size = new SizeF((float)pageSetup.pku.Width
                                 + (float)pageSetup.pkv * 72f / 2.54f
                                 + (float)pageSetup.pkx * 72f / 2.54f
                                 - left
                                 - right,
                             (float)pageSetup.pku.Height
                                 + (float)pageSetup.pkw * 72f / 2.54f
                                 + (float)pageSetup.pky * 72f / 2.54f
                                 - top
                                 - bottom);
        }

        contentBounds = new RectangleF(point, size);

        // Without whj() the scales stay at 1, 1.
        if (!format.whj())
            return;

        // Any value other than 100 takes the whole pkd array. Otherwise each axis is copied on its
        // own, and the unit decides whether whk() or whi() controls it.
        if (format.whp() != 100)
        {
            scales = pageSetup.pkd;
            return;
        }

        if (format.whq() == MeasureUnit.Inch)
        {
            if (format.whk() != 0)
                scales[0] = pageSetup.pkd[0];
            if (format.whi() != 0)
                scales[1] = pageSetup.pkd[1];
        }
        else
        {
            if (format.whk() != 0)
                scales[1] = pageSetup.pkd[1];
            if (format.whi() != 0)
                scales[0] = pageSetup.pkd[0];
        }
    }
    #endregion Constructor

    #region Methods
    /// <summary>Adds a section and grows the content size</summary>
    public void AddSection(ItemStack section)
    {
        sections.Add(section);
        // Height sums each section's MaxWidth and width keeps the largest TotalHeight, the same
        // rule GetPagesMaxSize applies.
        contentSize.Height += section.MaxWidth;
        if (contentSize.Width < section.TotalHeight)
        {
            contentSize.Width = section.TotalHeight;
        }
    }

    /// <summary>Adds an empty section</summary>
    public void AddEmptySection()
    {
        sections.Add(new ItemStack());
    }

    /// <summary>
    /// Rebuilds the size from every section, so it stays correct after items are added to the last
    /// section.
    /// </summary>
    private SizeF GetPagesMaxSize()
    {
        SizeF vSize = SizeF.Empty;

        foreach (ItemStack data in sections)
        {
            if (vSize.Width < data.TotalHeight)
            {
                vSize.Width = data.TotalHeight;
            }
            vSize.Height += data.MaxWidth;
        }
        return vSize;
    }

    /// <summary>Adds text to the last section</summary>
    public void AddRecords(TextSegment segment)
    {
        ItemStack section = (ItemStack)sections[sections.Count - 1];

        // When apxp is false the segment is added whole. Otherwise the builder splits it and each
        // part's format is changed before adding.
        if (!RecordValidator.apxp(segment.Text))
        {
            section.AddItem(new CellItem(segment));
            contentSize = this.GetPagesMaxSize();
            return;
        }

        SectionBuilder builder = new SectionBuilder();
        ArrayList parts = builder.zad(segment);
        foreach (TextSegment part in parts)
        {
            part.Format.xqd(RecordTableEnumerator.b("", 18));
            section.AddItem(new CellItem(part));
        }
        contentSize = this.GetPagesMaxSize();
    }

    /// <summary>Adds an image to the last section</summary>
    public void AddImage(MemoryStream stream, SizeF size)
    {
        ItemStack section = (ItemStack)sections[sections.Count - 1];
        section.AddItem(new ImageItem(stream, size));
        contentSize = this.GetPagesMaxSize();
    }

    /// <summary>Draws all sections</summary>
    public void DrawSections()
    {
        float x = 0f;
        float y = 0f;
        TextAlignment3 mode = layoutMode;

        // Bottom places the stack so it ends at contentBounds.Bottom. Top starts 6 points above
        // the top edge, and any other mode starts at y = 0.
        if (mode == TextAlignment3.Bottom)
        {
            y = contentBounds.Bottom - contentSize.Height;
        }
        else if (mode == TextAlignment3.Top)
        {
            y = contentBounds.Top - 6f;
        }

        foreach (ItemStack section in sections)
        {
            // An alignment not listed keeps the previous x, which is 0 for the first section.
            switch (itemAlignment)
            {
                case TextAlignment3.Center:
                    // For example, left 54, width 504 and TotalHeight 100 give x = 54 + 252 - 50 =
                    // 256.
                    x = contentBounds.Left + (contentBounds.Width / 2f - section.TotalHeight / 2f);
                    break;
                case TextAlignment3.Left:
                    x = contentBounds.Left + 2f;
                    break;
                case TextAlignment3.Right:
                    x = contentBounds.Right - section.TotalHeight - 2f;
                    break;
            }

            section.Render(ref graphics, new PointF(x, y));
            // Advances by MaxWidth, matching how contentSize.Height was summed.
            y += section.MaxWidth;
        }
    }
    #endregion Methods
}
