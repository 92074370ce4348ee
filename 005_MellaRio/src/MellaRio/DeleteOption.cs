/*
 * Shift directions after a deletion: MoveUp is zero, MoveLeft is one.
 */
namespace MellaRio;

public enum DeleteOption
{
	MoveUp,
	MoveLeft
}
