/// <summary>
/// Turns a range of a character array holding HTML-like markup into a series of callbacks, in three
/// passes over a shared list of segments. Tokenize scans the characters once and records text runs,
/// start tags with decoded attributes, and end tags as index ranges into the same array.
/// BalanceTags rewrites that list in place so every start tag gets a matching end tag, closing and
/// reopening elements as the static tag tables direct. Dispatch then walks the balanced list with a
/// stack of ParseState flags and calls the abstract handlers, decoding entities and collapsing
/// whitespace through DecodeText. The lastWasSpace flag lives across DecodeText calls, so a
/// whitespace run split by tags still collapses to one space.
/// </summary>
internal abstract class HtmlParser
{
    internal bool KeepWhitespace;
    internal bool TrimText;
    /// <summary>
    /// Carries whitespace-collapsing state between DecodeText calls. It is also changed while
    /// attribute values are decoded during tokenizing, so its value when Dispatch starts is
    /// whatever the last attribute left.
    /// </summary>
    private bool lastWasSpace;
    /// <summary>
    /// Tag names that get an end tag right after their start tag. Their explicit end tags are
    /// dropped while balancing.
    /// </summary>
    private static System.Collections.Hashtable emptyTags;
    /// <summary>
    /// Tag names that BalanceTags closes and reopens around other elements, and whose empty
    /// start/end pairs it removes.
    /// </summary>
    private static System.Collections.Hashtable formattingTags;
    /// <summary>
    /// Entity name to boxed char. Lookups are case-sensitive, which keeps pairs such as Agrave and
    /// agrave apart.
    /// </summary>
    private static System.Collections.Hashtable entities;
    /// <summary>
    /// Tag names whose content up to the matching close tag is kept as one text segment, with no
    /// tags parsed inside it.
    /// </summary>
    private static System.Collections.Hashtable rawTextTags;
    internal abstract void OnText(string text);
    /// <summary>
    /// Attribute keys are the names exactly as written, in a case-sensitive Hashtable, and values
    /// are already entity-decoded. A name repeated in one tag keeps its last value, and an
    /// attribute with no '=' is not stored.
    /// </summary>
    internal abstract void OnStartTag(string tagName, System.Collections.IDictionary attributes);
    internal abstract void OnEndTag(string tagName);
    /// <summary>
    /// Receives text decoded while the current state's Active flag is set. The default body
    /// discards it.
    /// </summary>
    internal virtual void OnOtherText(string text)
    {
    }
    /// <summary>
    /// The three passes must run in this order. BalanceTags works on the list Tokenize built, and
    /// all three read offsets into text, so the array must stay unchanged until Parse returns.
    /// </summary>
    internal void Parse(char[] text, int start, int length)
    {
        System.Collections.ArrayList segments = this.Tokenize(text, start, length);
        BalanceTags(segments, text);
        this.Dispatch(segments, text);
    }
    /// <summary>
    /// Returns segments in source order. Comments, bracketed sections and processing instructions
    /// produce no segment. Text segments hold offsets into text, with EndIndex exclusive.
    /// </summary>
    private System.Collections.ArrayList Tokenize(
        char[] text,
        int start,
        int length)
    {
        System.Collections.ArrayList segments = new System.Collections.ArrayList();
        int end = start + length;
        int pos = start;
        while (pos < end)
        {
            int textStart = pos;
            while (pos < end && text[pos] != '<')
                pos++;
            // Text before the next '<' becomes one segment. Nothing is added when a '<' follows
            // directly.
            if (textStart < pos)
                segments.Add(new TextSegment(textStart, pos));
            if (pos >= end)
                break;

            int tagStart = pos;
            pos++;
            // Reads the character after '<'. It decides the kind of markup and, for a start tag,
            // is the first character of the name.
            char current = text[pos++];
            char previous = ' ';
            char kind = current;
            // Markup that starts with '!' and is neither "[" nor "--" consumes only those two
            // characters. The rest, up to the next '<', becomes a text segment. For example,
            // "<!DOCTYPE html>" leaves "OCTYPE html>" as text.
            if (kind == '!')
            {
                current = text[pos++];
                // Skips a bracketed section by counting nested brackets. For example,
                // "<![CDATA[x]]>" goes 1, 2, 1, 0 and the trailing '>' is skipped, so the content
                // x never becomes a segment.
                if (current == '[')
                {
                    int depth = 1;
                    while (pos < end && depth > 0)
                    {
                        if (text[pos] == '[')
                            depth++;
                        else if (text[pos] == ']')
                            depth--;
                        pos++;
                    }
                    if (pos < end && text[pos] == '>')
                        pos++;
                }
                else if (current == '-' && text[pos] == '-')
                {
                    // Scans a comment until two '-' characters in a row, then steps over one more
                    // character, normally the '>'. "<!-- a -->" adds nothing to segments.
                    current = text[pos++];
                    while (pos < end && !(current == '-' && previous == '-'))
                    {
                        previous = current;
                        current = text[pos++];
                    }
                    if (pos < end)
                        pos++;
                }
            }
            else if (kind == '/')
            {
                // An end tag name runs until whitespace or '>'. Only "</name>" with '>' right
                // after the name becomes an EndTag.
                int nameStart = pos;
                while (pos < end && text[pos] > ' ' && text[pos] != '>')
                    pos++;
                int nameEnd = pos;
                if (pos < end && text[pos] == '>')
                {
                    pos++;
                    segments.Add(new EndTag(tagStart, pos, text, nameStart, nameEnd));
                }
                else
                {
                    // For "</b >" the characters "</b" become text, and " >" becomes text on the
                    // next pass of the outer loop.
                    segments.Add(new TextSegment(tagStart, pos));
                }
            }
            else if (kind == '?')
            {
                // Skips a processing instruction up to "?>". Running off the end of the range
                // throws DocumentReadException instead of leaving it open.
                while (!(current == '>' && previous == '?'))
                {
                    previous = current;
                    if (pos >= end)
                        throw new DocumentReadException(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17));
                    current = text[pos++];
                }
            }
            else
            {
                // Steps back one character because the first character of the name was already
                // consumed into kind.
                int nameStart = pos = pos - 1;
                while (pos < end && text[pos] > ' ' && text[pos] != '/' && text[pos] != '>')
                    pos++;
                int nameEnd = pos;
                bool selfClosing = false;
                while (pos < end && text[pos] <= ' ')
                    pos++;
                System.Collections.Hashtable attributes = new System.Collections.Hashtable();
                // Reads attributes until '/' or '>'. Whitespace between attributes is skipped at
                // the end of each pass.
                while (pos < end && text[pos] != '/' && text[pos] != '>')
                {
                    int attrStart = pos;
                    while (pos < end && text[pos] > ' ' && text[pos] != '=' && text[pos] != '>')
                        pos++;
                    int attrEnd = pos;
                    while (pos < end && text[pos] <= ' ')
                        pos++;
                    // Only name=value pairs are stored. Whitespace may surround the '='.
                    if (pos < end && text[pos] == '=')
                    {
                        pos++;
                        while (pos < end && text[pos] <= ' ')
                            pos++;
                        int valueStart;
                        int valueEnd;
                        // A quoted value runs to the matching quote and may hold spaces or '>'. An
                        // unquoted value stops at whitespace or '>'.
                        if (pos < end && (text[pos] == '\'' || text[pos] == '"'))
                        {
                            char quote = text[pos++];
                            valueStart = pos;
                            while (pos < end && text[pos] != quote)
                                pos++;
                            valueEnd = pos;
                            if (pos < end)
                                pos++;
                        }
                        else
                        {
                            valueStart = pos;
                            while (pos < end && text[pos] > ' ' && text[pos] != '>')
                                pos++;
                            valueEnd = pos;
                        }
                        // Values are decoded with whitespace kept and entities expanded, so a="x
                        // &amp; y" stores "x & y".
                        attributes[new string(text, attrStart, attrEnd - attrStart)] =
                            this.DecodeText(text, valueStart, valueEnd - valueStart);
                    }
                    while (pos < end && text[pos] <= ' ')
                        pos++;
                }
                // A '/' right before the end marks the tag self-closing. The character after it,
                // normally '>', is then stepped over.
                if (pos < end && text[pos] == '/')
                {
                    pos++;
                    selfClosing = true;
                }
                if (pos < end)
                    pos++;
                StartTag tag = new StartTag(tagStart, pos, text, nameStart, nameEnd, attributes, selfClosing);
                segments.Add(tag);
                // For a raw-text tag the content is scanned directly for its close tag, so any '<'
                // inside stays part of the text.
                if (!tag.IsSelfClosing && HtmlParser.rawTextTags.Contains(tag.TagName))
                {
                    int contentStart = pos;
                    while (pos + 1 < end)
                    {
                        // Matches "</" followed by the tag name in any letter case. The bounds
                        // check keeps the name comparison and the first read at closeEnd inside
                        // the range.
                        if (text[pos] == '<' && text[pos + 1] == '/' &&
                            pos + 2 + tag.TagName.Length < end &&
                            this.tagComparer.Compare(new string(text, pos + 2, tag.TagName.Length), tag.TagName) == 0)
                        {
                            int closeEnd = pos + 2 + tag.TagName.Length;
                            while (closeEnd < end && text[closeEnd] <= ' ')
                                closeEnd++;
                            // Whitespace may sit between the name and '>'. For "<hr>a<b></HR >"
                            // this yields text "a<b>" and a synthetic EndTag. A longer name such
                            // as "</hrx>" fails here and the scan goes on.
                            if (text[closeEnd] == '>')
                            {
                                if (contentStart < pos)
                                    segments.Add(new TextSegment(contentStart, pos));
                                // The synthetic EndTag has no source range. It reuses the already
                                // lower-cased start tag name.
                                segments.Add(new EndTag(tag.TagName));
                                pos = closeEnd + 1;
                                break;
                            }
                        }
                        pos++;
                    }
                }
            }
        }
        return segments;
    }
    /// <summary>
    /// Builds a new list and copies it back into segments. Open start tags are tracked on a stack
    /// of OpenElement, and each one records its index in result so later inserts can place tags
    /// around it. End tags with no open element of that name are dropped.
    /// </summary>
    private static void BalanceTags(
        System.Collections.ArrayList segments,
        char[] text)
    {
        System.Collections.ArrayList open = new System.Collections.ArrayList();
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        // Formatting elements that stay open when an enclosing non-formatting element is closed.
        // Their start tags are added again after that end tag.
        System.Collections.ArrayList reopened = new System.Collections.ArrayList();
        for (int i = 0; i < segments.Count; i++)
        {
            if (segments[i] is StartTag)
            {
                StartTag startTag = (StartTag)segments[i];
                result.Add(startTag);
                // Empty and self-closing tags are closed at once and never go on the open stack.
                if (startTag.IsSelfClosing || HtmlParser.emptyTags.Contains(startTag.TagName))
                    result.Add(new EndTag(startTag.TagName));
                else
                    open.Add(new OpenElement(startTag, result.Count - 1));
            }
            else if (segments[i] is EndTag)
            {
                EndTag endTag = (EndTag)segments[i];
                if (HtmlParser.emptyTags.Contains(endTag.LowerName))
                    continue;
                // Names are compared ordinally. Both sides were lower-cased when their segments
                // were built, so letter case does not matter.
                if (open.Count > 0 && ((OpenElement)open[open.Count - 1]).Start.TagName == endTag.LowerName)
                {
                    open.RemoveAt(open.Count - 1);
                    result.Add(endTag);
                }
                else if (HtmlParser.formattingTags.Contains(endTag.LowerName))
                {
                    // A formatting end tag that does not close the innermost element closes the
                    // nearest open element of that name. The search runs from the top of the
                    // stack.
                    int match = open.Count - 1;
                    while (match >= 0 && ((OpenElement)open[match]).Start.TagName != endTag.LowerName)
                        match--;
                    if (match >= 0)
                    {
                        StartTag matchedStart = ((OpenElement)open[match]).Start;
                        // Closes the formatting element just before the start of each element
                        // opened inside it and reopens it just inside. For "<p><div>x</p>" result
                        // becomes p,/p,div,p,x,/p, and the cleanup below reduces this to
                        // div,p,x,/p.
                        for (int j = match + 1; j < open.Count; j++)
                        {
                            int index = ((OpenElement)open[j]).Index;
                            InsertSegment(result, index, endTag, open, j);
                            // The first insert pushed element j's start from index to index+1, so
                            // index+2 is right after it. Passing j+1 leaves element j's
                            // already-updated index alone.
                            InsertSegment(result, index + 2, matchedStart, open, j + 1);
                        }
                        // The matched element leaves the stack, and the end tag closes its
                        // reopened copy at the current position.
                        open.RemoveAt(match);
                        result.Add(endTag);
                    }
                }
                else
                {
                    int match = open.Count - 1;
                    while (match >= 0 && ((OpenElement)open[match]).Start.TagName != endTag.LowerName)
                        match--;
                    if (match >= 0)
                    {
                        // Closes, innermost first, every element opened after the match.
                        // Non-formatting ones leave the stack. Formatting ones stay on it and are
                        // queued for reopening.
                        for (int j = open.Count - 1; j > match; j--)
                        {
                            OpenElement element = (OpenElement)open[j];
                            if (HtmlParser.formattingTags.Contains(element.Start.TagName))
                                reopened.Add(element.Start);
                            else
                                open.RemoveAt(j);
                            result.Add(new EndTag(element.Start.TagName));
                        }
                        open.RemoveAt(match);
                        result.Add(endTag);
                        // Reopens the queued formatting elements after the closed one. For
                        // "<div><p>a</div>b" the result is div,p,a,/p,/div,p,b,/p.
                        result.AddRange(reopened);
                        reopened.Clear();
                    }
                }
            }
            else if (segments[i] is TextSegment)
            {
                result.Add(segments[i]);
            }
        }
        // Elements still open at the end of input are closed innermost first.
        for (int k = open.Count - 1; k >= 0; k--)
        {
            OpenElement element = (OpenElement)open[k];
            result.Add(new EndTag(element.Start.TagName));
        }
        // Removes a formatting start tag followed at once by its own end tag.
        for (int k = 1; k < result.Count; k++)
        {
            if (!(result[k] is EndTag))
                continue;
            EndTag endTag = (EndTag)result[k];
            if (!HtmlParser.formattingTags.Contains(endTag.LowerName))
                continue;
            if (!(result[k - 1] is StartTag))
                continue;
            StartTag startTag = (StartTag)result[k - 1];
            if (startTag.TagName == endTag.LowerName)
            {
                result.RemoveAt(k - 1);
                result.RemoveAt(k - 1);
                // Steps back so that, after the loop increment, the pair that became adjacent
                // through the removal is checked too, which handles nested empty pairs.
                k -= 2;
            }
        }
        // Replaces the contents of the caller's list rather than the list itself, so Parse's
        // reference sees the balanced result.
        segments.Clear();
        segments.Capacity = result.Count;
        segments.AddRange(result);
    }
    /// <summary>
    /// Inserts segment at index. Open elements from firstOpen on whose recorded index is at or past
    /// the insertion point shift by one, which keeps OpenElement.Index pointing at each start tag.
    /// </summary>
    private static void InsertSegment(System.Collections.ArrayList segments, int index, HtmlParser.Segment segment, System.Collections.ArrayList open, int firstOpen)
    {
        segments.Insert(index, segment);
        for (int i = firstOpen; i < open.Count; i++)
        {
            OpenElement element = (OpenElement)open[i];
            if (element.Index >= index)
                element.Index++;
        }
    }
    /// <summary>
    /// Walks the balanced segments and keeps a stack of ParseState. Each start tag pushes the
    /// current state and makes a child copy, and each end tag restores the state saved by its start
    /// tag. This depends on BalanceTags having paired every end tag with an earlier start tag.
    /// </summary>
    private void Dispatch(
        System.Collections.ArrayList segments,
        char[] text)
    {
        System.Collections.ArrayList states = new System.Collections.ArrayList();
        ParseState state = new ParseState();
        foreach (object segment in segments)
        {
            if (segment is StartTag)
            {
                StartTag tag = (StartTag)segment;
                // The check uses the parent state, so a tag that sets Pending is still reported
                // itself while everything inside it is suppressed.
                if (!state.Pending)
                    this.OnStartTag(tag.TagName, tag.Attributes);
                states.Add(state);
                // The child inherits all four flags, so settings made below hold for this
                // element's whole subtree.
                state = new ParseState(state);
                string name = tag.TagName;
                if (name != null)
                {
                    // Each branch compares the tag name with a value returned by b and sets flags
                    // only on the child state. Emitted keeps whitespace, Closed turns off entity
                    // decoding, Pending suppresses output, and Active routes text to OnOtherText.
                    if (name == Spire.Presentation.Collections.AnimationEffectCollection.b("", 13))
                    {
                        state.Emitted = true;
                    }
                    else if (name == Spire.Presentation.Collections.AnimationEffectCollection.b("", 13) ||
                        name == Spire.Presentation.Collections.AnimationEffectCollection.b("", 13))
                    {
                        state.Emitted = true;
                        state.Closed = true;
                        state.Active = true;
                    }
                    else if (name == Spire.Presentation.Collections.AnimationEffectCollection.b("", 13))
                    {
                        state.Emitted = true;
                        state.Closed = true;
                    }
                    else if (name == Spire.Presentation.Collections.AnimationEffectCollection.b("", 13))
                    {
                        state.Pending = true;
                    }
                    else if (name == Spire.Presentation.Collections.AnimationEffectCollection.b("", 13))
                    {
                        state.Active = false;
                    }
                }
                // Resetting the flag lets the first whitespace met later produce a space.
                if (state.Pending || state.Emitted)
                    lastWasSpace = false;
            }
            else if (segment is EndTag)
            {
                EndTag endTag = (EndTag)segment;
                // Restores the state that was current before the matching start tag, and uses its
                // Pending flag to decide whether this end tag is reported.
                state = (ParseState)states[states.Count - 1];
                if (!state.Pending)
                    this.OnEndTag(endTag.LowerName);
                states.RemoveAt(states.Count - 1);
            }
            else if (segment is TextSegment)
            {
                TextSegment textSegment = (TextSegment)segment;
                if (state.Pending)
                    continue;
                // Emitted is passed as keepWhitespace and Closed as raw. Segments that decode to
                // nothing, including whitespace collapsed after an earlier space, are skipped.
                string value = this.DecodeText(text, textSegment.StartIndex, textSegment.EndIndex - textSegment.StartIndex, state.Emitted, state.Closed);
                if (value.Length <= 0)
                    continue;
                // Text goes to OnText only when Active is false. The root state starts with Active
                // true, so top-level text goes to OnOtherText.
                if (!state.Active)
                    this.OnText(value);
                else
                    this.OnOtherText(value);
            }
        }
    }
    /// <summary>
    /// Used for attribute values. Whitespace is kept and entities are decoded.
    /// </summary>
    private string DecodeText(
        char[] text,
        int start,
        int length)
    {
        return this.DecodeText(text, start, length, true, false);
    }
    /// <summary>
    /// Copies length characters from start. Unless raw is set it replaces recognised entities with
    /// their character, and it keeps or collapses whitespace as the flags direct. Any character at
    /// or below ' ' counts as whitespace.
    /// </summary>
    private string DecodeText(
        char[] text,
        int start,
        int length,
        bool keepWhitespace,
        bool raw)
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder(length);
        int pos = start;
        int end = pos + length;
        while (pos < end)
        {
            char ch = text[pos++];
            // An '&' that does not form a complete known entity is output unchanged, and scanning
            // goes on right after it.
            if (!raw && ch == '&')
            {
                int entityStart = pos;
                if (pos < end && text[pos] == '#')
                {
                    // Numeric references accumulate into an int. For example "&#65;" gives 65 and
                    // "&#x41;" gives 0x41, both 'A'. The (char) cast keeps only the low 16 bits of
                    // code.
                    int code = 0;
                    pos++;
                    if (pos < end && (text[pos] == 'x' || text[pos] == 'X'))
                    {
                        pos++;
                        while (pos < end)
                        {
                            char digit = text[pos];
                            if (digit >= '0' && digit <= '9')
                                code = code * 16 + (digit - '0');
                            else if (digit >= 'A' && digit <= 'F')
                                code = code * 16 + (digit - 'A' + 10);
                            else if (digit >= 'a' && digit <= 'f')
                                code = code * 16 + (digit - 'a' + 10);
                            else
                                break;
                            pos++;
                        }
                    }
                    else
                    {
                        while (pos < end && text[pos] >= '0' && text[pos] <= '9')
                        {
                            code = code * 10 + (text[pos] - '0');
                            pos++;
                        }
                    }
                    // Without a closing ';' the reference is not decoded. "&#65" stays as written.
                    // "&#;" has no digits and decodes to char 0, which then counts as whitespace.
                    if (pos < end && text[pos] == ';')
                    {
                        ch = (char)code;
                        pos++;
                    }
                    else
                    {
                        pos = entityStart;
                    }
                }
                else
                {
                    // A named reference runs until whitespace, '&' or ';'. Only a name closed by
                    // ';' is looked up.
                    while (pos < end && text[pos] > ' ' && text[pos] != '&' && text[pos] != ';')
                        pos++;
                    if (pos < end && text[pos] == ';')
                    {
                        pos++;
                        // The key excludes the ';'. The unboxing cast works because every value in
                        // the table is stored as a char.
                        object entity = HtmlParser.entities[new string(text, entityStart, pos - entityStart - 1)];
                        if (entity != null)
                            ch = (char)entity;
                        else
                            pos = entityStart;
                    }
                    else
                    {
                        pos = entityStart;
                    }
                }
            }
            // Decoded characters go through the same test, so "&#32;" is collapsed like a literal
            // space while "&nbsp;" gives '\xA0' and is kept.
            if (ch > ' ')
            {
                result.Append(ch);
                lastWasSpace = false;
            }
            else if (keepWhitespace)
            {
                result.Append(ch);
            }
            else if (!lastWasSpace)
            {
                // Collapsing only: a run of whitespace gives one ' '. lastWasSpace persists across
                // calls, so a run split by a tag still gives a single space.
                result.Append(' ');
                lastWasSpace = true;
            }
        }
        return result.ToString();
    }
    /// <summary>
    /// Fills the static tables once per process, before any parser runs.
    /// </summary>
    static HtmlParser()
    {
        // The tag-name tables use invariant case-insensitive hashing and comparison, so lookups
        // ignore letter case.
        HtmlParser.emptyTags = new System.Collections.Hashtable(
            System.Collections.CaseInsensitiveHashCodeProvider.DefaultInvariant,
            System.Collections.CaseInsensitiveComparer.DefaultInvariant);
        HtmlParser.formattingTags = new System.Collections.Hashtable(
            System.Collections.CaseInsensitiveHashCodeProvider.DefaultInvariant,
            System.Collections.CaseInsensitiveComparer.DefaultInvariant);
        // The entity table uses default, case-sensitive keys.
        HtmlParser.entities = new System.Collections.Hashtable();
        HtmlParser.rawTextTags = new System.Collections.Hashtable(
            System.Collections.CaseInsensitiveHashCodeProvider.DefaultInvariant,
            System.Collections.CaseInsensitiveComparer.DefaultInvariant);
        HtmlParser.entities["quot"] =
            '"';
        HtmlParser.entities["amp"] =
            '&';
        HtmlParser.entities["apos"] =
            '\'';
        HtmlParser.entities["lt"] =
            '<';
        HtmlParser.entities["gt"] =
            '>';
        HtmlParser.entities["nbsp"] =
            '\xA0';
        HtmlParser.entities["iexcl"] =
            '\xA1';
        HtmlParser.entities["cent"] =
            '\xA2';
        HtmlParser.entities["pound"] =
            '\xA3';
        HtmlParser.entities["curren"] =
            '\xA4';
        HtmlParser.entities["yen"] =
            '\xA5';
        HtmlParser.entities["brvbar"] =
            '\xA6';
        HtmlParser.entities["sect"] =
            '\xA7';
        HtmlParser.entities["uml"] =
            '\xA8';
        HtmlParser.entities["copy"] =
            '\xA9';
        HtmlParser.entities["ordf"] =
            '\xAA';
        HtmlParser.entities["laquo"] =
            '\xAB';
        HtmlParser.entities["not"] =
            '\xAC';
        HtmlParser.entities["shy"] =
            '\xAD';
        HtmlParser.entities["reg"] =
            '\xAE';
        HtmlParser.entities["macr"] =
            '\xAF';
        HtmlParser.entities["deg"] =
            '\xB0';
        HtmlParser.entities["plusmn"] =
            '\xB1';
        HtmlParser.entities["sup2"] =
            '\xB2';
        HtmlParser.entities["sup3"] =
            '\xB3';
        HtmlParser.entities["acute"] =
            '\xB4';
        HtmlParser.entities["micro"] =
            '\xB5';
        HtmlParser.entities["para"] =
            '\xB6';
        HtmlParser.entities["middot"] =
            '\xB7';
        HtmlParser.entities["cedil"] =
            '\xB8';
        HtmlParser.entities["sup1"] =
            '\xB9';
        HtmlParser.entities["ordm"] =
            '\xBA';
        HtmlParser.entities["raquo"] =
            '\xBB';
        HtmlParser.entities["frac14"] =
            '\xBC';
        HtmlParser.entities["frac12"] =
            '\xBD';
        HtmlParser.entities["frac34"] =
            '\xBE';
        HtmlParser.entities["iquest"] =
            '\xBF';
        HtmlParser.entities["Agrave"] =
            '\xC0';
        HtmlParser.entities["Aacute"] =
            '\xC1';
        HtmlParser.entities["Acirc"] =
            '\xC2';
        HtmlParser.entities["Atilde"] =
            '\xC3';
        HtmlParser.entities["Auml"] =
            '\xC4';
        HtmlParser.entities["Aring"] =
            '\xC5';
        HtmlParser.entities["AElig"] =
            '\xC6';
        HtmlParser.entities["Ccedil"] =
            '\xC7';
        HtmlParser.entities["Egrave"] =
            '\xC8';
        HtmlParser.entities["Eacute"] =
            '\xC9';
        HtmlParser.entities["Ecirc"] =
            '\xCA';
        HtmlParser.entities["Euml"] =
            '\xCB';
        HtmlParser.entities["Igrave"] =
            '\xCC';
        HtmlParser.entities["Iacute"] =
            '\xCD';
        HtmlParser.entities["Icirc"] =
            '\xCE';
        HtmlParser.entities["Iuml"] =
            '\xCF';
        HtmlParser.entities["ETH"] =
            '\xD0';
        HtmlParser.entities["Ntilde"] =
            '\xD1';
        HtmlParser.entities["Ograve"] =
            '\xD2';
        HtmlParser.entities["Oacute"] =
            '\xD3';
        HtmlParser.entities["Ocirc"] =
            '\xD4';
        HtmlParser.entities["Otilde"] =
            '\xD5';
        HtmlParser.entities["Ouml"] =
            '\xD6';
        HtmlParser.entities["times"] =
            '\xD7';
        HtmlParser.entities["Oslash"] =
            '\xD8';
        HtmlParser.entities["Ugrave"] =
            '\xD9';
        HtmlParser.entities["Uacute"] =
            '\xDA';
        HtmlParser.entities["Ucirc"] =
            '\xDB';
        HtmlParser.entities["Uuml"] =
            '\xDC';
        HtmlParser.entities["Yacute"] =
            '\xDD';
        HtmlParser.entities["THORN"] =
            '\xDE';
        HtmlParser.entities["szlig"] =
            '\xDF';
        HtmlParser.entities["agrave"] =
            '\xE0';
        HtmlParser.entities["aacute"] =
            '\xE1';
        HtmlParser.entities["acirc"] =
            '\xE2';
        HtmlParser.entities["atilde"] =
            '\xE3';
        HtmlParser.entities["auml"] =
            '\xE4';
        HtmlParser.entities["aring"] =
            '\xE5';
        HtmlParser.entities["aelig"] =
            '\xE6';
        HtmlParser.entities["ccedil"] =
            '\xE7';
        HtmlParser.entities["egrave"] =
            '\xE8';
        HtmlParser.entities["eacute"] =
            '\xE9';
        HtmlParser.entities["ecirc"] =
            '\xEA';
        HtmlParser.entities["euml"] =
            '\xEB';
        HtmlParser.entities["igrave"] =
            '\xEC';
        HtmlParser.entities["iacute"] =
            '\xED';
        HtmlParser.entities["icirc"] =
            '\xEE';
        HtmlParser.entities["iuml"] =
            '\xEF';
        HtmlParser.entities["eth"] =
            '\xF0';
        HtmlParser.entities["ntilde"] =
            '\xF1';
        HtmlParser.entities["ograve"] =
            '\xF2';
        HtmlParser.entities["oacute"] =
            '\xF3';
        HtmlParser.entities["ocirc"] =
            '\xF4';
        HtmlParser.entities["otilde"] =
            '\xF5';
        HtmlParser.entities["ouml"] =
            '\xF6';
        HtmlParser.entities["divide"] =
            '\xF7';
        HtmlParser.entities["oslash"] =
            '\xF8';
        HtmlParser.entities["ugrave"] =
            '\xF9';
        HtmlParser.entities["uacute"] =
            '\xFA';
        HtmlParser.entities["ucirc"] =
            '\xFB';
        HtmlParser.entities["uuml"] =
            '\xFC';
        HtmlParser.entities["yacute"] =
            '\xFD';
        HtmlParser.entities["thorn"] =
            '\xFE';
        HtmlParser.entities["yuml"] =
            '\xFF';
        HtmlParser.entities["OElig"] =
            '\u0152';
        HtmlParser.entities["oelig"] =
            '\u0153';
        HtmlParser.entities["Scaron"] =
            '\u0160';
        HtmlParser.entities["scaron"] =
            '\u0161';
        HtmlParser.entities["Yuml"] =
            '\u0178';
        HtmlParser.entities["fnof"] =
            '\u0192';
        HtmlParser.entities["circ"] =
            '\u02C6';
        HtmlParser.entities["tilde"] =
            '\u02DC';
        HtmlParser.entities["Alpha"] =
            '\u0391';
        HtmlParser.entities["Beta"] =
            '\u0392';
        HtmlParser.entities["Gamma"] =
            '\u0393';
        HtmlParser.entities["Delta"] =
            '\u0394';
        HtmlParser.entities["Epsilon"] =
            '\u0395';
        HtmlParser.entities["Zeta"] =
            '\u0396';
        HtmlParser.entities["Eta"] =
            '\u0397';
        HtmlParser.entities["Theta"] =
            '\u0398';
        HtmlParser.entities["Iota"] =
            '\u0399';
        HtmlParser.entities["Kappa"] =
            '\u039A';
        HtmlParser.entities["Lambda"] =
            '\u039B';
        HtmlParser.entities["Mu"] =
            '\u039C';
        HtmlParser.entities["Nu"] =
            '\u039D';
        HtmlParser.entities["Xi"] =
            '\u039E';
        HtmlParser.entities["Omicron"] =
            '\u039F';
        HtmlParser.entities["Pi"] =
            '\u03A0';
        HtmlParser.entities["Rho"] =
            '\u03A1';
        HtmlParser.entities["Sigma"] =
            '\u03A3';
        HtmlParser.entities["Tau"] =
            '\u03A4';
        HtmlParser.entities["Upsilon"] =
            '\u03A5';
        HtmlParser.entities["Phi"] =
            '\u03A6';
        HtmlParser.entities["Chi"] =
            '\u03A7';
        HtmlParser.entities["Psi"] =
            '\u03A8';
        HtmlParser.entities["Omega"] =
            '\u03A9';
        HtmlParser.entities["alpha"] =
            '\u03B1';
        HtmlParser.entities["beta"] =
            '\u03B2';
        HtmlParser.entities["gamma"] =
            '\u03B3';
        HtmlParser.entities["delta"] =
            '\u03B4';
        HtmlParser.entities["epsilon"] =
            '\u03B5';
        HtmlParser.entities["zeta"] =
            '\u03B6';
        HtmlParser.entities["eta"] =
            '\u03B7';
        HtmlParser.entities["theta"] =
            '\u03B8';
        HtmlParser.entities["iota"] =
            '\u03B9';
        HtmlParser.entities["kappa"] =
            '\u03BA';
        HtmlParser.entities["lambda"] =
            '\u03BB';
        HtmlParser.entities["mu"] =
            '\u03BC';
        HtmlParser.entities["nu"] =
            '\u03BD';
        HtmlParser.entities["xi"] =
            '\u03BE';
        HtmlParser.entities["omicron"] =
            '\u03BF';
        HtmlParser.entities["pi"] =
            '\u03C0';
        HtmlParser.entities["rho"] =
            '\u03C1';
        HtmlParser.entities["sigmaf"] =
            '\u03C2';
        HtmlParser.entities["sigma"] =
            '\u03C3';
        HtmlParser.entities["tau"] =
            '\u03C4';
        HtmlParser.entities["upsilon"] =
            '\u03C5';
        HtmlParser.entities["phi"] =
            '\u03C6';
        HtmlParser.entities["chi"] =
            '\u03C7';
        HtmlParser.entities["psi"] =
            '\u03C8';
        HtmlParser.entities["omega"] =
            '\u03C9';
        HtmlParser.entities["thetasym"] =
            '\u03D1';
        HtmlParser.entities["upsih"] =
            '\u03D2';
        HtmlParser.entities["piv"] =
            '\u03D6';
        HtmlParser.entities["ensp"] =
            '\u2002';
        HtmlParser.entities["emsp"] =
            '\u2003';
        HtmlParser.entities["thinsp"] =
            '\u2009';
        HtmlParser.entities["zwnj"] =
            '\u200C';
        HtmlParser.entities["zwj"] =
            '\u200D';
        HtmlParser.entities["lrm"] =
            '\u200E';
        HtmlParser.entities["rlm"] =
            '\u200F';
        HtmlParser.entities["ndash"] =
            '\u2013';
        HtmlParser.entities["mdash"] =
            '\u2014';
        HtmlParser.entities["lsquo"] =
            '\u2018';
        HtmlParser.entities["rsquo"] =
            '\u2019';
        HtmlParser.entities["sbquo"] =
            '\u201A';
        HtmlParser.entities["ldquo"] =
            '\u201C';
        HtmlParser.entities["rdquo"] =
            '\u201D';
        HtmlParser.entities["bdquo"] =
            '\u201E';
        HtmlParser.entities["dagger"] =
            '\u2020';
        HtmlParser.entities["Dagger"] =
            '\u2021';
        HtmlParser.entities["bull"] =
            '\u2022';
        HtmlParser.entities["hellip"] =
            '\u2026';
        HtmlParser.entities["permil"] =
            '\u2030';
        HtmlParser.entities["prime"] =
            '\u2032';
        HtmlParser.entities["Prime"] =
            '\u2033';
        HtmlParser.entities["lsaquo"] =
            '\u2039';
        HtmlParser.entities["rsaquo"] =
            '\u203A';
        HtmlParser.entities["oline"] =
            '\u203E';
        HtmlParser.entities["frasl"] =
            '\u2044';
        HtmlParser.entities["euro"] =
            '\u20AC';
        HtmlParser.entities["image"] =
            '\u2111';
        HtmlParser.entities["weierp"] =
            '\u2118';
        HtmlParser.entities["real"] =
            '\u211C';
        HtmlParser.entities["trade"] =
            '\u2122';
        HtmlParser.entities["alefsym"] =
            '\u2135';
        HtmlParser.entities["larr"] =
            '\u2190';
        HtmlParser.entities["uarr"] =
            '\u2191';
        HtmlParser.entities["rarr"] =
            '\u2192';
        HtmlParser.entities["darr"] =
            '\u2193';
        HtmlParser.entities["harr"] =
            '\u2194';
        HtmlParser.entities["crarr"] =
            '\u21B5';
        HtmlParser.entities["lArr"] =
            '\u21D0';
        HtmlParser.entities["uArr"] =
            '\u21D1';
        HtmlParser.entities["rArr"] =
            '\u21D2';
        HtmlParser.entities["dArr"] =
            '\u21D3';
        HtmlParser.entities["hArr"] =
            '\u21D4';
        HtmlParser.entities["forall"] =
            '\u2200';
        HtmlParser.entities["part"] =
            '\u2202';
        HtmlParser.entities["exist"] =
            '\u2203';
        HtmlParser.entities["empty"] =
            '\u2205';
        HtmlParser.entities["nabla"] =
            '\u2207';
        HtmlParser.entities["isin"] =
            '\u2208';
        HtmlParser.entities["notin"] =
            '\u2209';
        HtmlParser.entities["ni"] =
            '\u220B';
        HtmlParser.entities["prod"] =
            '\u220F';
        HtmlParser.entities["sum"] =
            '\u2211';
        HtmlParser.entities["minus"] =
            '\u2212';
        HtmlParser.entities["lowast"] =
            '\u2217';
        HtmlParser.entities["radic"] =
            '\u221A';
        HtmlParser.entities["prop"] =
            '\u221D';
        HtmlParser.entities["infin"] =
            '\u221E';
        HtmlParser.entities["ang"] =
            '\u2220';
        HtmlParser.entities["and"] =
            '\u2227';
        HtmlParser.entities["or"] =
            '\u2228';
        HtmlParser.entities["cap"] =
            '\u2229';
        HtmlParser.entities["cup"] =
            '\u222A';
        HtmlParser.entities["int"] =
            '\u222B';
        HtmlParser.entities["there4"] =
            '\u2234';
        HtmlParser.entities["sim"] =
            '\u223C';
        HtmlParser.entities["cong"] =
            '\u2245';
        HtmlParser.entities["asymp"] =
            '\u2248';
        HtmlParser.entities["ne"] =
            '\u2260';
        HtmlParser.entities["equiv"] =
            '\u2261';
        HtmlParser.entities["le"] =
            '\u2264';
        HtmlParser.entities["ge"] =
            '\u2265';
        HtmlParser.entities["sub"] =
            '\u2282';
        HtmlParser.entities["sup"] =
            '\u2283';
        HtmlParser.entities["nsub"] =
            '\u2284';
        HtmlParser.entities["sube"] =
            '\u2286';
        HtmlParser.entities["supe"] =
            '\u2287';
        HtmlParser.entities["oplus"] =
            '\u2295';
        HtmlParser.entities["otimes"] =
            '\u2297';
        HtmlParser.entities["perp"] =
            '\u22A5';
        HtmlParser.entities["sdot"] =
            '\u22C5';
        HtmlParser.entities["lceil"] =
            '\u2308';
        HtmlParser.entities["rceil"] =
            '\u2309';
        HtmlParser.entities["lfloor"] =
            '\u230A';
        HtmlParser.entities["rfloor"] =
            '\u230B';
        HtmlParser.entities["lang"] =
            '\u2329';
        HtmlParser.entities["rang"] =
            '\u232A';
        HtmlParser.entities["loz"] =
            '\u25CA';
        HtmlParser.entities["spades"] =
            '\u2660';
        HtmlParser.entities["clubs"] =
            '\u2663';
        HtmlParser.entities["hearts"] =
            '\u2665';
        HtmlParser.entities["diams"] =
            '\u2666';
        // Tags listed here are closed right after their start tag during balancing.
        HtmlParser.emptyTags["lt"] = true;
        HtmlParser.emptyTags["gt"] = true;
        // Tags listed here are closed and reopened around other elements while balancing.
        HtmlParser.formattingTags["textarea"] =
            true;
        HtmlParser.formattingTags["pre"] =
            true;
        HtmlParser.formattingTags["script"] =
            true;
        HtmlParser.formattingTags["style"] =
            true;
        HtmlParser.formattingTags["p"] =
            true;
        HtmlParser.formattingTags["h1"] =
            true;
        HtmlParser.formattingTags["h2"] =
            true;
        HtmlParser.formattingTags["h3"] =
            true;
        HtmlParser.formattingTags["h4"] =
            true;
        HtmlParser.formattingTags["h5"] =
            true;
        HtmlParser.formattingTags["h6"] =
            true;
        HtmlParser.formattingTags["h7"] =
            true;
        HtmlParser.formattingTags["listing"] =
            true;
        HtmlParser.formattingTags["plaintext"] =
            true;
        HtmlParser.formattingTags["dd"] =
            true;
        HtmlParser.formattingTags["dt"] =
            true;
        HtmlParser.formattingTags["li"] =
            true;
        // Tags listed here have their content kept as raw text during tokenizing.
        HtmlParser.rawTextTags["br"] = true;
        HtmlParser.rawTextTags["hr"] =
            true;
    }
    /// <summary>
    /// Used only to match a raw-text close tag against its start tag name, ignoring case.
    /// </summary>
    private System.Collections.CaseInsensitiveComparer tagComparer =
        System.Collections.CaseInsensitiveComparer.DefaultInvariant;
    protected HtmlParser()
    {
    }
    private abstract class Segment
    {
        /// <summary>
        /// Offsets into the parsed character array. EndIndex is exclusive. Only text segments are
        /// read back through them, in Dispatch.
        /// </summary>
        public int StartIndex;
        public int EndIndex;
        protected Segment(
            int startIndex,
            int endIndex)
        {
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
        }
    }
    private class TextSegment : HtmlParser.Segment
    {
        public TextSegment(
            int startIndex,
            int endIndex)
            : base(startIndex, endIndex)
        {
        }
    }
    private class StartTag : HtmlParser.Segment
    {
        public string TagName;
        public System.Collections.IDictionary Attributes;
        public bool IsSelfClosing;
        public StartTag(
            int startIndex,
            int endIndex,
            char[] text,
            int nameStart,
            int nameEnd,
            System.Collections.IDictionary attributes,
            bool isSelfClosing)
            : base(startIndex, endIndex)
        {
            // Lower-cased invariantly, so comparisons with EndTag.LowerName can use plain
            // equality.
            this.TagName = new string(text, nameStart, nameEnd - nameStart).ToLower(System.Globalization.
                CultureInfo.InvariantCulture);
            this.Attributes = attributes;
            this.IsSelfClosing = isSelfClosing;
        }
    }
    private class EndTag : HtmlParser.Segment
    {
        public string LowerName;
        public EndTag(
            int startIndex,
            int endIndex,
            char[] text,
            int nameStart,
            int nameEnd)
            : base(startIndex, endIndex)
        {
            this.LowerName = new string(text, nameStart, nameEnd - nameStart).ToLower(System.Globalization.CultureInfo.
                InvariantCulture);
        }
        /// <summary>
        /// Builds a synthetic end tag with no source range. The caller must pass a name that is
        /// already lower-cased.
        /// </summary>
        public EndTag(string lowerName)
            : base(-1, -1)
        {
            this.LowerName = lowerName;
        }
    }
    private class OpenElement
    {
        public HtmlParser.StartTag Start;
        /// <summary>
        /// Index of this element's StartTag in BalanceTags' result list. InsertSegment updates it
        /// when tags are inserted before it.
        /// </summary>
        public int Index;
        public OpenElement(
            HtmlParser.StartTag start,
            int index)
        {
            this.Start = start;
            this.Index = index;
        }
    }
    private class ParseState
    {
        /// <summary>
        /// Flags read by Dispatch: Emitted is passed to DecodeText as keepWhitespace, Closed as
        /// raw, Active picks OnOtherText over OnText, and Pending suppresses both callbacks and
        /// text.
        /// </summary>
        public bool Emitted;
        public bool Closed;
        public bool Active;
        public bool Pending;
        public ParseState()
        {
            // The root state routes text to OnOtherText until a tag clears Active.
            this.Active = true;
        }
        /// <summary>
        /// Copies every flag so a child element starts with its parent's settings.
        /// </summary>
        public ParseState(HtmlParser.ParseState other)
        {
            this.Emitted = other.Emitted;
            this.Active = other.Active;
            this.Pending = other.Pending;
            this.Closed = other.Closed;
        }
    }
}
