/*
 * Color source kinds are valued zero to two, with Known as the default.
 */
namespace MellaRio;

public enum ColorType
{
	Known,
	RGB,
	Theme
}
