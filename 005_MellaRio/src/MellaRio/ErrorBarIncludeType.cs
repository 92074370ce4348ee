/*
 * Error bar directions to draw; None is zero and the default.
 */
namespace MellaRio;

public enum ErrorBarIncludeType
{
	None,
	Both,
	Plus,
	Minus
}
