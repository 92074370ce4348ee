/*
 * Builds the paragraph layout for a text body, caches it in atnr, and reports its measured size.
 * ApplyAutofit fills unset frame settings from the inherited bodies in A_3 and chooses theme
 * fonts. For normal autofit it also lowers font scale and line spacing until the laid-out height
 * fits A_1. ApplyParagraphStyles builds nine list-level styles from the master text style,
 * optional font settings and the overrides in atns, then lays out at full scale. Both measure
 * methods read atnr, so one of the apply methods must run first. Vertical text swaps width and
 * height going in and coming out.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class TextBodyParser : PptObject, IActiveSlide, ITextFrameProperties
{
	/// <summary>
	/// Rebuilds atnr for a box of A_0 by A_1, unless the cached layout already matches the shape's
	/// Version and the base level.
	/// </summary>
	internal void ApplyAutofit(float A_0, float A_1, ShapeStyle A_2, TextBodyParser[] A_3, PaintOptions2 A_4)
	{
		TextShape2 textShape = (TextShape2)ActiveSlide;
		SlideContainer container = (A_4 != null) ? (A_4.aifj() as SlideContainer) : null;
		int baseLevel = (container != null) ? container.akbx() : 0;
		VerticalTextType verticalType = ResolveVerticalMode();
		if (verticalType == VerticalTextType.Vertical || verticalType == VerticalTextType.Vertical270 || verticalType == VerticalTextType.EastAsianVertical || verticalType == VerticalTextType.MongolianVertical)
		{
			if (verticalType == VerticalTextType.EastAsianVertical || verticalType == VerticalTextType.Vertical)
			{
				// j is passed by reference so atoj can move the loop position; Count is reread on
				// each pass because the range list may change.
				for (int i = 0; i < atnt.Count; i++)
				{
					TextParagraph paragraph = atnt[i];
					for (int j = 0; j < paragraph.TextRanges.Count; j++)
					{
						TextRange textRange = paragraph.TextRanges[j];
						string text = textRange.Text;
						atoj(paragraph, textRange, text, ref j);
					}
				}
			}
			// Vertical modes lay out along the other axis, so width and height are exchanged
			// before any layout.
			float swap = A_0;
			A_0 = A_1;
			A_1 = swap;
		}
		// Returns early when the last layout was stamped with this Version and base level; the
		// stamp is written at the end of the method.
		if (atnr != null && textShape.Version == atnr.Revision && atnr.BaseLevel == baseLevel)
		{
			return;
		}
		Spire.Presentation.Drawing.ColorFormat.axo colorFormat = null;
		LocaleFonts localeFonts = null;
		FontCollectionIndex fontCollectionIndex = FontCollectionIndex.None;
		if (A_2 != null)
		{
			colorFormat = A_2.FontColor.FColor;
			// A NaN in any component makes the sum NaN, so the color is replaced with one built
			// from three zero components.
			if (float.IsNaN(colorFormat.bfao + colorFormat.bfap + colorFormat.bfaq + colorFormat.bfar))
			{
				colorFormat = new Spire.Presentation.Drawing.ColorFormat.axo(0f, 0f, 0f);
			}
			fontCollectionIndex = A_2.FontCollectionIndex;
			switch (A_2.FontCollectionIndex)
			{
			case FontCollectionIndex.Minor:
				localeFonts = __n4b227777d4dd1fc61c6f884f().Theme.FontScheme.MinorFont;
				break;
			case FontCollectionIndex.Major:
				localeFonts = __n4b227777d4dd1fc61c6f884f().Theme.FontScheme.MajorFont;
				break;
			default:
				localeFonts = null;
				break;
			}
		}
		// Each unset value, marked by a negative tab size, NaN spacing, TriState.Null or
		// TextAnchorType.None, is taken from the first entry in A_3 that sets it.
		int tabSize = atni;
		double spacing = BaseLevel;
		TriState wordWrap = atnd;
		TextAnchorType anchor = Anchor;
		TriState anchorCenter = atnn;
		if (A_3 != null)
		{
			for (int i = 0; i < A_3.Length; i++)
			{
				if (tabSize < 0)
				{
					tabSize = A_3[i].atni;
				}
				if (double.IsNaN(spacing))
				{
					spacing = A_3[i].BaseLevel;
				}
				if (wordWrap == TriState.Null)
				{
					wordWrap = A_3[i].atnd;
				}
				if (anchor == TextAnchorType.None)
				{
					anchor = A_3[i].Anchor;
				}
				if (anchorCenter == TriState.Null)
				{
					anchorCenter = A_3[i].atnn;
				}
			}
		}
		// With no font collection from the style, title placeholders use the major theme font and
		// all other shapes use the minor one.
		if (fontCollectionIndex == FontCollectionIndex.None)
		{
			if (textShape.Placeholder != null && (PlaceholderKind)atoi.cyh(textShape.Placeholder.Type) == PlaceholderKind.Title)
			{
				fontCollectionIndex = FontCollectionIndex.Major;
				localeFonts = __n4b227777d4dd1fc61c6f884f().Theme.FontScheme.MajorFont;
			}
			else
			{
				fontCollectionIndex = FontCollectionIndex.Minor;
				localeFonts = __n4b227777d4dd1fc61c6f884f().Theme.FontScheme.MinorFont;
			}
		}
		TextParagraphProperties[] listLevels = GetParagraphProperties();
		// Any autofit type other than Normal lays out at scale 1 with no line-spacing reduction.
		if (atmt != TextAutofitType.Normal)
		{
			atnr = new ParagraphRenderer(listLevels, ((ITextFrameProperties)this).Paragraphs, A_0, A_1, tabSize, (float)spacing, wordWrap != TriState.False, anchor, anchorCenter == TriState.True, __n4b227777d4dd1fc61c6f884f(), colorFormat, localeFonts, fontCollectionIndex, 1f, 0f, baseLevel, textShape);
		}
		else if (textShape.Version == textShape.bpu)
		{
			atnr = new ParagraphRenderer(listLevels, ((ITextFrameProperties)this).Paragraphs, A_0, A_1, tabSize, (float)spacing, wordWrap != TriState.False, anchor, anchorCenter == TriState.True, __n4b227777d4dd1fc61c6f884f(), colorFormat, localeFonts, fontCollectionIndex, FontScale, LineSpacingReduction, baseLevel, textShape);
		}
		else
		{
			float scale = 1f;
			float reduction = 0f;
			atnr = new ParagraphRenderer(listLevels, ((ITextFrameProperties)this).Paragraphs, A_0, A_1, tabSize, (float)spacing, wordWrap != TriState.False, anchor, anchorCenter == TriState.True, __n4b227777d4dd1fc61c6f884f(), colorFormat, localeFonts, fontCollectionIndex, scale, reduction, baseLevel, textShape);
			// Shrinking starts only if the unscaled layout is taller than A_1.
			if (MeasureScaledSize().Height > A_1)
			{
				bool isTitle = textShape.Placeholder != null && (PlaceholderKind)atoi.cyh(textShape.Placeholder.Type) == PlaceholderKind.Title;
				if (isTitle)
				{
					// Titles get a fixed 90% scale and no search.
					scale = 0.9f;
					atnr.RefreshLayout(scale, reduction);
				}
				else
				{
					// The search runs with a reduction of 0.2. Spacing is relaxed again after the
					// scale is found.
					atnr.LayoutLines(A_1, 0.2f);
					float low = 0.25f;
					float high = 1f;
					// Binary search over scales from 0.25 to 1 on a 0.025 grid. It stops once the
					// bounds are one step apart.
					while (high - low > 0.0251)
					{
						// Midpoint snapped to the grid. Example: low 0.25, high 1 gives
						// 0.75/0.025/2 = 15 steps, so the scale is 0.625. Math.Round rounds halves
						// to even, so 7.5 steps become 8.
						scale = (float)(low + Math.Round((high - low) / 0.025 / 2.0) * 0.025);
						atnr.RefreshLayout(scale, 0.2f);
						if (MeasureScaledSize().Height > A_1)
						{
							high = scale;
						}
						else
						{
							low = scale;
						}
					}
					// The last scale tried may still overflow, so the method drops one more step
					// unless it is already at the 0.25 floor.
					if (MeasureScaledSize().Height > A_1 && scale > 0.25f)
					{
						scale -= 0.025f;
						atnr.RefreshLayout(scale, 0.2f);
					}
					// If the text now fits, the reduction is lowered from 0.2 to 0.1 and then to
					// 0. It goes back to 0.1 if 0 overflows, or to 0.2 if 0.1 overflows.
					if (MeasureScaledSize().Height < A_1)
					{
						atnr.LayoutLines(A_1, 0.1f);
						if (MeasureScaledSize().Height < A_1)
						{
							atnr.LayoutLines(A_1, 0f);
							if (MeasureScaledSize().Height > A_1)
							{
								reduction = 0.1f;
								atnr.LayoutLines(A_1, reduction);
							}
							else
							{
								reduction = 0f;
							}
						}
						else
						{
							reduction = 0.2f;
							atnr.LayoutLines(A_1, reduction);
						}
					}
				}
			}
			FontScale = scale;
			LineSpacingReduction = reduction;
		}
		// Stamps the layout so an unchanged shape takes the early return next time.
		atnr.Revision = textShape.Version;
	}

	/// <summary>
	/// Always rebuilds atnr from master-level styles and the optional font settings, at scale 1
	/// with no reduction. Unlike ApplyAutofit, it has no cache check.
	/// </summary>
	internal void ApplyParagraphStyles(float A_0, float A_1, FontSettings A_2, PaintOptions2 A_3)
	{
		VerticalTextType verticalType = ResolveVerticalMode();
		if (verticalType == VerticalTextType.Vertical || verticalType == VerticalTextType.Vertical270 || verticalType == VerticalTextType.EastAsianVertical || verticalType == VerticalTextType.MongolianVertical)
		{
			float swap = A_0;
			A_0 = A_1;
			A_1 = swap;
		}
		Spire.Presentation.Drawing.ColorFormat.axo colorFormat = null;
		LocaleFonts localeFonts = null;
		FontCollectionIndex fontCollectionIndex = FontCollectionIndex.None;
		ActiveSlide activeSlide = __n4b227777d4dd1fc61c6f884f();
		int baseLevel = 0;
		if ((object)activeSlide is SlideContainer slideContainer)
		{
			baseLevel = slideContainer.__n535fa30d7e25dd8a49f15367();
		}
		MasterSlide masterSlide = null;
		// ActiveSlide is cast to Cell. Its anchor is used only when the frame's own anchor is
		// None.
		Cell cell = (Cell)(object)ActiveSlide;
		if ((object)activeSlide is SlideContainer container)
		{
			masterSlide = container.akbz();
		}
		else if ((object)activeSlide is LayoutSlide layoutSlide)
		{
			masterSlide = layoutSlide.GetMaster();
		}
		else if ((object)activeSlide is MasterSlide master)
		{
			masterSlide = master;
		}
		// Nine list levels are built. With font settings, each is cloned from the master's level
		// style, or made from defaults when that level is missing; without them, all come from
		// defaults.
		TextParagraphProperties[] array = new TextParagraphProperties[9];
		TextStyle textStyle = activeSlide.Parent.akfj;
		if (masterSlide != null)
		{
			// The master's text style replaces the parent's whenever the active slide, layout or
			// master leads to a master.
			textStyle = masterSlide.__n19581e27de7ced00ff1ce50b();
		}
		if (A_2 != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = textStyle.GetListLevelTextStyle(i);
				if (array[i] != null)
				{
					array[i] = array[i].cln(SlideShapeConverter.DefaultParagraphProperties);
				}
				else
				{
					array[i] = new TextParagraphProperties(SlideShapeConverter.DefaultParagraphProperties);
				}
			}
		}
		else
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new TextParagraphProperties(SlideShapeConverter.DefaultParagraphProperties);
			}
		}
		if (A_2 != null)
		{
			colorFormat = A_2.pnz.bfad(activeSlide, (Spire.Presentation.Drawing.ColorFormat.axo)null);
			switch (A_2.pnv)
			{
			case TextFlowMode.None:
				localeFonts = null;
				break;
			case TextFlowMode.Custom:
				localeFonts = A_2.pnw;
				break;
			case TextFlowMode.Theme:
				fontCollectionIndex = A_2.pny;
				switch (fontCollectionIndex)
				{
				case FontCollectionIndex.Major:
					localeFonts = __n4b227777d4dd1fc61c6f884f().Theme.FontScheme.MajorFont;
					break;
				default:
					localeFonts = __n4b227777d4dd1fc61c6f884f().Theme.FontScheme.MinorFont;
					break;
				}
				break;
			}
			// Bold and italic are written to every level. A resolved color also gives each level a
			// solid fill in the style color.
			for (int j = 0; j < array.Length; j++)
			{
				array[j].DefaultTextRangeProperties.IsBold = A_2.pnt;
				array[j].DefaultTextRangeProperties.IsItalic = A_2.pnu;
				if (colorFormat != null)
				{
					array[j].DefaultTextRangeProperties.Fill.FillType = FillFormatType.Solid;
					array[j].DefaultTextRangeProperties.Fill.SolidColor.SchemeColor = SchemeColor.StyleColor;
				}
			}
		}
		// Overrides from atns are applied last, one level at a time, so they win over the master
		// and the font settings.
		if (atns != null)
		{
			for (int k = 0; k < array.Length; k++)
			{
				array[k] = atns.cql(k, array[k]);
			}
		}
		// The minor theme font is the fallback when no font was picked above.
		if (localeFonts == null)
		{
			localeFonts = __n4b227777d4dd1fc61c6f884f().Theme.FontScheme.MinorFont;
		}
		TextAnchorType anchor = (Anchor == TextAnchorType.None) ? cell.TextAnchorType : Anchor;
		atnr = new ParagraphRenderer(array, ((ITextFrameProperties)this).Paragraphs, A_0, A_1, atni, (float)BaseLevel, atnd != TriState.False, anchor, atnn == TriState.True, activeSlide, colorFormat, localeFonts, fontCollectionIndex, 1f, 0f, baseLevel, ActiveSlide);
	}

	/// <summary>
	/// The unscaled extent: akmm or akmu, chosen by akmr, on one axis and akmt on the other, with
	/// the axes swapped for vertical text.
	/// </summary>
	internal SizeF MeasureNaturalSize()
	{
		SizeF result = new SizeF(0f, 0f);
		float size = atnr.akmr() ? atnr.akmm() : atnr.akmu();
		VerticalTextType verticalType = ResolveVerticalMode();
		if (verticalType == VerticalTextType.Vertical || verticalType == VerticalTextType.Vertical270 || verticalType == VerticalTextType.EastAsianVertical || verticalType == VerticalTextType.MongolianVertical)
		{
			result.Width += atnr.akmt();
			result.Height += size;
		}
		else
		{
			result.Width += size;
			result.Height += atnr.akmt();
		}
		return result;
	}

	/// <summary>
	/// Like MeasureNaturalSize but uses akmq. ApplyAutofit compares this height with A_1 after each
	/// layout.
	/// </summary>
	internal SizeF MeasureScaledSize()
	{
		SizeF result = new SizeF(0f, 0f);
		float size = atnr.akmr() ? atnr.akmm() : atnr.akmu();
		VerticalTextType verticalType = ResolveVerticalMode();
		if (verticalType == VerticalTextType.Vertical || verticalType == VerticalTextType.Vertical270 || verticalType == VerticalTextType.EastAsianVertical || verticalType == VerticalTextType.MongolianVertical)
		{
			result.Width += atnr.akmq();
			result.Height += size;
		}
		else
		{
			result.Width += size;
			result.Height += atnr.akmq();
		}
		return result;
	}
}
