/*
 * Lays out a text frame's paragraphs into positioned lines. The constructor normalizes the column
 * settings, gives paragraph levels with an undefined fill a solid fill in the frame's color, and
 * builds per-paragraph copies. It then runs the paragraph pass and LayoutLines. LayoutLines stacks
 * lines using line spacing and the space before and after paragraphs, aligns each line
 * horizontally, and balances lines across columns by growing a trial column height until every
 * line is placed. It finally sets TopOrigin from the vertical anchor. Relayout repeats both passes
 * with a new scale and the stored frame height, and the results are shared through fields such as
 * Lines, columnStarts, contentOffset and currentOffset.
 */
using System.Collections;
using System.Drawing;

internal sealed partial class HyperlinkRenderer {
    internal const float MaxExtent = 11520f;
    /// <summary>
    /// Same weight as the 0.112 literal in LayoutLines; the 0.888 there is one minus this value.
    /// </summary>
    private const float LineBlendWeight = 0.112f;
    private const float MinSpacingRatio = 0.25f;
    private const float SpacingStep = 0.07f;
    private const float BaselineRatio = 0.13f;
    private const float TinyOffset = 0.01f;
    private const float SmallOffset = 0.02f;
    private const float LineHeightFactor = 1.2f;
    private static readonly float[] DashUnit;
    private static readonly float[] DashHalf;
    private static readonly float[] DashLongShort;
    private static readonly float[] DashDotWide;
    private static readonly float[] DashLong;
    private static readonly float[] DashMedium;
    private static readonly float[] WaveOffsets;
    private static readonly float[] WaveOffsetsHalf;
    private static readonly float[] WaveOffsetsDouble;
    private static readonly float[] WaveOffsetsDoubleHalf;
    private static readonly float[] GradientStops;
    private static readonly float[] GradientStopsSoft;
    private static readonly char[] NewlineSeparators;
    private static readonly string[] LabelTable;
    private static readonly HyperlinkRenderer.IndexFormatter[] Handlers;
    private static readonly HyperlinkRenderer.IndexFormatter DefaultHandler;
    private static char[] ChineseDigits;
    private Spire.Presentation.TextParagraph[] paragraphs;
    private float LineWidth;
    private float frameHeight;
    private float frameWidth;
    private float contentOffset;
    /// <summary>
    /// Width that line alignment is measured against: the widest line's Right when centered,
    /// otherwise LineWidth.
    /// </summary>
    private float AvailableWidth;
    private float currentOffset;
    private float bottomInset;
    private float scaleFactor;
    private float LeftOrigin;
    private float TopOrigin;
    private Spire.Presentation.TextAnchorType verticalAnchor;
    private bool isCentered;
    private int columnCount;
    private float columnSpacing;
    private Spire.Presentation.Drawing.ColorFormat.ColorTransform colorFormat;
    private Spire.Presentation.LocaleFonts localeFonts;
    private Spire.Presentation.FontCollectionIndex fontCollectionIndex;
    private HyperlinkRenderer.LayoutState[] Lines;
    /// <summary>
    /// LayoutLines counts only the first LineCount lines toward bottomInset, while currentOffset
    /// uses every line.
    /// </summary>
    private int LineCount;
    /// <summary>
    /// Index of the first line in each column; entry 0 is always 0 and an empty column holds
    /// Lines.Length.
    /// </summary>
    private int[] columnStarts;
    private Spire.Presentation.Drawing.GraphicFrame graphicFrame;
    private Spire.Presentation.ActiveSlide activeSlide;
    private ShapeRenderer3 measureSurface;
    private bool HasBulletLayout;
    private string[] ParagraphTexts;
    private Spire.Presentation.FontScheme fontScheme;
    private AnimationEffect2 Measurer;
    private static SortedList FontStyleTable;
    internal uint Revision;
    private static string[] NameTable;
    private static Spire.Presentation.TextFont[] FallbackFonts;
    private static readonly Hashtable RangeMaskTable;
    internal int StartIndex;
    /// <summary>
    /// Writes into the passed paragraphProperties (fill and reset defaults), so the caller's
    /// objects change.
    /// </summary>
    internal HyperlinkRenderer(Spire.Presentation.TextParagraphProperties[] paragraphProperties, Spire.Presentation.Collections.ParagraphCollection paragraphCollection, float width, float height, int columns, float spacing, bool hasBullets, Spire.Presentation.TextAnchorType anchor, bool centered, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform color, Spire.Presentation.LocaleFonts fonts, Spire.Presentation.FontCollectionIndex fontIndex, float scale, float spacingScale, int startIndex) {
        this.scaleFactor = 1f;
        this.measureSurface = new ScaledImageCanvas(new Bitmap(32, 32), 32f, 32f);
        this.paragraphs = new Spire.Presentation.TextParagraph[paragraphCollection.Count];
        this.frameHeight = height;
        this.frameWidth = width;
        // Zero or negative column counts become a single column, so the divisions below never
        // divide by zero.
        this.columnCount = ((columns > 1) ? columns : 1);
        this.columnStarts = new int[this.columnCount];
        this.columnStarts[0] = 0;
        this.columnSpacing = (float.IsNaN(spacing) ? 0f : spacing);
        // Example: width 600, 3 columns, spacing 30 gives (600 - 60) / 3 = 180 per column.
        this.LineWidth = (width - this.columnSpacing * (float)(this.columnCount - 1)) / (float)this.columnCount;
        this.HasBulletLayout = (hasBullets || this.columnCount > 1);
        if (slide.Theme != null) {
            this.fontScheme = slide.Theme.FontScheme;
        }
        // A missing color falls back to a transform built from (0, 0, 0), so colorFormat is never
        // null.
        if (color == null) {
            color = new Spire.Presentation.Drawing.ColorFormat.ColorTransform(0f, 0f, 0f);
        }
        this.colorFormat = color;
        this.localeFonts = fonts;
        this.graphicFrame = new Spire.Presentation.Drawing.GraphicFrame(0f, 0f, width, height, false, false, 0f);
        this.activeSlide = slide;
        this.scaleFactor = scale;
        this.Measurer = slide.Parent.nis();
        if (color != null) {
            for (int i = 0; i < paragraphProperties.Length; i++) {
                // Only fills still UnDefined are replaced; explicit fills keep their own type and
                // color.
                if (paragraphProperties[i].DefaultTextRangeProperties.Fill.abrp == Spire.Presentation.Drawing.FillFormatType.UnDefined) {
                    paragraphProperties[i].DefaultTextRangeProperties.Fill.abrp = Spire.Presentation.Drawing.FillFormatType.Solid;
                    paragraphProperties[i].DefaultTextRangeProperties.Fill.SolidColor.Color = color.abox();
                }
            }
        }
        // None is treated as Minor, so fontCollectionIndex always names a concrete collection.
        if (fontIndex == Spire.Presentation.FontCollectionIndex.None) {
            this.fontCollectionIndex = Spire.Presentation.FontCollectionIndex.Minor;
        } else {
            this.fontCollectionIndex = fontIndex;
        }
        for (int i2 = 0; i2 < paragraphProperties.Length; i2++) {
            this.ResetParagraphDefaults(paragraphProperties[i2]);
        }
        this.StartIndex = startIndex;
        for (int i3 = 0; i3 < paragraphCollection.Count; i3++) {
            Spire.Presentation.TextParagraph textParagraph = paragraphCollection[i3];
            // Depth indexes paragraphProperties directly, so there must be an entry for every
            // depth that a paragraph uses.
            this.paragraphs[i3] = textParagraph.ackm(paragraphProperties[(int)textParagraph.Depth], slide.Parent, startIndex);
        }
        this.ParagraphTexts = this.GetBulletTexts();
        // LayoutLines reads verticalAnchor and isCentered, so these are assigned before it runs.
        this.verticalAnchor = anchor;
        this.isCentered = centered;
        this.LayoutParagraphs();
        this.LayoutLines(height, spacingScale);
        // Centering the block as a whole applies only to one column; with several columns
        // LeftOrigin is left alone.
        if (this.isCentered && this.columnCount < 2) {
            this.LeftOrigin = (this.frameWidth - this.contentOffset) / 2f;
        }
    }
    /// <summary>
    /// Two nulls count as equal and one null as different; otherwise the names resolved against the
    /// theme are compared.
    /// </summary>
    private bool SameFontName(Spire.Presentation.TextFont first, Spire.Presentation.TextFont second, Spire.Presentation.Theme theme) {
        if (first == null) {
            return second == null;
        }
        if (second == null) {
            return false;
        }
        return first.GetFontName(theme) == second.GetFontName(theme);
    }
    /// <summary>
    /// Fills each line's vertical metrics and Left offset, then column starts, column extents and
    /// TopOrigin; Lines must already be populated.
    /// </summary>
    internal void LayoutLines(float height, float spacingScale) {
        float num = 0f;
        this.contentOffset = 0f;
        Spire.Presentation.TextParagraph textParagraph = null;
        // Seeding with the first line's paragraph means no space before or after is added ahead of
        // the first line.
        if (this.Lines.Length > 0) {
            textParagraph = this.Lines[0].Paragraph;
        }
        for (int i = 0; i < this.Lines.Length; i++) {
            HyperlinkRenderer.LayoutState line = this.Lines[i];
            Spire.Presentation.TextParagraph paragraph = line.Paragraph;
            float num2 = this.ComputeScaledValue(paragraph.ParagraphProperties.LineSpacing, spacingScale, line.TotalWidth, 100);
            // Example: spacing 20, TotalWidth 10, Ratio 1 gives Remaining 17.76 + 1.12 = 18.88 and
            // Trailing 1.12.
            line.Remaining = (num2 * 0.888f + line.TotalWidth * 0.112f) * line.Ratio;
            line.Trailing = num2 - line.Remaining;
            num += line.Remaining;
            // Lines from the same paragraph share one object, so a reference change marks a
            // paragraph boundary.
            if (!object.ReferenceEquals(textParagraph, paragraph)) {
                float num3 = this.ComputeScaledValue(paragraph.ParagraphProperties.SpaceBefore, 0f, line.TotalWidth, 0);
                float num4 = this.ComputeScaledValue(textParagraph.ParagraphProperties.SpaceAfter, 0f, this.Lines[i - 1].TotalWidth, 0);
                line.Remaining += num3;
                // The previous line's Trailing was already added to num, so its added space after
                // is also added to num directly.
                this.Lines[i - 1].Trailing += num4;
                num += num4 + num3;
            }
            line.Top = num;
            num += line.Trailing;
            textParagraph = paragraph;
            if (this.contentOffset < line.Right) {
                this.contentOffset = line.Right;
            }
        }
        this.AvailableWidth = this.isCentered ? this.contentOffset : this.LineWidth;
        bool allCentered = true;
        // With no lines this stays true, which is harmless because the next loop does nothing.
        for (int i = 0; i < this.Lines.Length; i++) {
            if (this.Lines[i].Paragraph.ParagraphProperties.Alignment != Spire.Presentation.TextAlignmentType.Center) {
                allCentered = false;
                break;
            }
        }
        for (int i = 0; i < this.Lines.Length; i++) {
            HyperlinkRenderer.LayoutState line = this.Lines[i];
            float left = 0f;
            // Example: AvailableWidth 200 and Right 120 give Left 80 for right alignment and 40
            // for center; other alignments keep 0.
            switch (line.Paragraph.ParagraphProperties.Alignment) {
            case Spire.Presentation.TextAlignmentType.Center:
                left = (this.AvailableWidth - (allCentered ? line.Bottom : line.Right)) / 2f;
                break;
            case Spire.Presentation.TextAlignmentType.Right:
                left = this.AvailableWidth - line.Right;
                break;
            }
            line.Left = left;
        }
        this.frameHeight = height;
        bool fits = false;
        // Multi-column balancing starts from an even share of the total extent, never below the
        // frame height.
        if (this.Lines.Length > 0 && this.columnCount > 1) {
            float columnHeight = (this.Lines[this.Lines.Length - 1].RightEdge() - this.Lines[0].LeftEdge()) / this.columnCount;
            if (columnHeight < this.frameHeight) {
                columnHeight = this.frameHeight;
            }
            while (!fits) {
                int index = 0;
                float shortfall = float.MaxValue;
                for (int column = 0; column < this.columnCount; column++) {
                    this.columnStarts[column] = index;
                    if (index < this.Lines.Length) {
                        float start = this.Lines[this.columnStarts[column]].LeftEdge();
                        // A line stays in the column only while its right edge, measured from the
                        // column's first line, does not exceed the column height.
                        while (index < this.Lines.Length && this.Lines[index].RightEdge() - start <= columnHeight) {
                            index++;
                        }
                        if (index < this.Lines.Length) {
                            // The inner loop stopped because this line overflowed, so overflow is
                            // positive; the smallest one is the least growth that admits another
                            // line.
                            float overflow = this.Lines[index].RightEdge() - start - columnHeight;
                            if (overflow > 0f && overflow < shortfall) {
                                shortfall = overflow;
                            }
                        }
                    }
                }
                if (index >= this.Lines.Length) {
                    fits = true;
                } else {
                    columnHeight += shortfall;
                }
            }
        }
        this.currentOffset = 0f;
        this.bottomInset = 0f;
        // currentOffset becomes the tallest column's extent over all lines; bottomInset is the
        // same measure over visible lines only.
        for (int column = 0; column < this.columnCount; column++) {
            int first = this.columnStarts[column];
            int end = (column < this.columnCount - 1) ? this.columnStarts[column + 1] : this.Lines.Length;
            if (first < end) {
                float used = this.Lines[end - 1].RightEdge() - this.Lines[first].LeftEdge();
                if (this.currentOffset < used) {
                    this.currentOffset = used;
                }
            }
            // Lines at or past LineCount are excluded from bottomInset by clipping the column's
            // end.
            if (this.LineCount < end) {
                end = this.LineCount;
            }
            if (first < end) {
                float visible = this.Lines[end - 1].RightEdge() - this.Lines[first].LeftEdge();
                if (this.bottomInset < visible) {
                    this.bottomInset = visible;
                }
            }
        }
        // Example: frame height 100 and content 60 give TopOrigin 20 centered or 40 bottom; other
        // anchors leave it unchanged, and overflowing content gives a negative origin.
        switch (this.verticalAnchor) {
        case Spire.Presentation.TextAnchorType.Center:
            this.TopOrigin = (this.frameHeight - this.currentOffset) / 2f;
            break;
        case Spire.Presentation.TextAnchorType.Bottom:
            this.TopOrigin = this.frameHeight - this.currentOffset;
            break;
        }
    }
    /// <summary>
    /// Repeats layout at a new scale using the stored frame height; LeftOrigin is recomputed only
    /// for a centered single column.
    /// </summary>
    internal void Relayout(float scale, float spacingScale) {
        this.scaleFactor = scale;
        this.LayoutParagraphs();
        this.LayoutLines(this.frameHeight, spacingScale);
        if (this.isCentered && this.columnCount < 2) {
            this.LeftOrigin = (this.frameWidth - this.contentOffset) / 2f;
        }
    }
}
