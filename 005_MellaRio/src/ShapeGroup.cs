/*
 * Holds a child list through a get/set method pair; it is null until set.
 */
using System.Collections;

internal class ShapeGroup
{
	private ArrayList children;

	internal ArrayList Children()
	{
		return children;
	}

	internal void Children(ArrayList value)
	{
		children = value;
	}
}
