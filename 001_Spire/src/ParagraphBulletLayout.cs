/*
 * Lays out a set of text paragraphs as lines inside a frame of given width and height, with
 * optional multiple columns. The constructor normalises the inputs, fills in default run colors
 * and fonts on the level properties, and resolves each paragraph against the level that matches
 * its depth. It then calls LayoutParagraphs and ArrangeLines in that order, which Relayout repeats
 * after a font scale change. ArrangeLines sets line positions, horizontal offsets, the column
 * split and the vertical anchor offset.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using ssdr = Spire.Presentation.Drawing;
using ssdi = System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Graphics;
using ssp = Spire.Presentation;

internal sealed partial class ParagraphBulletLayout
{
	internal const float MaxLayoutHeight = 720f * 16f;
	private const float SpacingBlendFactor = 0.112f;
	private const float QuarterLineFactor = 0.25f;
	private const float SmallGapRatio = 7f / 100f;
	private const float MediumGapRatio = 0.13f;
	private const float MinimumEpsilon = 0.01f;
	private const float MinGapRatio = 0.02f;
	private const float DefaultLineSpacingFactor = 1.2f;
	private static readonly float[] AscentRatios;
	private static readonly float[] DescentRatios;
	private static readonly float[] BaselineRatios;
	private static readonly float[] HeavyDashedPattern;
	private static readonly float[] LongDashedPattern;
	private static readonly float[] HeavyLongDashedPattern;
	private static readonly float[] ColumnWeights;
	private static readonly float[] HeavyDotDashPattern;
	private static readonly float[] DotDotDashPattern;
	private static readonly float[] HeavyDotDotDashPattern;
	private static readonly float[] DoubleCompound;
	private static readonly float[] DoubleWavyCompound;
	private static readonly char[] Separators;
	private static readonly string[] FontNames;
	private static readonly ParagraphEntry[] Entries;
	private static readonly ParagraphEntry DefaultEntry;
	private static char[] Delimiters;
	private ssp.TextParagraph[] Paragraphs;
	private float ColumnHeight;
	private float FrameHeight;
	private float FrameWidth;
	private float CurrentLineHeight;
	private float AvailableWidth;
	private float CurrentLineWidth;
	private float MaxLineWidth;
	private float FontScale;
	private float CenterOffset;
	private float AlignmentOffset;
	private ssp.TextAnchorType VerticalAnchor;
	private bool AutoCenter;
	private int ColumnCount;
	private float ColumnSpacing;
	private ssdr.ColorFormat.ColorAdjuster FillColor;
	private ssp.LocaleFonts LocaleFontSettings;
	private ssp.FontCollectionIndex FontIndex;
	private HyperlinkRun[] Lines;
	private int VisibleLineLimit;
	private int[] ColumnStartIndices;
	private ssdr.GraphicFrame Frame;
	private ssp.ActiveSlide activeSlide;
	private RenderContext2 Canvas;
	private bool WrapText;
	private string[] FontNameList;
	private ssp.FontScheme ThemeFonts;
	private LayoutContext ParentContext;
	private bool IsLayoutDirty;
	private int ScaleCount;
	private static SortedList LayoutCache;
	internal uint Flags;
	private static string[] KnownFontNames;
	private static ssp.TextFont[] FontCache;
	private static readonly Hashtable FontLookup;
	internal int StartIndex;
	private object OwnerTag;
	internal ParagraphBulletLayout(ssp.TextParagraphProperties[] A_0,
		ssp.Collections.ParagraphCollection A_1,
		float A_2,
		float A_3,
		int A_4,
		float A_5,
		bool A_6,
		ssp.TextAnchorType A_7,
		bool A_8,
		ssp.ActiveSlide A_9,
		ssdr.ColorFormat.ColorAdjuster A_10,
		ssp.LocaleFonts A_11,
		ssp.FontCollectionIndex A_12,
		float A_13,
		float A_14,
		int A_15,
		object A_16
)
	{
		FontScale = 1f;
		Canvas = new BitmapCanvas2(new Bitmap(32, 32), 32f, 32f);
		InitializeOwner(A_16);
		Paragraphs = new ssp.TextParagraph[A_1.Count];
		FrameHeight = A_3;
		FrameWidth = A_2;
		// Any count below 2, including zero or negative, becomes one column, so ColumnStartIndices
		// always has a slot 0.
		ColumnCount = (A_4 > 1) ? A_4 : 1;
		ColumnStartIndices = new int[ColumnCount];
		ColumnStartIndices[0] = 0;
		ColumnSpacing = float.IsNaN(A_5) ? 0f : A_5;
		// ColumnHeight holds the width of one column: the frame width minus the gaps, divided by
		// the column count. For example, width 300 with 2 columns and spacing 20 gives (300 - 20)
		// / 2 = 140.
		ColumnHeight = (A_2 - ColumnSpacing * (ColumnCount - 1)) / ColumnCount;
		// More than one column always forces wrapping, whatever the caller passed.
		WrapText = (A_6 || ColumnCount > 1);
		if (A_9.Theme != null)
		{
			ThemeFonts = A_9.Theme.FontScheme;
		}
		if (A_10 == null)
		{
			A_10 = new ssdr.ColorFormat.ColorAdjuster(0f, 0f, 0f);
		}
		FillColor = A_10;
		LocaleFontSettings = A_11;
		Frame = new ssdr.GraphicFrame(0f, 0f, A_2, A_3, false, false, 0f);
		activeSlide = A_9;
		FontScale = A_13;
		ParentContext = A_9.Parent.GetLayoutContext();
		if (A_10 != null)
		{
			for (int i = 0; i < A_0.Length; i++)
			{
				// Only levels whose default run fill is undefined get a solid fill in the given
				// color; explicit fills are left alone. The caller's property objects are changed
				// in place.
				if (A_0[i].DefaultTextRangeProperties.Fill.FillTypeValue == ssdr.FillFormatType.UnDefined)
				{
					A_0[i].DefaultTextRangeProperties.Fill.FillTypeValue = ssdr.FillFormatType.Solid;
					A_0[i].DefaultTextRangeProperties.Fill.SolidColor.Color = A_10.ToColor();
				}
			}
		}
		// A zero font index is replaced with Minor.
		if ((byte)A_12 == 0)
		{
			FontIndex = ssp.FontCollectionIndex.Minor;
		}
		else
		{
			FontIndex = A_12;
		}
		for (int j = 0; j < A_0.Length; j++)
		{
			PrepareParagraphProperties(A_0[j]);
		}
		StartIndex = A_15;
		for (int k = 0; k < A_1.Count; k++)
		{
			ssp.TextParagraph textParagraph = A_1[k];
			// The paragraph's Depth indexes the level array directly, so every depth must be below
			// A_0.Length.
			Paragraphs[k] = textParagraph.Resolve(A_0[(int)textParagraph.Depth], A_9.Parent, A_15);
		}
		FontNameList = CollectFontNames();
		VerticalAnchor = A_7;
		AutoCenter = A_8;
		LayoutParagraphs();
		ArrangeLines(A_3, A_14);
		if (AutoCenter && ColumnCount < 2)
		{
			// Shifts the content so that the widest line (held in CurrentLineHeight) sits centered
			// in the frame width; this applies to single-column frames only.
			CenterOffset = (FrameWidth - CurrentLineHeight) / 2f;
		}
	}

	/// <summary>
	/// Two null fonts match and a single null does not; otherwise the names are compared after
	/// resolving them through the theme.
	/// </summary>
	private bool FontNamesMatch(ssp.TextFont A_0, ssp.TextFont A_1, ssp.Theme A_2)
	{
		if (A_0 != null)
		{
			if (A_1 == null)
			{
				return false;
			}
			return A_0.GetFontName(A_2) == A_1.GetFontName(A_2);
		}
		return A_1 == null;
	}

	/// <summary>
	/// Works on the Lines already present. A_0 is the frame height and A_1 is passed as a fallback
	/// to ComputeSpacing for line pitch. Each line gets Ascent, Descent, Top and OffsetX, the
	/// column starts are chosen, and AlignmentOffset is set from the content height.
	/// </summary>
	internal void ArrangeLines(float A_0, float A_1)
	{
		float num = 0f;
		CurrentLineHeight = 0f;
		ssp.TextParagraph textParagraph = null;
		// Starting from the first line's paragraph means the first line never receives paragraph
		// spacing.
		if (Lines.Length > 0)
		{
			HyperlinkRun firstLine = Lines[0];
			textParagraph = firstLine.Paragraph;
		}
		for (int i = 0; i < Lines.Length; i++)
		{
			HyperlinkRun line = Lines[i];
			ssp.TextParagraph paragraph = line.Paragraph;
			float spacing = ComputeSpacing(paragraph.ParagraphProperties.LineSpacing, A_1, line.FontSize, 100);
			// Ascent blends 88.8% of the line pitch with 11.2% of the font size, then applies the
			// line scale. For example, pitch 24, size 20 and scale 1 give 23.552, which leaves a
			// descent of 0.448.
			line.Ascent = (spacing * 0.888f + line.FontSize * 0.112f) * line.LineScale;
			line.Descent = spacing - line.Ascent;
			num += line.Ascent;
			if (paragraph != textParagraph)
			{
				float spaceBefore = ComputeSpacing(paragraph.ParagraphProperties.SpaceBefore, 0f, line.FontSize, 0);
				float spaceAfter = ComputeSpacing(textParagraph.ParagraphProperties.SpaceAfter, 0f, Lines[i - 1].FontSize, 0);
				line.Ascent += spaceBefore;
				Lines[i - 1].Descent += spaceAfter;
				num += spaceAfter + spaceBefore;
			}
			line.Top = num;
			num += line.Descent;
			textParagraph = paragraph;
			// After the loop, CurrentLineHeight holds the widest line width, not a height.
			if (CurrentLineHeight < line.Width)
			{
				CurrentLineHeight = line.Width;
			}
		}
		// Alignment is measured against the widest line when auto-centering, and against one
		// column's width otherwise.
		AvailableWidth = AutoCenter ? CurrentLineHeight : ColumnHeight;
		bool allCentered = true;
		for (int j = 0; j < Lines.Length; j++)
		{
			if (Lines[j].Paragraph.ParagraphProperties.Alignment != ssp.TextAlignmentType.Center)
			{
				allCentered = false;
				break;
			}
		}
		for (int k = 0; k < Lines.Length; k++)
		{
			HyperlinkRun line = Lines[k];
			float offset = 0f;
			switch (line.Paragraph.ParagraphProperties.Alignment)
			{
			case ssp.TextAlignmentType.Center:
			{
				// Trimmed widths are used only when every line is centered; otherwise the full
				// width keeps mixed blocks aligned consistently.
				float width = allCentered ? line.TrimmedWidth : line.Width;
				offset = (AvailableWidth - width) / 2f;
				break;
			}
			case ssp.TextAlignmentType.Right:
				offset = AvailableWidth - line.Width;
				break;
			}
			// Alignments other than Center and Right get an offset of zero.
			line.OffsetX = offset;
		}
		FrameHeight = A_0;
		if (Lines.Length > 0 && ColumnCount > 1)
		{
			HyperlinkRun lastLine = Lines[Lines.Length - 1];
			// Column balancing starts from the total height divided by the column count, and never
			// goes below the frame height. Columns are filled greedily while each line's bottom
			// stays strictly under the limit. If lines are left over, the limit grows by the
			// smallest positive overshoot seen and the pass repeats.
			float columnLimit = (lastLine.GetBottom() - Lines[0].GetTop()) / ColumnCount;
			if (columnLimit < FrameHeight)
			{
				columnLimit = FrameHeight;
			}
			while (true)
			{
				int index = 0;
				float overflow = float.MaxValue;
				for (int column = 0; column < ColumnCount; column++)
				{
					// Once the lines run out, every later column gets a start of Lines.Length and
					// stays empty.
					ColumnStartIndices[column] = index;
					if (index >= Lines.Length)
					{
						continue;
					}
					float columnTop = Lines[ColumnStartIndices[column]].GetTop();
					while (index < Lines.Length && Lines[index].GetBottom() - columnTop < columnLimit)
					{
						index++;
					}
					if (index < Lines.Length)
					{
						float excess = Lines[index].GetBottom() - columnTop - columnLimit;
						if (excess > 0.0001 && excess < overflow)
						{
							overflow = excess;
						}
					}
				}
				if (index >= Lines.Length)
				{
					break;
				}
				columnLimit += overflow;
			}
		}
		// CurrentLineWidth ends as the tallest column's full height. MaxLineWidth is the same
		// measure counting only lines before VisibleLineLimit.
		CurrentLineWidth = 0f;
		MaxLineWidth = 0f;
		for (int column = 0; column < ColumnCount; column++)
		{
			int first = ColumnStartIndices[column];
			int end = (column < ColumnCount - 1) ? ColumnStartIndices[column + 1] : Lines.Length;
			if (first < end)
			{
				float height = Lines[end - 1].GetBottom() - Lines[first].GetTop();
				if (CurrentLineWidth < height)
				{
					CurrentLineWidth = height;
				}
			}
			if (VisibleLineLimit < end)
			{
				end = VisibleLineLimit;
			}
			if (first < end)
			{
				float visibleHeight = Lines[end - 1].GetBottom() - Lines[first].GetTop();
				if (MaxLineWidth < visibleHeight)
				{
					MaxLineWidth = visibleHeight;
				}
			}
		}
		// The anchor offset uses the full content height. Top anchoring and other anchor values
		// leave AlignmentOffset unchanged.
		switch (VerticalAnchor)
		{
		case ssp.TextAnchorType.Center:
			AlignmentOffset = (FrameHeight - CurrentLineWidth) / 2f;
			break;
		case ssp.TextAnchorType.Bottom:
			AlignmentOffset = FrameHeight - CurrentLineWidth;
			break;
		}
	}

	/// <summary>
	/// Reruns the layout with a new font scale. It reuses the stored FrameHeight and recomputes the
	/// horizontal centering exactly as the constructor does.
	/// </summary>
	internal void Relayout(float A_0, float A_1)
	{
		FontScale = A_0;
		LayoutParagraphs();
		ArrangeLines(FrameHeight, A_1);
		if (AutoCenter && ColumnCount < 2)
		{
			CenterOffset = (FrameWidth - CurrentLineHeight) / 2f;
		}
	}
}
