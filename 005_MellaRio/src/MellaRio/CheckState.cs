/*
 * A three-state check value: Unchecked is zero, Checked one and Mixed two.
 */
namespace MellaRio;

public enum CheckState
{
	Unchecked,
	Checked,
	Mixed
}
