/*
 * Turns an array of slide text paragraphs into an HTML string, optionally in a clipboard layout
 * whose byte positions are patched into the output afterwards. ConvertToHtml drives the whole
 * process: it writes a head with meta elements, then one element per paragraph holding an optional
 * bullet and one styled element per text range, and closes everything at the end. Most output
 * passes through a small writer that keeps a stack of open tag names, a flag for a start tag still
 * accepting attributes, and a running line length used to insert breaks near MaxLineLength
 * characters. Attributes can be written only between OpenTag and the next text, tag or
 * CloseStartTag call.
 */
using System;
using System.Collections;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;
using Spire.Presentation.Collections;


class HtmlWriter
{
    /// <summary>
    /// Soft limit for _lineLength; the WriteRaw overloads and WriteSpace insert a break once a line
    /// reaches, or with WriteRaw's breakBefore would reach, this many characters.
    /// </summary>
    private const int MaxLineLength = 80;
    private const string ClipboardHeader = "Version:1.0\r\nStartHTML:!HTMLSTART\r\nEndHTML:!HTMLEND!!\r\nStartFragment:!FRAGSTART\r\nEndFragment:!FRAGEND!!\r\n\r\n";
    /// <summary>
    /// Character positions in the output that WriteNumberAt overwrites with byte counts when the
    /// clipboard layout is used.
    /// </summary>
    private const int StartHtmlOffset = 23;
    private const int EndHtmlOffset = 43;
    private const int StartFragmentOffset = 69;
    private const int EndFragmentOffset = 93;

    /// <summary>
    /// Receives all output; ConvertToHtml reads its Length to record the positions that become the
    /// clipboard byte counts.
    /// </summary>
    private StringBuilder _builder;
    /// <summary>
    /// True after OpenTag until the start tag is finished by CloseStartTag, CloseTag, text or a
    /// comment; WriteAttribute requires it to be true.
    /// </summary>
    private bool _tagOpen;
    /// <summary>
    /// Characters written since the last break; WriteComment and the clipboard step reset it to 0
    /// because they append without tracking length.
    /// </summary>
    private int _lineLength;
    private TextSource4 _source;
    /// <summary>
    /// Stack of tag names in opening order; CloseTag pops the last one to name the closing tag, so
    /// every CloseTag must match an earlier OpenTag.
    /// </summary>
    private ArrayList _openTags = new ArrayList();
    /// <summary>
    /// Set to true here; when true, tab runs and multi-space runs get extra wrapping elements, and
    /// bullets and ranges pass the flag on for style building.
    /// </summary>
    private bool _preserveFormatting = true;

    /// <summary>
    /// The constructor is private, so a writer is only created inside ConvertToHtml, one per
    /// conversion.
    /// </summary>
    private HtmlWriter(StringBuilder builder, TextSource4 source)
    {
        _builder = builder;
        _source = source;
    }

    /// <summary>
    /// Falls back to DefaultDataSource.Instance when the source supplies no data source, which
    /// picture bullets need for linked images. Clipboard positions are recorded as StringBuilder
    /// lengths while writing and converted to UTF-8 byte counts only at the end.
    /// </summary>
    internal static string ConvertToHtml(TextParagraph[] paragraphs, TextSource4 source, ActiveSlide slide, ColorContext colorContext)
    {
        IDataSource dataSource = source.GetDataSource();
        ReferenceIndexTable indexTable = new ReferenceIndexTable();
        if (dataSource == null)
            dataSource = DefaultDataSource.Instance;

        // One bullet text per paragraph, indexed by paragraphIndex below, so it must line up with
        // paragraphs.
        string[] bulletTexts = ParagraphTextSplitter.GetBulletTexts(paragraphs);
        StringBuilder output = new StringBuilder();
        int startHtml = 0;
        int endHtml = 0;
        int startFragment = 0;
        int endFragment = 0;

        // In clipboard mode a fixed prefix goes in before startHtml is taken, so the HTML start
        // position counts past it.
        if (source.IsClipboardFormat())
            output.Append(TextLineFormatCollection.b("", 11));

        HtmlWriter writer = new HtmlWriter(output, source);
        startHtml = writer._builder.Length;
        // Two nested elements are opened; the CloseTag after the meta elements closes only the
        // inner one, and the two CloseTag calls after the paragraph loop close the element opened
        // next and this outer one.
        writer.OpenTag(TextLineFormatCollection.b("", 11));
        writer.OpenTag(TextLineFormatCollection.b("", 11));

        string metaName = TextLineFormatCollection.b("", 11);
        string metaContent;
        // A null or empty generator name yields fixed content; otherwise the name is formatted
        // into the content.
        if (source.GetGeneratorName() == null || source.GetGeneratorName() == "")
            metaContent = TextLineFormatCollection.b("", 11);
        else
            metaContent = string.Format(TextLineFormatCollection.b("", 11), source.GetGeneratorName());

        writer.WriteMetaName(metaName, metaContent);
        writer.WriteMetaHttpEquiv(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11));
        writer.WriteMetaHttpEquiv(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11));
        writer.CloseTag();
        writer.OpenTag(TextLineFormatCollection.b("", 11));

        // These appends happen before startFragment is recorded, so they lie outside the fragment;
        // _lineLength is reset because the raw Append bypasses the length tracking.
        if (source.IsClipboardFormat())
        {
            writer.WriteComment(TextLineFormatCollection.b("", 11));
            writer._builder.Append(TextLineFormatCollection.b("", 11));
            writer._lineLength = 0;
        }

        startFragment = writer._builder.Length;

        for (int paragraphIndex = 0; paragraphIndex < paragraphs.Length; paragraphIndex++)
        {
            TextParagraph paragraph = paragraphs[paragraphIndex];
            TextParagraphProperties properties = paragraph.ParagraphProperties;

            bool hasBullet;
            // A paragraph counts as bulleted only when its bullet type is set to something other
            // than None and it has text, so an empty paragraph never shows a bullet.
            if (properties.TextTextBulletType == TextBulletType.UnDefined || properties.TextTextBulletType == TextBulletType.None)
                hasBullet = false;
            else
                hasBullet = paragraph.TextInternal.Length > 0;

            if (hasBullet)
                writer.OpenTag(TextLineFormatCollection.b("", 11));
            else
                writer.OpenTag(TextLineFormatCollection.b("", 11));

            writer.WriteAttribute(TextLineFormatCollection.b("", 11), RunStyleFormatter.GetStyle(properties));
            // The level attribute is written only for nested paragraphs; level 0 adds nothing,
            // while level 2 writes a fixed prefix followed by "2".
            if (properties.Level > 0)
                writer.WriteAttribute(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11) + properties.Level);

            if (hasBullet)
            {
                if (properties.TextTextBulletType == TextBulletType.Picture)
                {
                    string imageUrl = null;
                    // Without an embedded image the bullet's Url is used as is; a null Url means
                    // no image is written.
                    if (properties.BulletPicture.EmbedImage == null)
                    {
                        imageUrl = properties.BulletPicture.Url;
                    }
                    else
                    {
                        PictureImageData image = properties.BulletPicture.EmbedImage as PictureImageData;
                        byte[] imageBytes = image.GetBytes();
                        ImageRelation relation;
                        // The index table decides through relation how the image is referenced:
                        // None writes no image, Linked reads the stored reference back from the
                        // data source at that index, and any other value embeds the bytes as
                        // Base64 together with the content type.
                        int index = indexTable.GetIndex(dataSource, image, imageBytes, TextLineFormatCollection.b("", 11), image.GetContentType(), TextLineFormatCollection.b("", 11), out relation);
                        if (relation != ImageRelation.None)
                        {
                            if (relation != ImageRelation.Linked)
                                imageUrl = string.Format(TextLineFormatCollection.b("", 11), image.GetContentType(), Convert.ToBase64String(imageBytes));
                            else
                                imageUrl = dataSource.Read(index, 0);
                        }
                    }

                    if (imageUrl != null)
                    {
                        // With formatting preserved the image element is wrapped in an extra
                        // element carrying a fixed attribute; both closing calls are guarded by
                        // the same flag so the tag stack stays balanced.
                        if (writer._preserveFormatting)
                        {
                            writer.OpenTag(TextLineFormatCollection.b("", 11));
                            writer.WriteAttribute(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11));
                        }
                        writer.OpenTag(TextLineFormatCollection.b("", 11));
                        writer.WriteAttribute(TextLineFormatCollection.b("", 11), imageUrl);
                        writer.WriteAttribute(TextLineFormatCollection.b("", 11), TextLineFormatCollection.b("", 11));
                        writer.CloseTag();
                        if (writer._preserveFormatting)
                            writer.CloseTag();
                    }
                }
                else
                {
                    writer.OpenTag(TextLineFormatCollection.b("", 11));
                    writer.WriteAttribute(TextLineFormatCollection.b("", 11), RunStyleFormatter.GetStyle(paragraph, writer._preserveFormatting, slide, colorContext));
                    writer.WriteText(bulletTexts[paragraphIndex]);
                    writer.CloseTag();
                }
            }
            else
            {
                string text = paragraph.TextInternal;
                // An empty paragraph, or one made of a single control or space character other
                // than tab, vertical tab, newline or carriage return, gets a fixed text written
                // before its ranges.
                if (text == "" || (text.Length == 1 && text[0] <= ' ' && text[0] != '\t' && text[0] != '\v' && text[0] != '\n' && text[0] != '\r'))
                    writer.WriteText(TextLineFormatCollection.b("", 11));
            }

            for (int rangeIndex = 0; rangeIndex < paragraph.TextRanges.Count; rangeIndex++)
            {
                TextRange range = paragraph.TextRanges[rangeIndex];
                writer.OpenTag(TextLineFormatCollection.b("", 11));
                writer.WriteAttribute(TextLineFormatCollection.b("", 11), RunStyleFormatter.GetStyle(range.Format, writer._preserveFormatting, slide, colorContext));
                // Counts the extra elements opened for strikethrough, underline and hyperlink so
                // exactly that many are closed, innermost first, before the range element itself;
                // a range with all three yields four nested elements.
                int nestedTags = 0;

                if (range.Format.TextStrikethroughType != TextStrikethroughType.UnDefined && range.Format.TextStrikethroughType != TextStrikethroughType.None)
                {
                    writer.OpenTag(TextLineFormatCollection.b("", 11));
                    nestedTags++;
                }

                if (range.Format.TextUnderlineType != TextUnderlineType.UnDefined && range.Format.TextUnderlineType != TextUnderlineType.None)
                {
                    writer.OpenTag(TextLineFormatCollection.b("", 11));
                    nestedTags++;
                }

                // A hyperlink element is written only when the click action exists and has an
                // address.
                if (range.Format.Click != null && range.Format.Click.Address != null)
                {
                    writer.OpenTag(TextLineFormatCollection.b("", 11));
                    writer.WriteAttribute(TextLineFormatCollection.b("", 11), range.Format.Click.Address);
                    nestedTags++;
                }

                writer.WriteText(range.TextInternal);
                while (nestedTags-- > 0)
                    writer.CloseTag();
                writer.CloseTag();
            }

            writer.CloseTag();
        }

        // endFragment is taken before the trailing clipboard text, so the fragment covers just the
        // paragraphs.
        endFragment = writer._builder.Length;
        if (source.IsClipboardFormat())
        {
            writer._builder.Append(TextLineFormatCollection.b("", 11));
            writer.WriteComment(TextLineFormatCollection.b("", 11));
        }

        writer.CloseTag();
        writer.CloseTag();
        endHtml = writer._builder.Length;

        // Positions are patched in after the whole string exists; each is the UTF-8 byte count of
        // the prefix up to it, so a single "é" before a position adds 2, not 1.
        if (source.IsClipboardFormat())
        {
            WriteNumberAt(output, StartHtmlOffset, Encoding.UTF8.GetByteCount(output.ToString(0, startHtml)));
            WriteNumberAt(output, EndHtmlOffset, Encoding.UTF8.GetByteCount(output.ToString(0, endHtml)));
            WriteNumberAt(output, StartFragmentOffset, Encoding.UTF8.GetByteCount(output.ToString(0, startFragment)));
            WriteNumberAt(output, EndFragmentOffset, Encoding.UTF8.GetByteCount(output.ToString(0, endFragment)));
        }

        return output.ToString();
    }

    #region private Methods
    /// <summary>
    /// Writes one element with two attributes and closes it at once while its start tag is still
    /// open.
    /// </summary>
    private void WriteMetaHttpEquiv(string httpEquiv, string content)
    {
        this.OpenTag(TextLineFormatCollection.b("\aZZxI6ZZy", 4));
        this.WriteAttribute(TextLineFormatCollection.b("\aZZxI6ZZy", 4), httpEquiv);
        this.WriteAttribute(TextLineFormatCollection.b("\aZZxI6ZZy", 4), content);
        CloseTag();
    }

    private void WriteMetaName(string name, string content)
    {
        this.OpenTag(TextLineFormatCollection.b("AAA@K65Hś", 9));
        this.WriteAttribute(TextLineFormatCollection.b("AAA@K65Hś", 9), name);
        this.WriteAttribute(TextLineFormatCollection.b("AAA@K65Hś", 9), content);
        CloseTag();
    }

    /// <summary>
    /// Overwrites characters in place starting at offset with the digits of the formatted value,
    /// leaving the builder's length unchanged; the builder must already hold at least offset plus
    /// that many characters.
    /// </summary>
    private static void WriteNumberAt(StringBuilder builder, int offset, int value)
    {
        string len = value.ToString(TextLineFormatCollection.b("J2DXssźż", 0));
        for (int i = 0; i < len.Length; i++)
            builder[offset + i] = len[i];
    }

    /// <summary>
    /// Finishes any pending start tag first, so the new element nests inside the previous one
    /// rather than receiving its attributes; then writes the start tag, leaves it open for
    /// attributes and pushes its name.
    /// </summary>
    private void OpenTag(string tag)
    {
        if (_tagOpen)
        {
            CloseStartTag();
        }

        _builder.AppendFormat(TextLineFormatCollection.b("9696ZekRnnŝŦşũ", 15), tag);
        _tagOpen = true;
        _openTags.Add(tag);
    }

    /// <summary>
    /// Clears _tagOpen before writing so the start tag is ended once; the write does not request
    /// breaks.
    /// </summary>
    private void CloseStartTag()
    {
        this._tagOpen = false;
        this.WriteRaw(TextLineFormatCollection.b("moJA?όϨϽ", 18), false, false);
    }

    /// <summary>
    /// Scans the text with start marking the first character of a pending run of ordinary
    /// characters and pos the current one; characters above space are only counted, and the run is
    /// flushed whenever a special character or the end is reached.
    /// </summary>
    private void WriteText(string text)
    {
        if (_tagOpen)
            CloseStartTag();

        int start = 0;
        int pos = 0;
        while (pos < text.Length)
        {
            char ch = text[pos];
            // Each of '<', '>' and '&' is written as a separate fixed string instead of the
            // character itself.
            if (ch == '<')
            {
                if (start < pos)
                    this.WriteRaw(text, start, pos - start, false, false);
                this.WriteRaw(TextLineFormatCollection.b("", 14), false, false);
                start = pos = pos + 1;
            }
            else if (ch == '>')
            {
                if (start < pos)
                    this.WriteRaw(text, start, pos - start, false, false);
                this.WriteRaw(TextLineFormatCollection.b("", 14), false, false);
                start = pos = pos + 1;
            }
            else if (ch == '&')
            {
                if (start < pos)
                    this.WriteRaw(text, start, pos - start, false, false);
                this.WriteRaw(TextLineFormatCollection.b("", 14), false, false);
                start = pos = pos + 1;
            }
            else if (ch > ' ')
            {
                pos++;
            }
            else
            {
                if (start < pos)
                    this.WriteRaw(text, start, pos - start, false, false);

                // Each newline, carriage return or vertical tab becomes an empty element opened
                // and closed at once, so "\r\n" produces two of them.
                if (ch == '\n' || ch == '\r' || ch == '\v')
                {
                    OpenTag(TextLineFormatCollection.b("", 14));
                    CloseTag();
                    start = pos = pos + 1;
                }
                else if (ch == '\t')
                {
                    // A run of consecutive tabs is handled together: for "\t\t\t" end - pos is 3,
                    // which goes into the wrapper's attribute, and one fixed string per tab is
                    // written with breaks allowed on both sides.
                    int end = pos + 1;
                    while (end < text.Length && text[end] == '\t')
                        end++;

                    if (_preserveFormatting)
                    {
                        OpenTag(TextLineFormatCollection.b("", 14));
                        this.WriteAttribute(TextLineFormatCollection.b("", 14), string.Format(TextLineFormatCollection.b("㒐鵸慰㙰㔠㔘た㑈堨㔠㔸㝠", 14), end - pos));
                        CloseStartTag();
                    }

                    while (pos < end)
                    {
                        pos++;
                        this.WriteRaw(TextLineFormatCollection.b("", 14), true, true);
                    }

                    if (_preserveFormatting)
                        CloseTag();

                    start = pos;
                }
                else
                {
                    // Other characters at or below space, including space itself, form a run; all
                    // but the last become U+00A0 no-break spaces and the last becomes an ordinary
                    // space through WriteSpace. Three spaces give two no-break spaces in a wrapper
                    // element and then one space; a single space gives just the space and no
                    // wrapper.
                    int end = pos + 1;
                    while (end < text.Length && text[end] <= ' ' && text[end] != '\t' && text[end] != '\n' && text[end] != '\r' && text[end] != '\v')
                        end++;

                    bool wrapInSpan = _preserveFormatting && pos + 1 < end;
                    if (wrapInSpan)
                    {
                        OpenTag(TextLineFormatCollection.b("", 14));
                        this.WriteAttribute(TextLineFormatCollection.b("", 14), TextLineFormatCollection.b("", 14));
                        CloseStartTag();
                    }

                    while (pos < end - 1)
                    {
                        pos++;
                        this.WriteRaw('\u00A0', false, false);
                    }

                    if (wrapInSpan)
                        CloseTag();

                    this.WriteSpace();
                    pos++;
                    start = pos;
                }
            }
        }

        if (start < pos)
            this.WriteRaw(text, start, pos - start, false, false);
    }

    /// <summary>
    /// Throws InvalidOperationException when no start tag is open, and silently skips a null name
    /// or value; the name may be preceded by a break, so long attribute lists wrap between
    /// attributes.
    /// </summary>
    private void WriteAttribute(string name, string value)
    {
        if (!_tagOpen)
            throw new InvalidOperationException(TextLineFormatCollection.b("", 7));
        if (name == null || value == null)
            return;

        this.WriteSpace();
        this.WriteRaw(name, true, false);
        this.WriteRaw(TextLineFormatCollection.b("①ௐᣨ樠量", 7), true, false);
        this.WriteRaw(EscapeAttributeValue(value), false, false);
        this.WriteRaw('"', false, false);
    }

    /// <summary>
    /// Replaces '&amp;' and '"' with fixed strings and copies all other characters; the capacity
    /// guess adds one eighth, so an 80-character value starts with room for 90.
    /// </summary>
    private string EscapeAttributeValue(string value)
    {
        StringBuilder result = new StringBuilder(value.Length + value.Length / 8);
        for (int i = 0; i < value.Length; i++)
        {
            if (value[i] == '&')
                result.Append(TextLineFormatCollection.b("", 0));
            else if (value[i] == '"')
                result.Append(TextLineFormatCollection.b("", 0));
            else
                result.Append(value[i]);
        }
        return result.ToString();
    }

    /// <summary>
    /// A start tag still open is ended with a fixed string and no separate closing tag; otherwise a
    /// closing tag naming the top of the stack is written. With an empty stack the indexing throws.
    /// </summary>
    private void CloseTag()
    {
        if (_tagOpen)
            this.WriteRaw(TextLineFormatCollection.b("moJA?όϨϽ", 16), false, false);
        else
            this.WriteRaw(string.Format(TextLineFormatCollection.b("Of!-0", 16), _openTags[_openTags.Count - 1]), false, false);

        _openTags.RemoveAt(_openTags.Count - 1);
        _tagOpen = false;
    }

    /// <summary>
    /// Ends any pending start tag, replaces a fixed substring in the comment with another fixed
    /// string, wraps the result in fixed strings and resets _lineLength because this text bypasses
    /// WriteRaw.
    /// </summary>
    private void WriteComment(string comment)
    {
        if (_tagOpen)
            CloseStartTag();

        if (comment.IndexOf(TextLineFormatCollection.b("", 3)) >= 0)
            comment = comment.Replace(TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3));

        _builder.Append(TextLineFormatCollection.b("", 3));
        _builder.Append(comment);
        _builder.Append(TextLineFormatCollection.b("", 3));
        _lineLength = 0;
    }

    private void WriteRaw(string text, bool breakBefore, bool breakAfter)
    {
        this.WriteRaw(text, 0, text.Length, breakBefore, breakAfter);
    }

    /// <summary>
    /// With breakBefore, a break is inserted when the line is already full or this text would bring
    /// it to the limit, e.g. 75 used plus a 6-character name gives 81, so the break comes first and
    /// the line restarts at 6. With breakAfter, the break follows once the limit is reached.
    /// </summary>
    private void WriteRaw(string text, int start, int length, bool breakBefore, bool breakAfter)
    {
        if (breakBefore && (_lineLength >= MaxLineLength || _lineLength + length >= MaxLineLength))
        {
            _builder.Append(TextLineFormatCollection.b("", 18));
            _lineLength = 0;
        }

        _builder.Append(text, start, length);
        _lineLength += length;

        if (breakAfter && _lineLength >= MaxLineLength)
        {
            _builder.Append(TextLineFormatCollection.b("", 18));
            _lineLength = 0;
        }
    }

    /// <summary>
    /// This overload checks only the current length before writing, not the length plus one.
    /// </summary>
    private void WriteRaw(char ch, bool breakBefore, bool breakAfter)
    {
        if (breakBefore && _lineLength >= MaxLineLength)
        {
            _builder.Append(TextLineFormatCollection.b("\f\n", 1));
            _lineLength = 0;
        }

        _builder.Append(ch);
        _lineLength++;

        if (breakAfter && _lineLength >= MaxLineLength)
        {
            _builder.Append(TextLineFormatCollection.b("\f\n", 1));
            _lineLength = 0;
        }
    }

    /// <summary>
    /// At or past the limit a fixed string is written in place of the space and the line count
    /// restarts at 0; otherwise one space is added.
    /// </summary>
    private void WriteSpace()
    {
        if (_lineLength >= MaxLineLength)
        {
            _builder.Append(TextLineFormatCollection.b("AAA@K65Hś", 14));
            _lineLength = 0;
            return;
        }

        _builder.Append(' ');
        _lineLength++;
    }
    #endregion
}
