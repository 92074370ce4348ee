/*
 * Class-only attribute that stores an AttributeTargetKind given to its public constructor and
 * returns it from GetTarget.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
internal sealed class ComponentAttribute : Attribute
{
	private AttributeTargetKind target;

	private ComponentAttribute()
	{
	}

	public ComponentAttribute(AttributeTargetKind target)
	{
		this.target = target;
	}

	public AttributeTargetKind GetTarget()
	{
		return this.target;
	}
}
