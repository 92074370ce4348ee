/*
 * Error bar kinds are valued 1 to 5, so zero matches no member.
 */
namespace MellaRio;

public enum ErrorBarType
{
	Percentage = 1,
	Fixed,
	StandardDeviation,
	Custom,
	StandardError
}
