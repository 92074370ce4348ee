// ParagraphCollection: written from its callers (this fragment holds no definition of it). The paragraphs of a text
// frame (ITextFrameProperties.Paragraphs), in order. Its Text joins the paragraphs' text with "\r"; setting it makes
// one paragraph per line ("\r\n", "\r" or "\n"), each starting from the first paragraph's properties and format.
using System.Collections;
using System.Collections.Generic;

namespace Spire.Presentation.Collections
{
    public class ParagraphCollection : IEnumerable
    {
        private readonly List<TextParagraph> items = new List<TextParagraph>();

        internal int Count
        {
            get { return items.Count; }
        }

        internal TextParagraph this[int index]
        {
            get { return items[index]; }
        }

        internal TextParagraph GetAt(int index)
        {
            return items[index];
        }

        internal int Append(TextParagraph paragraph)
        {
            items.Add(paragraph);
            return items.Count - 1;
        }

        internal void RemoveAt(int index)
        {
            items.RemoveAt(index);
        }

        internal void Clear()
        {
            items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        internal string Text
        {
            get
            {
                string[] lines = new string[items.Count];
                for (int index = 0; index < items.Count; index++)
                    lines[index] = items[index].Text;
                return string.Join("\r", lines);
            }
            set
            {
                TextParagraph first = items.Count == 0 ? new TextParagraph() : items[0];
                items.Clear();
                foreach (string line in (value ?? "").Replace("\r\n", "\r").Split('\r', '\n'))
                {
                    TextParagraph paragraph = new TextParagraph(first);
                    paragraph.TextRanges.Append(new TextRange(line));
                    if (first.FirstTextRange != null)
                        paragraph.FirstTextRange.Format = new DefaultTextRangeProperties(first.FirstTextRange.Format);
                    items.Add(paragraph);
                }
            }
        }

        /// <summary>Reads the a:p children of a text body (p:txBody, a:txBody).</summary>
        internal void Load(ElementNode body)
        {
            items.Clear();
            foreach (ElementNode element in body.FindChildren("p", null))
            {
                TextParagraph paragraph = new TextParagraph();
                paragraph.Load(element);
                items.Add(paragraph);
            }
        }

        /// <summary>Writes the paragraphs as a:p children of <paramref name="body"/>.</summary>
        internal void Save(ElementNode body, string ns)
        {
            foreach (TextParagraph paragraph in items)
                paragraph.Save(body, ns);
        }
    }
}
