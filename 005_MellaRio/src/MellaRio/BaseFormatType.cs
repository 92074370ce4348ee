/*
 * Names two base shapes; Rectangle is zero and therefore the default.
 */
namespace MellaRio;

public enum BaseFormatType
{
	Rectangle,
	Circle
}
