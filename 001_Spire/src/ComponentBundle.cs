/// <summary>
/// Groups three PathNode references with three Pair references as public fields that the
/// constructor fills in order and that stay writable afterwards; the class adds no behaviour.
/// </summary>
internal sealed class ComponentBundle
{
	public PathNode Head;

	public PathNode Middle;

	public PathNode Tail;

	public Pair HeadLink;

	public Pair MiddleLink;

	public Pair TailLink;

	public ComponentBundle(PathNode head, PathNode middle, PathNode tail, Pair headLink, Pair middleLink, Pair tailLink)
	{
		this.Head = head;
		this.Middle = middle;
		this.Tail = tail;
		this.HeadLink = headLink;
		this.MiddleLink = middleLink;
		this.TailLink = tailLink;
	}
}
