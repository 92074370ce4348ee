using System;

namespace MellaRio.Core
{
    /// <summary>
    /// Cloneable but it has a parent.
    /// </summary>
	[CLSCompliant(false)]
    public interface ICloneParent
	{
		/// <summary>
		/// Creates a copy of this object attached to the given parent object.
		/// </summary>
		object Clone(object parent);
    }
}
