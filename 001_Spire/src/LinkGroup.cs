/// <summary>
/// Plain container of three Node2 references and three Segment references, set by the constructor
/// in parameter order and left as public fields that anyone can reassign.
/// </summary>
internal sealed class LinkGroup
{
	public Node2 FirstChain;

	public Node2 LastChain;

	public Node2 MidChain;

	public Segment FirstLink;

	public Segment SecondLink;

	public Segment ThirdLink;

	public LinkGroup(Node2 firstChain, Node2 lastChain, Node2 midChain, Segment firstLink, Segment secondLink, Segment thirdLink)
	{
		FirstChain = firstChain;
		LastChain = lastChain;
		MidChain = midChain;
		FirstLink = firstLink;
		SecondLink = secondLink;
		ThirdLink = thirdLink;
	}
}
