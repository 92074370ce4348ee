/*
 * Turns nested XML element content into tagged strings stored on SharedStringItem objects
 * registered with the workbook context. ReadItems walks the children of the current element and
 * hands each cellXfs child to ReadItem. ReadItem builds an item from its attributes, adds it to
 * context.axma and fills a three-slot array per recognised child through ReadSections and
 * ReadSection. ReadContent recursively flattens runs into a StringBuilder, and AppendFontChange
 * writes markers for each change of looked-up font. All of them share the reader and currentFont
 * fields, so ReadItems must run first to set the reader.
 */
using System;
using System.Text;
using System.Xml;

internal partial class SharedStringReader
{
    // Fields
    private WorkbookContext context;
    /// <summary>
    /// Shared cursor set by ReadItems; every private method reads from and advances this same
    /// reader instead of receiving it as a parameter.
    /// </summary>
    private System.Xml.XmlTextReader reader;
    /// <summary>
    /// Font last applied by an rPr element in the slot being read, or null when none has been.
    /// AppendFontChange compares it with the next font, and it is reset to null per item child,
    /// section and slot so open markup is never compared across them.
    /// </summary>
    private CellContent currentFont;

    // Constructors
    internal SharedStringReader(WorkbookContext workbook)
    {
        context = workbook;
    }

    // Methods
    internal void ReadItems(System.Xml.XmlTextReader source)
    {
        // Stored before any check so the private methods see the same cursor. An empty element is
        // skipped whole and adds nothing; otherwise Read steps into the first child and the loop
        // runs while ElementMatcher.mth returns true, skipping every child not named cellXfs.
        this.reader = source;
        if (source.IsEmptyElement)
        {
            source.Skip();
            return;
        }
        source.Read();
        while (ElementMatcher.mth(source))
        {
            if (source.LocalName == "cellXfs")
            {
                this.ReadItem();
            }
            else
            {
                source.Skip();
            }
        }
    }

    /// <summary>
    /// Handles one cellXfs element; an empty element is skipped and no item, not even a blank one,
    /// reaches context.axma.
    /// </summary>
    private void ReadItem()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        SharedStringItem item = new SharedStringItem();
        // Only alignment and xf are kept, and a repeated attribute keeps its later value.
        // MoveToElement returns the cursor from the last attribute to the element so the Read
        // below steps into its children.
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string localName = this.reader.LocalName;
                if (localName == "alignment")
                {
                    item.uke = this.reader.Value;
                }
                else if (localName == "xf")
                {
                    item.ukf = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        // Registered before its children are read; the arrays filled below are set on this same
        // stored object.
        this.context.axma.Add(item.uke, item);
        this.reader.Read();
        while (ElementMatcher.mth(this.reader))
        {
            // Cleared per child so a font from one section never becomes the previous font of the
            // next.
            this.currentFont = null;
            string nodeName = this.reader.LocalName;
            if (nodeName == "numFmts")
            {
                // Arrays are created on first use only; a repeated child of the same name reuses
                // the array, and its later non-empty text overwrites earlier slot values.
                if (item.uki == null)
                {
                    item.uki = new string[3];
                }
                this.ReadSections(item.uki);
            }
            else if (nodeName == "borders")
            {
                if (item.ukk == null)
                {
                    item.ukk = new string[3];
                }
                // For borders and fills the result of ReadSections sets ukg and ukh. An empty
                // element or b="false" returns false and leaves the flag as it was rather than
                // clearing it.
                if (this.ReadSections(item.ukk))
                {
                    item.ukg = true;
                }
            }
            else if (nodeName == "fonts")
            {
                if (item.ukj == null)
                {
                    item.ukj = new string[3];
                }
                this.ReadSections(item.ukj);
            }
            else if (nodeName == "fills")
            {
                if (item.ukl == null)
                {
                    item.ukl = new string[3];
                }
                if (this.ReadSections(item.ukl))
                {
                    item.ukh = true;
                }
            }
        }
    }

    /// <summary>
    /// Fills slots 0, 1 and 2 from name, sz and color children and returns the b flag. Without the
    /// attribute the result is true; Convert.ToBoolean accepts only True or False in any letter
    /// case and throws FormatException for a value such as 1. Example: &lt;fills b="false"&gt; with
    /// content returns false, and an empty &lt;fills/&gt; returns false before its attributes are
    /// read.
    /// </summary>
    private bool ReadSections(string[] sections)
    {
        bool flag = true;
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return false;
        }
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                if (this.reader.LocalName == "b")
                {
                    flag = Convert.ToBoolean(this.reader.Value);
                }
            }
            this.reader.MoveToElement();
        }
        // Runs directly under this element collect into their own builder rather than into a slot.
        StringBuilder builder = new StringBuilder();
        this.currentFont = null;
        this.reader.Read();
        while (ElementMatcher.mth(this.reader))
        {
            switch (this.reader.LocalName)
            {
                case "r":
                    this.ReadContent(builder);
                    break;
                case "rPr":
                    this.ReadContent(builder);
                    break;
                case "name":
                    this.ReadSection(sections, 0);
                    break;
                case "color":
                    this.ReadSection(sections, 2);
                    break;
                case "sz":
                    this.ReadSection(sections, 1);
                    break;
            }
        }
        // Written after the loop, so direct run text replaces whatever an sz child put in slot 1,
        // whichever came first; an empty builder leaves slot 1 as it was.
        if (builder.Length != 0)
        {
            sections[1] = builder.ToString();
        }
        return flag;
    }

    /// <summary>
    /// Flattens one child into sections[index]. An empty element, or one that yields no text,
    /// leaves the slot untouched, so a value from an earlier element survives.
    /// </summary>
    private void ReadSection(string[] sections, int index)
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        StringBuilder builder = new StringBuilder();
        this.currentFont = null;
        this.reader.Read();
        while (ElementMatcher.mth(this.reader))
        {
            string localName = this.reader.LocalName;
            if (localName == "rPr")
            {
                // The charset value is the key into context.axmd.amlh; without the attribute font
                // stays null, and AppendFontChange then closes whatever currentFont had opened.
                string fontKey = null;
                if (this.reader.HasAttributes)
                {
                    while (this.reader.MoveToNextAttribute())
                    {
                        if (this.reader.LocalName == "charset")
                        {
                            fontKey = this.reader.Value;
                        }
                    }
                    this.reader.MoveToElement();
                }
                CellContent font = null;
                if (fontKey != null)
                {
                    // The cast throws InvalidCastException for an entry of another type; a null
                    // result passes the cast and counts as no font.
                    font = (CellContent)this.context.axmd.amlh[fontKey];
                }
                this.AppendFontChange(this.currentFont, font, builder);
                this.currentFont = font;
                this.ReadContent(builder);
            }
            else if (localName == "r")
            {
                // Runs are separated by newlines without a leading one. Example: runs A then B
                // give "A\nB".
                if (builder.Length != 0)
                {
                    builder.Append('\n');
                }
                this.ReadContent(builder);
            }
        }
        if (builder.Length != 0)
        {
            sections[index] = builder.ToString();
        }
    }

    /// <summary>
    /// Copies an element's content into builder until its end tag. Nested elements are consumed
    /// whole by recursion or Skip, so the loop normally stops on this element's own end tag.
    /// </summary>
    private void ReadContent(StringBuilder builder)
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (this.reader.NodeType != XmlNodeType.EndElement)
        {
            // Each whitespace-only node, such as indentation between runs, becomes a single space.
            if (this.reader.NodeType == XmlNodeType.Whitespace)
            {
                builder.Append(' ');
                this.reader.Skip();
                continue;
            }
            // Steps over comments and processing instructions so the element-or-text choice below
            // sees content.
            this.reader.MoveToContent();
            if (this.reader.NodeType == XmlNodeType.Element)
            {
                switch (this.reader.LocalName)
                {
                    case "r":
                        if (builder.Length != 0)
                        {
                            builder.Append('\n');
                        }
                        this.ReadContent(builder);
                        break;
                    // Formatting elements become bare opening markers; their attributes and
                    // children are skipped and no closing marker is written here.
                    case "b":
                        builder.Append("<b>");
                        this.reader.Skip();
                        break;
                    case "i":
                        builder.Append("<i>");
                        this.reader.Skip();
                        break;
                    case "strike":
                        builder.Append("<strike>");
                        this.reader.Skip();
                        break;
                    case "sz":
                        builder.Append("<sub>");
                        this.reader.Skip();
                        break;
                    case "color":
                        builder.Append("<sup>");
                        this.reader.Skip();
                        break;
                    case "u":
                        {
                            // Only a Value attribute, matched case-sensitively, equal to the
                            // literal below selects the closing marker; any other value or no
                            // attribute gives <u>.
                            bool isDouble = false;
                            if (this.reader.HasAttributes)
                            {
                                while (this.reader.MoveToNextAttribute())
                                {
                                    if (this.reader.LocalName == "Value")
                                    {
                                        isDouble = this.reader.Value == "&{0}{0}{0}";
                                    }
                                }
                                this.reader.MoveToElement();
                            }
                            if (isDouble)
                            {
                                builder.Append("</u>");
                            }
                            else
                            {
                                builder.Append("<u>");
                            }
                            this.reader.Skip();
                            break;
                        }
                    case "rPr":
                        {
                            // Same lookup as in ReadSection; the new font becomes currentFont, so
                            // the next rPr in this slot is compared against it.
                            string fontKey = null;
                            if (this.reader.HasAttributes)
                            {
                                while (this.reader.MoveToNextAttribute())
                                {
                                    if (this.reader.LocalName == "charset")
                                    {
                                        fontKey = this.reader.Value;
                                    }
                                }
                                this.reader.MoveToElement();
                            }
                            CellContent font = null;
                            if (fontKey != null)
                            {
                                font = (CellContent)this.context.axmd.amlh[fontKey];
                            }
                            this.AppendFontChange(this.currentFont, font, builder);
                            this.currentFont = font;
                            this.ReadContent(builder);
                            break;
                        }
                    default:
                        this.reader.Skip();
                        break;
                }
            }
            else
            {
                string text = this.reader.Value.Replace("Value", "Value");
                // Text starting with a digit gets a leading space when the builder ends in &
                // followed only by digits, keeping the new digits apart from that run. Example:
                // builder ends "&12", text "5": the scan passes 2 and 1, finds &, and gives "&12
                // 5". If it ends "x12", the scan stops at x and gives "x125".
                if (text.Length > 0 && text[0] >= '0' && text[0] <= '9')
                {
                    bool afterCode = false;
                    int position = builder.Length - 1;
                    while (position >= 0)
                    {
                        if (builder[position] == '&')
                        {
                            afterCode = true;
                            break;
                        }
                        if (builder[position] < '0' || builder[position] > '9')
                        {
                            break;
                        }
                        position--;
                    }
                    if (afterCode)
                    {
                        builder.Append(' ');
                    }
                }
                builder.Append(text);
                this.reader.Skip();
            }
        }
        // Throws XmlException if the cursor is not on an end tag.
        this.reader.ReadEndElement();
    }

    /// <summary>
    /// Appends markers for the step from previous to current. With no previous font it opens every
    /// property current has; with no current font it closes every property previous had. With both,
    /// it returns at once when previous.wwm(current) is true, otherwise writes all closings before
    /// all openings, so a property both share adds nothing.
    /// </summary>
    private void AppendFontChange(CellContent previous, CellContent current, StringBuilder builder)
    {
        if (previous == null)
        {
            if (current == null)
            {
                return;
            }
            // Size text is written only when current.wwl() differs from the same call on
            // context.axlq.aepe().svt(), so a font matching that reference adds none.
            if (current.wwl() != this.context.axlq.aepe().svt().wwl())
            {
                builder.Append(" size=\"");
                builder.Append(current.wwl());
                builder.Append("\"");
            }
            if (current.wwg(ColorIndex2.FontName))
            {
                builder.Append("<font face=\"");
                builder.Append(current.wxa());
            }
            if (current.wwm())
            {
                builder.Append("<strike>");
            }
            if (current.wwk())
            {
                builder.Append("<superscript");
            }
            // Single and SingleAccounting share one marker, Double and DoubleAccounting the other;
            // any other value of www adds nothing.
            switch (current.www())
            {
                case FlagKind2.Single:
                case FlagKind2.SingleAccounting:
                    builder.Append("<sub>");
                    break;
                case FlagKind2.Double:
                case FlagKind2.DoubleAccounting:
                    builder.Append("<sup>");
                    break;
            }
            if (current.wwq())
            {
                builder.Append("<i>");
            }
            if (current.wwu())
            {
                builder.Append("<b>");
            }
            if (current.wwn())
            {
                builder.Append("<u>");
            }
            return;
        }
        // Closing covers the same properties as opening except size and font face, for which
        // nothing is written.
        if (current == null)
        {
            if (previous.wwm())
            {
                builder.Append("</strike>");
            }
            if (previous.wwk())
            {
                builder.Append(">");
            }
            switch (previous.www())
            {
                case FlagKind2.Single:
                case FlagKind2.SingleAccounting:
                    builder.Append("</sub>");
                    break;
                case FlagKind2.Double:
                case FlagKind2.DoubleAccounting:
                    builder.Append("</sup>");
                    break;
            }
            if (previous.wwq())
            {
                builder.Append("</i>");
            }
            if (previous.wwu())
            {
                builder.Append("</b>");
            }
            if (previous.wwn())
            {
                builder.Append("</u>");
            }
            return;
        }
        if (previous.wwm(current))
        {
            return;
        }
        if (previous.wwu() && !current.wwu())
        {
            builder.Append("</b>");
        }
        if (previous.wwn() && !current.wwn())
        {
            builder.Append("</u>");
        }
        if (previous.wwq() && !current.wwq())
        {
            builder.Append("</i>");
        }
        // When www changes, the old value's marker is closed here and the new one's opened further
        // down; Single to SingleAccounting closes and reopens the same marker.
        if (previous.www() != current.www())
        {
            switch (previous.www())
            {
                case FlagKind2.Single:
                case FlagKind2.SingleAccounting:
                    builder.Append("</sub>");
                    break;
                case FlagKind2.Double:
                case FlagKind2.DoubleAccounting:
                    builder.Append("</sup>");
                    break;
            }
        }
        if (previous.wwk() && !current.wwk())
        {
            builder.Append(">");
        }
        if (previous.wwm() && !current.wwm())
        {
            builder.Append("</strike>");
        }
        // Here size is compared with the previous font rather than the reference, so any change is
        // written. Example: wwl 11 then 14 appends size="14".
        if (previous.wwl() != current.wwl())
        {
            builder.Append(" size=\"");
            builder.Append(current.wwl());
            builder.Append("\"");
        }
        // A changed wxa() closes font markup and appends the new value in one step.
        if (previous.wxa() != current.wxa())
        {
            builder.Append("</font>");
            builder.Append(current.wxa());
        }
        if (current.wwk() && !previous.wwk())
        {
            builder.Append("<superscript");
        }
        if (current.wwm() && !previous.wwm())
        {
            builder.Append("<strike>");
        }
        if (current.www() != previous.www())
        {
            switch (current.www())
            {
                case FlagKind2.Single:
                case FlagKind2.SingleAccounting:
                    builder.Append("<sub>");
                    break;
                case FlagKind2.Double:
                case FlagKind2.DoubleAccounting:
                    builder.Append("<sup>");
                    break;
            }
        }
        if (current.wwq() && !previous.wwq())
        {
            builder.Append("<i>");
        }
        if (current.wwu() && !previous.wwu())
        {
            builder.Append("<b>");
        }
        if (current.wwn() && !previous.wwn())
        {
            builder.Append("<u>");
        }
        // The color marker follows every change that got past the wwm check, even when previous
        // had the same color; the no-previous branch above never writes it.
        if (current.wwg(ColorIndex2.FontColor))
        {
            builder.Append("<font");
            builder.Append(ColorFormatter.abdk(current.wxd()));
        }
    }
}
