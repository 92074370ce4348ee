/*
 * ICloneable.Clone returns whatever the subclass's CreateClone produces.
 */
using System;

internal abstract class CloneableBase3 : ICloneable
{
	public abstract CloneableBase3 CreateClone();

	public object Clone()
	{
		return CreateClone();
	}

	protected CloneableBase3()
	{
	}
}
