/*
 * Holds a length and a ratio kept together in one XML attribute as two space-separated values.
 * ReadFrom parses the first token as a size through the node and the second as an
 * invariant-culture double. WriteTo formats both into one attribute. The Ratio setter clamps to
 * 0..1, but ReadFrom assigns the field directly and skips that clamp.
 */
using Spire.Presentation.Collections;
using System;
using System.Globalization;

internal class RatioPair
{
	private string rawValue;

	private double length;

	private double ratio;

	public RatioPair()
	{
	}

	public RatioPair(PresentationXmlElement2 xmlNode, string strPath, string attr)
	{
		if (xmlNode != null)
		{
			this.ReadFrom(xmlNode, strPath, attr);
		}
	}

	internal void ReadFrom(PresentationXmlElement2 xmlNode, string strPath, string attr)
	{
		if (xmlNode == null)
		{
			return;
		}
		this.rawValue = xmlNode.GetStringAttribute(strPath, xmlNode.NamespaceURI, attr);
		// An empty attribute leaves both fields unchanged, which is zero for a new instance.
		if (this.rawValue != "")
		{
			string[] array = this.rawValue.Split(new char[]
			{
				' '
			});
			this.length = xmlNode.ParseSizeValue(array[0]);
			this.ratio = double.Parse(array[1], CultureInfo.InvariantCulture);
		}
	}

	internal void WriteTo(PresentationXmlElement2 xmlNode, string strPath)
	{
		if (!(this.length.ToString() != ""))
		{
			return;
		}
		// A NaN ratio writes no attribute at all.
		if (double.IsNaN(this.ratio))
		{
			return;
		}
		int pA = 17;
		string format = AnimationEffectCollection.b("", pA);
		double num = 0.0 * this.length;
		string value = string.Format(format, num.ToString(CultureInfo.InvariantCulture), this.ratio.ToString(CultureInfo.InvariantCulture));
		xmlNode.SetAttribute(strPath, xmlNode.NamespaceURI, value);
	}

	public double Ratio
	{
		get
		{
			return this.ratio;
		}
		set
		{
			// Out-of-range values are clamped rather than rejected, so 1.5 is stored as 1.0 and
			// -0.2 as 0.0.
			if (value > 1.0)
			{
				this.ratio = 1.0;
				return;
			}
			if (value < 0.0)
			{
				this.ratio = 0.0;
				return;
			}
			this.ratio = value;
		}
	}

	public double Length
	{
		get
		{
			return this.length;
		}
		set
		{
			this.length = value;
		}
	}
}
