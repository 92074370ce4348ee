/*
 * Holds a name and a parent GroupNode. Clone and Duplicate both copy it through the private
 * constructor. The constructor rejects a null name, but SetName accepts any value. SetParent
 * stores value.ᜀ() instead of value itself, or null when given null.
 */
using System;
using Spire.Presentation.Collections;

#nullable disable
internal sealed class NamedNode : ICloneable
{
	private string name;

	private GroupNode parent;

	[System.Runtime.CompilerServices.SpecialName]
	public string Name()
	{
		return name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetName(string value)
	{
		name = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public GroupNode Parent()
	{
		return parent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetParent(GroupNode value)
	{
		// Skips the ᜀ() call when value is the same reference as the one already stored.
		if (parent == value)
		{
			return;
		}
		parent = value?.ᜀ();
	}

	public NamedNode(string nodeName)
	{
		if (nodeName == null)
		{
			throw new ArgumentNullException(TextLineFormatCollection.b("\u000e\u0003", 11));
		}
		name = nodeName;
	}

	public object Clone()
	{
		return Duplicate();
	}

	public NamedNode Duplicate()
	{
		return new NamedNode(this);
	}

	private NamedNode(NamedNode source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(TextLineFormatCollection.b("\u000e\u0003", 14));
		}
		// The copy gets its parent through SetParent, so the source's parent passes through ᜀ()
		// again. The name string reference is shared.
		SetParent(source.Parent());
		name = source.Name();
	}
}
