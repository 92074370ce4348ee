/*
 * Exposes an array of values under one name as a forward-only cursor: MoveNext advances the
 * position, and both Item overloads return the current value whatever index or name is passed.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal class NamedValueList : ITableSource
{
	internal string[] ParameterNames;

	internal object[] ParameterValues;

	/// <summary>
	/// -1 means before the first value, so MoveNext must run before either Item overload, or the
	/// array index is out of range.
	/// </summary>
	private int position = -1;

	internal NamedValueList(string name, object[] values)
	{
		this.ParameterValues = values;
		NamedValueList obj = this;
		string[] array = new string[1];
		array[0] = name;
		obj.ParameterNames = array;
	}

	[SpecialName]
	public string[] Names()
	{
		return this.ParameterNames;
	}

	[SpecialName]
	public int Count()
	{
		return this.ParameterValues.Length;
	}

	public void Reset()
	{
		this.position = -1;
	}

	[SpecialName]
	public object Item(int index)
	{
		return this.ParameterValues[this.position];
	}

	[SpecialName]
	public object Item(string name)
	{
		return this.ParameterValues[this.position];
	}

	public bool MoveNext()
	{
		this.position++;
		if (this.position < this.ParameterValues.Length)
		{
			return true;
		}
		return false;
	}
}
