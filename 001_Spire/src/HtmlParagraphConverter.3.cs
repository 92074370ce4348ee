/*
 * Adds a batch of paragraphs to `shapes` as a new solid rectangle. It first drops paragraphs whose
 * text is null or whitespace and returns without adding a shape if none remain. Index 0 starts the
 * rectangle at (10, 50); any other index places it 10 points below the last shape already in
 * `shapes`. A block style entry and an own style entry keyed by currentState.ahah can then change
 * alignment, colors and geometry, and positive currentState.ahai to ahal values override the final
 * position and size.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class HtmlParagraphConverter : ConverterBase
{
	internal override void __n5feceb66ffc86f38d952786c(int index, float width, float height, ParagraphCollection paragraphs, Dictionary<string, object> styles)
	{
		// Every style key lookup below passes this value, with an empty string, to
		// TextLineFormatCollection.b.
		int stringKey = 8;

		// Removing at i and then decrementing i keeps the element that shifts into slot i from
		// being skipped; for [" ", "a"], index 0 is removed, i goes to -1, then back to 0 and "a"
		// is checked.
		for (int i = 0; i < paragraphs.Count; i++)
		{
			if (paragraphs[i].Text == null || paragraphs[i].Text.Trim() == "")
			{
				paragraphs.RemoveAt(i);
				i--;
			}
		}

		// With every paragraph blank there is nothing to draw, so no shape is added.
		if (paragraphs.Count <= 0)
			return;
		if (paragraphs[0].Text == null)
			return;
		if (paragraphs[0].Text.Trim() == "")
			return;

		// These defaults stand unless a style entry or currentState replaces them.
		float left = 10f;
		float top = 50f;
		TextAlignmentType alignment = TextAlignmentType.Left;

		if (index == 0)
		{
			// The rectangle starts at the default bounds, but the bounds are set again once the
			// styles are read; the white line matches the white fill.
			IAutoShape shape = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(left, top, width, height));
			shape.Fill.FillType = FillFormatType.Solid;
			shape.Fill.SolidColor.Color = Color.White;
			shape.ShapeStyle.LineColor.Color = Color.White;
			shape.TextFrame.IsCentered = false;
			shape.TextFrame.Paragraphs.Append(paragraphs);

			// In this branch aham is applied before the style entries, so a fill color from the
			// block or own style replaces it.
			if (currentState.aham != null && currentState.aham != "")
				shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(currentState.aham);

			// The block entry must be present and non-null; its value is read as a Hashtable.
			if (styles.ContainsKey(TextLineFormatCollection.b("", stringKey)) && styles[TextLineFormatCollection.b("", stringKey)] != null)
			{
				Hashtable blockStyle = styles[TextLineFormatCollection.b("", stringKey)] as Hashtable;
				if (blockStyle[TextLineFormatCollection.b("", stringKey)] != null)
				{
					string textAlign = blockStyle[TextLineFormatCollection.b("", stringKey)].ToString();
					if (textAlign != null)
					{
						// The alignment value is compared against three keys and the first match
						// wins; a value matching none leaves alignment at Left.
						if (textAlign == TextLineFormatCollection.b("", stringKey))
						{
							alignment = TextAlignmentType.Center;
						}
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
						{
							left = 10f;
							alignment = TextAlignmentType.Left;
						}
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
						{
							alignment = TextAlignmentType.Right;
						}
					}
				}
				// One value feeds both the line color and the fill color, so the border matches
				// the fill.
				if (blockStyle[TextLineFormatCollection.b("", stringKey)] != null)
				{
					shape.ShapeStyle.LineColor.Color = ColorTranslator.FromHtml(blockStyle[TextLineFormatCollection.b("", stringKey)].ToString());
					shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(blockStyle[TextLineFormatCollection.b("", stringKey)].ToString());
				}
			}

			// Each present length entry is parsed with a new LengthParser and its azro result;
			// when two entries set the same variable, the later one wins, so left is taken from
			// the second left entry if both are present.
			if (styles.ContainsKey(currentState.ahah))
			{
				Hashtable ownStyle = styles[currentState.ahah] as Hashtable;
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					width = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					height = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					left = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					top = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					left = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					top = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString());
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
				{
					string textAlign = ownStyle[TextLineFormatCollection.b("", stringKey)].ToString();
					if (textAlign != null)
					{
						if (textAlign == TextLineFormatCollection.b("", stringKey))
							alignment = TextAlignmentType.Center;
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
							alignment = TextAlignmentType.Left;
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
							alignment = TextAlignmentType.Right;
					}
				}
			}

			// Blank paragraphs are removed with the same decrement pattern; each remaining
			// paragraph gets the chosen alignment and ahab's bold and italic flags.
			for (int i = 0; i < shape.TextFrame.Paragraphs.Count; i++)
			{
				if (shape.TextFrame.Paragraphs[i].Text.Trim() == "")
				{
					shape.TextFrame.Paragraphs.RemoveAt(i);
					i--;
					continue;
				}
				shape.TextFrame.Paragraphs[i].Alignment = alignment;
				shape.TextFrame.Paragraphs[i].DefaultCharacterProperties.IsBold = currentState.ahab.IsBold;
				shape.TextFrame.Paragraphs[i].DefaultCharacterProperties.IsItalic = currentState.ahab.IsItalic;
			}

			// Bounds come from the locals first; a positive currentState value then replaces the
			// matching bound, while zero or negative leaves it, so ahai = 120 moves the shape to
			// left 120 and ahai = 0 keeps the styled left.
			shape.Top = top;
			shape.Left = left;
			shape.Width = width;
			shape.Height = height;

			if (currentState.ahai > 0f)
				shape.Left = currentState.ahai;
			if (currentState.ahaj > 0f)
				shape.Top = currentState.ahaj;
			if (currentState.ahak > 0f)
				shape.Width = currentState.ahak;
			if (currentState.ahal > 0f)
				shape.Height = currentState.ahal;
		}
		else
		{
			// Stacks the new shape under the previous one, which needs `shapes` to hold at least
			// one shape; a previous shape at Top 50 with Height 100 gives top = 160.
			top = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
			IAutoShape shape = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(left, top, width, height));
			shape.Fill.FillType = FillFormatType.Solid;
			shape.Fill.SolidColor.Color = Color.White;
			shape.ShapeStyle.LineColor.Color = Color.White;
			shape.TextFrame.IsCentered = false;
			shape.TextFrame.Paragraphs.Append(paragraphs);

			if (styles.ContainsKey(TextLineFormatCollection.b("", stringKey)) && styles[TextLineFormatCollection.b("", stringKey)] != null)
			{
				Hashtable blockStyle = styles[TextLineFormatCollection.b("", stringKey)] as Hashtable;
				if (blockStyle[TextLineFormatCollection.b("", stringKey)] != null)
				{
					// The slide size is reached through the group that owns `shapes`, its
					// SlideContainer parent and that container's Parent.akid().
					GroupShape group = shapes.Parent as GroupShape;
					SlideContainer container = (object)group.Parent as SlideContainer;
					string textAlign = blockStyle[TextLineFormatCollection.b("", stringKey)].ToString();
					if (textAlign != null)
					{
						if (textAlign == TextLineFormatCollection.b("", stringKey))
						{
							// Centering places the rectangle in the middle of the slide using the
							// width as passed in, because the own style is read afterwards; slide
							// width 720 and width 400 give left = 160.
							SizeF slideSize = container.Parent.akid().Size;
							left = slideSize.Width / 2f - width / 2f;
							alignment = TextAlignmentType.Center;
						}
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
						{
							// Left alignment puts the rectangle back at the default left of 10.
							left = 10f;
							alignment = TextAlignmentType.Left;
						}
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
						{
							alignment = TextAlignmentType.Right;
						}
					}
				}
				// As in the first branch, one value sets both line and fill color.
				if (blockStyle[TextLineFormatCollection.b("", stringKey)] != null)
				{
					shape.ShapeStyle.LineColor.Color = ColorTranslator.FromHtml(blockStyle[TextLineFormatCollection.b("", stringKey)].ToString());
					shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(blockStyle[TextLineFormatCollection.b("", stringKey)].ToString());
				}
			}

			// Own style entries can still replace the left computed for centering above.
			if (styles.ContainsKey(currentState.ahah))
			{
				Hashtable ownStyle = styles[currentState.ahah] as Hashtable;
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					width = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					height = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					left = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					top = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					left = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					top = new LengthParser(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString()).azro();
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
					shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(ownStyle[TextLineFormatCollection.b("", stringKey)].ToString());
				if (ownStyle[TextLineFormatCollection.b("", stringKey)] != null)
				{
					string textAlign = ownStyle[TextLineFormatCollection.b("", stringKey)].ToString();
					if (textAlign != null)
					{
						if (textAlign == TextLineFormatCollection.b("", stringKey))
							alignment = TextAlignmentType.Center;
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
							alignment = TextAlignmentType.Left;
						else if (textAlign == TextLineFormatCollection.b("", stringKey))
							alignment = TextAlignmentType.Right;
					}
				}
			}

			// Same per-paragraph pass as the first branch: blanks removed, alignment and ahab's
			// bold and italic applied.
			for (int i = 0; i < shape.TextFrame.Paragraphs.Count; i++)
			{
				if (shape.TextFrame.Paragraphs[i].Text.Trim() == "")
				{
					shape.TextFrame.Paragraphs.RemoveAt(i);
					i--;
					continue;
				}
				shape.TextFrame.Paragraphs[i].Alignment = alignment;
				shape.TextFrame.Paragraphs[i].DefaultCharacterProperties.IsBold = currentState.ahab.IsBold;
				shape.TextFrame.Paragraphs[i].DefaultCharacterProperties.IsItalic = currentState.ahab.IsItalic;
			}

			// In this branch aham is applied after the style entries, so a non-blank aham replaces
			// any fill color they set; a whitespace-only aham is skipped.
			if (currentState.aham != null && currentState.aham.Trim() != "")
				shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(currentState.aham);

			// Final bounds follow the same order as the first branch, with positive currentState
			// values taking precedence.
			shape.Top = top;
			shape.Left = left;
			shape.Width = width;
			shape.Height = height;

			if (currentState.ahai > 0f)
				shape.Left = currentState.ahai;
			if (currentState.ahaj > 0f)
				shape.Top = currentState.ahaj;
			if (currentState.ahak > 0f)
				shape.Width = currentState.ahak;
			if (currentState.ahal > 0f)
				shape.Height = currentState.ahal;
		}
	}
}
