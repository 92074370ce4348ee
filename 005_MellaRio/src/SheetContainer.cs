/*
 * Holds a parent node and a child ArrayList through plain accessors; children is null until
 * SetChildren stores the given list reference.
 */
using System.Runtime.CompilerServices;
using System.Collections;
internal class SheetContainer
{
	private ParentNode parent;

	private ArrayList children;

	internal ParentNode GetParent()
	{
		return parent;
	}

	internal void SetParent(ParentNode value)
	{
		parent = value;
	}

	internal ArrayList GetChildren()
	{
		return children;
	}

	internal void SetChildren(ArrayList value)
	{
		children = value;
	}
}
