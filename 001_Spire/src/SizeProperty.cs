/*
 * Wraps a single Dimension as a property value and stores its own copy, so later changes to the
 * object passed in do not reach it.
 */
using System;

internal sealed partial class SizeProperty : PropertyValue
{
	[System.Runtime.CompilerServices.SpecialName]
	public Dimension GetSize()
	{
		return size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSize(Dimension value)
	{
		// Passing the object already stored is a no-op and is checked before the null test; any
		// other non-null value is cloned.
		if ((object)value == size)
		{
			return;
		}
		if (value == null)
		{
			throw new ArgumentNullException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 2));
		}
		size = value.Clone();
	}

	public SizeProperty(Dimension value)
	{
		SetSize(value);
	}

	public override PropertyValue Clone()
	{
		return new SizeProperty(size);
	}
}
