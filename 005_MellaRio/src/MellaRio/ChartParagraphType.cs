/*
 * Paragraph modes are valued zero to two; None is zero and the default.
 */
namespace MellaRio;

public enum ChartParagraphType
{
	None,
	Default,
	RichText
}
