/*
 * Cell content kinds, with Unknown at zero and therefore the default.
 */
namespace MellaRio;

public enum CellFormatType
{
	Unknown,
	General,
	Text,
	Number,
	DateTime,
	Formula
}
