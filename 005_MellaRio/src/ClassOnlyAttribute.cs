/*
 * Declares an empty marker attribute that can be applied to classes only.
 */
using System;


[AttributeUsage(AttributeTargets.Class)]
internal sealed class ClassOnlyAttribute : Attribute
{
	public ClassOnlyAttribute()
	{
	}
}
