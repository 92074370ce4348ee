// TextRangeCollection: written from its callers (this fragment holds no definition of it). The runs of a paragraph
// (TextParagraph.TextRanges), in order; each run added learns its paragraph.
using System.Collections.Generic;

namespace Spire.Presentation.Collections
{
    public class TextRangeCollection
    {
        private readonly List<TextRange> items = new List<TextRange>();
        private readonly TextParagraph paragraph;

        internal TextRangeCollection(TextParagraph paragraph)
        {
            this.paragraph = paragraph;
        }

        internal int Count
        {
            get { return items.Count; }
        }

        internal TextRange this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>The first run; null for an empty paragraph.</summary>
        internal TextRange FirstTextRange
        {
            get { return items.Count == 0 ? null : items[0]; }
        }

        internal int Append(TextRange range)
        {
            range.Paragraph = paragraph;
            items.Add(range);
            return items.Count - 1;
        }

        internal void Insert(int index, TextRange range)
        {
            range.Paragraph = paragraph;
            items.Insert(index, range);
        }

        internal void Clear()
        {
            items.Clear();
        }
    }
}
