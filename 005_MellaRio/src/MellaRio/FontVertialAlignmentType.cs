/*
 * Baseline is zero, Superscript one and Subscript two; Baseline is the default.
 */
namespace MellaRio;

public enum FontVertialAlignmentType
{
	Baseline,
	Superscript,
	Subscript
}
