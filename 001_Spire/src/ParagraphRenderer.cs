/*
 * Lays out paragraphs of text in a frame that may have several columns. The constructor normalises
 * the column geometry, fills in default colours and fonts, and builds per-paragraph copies from
 * the level properties. It then runs the paragraph pass and `LayoutLines` in that order.
 * `LayoutLines` stacks the lines vertically and sets horizontal alignment offsets. For more than
 * one column it grows a shared column height until every line fits, then derives the block heights
 * and the vertical anchor offset. `RefreshLayout` repeats the same passes at a new scale.
 */
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

internal sealed partial class ParagraphRenderer
{
	internal const float DefaultFrameSize = 11520f;

	private const float DescentRatio = 0.112f;

	private const float QuarterRatio = 0.25f;

	private const float MarginRatio = 0.07f;

	private const float SpacingRatio = 0.13f;

	private const float MinimumOffset = 0.01f;

	private const float SmallOffset = 0.02f;

	private const float LineHeightFactor = 1.2f;

	private static readonly float[] DottedPattern;

	private static readonly float[] HeavyDottedPattern;

	private static readonly float[] DashedPattern;

	private static readonly float[] HeavyDashedPattern;

	private static readonly float[] KerningTableE;

	private static readonly float[] HeavyLongDashedPattern;

	private static readonly float[] DotDashPattern;

	private static readonly float[] HeavyDotDashPattern;

	private static readonly float[] DotDotDashPattern;

	private static readonly float[] HeavyDotDotDashPattern;

	private static readonly float[] DoublePattern;

	private static readonly float[] DoubleWavyPattern;

	private static readonly char[] SeparatorChars;

	private static readonly string[] FontNameAliases;

	private static readonly BulletStyle[] BulletStyles;

	private static readonly BulletStyle DefaultBulletStyle;

	private static char[] SpecialChars;

	private TextParagraph[] Paragraphs;

	private float ColumnWidth;

	private float FrameHeight;

	private float FrameWidth;

	private float LastLineBottom;

	private float ColumnOffset;

	private float LineBlockHeight;

	private float MaxColumnHeight;

	private float Scale;

	private float VerticalOffset;

	private float AnchorOffset;

	private TextAnchorType Anchor;

	private bool IsAnchored;

	private int ColumnCount;

	private float ColumnSpacing;

	private axo DefaultColor;

	private LocaleFonts Fonts;

	private FontCollectionIndex FontIndex;

	private LayoutLine[] Lines;

	private int LineCount;

	/// <summary>
	/// First line index of each column, so column k covers lines from ColumnStarts[k] up to the
	/// next column's start, or to the end for the last column.
	/// </summary>
	private int[] ColumnStarts;

	private Spire.Presentation.Drawing.GraphicFrame Frame;

	private ActiveSlide CurrentSlide;

	private Graphics2 MeasureGraphics;

	private bool UseColumns;

	private string[] BulletTexts;

	private FontScheme ThemeFonts;

	private ColorMap FontContext;

	private bool IsDirty;

	private int CachedIndex;

	private static SortedList SortedFontLookup;

	internal uint Revision;

	private static string[] FontNameTable;

	private static Spire.Presentation.TextFont[] FontTable;

	private static readonly Hashtable GlyphCache;

	internal int BaseLevel;

	private object Tag;

	/// <summary>
	/// The level properties are indexed by each paragraph's Depth, so every Depth must be a valid
	/// index into `properties`.
	/// </summary>
	internal ParagraphRenderer(TextParagraphProperties[] properties, ParagraphCollection paragraphs, float width, float height, int columnCount, float columnSpacing, bool useColumns, TextAnchorType anchor, bool isAnchored, ActiveSlide slide, axo defaultColor, LocaleFonts fonts, FontCollectionIndex fontIndex, float scale, float lineSpacing, int baseLevel, object tag) {
		Scale = 1f;
		// Small off-screen canvas, presumably used for measuring text rather than for drawing
		// visible output.
		MeasureGraphics = new BitmapCanvas(new Bitmap(32, 32), 32f, 32f);
		this.akmm(tag);
		Paragraphs = new TextParagraph[paragraphs.Count];
		FrameHeight = height;
		FrameWidth = width;
		ColumnCount = columnCount > 1 ? columnCount : 1;
		ColumnStarts = new int[ColumnCount];
		ColumnStarts[0] = 0;
		ColumnSpacing = float.IsNaN(columnSpacing) ? 0f : columnSpacing;
		// Spacing is only counted between columns; for example, width 300, spacing 20 and 3
		// columns give (300 − 40) / 3 ≈ 86.67 per column.
		ColumnWidth = (width - ColumnSpacing * (ColumnCount - 1)) / ColumnCount;
		UseColumns = useColumns || ColumnCount > 1;
		if (slide.Theme != null) {
			ThemeFonts = slide.Theme.FontScheme;
		}

		if (defaultColor == null) {
			defaultColor = new axo(0f, 0f, 0f);
		}

		DefaultColor = defaultColor;
		Fonts = fonts;
		Frame = new Spire.Presentation.Drawing.GraphicFrame(0f, 0f, width, height, false, false, 0f);
		CurrentSlide = slide;
		Scale = scale;
		FontContext = slide.Parent.akhh();
		if (defaultColor != null) {
			// Only levels whose fill is still undefined receive the default colour, so explicitly
			// set fills are kept.
			for (int i = 0; i < properties.Length; i++) {
				if (properties[i].DefaultTextRangeProperties.Fill.beuw == FillFormatType.UnDefined) {
					properties[i].DefaultTextRangeProperties.Fill.beuw = FillFormatType.Solid;
					properties[i].DefaultTextRangeProperties.Fill.SolidColor.Color = defaultColor.bfau();
				}
			}
		}

		if (fontIndex == default(FontCollectionIndex)) {
			FontIndex = FontCollectionIndex.Minor;
		}
		else {
			FontIndex = fontIndex;
		}

		for (int i = 0; i < properties.Length; i++) {
			this.akmm(properties[i]);
		}

		BaseLevel = baseLevel;
		for (int i = 0; i < paragraphs.Count; i++) {
			TextParagraph paragraph = paragraphs[i];
			Paragraphs[i] = paragraph.cfl(properties[paragraph.Depth], slide.Parent, baseLevel);
		}

		BulletTexts = this.akmn();
		Anchor = anchor;
		IsAnchored = isAnchored;
		this.LayoutParagraphs();
		this.LayoutLines(height, lineSpacing);
		// With a single anchored column, VerticalOffset is half the difference between FrameWidth
		// and the largest line width found by LayoutLines.
		if (IsAnchored && ColumnCount < 2) {
			VerticalOffset = (FrameWidth - LastLineBottom) / 2f;
		}
	}

	/// <summary>
	/// Returns true when both fonts are null, false when only one is null, and otherwise compares
	/// the names as resolved through the theme.
	/// </summary>
	private bool FontNamesMatch(Spire.Presentation.TextFont first, Spire.Presentation.TextFont second, Theme theme) {
		if (first == null) {
			return second == null;
		}

		if (second == null) {
			return false;
		}

		return first.GetFontName(theme) == second.GetFontName(theme);
	}

	internal void LayoutLines(float height, float lineSpacing) {
		float top = 0f;
		LastLineBottom = 0f;
		TextParagraph previous = null;
		// Seeding `previous` with the first line's paragraph keeps index 0 out of the
		// paragraph-change branch, which reads Lines[index - 1].
		if (Lines.Length > 0) {
			LayoutLine first = Lines[0];
			previous = first.akoq;
		}

		for (int index = 0; index < Lines.Length; index++) {
			LayoutLine line = Lines[index];
			TextParagraph paragraph = line.akoq;
			// akpa receives about 88.8% of the spacing plus 11.2% of akoy, scaled by akoz; akpb
			// gets the rest. For example, spacing 20, akoy 10 and akoz 1 give akpa 18.88 and akpb
			// 1.12.
			float spacing = ComputeScaledValue(paragraph.ParagraphProperties.LineSpacing, lineSpacing, line.akoy, 100);
			line.akpa = (spacing * 0.888f + line.akoy * 0.112f) * line.akoz;
			line.akpb = spacing - line.akpa;
			top += line.akpa;
			// At a paragraph boundary, SpaceBefore is added above the new line and the previous
			// paragraph's SpaceAfter below the prior line, and `top` advances by both.
			if (!object.ReferenceEquals(paragraph, previous)) {
				float before = ComputeScaledValue(paragraph.ParagraphProperties.SpaceBefore, 0f, line.akoy, 0);
				float after = ComputeScaledValue(previous.ParagraphProperties.SpaceAfter, 0f, Lines[index - 1].akoy, 0);
				line.akpa += before;
				Lines[index - 1].akpb += after;
				top += after + before;
			}

			line.akov = top;
			top += line.akpb;
			previous = paragraph;
			if (LastLineBottom < line.akow) {
				LastLineBottom = line.akow;
			}
		}

		// Anchored text aligns within the widest line; otherwise it aligns within the column
		// width.
		ColumnOffset = IsAnchored ? LastLineBottom : ColumnWidth;

		bool allCentered = true;
		for (int index = 0; index < Lines.Length; index++) {
			if (Lines[index].akoq.ParagraphProperties.Alignment != TextAlignmentType.Center) {
				allCentered = false;
				break;
			}
		}

		for (int index = 0; index < Lines.Length; index++) {
			LayoutLine line = Lines[index];
			float offset = 0f;
			switch (line.akoq.ParagraphProperties.Alignment) {
				case TextAlignmentType.None:
				case TextAlignmentType.Left:
					offset = 0f;
					break;
				case TextAlignmentType.Center:
					// For example, with ColumnOffset 100 and line width 60, Center gives 20 and
					// Right gives 40. Alignments not listed fall back to 0.
					offset = (ColumnOffset - (allCentered ? line.akox : line.akow)) / 2f;
					break;
				case TextAlignmentType.Right:
					offset = ColumnOffset - line.akow;
					break;
			}

			line.akou = offset;
		}

		FrameHeight = height;
		if (Lines.Length > 0 && ColumnCount > 1) {
			LayoutLine last = Lines[Lines.Length - 1];
			// The starting column height is the even share of the total, but never less than the
			// frame height.
			float totalHeight = last.akpf() - Lines[0].akpe();
			float columnHeight = totalHeight / ColumnCount;
			if (columnHeight < FrameHeight) {
				columnHeight = FrameHeight;
			}

			bool fits = false;
			// Each pass fills columns greedily and notes the smallest positive overflow of a line
			// that did not fit. It then grows the height by exactly that much and retries. For
			// example, height 100 with an overflow of 15 retries at 115. The loop stops once the
			// last column has taken every line.
			while (!fits) {
				int lineIndex = 0;
				float growth = float.MaxValue;
				for (int column = 0; column < ColumnCount; column++) {
					ColumnStarts[column] = lineIndex;
					// Columns starting past the last line stay empty, but their start index is
					// still recorded.
					if (lineIndex >= Lines.Length) {
						continue;
					}

					float columnTop = Lines[ColumnStarts[column]].akpe();
					while (lineIndex < Lines.Length && Lines[lineIndex].akpf() - columnTop <= columnHeight) {
						lineIndex++;
					}

					if (lineIndex < Lines.Length) {
						float overflow = Lines[lineIndex].akpf() - columnTop - columnHeight;
						if (overflow > 0.0001 && overflow < growth) {
							growth = overflow;
						}
					}
				}

				if (lineIndex >= Lines.Length) {
					fits = true;
				}
				else {
					columnHeight += growth;
				}
			}
		}

		// LineBlockHeight is the tallest column over all lines, while MaxColumnHeight counts only
		// lines before LineCount.
		LineBlockHeight = 0f;
		MaxColumnHeight = 0f;
		for (int column = 0; column < ColumnCount; column++) {
			int start = ColumnStarts[column];
			int end = column < ColumnCount - 1 ? ColumnStarts[column + 1] : Lines.Length;
			if (start < end) {
				float blockHeight = Lines[end - 1].akpf() - Lines[start].akpe();
				if (LineBlockHeight < blockHeight) {
					LineBlockHeight = blockHeight;
				}
			}

			if (LineCount < end) {
				end = LineCount;
			}

			if (start < end) {
				float visibleHeight = Lines[end - 1].akpf() - Lines[start].akpe();
				if (MaxColumnHeight < visibleHeight) {
					MaxColumnHeight = visibleHeight;
				}
			}
		}

		// For example, FrameHeight 200 and block 150 give 25 for Center and 50 for Bottom. Other
		// anchors leave AnchorOffset unchanged.
		switch (Anchor) {
			case TextAnchorType.Center:
				AnchorOffset = (FrameHeight - LineBlockHeight) / 2f;
				break;
			case TextAnchorType.Bottom:
				AnchorOffset = FrameHeight - LineBlockHeight;
				break;
		}
	}

	/// <summary>
	/// Keeps the stored frame height and reruns both layout passes in the constructor's order, then
	/// recomputes the single-column VerticalOffset the same way.
	/// </summary>
	internal void RefreshLayout(float scale, float lineSpacing) {
		Scale = scale;
		this.LayoutParagraphs();
		this.LayoutLines(FrameHeight, lineSpacing);
		if (IsAnchored && ColumnCount < 2) {
			VerticalOffset = (FrameWidth - LastLineBottom) / 2f;
		}
	}
}
