/// <summary>
/// Builds an HTML string from an array of presentation text paragraphs, and can put clipboard
/// header offset fields in front whose values are filled in afterwards. BuildHtml creates a writer
/// over its own StringBuilder and emits markup through WriteStartElement, WriteAttribute, WriteText
/// and WriteEndElement. Those methods share two pieces of state: a stack of open element names, and
/// a flag that says the last start tag is still open for attributes. Attributes must therefore
/// follow their start element before any text, child or comment is written. The WriteRaw overloads
/// and WriteSpace count characters on the current line and insert breaks once it reaches
/// MaxLineLength.
/// </summary>
internal class HtmlClipboardWriter {
    //Constants
    private const int MaxLineLength = 80;
    /// <summary>
    /// Each numeric field in the header is a ten-character placeholder, and the offset constants
    /// below index its first character; for example "Version:1.0\r\n" (13) plus "StartHTML:" (10)
    /// gives 23.
    /// </summary>
    private const string CLIPBOARD_HTML_HEADER =
			"Version:1.0\r\n" +
			"StartHTML:!HTMLSTART\r\n" +
			"EndHTML:!HTMLEND!!\r\n" +
			"StartFragment:!FRAGSTART\r\n" +
			"EndFragment:!FRAGEND!!\r\n\r\n";

    /// <summary>
    /// These indexes count from the start of the header, so they hold only while the header sits at
    /// the very start of the buffer.
    /// </summary>
    private const int StartHtmlOffset = 23;
    private const int EndHtmlOffset = 43;
    private const int StartFragmentOffset = 69;
    private const int EndFragmentOffset = 93;

    /// <summary>
    /// This is the caller's StringBuilder, shared with BuildHtml, and every write appends to it.
    /// </summary>
    private System.Text.StringBuilder m_Buffer;
    /// <summary>
    /// True while a start tag has been written but not yet closed, so attributes may still be added
    /// to it.
    /// </summary>
    private bool _isRowHasOpenTag;
    /// <summary>
    /// Counts the characters written since the last inserted line break and drives wrapping near
    /// MaxLineLength.
    /// </summary>
    private int m_RowLength;
    private SlideSource pic;
    /// <summary>
    /// Holds the names of elements still open; WriteEndElement pops the last one to build its end
    /// tag.
    /// </summary>
    private System.Collections.ArrayList m_OpenElements = new System.Collections.ArrayList();
    /// <summary>
    /// When true, bullets, picture bullets, tab runs and runs of spaces get extra wrapping elements
    /// with style attributes.
    /// </summary>
    private bool m_UseStyledSpans = true;

    /// <summary>
    /// For each paragraph this writes one element with an optional bullet, then one element per
    /// text range with optional strikethrough, underline and link children, and returns the whole
    /// buffer. If pi.ppn() returns null, a default store is used instead.
    /// </summary>
    internal static string BuildHtml(Spire.Presentation.TextParagraph[] pars, SlideSource pi, Spire.Presentation.ActiveSlide activeSlide, Spire.Presentation.Drawing.ColorFormat.ColorTransform m)
    {
        IRecordStore pres = pi.ppn();
        DefaultSerializer imageNamer = new DefaultSerializer();
        if (pres == null)
            pres = AnimationDefaults.aacs;

        // Holds one entry per paragraph, indexed by parNum when a non-picture bullet is written,
        // so it needs at least pars.Length entries.
        string[] spans = HyperlinkRenderer.BuildBulletStrings(pars);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        // These are character positions in sb; they become UTF-8 byte counts only at the end,
        // because clipboard HTML offsets count bytes.
        int Html_Start = 0;
        int Html_End = 0;
        int Fragment_Start = 0;
        int Fragment_End = 0;

        // Clipboard header
        if (pi.ppl())
            sb.Append("");

        HtmlClipboardWriter oWriter = new HtmlClipboardWriter(sb, pi);
        Html_Start = oWriter.m_Buffer.Length;
        oWriter.WriteStartElement("");   // Html Start Tag
        oWriter.WriteStartElement("");   // Head Start Tag

        string tn = "";
        string st;
        // Both a null and an empty value take the else branch.
        if (pi.ppo() != null && pi.ppo() != "")
            st = string.Format("", pi.ppo());
        else
            st = "";
        oWriter.WriteMetaElement(tn, st);

        oWriter.WriteHeadElement("", "");
        oWriter.WriteHeadElement("", "");
        oWriter.WriteEndElement();       // Head End Tag
        oWriter.WriteStartElement("");   // Body Start Tag

        if (pi.ppl())
        {
            oWriter.WriteComment("");
            oWriter.m_Buffer.Append("");
            oWriter.m_RowLength = 0;
        }
        // Taken after the head and the body start, so the fragment covers only the paragraph
        // markup.
        Fragment_Start = oWriter.m_Buffer.Length;

        for (int parNum = 0; parNum < pars.Length; parNum++)
        {
            Spire.Presentation.TextParagraph par = pars[parNum];
            Spire.Presentation.TextParagraphProperties pp = par.ParagraphProperties;

            // A paragraph with an undefined or absent bullet, or with empty text, is written as a
            // plain element whatever else is set.
            bool isListItem = pp.TextTextBulletType != Spire.Presentation.TextBulletType.UnDefined
                && pp.TextTextBulletType != Spire.Presentation.TextBulletType.None
                && par.TextInternal.Length > 0;

            if (isListItem)
                oWriter.WriteStartElement("");
            else
                oWriter.WriteStartElement("");

            oWriter.WriteAttribute("", TextStyleSerializer.BuildParagraphValue(pp));
            // Level 0 writes no level attribute.
            if (pp.Level > 0)
                oWriter.WriteAttribute("", string.Concat("", pp.Level));

            if (isListItem)
            {
                if (pp.TextTextBulletType == Spire.Presentation.TextBulletType.Picture)
                {
                    string imgName = null;
                    if (pp.BulletPicture.EmbedImage != null)
                    {
                        BitmapImageData jh = pp.BulletPicture.EmbedImage as BitmapImageData;
                        byte[] b = jh.__n4e07408562bedb8b60ce05c1();
                        BorderStyle2 storage;
                        // The out storage picks the reference. Unsupported gives no image, and
                        // Linked takes a name from the record store by index. Any other value
                        // formats jh's value together with the Base64 of the image bytes.
                        int imageIndex = imageNamer.mlc(pres, jh, b, "", jh.__nd4735e3a265e16eee03f5971(), "", out storage);

                        if (storage != BorderStyle2.Unsupported)
                        {
                            if (storage != BorderStyle2.Linked)
                                imgName = string.Format("", jh.__nd4735e3a265e16eee03f5971(), System.Convert.ToBase64String(b));
                            else
                                imgName = pres.__n5feceb66ffc86f38d952786c(imageIndex, 0);
                        }
                    }
                    else
                    {
                        // Without an embedded image the bullet URL is used as it is; if it is
                        // null, no image is written.
                        imgName = pp.BulletPicture.Url;
                    }

                    if (imgName != null)
                    {
                        if (oWriter.m_UseStyledSpans)
                        {
                            oWriter.WriteStartElement("");
                            oWriter.WriteAttribute("", "");
                        }

                        oWriter.WriteStartElement("");
                        oWriter.WriteAttribute("", imgName);
                        oWriter.WriteAttribute("", "");
                        // Closing while the image start tag is still open ends the element in its
                        // short form.
                        oWriter.WriteEndElement();

                        if (oWriter.m_UseStyledSpans)
                            oWriter.WriteEndElement();
                    }
                }
                else
                {
                    oWriter.WriteStartElement("");
                    oWriter.WriteAttribute("", TextStyleSerializer.BuildParagraphMarkup(par, oWriter.m_UseStyledSpans, activeSlide, m));
                    // The bullet text passes through WriteText, so markup characters in it are
                    // escaped.
                    oWriter.WriteText(spans[parNum]);
                    oWriter.WriteEndElement();
                }
            }
            else
            {
                string text = par.TextInternal;
                // Only a paragraph whose text is empty, or is one space or control character other
                // than tab, vertical tab, newline or carriage return, reaches this call.
                if (text == "" || (text.Length == 1 && text[0] <= ' ' && text[0] != '\t' && text[0] != '\v' && text[0] != '\n' && text[0] != '\r'))
                    oWriter.WriteText("");
            }

            for (int span_num = 0; span_num < par.TextRanges.Count; span_num++)
            {
                Spire.Presentation.TextRange span = par.TextRanges[span_num];

                oWriter.WriteStartElement("");
                oWriter.WriteAttribute("", TextStyleSerializer.BuildRangeValue(span.Format, oWriter.m_UseStyledSpans, activeSlide, m));

                // Counts the inner elements opened for this range, so exactly that many are closed
                // before the range element itself.
                int openTags = 0;

                if (span.Format.TextStrikethroughType != Spire.Presentation.TextStrikethroughType.UnDefined
                    && span.Format.TextStrikethroughType != Spire.Presentation.TextStrikethroughType.None)
                {
                    oWriter.WriteStartElement("");
                    openTags++;
                }

                if (span.Format.TextUnderlineType != Spire.Presentation.TextUnderlineType.UnDefined
                    && span.Format.TextUnderlineType != Spire.Presentation.TextUnderlineType.None)
                {
                    oWriter.WriteStartElement("");
                    openTags++;
                }

                // <a href></a>
                if (span.Format.Click != null && span.Format.Click.Address != null)
                {
                    oWriter.WriteStartElement("");
                    oWriter.WriteAttribute("", span.Format.Click.Address);
                    openTags++;
                }

                oWriter.WriteText(span.TextInternal);

                // The post-decrement runs the body openTags times; strikethrough plus a link gives
                // two closes.
                while (openTags-- > 0)
                    oWriter.WriteEndElement();

                oWriter.WriteEndElement();
            } // end span

            oWriter.WriteEndElement();
        } // end par

        // Taken before the body and html end tags, so the fragment leaves them out.
        Fragment_End = oWriter.m_Buffer.Length;
        if (pi.ppl())
        {
            oWriter.m_Buffer.Append("");
            oWriter.WriteComment("");
        }

        oWriter.WriteEndElement();   // Body End Tag
        oWriter.WriteEndElement();   // Html End Tag
        Html_End = oWriter.m_Buffer.Length;

        // Each offset is the UTF-8 byte length of the buffer up to the recorded character
        // position; non-ASCII text before a point makes its byte offset larger than its character
        // index.
        if (pi.ppl())
        {
            WriteOffset(sb, StartHtmlOffset, System.Text.Encoding.UTF8.GetByteCount(sb.ToString(0, Html_Start)));
            WriteOffset(sb, EndHtmlOffset, System.Text.Encoding.UTF8.GetByteCount(sb.ToString(0, Html_End)));
            WriteOffset(sb, StartFragmentOffset, System.Text.Encoding.UTF8.GetByteCount(sb.ToString(0, Fragment_Start)));
            WriteOffset(sb, EndFragmentOffset, System.Text.Encoding.UTF8.GetByteCount(sb.ToString(0, Fragment_End)));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Only BuildHtml creates instances, and it hands over the buffer it later reads back.
    /// </summary>
    private HtmlClipboardWriter(System.Text.StringBuilder sb, SlideSource pi) {
		m_Buffer = sb;
		pic = pi;
	}

	/// <summary>
	/// Writes an element with two attributes and closes it at once; WriteAttribute skips a null
	/// value.
	/// </summary>
	private void WriteHeadElement(string tn, string st) {
	    WriteStartElement("");
	    this.WriteAttribute("", tn);
	    this.WriteAttribute("", st);
	    WriteEndElement();
	}

	private void WriteMetaElement(string tn, string st) {
	    // write the start tag and the rest of the attributes
	    WriteStartElement("");
	    this.WriteAttribute("", tn);
	    this.WriteAttribute("", st);
	    WriteEndElement();
	}

	/// <summary>
	/// Overwrites characters of buf from index at with the formatted number and never inserts. A
	/// longer number runs into the header text that follows, and a shorter one leaves the rest of
	/// the placeholder in place.
	/// </summary>
	private static void WriteOffset(System.Text.StringBuilder buf, int at, int hl)
	{
	    string hs = hl.ToString("");
	    for (int i = 0; i < hs.Length; i++)
	        buf[at + i] = hs[i];
	}

	/// <summary>
	/// Any pending start tag is closed first, so a child always begins after its parent's tag is
	/// complete; the name is then pushed for WriteEndElement.
	/// </summary>
	private void WriteStartElement(string tn)
	{
	    if (_isRowHasOpenTag)
	    {
	        CloseStartTag();
	    }
	    m_Buffer.AppendFormat("", tn); // Add start element to buffer
	    _isRowHasOpenTag = true; // Set open tag string is turned on
	    m_OpenElements.Add(tn);
	}

	/// <summary>
	/// After this, WriteAttribute throws until another start element is written.
	/// </summary>
	private void CloseStartTag()
	{
	    _isRowHasOpenTag = false;
	    this.WriteRaw("", false, false);
	}

	/// <summary>
	/// Copies str while escaping markup characters and converting whitespace. Runs of ordinary
	/// characters are tracked as the range si to sn and flushed in one WriteRaw when a special
	/// character or the end is reached.
	/// </summary>
	private void WriteText(string str)
	{
	    if (_isRowHasOpenTag)
	        CloseStartTag();

	    int si = 0; // start of the pending run in the source
	    int sn = 0; // current position in the source

	    while (sn < str.Length)
	    {
	        char ch = str[sn];

	        // Each of the three markup characters flushes the pending run, writes its replacement
	        // and skips one character.
	        if (ch == '<')
	        {
	            if (si < sn)
	                this.WriteRaw(str, si, sn - si, false, false);
	            this.WriteRaw("", false, false);
	            si = sn = sn + 1;
	        }
	        else if (ch == '>')
	        {
	            if (si < sn)
	                this.WriteRaw(str, si, sn - si, false, false);
	            this.WriteRaw("", false, false);
	            si = sn = sn + 1;
	        }
	        else if (ch == '&')
	        {
	            if (si < sn)
	                this.WriteRaw(str, si, sn - si, false, false);
	            this.WriteRaw("", false, false);
	            si = sn = sn + 1;
	        }
	        else if (ch > ' ')
	        {
	            sn++;
	        }
	        else
	        {
	            if (si < sn)
	                this.WriteRaw(str, si, sn - si, false, false);

	            // Newline, carriage return and vertical tab each become an empty element, so
	            // "\r\n" yields two of them.
	            if (ch == '\n' || ch == '\r' || ch == '\v')
	            {
	                WriteStartElement("");
	                WriteEndElement();
	                si = sn = sn + 1;
	            }
	            else if (ch == '\t')
	            {
	                // i ends just past the run of consecutive tabs; "\t\t\tx" at sn 0 gives i 3,
	                // so 3 reaches the span attribute and three tab units are written.
	                int i = sn + 1;
	                while (i < str.Length && str[i] == '\t')
	                    i++;

	                if (m_UseStyledSpans)
	                {
	                    WriteStartElement("");
	                    this.WriteAttribute("", string.Format("", i - sn));
	                    CloseStartTag();
	                }

	                while (sn < i)
	                {
	                    sn++;
	                    // Breaks are allowed both before and after each unit, so a long tab run
	                    // can wrap the line.
	                    this.WriteRaw("", true, true);
	                }

	                if (m_UseStyledSpans)
	                    WriteEndElement();

	                si = sn;
	            }
	            else
	            {
	                // x ends past the run of spaces and other control characters, stopping at tabs
	                // and line breaks. Three spaces at sn 0 give x 3, which writes two
	                // non-breaking spaces and then one WriteSpace.
	                int x = sn + 1;
	                while (x < str.Length && str[x] <= ' ' && str[x] != '\t' && str[x] != '\n' && str[x] != '\r' && str[x] != '\v')
	                    x++;

	                // A single space (x equal to sn + 1) gets no wrapper and becomes one plain
	                // space.
	                bool p = m_UseStyledSpans && sn + 1 < x; // wrap the run in its own element

	                if (p)
	                {
	                    WriteStartElement("");
	                    this.WriteAttribute("", "");
	                    CloseStartTag();
	                }

	                while (sn < x - 1)
	                {
	                    sn++;
	                    this.WriteRaw('\u00A0', false, false);
	                }

	                if (p)
	                    WriteEndElement();

	                // The last character of the run becomes an ordinary space, or a line break if
	                // the line is full, so wrapping can happen here.
	                this.WriteSpace();
	                sn++;
	                si = sn;
	            }
	        }
	    }

	    // Flushes the trailing run of ordinary characters.
	    if (si < sn)
	        this.WriteRaw(str, si, sn - si, false, false);
	}

	/// <summary>
	/// Throws unless a start tag is still open, and a null name or value writes nothing. A line
	/// break may be inserted before the name or the separator, but never inside the escaped value.
	/// </summary>
	private void WriteAttribute(string Record, string RecordValue) // create attribute
	{
	    if (!_isRowHasOpenTag)
	        throw new System.InvalidOperationException("");

	    if (Record == null)
	        return;

	    if (RecordValue == null)
	        return;

	    this.WriteSpace();
	    WriteRaw(Record, true, false);
	    WriteRaw("", true, false);
	    WriteRaw(EscapeAttributeValue(RecordValue), false, false);
	    WriteRaw('"', false, false);
	}

	/// <summary>
	/// Replaces only ampersand and double quote; angle brackets and all other characters are copied
	/// unchanged.
	/// </summary>
	private string EscapeAttributeValue(string crString)
	{
	    System.Text.StringBuilder c = new System.Text.StringBuilder(crString.Length + crString.Length / 8);

	    for (int current_pos = 0; current_pos < crString.Length; current_pos++)
	    {
	        if (crString[current_pos] == '&')
	            c.Append("");
	        else if (crString[current_pos] == '"')
	            c.Append("");
	        else
	            c.Append(crString[current_pos]);
	    }

	    return c.ToString();
	}

	/// <summary>
	/// With the start tag still open, the element is closed in short form; otherwise an end tag is
	/// built from the last pushed name. With no open elements, the list index throws.
	/// </summary>
	private void WriteEndElement() {
		// Add end element to buffer
		if (_isRowHasOpenTag)
		    this.WriteRaw("", false, false);
		else
		    this.WriteRaw(string.Format("", m_OpenElements[m_OpenElements.Count - 1]), false, false);

		m_OpenElements.RemoveAt(m_OpenElements.Count - 1);

		_isRowHasOpenTag = false;
	}

	/// <summary>
	/// Comment text is not counted toward the line length, and the count restarts at zero after the
	/// comment.
	/// </summary>
	private void WriteComment(string dv)
	{
	    // Checks if the html element has open start tags
	    if (_isRowHasOpenTag)
	        CloseStartTag();

	    if (dv.IndexOf("") >= 0)
	        dv = dv.Replace("", "");

	    m_Buffer.Append("");
	    m_Buffer.Append(dv);
	    m_Buffer.Append("");

	    m_RowLength = 0;
	}

	private void WriteRaw(string st, bool cx, bool li) {
		this.WriteRaw(st, 0, st.Length, cx, li);
	}

	/// <summary>
	/// With cx, a break comes first if the line is full or would reach 80 after len more
	/// characters; with li, a break follows once the line reaches 80. For example, at 75 with len 5
	/// and cx set, the break comes first and the row restarts at 5.
	/// </summary>
	private void WriteRaw(string st, int sn, int len, bool cx, bool li) {
	    if (cx && (m_RowLength >= MaxLineLength || m_RowLength + len >= MaxLineLength))
	    {
	        m_Buffer.Append("");
	        m_RowLength = 0;
	    }

	    m_Buffer.Append(st, sn, len);
	    m_RowLength += len;

	    if (li && m_RowLength >= MaxLineLength)
	    {
	        m_Buffer.Append("");
	        m_RowLength = 0;
	    }
	}

	/// <summary>
	/// The break-before check here does not add the character itself, so at 79 the character is
	/// written without a break.
	/// </summary>
	private void WriteRaw(char ch, bool cx, bool li) {
	    if (cx && m_RowLength >= MaxLineLength) {
	        m_Buffer.Append("");
	        m_RowLength = 0;
	    }

	    m_Buffer.Append(ch);
	    m_RowLength++;

	    if (li && m_RowLength >= MaxLineLength) {
	        m_Buffer.Append("");
	        m_RowLength = 0;
	    }
	}

    // Outputs a space, or a line break when the line is full
    private void WriteSpace() {
        // If the current line has reached the maximum length, add a new line
        if (m_RowLength >= MaxLineLength)
        {
            // At 80 or more the break takes the place of the space instead of following it.
            m_Buffer.Append("");
            m_RowLength = 0;
            return;
        }

        m_Buffer.Append(' ');
        m_RowLength++;
    }

}
