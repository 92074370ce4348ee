/*
 * Holds a shape's parameters in an untyped list that renderers cast to ShapeParameter.
 */
using System.Collections;

internal class ParameterHolder
{
	public ArrayList Items;

	internal ParameterHolder()
	{
		Items = new ArrayList();
	}
}
