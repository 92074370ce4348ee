/// <summary>
/// Same members as IMergeableChainLink, typed against itself; both extend IChainNode.
/// </summary>
internal interface IMergeableChainNode : IChainNode
{
	IMergeableChainNode MergeWith(IMergeableChainNode other);

	void Attach(IMergeableChainNode other);
}
