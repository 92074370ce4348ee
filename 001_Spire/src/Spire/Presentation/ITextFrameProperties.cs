// ITextFrameProperties: written from its callers (this fragment holds no definition of it). The text frame of a shape,
// a table cell, a chart's legend or title and a SmartArt node, as TextFrame2 implements it: its text, its own list
// style, its paragraphs and first run, the insets in points, wrapping, anchoring, centring, vertical text and autofit.
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
    public interface ITextFrameProperties
    {
        ParagraphCollection Paragraphs { get; }

        TextRange TextRange { get; }

        string Text { get; set; }

        TextStyle TextStyle { get; }

        double MarginLeft { get; set; }

        double MarginRight { get; set; }

        double MarginTop { get; set; }

        double MarginBottom { get; set; }

        bool WordWrap { get; set; }

        TextAnchorType AnchoringType { get; set; }

        bool IsCentered { get; set; }

        VerticalTextType VerticalTextType { get; set; }

        TextAutofitType AutofitType { get; set; }
    }
}
