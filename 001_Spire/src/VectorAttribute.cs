/*
 * Holds three doubles parsed from, and written back to, a single space-separated attribute of a
 * presentation XML element. Parse fills X, Y and Z from the attribute text, falling back to a
 * lookup default when the attribute or the element is missing. WriteAttribute formats the three
 * values back with the invariant culture.
 */
using Spire.Presentation.Collections;
using System;
using System.Globalization;

internal class VectorAttribute
{
	protected string RawValue;

	protected double XValue;

	protected double YValue;

	protected double ZValue;

	public VectorAttribute()
	{
	}

	public VectorAttribute(PresentationXmlElement2 element, string name)
	{
		if (element != null)
			this.Parse(element, name);
	}

	internal void Parse(PresentationXmlElement2 element, string name)
	{
		if (element != null)
			this.RawValue = element.GetStringAttribute(name, element.NamespaceURI, AnimationEffectCollection.b("\ufeff", 15));
		else
			this.RawValue = AnimationEffectCollection.b("\ufeff", 15);
		// Splitting on single spaces means fewer than three parts throws IndexOutOfRangeException,
		// and doubled spaces yield empty parts that fail to parse.
		string[] array = this.RawValue.Split(new char[]
		{
			' '
		});
		this.XValue = double.Parse(array[0], CultureInfo.InvariantCulture);
		this.YValue = Convert.ToDouble(array[1], CultureInfo.InvariantCulture);
		this.ZValue = Convert.ToDouble(array[2], CultureInfo.InvariantCulture);
	}

	internal void WriteAttribute(PresentationXmlElement2 element, string name)
	{
		// Nothing is written if any component is NaN; the parameterless constructor leaves all
		// three at 0, and those values are written.
		if (!double.IsNaN(this.XValue) && !double.IsNaN(this.YValue) && !double.IsNaN(this.ZValue))
		{
			string value = string.Format(AnimationEffectCollection.b("\ufeff", 12), new object[]
			{
				this.XValue.ToString(CultureInfo.InvariantCulture),
				this.YValue.ToString(CultureInfo.InvariantCulture),
				this.ZValue.ToString(CultureInfo.InvariantCulture)
			});
			element.SetAttribute(name, element.NamespaceURI, value);
		}
	}

	public double X
	{
		get
		{
			return this.XValue;
		}
		set
		{
			this.XValue = value;
		}
	}

	public double Y
	{
		get
		{
			return this.YValue;
		}
		set
		{
			this.YValue = value;
		}
	}

	public double Z
	{
		get
		{
			return this.ZValue;
		}
		set
		{
			this.ZValue = value;
		}
	}
}
