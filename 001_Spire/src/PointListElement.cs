/*
 * An XML element that carries three helper objects and a list of integer points stored in one
 * attribute. After base processing of descendants, the helpers are built from the element itself,
 * and they write back into it before base child processing runs. GetPoints splits the attribute
 * text on spaces and commas and pairs consecutive numbers. SetPoints joins each pair with
 * separators and stores the trimmed text.
 */
using System;
using System.Collections;
using System.Xml;

internal class PointListElement : PresentationXmlElement2
{
	protected AnimationXmlState plotArea;

	protected PaddingValues axes;

	protected RectangleAttributes legend;

	internal static readonly string PointsAttribute;

	public PointListElement(string prefix, string localName, string namespaceURI, XmlDocument document)
		: base(prefix, localName, namespaceURI, document)
	{
	}

	internal override void ProcessDescendants()
	{
		base.ProcessDescendants();
		// The helpers are built only after base processing, so they read the element as it was
		// loaded.
		plotArea = new AnimationXmlState(this);
		axes = new PaddingValues(this);
		legend = new RectangleAttributes(this);
	}

	internal override void ProcessChildElements()
	{
		// The helpers save first so their values are in place before base child processing.
		plotArea.Save(this);
		axes.Save(this);
		legend.SaveTo(this);
		base.ProcessChildElements();
	}

	public AnimationXmlState GetPlotArea()
	{
		return plotArea;
	}

	public void SetPlotArea(AnimationXmlState value)
	{
		plotArea = value;
	}

	public PaddingValues GetAxes()
	{
		return axes;
	}

	public void SetAxes(PaddingValues value)
	{
		axes = value;
	}

	public RectangleAttributes GetLegend()
	{
		return legend;
	}

	public void SetLegend(RectangleAttributes value)
	{
		legend = value;
	}

	public ArrayList GetPoints()
	{
		string text = GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), base.NamespaceURI);
		ArrayList points = new ArrayList();
		// An empty attribute gives an empty list rather than an error.
		if (text != "")
		{
			// For example, "10,20 30,40" splits into four parts and yields [10,20] and [30,40].
			string[] parts = text.Split(new char[2] { ' ', ',' });
			for (int i = 0; i < parts.Length; i += 2)
			{
				int[] point = new int[2];
				point[0] = Convert.ToInt32(parts[i]);
				point[1] = Convert.ToInt32(parts[i + 1]);
				points.Add(point);
			}
		}
		return points;
	}

	public void SetPoints(ArrayList points)
	{
		// An empty list returns early, so any existing attribute value stays untouched.
		if (points.Count <= 0)
		{
			return;
		}
		string text = "";
		foreach (int[] point in points)
		{
			object[] parts = new object[5];
			parts[0] = text;
			parts[1] = point[0];
			parts[2] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
			parts[3] = point[1];
			parts[4] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
			// Each pair is appended as x, separator, y, separator; Trim then strips surrounding
			// whitespace from the whole text.
			text = string.Concat(parts);
		}
		SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), base.NamespaceURI, text.Trim());
	}

	static PointListElement()
	{
		PointsAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
	}
}
