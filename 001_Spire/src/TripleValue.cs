/*
 * Holds three numbers taken from one space-separated XML attribute and writes them back. Load
 * parses X, Y and Z from the attribute text. Save writes all three with a "pt" suffix, but only
 * when none of them is NaN.
 */
using System;

internal class TripleValue
{
    protected string ValueText;

    protected double X;
    protected double Y;
    protected double Z;

    public TripleValue()
    {
    }

    public TripleValue(PresentationXmlElement2 element, string namespaceURI, string nodeName, string xyz)
    {
        // With a null element, all three components keep their default of 0.
        if (element != null)
            Load(element, namespaceURI, nodeName, xyz);
    }

    internal void Load(PresentationXmlElement2 element, string namespaceURI, string nodeName, string xyz)
    {
        if (element == null)
            return;

        ValueText = element.GetStringAttribute(namespaceURI, nodeName, xyz);
        ValueText = ValueText.Replace("", "");
        ValueText = ValueText.Replace("", "");

        // An empty attribute leaves X, Y and Z unchanged. Otherwise the first three
        // space-separated parts are parsed, so text with fewer than three parts throws
        // IndexOutOfRangeException.
        if (ValueText != "")
        {
            string[] pointValue = ValueText.Split(' ');

            X = element.ParseSizeValue(pointValue[0]);
            Y = element.ParseSizeValue(pointValue[1]);
            Z = element.ParseSizeValue(pointValue[2]);
        }
    }

    internal void Save(PresentationXmlElement2 element, string namespaceURI, string nodeName)
    {
        // A new instance holds 0, not NaN, so it is written. Setting any one component to NaN
        // suppresses the whole attribute.
        if (!Double.IsNaN(X) && !Double.IsNaN(Y) && !Double.IsNaN(Z))
        {
            // For example, X=1, Y=2.5 and Z=0 give "1pt 2.5pt 0pt".
            string pointValue = string.Format("{0} {1} {2}", FormatComponent(X), FormatComponent(Y), FormatComponent(Z));

            element.SetAttribute(namespaceURI, nodeName, pointValue);
        }
    }

    public double X2
    {
        get
        {
            return X;
        }
        set
        {
            X = value;
        }
    }

    public double Y2
    {
        get
        {
            return Y;
        }
        set
        {
            Y = value;
        }
    }

    public double Z2
    {
        get
        {
            return Z;
        }
        set
        {
            Z = value;
        }
    }

    protected string FormatComponent(double value)
    {
        // Invariant culture keeps the decimal separator a dot whatever the thread culture is, so
        // 1.5 always becomes "1.5pt".
        string srtVal = value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        return srtVal += "pt";
    }
}
