/*
 * Builds slide text boxes from a run of text: the text becomes Spire.Presentation paragraphs, and
 * those paragraphs go into a rectangle auto shape added to the shapes of the current group. The
 * shared paragraphCollection and currentState are either kept from the previous call or started
 * fresh, depending on the isContinuation and needsNewState flags. Font, size and colors come from
 * currentState.textStyle, and the text is split at lineBreakChars. Each piece is measured with
 * GDI+ to size the box. Block 0 is placed from defaults and attribute tables, later blocks are
 * stacked under the previous shape, and currentState offsets and sizes are applied last.
 */
using System.Windows.Forms;
using System.Drawing;
using Spire.Presentation;
using System.Collections.Generic;
using System.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal partial class HtmlParagraphConverter : ConverterBase {
    /// <summary>
    /// blockIndex 0 takes the absolute-placement path; any other value places the shape below the
    /// last existing shape. Values in attributes are read as Hashtable style tables.
    /// </summary>
    internal override void ProcessText(int blockIndex, string text, Dictionary<string, object> attributes) {
        // Every Decode call in this method passes this key, so all attribute keys and comparison
        // values below come from it.
        int stringKey = 19;
        // A fresh collection gets one empty paragraph, so paragraphCollection[Count - 1] always
        // exists below. On a continuation, the text is appended to the last paragraph of the
        // earlier collection, and the shape that held it is replaced further down.
        if (!isContinuation) {
            paragraphCollection = new ParagraphCollection();
            paragraphCollection.Append(new TextParagraph());
        }
        // Without a new state, the fill, style and alignment set by earlier calls carry into this
        // one.
        if (needsNewState) {
            currentState = new ConverterState();
        }
        // The Control exists only to obtain a Graphics for MeasureString; widths and heights below
        // are measured in that Graphics' units.
        Control control = new Control();
        Graphics graphics = control.CreateGraphics();
        // Precondition: shapes must belong to a GroupShape whose parent is a SlideContainer,
        // because container.Parent supplies the slide size used for centering and clamping.
        GroupShape group = shapes.Parent as GroupShape;
        SlideContainer container = group.Parent as SlideContainer;
        // Defaults used when neither the state nor the attributes give a value: a 700 by 30 box,
        // 18-point text, no text color (resolved to black later) and a white box color.
        float width = 700f;
        float height = 30f;
        string fontName = TextLineFormatCollection.Decode("", stringKey);
        float fontSize = 18f;
        Color textColor = Color.Empty;
        Color shapeColor = Color.White;
        // Clearing the state's fill here stops a fill from an earlier call from tinting this box.
        if (resetFillColor) {
            currentState.fillColor = null;
        }
        if (currentState.fillColor != null && currentState.fillColor != "") {
            shapeColor = ColorTranslator.FromHtml(currentState.fillColor);
        }
        // A text color counts as set only when its Name differs from Color.Empty's Name.
        if (currentState.textStyle.Fill.SolidColor.Color.Name != Color.Empty.Name) {
            textColor = currentState.textStyle.Fill.SolidColor.Color;
        }
        if (currentState.textStyle.LatinFont != null) {
            fontName = currentState.textStyle.LatinFont.FontName;
        }
        // A NaN FontHeight in the style means the size is unset, so the 18-point default stays.
        if (!float.IsNaN(currentState.textStyle.FontHeight)) {
            fontSize = currentState.textStyle.FontHeight;
        }
        // Null or whitespace-only text adds no runs, but control still reaches the shape step,
        // which may then draw paragraphs kept from a continuation.
        if (text != null && text.Trim() != "") {
            // The bullet is the first character above space, e.g. "  • item" gives index 2 and
            // BulletChar '•'. The text itself is not trimmed, so that character also stays in the
            // run.
            if (currentState.hasBullet) {
                int bulletIndex = 0;
                while (bulletIndex < text.Length && text[bulletIndex] <= ' ') {
                    bulletIndex++;
                }
                if (bulletIndex < text.Length) {
                    paragraphCollection[paragraphCollection.Count - 1].ParagraphProperties.BulletChar = text[bulletIndex];
                }
            }
            // This early return also skips the final reset of isContinuation, and it leaves the
            // bullet set above in place.
            if (currentState.isSkipped || pendingRuns.Count == 0) {
                return;
            }
            // With no break characters, the whole text becomes one run on the current last
            // paragraph.
            if (text.IndexOfAny(lineBreakChars) < 0) {
                TextRange range = new TextRange(currentState.textStyle);
                range.TextInternal = text;
                range.Fill.FillType = FillFormatType.Solid;
                range.LatinFont = new TextFont(fontName);
                range.FontHeight = fontSize;
                // Every run gets a solid fill, using the state color when set and black otherwise.
                if (textColor.Name != Color.Empty.Name) {
                    range.Fill.SolidColor.Color = textColor;
                }
                else {
                    range.Fill.SolidColor.Color = Color.Black;
                }
                // collectedRanges gathers the runs created while collectRanges is on, for use
                // outside this method.
                if (currentState.collectRanges) {
                    collectedRanges.Add(range);
                }
                paragraphCollection[paragraphCollection.Count - 1].TextRanges.Append(range);
                // Strips leading spaces from the paragraph's first run, not the one just added,
                // for as long as it starts with the decoded prefix.
                while (paragraphCollection[paragraphCollection.Count - 1].TextRanges.FirstTextRange.Text.StartsWith(TextLineFormatCollection.Decode("", stringKey))) {
                    paragraphCollection[paragraphCollection.Count - 1].TextRanges.FirstTextRange.Text = paragraphCollection[paragraphCollection.Count - 1].TextRanges.FirstTextRange.Text.TrimStart(new char[] { ' ' });
                }
                // The box height becomes this run's measured height, replacing the 30 default; the
                // width stays at 700.
                height = graphics.MeasureString(range.Text, new Font(fontName, fontSize)).Height;
            }
            else {
                // Each line becomes its own run, and each break opens a new paragraph. For
                // "ab\ncd", "ab" joins the current paragraph, and "cd" goes into a new paragraph
                // after position moves to 3.
                int position = 0;
                while (position < text.Length) {
                    int breakIndex = text.IndexOfAny(lineBreakChars, position);
                    if (breakIndex < 0) {
                        breakIndex = text.Length;
                    }
                    TextRange range = new TextRange(currentState.textStyle);
                    // An empty run is still added for a blank line so that its measured height
                    // counts; blank paragraphs are removed from the shape later.
                    if (position < breakIndex) {
                        range.TextInternal = text.Substring(position, breakIndex - position);
                    }
                    else {
                        range.TextInternal = "";
                    }
                    range.Fill.FillType = FillFormatType.Solid;
                    range.LatinFont = new TextFont(fontName);
                    range.FontHeight = fontSize;
                    if (textColor.Name != Color.Empty.Name) {
                        range.Fill.SolidColor.Color = textColor;
                    }
                    else {
                        range.Fill.SolidColor.Color = Color.Black;
                    }
                    paragraphCollection[paragraphCollection.Count - 1].TextRanges.Append(range);
                    // Heights add onto the starting value of 30 rather than replacing it, and the
                    // width ends up as the measured width of the last line only.
                    SizeF rangeSize = graphics.MeasureString(range.Text, new Font(fontName, fontSize));
                    width = rangeSize.Width;
                    height += rangeSize.Height;
                    if (currentState.collectRanges) {
                        collectedRanges.Add(range);
                    }
                    // No paragraph is opened after the last segment. Text ending in a break still
                    // leaves one trailing paragraph, because the loop exits only after that
                    // paragraph is added.
                    if (breakIndex >= text.Length) {
                        break;
                    }
                    // The new paragraph copies the previous paragraph's properties, so bullet and
                    // spacing carry over to each line.
                    paragraphCollection.Append(new TextParagraph(paragraphCollection[paragraphCollection.Count - 1].ParagraphProperties));
                    while (paragraphCollection[paragraphCollection.Count - 1].TextRanges.FirstTextRange.Text.StartsWith(TextLineFormatCollection.Decode("", stringKey))) {
                        paragraphCollection[paragraphCollection.Count - 1].TextRanges.FirstTextRange.Text = paragraphCollection[paragraphCollection.Count - 1].TextRanges.FirstTextRange.Text.TrimStart(new char[] { ' ' });
                    }
                    // A "\r\n" or "\n\r" pair counts as one break. In "a\r\nb" the break is at 1,
                    // position moves to 2 and then to 3, so no empty paragraph appears between the
                    // lines.
                    position = breakIndex + 1;
                    if (position < text.Length) {
                        if ((text[position - 1] == '\r' && text[position] == '\n') || (text[position - 1] == '\n' && text[position] == '\r')) {
                            position++;
                        }
                    }
                }
            }
        }
        // A shape is produced only when the first paragraph has visible text.
        if (paragraphCollection.Count > 0 && paragraphCollection[0].Text != null && paragraphCollection[0].Text.Trim() != "") {
            // Default placement is 10 from the left and 50 from the top, with left alignment,
            // unless a later step changes it.
            float left = 10f;
            float top = 50f;
            TextAlignmentType alignment = TextAlignmentType.Left;
            if (blockIndex == 0) {
                // On a continuation, the last shape holds the earlier part of this same
                // collection, so it is removed and rebuilt from the extended collection.
                if (isContinuation && shapes.Count > 0) {
                    shapes.RemoveAt(shapes.Count - 1);
                }
                // The box is created with the working size and white fill, then autofits to its
                // text. Position, size and colors are reassigned at the end of this branch.
                IAutoShape shape = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(left, top, width, height));
                shape.Fill.FillType = FillFormatType.Solid;
                shape.Fill.SolidColor.Color = Color.White;
                shape.ShapeStyle.LineColor.Color = shapeColor;
                shape.TextFrame.IsCentered = false;
                shape.TextFrame.Paragraphs.Append(paragraphCollection);
                shape.TextFrame.AutofitType = TextAutofitType.Shape;
                // The state alignment value picks the box position: a 10 margin, centered, or
                // flush right. With slide width 720 and width 700, centered gives 360 - 350 = 10
                // and right gives 20. Later steps can still move it.
                if (currentState.alignment != null && currentState.alignment.Trim() != "") {
                    string boxPosition = currentState.alignment;
                    if (boxPosition == TextLineFormatCollection.Decode("", stringKey)) {
                        left = 10f;
                    }
                    else if (boxPosition == TextLineFormatCollection.Decode("", stringKey)) {
                        left = container.Parent.GetSlideSize().Size.Width / 2f - width / 2f;
                    }
                    else if (boxPosition == TextLineFormatCollection.Decode("", stringKey)) {
                        left = container.Parent.GetSlideSize().Size.Width - width;
                    }
                }
                if (currentState.fillColor != null && currentState.fillColor.Trim() != "") {
                    shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(currentState.fillColor);
                }
                // An entry in this attribute table sets both the box position and the paragraph
                // alignment. Another entry, read through FromHtml, becomes shapeColor, which is
                // later used for both fill and outline.
                if (attributes.ContainsKey(TextLineFormatCollection.Decode("", stringKey)) && attributes[TextLineFormatCollection.Decode("", stringKey)] != null) {
                    Hashtable image = attributes[TextLineFormatCollection.Decode("", stringKey)] as Hashtable;
                    if (image[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        string imagePosition = image[TextLineFormatCollection.Decode("", stringKey)].ToString();
                        if (imagePosition == TextLineFormatCollection.Decode("", stringKey)) {
                            left = container.Parent.GetSlideSize().Size.Width / 2f - width / 2f;
                            alignment = TextAlignmentType.Center;
                        }
                        else if (imagePosition == TextLineFormatCollection.Decode("", stringKey)) {
                            left = 10f;
                            alignment = TextAlignmentType.Left;
                        }
                        else if (imagePosition == TextLineFormatCollection.Decode("", stringKey)) {
                            left = container.Parent.GetSlideSize().Size.Width - width;
                            alignment = TextAlignmentType.Right;
                        }
                    }
                    if (image[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        shapeColor = ColorTranslator.FromHtml(image[TextLineFormatCollection.Decode("", stringKey)].ToString());
                    }
                }
                // Lengths in the style table are parsed into points and override the working
                // width, height, left and top. Because later assignments win, the order of these
                // checks decides which entry prevails.
                if (attributes.ContainsKey(currentState.styleKey) && attributes[currentState.styleKey] != null) {
                    Hashtable style = attributes[currentState.styleKey] as Hashtable;
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        width = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        height = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        left = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        top = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        left = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        top = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    // The style's text-align value maps to one of three paragraph alignments; any
                    // other value keeps the alignment chosen so far.
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        string textAlign = style[TextLineFormatCollection.Decode("", stringKey)].ToString();
                        if (textAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Center;
                        }
                        else if (textAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Left;
                        }
                        else if (textAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Right;
                        }
                    }
                }
                // The state alignment is applied last, so it overrides alignment taken from either
                // attribute table.
                if (currentState.alignment != null) {
                    string stateAlign = currentState.alignment;
                    if (stateAlign == TextLineFormatCollection.Decode("", stringKey)) {
                        alignment = TextAlignmentType.Center;
                    }
                    else if (stateAlign == TextLineFormatCollection.Decode("", stringKey)) {
                        alignment = TextAlignmentType.Left;
                    }
                    else if (stateAlign == TextLineFormatCollection.Decode("", stringKey)) {
                        alignment = TextAlignmentType.Right;
                    }
                }
                // Blank paragraphs, such as empty lines and the starting empty paragraph, are
                // removed. row is stepped back so the paragraph that moves into the removed slot
                // is checked too. Every remaining paragraph gets the chosen alignment.
                for (int row = 0; row < shape.TextFrame.Paragraphs.Count; row++) {
                    if (shape.TextFrame.Paragraphs[row].Text.Trim() == "") {
                        shape.TextFrame.Paragraphs.RemoveAt(row);
                        row--;
                        continue;
                    }
                    shape.TextFrame.Paragraphs[row].Alignment = alignment;
                }
                // shapeColor sets both fill and outline, replacing the white fill given at
                // creation.
                shape.Fill.SolidColor.Color = shapeColor;
                shape.ShapeStyle.LineColor.Color = shapeColor;
                shape.Top = top;
                shape.Left = left;
                // The width is limited to the slide width, but left was computed from the
                // unlimited width, so a centered or right-placed box is not re-centered.
                if (container.Parent.GetSlideSize().Size.Width < width) {
                    width = container.Parent.GetSlideSize().Size.Width;
                }
                shape.Width = width;
                shape.Height = height;
                // Positive state offsets are added after positioning, and positive state sizes
                // override every earlier width and height.
                if (currentState.offsetX > 0f) {
                    shape.Left += currentState.offsetX;
                }
                if (currentState.offsetY > 0f) {
                    shape.Top += currentState.offsetY;
                }
                if (currentState.width > 0f) {
                    shape.Width = currentState.width;
                }
                if (currentState.height > 0f) {
                    shape.Height = currentState.height;
                }
            }
            else {
                // Same replacement of the previous continuation shape as in the block-0 path, done
                // before the stacking position is read.
                if (isContinuation && shapes.Count > 0) {
                    shapes.RemoveAt(shapes.Count - 1);
                }
                // The new box starts 10 below the bottom of the current last shape, e.g. a shape
                // at top 50 with height 40 gives top 100. At least one shape must remain after the
                // removal above.
                top = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
                IAutoShape shape = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(left, top, width, height));
                shape.Fill.FillType = FillFormatType.Solid;
                shape.Fill.SolidColor.Color = Color.White;
                shape.ShapeStyle.LineColor.Color = shapeColor;
                shape.TextFrame.IsCentered = false;
                shape.TextFrame.Paragraphs.Append(paragraphCollection);
                shape.TextFrame.AutofitType = TextAutofitType.Shape;
                // In this path the attribute table supplies only the alignment, not the position
                // or the box color.
                if (attributes.ContainsKey(TextLineFormatCollection.Decode("", stringKey)) && attributes[TextLineFormatCollection.Decode("", stringKey)] != null) {
                    Hashtable source = attributes[TextLineFormatCollection.Decode("", stringKey)] as Hashtable;
                    if (source[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        string sourceAlign = source[TextLineFormatCollection.Decode("", stringKey)].ToString();
                        if (sourceAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Center;
                        }
                        else if (sourceAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Left;
                        }
                        else if (sourceAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Right;
                        }
                    }
                }
                // Here the style table is used whenever the key exists, with the same override
                // order as in the block-0 path.
                if (attributes.ContainsKey(currentState.styleKey)) {
                    Hashtable style = attributes[currentState.styleKey] as Hashtable;
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        width = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        height = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        left = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        top = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        left = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        top = new LengthParser(style[TextLineFormatCollection.Decode("", stringKey)].ToString()).ToPoints();
                    }
                    if (style[TextLineFormatCollection.Decode("", stringKey)] != null) {
                        string textAlign = style[TextLineFormatCollection.Decode("", stringKey)].ToString();
                        if (textAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Center;
                        }
                        else if (textAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Left;
                        }
                        else if (textAlign == TextLineFormatCollection.Decode("", stringKey)) {
                            alignment = TextAlignmentType.Right;
                        }
                    }
                }
                // The state alignment again wins over alignment taken from the attributes.
                if (currentState.alignment != null) {
                    string stateAlign = currentState.alignment;
                    if (stateAlign == TextLineFormatCollection.Decode("", stringKey)) {
                        alignment = TextAlignmentType.Center;
                    }
                    else if (stateAlign == TextLineFormatCollection.Decode("", stringKey)) {
                        alignment = TextAlignmentType.Left;
                    }
                    else if (stateAlign == TextLineFormatCollection.Decode("", stringKey)) {
                        alignment = TextAlignmentType.Right;
                    }
                }
                // Same blank-paragraph removal and alignment pass as in the block-0 path.
                for (int row = 0; row < shape.TextFrame.Paragraphs.Count; row++) {
                    if (shape.TextFrame.Paragraphs[row].Text.Trim() == "") {
                        shape.TextFrame.Paragraphs.RemoveAt(row);
                        row--;
                        continue;
                    }
                    shape.TextFrame.Paragraphs[row].Alignment = alignment;
                }
                if (currentState.fillColor != null && currentState.fillColor.Trim() != "") {
                    shape.Fill.SolidColor.Color = ColorTranslator.FromHtml(currentState.fillColor);
                }
                // Only the fill is set from shapeColor here; the outline keeps the color given at
                // creation.
                shape.Fill.SolidColor.Color = shapeColor;
                shape.Top = top;
                shape.Left = left;
                if (container.Parent.GetSlideSize().Size.Width < width) {
                    width = container.Parent.GetSlideSize().Size.Width;
                }
                shape.Width = width;
                // The height is assigned only when the width is under 700. At the default width of
                // 700, the box keeps the measured height it was created with, and a style height
                // is not applied.
                if (width < 700f) {
                    shape.Height = height;
                }
                // Positive state offsets and sizes are applied last, as in the block-0 path.
                if (currentState.offsetX > 0f) {
                    shape.Left += currentState.offsetX;
                }
                if (currentState.offsetY > 0f) {
                    shape.Top += currentState.offsetY;
                }
                if (currentState.width > 0f) {
                    shape.Width = currentState.width;
                }
                if (currentState.height > 0f) {
                    shape.Height = currentState.height;
                }
            }
        }
        // The next call then starts a new paragraph collection unless the caller sets
        // isContinuation again; the early return above leaves the flag unchanged.
        isContinuation = false;
    }
}
