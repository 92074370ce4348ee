/*
 * Names three alert styles valued zero to two, so Stop is the default.
 */
namespace MellaRio;

public enum AlertStyleType
{
	Stop,
	Warning,
	Info
}
