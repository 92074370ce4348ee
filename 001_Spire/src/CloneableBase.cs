using System;

internal abstract partial class CloneableBase : ICloneable
{
	/// <summary>
	/// Subclasses return their own copy; Clone only forwards to this.
	/// </summary>
	public abstract CloneableBase CloneObject();

	/// <summary>Clones the object.</summary>
	/// <returns>Object cloned.</returns>
	public object Clone()
	{
		return CloneObject();
	}
}
