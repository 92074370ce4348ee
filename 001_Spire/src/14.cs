/*
 * TripleAttribute reads three numbers from one space-separated attribute string, holds them as
 * doubles and writes them back in the same form, using invariant culture both ways so the text
 * round-trips. ElementAttributeAccessor is an element whose Title and Subtitle read and write the
 * attributes "x" and "y" in the namespace set by its static constructor.
 */
using System;
using System.Xml;

internal class TripleAttribute
{
    /// <summary>
    /// Keeps the last string read by Parse; the three doubles default to 0 until a non-empty string
    /// is parsed.
    /// </summary>
    protected string rawValue;
    protected double firstValue;
    protected double secondValue;
    protected double thirdValue;

    public TripleAttribute()
    { }

    /// <summary>
    /// With a null element nothing is parsed, not even the default, so X, Y and Z stay 0.
    /// </summary>
    public TripleAttribute(PresentationXmlElement2 element, string propertyName, string defaultValue)
    {
        if (element != null)
        {
            Parse(element, propertyName, defaultValue);
        }
    }

    internal void Parse(PresentationXmlElement2 element, string propertyName, string defaultValue)
    {
        if (element != null)
        {
            rawValue = element.GetStringAttribute(propertyName, element.NamespaceURI, defaultValue);
        }
        else
        {
            rawValue = defaultValue;
        }

        // An empty string leaves the previous values as they are. "1.5 2 -3" gives X=1.5, Y=2,
        // Z=-3; tokens after the third are ignored, fewer than three throw, and a doubled space
        // yields an empty token that cannot be converted.
        if (rawValue != "")
        {
            string[] points = rawValue.Split(' ');
            firstValue = Convert.ToDouble(points[0], System.Globalization.CultureInfo.InvariantCulture);
            secondValue = Convert.ToDouble(points[1], System.Globalization.CultureInfo.InvariantCulture);
            thirdValue = Convert.ToDouble(points[2], System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    internal void WriteTo(PresentationXmlElement2 element, string propertyName)
    {
        string value;
        // If any component is NaN the method returns early and leaves any existing attribute on
        // the element unchanged.
        if (double.IsNaN(firstValue) || double.IsNaN(secondValue) || double.IsNaN(thirdValue))
        {
            return;
        }

        // The invariant-culture format matches Parse, so 1.5 is written as "1.5" and not with a
        // comma.
        value = string.Format("{0} {1} {2}", firstValue.ToString(System.Globalization.CultureInfo.InvariantCulture), secondValue.ToString(System.Globalization.CultureInfo.InvariantCulture), thirdValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
        element.SetAttribute(propertyName, element.NamespaceURI, value);
    }

    public double X
    {
        get
        {
            return firstValue;
        }
        set
        {
            firstValue = value;
        }
    }

    public double Y
    {
        get
        {
            return secondValue;
        }
        set
        {
            secondValue = value;
        }
    }

    public double Z
    {
        get
        {
            return thirdValue;
        }
        set
        {
            thirdValue = value;
        }
    }
}

internal class ElementAttributeAccessor : PresentationXmlElement2
{
    internal static readonly string AttributeName;
    internal static readonly string AttributeNamespace;

    public ElementAttributeAccessor(string prefix, string localName, string namespaceUri, XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    { }

    /// <summary>
    /// The default "" makes a missing "x" attribute read as empty rather than null; Subtitle reads
    /// "y" the same way.
    /// </summary>
    public string Title
    {
        get
        {
            return GetStringAttribute("x", AttributeNamespace, "");
        }
        set
        {
            SetAttribute("x", AttributeNamespace, value);
        }
    }

    public string Subtitle
    {
        get
        {
            return GetStringAttribute("y", AttributeNamespace, "");
        }
        set
        {
            SetAttribute("y", AttributeNamespace, value);
        }
    }

    static ElementAttributeAccessor()
    {
        AttributeName = "Scale";
        AttributeNamespace = "Translate";
    }
}
