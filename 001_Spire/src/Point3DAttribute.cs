/*
 * Reads and writes a three-number attribute on an OOXML element as space-separated x, y and z
 * values. Read takes the named attribute, or a default string from
 * TextLineFormatCollection.GetString when the attribute or element is absent, and parses it with
 * the invariant culture. Write formats the values through a looked-up format string and sets the
 * attribute only when none of the three is NaN.
 */
using System;
using System.Globalization;
using Spire.Presentation.Collections;

internal class Point3DAttribute
{
	protected string text;
	protected double x;
	protected double y;
	protected double z;

	public Point3DAttribute()
	{
	}

	public Point3DAttribute(OoxmlElement element, string name)
	{
		// With a null element the coordinates stay at 0 and no default text is parsed.
		if (null != element)
		{
			Read(element, name);
		}
	}

	internal void Read(OoxmlElement element, string name)
	{
		string[] parts;
		int index = 0;
		if (null != element)
		{
			text = element.GetAttributeOrDefault(name, element.NamespaceURI, TextLineFormatCollection.GetString("", index));
		}
		else
		{
			text = TextLineFormatCollection.GetString("", index);
		}
		// The text must split into at least three space-separated parts; any parts after the third
		// are ignored.
		parts = text.Split(new char[1] { ' ' });
		x = double.Parse(parts[0], CultureInfo.InvariantCulture);
		y = Convert.ToDouble(parts[1], CultureInfo.InvariantCulture);
		z = Convert.ToDouble(parts[2], CultureInfo.InvariantCulture);
	}

	internal void Write(OoxmlElement element, string name)
	{
		if (!double.IsNaN(x))
		{
			if (!double.IsNaN(y))
			{
				if (!double.IsNaN(z))
				{
					string value = string.Format(TextLineFormatCollection.GetString("", 9),
						x.ToString(CultureInfo.InvariantCulture),
						y.ToString(CultureInfo.InvariantCulture),
						z.ToString(CultureInfo.InvariantCulture));
					element.SetAttribute(name, element.NamespaceURI, value);
				}
			}
		}
	}

	public double X
	{
		get
		{
			return x;
		}
		set
		{
			x = value;
		}
	}

	public double Y
	{
		get
		{
			return y;
		}
		set
		{
			y = value;
		}
	}

	public double Z
	{
		get
		{
			return z;
		}
		set
		{
			z = value;
		}
	}
}
