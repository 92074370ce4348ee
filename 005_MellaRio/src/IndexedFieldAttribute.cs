/*
 * A repeatable field attribute that holds an element type and either one size or a list of sizes;
 * the indexer reads a size by position and falls back to the single size, which defaults to 1.
 */
using System;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
internal sealed class IndexedFieldAttribute : Attribute
{
	private int[] sizes;

	private Type elementType;

	private int size = 1;

	private IndexedFieldAttribute()
	{
	}

	/// <summary>
	/// Only this constructor limits size to 1 through 3; the Type and int overload below takes any
	/// value.
	/// </summary>
	public IndexedFieldAttribute(int size)
	{
		if (size < 1 || size > 3)
		{
			throw new ArgumentOutOfRangeException();
		}
		this.size = size;
		elementType = typeof(FieldValue);
	}

	public IndexedFieldAttribute(params int[] sizes)
		: this(typeof(FieldValue), sizes)
	{
	}

	public IndexedFieldAttribute(Type elementType, params int[] sizes)
	{
		this.sizes = new int[sizes.Length];
		sizes.CopyTo(this.sizes, 0);
		this.elementType = elementType;
	}

	public IndexedFieldAttribute(Type elementType, int size)
	{
		this.elementType = elementType;
		this.size = size;
	}

	public int Size
	{
		get
		{
			return size;
		}
	}

	/// <summary>
	/// An index out of range, or no sizes array, returns Size; e.g. sizes {4, 5} gives this[1] = 5
	/// and this[2] = 1.
	/// </summary>
	public int this[int index]
	{
		get
		{
			if (sizes == null)
			{
				return Size;
			}
			if (index < 0 || index >= sizes.Length)
			{
				return Size;
			}
			return sizes[index];
		}
	}

	public Type ElementType
	{
		get
		{
			return elementType;
		}
	}

	public int Count
	{
		get
		{
			if (sizes != null)
			{
				return sizes.Length;
			}
			return 0;
		}
	}
}
