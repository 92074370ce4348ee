/*
 * Holds one style color entry: an index, a SchemeColor kind, a title and a rectangle given by
 * left, top, width and height. The constructor fills every field, and each get/set pair reads or
 * overwrites one field with no checks or side effects.
 */
using MellaRio;
using System.Runtime.CompilerServices;

internal class StyleColor
{
	private int index;

	private SchemeColor kind;

	private string title;

	/// <summary>
	/// The four doubles form a position and size. Nothing here ties them to units or checks for
	/// negative or zero values.
	/// </summary>
	private double left;

	private double top;

	private double width;

	private double height;

	[SpecialName]
	internal int get_Index()
	{
		return index;
	}

	[SpecialName]
	internal void set_Index(int value)
	{
		index = value;
	}

	[SpecialName]
	internal SchemeColor get_Kind()
	{
		return kind;
	}

	[SpecialName]
	internal void set_Kind(SchemeColor value)
	{
		kind = value;
	}

	[SpecialName]
	internal string get_Title()
	{
		return title;
	}

	[SpecialName]
	internal void set_Title(string value)
	{
		title = value;
	}

	[SpecialName]
	internal double get_Left()
	{
		return left;
	}

	[SpecialName]
	internal void set_Left(double value)
	{
		left = value;
	}

	[SpecialName]
	internal double get_Top()
	{
		return top;
	}

	[SpecialName]
	internal void set_Top(double value)
	{
		top = value;
	}

	[SpecialName]
	internal double get_Width()
	{
		return width;
	}

	[SpecialName]
	internal void set_Width(double value)
	{
		width = value;
	}

	[SpecialName]
	internal double get_Height()
	{
		return height;
	}

	[SpecialName]
	internal void set_Height(double value)
	{
		height = value;
	}

	/// <summary>
	/// Stores every argument as given; a null title is kept as null.
	/// </summary>
	internal StyleColor(int index, SchemeColor kind, string title, double left, double top, double width, double height)
	{
		this.index = index;
		this.kind = kind;
		this.title = title;
		this.left = left;
		this.top = top;
		this.width = width;
		this.height = height;
	}
}
