/*
 * Tree nodes that hold a parent link and a Document2 context. Context lookups walk up to the root,
 * and reparenting copies the parent's resolved context.
 */
using System.Runtime.CompilerServices;
using System.Text;

internal abstract partial class TextVisitor
{
	private TextVisitor parent;

	[SpecialName]
	public Document2 GetContext2()
	{
		if (parent != null)
		{
			return parent.GetContext2();
		}
		return class560_0;
	}

	[SpecialName]
	internal Document2 OwnContext()
	{
		return class560_0;
	}

	[SpecialName]
	internal TextVisitor Parent()
	{
		return parent;
	}

	static TextVisitor()
	{
		// Registered once per type, so later Encoding lookups by code page succeed.
		Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
	}

	public TextVisitor()
	{
	}

	public TextVisitor(Document2 context)
		: this(context, null)
	{
	}

	public TextVisitor(Document2 context, TextVisitor parentNode)
	{
		class560_0 = context;
		parent = parentNode;
	}

	internal void SetParent(TextVisitor parentNode)
	{
		parent = parentNode;
		// SetParent(null) keeps the current context, whereas Attach with a null parent replaces
		// it.
		if (parentNode != null)
		{
			class560_0 = parentNode.GetContext2();
		}
	}

	internal virtual void UpdateContext(Document2 context, TextVisitor parentNode)
	{
		// The context argument is unused; the node only syncs to its parent's resolved context.
		if (parentNode != null && class560_0 != parentNode.GetContext2())
		{
			class560_0 = parentNode.GetContext2();
		}
	}

	internal void Attach(Document2 context, TextVisitor parentNode)
	{
		parent = parentNode;
		if (parentNode == null)
		{
			class560_0 = context;
		}
		else
		{
			class560_0 = parentNode.GetContext2();
		}
	}

	internal virtual void PropagateChange(object change)
	{
		if (parent != null)
		{
			// Changes bubble up to the root, where the base implementation drops them.
			parent.PropagateChange(change);
		}
	}

	internal virtual void Detach()
	{
	}
}
