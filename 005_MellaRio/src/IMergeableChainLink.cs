/// <summary>
/// Extends IChainNode, not IChainLink, with merging and attaching another IMergeableChainLink.
/// </summary>
internal interface IMergeableChainLink : IChainNode
{
	IMergeableChainLink MergeWith(IMergeableChainLink other);

	void Attach(IMergeableChainLink other);
}
