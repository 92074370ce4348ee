/*
 * Turns text fragments from markup parsing into text ranges on a paragraph list, starting a new
 * paragraph at each line-break character. Character and paragraph formatting come from the shared
 * parse state, and ranges can also be gathered into collectedRanges while that state asks for it.
 * The paragraph-list constructor appends an empty paragraph first, so HandleText always has a last
 * paragraph to write into.
 */
using System.Collections;

using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class HtmlTextParser : ElementHandler
{
    private ArrayList pendingItems = new ArrayList();

    private ArrayList savedParameters = new ArrayList();

    /// <summary>
    /// Number of items the target list held before parsing began.
    /// </summary>
    private int originalCount;

    private ResourceUriResolver context;

    private HtmlTextParser.ParseState state = new HtmlTextParser.ParseState();

    private ParagraphCollection paragraphCollection = new ParagraphCollection();

    private ArrayList savedNulls = new ArrayList();

    private ParagraphList paragraphs;

    private ShapeList shapes;

    private string baseUri;

    private static readonly char[] lineBreakChars;

    private ArrayList collectedRanges = new ArrayList();

    private SectionParser buffer = new SectionParser();

    private static int[] fontSizeTable;

    public HtmlTextParser(ParagraphList paragraphs, ResourceUriResolver resolver, string baseUri)
    {
        // A null resolver falls back to the shared instance.
        this.context = ((resolver != null) ? resolver : SharedResourceResolver.Instance);
        this.baseUri = baseUri;
        this.paragraphs = paragraphs;
        this.originalCount = paragraphs.Count;
        this.paragraphs.Append(new TextParagraph());
    }

    public HtmlTextParser(ShapeList shapes, ResourceUriResolver resolver, string baseUri)
    {
        this.context = ((resolver != null) ? resolver : SharedResourceResolver.Instance);
        this.baseUri = baseUri;
        this.shapes = shapes;
        this.originalCount = shapes.Count;
    }

    internal override void HandleText(string text)
    {
        if (this.state.IsBulletItem)
        {
            // Inside a bullet item, the first character above a space becomes the bullet; for "  *
            // item" that is '*'. All-whitespace text leaves the bullet unchanged.
            int start = 0;
            while (start < text.Length && text[start] <= ' ')
            {
                start++;
            }
            if (start < text.Length)
            {
                this.paragraphs[this.paragraphs.Count - 1].ParagraphProperties.BulletChar = text[start];
            }
        }

        // Inside a block, text is dropped when the paragraph is being kept or nothing is pending.
        if ((this.state.KeepParagraph || this.pendingItems.Count == 0) && this.IsInsideBlock)
        {
            return;
        }

        if (text.IndexOfAny(HtmlTextParser.lineBreakChars) < 0)
        {
            TextRange textRange = new TextRange(this.state.CharacterFormat);
            textRange.TextInternal = text;
            // Outside a block, non-empty text gets an 18-point height and its own new paragraph in
            // the current paragraph format.
            if (!this.IsInsideBlock && !textRange.Text.Equals(""))
            {
                textRange.FontHeight = 18f;
                this.paragraphs.Append(new TextParagraph(this.state.ParagraphFormat));
            }
            if (this.state.CollectRanges)
            {
                this.collectedRanges.Add(textRange);
            }
            this.paragraphs[this.paragraphs.Count - 1].TextRanges.Append(textRange);
            // Trims leading spaces from the last paragraph's first range for as long as that range
            // starts with the prefix returned by b.
            while (this.paragraphs[this.paragraphs.Count - 1].TextRanges.FirstTextRange.Text.StartsWith(Spire.Presentation.Collections.TextLineFormatCollection.b("", 17)))
            {
                char[] separator = new char[]
                {
                    ' '
                };
                string trimmed = this.paragraphs[this.paragraphs.Count - 1].TextRanges.FirstTextRange.Text.TrimStart(separator);
                this.paragraphs[this.paragraphs.Count - 1].TextRanges.FirstTextRange.Text = trimmed;
            }
            return;
        }

        int num = 0;
        // Each segment goes to the current last paragraph, and each break opens a new paragraph.
        // For "ab", break, "c": "ab" is added, then a paragraph holding "c".
        while (num < text.Length)
        {
            int k = text.IndexOfAny(HtmlTextParser.lineBreakChars, num);
            if (k < 0)
            {
                k = text.Length;
            }
            TextRange textRange2 = new TextRange(this.state.CharacterFormat);
            // A break right at num gives an empty range, so back-to-back breaks make empty
            // paragraphs.
            string part = (num < k) ? text.Substring(num, k - num) : "";
            textRange2.TextInternal = part;
            this.paragraphs[this.paragraphs.Count - 1].TextRanges.Append(textRange2);
            if (this.state.CollectRanges)
            {
                this.collectedRanges.Add(textRange2);
            }
            if (k >= text.Length)
            {
                break;
            }
            // The new paragraph copies the previous paragraph's properties.
            this.paragraphs.Append(new TextParagraph(this.paragraphs[this.paragraphs.Count - 1].ParagraphProperties));
            num = k + 1;
            // A CR LF or LF CR pair is consumed as one break, so it opens a single paragraph.
            if (num < text.Length
                && ((text[num - 1] == '\r' && text[num] == '\n') || (text[num - 1] == '\n' && text[num] == '\r')))
            {
                num++;
            }
        }
    }
}
