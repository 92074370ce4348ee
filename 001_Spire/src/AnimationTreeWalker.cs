/*
 * Writes an animation node, then passes its child and the binding's bagk() result to the overload
 * that writes the child. The node overloads throw InvalidOperationException when the node or its
 * child is null.
 */
using System;

internal class AnimationTreeWalker
{
	public static void Traverse(ShapeBinding binding, spr9938 node, IWriteContext context)
	{
		// The child is checked before anything is written, so a missing child throws without the
		// parent node being written.
		if (node == null || node.ayca() == null)
		{
			throw new InvalidOperationException();
		}

		spr7203.bcdy(binding.bagk().ajfy(), binding.bagk().ajfy().axcd(), binding.bagk().ajfy().axcg(), node, context);
		spr4736 child = node.ayca();
		Traverse(binding.bagk(), child, context);
	}

	public static void Traverse(ShapeBinding binding, ITimeNode node, IWriteContext context)
	{
		if (node == null || node.arxq() == null)
		{
			throw new InvalidOperationException();
		}

		spr9690.WriteAnimationNode(binding.bagk().ajfy(), binding.bagk().ajfy().axcd(), binding.bagk().ajfy().axcg(), node, context);
		spr4736 child = node.arxq();
		Traverse(binding.bagk(), child, context);
	}

	public static void Traverse(spr8211 owner, spr4736 child, IWriteContext context)
	{
		if (child == null)
		{
			throw new InvalidOperationException();
		}

		spr2063.ahiy(owner.ajfz(), child.soi(), context);
	}
}
