/*
 * Converts one presentation text shape into an exported shape with a text body. Formatting is
 * layered from three sources in a fixed order: matching placeholders on the layout slide, then on
 * the master slide, then the shape's own text frame, so later sources overwrite earlier ones.
 * Character defaults such as size, colour, bold, italic, underline and Latin font are gathered
 * into locals during the placeholder passes and applied to every run at the end. Geometry, shadow,
 * fill, outline and background fill are copied onto the last shape in the segment factory before
 * paragraphs are built. The shared fonts dictionary and the locator's font table are always
 * appended together, so a dictionary key doubles as the font index written into runs and bullets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal sealed partial class SlideShapeConverter
{

	/// <summary>
	/// Builds one exported shape from textShape and appends it to segments. The fonts dictionary is
	/// shared state: it is read to find existing font indices and grown when a new font is met,
	/// each time with a key equal to its count before the add, so keys stay 0..n-1 only if every
	/// caller adds that way. styles is read through its indexer with the keys "Title" and "Other",
	/// so both must be present or a KeyNotFoundException is thrown. slideId is recorded on every
	/// hyperlink that the runs create.
	/// </summary>
	private void ExportSlideShapes(Spire.Presentation.ActiveSlide slide, TextShape2 textShape, PathSegmentFactory segments, CellLocator locator, Dictionary<int, Spire.Presentation.TextFont> fonts, uint slideId, Dictionary<string, Spire.Presentation.TextStyle> styles)
	{
		// Adds the shape box and creates its text body in one chain. The cast binds before the
		// multiplication, so the fraction is dropped first: X = 10.7 gives (int)10.7 = 10, then
		// 80. The shape added here is fetched again later as the last shape in segments, so
		// nothing may add a shape to segments in between.
		Grid textBody = segments.AddShape((int)textShape.X * 8, (int)textShape.Y * 8, (int)textShape.Width * 8, (int)textShape.Height * 8).CreateTextBody("");
		// Paragraph formats of the new text body. The first paragraph reuses the item already at
		// index 0 of this collection and later paragraphs are appended, so the collection must
		// hold an item at index 0 before the paragraph loop runs.
		SyncItemCollection paragraphFormats = textBody.GetParagraphFormats();
		// Hides the text body's own line; the outline that is configured later is set on the shape
		// fetched from segments.
		textBody.GetLine().SetVisible(false);
		// Word wrap starts on and is replaced only by a layout, master or own frame whose text is
		// not empty.
		textBody.SetWordWrap(true);
		// The explicit cast throws InvalidCastException when the slide is not a SlideContainer;
		// the layout and master slides are reached through it.
		SlideContainer container = (SlideContainer)slide;
		// These locals collect character defaults across the layout and master passes. Each source
		// overwrites a value only when it defines one, so the last matching source read wins, and
		// the values are used only when runs are built at the end of the method.
		Spire.Presentation.TextFont latinFont = null;
		// Zero means no size was found; runs then keep their fixed size of 18 unless a later style
		// or range sets one.
		float fh = 0f;
		bool bold = false, italic = false, underline = false;
		// Black is used for run and bullet colour when no source supplies a colour.
		Color clr = Color.Black;
		// Set when a layout placeholder has a real anchor, which stops the master pass from
		// writing its anchor and stops the final pass from forcing Top.
		bool anchorSet = false;
		// Outline of the last matching layout or master placeholder whose line fill is defined; it
		// is applied to the shape before the shape's own line.
		Spire.Presentation.TextLineFormat placeholderLine = null;

		// First pass: copies anchor, vertical text, outline, wrap, autofit and character defaults
		// from every matching placeholder on the layout slide. When several layout shapes match,
		// each is applied in turn and the last one's values stand.
		foreach (Spire.Presentation.Shape s in container.GetLayoutSlide().Shapes)
		{
			// A layout shape matches when both it and textShape are placeholders and either their
			// index or their type is equal; a non-placeholder on either side never matches.
			bool id = false;

			if (s.Placeholder != null && textShape.Placeholder != null)
			{
				// Index is checked first; for example a slide placeholder with index 1 matches a
				// layout placeholder with index 1 even if their types differ.
				if (textShape.Placeholder.Index == s.Placeholder.Index)
				{
					id = true;
				}

				// Falls back to type so that, for example, any Title placeholder on the layout
				// matches a Title placeholder on the slide whatever its index.
				if (!id && textShape.Placeholder.Type == s.Placeholder.Type)
				{
					id = true;
				}
			}

			// Only text shapes carry the text frame read below; matching non-text shapes are
			// skipped.
			if (!id || !(s is TextShape2))
				continue;

			TextShape2 sl = (TextShape2)s;

			// A frame with no paragraphs contributes nothing, not even anchor, outline or wrap.
			if (sl.GetTextFrame() == null || sl.GetTextFrame().Paragraphs.Count <= 0)
				continue;

			// Only a real anchor counts as set; None still reaches the switch below and writes
			// Justified, but leaves the flag false so later passes can replace it.
			if (sl.GetTextFrame().AnchoringType != Spire.Presentation.TextAnchorType.None)
				anchorSet = true;

			// Top, Center and Bottom map one to one; every other value, including None, becomes
			// Justified.
			switch (sl.GetTextFrame().AnchoringType)
			{
				case Spire.Presentation.TextAnchorType.Top:
					textBody.SetAnchor(AnchorValue.Top);
					break;
				case Spire.Presentation.TextAnchorType.Center:
					textBody.SetAnchor(AnchorValue.Center);
					break;
				case Spire.Presentation.TextAnchorType.Bottom:
					textBody.SetAnchor(AnchorValue.Bottom);
					break;
				default:
					textBody.SetAnchor(AnchorValue.Justified);
					break;
			}

			// Both vertical kinds turn on vertical text and rotate the body by 270. The else
			// branch clears only the vertical flag and leaves any rotation set by an earlier match
			// in place.
			if (sl.GetTextFrame().VerticalTextType == Spire.Presentation.VerticalTextType.Vertical
				|| sl.GetTextFrame().VerticalTextType == Spire.Presentation.VerticalTextType.EastAsianVertical)
			{
				textBody.SetVertical(true);
				textBody.SetRotation(RotationValue.Rotate270);
			}
			else
			{
				textBody.SetVertical(false);
			}

			// The placeholder line is kept only when its fill is defined and not None; a later
			// match with such a line replaces it.
			if (s.Line.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined
				&& s.Line.FillType != Spire.Presentation.Drawing.FillFormatType.None)
			{
				placeholderLine = s.Line;
			}

			// Wrap and autofit are taken only from frames with text, so an empty placeholder does
			// not change them. Shape maps to autofit on, Normal to autofit off, and anything else
			// clears autofit.
			if (sl.GetTextFrame().Text != "")
			{
				textBody.SetWordWrap(sl.GetTextFrame().WordWrap);
				if (sl.GetTextFrame().AutofitType == Spire.Presentation.TextAutofitType.Shape)
					textBody.SetAutofitShape(true);
				else if (sl.GetTextFrame().AutofitType == Spire.Presentation.TextAutofitType.Normal)
					textBody.SetAutofitShape(false);
				else
					textBody.ClearAutofit();
			}

			// Picks the master text style by the layout shape's placeholder type: title kinds and
			// any type not listed use "Title", Body uses "Other". s.Placeholder is not null here
			// because a match requires it.
			Spire.Presentation.TextStyle placeholderStyle;
			switch (s.Placeholder.Type)
			{
				case Spire.Presentation.PlaceholderType.Title:
				case Spire.Presentation.PlaceholderType.CenteredTitle:
					placeholderStyle = styles["Title"];
					break;
				case Spire.Presentation.PlaceholderType.Body:
					placeholderStyle = styles["Other"];
					break;
				default:
					placeholderStyle = styles["Title"];
					break;
			}

			// Level 1 of the chosen style supplies the base colour, size, bold, italic, underline
			// and Latin font. The size is truncated through short, so 24.5 becomes 24; a NaN size
			// leaves fh unchanged.
			if (placeholderStyle.LevelStyles[1] != null)
			{
				clr = placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.Fill.SolidColor.Color;
				if (!float.IsNaN(placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight))
					fh = (short)placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight;
				// A Null tri-state leaves the collected value alone; True or False overwrite it.
				if (placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.IsBold != Spire.Presentation.TriState.Null)
					bold = placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.IsBold == Spire.Presentation.TriState.True;
				if (placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.IsItalic != Spire.Presentation.TriState.Null)
					italic = placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.IsItalic == Spire.Presentation.TriState.True;
				// Underline is only ever turned on here; an undefined or None underline type does
				// not clear a value set by an earlier match.
				if (placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.TextUnderlineType != Spire.Presentation.TextUnderlineType.UnDefined
					&& placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.TextUnderlineType != Spire.Presentation.TextUnderlineType.None)
					underline = true;
				// A null Latin font keeps whatever font an earlier source set.
				if (placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont != null)
					latinFont = placeholderStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont;
			}

			// Walks every range of every paragraph; for each range the frame's own level 1 style
			// is applied first and the range's values after it. The collected values therefore end
			// up as those of the last range that defines each property, not the first.
			for (int k = 0; k < sl.GetTextFrame().Paragraphs.Count; k++)
			{
				Spire.Presentation.TextParagraph pPara = sl.GetTextFrame().Paragraphs[k];

				for (int l = 0; l < pPara.TextRanges.Count; l++)
				{
					// The text style and its level 1 entry may be missing, so both are checked
					// before any of their properties are read.
					if (sl.GetTextFrame() != null && sl.GetTextFrame().TextStyle != null && sl.GetTextFrame().TextStyle.LevelStyles[1] != null)
					{
						// Unlike the placeholder style above, this size is not truncated, so 24.5
						// stays 24.5 in fh until it is cast when runs are built.
						if (!float.IsNaN(sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight))
							fh = sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight;
						if (sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont != null)
							latinFont = sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont;
						// The style colour is used only when CustomFill is True; otherwise clr
						// keeps the earlier value.
						if (sl.GetTextFrame().TextStyle.LevelStyles[1].CustomFill == Spire.Presentation.TriState.True)
							clr = sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.Fill.SolidColor.Color;
					}

					// The range's own settings override the frame style just applied. Example:
					// level 1 says 20 and the range says 28.9, so fh ends at 28 after the short
					// cast.
					Spire.Presentation.TextRange range = pPara.TextRanges[l];
					if (!float.IsNaN(range.FontHeight))
						fh = (short)range.FontHeight;
					if (range.IsBold != Spire.Presentation.TriState.Null)
						bold = range.IsBold == Spire.Presentation.TriState.True;
					if (range.IsItalic != Spire.Presentation.TriState.Null)
						italic = range.IsItalic == Spire.Presentation.TriState.True;
					// Underline here comes from IsInheritUnderlineLine and, unlike the style step,
					// can be set back to false.
					if (range.IsInheritUnderlineLine != Spire.Presentation.TriState.Null)
						underline = range.IsInheritUnderlineLine == Spire.Presentation.TriState.True;
					// Only a solid range fill changes the colour; gradient or other fills leave
					// clr as it was.
					if (range.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
						clr = range.Fill.SolidColor.Color;
					// The paragraph default Latin font is read first and the range's own Latin
					// font second, so the range wins when both are set.
					if (range.Paragraph.DefaultCharacterProperties.LatinFont != null)
						latinFont = range.Paragraph.DefaultCharacterProperties.LatinFont;
					if (range.LatinFont != null)
						latinFont = range.LatinFont;
				}
			}
		}

		// Second pass over the master slide with the same matching rule. It runs after the layout
		// pass, so its character defaults, vertical setting, outline, wrap and autofit overwrite
		// the layout's, while the anchor is taken from here only when no layout placeholder set
		// one. This pass does not read the styles dictionary.
		foreach (Spire.Presentation.Shape s in container.GetMasterSlide().Shapes)
		{
			bool id = false;

			if (s.Placeholder != null && textShape.Placeholder != null)
			{
				if (textShape.Placeholder.Index == s.Placeholder.Index)
				{
					id = true;
				}

				if (!id && textShape.Placeholder.Type == s.Placeholder.Type)
				{
					id = true;
				}
			}

			if (!id || !(s is TextShape2))
				continue;

			TextShape2 sl = (TextShape2)s;

			if (sl.GetTextFrame() == null || sl.GetTextFrame().Paragraphs.Count <= 0)
				continue;

			// The anchor is written only when the layout pass found none; as in the layout pass, a
			// None anchor still writes Justified without setting the flag.
			if (!anchorSet)
			{
				if (sl.GetTextFrame().AnchoringType != Spire.Presentation.TextAnchorType.None)
					anchorSet = true;

				switch (sl.GetTextFrame().AnchoringType)
				{
					case Spire.Presentation.TextAnchorType.Top:
						textBody.SetAnchor(AnchorValue.Top);
						break;
					case Spire.Presentation.TextAnchorType.Center:
						textBody.SetAnchor(AnchorValue.Center);
						break;
					case Spire.Presentation.TextAnchorType.Bottom:
						textBody.SetAnchor(AnchorValue.Bottom);
						break;
					default:
						textBody.SetAnchor(AnchorValue.Justified);
						break;
				}
			}

			// Vertical text is applied regardless of the layout result, so a horizontal master
			// frame clears a vertical flag set by the layout while the rotation stays.
			if (sl.GetTextFrame().VerticalTextType == Spire.Presentation.VerticalTextType.Vertical
				|| sl.GetTextFrame().VerticalTextType == Spire.Presentation.VerticalTextType.EastAsianVertical)
			{
				textBody.SetVertical(true);
				textBody.SetRotation(RotationValue.Rotate270);
			}
			else
			{
				textBody.SetVertical(false);
			}

			// A defined master outline replaces one taken from the layout.
			if (s.Line.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined
				&& s.Line.FillType != Spire.Presentation.Drawing.FillFormatType.None)
			{
				placeholderLine = s.Line;
			}

			// Same wrap and autofit mapping as the layout pass, again only for frames with text.
			if (sl.GetTextFrame().Text != "")
			{
				textBody.SetWordWrap(sl.GetTextFrame().WordWrap);
				if (sl.GetTextFrame().AutofitType == Spire.Presentation.TextAutofitType.Shape)
					textBody.SetAutofitShape(true);
				else if (sl.GetTextFrame().AutofitType == Spire.Presentation.TextAutofitType.Normal)
					textBody.SetAutofitShape(false);
				else
					textBody.ClearAutofit();
			}

			// Same range walk as the layout pass; because it runs later, the master's last
			// defining range decides each collected value.
			for (int k = 0; k < sl.GetTextFrame().Paragraphs.Count; k++)
			{
				Spire.Presentation.TextParagraph pPara = sl.GetTextFrame().Paragraphs[k];

				for (int l = 0; l < pPara.TextRanges.Count; l++)
				{
					if (sl.GetTextFrame() != null && sl.GetTextFrame().TextStyle != null && sl.GetTextFrame().TextStyle.LevelStyles[1] != null)
					{
						if (!float.IsNaN(sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight))
							fh = sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight;
						if (sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont != null)
							latinFont = sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont;
						if (sl.GetTextFrame().TextStyle.LevelStyles[1].CustomFill == Spire.Presentation.TriState.True)
							clr = sl.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.Fill.SolidColor.Color;
					}

					Spire.Presentation.TextRange range = pPara.TextRanges[l];
					if (!float.IsNaN(range.FontHeight))
						fh = (short)range.FontHeight;
					if (range.IsBold != Spire.Presentation.TriState.Null)
						bold = range.IsBold == Spire.Presentation.TriState.True;
					if (range.IsItalic != Spire.Presentation.TriState.Null)
						italic = range.IsItalic == Spire.Presentation.TriState.True;
					if (range.IsInheritUnderlineLine != Spire.Presentation.TriState.Null)
						underline = range.IsInheritUnderlineLine == Spire.Presentation.TriState.True;
					if (range.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
						clr = range.Fill.SolidColor.Color;
					if (range.Paragraph.DefaultCharacterProperties.LatinFont != null)
						latinFont = range.Paragraph.DefaultCharacterProperties.LatinFont;
					if (range.LatinFont != null)
						latinFont = range.LatinFont;
				}
			}
		}

		// Last pass: the shape's own frame overrides anchor, vertical text, wrap and autofit
		// gathered from the layout and master.
		if (textShape.GetTextFrame() != null)
		{
			// A non-None own anchor always wins. Unlike the placeholder passes, unlisted anchor
			// values fall to Top rather than Justified.
			if (textShape.GetTextFrame().AnchoringType != Spire.Presentation.TextAnchorType.None)
			{
				switch (textShape.GetTextFrame().AnchoringType)
				{
					case Spire.Presentation.TextAnchorType.Top:
						textBody.SetAnchor(AnchorValue.Top);
						break;
					case Spire.Presentation.TextAnchorType.Center:
						textBody.SetAnchor(AnchorValue.Center);
						break;
					case Spire.Presentation.TextAnchorType.Bottom:
						textBody.SetAnchor(AnchorValue.Bottom);
						break;
					default:
						textBody.SetAnchor(AnchorValue.Top);
						break;
				}
			}

			// When neither placeholder pass nor the shape set a real anchor, Top is forced.
			// Example: layout None and master None each write Justified without setting the flag;
			// with the own anchor also None, Top replaces Justified. A master Center would have
			// set the flag and been kept.
			if (!anchorSet && textShape.GetTextFrame().AnchoringType == Spire.Presentation.TextAnchorType.None)
			{
				textBody.SetAnchor(AnchorValue.Top);
			}

			// The own frame's vertical setting is always applied last, so it decides the vertical
			// flag; rotation 270 is added only when vertical.
			if (textShape.GetTextFrame().VerticalTextType == Spire.Presentation.VerticalTextType.Vertical
				|| textShape.GetTextFrame().VerticalTextType == Spire.Presentation.VerticalTextType.EastAsianVertical)
			{
				textBody.SetVertical(true);
				textBody.SetRotation(RotationValue.Rotate270);
			}
			else
			{
				textBody.SetVertical(false);
			}

			// Own wrap and autofit override the placeholders only when the shape's frame has text.
			if (textShape.GetTextFrame().Text != "")
			{
				textBody.SetWordWrap(textShape.GetTextFrame().WordWrap);
				if (textShape.GetTextFrame().AutofitType == Spire.Presentation.TextAutofitType.Shape)
					textBody.SetAutofitShape(true);
				else if (textShape.GetTextFrame().AutofitType == Spire.Presentation.TextAutofitType.Normal)
					textBody.SetAutofitShape(false);
				else
					textBody.ClearAutofit();
			}
		}

		// Reads back the shape that AddShape created at the start, as the last one in segments.
		PathExtruder shape = segments.GetShape(segments.Count - 1);
		// Name, hidden flag, rotation and alternative text are copied from the source shape.
		shape.SetName(textShape.Name);

		// An outer shadow is copied with its distance used as both the horizontal and the vertical
		// offset, so a distance of 4 gives an offset of 4,4. Shadow effects other than the outer
		// one are not read.
		if (textShape.EffectDag.OuterShadowEffect != null)
		{
			shape.GetShadow().SetEnabled(true);
			shape.GetShadow().SetOffsetX((float)textShape.EffectDag.OuterShadowEffect.Distance);
			shape.GetShadow().SetOffsetY((float)textShape.EffectDag.OuterShadowEffect.Distance);
			shape.GetShadow().SetColor(textShape.EffectDag.OuterShadowEffect.ColorFormat.Color);
		}

		// Translates the source shape type into the numeric code set on the first preset path.
		// Line and LineInverse share one code; None and any type not listed fall to the default
		// branch.
		switch (textShape.ShapeType)
		{
			case Spire.Presentation.ShapeType.Custom:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(0);
				break;
			case Spire.Presentation.ShapeType.Rectangle:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(1);
				break;
			case Spire.Presentation.ShapeType.RoundCornerRectangle:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(2);
				break;
			case Spire.Presentation.ShapeType.Ellipse:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(3);
				break;
			case Spire.Presentation.ShapeType.Diamond:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(4);
				break;
			case Spire.Presentation.ShapeType.Triangle:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(5);
				break;
			case Spire.Presentation.ShapeType.RightTriangle:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(6);
				break;
			case Spire.Presentation.ShapeType.Parallelogram:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(7);
				break;
			case Spire.Presentation.ShapeType.Hexagon:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(9);
				break;
			case Spire.Presentation.ShapeType.Octagon:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(10);
				break;
			case Spire.Presentation.ShapeType.Plus:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(11);
				break;
			case Spire.Presentation.ShapeType.FivePointedStar:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(12);
				break;
			case Spire.Presentation.ShapeType.RightArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(13);
				break;
			case Spire.Presentation.ShapeType.HomePlate:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(15);
				break;
			case Spire.Presentation.ShapeType.Cube:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(16);
				break;
			case Spire.Presentation.ShapeType.CurvedArc:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(19);
				break;
			case Spire.Presentation.ShapeType.Line:
			case Spire.Presentation.ShapeType.LineInverse:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(20);
				break;
			case Spire.Presentation.ShapeType.Plaque:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(21);
				break;
			case Spire.Presentation.ShapeType.Can:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(22);
				break;
			case Spire.Presentation.ShapeType.Donut:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(23);
				break;
			case Spire.Presentation.ShapeType.BentConnector2:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(33);
				break;
			case Spire.Presentation.ShapeType.BentConnector3:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(34);
				break;
			case Spire.Presentation.ShapeType.BentConnector4:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(35);
				break;
			case Spire.Presentation.ShapeType.BentConnector5:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(36);
				break;
			case Spire.Presentation.ShapeType.CurvedConnector2:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(37);
				break;
			case Spire.Presentation.ShapeType.CurvedConnector3:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(38);
				break;
			case Spire.Presentation.ShapeType.CurvedConnector4:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(39);
				break;
			case Spire.Presentation.ShapeType.CurvedConnector5:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(40);
				break;
			case Spire.Presentation.ShapeType.Callout1:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(41);
				break;
			case Spire.Presentation.ShapeType.Callout2:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(42);
				break;
			case Spire.Presentation.ShapeType.Callout3:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(43);
				break;
			case Spire.Presentation.ShapeType.Callout1WithAccent:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(44);
				break;
			case Spire.Presentation.ShapeType.Callout2WithAccent:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(45);
				break;
			case Spire.Presentation.ShapeType.Callout3WithAccent:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(46);
				break;
			case Spire.Presentation.ShapeType.Callout1WithBorder:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(47);
				break;
			case Spire.Presentation.ShapeType.Callout2WithBorder:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(48);
				break;
			case Spire.Presentation.ShapeType.Callout3WithBorder:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(49);
				break;
			case Spire.Presentation.ShapeType.Callout1WithBorderAndAccent:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(50);
				break;
			case Spire.Presentation.ShapeType.Callout2WithBorderAndAccent:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(51);
				break;
			case Spire.Presentation.ShapeType.Callout3WithBorderAndAccent:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(52);
				break;
			case Spire.Presentation.ShapeType.Ribbon:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(53);
				break;
			case Spire.Presentation.ShapeType.Ribbon2:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(54);
				break;
			case Spire.Presentation.ShapeType.Chevron:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(55);
				break;
			case Spire.Presentation.ShapeType.Pentagon:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(56);
				break;
			case Spire.Presentation.ShapeType.NoSmoking:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(57);
				break;
			case Spire.Presentation.ShapeType.EightPointedStar:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(58);
				break;
			case Spire.Presentation.ShapeType.SixteenPointedStar:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(59);
				break;
			case Spire.Presentation.ShapeType.ThirtyTwoPointedStar:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(60);
				break;
			case Spire.Presentation.ShapeType.CalloutWedgeRectangle:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(61);
				break;
			case Spire.Presentation.ShapeType.CalloutWedgeRoundRectangle:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(62);
				break;
			case Spire.Presentation.ShapeType.CalloutWedgeEllipse:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(63);
				break;
			case Spire.Presentation.ShapeType.Wave:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(64);
				break;
			case Spire.Presentation.ShapeType.FoldedCorner:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(65);
				break;
			case Spire.Presentation.ShapeType.LeftArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(66);
				break;
			case Spire.Presentation.ShapeType.DownArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(67);
				break;
			case Spire.Presentation.ShapeType.UpArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(68);
				break;
			case Spire.Presentation.ShapeType.LeftRightArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(69);
				break;
			case Spire.Presentation.ShapeType.UpDownArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(70);
				break;
			case Spire.Presentation.ShapeType.IrregularSeal1:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(71);
				break;
			case Spire.Presentation.ShapeType.IrregularSeal2:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(72);
				break;
			case Spire.Presentation.ShapeType.LightningBolt:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(73);
				break;
			case Spire.Presentation.ShapeType.CalloutLeftArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(77);
				break;
			case Spire.Presentation.ShapeType.CalloutRightArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(78);
				break;
			case Spire.Presentation.ShapeType.CalloutUpArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(79);
				break;
			case Spire.Presentation.ShapeType.CalloutDownArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(80);
				break;
			case Spire.Presentation.ShapeType.CalloutLeftRightArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(81);
				break;
			case Spire.Presentation.ShapeType.CalloutUpDownArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(82);
				break;
			case Spire.Presentation.ShapeType.Bevel:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(84);
				break;
			case Spire.Presentation.ShapeType.LeftBracket:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(85);
				break;
			case Spire.Presentation.ShapeType.RightBracket:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(86);
				break;
			case Spire.Presentation.ShapeType.LeftBrace:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(87);
				break;
			case Spire.Presentation.ShapeType.RightBrace:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(88);
				break;
			case Spire.Presentation.ShapeType.TwentyFourPointedStar:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(92);
				break;
			case Spire.Presentation.ShapeType.NotchedRightArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(94);
				break;
			case Spire.Presentation.ShapeType.BlockArc:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(95);
				break;
			case Spire.Presentation.ShapeType.SmileyFace:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(96);
				break;
			case Spire.Presentation.ShapeType.VerticalScroll:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(97);
				break;
			case Spire.Presentation.ShapeType.HorizontalScroll:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(98);
				break;
			case Spire.Presentation.ShapeType.CurvedRightArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(102);
				break;
			case Spire.Presentation.ShapeType.CurvedLeftArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(103);
				break;
			case Spire.Presentation.ShapeType.CurvedUpArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(104);
				break;
			case Spire.Presentation.ShapeType.CurvedDownArrow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(105);
				break;
			case Spire.Presentation.ShapeType.CalloutCloud:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(106);
				break;
			case Spire.Presentation.ShapeType.EllipseRibbon:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(107);
				break;
			case Spire.Presentation.ShapeType.EllipseRibbon2:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(108);
				break;
			case Spire.Presentation.ShapeType.ProcessFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(109);
				break;
			case Spire.Presentation.ShapeType.DecisionFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(110);
				break;
			case Spire.Presentation.ShapeType.InputOutputFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(111);
				break;
			case Spire.Presentation.ShapeType.PredefinedProcessFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(112);
				break;
			case Spire.Presentation.ShapeType.InternalStorageFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(113);
				break;
			case Spire.Presentation.ShapeType.DocumentFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(114);
				break;
			case Spire.Presentation.ShapeType.MultiDocumentFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(115);
				break;
			case Spire.Presentation.ShapeType.TerminatorFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(116);
				break;
			case Spire.Presentation.ShapeType.PreparationFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(117);
				break;
			case Spire.Presentation.ShapeType.ManualInputFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(118);
				break;
			case Spire.Presentation.ShapeType.ManualOperationFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(119);
				break;
			case Spire.Presentation.ShapeType.ConnectorFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(120);
				break;
			case Spire.Presentation.ShapeType.PunchedCardFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(121);
				break;
			case Spire.Presentation.ShapeType.PunchedTapeFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(122);
				break;
			case Spire.Presentation.ShapeType.SummingJunctionFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(123);
				break;
			case Spire.Presentation.ShapeType.OrFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(124);
				break;
			case Spire.Presentation.ShapeType.CollateFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(125);
				break;
			case Spire.Presentation.ShapeType.SortFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(126);
				break;
			case Spire.Presentation.ShapeType.ExtractFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(127);
				break;
			case Spire.Presentation.ShapeType.MergeFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(128);
				break;
			case Spire.Presentation.ShapeType.OnlineStorageFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(130);
				break;
			case Spire.Presentation.ShapeType.MagneticTapeFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(131);
				break;
			case Spire.Presentation.ShapeType.MagneticDiskFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(132);
				break;
			case Spire.Presentation.ShapeType.MagneticDrumFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(133);
				break;
			case Spire.Presentation.ShapeType.DisplayFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(134);
				break;
			case Spire.Presentation.ShapeType.DelayFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(135);
				break;
			case Spire.Presentation.ShapeType.AlternateProcessFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(176);
				break;
			case Spire.Presentation.ShapeType.OffPageConnectorFlow:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(177);
				break;
			case Spire.Presentation.ShapeType.Sun:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(183);
				break;
			case Spire.Presentation.ShapeType.Moon:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(184);
				break;
			case Spire.Presentation.ShapeType.BracketPair:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(185);
				break;
			case Spire.Presentation.ShapeType.BracePair:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(186);
				break;
			case Spire.Presentation.ShapeType.FourPointedStar:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(187);
				break;
			case Spire.Presentation.ShapeType.DoubleWave:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(188);
				break;
			case Spire.Presentation.ShapeType.HomeButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(190);
				break;
			case Spire.Presentation.ShapeType.HelpButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(191);
				break;
			case Spire.Presentation.ShapeType.InformationButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(192);
				break;
			case Spire.Presentation.ShapeType.ForwardOrNextButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(193);
				break;
			case Spire.Presentation.ShapeType.BackOrPreviousButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(194);
				break;
			case Spire.Presentation.ShapeType.EndButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(195);
				break;
			case Spire.Presentation.ShapeType.BeginningButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(196);
				break;
			case Spire.Presentation.ShapeType.ReturnButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(197);
				break;
			case Spire.Presentation.ShapeType.DocumentButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(198);
				break;
			case Spire.Presentation.ShapeType.SoundButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(199);
				break;
			case Spire.Presentation.ShapeType.MovieButton:
				shape.GetGeometry().GetPreset().GetFirstPath().SetShapeType(200);
				break;
			// Types reaching here leave the preset path code unchanged.
			default:
				break;
		}

		shape.SetHidden(textShape.IsHidden);

		// A vertically flipped shape has 180 subtracted from its rotation; the rotation is
		// truncated to int first. Example: 30.9 flipped gives 30 - 180 = -150, unflipped gives 30.
		// Horizontal flips are not read.
		if (textShape.FlipInfo != null && textShape.FlipInfo.IsFlippedVertically())
		{
			shape.SetRotation((int)textShape.Rotation - 180);
		}
		else
		{
			shape.SetRotation((int)textShape.Rotation);
		}

		shape.SetAlternativeText(textShape.AlternativeText);

		// Maps the fill kind; any fill kind not listed, UnDefined among them, becomes
		// NotSupported, which the later style and background steps may replace.
		switch (textShape.Fill.FillType)
		{
			case Spire.Presentation.Drawing.FillFormatType.None:
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NoFill);
				break;
			case Spire.Presentation.Drawing.FillFormatType.Solid:
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
				break;
			case Spire.Presentation.Drawing.FillFormatType.Gradient:
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Gradient);
				break;
			case Spire.Presentation.Drawing.FillFormatType.Pattern:
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Pattern);
				break;
			case Spire.Presentation.Drawing.FillFormatType.Picture:
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Picture);
				break;
			default:
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.NotSupported);
				break;
		}

		// For gradients the style maps one to one onto the gradient kind, with None becoming
		// Linear and unlisted styles Other, then the stops are copied into a ColorBlend.
		if (textShape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
		{
			switch (textShape.Fill.Gradient.GradientStyle)
			{
				case Spire.Presentation.Drawing.GradientStyle.None:
					shape.GetFill().SetGradientKind(FillKind.Linear);
					break;
				case Spire.Presentation.Drawing.GradientStyle.FromCorner1:
					shape.GetFill().SetGradientKind(FillKind.FromCorner1);
					break;
				case Spire.Presentation.Drawing.GradientStyle.FromCorner2:
					shape.GetFill().SetGradientKind(FillKind.FromCorner2);
					break;
				case Spire.Presentation.Drawing.GradientStyle.FromCorner3:
					shape.GetFill().SetGradientKind(FillKind.FromCorner3);
					break;
				case Spire.Presentation.Drawing.GradientStyle.FromCorner4:
					shape.GetFill().SetGradientKind(FillKind.FromCorner4);
					break;
				case Spire.Presentation.Drawing.GradientStyle.FromCenter:
					shape.GetFill().SetGradientKind(FillKind.FromCenter);
					break;
				default:
					shape.GetFill().SetGradientKind(FillKind.Other);
					break;
			}

			// ColorBlend(count) allocates Colors and Positions arrays of that length, so stop m
			// fills slot m. With zero stops the blend is never passed to the fill.
			ColorBlend cb = new ColorBlend(textShape.Fill.Gradient.GradientStops.Count);
			if (textShape.Fill.Gradient.GradientStops.Count > 0)
			{
				for (int m = 0; m < textShape.Fill.Gradient.GradientStops.Count; m++)
				{
					Spire.Presentation.Drawing.GradientStop gsStop = textShape.Fill.Gradient.GradientStops[m];
					// A stop whose colour name equals Color.Empty's name leaves its slot at the
					// array default, which is Color.Empty.
					if (gsStop.Color.Color.Name != Color.Empty.Name)
					{
						cb.Colors[m] = gsStop.Color.Color;
					}
					// Positions are copied for every stop, including those whose colour was
					// skipped.
					cb.Positions[m] = gsStop.Position;
				}
				shape.GetFill().SetBlendColors(cb);
			}
		}

		// Solid fill sets the foreground colour only when that colour is not empty by name; an
		// empty colour leaves the fill type Solid from the mapping above with no colour set.
		if (textShape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
		{
			if (textShape.Fill.SolidColor.Color.Name != Color.Empty.Name)
			{
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
				shape.GetFill().SetForeColor(textShape.Fill.SolidColor.Color);
			}
		}

		// Pattern fills copy background and foreground colours and map the pattern type by name;
		// unlisted types become None.
		if (textShape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Pattern)
		{
			shape.GetFill().SetBackColor(textShape.Fill.Pattern.BackgroundColor.Color);
			shape.GetFill().SetForeColor(textShape.Fill.Pattern.ForegroundColor.Color);

			switch (textShape.Fill.Pattern.PatternType)
			{
				case Spire.Presentation.Drawing.PatternFillType.Percent05:
					shape.GetFill().SetPattern(FillCode.Percent05);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent10:
					shape.GetFill().SetPattern(FillCode.Percent10);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent20:
					shape.GetFill().SetPattern(FillCode.Percent20);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent25:
					shape.GetFill().SetPattern(FillCode.Percent25);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent30:
					shape.GetFill().SetPattern(FillCode.Percent30);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent40:
					shape.GetFill().SetPattern(FillCode.Percent40);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent50:
					shape.GetFill().SetPattern(FillCode.Percent50);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent60:
					shape.GetFill().SetPattern(FillCode.Percent60);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent70:
					shape.GetFill().SetPattern(FillCode.Percent70);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent75:
					shape.GetFill().SetPattern(FillCode.Percent75);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent80:
					shape.GetFill().SetPattern(FillCode.Percent80);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Percent90:
					shape.GetFill().SetPattern(FillCode.Percent90);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DarkHorizontal:
					shape.GetFill().SetPattern(FillCode.DarkHorizontal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DarkVertical:
					shape.GetFill().SetPattern(FillCode.DarkVertical);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DarkDownwardDiagonal:
					shape.GetFill().SetPattern(FillCode.DarkDownwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DarkUpwardDiagonal:
					shape.GetFill().SetPattern(FillCode.DarkUpwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.SmallCheckerBoard:
					shape.GetFill().SetPattern(FillCode.SmallCheckerBoard);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Trellis:
					shape.GetFill().SetPattern(FillCode.Trellis);
					break;
				case Spire.Presentation.Drawing.PatternFillType.LightHorizontal:
					shape.GetFill().SetPattern(FillCode.LightHorizontal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.LightVertical:
					shape.GetFill().SetPattern(FillCode.LightVertical);
					break;
				case Spire.Presentation.Drawing.PatternFillType.LightDownwardDiagonal:
					shape.GetFill().SetPattern(FillCode.LightDownwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.LightUpwardDiagonal:
					shape.GetFill().SetPattern(FillCode.LightUpwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.SmallGrid:
					shape.GetFill().SetPattern(FillCode.SmallGrid);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DottedDiamond:
					shape.GetFill().SetPattern(FillCode.DottedDiamond);
					break;
				case Spire.Presentation.Drawing.PatternFillType.WideDownwardDiagonal:
					shape.GetFill().SetPattern(FillCode.WideDownwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.WideUpwardDiagonal:
					shape.GetFill().SetPattern(FillCode.WideUpwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DashedUpwardDiagonal:
					shape.GetFill().SetPattern(FillCode.DashedUpwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DashedDownwardDiagonal:
					shape.GetFill().SetPattern(FillCode.DashedDownwardDiagonal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.NarrowVertical:
					shape.GetFill().SetPattern(FillCode.NarrowVertical);
					break;
				case Spire.Presentation.Drawing.PatternFillType.NarrowHorizontal:
					shape.GetFill().SetPattern(FillCode.NarrowHorizontal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DashedVertical:
					shape.GetFill().SetPattern(FillCode.DashedVertical);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DashedHorizontal:
					shape.GetFill().SetPattern(FillCode.DashedHorizontal);
					break;
				case Spire.Presentation.Drawing.PatternFillType.LargeConfetti:
					shape.GetFill().SetPattern(FillCode.LargeConfetti);
					break;
				case Spire.Presentation.Drawing.PatternFillType.LargeGrid:
					shape.GetFill().SetPattern(FillCode.LargeGrid);
					break;
				case Spire.Presentation.Drawing.PatternFillType.HorizontalBrick:
					shape.GetFill().SetPattern(FillCode.HorizontalBrick);
					break;
				case Spire.Presentation.Drawing.PatternFillType.LargeCheckerBoard:
					shape.GetFill().SetPattern(FillCode.LargeCheckerBoard);
					break;
				case Spire.Presentation.Drawing.PatternFillType.SmallConfetti:
					shape.GetFill().SetPattern(FillCode.SmallConfetti);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Zigzag:
					shape.GetFill().SetPattern(FillCode.Zigzag);
					break;
				case Spire.Presentation.Drawing.PatternFillType.SolidDiamond:
					shape.GetFill().SetPattern(FillCode.SolidDiamond);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DiagonalBrick:
					shape.GetFill().SetPattern(FillCode.DiagonalBrick);
					break;
				case Spire.Presentation.Drawing.PatternFillType.OutlinedDiamond:
					shape.GetFill().SetPattern(FillCode.OutlinedDiamond);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Plaid:
					shape.GetFill().SetPattern(FillCode.Plaid);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Sphere:
					shape.GetFill().SetPattern(FillCode.Sphere);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Weave:
					shape.GetFill().SetPattern(FillCode.Weave);
					break;
				case Spire.Presentation.Drawing.PatternFillType.DottedGrid:
					shape.GetFill().SetPattern(FillCode.DottedGrid);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Divot:
					shape.GetFill().SetPattern(FillCode.Divot);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Shingle:
					shape.GetFill().SetPattern(FillCode.Shingle);
					break;
				case Spire.Presentation.Drawing.PatternFillType.Wave:
					shape.GetFill().SetPattern(FillCode.Wave);
					break;
				default:
					shape.GetFill().SetPattern(FillCode.None);
					break;
			}
		}

		// Shapes other than None and Rectangle may take colours from the shape style when no
		// explicit line or fill was given.
		if (textShape.ShapeType != Spire.Presentation.ShapeType.None && textShape.ShapeType != Spire.Presentation.ShapeType.Rectangle)
		{
			// Any type whose enum name contains "Arrow", for example CurvedLeftArrow or
			// CalloutUpArrow, gets a visible outline in the style's line colour and a Solid fill
			// type, even if another fill type was mapped above; the fill colour itself is not
			// changed here.
			if (textShape.ShapeType.ToString().Contains("Arrow") && textShape.ShapeStyle != null)
			{
				shape.GetLine().SetVisible(true);
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
				shape.GetLine().SetColor(textShape.ShapeStyle.LineColor.Color);
			}

			// Brackets and braces are left unfilled; other shapes with an undefined fill get a
			// solid fill in the style's fill colour.
			if (textShape.ShapeType != Spire.Presentation.ShapeType.BracePair
				&& textShape.ShapeType != Spire.Presentation.ShapeType.BracketPair
				&& textShape.ShapeType != Spire.Presentation.ShapeType.LeftBrace
				&& textShape.ShapeType != Spire.Presentation.ShapeType.LeftBracket
				&& textShape.ShapeType != Spire.Presentation.ShapeType.RightBrace
				&& textShape.ShapeType != Spire.Presentation.ShapeType.RightBracket
				&& textShape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.UnDefined
				&& textShape.ShapeStyle != null)
			{
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
				shape.GetFill().SetForeColor(textShape.ShapeStyle.FillColor.Color);
			}
		}

		// A picture fill is copied as a new Bitmap built from the embedded image, wrapped in an
		// ImagePart and registered with the locator; the index returned by AddImage is what the
		// fill refers to. A picture fill without an embedded image keeps only its fill type.
		if (textShape.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Picture)
		{
			Spire.Presentation.Drawing.IImageData fillimage = textShape.Fill.PictureFill.Picture.EmbedImage;
			if (fillimage != null)
			{
				Bitmap spireImage = new Bitmap(fillimage.Image);

				ImagePart pInfoItem = new ImagePart(locator, spireImage);

				int index = locator.ColorSchemeAccess().AddImage(pInfoItem);
				shape.GetFill().SetPictureIndex(index);
			}
		}

		// Applies the outline inherited from the layout or master placeholder. The shape's own
		// line is applied right after; it always sets width and has default branches for dash
		// style and end types, so from this block only visibility, colour, style, end lengths,
		// join and end widths can survive, and only where the own line leaves them unchanged.
		if (placeholderLine != null)
		{
			// Solid makes the line visible with its colour; gradient makes it visible without a
			// colour; other fills change neither.
			if (placeholderLine.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
			{
				shape.GetLine().SetVisible(true);
				shape.GetLine().SetColor(placeholderLine.SolidFillColor.Color);
			}
			if (placeholderLine.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
			{
				shape.GetLine().SetVisible(true);
			}

			// None and Single both map to Single; styles not listed leave the line style
			// unchanged.
			switch (placeholderLine.Style)
			{
				case Spire.Presentation.TextLineStyle.None:
				case Spire.Presentation.TextLineStyle.Single:
					shape.GetLine().SetStyle(LineStyleValue.Single);
					break;
				case Spire.Presentation.TextLineStyle.ThinThin:
					shape.GetLine().SetStyle(LineStyleValue.ThinThin);
					break;
				case Spire.Presentation.TextLineStyle.ThinThick:
					shape.GetLine().SetStyle(LineStyleValue.ThinThick);
					break;
				case Spire.Presentation.TextLineStyle.ThickThin:
					shape.GetLine().SetStyle(LineStyleValue.ThickThin);
					break;
				case Spire.Presentation.TextLineStyle.ThickBetweenThin:
					shape.GetLine().SetStyle(LineStyleValue.ThickBetweenThin);
					break;
			}

			// A NaN width falls back to 2; any other width is passed through as is.
			shape.GetLine().SetWidth(double.IsNaN(placeholderLine.Width) ? 2d : placeholderLine.Width);

			// Custom dashes become plain Dash; any dash style not listed, None included, becomes
			// Solid.
			switch (placeholderLine.DashStyle)
			{
				case Spire.Presentation.LineDashStyleType.Dot:
					shape.GetLine().SetDashStyle(DashPatternKind.Dot);
					break;
				case Spire.Presentation.LineDashStyleType.Dash:
				case Spire.Presentation.LineDashStyleType.Custom:
					shape.GetLine().SetDashStyle(DashPatternKind.Dash);
					break;
				case Spire.Presentation.LineDashStyleType.LargeDash:
					shape.GetLine().SetDashStyle(DashPatternKind.LargeDash);
					break;
				case Spire.Presentation.LineDashStyleType.DashDot:
					shape.GetLine().SetDashStyle(DashPatternKind.DashDot);
					break;
				case Spire.Presentation.LineDashStyleType.LargeDashDot:
					shape.GetLine().SetDashStyle(DashPatternKind.LargeDashDot);
					break;
				case Spire.Presentation.LineDashStyleType.LargeDashDotDot:
					shape.GetLine().SetDashStyle(DashPatternKind.LargeDashDotDot);
					break;
				case Spire.Presentation.LineDashStyleType.SystemDash:
					shape.GetLine().SetDashStyle(DashPatternKind.SystemDash);
					break;
				case Spire.Presentation.LineDashStyleType.SystemDashDot:
					shape.GetLine().SetDashStyle(DashPatternKind.SystemDashDot);
					break;
				default:
					shape.GetLine().SetDashStyle(DashPatternKind.Solid);
					break;
			}

			// A None length is treated as Short.
			switch (placeholderLine.LineBeginLength)
			{
				case Spire.Presentation.LineEndLength.None:
				case Spire.Presentation.LineEndLength.Short:
					shape.GetLine().SetBeginLength(LineEndLengthKind.Short);
					break;
				case Spire.Presentation.LineEndLength.Medium:
					shape.GetLine().SetBeginLength(LineEndLengthKind.Medium);
					break;
				case Spire.Presentation.LineEndLength.Long:
					shape.GetLine().SetBeginLength(LineEndLengthKind.Long);
					break;
			}

			// A None join is treated as Bevel.
			switch (placeholderLine.JoinStyle)
			{
				case Spire.Presentation.LineJoinType.None:
				case Spire.Presentation.LineJoinType.Bevel:
					shape.GetLine().SetJoin(LineJoinKind.Bevel);
					break;
				case Spire.Presentation.LineJoinType.Miter:
					shape.GetLine().SetJoin(LineJoinKind.Miter);
					break;
				case Spire.Presentation.LineJoinType.Round:
					shape.GetLine().SetJoin(LineJoinKind.Round);
					break;
			}

			// NoEnd maps to Open; every type not listed becomes None.
			switch (placeholderLine.LineBeginType)
			{
				case Spire.Presentation.LineEndType.TriangleArrowHead:
					shape.GetLine().SetBeginType(LineEndKind.Triangle);
					break;
				case Spire.Presentation.LineEndType.StealthArrow:
					shape.GetLine().SetBeginType(LineEndKind.Stealth);
					break;
				case Spire.Presentation.LineEndType.Diamond:
					shape.GetLine().SetBeginType(LineEndKind.Diamond);
					break;
				case Spire.Presentation.LineEndType.Oval:
					shape.GetLine().SetBeginType(LineEndKind.Oval);
					break;
				case Spire.Presentation.LineEndType.NoEnd:
					shape.GetLine().SetBeginType(LineEndKind.Open);
					break;
				default:
					shape.GetLine().SetBeginType(LineEndKind.None);
					break;
			}

			// A None width is treated as Narrow.
			switch (placeholderLine.LineBeginWidth)
			{
				case Spire.Presentation.LineEndWidth.None:
				case Spire.Presentation.LineEndWidth.Narrow:
					shape.GetLine().SetBeginWidth(LineEndWidthKind.Narrow);
					break;
				case Spire.Presentation.LineEndWidth.Medium:
					shape.GetLine().SetBeginWidth(LineEndWidthKind.Medium);
					break;
				case Spire.Presentation.LineEndWidth.Wide:
					shape.GetLine().SetBeginWidth(LineEndWidthKind.Wide);
					break;
			}

			// The end side uses the same length, type and width mappings as the begin side.
			switch (placeholderLine.LineEndLength)
			{
				case Spire.Presentation.LineEndLength.None:
				case Spire.Presentation.LineEndLength.Short:
					shape.GetLine().SetEndLength(LineEndLengthKind.Short);
					break;
				case Spire.Presentation.LineEndLength.Medium:
					shape.GetLine().SetEndLength(LineEndLengthKind.Medium);
					break;
				case Spire.Presentation.LineEndLength.Long:
					shape.GetLine().SetEndLength(LineEndLengthKind.Long);
					break;
			}

			switch (placeholderLine.LineEndType)
			{
				case Spire.Presentation.LineEndType.TriangleArrowHead:
					shape.GetLine().SetEndType(LineEndKind.Triangle);
					break;
				case Spire.Presentation.LineEndType.StealthArrow:
					shape.GetLine().SetEndType(LineEndKind.Stealth);
					break;
				case Spire.Presentation.LineEndType.Diamond:
					shape.GetLine().SetEndType(LineEndKind.Diamond);
					break;
				case Spire.Presentation.LineEndType.Oval:
					shape.GetLine().SetEndType(LineEndKind.Oval);
					break;
				case Spire.Presentation.LineEndType.NoEnd:
					shape.GetLine().SetEndType(LineEndKind.Open);
					break;
				default:
					shape.GetLine().SetEndType(LineEndKind.None);
					break;
			}

			switch (placeholderLine.LineEndWidth)
			{
				case Spire.Presentation.LineEndWidth.None:
				case Spire.Presentation.LineEndWidth.Narrow:
					shape.GetLine().SetEndWidth(LineEndWidthKind.Narrow);
					break;
				case Spire.Presentation.LineEndWidth.Medium:
					shape.GetLine().SetEndWidth(LineEndWidthKind.Medium);
					break;
				case Spire.Presentation.LineEndWidth.Wide:
					shape.GetLine().SetEndWidth(LineEndWidthKind.Wide);
					break;
			}
		}

		// The shape's own outline, applied after the placeholder one with the same mappings so
		// that it overrides it.
		if (textShape.Line.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
		{
			shape.GetLine().SetVisible(true);
			shape.GetLine().SetColor(textShape.Line.SolidFillColor.Color);
		}
		if (textShape.Line.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
		{
			shape.GetLine().SetVisible(true);
		}

		switch (textShape.Line.Style)
		{
			case Spire.Presentation.TextLineStyle.None:
			case Spire.Presentation.TextLineStyle.Single:
				shape.GetLine().SetStyle(LineStyleValue.Single);
				break;
			case Spire.Presentation.TextLineStyle.ThinThin:
				shape.GetLine().SetStyle(LineStyleValue.ThinThin);
				break;
			case Spire.Presentation.TextLineStyle.ThinThick:
				shape.GetLine().SetStyle(LineStyleValue.ThinThick);
				break;
			case Spire.Presentation.TextLineStyle.ThickThin:
				shape.GetLine().SetStyle(LineStyleValue.ThickThin);
				break;
			case Spire.Presentation.TextLineStyle.ThickBetweenThin:
				shape.GetLine().SetStyle(LineStyleValue.ThickBetweenThin);
				break;
		}

		// Width is always overwritten here, with NaN again giving 2, so the placeholder width
		// never reaches the output.
		shape.GetLine().SetWidth(double.IsNaN(textShape.Line.Width) ? 2d : textShape.Line.Width);

		// Dash style is always overwritten too, because unlisted styles fall to Solid.
		switch (textShape.Line.DashStyle)
		{
			case Spire.Presentation.LineDashStyleType.Dot:
				shape.GetLine().SetDashStyle(DashPatternKind.Dot);
				break;
			case Spire.Presentation.LineDashStyleType.Dash:
			case Spire.Presentation.LineDashStyleType.Custom:
				shape.GetLine().SetDashStyle(DashPatternKind.Dash);
				break;
			case Spire.Presentation.LineDashStyleType.LargeDash:
				shape.GetLine().SetDashStyle(DashPatternKind.LargeDash);
				break;
			case Spire.Presentation.LineDashStyleType.DashDot:
				shape.GetLine().SetDashStyle(DashPatternKind.DashDot);
				break;
			case Spire.Presentation.LineDashStyleType.LargeDashDot:
				shape.GetLine().SetDashStyle(DashPatternKind.LargeDashDot);
				break;
			case Spire.Presentation.LineDashStyleType.LargeDashDotDot:
				shape.GetLine().SetDashStyle(DashPatternKind.LargeDashDotDot);
				break;
			case Spire.Presentation.LineDashStyleType.SystemDash:
				shape.GetLine().SetDashStyle(DashPatternKind.SystemDash);
				break;
			case Spire.Presentation.LineDashStyleType.SystemDashDot:
				shape.GetLine().SetDashStyle(DashPatternKind.SystemDashDot);
				break;
			default:
				shape.GetLine().SetDashStyle(DashPatternKind.Solid);
				break;
		}

		// A line with a dash style other than None whose FillFormat fill is UnDefined is made
		// visible in the shape style's line colour, replacing any colour inherited from the
		// placeholder line.
		if (textShape.Line.DashStyle != Spire.Presentation.LineDashStyleType.None
			&& textShape.Line.FillFormat.FillType == Spire.Presentation.Drawing.FillFormatType.UnDefined
			&& textShape.ShapeStyle != null)
		{
			shape.GetLine().SetVisible(true);
			shape.GetLine().SetColor(textShape.ShapeStyle.LineColor.Color);
		}

		switch (textShape.Line.LineBeginLength)
		{
			case Spire.Presentation.LineEndLength.None:
			case Spire.Presentation.LineEndLength.Short:
				shape.GetLine().SetBeginLength(LineEndLengthKind.Short);
				break;
			case Spire.Presentation.LineEndLength.Medium:
				shape.GetLine().SetBeginLength(LineEndLengthKind.Medium);
				break;
			case Spire.Presentation.LineEndLength.Long:
				shape.GetLine().SetBeginLength(LineEndLengthKind.Long);
				break;
		}

		switch (textShape.Line.JoinStyle)
		{
			case Spire.Presentation.LineJoinType.None:
			case Spire.Presentation.LineJoinType.Bevel:
				shape.GetLine().SetJoin(LineJoinKind.Bevel);
				break;
			case Spire.Presentation.LineJoinType.Miter:
				shape.GetLine().SetJoin(LineJoinKind.Miter);
				break;
			case Spire.Presentation.LineJoinType.Round:
				shape.GetLine().SetJoin(LineJoinKind.Round);
				break;
		}

		// Begin and end types always overwrite the placeholder's, since their default branch
		// writes None.
		switch (textShape.Line.LineBeginType)
		{
			case Spire.Presentation.LineEndType.TriangleArrowHead:
				shape.GetLine().SetBeginType(LineEndKind.Triangle);
				break;
			case Spire.Presentation.LineEndType.StealthArrow:
				shape.GetLine().SetBeginType(LineEndKind.Stealth);
				break;
			case Spire.Presentation.LineEndType.Diamond:
				shape.GetLine().SetBeginType(LineEndKind.Diamond);
				break;
			case Spire.Presentation.LineEndType.Oval:
				shape.GetLine().SetBeginType(LineEndKind.Oval);
				break;
			case Spire.Presentation.LineEndType.NoEnd:
				shape.GetLine().SetBeginType(LineEndKind.Open);
				break;
			default:
				shape.GetLine().SetBeginType(LineEndKind.None);
				break;
		}

		switch (textShape.Line.LineBeginWidth)
		{
			case Spire.Presentation.LineEndWidth.None:
			case Spire.Presentation.LineEndWidth.Narrow:
				shape.GetLine().SetBeginWidth(LineEndWidthKind.Narrow);
				break;
			case Spire.Presentation.LineEndWidth.Medium:
				shape.GetLine().SetBeginWidth(LineEndWidthKind.Medium);
				break;
			case Spire.Presentation.LineEndWidth.Wide:
				shape.GetLine().SetBeginWidth(LineEndWidthKind.Wide);
				break;
		}

		switch (textShape.Line.LineEndLength)
		{
			case Spire.Presentation.LineEndLength.None:
			case Spire.Presentation.LineEndLength.Short:
				shape.GetLine().SetEndLength(LineEndLengthKind.Short);
				break;
			case Spire.Presentation.LineEndLength.Medium:
				shape.GetLine().SetEndLength(LineEndLengthKind.Medium);
				break;
			case Spire.Presentation.LineEndLength.Long:
				shape.GetLine().SetEndLength(LineEndLengthKind.Long);
				break;
		}

		switch (textShape.Line.LineEndType)
		{
			case Spire.Presentation.LineEndType.TriangleArrowHead:
				shape.GetLine().SetEndType(LineEndKind.Triangle);
				break;
			case Spire.Presentation.LineEndType.StealthArrow:
				shape.GetLine().SetEndType(LineEndKind.Stealth);
				break;
			case Spire.Presentation.LineEndType.Diamond:
				shape.GetLine().SetEndType(LineEndKind.Diamond);
				break;
			case Spire.Presentation.LineEndType.Oval:
				shape.GetLine().SetEndType(LineEndKind.Oval);
				break;
			case Spire.Presentation.LineEndType.NoEnd:
				shape.GetLine().SetEndType(LineEndKind.Open);
				break;
			default:
				shape.GetLine().SetEndType(LineEndKind.None);
				break;
		}

		switch (textShape.Line.LineEndWidth)
		{
			case Spire.Presentation.LineEndWidth.None:
			case Spire.Presentation.LineEndWidth.Narrow:
				shape.GetLine().SetEndWidth(LineEndWidthKind.Narrow);
				break;
			case Spire.Presentation.LineEndWidth.Medium:
				shape.GetLine().SetEndWidth(LineEndWidthKind.Medium);
				break;
			case Spire.Presentation.LineEndWidth.Wide:
				shape.GetLine().SetEndWidth(LineEndWidthKind.Wide);
				break;
		}

		// A shape that uses the background fill copies the slide background. A solid background
		// sets colour and fill type; a gradient sets only the gradient kind and blend, so the fill
		// type stays whatever earlier steps chose. Other background fills change nothing.
		if (textShape.UsesBackgroundFill())
		{
			if (textShape.Parent.SlideBackground.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
			{
				shape.GetFill().SetForeColor(textShape.Parent.SlideBackground.Fill.SolidColor.Color);
				shape.GetFill().SetFillType(Spire.Presentation.Converter.Entity.FillType.Solid);
			}
			else if (textShape.Parent.SlideBackground.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Gradient)
			{
				switch (textShape.Parent.SlideBackground.Fill.Gradient.GradientStyle)
				{
					case Spire.Presentation.Drawing.GradientStyle.None:
						shape.GetFill().SetGradientKind(FillKind.Linear);
						break;
					case Spire.Presentation.Drawing.GradientStyle.FromCorner1:
						shape.GetFill().SetGradientKind(FillKind.FromCorner1);
						break;
					case Spire.Presentation.Drawing.GradientStyle.FromCorner2:
						shape.GetFill().SetGradientKind(FillKind.FromCorner2);
						break;
					case Spire.Presentation.Drawing.GradientStyle.FromCorner3:
						shape.GetFill().SetGradientKind(FillKind.FromCorner3);
						break;
					case Spire.Presentation.Drawing.GradientStyle.FromCorner4:
						shape.GetFill().SetGradientKind(FillKind.FromCorner4);
						break;
					case Spire.Presentation.Drawing.GradientStyle.FromCenter:
						shape.GetFill().SetGradientKind(FillKind.FromCenter);
						break;
					default:
						shape.GetFill().SetGradientKind(FillKind.Other);
						break;
				}

				// Same stop copy as the shape gradient: empty-named colours stay Color.Empty and
				// zero stops skip the blend.
				ColorBlend cb1 = new ColorBlend(textShape.Parent.SlideBackground.Fill.Gradient.GradientStops.Count);
				if (textShape.Parent.SlideBackground.Fill.Gradient.GradientStops.Count > 0)
				{
					for (int n = 0; n < textShape.Parent.SlideBackground.Fill.Gradient.GradientStops.Count; n++)
					{
						Spire.Presentation.Drawing.GradientStop gsStop1 = textShape.Parent.SlideBackground.Fill.Gradient.GradientStops[n];
						if (gsStop1.Color.Color.Name != Color.Empty.Name)
						{
							cb1.Colors[n] = gsStop1.Color.Color;
						}
						cb1.Positions[n] = gsStop1.Position;
					}
					shape.GetFill().SetBlendColors(cb1);
				}
			}
		}

		// A Null tri-state leaves rotate-with-shape at its existing value.
		if (textShape.Fill.RotateWithShape != Spire.Presentation.TriState.Null)
		{
			shape.GetFill().SetRotateWithShape(textShape.Fill.RotateWithShape == Spire.Presentation.TriState.True);
		}

		// Shapes without text end here with geometry, fill and outline already written and the
		// text body left as created.
		if (textShape.GetTextFrame() == null || textShape.GetTextFrame().Paragraphs.Count <= 0)
			return;

		// Builds one paragraph format per source paragraph, with its bullet, text, spacing, runs
		// and alignment.
		for (int o = 0; o < textShape.GetTextFrame().Paragraphs.Count; o++)
		{
			Spire.Presentation.TextParagraph paragraph = textShape.GetTextFrame().Paragraphs[o];
			BulletFormat4 lvl;
			// Paragraph 0 fills the format item that already exists; the others are new and are
			// appended at the end of each iteration.
			if (o == 0)
			{
				lvl = paragraphFormats.GetItem(0);
			}
			else
			{
				lvl = new BulletFormat4();
			}
			lvl.SetHasBullet(paragraph.HasBullet);

			// Bullet settings are copied only for paragraphs with a bullet; for the rest only
			// HasBullet false is recorded, though the run loop below may still set the bullet
			// colour, size and font index on the format.
			if (paragraph.HasBullet)
			{
				lvl.SetBulletChar(paragraph.BulletChar);
				// A custom bullet colour is resolved by its colour type: known colours through a
				// ColorFormat built without a slide, RGB directly, scheme colours through the
				// slide's scheme. Other types set no colour.
				if (paragraph.CustomBulletColor)
				{
					switch (paragraph.BulletColor.ColorType)
					{
						case Spire.Presentation.Drawing.ColorType.KnownColor:
							lvl.SetBulletColor(new Spire.Presentation.Drawing.ColorFormat((Spire.Presentation.IActiveSlide)null, paragraph.BulletColor.KnownColor).Color);
							break;
						case Spire.Presentation.Drawing.ColorType.RGB:
							lvl.SetBulletColor(paragraph.BulletColor.Color);
							break;
						case Spire.Presentation.Drawing.ColorType.Scheme:
							lvl.SetBulletColor(slide.ResolveSchemeColor(paragraph.BulletColor.SchemeColor).Color);
							break;
						default:
							break;
					}
				}
				else
				{
					// Without a custom colour the bullet first takes the paragraph's solid default
					// character colour; the run loop later replaces it with the run colour.
					if (paragraph.DefaultCharacterProperties.Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
						lvl.SetBulletColor(paragraph.DefaultCharacterProperties.Fill.SolidColor.Color);
				}

				// A custom bullet font is registered in fonts and the font table when not yet
				// present, otherwise its existing index is found by name. Example: with fonts
				// holding keys 0 and 1, a new bullet font is added as key 2 and the bullet font
				// index becomes 2.
				if (paragraph.CustomBulletFont && paragraph.BulletFont != null)
				{
					FontRecord font = new FontRecord();
					Spire.Presentation.TextFont spirePpTxtFonts = paragraph.BulletFont;
					// ContainsValue tests the font object with the default equality comparer,
					// while the lookup below matches by FontName; when no entry has that name, the
					// bullet font index is left unchanged.
					if (!fonts.ContainsValue(spirePpTxtFonts))
					{
						font.SetName(spirePpTxtFonts.FontName);
						font.SetCharSet(spirePpTxtFonts.CharSet);
						font.SetPitch(spirePpTxtFonts.PitchFamily);
						font.SetFamily(spirePpTxtFonts.PitchFamily);

						// The new dictionary key equals the count before the add, and the same
						// number becomes the record's index and the bullet index, so the record
						// appended to the font table next carries the number used as its key.
						fonts.Add(fonts.Count, spirePpTxtFonts);
						((BlockItem)font).SetIndex((short)(fonts.Count - 1));
						lvl.SetBulletFontIndex(fonts.Count - 1);

						// The record is added both to the document font table and, wrapped in a
						// FontReference, to the font scheme.
						locator.Document().GetRoot().GetSettings().GetFontTable().GetEntries().Add(font);
						locator.FontSchemeAccess().AddFont(new FontReference(font));
					}
					else
					{
						foreach (KeyValuePair<int, Spire.Presentation.TextFont> fonttype in fonts)
						{
							if (fonttype.Value.FontName == spirePpTxtFonts.FontName)
							{
								lvl.SetBulletFontIndex(fonttype.Key);
								break;
							}
						}
					}
				}

				// A NaN bullet size keeps the format's current size and marks it as default;
				// otherwise the size is truncated through short, so 87.5 becomes 87.
				lvl.SetBulletSize(float.IsNaN(paragraph.BulletSize) ? lvl.GetBulletSize() : (short)paragraph.BulletSize);
				lvl.SetBulletSizeDefault(float.IsNaN(paragraph.BulletSize));

				// UnDefined and None bullet types leave the bullet kind unchanged; numbered
				// bullets also carry their start number.
				if (paragraph.BulletType != Spire.Presentation.TextBulletType.UnDefined && paragraph.BulletType != Spire.Presentation.TextBulletType.None)
				{
					switch (paragraph.BulletType)
					{
						case Spire.Presentation.TextBulletType.Picture:
							lvl.SetBulletKind(BulletKind.Picture);
							break;
						case Spire.Presentation.TextBulletType.Numbered:
							lvl.SetBulletKind(BulletKind.Numbered);
							lvl.SetStartNumber(paragraph.BulletNumber);
							break;
						case Spire.Presentation.TextBulletType.Symbol:
							lvl.SetBulletKind(BulletKind.Symbol);
							break;
						default:
							break;
					}
				}

				// Numbered styles map by name; a few pairs collapse into one value (both Hindi
				// alpha styles, both Hindi number styles, and the Kanji Korean and simplified
				// Chinese double-byte period styles), and unlisted styles leave the style
				// unchanged.
				if (paragraph.BulletType == Spire.Presentation.TextBulletType.Numbered)
				{
					switch (paragraph.BulletStyle)
					{
						case Spire.Presentation.NumberedBulletStyle.BulletAlphaLCParenBoth:
							lvl.SetBulletStyle(BulletStyleValue.AlphaLCParenBoth);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletAlphaLCParenRight:
							lvl.SetBulletStyle(BulletStyleValue.AlphaLCParenRight);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletAlphaLCPeriod:
							lvl.SetBulletStyle(BulletStyleValue.AlphaLCPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletAlphaUCParenBoth:
							lvl.SetBulletStyle(BulletStyleValue.AlphaUCParenBoth);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletAlphaUCParenRight:
							lvl.SetBulletStyle(BulletStyleValue.AlphaUCParenRight);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletAlphaUCPeriod:
							lvl.SetBulletStyle(BulletStyleValue.AlphaUCPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicAbjadDash:
							lvl.SetBulletStyle(BulletStyleValue.ArabicAbjadDash);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicAlphaDash:
							lvl.SetBulletStyle(BulletStyleValue.ArabicAlphaDash);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicDBPeriod:
							lvl.SetBulletStyle(BulletStyleValue.ArabicDBPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicDBPlain:
							lvl.SetBulletStyle(BulletStyleValue.ArabicDBPlain);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicParenBoth:
							lvl.SetBulletStyle(BulletStyleValue.ArabicParenBoth);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicParenRight:
							lvl.SetBulletStyle(BulletStyleValue.ArabicParenRight);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicPeriod:
							lvl.SetBulletStyle(BulletStyleValue.ArabicPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletArabicPlain:
							lvl.SetBulletStyle(BulletStyleValue.ArabicPlain);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletCircleNumDBPlain:
							lvl.SetBulletStyle(BulletStyleValue.CircleNumDBPlain);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletCircleNumWDBlackPlain:
							lvl.SetBulletStyle(BulletStyleValue.CircleNumWDBlackPlain);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletCircleNumWDWhitePlain:
							lvl.SetBulletStyle(BulletStyleValue.CircleNumWDWhitePlain);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletHebrewAlphaDash:
							lvl.SetBulletStyle(BulletStyleValue.HebrewAlphaDash);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletHindiAlpha1Period:
						case Spire.Presentation.NumberedBulletStyle.BulletHindiAlphaPeriod:
							lvl.SetBulletStyle(BulletStyleValue.HindiAlphaPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletHindiNumParenRight:
						case Spire.Presentation.NumberedBulletStyle.BulletHindiNumPeriod:
							lvl.SetBulletStyle(BulletStyleValue.HindiNumPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletKanjiKoreanPeriod:
						case Spire.Presentation.NumberedBulletStyle.BulletKanjiSimpChinDBPeriod:
							lvl.SetBulletStyle(BulletStyleValue.KanjiKoreanPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletKanjiKoreanPlain:
							lvl.SetBulletStyle(BulletStyleValue.KanjiKoreanPlain);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletRomanLCParenBoth:
							lvl.SetBulletStyle(BulletStyleValue.RomanLCParenBoth);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletRomanLCParenRight:
							lvl.SetBulletStyle(BulletStyleValue.RomanLCParenRight);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletRomanLCPeriod:
							lvl.SetBulletStyle(BulletStyleValue.RomanLCPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletRomanUCParenBoth:
							lvl.SetBulletStyle(BulletStyleValue.RomanUCParenBoth);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletRomanUCParenRight:
							lvl.SetBulletStyle(BulletStyleValue.RomanUCParenRight);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletRomanUCPeriod:
							lvl.SetBulletStyle(BulletStyleValue.RomanUCPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletSimpChinPeriod:
							lvl.SetBulletStyle(BulletStyleValue.SimpChinPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletSimpChinPlain:
							lvl.SetBulletStyle(BulletStyleValue.SimpChinPlain);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletThaiAlphaParenBoth:
							lvl.SetBulletStyle(BulletStyleValue.ThaiAlphaParenBoth);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletThaiAlphaParenRight:
							lvl.SetBulletStyle(BulletStyleValue.ThaiAlphaParenRight);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletThaiAlphaPeriod:
							lvl.SetBulletStyle(BulletStyleValue.ThaiAlphaPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletThaiNumParenBoth:
							lvl.SetBulletStyle(BulletStyleValue.ThaiNumParenBoth);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletThaiNumParenRight:
							lvl.SetBulletStyle(BulletStyleValue.ThaiNumParenRight);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletThaiNumPeriod:
							lvl.SetBulletStyle(BulletStyleValue.ThaiNumPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletTradChinPeriod:
							lvl.SetBulletStyle(BulletStyleValue.TradChinPeriod);
							break;
						case Spire.Presentation.NumberedBulletStyle.BulletTradChinPlain:
							lvl.SetBulletStyle(BulletStyleValue.TradChinPlain);
							break;
						default:
							break;
					}
				}

				// A bullet picture is copied to a new Bitmap and added to the locator's registry;
				// the bullet picture index is the registry count minus one after the add, cast to
				// short.
				if (paragraph.BulletPicture.EmbedImage != null)
				{
					Bitmap spireImage = new Bitmap(paragraph.BulletPicture.EmbedImage.Image);

					BulletImagePart pBulletPic = new BulletImagePart(locator, spireImage);
					locator.Registry().Add(pBulletPic);

					lvl.SetBulletPictureIndex((short)(locator.Registry().Count - 1));
				}
			}

			// Carriage returns are removed: "\n\r" pairs first, then any lone "\r". For
			// "a\n\rb\rc" the result is "abc"; in "a\r\nb" only the "\r" goes, giving "a\nb".
			lvl.SetText(paragraph.Text.Replace("\n\r", "").Replace("\r", ""));

			// Placeholders first take tab size and spacing from level 1 of the master text style
			// chosen by placeholder type; the paragraph's own values below then overwrite any that
			// are set. Each value is truncated through short, so a spacing of 6.5 becomes 6.
			if (textShape.Placeholder != null)
			{
				Spire.Presentation.TextStyle txtLineFormatDefaultStyle;
				switch (textShape.Placeholder.Type)
				{
					case Spire.Presentation.PlaceholderType.Title:
					case Spire.Presentation.PlaceholderType.CenteredTitle:
						txtLineFormatDefaultStyle = styles["Title"];

						if (txtLineFormatDefaultStyle.LevelStyles[1] != null)
						{
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].DefaultTabSize))
							{
								lvl.SetTabSize((short)(txtLineFormatDefaultStyle.LevelStyles[1].DefaultTabSize));
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].SpaceAfter))
							{
								lvl.SetSpaceAfter((short)(txtLineFormatDefaultStyle.LevelStyles[1].SpaceAfter));
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].SpaceBefore))
							{
								lvl.SetSpaceBefore((short)txtLineFormatDefaultStyle.LevelStyles[1].SpaceBefore);
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].LineSpacing))
							{
								lvl.SetLineSpacing((short)(txtLineFormatDefaultStyle.LevelStyles[1].LineSpacing));
							}
						}

						break;
					case Spire.Presentation.PlaceholderType.Body:
						// Body placeholders use the "Other" style; the block is otherwise the same
						// as the title one.
						txtLineFormatDefaultStyle = styles["Other"];

						if (txtLineFormatDefaultStyle.LevelStyles[1] != null)
						{
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].DefaultTabSize))
							{
								lvl.SetTabSize((short)(txtLineFormatDefaultStyle.LevelStyles[1].DefaultTabSize));
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].SpaceAfter))
							{
								lvl.SetSpaceAfter((short)(txtLineFormatDefaultStyle.LevelStyles[1].SpaceAfter));
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].SpaceBefore))
							{
								lvl.SetSpaceBefore((short)txtLineFormatDefaultStyle.LevelStyles[1].SpaceBefore);
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].LineSpacing))
							{
								lvl.SetLineSpacing((short)(txtLineFormatDefaultStyle.LevelStyles[1].LineSpacing));
							}
						}

						break;
					default:
						// Every other placeholder type falls back to the "Title" style.
						txtLineFormatDefaultStyle = styles["Title"];
						if (txtLineFormatDefaultStyle.LevelStyles[1] != null)
						{
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].DefaultTabSize))
							{
								lvl.SetTabSize((short)(txtLineFormatDefaultStyle.LevelStyles[1].DefaultTabSize));
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].SpaceAfter))
							{
								lvl.SetSpaceAfter((short)(txtLineFormatDefaultStyle.LevelStyles[1].SpaceAfter));
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].SpaceBefore))
							{
								lvl.SetSpaceBefore((short)txtLineFormatDefaultStyle.LevelStyles[1].SpaceBefore);
							}
							if (!float.IsNaN(txtLineFormatDefaultStyle.LevelStyles[1].LineSpacing))
							{
								lvl.SetLineSpacing((short)(txtLineFormatDefaultStyle.LevelStyles[1].LineSpacing));
							}
						}

						break;
				}
			}

			// The paragraph's own tab size and spacing win over placeholder defaults; NaN means
			// not set and keeps the earlier value.
			if (!float.IsNaN(paragraph.DefaultTabSize))
			{
				lvl.SetTabSize((short)(paragraph.DefaultTabSize));
			}
			if (!float.IsNaN(paragraph.SpaceBefore))
			{
				lvl.SetSpaceBefore((short)paragraph.SpaceBefore);
			}
			if (!float.IsNaN(paragraph.SpaceAfter))
			{
				lvl.SetSpaceAfter((short)paragraph.SpaceAfter);
			}
			if (!float.IsNaN(paragraph.LineSpacing))
			{
				lvl.SetLineSpacing((short)paragraph.LineSpacing);
			}

			// Existing runs of the format are cleared and rebuilt from the ranges; a paragraph
			// without ranges keeps whatever runs the format already had.
			if (paragraph.TextRanges.Count > 0)
			{
				lvl.GetRuns().Clear();

				for (int r = 0; r < paragraph.TextRanges.Count; r++)
				{
					// Each range becomes one run. Its font index is decided in a fixed order where
					// each later step overwrites the last: theme font, frame level 1 font,
					// collected latinFont, paragraph default font, then the range's own font.
					OwnedItem TS = new OwnedItem();
					FontRecord pAltText = new FontRecord();
					Spire.Presentation.TextFont spirTfs;

					// A theme with a non-empty name supplies its minor Latin font, otherwise the
					// major one.
					if (slide.Theme.Name != null && slide.Theme.Name.ToLower() != "")
						spirTfs = slide.Theme.FontScheme.MinorFont.LatinFont;
					else
						spirTfs = slide.Theme.FontScheme.MajorFont.LatinFont;

					// The theme font is registered in fonts and the font table if new; unlike the
					// later font steps, it is added even when its name contains "+".
					if (!fonts.ContainsValue(spirTfs))
					{
						pAltText.SetName(spirTfs.FontName);
						pAltText.SetCharSet(spirTfs.CharSet);
						pAltText.SetPitch(spirTfs.PitchFamily);
						pAltText.SetFamily(spirTfs.PitchFamily);

						fonts.Add(fonts.Count, spirTfs);
						((BlockItem)pAltText).SetIndex((short)(fonts.Count - 1));
						TS.SetFontIndex(fonts.Count - 1);
						locator.Document().GetRoot().GetSettings().GetFontTable().GetEntries().Add(pAltText);
						locator.FontSchemeAccess().AddFont(new FontReference(pAltText));
						// Unless the paragraph has a custom bullet font, the bullet follows the
						// run's font index; every later font step repeats this, so the bullet ends
						// with the font of the last run.
						if (!paragraph.CustomBulletFont)
							lvl.SetBulletFontIndex(fonts.Count - 1);
					}
					else
					{
						foreach (KeyValuePair<int, Spire.Presentation.TextFont> fonttype in fonts)
						{
							if (fonttype.Value.FontName == spirTfs.FontName)
							{
								TS.SetFontIndex(fonttype.Key);
								if (!paragraph.CustomBulletFont)
									lvl.SetBulletFontIndex(fonttype.Key);
								break;
							}
						}
					}

					// Run size starts at 18 and colour at the collected clr; both can be replaced
					// below. Without a custom bullet colour the bullet tracks the run colour.
					TS.SetFontHeight((short)18);
					TS.SetColor(clr);
					if (!paragraph.CustomBulletColor)
					{
						lvl.SetBulletColor(clr);
					}

					// A collected size above zero replaces 18 and, when the bullet font is not
					// custom, also sets the bullet size. Example: fh = 28.6 gives 28 for both.
					if (fh > 0)
					{
						TS.SetFontHeight((short)fh);
						if (!paragraph.CustomBulletFont)
							lvl.SetBulletSize((short)fh);
					}

					// One record is shared by the frame style, latinFont, paragraph default and
					// range font steps below for any font they register for this run.
					FontRecord TE = new FontRecord();
					// Both the internal and the visible text are cleaned of carriage returns the
					// same way as the paragraph text.
					TS.SetInternalText(paragraph.TextRanges[r].TextInternal.Replace("\n\r", "").Replace("\r", ""));
					TS.SetText(paragraph.TextRanges[r].Text.Replace("\n\r", "").Replace("\r", ""));
					// A solid range fill replaces the collected colour for the run and, without a
					// custom bullet colour, for the bullet.
					if (paragraph.TextRanges[r].Fill.FillType == Spire.Presentation.Drawing.FillFormatType.Solid)
					{
						TS.SetColor(paragraph.TextRanges[r].Fill.SolidColor.Color);

						if (!paragraph.CustomBulletColor)
						{
							lvl.SetBulletColor(paragraph.TextRanges[r].Fill.SolidColor.Color);
						}
					}

					// A range with a non-empty click address adds a hyperlink to the text body; it
					// stores slideId, the address and a start and end character offset in the
					// text, passed through SetWidth and SetHeight.
					if (paragraph.TextRanges[r].ClickAction.Address != null && paragraph.TextRanges[r].ClickAction.Address != "")
					{
						int p1;
						// An empty range still counts as one character, so the link covers at
						// least one position.
						if (paragraph.TextRanges[r].Text == "")
							p1 = 1;
						else
							p1 = paragraph.TextRanges[r].Text.Replace("\n\r", "").Replace("\r", "").Length;

						TableColumnBinder actIntA = textBody.GetHyperlinks().AddNew();
						actIntA.AddRow(slideId);
						actIntA.SetText(paragraph.TextRanges[r].ClickAction.Address);

						int curlen = 0;
						// The very first range of the first paragraph starts at offset 0.
						if (o == 0 && r == 0)
						{
							actIntA.SetWidth(0);
						}
						else
						{
							if (o > 0)
							{
								// Counts characters in all earlier paragraphs plus one separator
								// each; an empty earlier paragraph counts 1 in total. Example:
								// paragraphs "Hello" and "ab", current o = 2: paragraph 0 adds 5,
								// paragraph 1 adds 1 + 2, and the pPos == o step adds 1, giving 9.
								for (int pPos = 0; pPos <= o; pPos++)
								{
									if (pPos == o)
									{
										curlen += 1;
										continue;
									}

									if (pPos > 0 && textShape.GetTextFrame().Paragraphs[pPos].Text != "")
									{
										curlen += 1;
									}

									if (textShape.GetTextFrame().Paragraphs[pPos].Text == "")
									{
										curlen += 1;
									}
									else
									{
										curlen += textShape.GetTextFrame().Paragraphs[pPos].Text.Replace("\n\r", "").Replace("\r", "").Length;
									}
								}
							}

							// Then adds the lengths of earlier ranges in this paragraph, with an
							// empty range counting 1. Continuing the example, a preceding range
							// "xy" gives a start of 11; if this range is "link" the end is 11 + 4
							// = 15.
							for (int dtpos = 0; dtpos < r; dtpos++)
							{
								if (paragraph.TextRanges[dtpos].Text == "")
								{
									curlen += 1;
								}

								curlen += paragraph.TextRanges[dtpos].Text.Replace("\n\r", "").Replace("\r", "").Length;
							}
							actIntA.SetWidth(curlen);
						}
						// The end offset is the start plus the range length, or plus 1 for an
						// empty range; for the first range of the first paragraph that is 0 + p1.
						actIntA.SetHeight(curlen + p1);
					}

					// The frame's own level 1 style may replace the run size and font; its font is
					// registered only when its name has no "+", otherwise the run keeps the theme
					// font index.
					if (textShape.GetTextFrame().TextStyle != null && textShape.GetTextFrame().TextStyle.LevelStyles[1] != null)
					{
						if (!float.IsNaN(textShape.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight))
						{
							TS.SetFontHeight((short)textShape.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.FontHeight);
						}

						Spire.Presentation.TextFont spirTfd = textShape.GetTextFrame().TextStyle.LevelStyles[1].DefaultTextRangeProperties.LatinFont;
						if (spirTfd != null)
						{
							if (fonts.ContainsValue(spirTfd))
							{
								foreach (KeyValuePair<int, Spire.Presentation.TextFont> fonttype in fonts)
								{
									if (fonttype.Value.FontName == spirTfd.FontName)
									{
										TS.SetFontIndex(fonttype.Key);
										if (!paragraph.CustomBulletFont)
											lvl.SetBulletFontIndex(fonttype.Key);
										break;
									}
								}
							}
							else if (!spirTfd.FontName.Contains("+"))
							{
								TE.SetName(spirTfd.FontName);
								TE.SetCharSet(spirTfd.CharSet);
								TE.SetPitch(spirTfd.PitchFamily);
								TE.SetFamily(spirTfd.PitchFamily);

								fonts.Add(fonts.Count, spirTfd);
								((BlockItem)TE).SetIndex((short)(fonts.Count - 1));
								TS.SetFontIndex(fonts.Count - 1);

								// As in the other font steps, the record is appended to the
								// document font table and the font scheme together.
								locator.Document().GetRoot().GetSettings().GetFontTable().GetEntries().Add(TE);
								locator.FontSchemeAccess().AddFont(new FontReference(TE));
								if (!paragraph.CustomBulletFont)
									lvl.SetBulletFontIndex(fonts.Count - 1);
							}
						}
					}

					// The range's own size wins over every earlier size, truncated through short.
					if (!float.IsNaN(paragraph.TextRanges[r].FontHeight))
					{
						TS.SetFontHeight((short)paragraph.TextRanges[r].FontHeight);
					}

					// Bold, italic and underline start from the collected placeholder values; the
					// range overrides bold and italic when not Null, and can only turn underline
					// on, never off.
					TS.SetBold(bold);
					if (paragraph.TextRanges[r].IsBold != Spire.Presentation.TriState.Null)
					{
						TS.SetBold(paragraph.TextRanges[r].IsBold == Spire.Presentation.TriState.True);
					}

					TS.SetItalic(italic);
					if (paragraph.TextRanges[r].IsItalic != Spire.Presentation.TriState.Null)
					{
						TS.SetItalic(paragraph.TextRanges[r].IsItalic == Spire.Presentation.TriState.True);
					}

					TS.SetUnderline(underline);
					if (paragraph.TextRanges[r].TextUnderlineType != Spire.Presentation.TextUnderlineType.UnDefined
						&& paragraph.TextRanges[r].TextUnderlineType != Spire.Presentation.TextUnderlineType.None)
					{
						TS.SetUnderline(true);
					}

					// The collected placeholder font replaces the frame style font when it is
					// already known by name or can be registered; a "+" in its name blocks
					// registration and keeps the earlier index.
					if (latinFont != null)
					{
						if (fonts.ContainsValue(latinFont))
						{
							foreach (KeyValuePair<int, Spire.Presentation.TextFont> fonttype in fonts)
							{
								if (fonttype.Value.FontName == latinFont.FontName)
								{
									TS.SetFontIndex(fonttype.Key);
									if (!paragraph.CustomBulletFont)
										lvl.SetBulletFontIndex(fonttype.Key);
									break;
								}
							}
						}
						else if (!latinFont.FontName.Contains("+"))
						{
							TE.SetName(latinFont.FontName);
							TE.SetCharSet(latinFont.CharSet);
							TE.SetPitch(latinFont.PitchFamily);
							TE.SetFamily(latinFont.PitchFamily);

							fonts.Add(fonts.Count, latinFont);
							((BlockItem)TE).SetIndex((short)(fonts.Count - 1));
							TS.SetFontIndex(fonts.Count - 1);

							locator.Document().GetRoot().GetSettings().GetFontTable().GetEntries().Add(TE);
							locator.FontSchemeAccess().AddFont(new FontReference(TE));
							if (!paragraph.CustomBulletFont)
								lvl.SetBulletFontIndex(fonts.Count - 1);
						}
					}

					// The paragraph's default Latin font comes next and the range's own Latin font
					// last, so when both exist the range font decides the run and bullet font
					// index.
					if (paragraph.TextRanges[r].Paragraph.DefaultCharacterProperties.LatinFont != null)
					{
						Spire.Presentation.TextFont pptTxtFonts = paragraph.TextRanges[r].Paragraph.DefaultCharacterProperties.LatinFont;
						if (fonts.ContainsValue(pptTxtFonts))
						{
							foreach (KeyValuePair<int, Spire.Presentation.TextFont> fonttype in fonts)
							{
								if (fonttype.Value.FontName == pptTxtFonts.FontName)
								{
									TS.SetFontIndex(fonttype.Key);
									if (!paragraph.CustomBulletFont)
										lvl.SetBulletFontIndex(fonttype.Key);
									break;
								}
							}
						}
						else if (!pptTxtFonts.FontName.Contains("+"))
						{
							TE.SetName(pptTxtFonts.FontName);
							TE.SetCharSet(pptTxtFonts.CharSet);
							TE.SetPitch(pptTxtFonts.PitchFamily);
							TE.SetFamily(pptTxtFonts.PitchFamily);

							fonts.Add(fonts.Count, pptTxtFonts);
							((BlockItem)TE).SetIndex((short)(fonts.Count - 1));
							TS.SetFontIndex(fonts.Count - 1);

							locator.Document().GetRoot().GetSettings().GetFontTable().GetEntries().Add(TE);
							locator.FontSchemeAccess().AddFont(new FontReference(TE));
							if (!paragraph.CustomBulletFont)
								lvl.SetBulletFontIndex(fonts.Count - 1);
						}
					}

					if (paragraph.TextRanges[r].LatinFont != null)
					{
						Spire.Presentation.TextFont spirTfr = paragraph.TextRanges[r].LatinFont;
						if (fonts.ContainsValue(spirTfr))
						{
							foreach (KeyValuePair<int, Spire.Presentation.TextFont> fonttype in fonts)
							{
								if (fonttype.Value.FontName == spirTfr.FontName)
								{
									TS.SetFontIndex(fonttype.Key);
									if (!paragraph.CustomBulletFont)
										lvl.SetBulletFontIndex(fonttype.Key);
									break;
								}
							}
						}
						else if (!spirTfr.FontName.Contains("+"))
						{
							TE.SetName(spirTfr.FontName);
							TE.SetCharSet(spirTfr.CharSet);
							TE.SetPitch(spirTfr.PitchFamily);
							TE.SetFamily(spirTfr.PitchFamily);

							fonts.Add(fonts.Count, spirTfr);
							((BlockItem)TE).SetIndex((short)(fonts.Count - 1));
							TS.SetFontIndex(fonts.Count - 1);

							locator.Document().GetRoot().GetSettings().GetFontTable().GetEntries().Add(TE);
							locator.FontSchemeAccess().AddFont(new FontReference(TE));
							if (!paragraph.CustomBulletFont)
								lvl.SetBulletFontIndex(fonts.Count - 1);
						}
					}

					// The finished run is appended to the format in range order.
					lvl.GetRuns().Add(TS);
				}
			}

			// Hanging punctuation is copied only when set; alignment maps one to one, with
			// unlisted values becoming None.
			if (paragraph.HangingPunctuation != Spire.Presentation.TriState.Null)
			{
				lvl.SetHangingPunctuation(paragraph.HangingPunctuation == Spire.Presentation.TriState.True);
			}

			switch (paragraph.Alignment)
			{
				case Spire.Presentation.TextAlignmentType.Center:
					lvl.SetAlignment(AlignmentValue.Center);
					break;
				case Spire.Presentation.TextAlignmentType.Left:
					lvl.SetAlignment(AlignmentValue.Left);
					break;
				case Spire.Presentation.TextAlignmentType.Right:
					lvl.SetAlignment(AlignmentValue.Right);
					break;
				case Spire.Presentation.TextAlignmentType.Justify:
					lvl.SetAlignment(AlignmentValue.Justify);
					break;
				default:
					lvl.SetAlignment(AlignmentValue.None);
					break;
			}

			// Paragraph 0 was edited in place, so only later formats are appended, keeping formats
			// in paragraph order.
			if (o > 0)
			{
				paragraphFormats.Add(lvl);
			}
		}
	}
}
