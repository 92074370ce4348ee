/// <summary>
/// Holds an operator code and exactly two child slots, built from left and right operands or
/// supplied directly, and makes transformed copies of itself. Instantiate and Simplify return the
/// node unchanged when their base-class state flag is 1. Otherwise they rebuild it through the
/// private constructor from the transformed children, keeping the operator code and options.
/// </summary>
class BinaryNode : NodeBase
{
	private byte kind;
	private Options context;

	public BinaryNode(Source source, Scope scope, Options options)
		: base(scope, CreateChildren(source.GetLeft(), source.GetRight(), scope, options))
	{
		context = options;
		kind = source.OperatorCode;
	}

	public BinaryNode(byte kind, Operand left, Operand right, Scope scope, Options options)
		: base(scope, CreateChildren(left, right, scope, options))
	{
		context = options;
		this.kind = kind;
	}

	private BinaryNode(byte kind, Scope scope, Node2 left, Node2 right, Options options)
		: base(scope, new Node2[] { left, right })
	{
		context = options;
		this.kind = kind;
	}

	private static Node2[] CreateChildren(Operand left, Operand right, Scope scope, Options options)
	{
		// The array always has two slots; a null operand leaves its slot null, which Instantiate
		// and Simplify then carry over unchanged.
		Node2[] children = new Node2[2];
		if (left != null)
			children[0] = left.CreateNode(scope, options);
		if (right != null)
			children[1] = right.CreateNode(scope, options);
		return children;
	}

	public override NodeKind NodeKind
	{
		get { return NodeKind.Binary; }
	}

	public override Node2 Instantiate(int index)
	{
		if (instantiateState == 1)
			return this;

		return new BinaryNode(kind, scope,
			children[0] == null ? null : children[0].Instantiate(index),
			children[1] == null ? null : children[1].Instantiate(index),
			context);
	}

	public override Node2 Simplify(int index)
	{
		if (simplifyState == 1)
			return this;

		return new BinaryNode(kind, scope,
			children[0] == null ? null : children[0].Simplify(index),
			children[1] == null ? null : children[1].Simplify(index),
			context);
	}
}
