/*
 * Assembly-level attribute that stores a label, a number and an enabled flag given to its
 * constructor and exposes each through a read-only property.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
[AttributeUsage(AttributeTargets.Assembly)]
public sealed class AssemblyInfoAttribute : System.Attribute
{
	private string label;
	private bool enabled;
	private int number;

	public AssemblyInfoAttribute(string label, int number, bool enabled)
	{
		this.label = label;
		this.number = number;
		this.enabled = enabled;
	}

	public string Label
	{
		get
		{
			return label;
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
	}
	public int Number
	{
		get
		{
			return number;
		}
	}
}
