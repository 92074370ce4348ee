// TextParagraph: written from its callers (this fragment holds no definition of it). A paragraph of a text frame
// (DrawingML a:p): its properties (pPr: TextParagraphProperties, which its list level and style complete through
// acuo), its runs and its list level (Depth). Its text is its runs' text; a line break is "\v". It shows a bullet
// when its properties give it a symbol, number or picture bullet.
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    public class TextParagraph
    {
        internal TextParagraph()
        {
            TextRanges = new TextRangeCollection(this);
        }

        /// <summary>A new paragraph that starts from a copy of <paramref name="properties"/>.</summary>
        internal TextParagraph(TextParagraphProperties properties)
            : this()
        {
            ParagraphProperties = new TextParagraphProperties(properties);
        }

        /// <summary>A new paragraph with the properties of <paramref name="source"/> (not its text).</summary>
        internal TextParagraph(TextParagraph source)
            : this(source.ParagraphProperties)
        {
        }

        internal TextParagraphProperties ParagraphProperties { get; set; } = new TextParagraphProperties();

        internal TextRangeCollection TextRanges { get; }

        internal short Depth
        {
            get { return (short)ParagraphProperties.Depth; }
            set { ParagraphProperties.Level = value; }
        }

        internal TextRange FirstTextRange
        {
            get { return TextRanges.FirstTextRange; }
        }

        internal bool HasBullet
        {
            get
            {
                TextBulletType type = ParagraphProperties.TextTextBulletType;
                return type == TextBulletType.Symbol || type == TextBulletType.Numbered || type == TextBulletType.Picture;
            }
        }

        /// <summary>The paragraph's text; setting it replaces the runs by one run in the first run's format.</summary>
        internal string Text
        {
            get
            {
                var text = new System.Text.StringBuilder();
                for (int index = 0; index < TextRanges.Count; index++)
                    text.Append(TextRanges[index].Text);
                return text.ToString();
            }
            set
            {
                TextRange first = FirstTextRange;
                TextRanges.Clear();
                TextRange range = new TextRange(value);
                if (first != null)
                    range.Format = first.Format;
                TextRanges.Append(range);
            }
        }

        internal string TextInternal
        {
            get { return Text; }
        }

        /// <summary>Reads an a:p element: its pPr and its runs, line breaks and fields in order.</summary>
        internal void Load(ElementNode paragraph)
        {
            string ns = paragraph.NamespaceURI;
            ParagraphProperties = new TextParagraphProperties();
            ElementNode properties = paragraph.FindChild("pPr", ns);
            if (properties != null)
                ParagraphProperties.Load(properties);
            TextRanges.Clear();
            foreach (ElementNode run in paragraph.GetChildren(new[] { "r", "br", "fld" }, ns))
            {
                TextRange range = new TextRange();
                range.Load(run);
                TextRanges.Append(range);
            }
        }

        /// <summary>Writes the paragraph as an a:p child of <paramref name="body"/>.</summary>
        internal void Save(ElementNode body, string ns)
        {
            ElementNode paragraph = body.AddChild("p", ns);
            ElementNode properties = paragraph.AddChild("pPr", ns);
            ParagraphProperties.Save(properties);
            if (!properties.HasAttributes && !properties.HasChildNodes)
                paragraph.RemoveChild(properties);
            for (int index = 0; index < TextRanges.Count; index++)
                TextRanges[index].Save(paragraph);
        }
    }
}
