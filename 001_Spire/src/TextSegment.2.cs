/// <summary>
/// A text position together with a weight.
/// </summary>
internal struct WeightedPosition
{
	/// <summary>
	/// Constructor.
	/// </summary>
	public WeightedPosition(TextCursor a, float b)
	{
		Position = a;
		Weight = b;
	}


	public TextCursor Position;

	public float Weight;

}

internal sealed partial class TextSegment
{
	internal Paragraph Body;
	internal LayoutParagraph Paragraph;

	/// <summary>
	/// TextCursor is a struct, so these are copies: moving the caller's cursors afterwards does not
	/// change this segment's range.
	/// </summary>
	internal TextCursor StartCursor;
	internal TextCursor EndCursor;

	internal float Left;
	internal float Top;

	internal float Right;
	internal float Bottom;
	internal float Spacing;

	/// <summary>
	/// The array is stored by reference, so later changes the caller makes to its elements show
	/// through here.
	/// </summary>
	internal WeightedPosition[] Positions;

	internal bool HasLineBreak;

	internal TextSegment(LayoutParagraph paragraph, TextCursor start, TextCursor end, float left, float top, float right, float bottom, float spacing, WeightedPosition[] positions, bool hasLineBreak)
	{
		Paragraph = paragraph;
		// Body is read from the paragraph once, here, so it stays the object GetBody returned at
		// construction.
		Body = paragraph.GetBody();
		StartCursor = start;
		EndCursor = end;


		Left = left;
		Top = top;


		Right = right;
		Bottom = bottom;
		Spacing = spacing;


		Positions = positions;

		HasLineBreak = hasLineBreak;
	}
}
