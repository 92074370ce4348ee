/*
 * Works out the GDI+ font and the solid text colour for chart text by layering settings from the
 * most general to the most specific, so that each later source overrides earlier ones. ResolveFont
 * starts from the chart text body's default size or a fixed size and a theme font face that is
 * installed. It then lets explicit faces, sizes and boldness on the chart text body and on the
 * given text frame's first paragraph and first run take over. ResolveFillColor layers colour the
 * same way, from the chart text body's solid fill to the passed fill, looking up theme colours in
 * the theme source's palette.
 */
using System.Drawing;
using System.Windows.Forms;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

internal partial class PresentationChart : ChartElementBase, IChart
{
    #region Methods

    private Font ResolveFont(
        ITextFrameProperties textFrame,
        bool isBold,
        bool isTitle,
        bool useChartFontScheme
    )
    {
        float fontHeight;
        string latinFontName;
        FontStyle fontStyle;

        // A NaN height means no chart-wide size is set, so fixed sizes are used instead: 18 for
        // titles and 10 otherwise.
        if (this.chartTextBody != null
            && !float.IsNaN(this.chartTextBody.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight))
        {
            if (isTitle)
            {
                // Titles are 1.2 times the chart default, so a 10-point default gives a 12-point
                // title.
                fontHeight = this.chartTextBody.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight * 1.2f;
            }
            else
            {
                fontHeight = this.chartTextBody.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight;
            }
        }
        else if (isTitle)
        {
            fontHeight = 18;
        }
        else
        {
            fontHeight = 10;
        }

        // The chart's own font scheme is used only when the caller asks for it and it exists;
        // otherwise the presentation theme is reached through Parent.Parent.
        if (useChartFontScheme && this.FontScheme != null)
        {
            latinFontName = this.FontScheme.MinorFont.LatinFont.FontName;
        }
        else
        {
            latinFontName = this.Parent.Parent.Theme.FontScheme.MinorFont.LatinFont.FontName;
        }

        // When the face is not installed, the complex-script and then the East Asian theme faces
        // are tried. The chain ends at the theme Latin face whether or not that face is installed.
        if (!this.IsInstalledFontFamily(latinFontName))
        {
            latinFontName = this.Parent.Parent.Theme.FontScheme.MinorFont.ComplexScriptFont.FontName;

            if (!this.IsInstalledFontFamily(latinFontName))
            {
                latinFontName = this.Parent.Parent.Theme.FontScheme.MinorFont.EastAsianFont.FontName;

                if (!this.IsInstalledFontFamily(latinFontName))
                {
                    latinFontName = this.Parent.Parent.Theme.FontScheme.MinorFont.LatinFont.FontName;
                }
            }
        }

        // Explicit Latin fonts replace the installed-face choice without an install check: the
        // chart text body first, then the text frame, so the text frame wins.
        if (this.chartTextBody != null
            && this.chartTextBody.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties.LatinFont != null)
        {
            latinFontName = this.ResolveFontName(this.chartTextBody.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties);
        }

        if (textFrame != null
            && textFrame.Paragraphs.Count > 0
            && textFrame.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.LatinFont != null)
        {
            latinFontName = this.ResolveFontName(textFrame.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties);
        }

        // isBold is only the starting point; a TriState of True or False on the paragraph and then
        // on the first run overrides it, and any other value leaves it unchanged.
        if (isBold)
        {
            fontStyle = FontStyle.Bold;
        }
        else
        {
            fontStyle = FontStyle.Regular;
        }

        // Size precedence is the first run's height, then the paragraph default, then the value
        // chosen above; a NaN at a level skips that level.
        if (textFrame != null && textFrame.Paragraphs.Count > 0)
        {
            if (!float.IsNaN(textFrame.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight))
            {
                fontHeight = textFrame.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight;
            }

            if (textFrame.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.IsBold == TriState.True)
            {
                fontStyle = FontStyle.Bold;
            }
            else if (textFrame.Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.IsBold == TriState.False)
            {
                fontStyle = FontStyle.Regular;
            }

            if (textFrame.Paragraphs[0].TextRanges.Count > 0)
            {
                if (!float.IsNaN(textFrame.Paragraphs[0].TextRanges[0].Format.FontHeight))
                {
                    fontHeight = textFrame.Paragraphs[0].TextRanges[0].Format.FontHeight;
                }

                if (textFrame.Paragraphs[0].TextRanges[0].Format.IsBold == TriState.True)
                {
                    fontStyle = FontStyle.Bold;
                }
                else if (textFrame.Paragraphs[0].TextRanges[0].Format.IsBold == TriState.False)
                {
                    fontStyle = FontStyle.Regular;
                }
            }
        }

        return new Font(latinFontName, fontHeight, fontStyle);
    }

	private Color ResolveFillColor(
		FillFormat fill,
		ThemeColorSource themeSource
		)
	{
		// Color.Empty is returned when neither source has a solid fill.
		Color result = Color.Empty;

		if (this.chartTextBody != null
			&& this.chartTextBody.GetParagraphs()[0].DefaultCharacterProperties.Fill.FillType == FillFormatType.Solid)
		{
			// A theme colour is used only if its scheme index falls inside the palette; with 12
			// colours, index 12 falls back to the stored SolidColor.Color.
			if (this.chartTextBody.GetParagraphs()[0].DefaultCharacterProperties.Fill.SolidColor.ColorTypePptx == ColorType2.ThemeColor
				&& themeSource.GetColorScheme().GetColors().Length > this.chartTextBody.GetParagraphs()[0].DefaultCharacterProperties.Fill.SchemeColorInfo.SchemeIndex)
			{
				Color thmColor = themeSource.GetColorScheme().GetColors()[this.chartTextBody.GetParagraphs()[0].DefaultCharacterProperties.Fill.SchemeColorInfo.SchemeIndex];

				ColorAdjuster themeAdjuster = new ColorAdjuster(thmColor);

				// The palette entry seeds the adjuster, and the fill's colour transforms are
				// applied to it before the adjusted colour is read back.
				this.chartTextBody.GetParagraphs()[0].DefaultCharacterProperties.Fill.SolidColor.ColorTransforms.Apply(themeAdjuster);

				result = themeAdjuster.GetColor();
			}
			else
			{
				result = this.chartTextBody.GetParagraphs()[0].DefaultCharacterProperties.Fill.SolidColor.Color;
			}
		}

		// A solid passed fill overrides whatever the chart text body supplied, using the same
		// theme lookup.
		if (fill != null && fill.FillType == FillFormatType.Solid)
		{
			if (fill.SolidColor.ColorTypePptx == ColorType2.ThemeColor
				&& themeSource.GetColorScheme().GetColors().Length > fill.SchemeColorInfo.SchemeIndex)
			{
				Color baseColor = themeSource.GetColorScheme().GetColors()[fill.SchemeColorInfo.SchemeIndex];

				ColorAdjuster fillAdjuster = new ColorAdjuster(baseColor);

				fill.SolidColor.ColorTransforms.Apply(fillAdjuster);

				result = fillAdjuster.GetColor();
			}
			else
			{
				result = fill.SolidColor.Color;
			}
		}

		return result;
	}
	#endregion
}
