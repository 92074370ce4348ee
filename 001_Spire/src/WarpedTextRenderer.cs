/*
 * Turns the glyphs of a warped text layout into flattened per-glyph paths. The constructor rejects
 * a layout that lacks glyph bounds or canvases, stores its inputs and calls Initialize. Initialize
 * walks paragraphs, runs and glyphs in order, flattens each glyph canvas, and records a Segment2
 * carrying the run's format plus a Stroke that pairs it with that glyph's bounds. GetPages and
 * GetPageMappings return these as arrays in matching order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class WarpedTextRenderer : SeriesBase
{
	public WarpedTextRenderer(WarpedTextLayout layout, RenderContext context, SeriesOptions options)
	{
		if (layout.GetGlyphBounds() == null || layout.GetGlyphCanvases() == null)
		{
			throw new ArgumentException(
				PresentationStrings.ValidationErrorCannotRenderSlideWhoseLayoutIsNull);
		}
		_layout = layout;
		_context = context;
		_options = options;

		_pages = new List<Segment2>();
		_mappings = new List<Stroke>();

		Initialize();
	}

	public Segment2[] GetPages()
	{
		return _pages.ToArray();
	}

	public Stroke[] GetPageMappings()
	{
		return _mappings.ToArray();
	}

	Outline _GetBoundingBox(RectangleF[] rects)
	{
		if (rects.Length == 0)
		{
			return default(Outline);
		}

		double left = double.MaxValue;
		double right = double.MinValue;
		double top = double.MaxValue;
		double bottom = double.MinValue;

		foreach (RectangleF rect in rects)
		{
			left = Math.Min(left, rect.Left);
			right = Math.Max(right, rect.Right);
			top = Math.Min(top, rect.Top);
			bottom = Math.Max(bottom, rect.Bottom);
		}
		return new Outline(left, top, right, bottom);
	}

	void Initialize()
	{
		RectangleF[] rectList = _layout.GetGlyphBounds();
		GlyphCanvas[] canvasList = _layout.GetGlyphCanvases();
		int index = 0;
		// The scale stays 4 unless the warp geometry is one of the two checked types. In that case
		// it becomes twice the larger canvas-to-text ratio, capped at 4: a canvas 300 wide over
		// text 100 wide gives 6, which is cut to 4, while a 100 by 100 canvas over 200 by 200 text
		// gives 1.
		double scale = 4d;

		if (_layout.GetTextFrame().GetWarpGeometry() is ShapeGeometryBase
			|| _layout.GetTextFrame().GetWarpGeometry() is PresetWarpGeometry)
		{
			Outline box = _GetBoundingBox(rectList);
			double scaleX = _context.GetSize().GetWidth() / box.GetWidth();
			double scaleY = _context.GetSize().GetHeight() / box.GetHeight();
			scale = Math.Min(scale, 2d * Math.Max(scaleX, scaleY));
		}

		TextParagraphLayout[] paragraphs = _layout.GetParagraphs();
		for (int p = 0; p < paragraphs.Length; p++)
		{
			TextRunLayout[] runs = paragraphs[p].GetRuns();
			for (int r = 0; r < runs.Length; r++)
			{
				TextRunLayout run = runs[r];
				GlyphRunLayout glyphRun = run as GlyphRunLayout;
				if (glyphRun == null)
				{
					continue;
				}
				for (int g = 0; g < glyphRun.GetGlyphs().Length; g++)
				{
					// index runs across all paragraphs and runs, and runs without glyphs do not
					// advance it, so the canvas and bounds arrays must hold exactly one entry per
					// glyph in that order.
					GlyphCanvas canvas = canvasList[index];
					RectangleF itemRect = rectList[index];
					// Each canvas is flattened at the enlarged scale and then scaled back by the
					// inverse, so the flattened outline returns to its original size.
					canvas.Scale(scale, scale, false);
					canvas.Apply();
					canvas.Flatten();
					canvas.Scale(1d / scale, 1d / scale, false);
					canvas.Apply();

					Segment2 page = new Segment2(GlyphPathBuilder.Build(canvas), run.GetFormat());
					_pages.Add(page);
					_mappings.Add(new Stroke(page,
						new Outline(itemRect.Left, itemRect.Top, itemRect.Right, itemRect.Bottom)));
					index++;
				}
			}
		}
	}

	public override RangeBounds GetCanvasSize()
	{
		return _context.GetSize();
	}

	WarpedTextLayout _layout;
	RenderContext _context;
	SeriesOptions _options;
	List<Segment2> _pages;
	List<Stroke> _mappings;
}
