/*
 * Declares a linked node that reports a flag and returns the next IChainLink.
 */
using System.Runtime.CompilerServices;

internal interface IChainLink
{
	[SpecialName]
	bool GetFlag();

	IChainLink GetNext();
}
