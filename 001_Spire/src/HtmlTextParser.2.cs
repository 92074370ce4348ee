/*
 * Turns one text node from parsed markup into text runs on a shared paragraph collection, then
 * places that collection in a new rectangle auto shape on the slide's shape collection. Font name,
 * size and color come from state.agzv, with fallback values when it has none. Text containing line
 * breaks is split into one paragraph per line, and every piece is measured with GDI+ to size the
 * box. At level 0 the box's position, size and alignment come from defaults, state.ahah and
 * attribute hashtables; at other levels the box is stacked 10 points below the last shape. The
 * flags gfj, gfh and gfl decide whether the collection and state are rebuilt and whether
 * state.ahag is ignored, and gfj is cleared on every call that reaches the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using Spire.Presentation;
using Spire.Presentation.Collections;


internal partial class HtmlTextParser : ElementHandler
{

    /// <summary>
    /// While gfj is true, a call keeps appending to the previous paragraph collection and replaces
    /// the last shape instead of adding another, so one box can collect text from several calls.
    /// Null or whitespace text adds no runs, but a box may still be rebuilt from paragraphs kept by
    /// gfj.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(int level, string text, Dictionary<string, object> attributes)
    {
        // Every font, alignment and attribute key compared below comes from
        // TextLineFormatCollection.b with this same key.
        int stringKey = 8;

        // A fresh collection always starts with one empty paragraph, so paragraphCollection[Count
        // - 1] exists for the appends and the bullet assignment below.
        if (!gfj)
        {
            paragraphCollection = new ParagraphCollection();
            paragraphCollection.Append(new TextParagraph());
        }
        if (gfh)
        {
            state = new ParseState();
        }

        // The throwaway control supplies a Graphics for MeasureString, so all measured widths and
        // heights are in that device's units before they size the shape.
        System.Windows.Forms.Control measureControl = new System.Windows.Forms.Control();
        Graphics graphics = measureControl.CreateGraphics();
        // The shape collection's parent must be a GroupShape whose parent is a SlideContext; the
        // slide size used for centering, right alignment and clamping is read through
        // slideContext.
        GroupShape parentGroup = shapes.Parent as GroupShape;
        SlideContext slideContext = (object)parentGroup.Parent as SlideContext;
        float width = 700f;
        float height = 30f;
        string fontName = TextLineFormatCollection.b("", stringKey);
        float fontSize = 18f;
        // An empty textColor means the template gave no color, and runs then fall back to black;
        // colors are compared by Name rather than with ==.
        Color textColor = Color.Empty;
        Color borderColor = Color.White;

        // With gfl set, state.ahag is discarded for this and later calls, so neither the border
        // nor the fill is taken from it.
        if (gfl)
        {
            state.ahag = null;
        }
        if (state.ahag != null && state.ahag != "")
        {
            // ColorTranslator.FromHtml accepts HTML hex and named colors and throws on text it
            // cannot parse.
            borderColor = ColorTranslator.FromHtml(state.ahag);
        }

        Color defaultColor = state.agzv.Fill.SolidColor.Color;
        if (defaultColor.Name != Color.Empty.Name)
        {
            textColor = state.agzv.Fill.SolidColor.Color;
        }

        // A null LatinFont keeps the looked-up default font name, and a NaN FontHeight keeps 18.
        fontName = state.agzv.LatinFont == null ? fontName : state.agzv.LatinFont.FontName;
        fontSize = float.IsNaN(state.agzv.FontHeight) ? fontSize : state.agzv.FontHeight;

        // Whitespace-only text skips run creation and falls through to the shape-building step.
        if (text != null && text.Trim() != "")
        {
            // The first character above space becomes the bullet of the current last paragraph;
            // for "  •item" the scan stops at index 2 and sets '•'. This runs before the early
            // returns, so the bullet is set even when no run is appended.
            if (state.agzz)
            {
                int bulletIndex = 0;
                while (bulletIndex < text.Length && text[bulletIndex] <= ' ')
                {
                    bulletIndex++;
                }
                if (bulletIndex < text.Length)
                {
                    paragraphCollection[paragraphCollection.Count - 1].ParagraphProperties.BulletChar = text[bulletIndex];
                }
            }

            // Either early return skips shape building and also the gfj reset at the end, so gfj
            // keeps its value for the next call.
            if (state.agzy)
            {
                return;
            }
            if (pendingItems.Count == 0)
            {
                return;
            }

            if (text.IndexOfAny(lineBreakChars) < 0)
            {
                // The run is built from state.agzv, then its fill type, font and height are set
                // explicitly, so the resolved fallbacks win over anything the template lacked.
                TextRange singleRange = new TextRange(state.agzv);
                singleRange.TextInternal = text;
                singleRange.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
                singleRange.LatinFont = new TextFont(fontName);
                singleRange.FontHeight = fontSize;
                if (textColor.Name != Color.Empty.Name)
                {
                    singleRange.Fill.SolidColor.Color = textColor;
                }
                else
                {
                    singleRange.Fill.SolidColor.Color = Color.Black;
                }
                // With state.ahaa set, each new run is also kept in collectedRanges besides being
                // appended to the paragraph.
                if (state.ahaa)
                {
                    collectedRanges.Add(singleRange);
                }
                paragraphCollection[paragraphCollection.Count - 1].TextRanges.Append(singleRange);

                // Leading spaces are stripped from the bffw range of the last paragraph while its
                // text begins with the looked-up prefix; the condition is checked again after
                // every trim.
                while (paragraphCollection[paragraphCollection.Count - 1].TextRanges.bffw.Text.StartsWith(TextLineFormatCollection.b("", stringKey)))
                {
                    string trimmedText = paragraphCollection[paragraphCollection.Count - 1].TextRanges.bffw.Text.TrimStart(new char[] { ' ' });
                    paragraphCollection[paragraphCollection.Count - 1].TextRanges.bffw.Text = trimmedText;
                }

                // A new System.Drawing.Font is built from the resolved name and size, so the
                // measurement matches the run's own font.
                SizeF singleSize = graphics.MeasureString(singleRange.Text, new System.Drawing.Font(fontName, fontSize));
                height = singleSize.Height;
            }
            else
            {
                // Each pass takes the text up to the next break character as one run, then opens a
                // new paragraph unless the text has ended. For "a\r\nb": end is 1 and the run is
                // "a"; start becomes 2, the CR LF pair moves it to 3; the run "b" ends at length
                // 4, and the loop stops.
                int start = 0;
                while (start < text.Length)
                {
                    int end = text.IndexOfAny(lineBreakChars, start);
                    if (end < 0)
                    {
                        end = text.Length;
                    }

                    TextRange lineRange = new TextRange(state.agzv);
                    // Two breaks in a row give an empty run, leaving a blank paragraph that the
                    // alignment loop further down may remove.
                    lineRange.TextInternal = start < end ? text.Substring(start, end - start) : "";
                    lineRange.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
                    lineRange.LatinFont = new TextFont(fontName);
                    lineRange.FontHeight = fontSize;
                    if (textColor.Name != Color.Empty.Name)
                    {
                        lineRange.Fill.SolidColor.Color = textColor;
                    }
                    else
                    {
                        lineRange.Fill.SolidColor.Color = Color.Black;
                    }

                    paragraphCollection[paragraphCollection.Count - 1].TextRanges.Append(lineRange);
                    SizeF lineSize = graphics.MeasureString(lineRange.Text, new System.Drawing.Font(fontName, fontSize));
                    // Width is overwritten on each line, so the box takes the last line's width,
                    // not the widest line's.
                    width = lineSize.Width;
                    height += lineSize.Height;
                    if (state.ahaa)
                    {
                        collectedRanges.Add(lineRange);
                    }

                    // The loop breaks before appending, so text without a trailing break adds no
                    // extra paragraph, while text ending in a break leaves one empty paragraph.
                    if (end >= text.Length)
                    {
                        break;
                    }

                    // The new paragraph copies the previous paragraph's properties, so a bullet
                    // set above carries on to every line.
                    paragraphCollection.Append(new TextParagraph(paragraphCollection[paragraphCollection.Count - 1].ParagraphProperties));

                    while (paragraphCollection[paragraphCollection.Count - 1].TextRanges.bffw.Text.StartsWith(TextLineFormatCollection.b("", stringKey)))
                    {
                        string trimmedText = paragraphCollection[paragraphCollection.Count - 1].TextRanges.bffw.Text.TrimStart(new char[] { ' ' });
                        paragraphCollection[paragraphCollection.Count - 1].TextRanges.bffw.Text = trimmedText;
                    }

                    // CR LF and LF CR each count as a single break, while "\n\n" counts as two and
                    // yields an empty line.
                    start = end + 1;
                    if (start < text.Length
                        && ((text[start - 1] == '\r' && text[start] == '\n')
                            || (text[start - 1] == '\n' && text[start] == '\r')))
                    {
                        start++;
                    }
                }
            }
        }

        // A box is built only when the first paragraph has visible text; if the first paragraph is
        // blank, nothing is placed, even when later paragraphs have text.
        if (paragraphCollection.Count > 0 && paragraphCollection[0].Text != null && paragraphCollection[0].Text.Trim() != "")
        {
            float left = 10f;
            float top = 50f;
            TextAlignmentType alignment = TextAlignmentType.Left;

            if (level == 0)
            {
                // Removing the last shape lets the collection gathered under gfj replace the box
                // drawn for it by the previous call.
                if (gfj && shapes.Count > 0)
                {
                    shapes.RemoveAt(shapes.Count - 1);
                }

                // The rectangle starts with the measured size; width, height and position are
                // reassigned after the attributes are read.
                IAutoShape firstShape = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(left, top, width, height));
                firstShape.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
                firstShape.Fill.SolidColor.Color = Color.White;
                firstShape.ShapeStyle.LineColor.Color = borderColor;
                firstShape.TextFrame.IsCentered = false;
                firstShape.TextFrame.Paragraphs.Append(paragraphCollection);
                firstShape.TextFrame.AutofitType = TextAutofitType.Shape;

                // Centering uses left = slideWidth / 2 - width / 2, so a 720-wide slide and a
                // 700-wide box give 10; right alignment gives 720 - 700 = 20.
                if (state.ahah != null && state.ahah.Trim() != "")
                {
                    string horizontalAlign = state.ahah;
                    if (horizontalAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        left = 10f;
                    }
                    else if (horizontalAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        SizeF centerSize = slideContext.Parent.akhx().Size;
                        left = centerSize.Width / 2f - width / 2f;
                    }
                    else if (horizontalAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        SizeF rightSize = slideContext.Parent.akhx().Size;
                        left = rightSize.Width - width;
                    }
                }

                if (state.ahag != null && state.ahag.Trim() != "")
                {
                    firstShape.Fill.SolidColor.Color = ColorTranslator.FromHtml(state.ahag);
                }

                // The entry under this key is cast to Hashtable. One value in it sets both the
                // left position and the paragraph alignment, and another sets the border color.
                if (attributes.ContainsKey(TextLineFormatCollection.b("", stringKey))
                    && attributes[TextLineFormatCollection.b("", stringKey)] != null)
                {
                    Hashtable boxStyle = attributes[TextLineFormatCollection.b("", stringKey)] as Hashtable;
                    if (boxStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        string boxAlign = boxStyle[TextLineFormatCollection.b("", stringKey)].ToString();
                        if (boxAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            SizeF centerSize = slideContext.Parent.akhx().Size;
                            left = centerSize.Width / 2f - width / 2f;
                            alignment = TextAlignmentType.Center;
                        }
                        else if (boxAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            left = 10f;
                            alignment = TextAlignmentType.Left;
                        }
                        else if (boxAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            SizeF rightSize = slideContext.Parent.akhx().Size;
                            left = rightSize.Width - width;
                            alignment = TextAlignmentType.Right;
                        }
                    }
                    if (boxStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        borderColor = ColorTranslator.FromHtml(boxStyle[TextLineFormatCollection.b("", stringKey)].ToString());
                    }
                }

                // The entry keyed by state.ahab gives explicit width, height, left and top through
                // ValueParser.ReadRequiredLength. These run after the alignment-based position, so
                // explicit values win, and later keys overwrite earlier ones for left and top.
                if (attributes.ContainsKey(state.ahab) && attributes[state.ahab] != null)
                {
                    Hashtable sizeStyle = attributes[state.ahab] as Hashtable;
                    if (sizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        width = new ValueParser(sizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (sizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        height = new ValueParser(sizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (sizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        left = new ValueParser(sizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (sizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        top = new ValueParser(sizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (sizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        left = new ValueParser(sizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (sizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        top = new ValueParser(sizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (sizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        string sizeAlign = sizeStyle[TextLineFormatCollection.b("", stringKey)].ToString();
                        if (sizeAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Center;
                        }
                        else if (sizeAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Left;
                        }
                        else if (sizeAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Right;
                        }
                    }
                }

                // state.ahah is checked last, so its alignment overrides any alignment taken from
                // the attributes.
                string textAlign = state.ahah;
                if (textAlign != null)
                {
                    if (textAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        alignment = TextAlignmentType.Center;
                    }
                    else if (textAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        alignment = TextAlignmentType.Left;
                    }
                    else if (textAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        alignment = TextAlignmentType.Right;
                    }
                }

                // A removal does not advance the index, and the loop stops when a removal leaves
                // no paragraph at that index; every remaining paragraph it reaches gets the chosen
                // alignment.
                int paragraphIndex = 0;
                while (paragraphIndex < firstShape.TextFrame.Paragraphs.Count)
                {
                    if (firstShape.TextFrame.Paragraphs[paragraphIndex].Text.Trim() == "")
                    {
                        firstShape.TextFrame.Paragraphs.RemoveAt(paragraphIndex);
                        if (paragraphIndex >= firstShape.TextFrame.Paragraphs.Count)
                        {
                            break;
                        }
                    }
                    firstShape.TextFrame.Paragraphs[paragraphIndex].Alignment = alignment;
                    paragraphIndex++;
                }

                // Fill and outline both end as borderColor, which is white unless state.ahag or
                // the attributes set it.
                firstShape.Fill.SolidColor.Color = borderColor;
                firstShape.ShapeStyle.LineColor.Color = borderColor;
                firstShape.Top = top;
                firstShape.Left = left;
                // Width is clamped to the slide width before it is applied, so a 900-wide request
                // on a 720-wide slide becomes 720.
                SizeF slideSize = slideContext.Parent.akhx().Size;
                if (slideSize.Width < width)
                {
                    width = slideContext.Parent.akhx().Size.Width;
                }
                firstShape.Width = width;
                firstShape.Height = height;

                // Positive state.ahac and state.ahad shift the box, while positive state.ahae and
                // state.ahaf replace its size outright; these come after the clamp, so they are
                // not limited by the slide width.
                if (state.ahac > 0f)
                {
                    firstShape.Left += state.ahac;
                }
                if (state.ahad > 0f)
                {
                    firstShape.Top += state.ahad;
                }
                if (state.ahae > 0f)
                {
                    firstShape.Width = state.ahae;
                }
                if (state.ahaf > 0f)
                {
                    firstShape.Height = state.ahaf;
                }
            }
            else
            {
                // This branch needs at least one shape left after the removal, because the new top
                // is read from the last shape.
                if (gfj && shapes.Count > 0)
                {
                    shapes.RemoveAt(shapes.Count - 1);
                }

                // The new box sits 10 points below the last shape: a shape at top 50 with height
                // 70 places this one at 130. Left keeps the default 10.
                top = shapes[shapes.Count - 1].Top + shapes[shapes.Count - 1].Height + 10f;
                IAutoShape nextShape = shapes.AppendShape(ShapeType.Rectangle, new RectangleF(left, top, width, height));
                nextShape.Fill.FillType = Spire.Presentation.Drawing.FillFormatType.Solid;
                nextShape.Fill.SolidColor.Color = Color.White;
                nextShape.ShapeStyle.LineColor.Color = borderColor;
                nextShape.TextFrame.IsCentered = false;
                nextShape.TextFrame.Paragraphs.Append(paragraphCollection);
                nextShape.TextFrame.AutofitType = TextAutofitType.Shape;

                // Here the alignment attribute sets only the paragraph alignment; it does not move
                // the box.
                if (attributes.ContainsKey(TextLineFormatCollection.b("", stringKey))
                    && attributes[TextLineFormatCollection.b("", stringKey)] != null)
                {
                    Hashtable childAlignStyle = attributes[TextLineFormatCollection.b("", stringKey)] as Hashtable;
                    if (childAlignStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        string childAlign = childAlignStyle[TextLineFormatCollection.b("", stringKey)].ToString();
                        if (childAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Center;
                        }
                        else if (childAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Left;
                        }
                        else if (childAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Right;
                        }
                    }
                }

                // Same explicit size and position keys as at level 0; any of them overrides the
                // stacked top and default left.
                if (attributes.ContainsKey(state.ahab))
                {
                    Hashtable childSizeStyle = attributes[state.ahab] as Hashtable;
                    if (childSizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        width = new ValueParser(childSizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (childSizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        height = new ValueParser(childSizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (childSizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        left = new ValueParser(childSizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (childSizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        top = new ValueParser(childSizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (childSizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        left = new ValueParser(childSizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (childSizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        top = new ValueParser(childSizeStyle[TextLineFormatCollection.b("", stringKey)].ToString()).ReadRequiredLength();
                    }
                    if (childSizeStyle[TextLineFormatCollection.b("", stringKey)] != null)
                    {
                        string childSizeAlign = childSizeStyle[TextLineFormatCollection.b("", stringKey)].ToString();
                        if (childSizeAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Center;
                        }
                        else if (childSizeAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Left;
                        }
                        else if (childSizeAlign == TextLineFormatCollection.b("", stringKey))
                        {
                            alignment = TextAlignmentType.Right;
                        }
                    }
                }

                // state.ahah again has the last word on alignment.
                string textAlign = state.ahah;
                if (textAlign != null)
                {
                    if (textAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        alignment = TextAlignmentType.Center;
                    }
                    else if (textAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        alignment = TextAlignmentType.Left;
                    }
                    else if (textAlign == TextLineFormatCollection.b("", stringKey))
                    {
                        alignment = TextAlignmentType.Right;
                    }
                }

                int paragraphIndex = 0;
                while (paragraphIndex < nextShape.TextFrame.Paragraphs.Count)
                {
                    if (nextShape.TextFrame.Paragraphs[paragraphIndex].Text.Trim() == "")
                    {
                        nextShape.TextFrame.Paragraphs.RemoveAt(paragraphIndex);
                        if (paragraphIndex >= nextShape.TextFrame.Paragraphs.Count)
                        {
                            break;
                        }
                    }
                    nextShape.TextFrame.Paragraphs[paragraphIndex].Alignment = alignment;
                    paragraphIndex++;
                }

                // The fill from state.ahag is replaced by borderColor on the next line, and the
                // outline keeps the color set at creation.
                if (state.ahag != null && state.ahag.Trim() != "")
                {
                    nextShape.Fill.SolidColor.Color = ColorTranslator.FromHtml(state.ahag);
                }

                nextShape.Fill.SolidColor.Color = borderColor;
                nextShape.Top = top;
                nextShape.Left = left;
                // Width is clamped to the slide width exactly as at level 0.
                SizeF slideSize = slideContext.Parent.akhx().Size;
                if (slideSize.Width < width)
                {
                    slideSize = slideContext.Parent.akhx().Size;
                    width = slideSize.Width;
                }
                nextShape.Width = width;
                // At 700 or wider, Height keeps the value given at creation, before any attribute
                // override of height.
                if (width < 700f)
                {
                    nextShape.Height = height;
                }

                // Positive offsets and sizes from state apply after the clamp, as at level 0.
                if (state.ahac > 0f)
                {
                    nextShape.Left += state.ahac;
                }
                if (state.ahad > 0f)
                {
                    nextShape.Top += state.ahad;
                }
                if (state.ahae > 0f)
                {
                    nextShape.Width = state.ahae;
                }
                if (state.ahaf > 0f)
                {
                    nextShape.Height = state.ahaf;
                }
            }
        }

        // Clearing gfj makes the next call start a fresh paragraph collection and add a new box
        // rather than replace this one.
        gfj = false;
    }

}
