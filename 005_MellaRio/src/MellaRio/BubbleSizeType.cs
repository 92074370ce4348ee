/*
 * Bubbles are sized by Area (1) or Width (2); zero has no name.
 */
namespace MellaRio;

public enum BubbleSizeType
{
	Area = 1,
	Width
}
