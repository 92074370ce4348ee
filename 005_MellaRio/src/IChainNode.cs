/*
 * Same shape as IChainLink but a distinct type, so neither converts to the other.
 */
using System.Runtime.CompilerServices;

internal interface IChainNode
{
	[SpecialName]
	bool GetFlag();

	IChainNode GetNext();
}
