/*
 * Wraps a TextStyle and exposes its level styles by zero-based index, so index 0 maps to
 * LevelStyles[1].
 */
using System.Reflection;
using Spire.Presentation;
using Spire.Presentation.Collections;

[DefaultMember("Item")]
internal class TextStyleParagraphList
{
	private TextStyle textStyle;

	internal TextStyleParagraphList(TextStyle style)
	{
		textStyle = style;
	}

	public TextParagraphProperties GetParagraphProperties(int index)
	{
		// Only indices 0 to 8 are accepted, so index 8 reads LevelStyles[9]. Any value outside
		// that range throws IndexOutOfRangeException.
		if (index >= 0)
		{
			if (index <= 8)
			{
				return textStyle.LevelStyles[index + 1];
			}
			throw new System.IndexOutOfRangeException(AnimationEffectCollection.b("", 16));
		}
		throw new System.IndexOutOfRangeException(AnimationEffectCollection.b("", 16));
	}
}
