// TextRange: written from its callers (this fragment holds no definition of it). A run of a paragraph's text
// (DrawingML a:r, a line break a:br as "\v", a field a:fld) with its character properties (Format, the run's rPr:
// DefaultTextRangeProperties) and the paragraph it belongs to. Text and TextInternal are the run's text as stored.
namespace Spire.Presentation
{
    public class TextRange
    {
        private string text = "";

        internal TextRange()
        {
        }

        internal TextRange(string text)
        {
            Text = text;
        }

        internal TextParagraph Paragraph { get; set; }

        internal DefaultTextRangeProperties Format { get; set; } = new DefaultTextRangeProperties();

        internal string Text
        {
            get { return text; }
            set { text = value ?? ""; }
        }

        internal string TextInternal
        {
            get { return text; }
            set { Text = value; }
        }

        /// <summary>Reads a run (a:r, a:fld: its rPr and t) or a line break (a:br: its rPr, the text "\v").</summary>
        internal void Load(ElementNode run)
        {
            string ns = run.NamespaceURI;
            ElementNode properties = run.FindChild("rPr", ns);
            Format = new DefaultTextRangeProperties();
            if (properties != null)
                Format.Load(properties);
            if (run.LocalName == "br")
            {
                text = "\v";
                return;
            }
            ElementNode value = run.FindChild("t", ns);
            text = value == null ? "" : value.InnerText;
        }

        /// <summary>Writes the run into <paramref name="paragraph"/> (a:p): a line break as a:br, other text as a:r.</summary>
        internal void Save(ElementNode paragraph)
        {
            string ns = paragraph.NamespaceURI;
            ElementNode run = paragraph.AddChild(text == "\v" ? "br" : "r", ns);
            ElementNode properties = run.AddChild("rPr", ns);
            Format.Save(properties);
            if (text != "\v")
                run.AddChild("t", ns).InnerText = text;
        }
    }
}
