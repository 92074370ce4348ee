/*
 * Holds a rectangle as four integers and converts it to and from one space-separated attribute on
 * a PresentationXmlElement2. LoadFrom splits the attribute text and parses its first four pieces
 * in left, top, width, height order, and SaveTo formats the four values back into that attribute.
 * The two constructors set different attribute names, so the element-based one reads and writes a
 * different attribute than a default-built instance.
 */
using System;
using Spire.Presentation.Collections;

internal class RectangleAttributes
{
	public RectangleAttributes()
	{
		this.prefixAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
		this.namespaceAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
	}
	public RectangleAttributes(PresentationXmlElement2 A_0)
	{
		this.prefixAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		this.namespaceAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		// A null element leaves all four values at 0.
		if (A_0 != null)
		{
			this.LoadFrom(A_0);
		}
	}
	internal void LoadFrom(PresentationXmlElement2 A_0)
	{
		if (A_0 != null)
		{
			string text;
			// A missing or empty attribute leaves the current values unchanged.
			if ((text = A_0.GetStringAttribute(this.prefixAttribute, this.namespaceAttribute, "")) != "")
			{
				// Splitting on single spaces means two spaces in a row give an empty piece, which
				// Convert.ToInt32 rejects with FormatException.
				string[] array = text.Split(new char[]
				{
					' '
				});
				// For example, "10 20 300 400" sets left 10, top 20, width 300 and height 400.
				// Fewer than four pieces throws IndexOutOfRangeException, and any pieces after the
				// fourth are ignored.
				this.left = Convert.ToInt32(array[0]);
				this.top = Convert.ToInt32(array[1]);
				this.width = Convert.ToInt32(array[2]);
				this.height = Convert.ToInt32(array[3]);
			}
		}
	}
	internal void SaveTo(PresentationXmlElement2 A_0)
	{
		if (this.left.ToString() != "")
		{
			if (this.top.ToString() != "")
			{
				if (this.width.ToString() != "")
				{
					if (this.height.ToString() != "")
					{
						string value = System.String.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), new object[]
						{
							this.left,
							this.top,
							this.width,
							this.height
						});
						// The formatted text is written to the same attribute name and namespace
						// argument that LoadFrom reads.
						A_0.SetAttribute(this.prefixAttribute, this.namespaceAttribute, value);
					}
				}
			}
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int X()
	{
		return this.left;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void X(int A_0)
	{
		this.left = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int Y()
	{
		return this.top;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Y(int A_0)
	{
		this.top = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return this.width;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Width(int A_0)
	{
		this.width = A_0;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public int Height()
	{
		return this.height;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Height(int A_0)
	{
		this.height = A_0;
	}
	protected int left;
	protected int top;
	protected int width;
	protected int height;
	protected string prefixAttribute;
	protected string namespaceAttribute;
}
