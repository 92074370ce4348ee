/*
 * Gives XML elements typed attribute access and child lookup on top of XmlElement. Each getter
 * reads an attribute by local name and namespace, returns the caller's default when it is absent,
 * and otherwise strips any unit suffix it knows, parses the number with the invariant culture and
 * scales it. Each setter formats a value and writes it back, sometimes with a different unit than
 * its getter accepts. The child lookups scan direct children only, in document order, and most
 * keep only nodes of this same element type, so a tree built by a document that creates other
 * element types yields no matches there.
 */
using System;
using System.Xml;
using System.Collections;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PresentationXmlElement2 : System.Xml.XmlElement
{
	public PresentationXmlElement2(string prefix, string localName, string namespaceURI, XmlDocument doc) : 
		base(prefix, localName, namespaceURI, doc)
	{
	}
	/// <summary>
	/// The base version does no work of its own and only forwards the call to each direct child of
	/// this type; text nodes and other element types are skipped, so the recursion stops at them.
	/// </summary>
	internal virtual void ProcessDescendants()
	{
		foreach (XmlNode n in this)
		{
			PresentationXmlElement2 e = n as PresentationXmlElement2;
			if (null != e)
				e.ProcessDescendants();
		}
	}
	/// <summary>
	/// Walks the children the same way as ProcessDescendants, but invokes ProcessChildElements on
	/// each child, so the two virtual passes can be overridden on their own.
	/// </summary>
	internal virtual void ProcessChildElements()
	{
		foreach (XmlNode n in this)
		{
			PresentationXmlElement2 e = n as PresentationXmlElement2;
			if (null != e)
				e.ProcessChildElements();
		}
	}
	// The names the DocumentNode subclasses call: BodyInsets reads and writes the four insets as PaddingValues does.
	internal string drr(string localName, string namespaceURI, string defaultValue) { return GetStringAttribute(localName, namespaceURI, defaultValue); }
	/// <summary>
	/// drt and GetDoubleWithUnit both read through GetLengthAttribute, so they share its unit
	/// handling and scaling.
	/// </summary>
	internal double drt(string localName, string namespaceURI, double defaultValue) { return GetLengthAttribute(localName, namespaceURI, defaultValue); }
	internal double GetDoubleWithUnit(string localName, string namespaceURI, double defaultValue) { return GetLengthAttribute(localName, namespaceURI, defaultValue); }
	internal void drs(string localName, string namespaceURI, double value) { SetLengthAttribute(localName, namespaceURI, value); }
	public string GetStringAttribute(string localName, string namespaceURI, string defaultValue)
	{
		if (HasAttribute(localName, namespaceURI))
		{
			return GetAttribute(localName, namespaceURI);
		}
		else return defaultValue;
	}
	/// <summary>
	/// An absent attribute yields defaultValue; a present one is False for "f", "0" or the one
	/// string built by AnimationEffectCollection.b, and True for any other text.
	/// </summary>
	public TriState GetTriStateAttribute(string localName, string namespaceURI, TriState defaultValue)
	{
		string s;
		if (HasAttribute(localName, namespaceURI))
		{
			s = GetAttribute(localName, namespaceURI);

			if (s == "f")
				return TriState.False;
			if (s == "0")
				return TriState.False;
			if (s == AnimationEffectCollection.b("", 11))
				return TriState.False;
			return TriState.True;
		}
		return defaultValue;
	}
	public void SetTriStateAttribute(string localName, string namespaceURI, TriState value)
	{
		// Null writes nothing and leaves any existing attribute as it is, so reading it back still
		// returns the old text or the default.
		if (value != TriState.Null)
		{
			SetAttribute(localName, namespaceURI, value == TriState.True ? "t" : "f");
		}
	}
	public bool GetBoolAttribute(string localName, string namespaceURI, bool defaultValue)
	{
		string s;
		if (HasAttribute(localName, namespaceURI))
		{
			s = GetAttribute(localName, namespaceURI);

			// Only these three spellings give false; any other text present, such as "yes" or "1",
			// reads as true.
			if (s == "false" || s == "f" || s == "0")
				return false;
			return true;
		}
		return defaultValue;
	}
	public void SetBoolAttribute(string localName, string namespaceURI, bool value)
	{
		SetAttribute(localName, namespaceURI, value ? "true" : "false");
	}
	public double GetDoubleAttribute(string localName, string namespaceURI, double defaultValue)
	{
		if (HasAttribute(localName, namespaceURI))
		{
			string s = GetAttribute(localName, namespaceURI);
			// Double.Parse with the invariant culture expects '.' as the decimal point and throws
			// FormatException on text that is not a number.
			return Double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
		}
		else return defaultValue;
	}
	public void SetDoubleAttribute(string localName, string namespaceURI, double value)
	{
		string s = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		SetAttribute(localName, namespaceURI, s);
	}
	public double GetLengthAttribute(string localName, string namespaceURI, double defaultValue)
	{
		string s;
		bool isInch;
		double d;
		if (!HasAttribute(localName, namespaceURI))
			return defaultValue;
		s = GetAttribute(localName, namespaceURI);
		isInch = false;
		// IndexOf must be greater than zero, so the suffix is only stripped when a number comes
		// before it; text without "cm" or "in" is still scaled by the cm factor below.
		if (s.IndexOf(@"cm") > 0)
			s = s.Replace(@"cm", "");
		if (s.IndexOf(@"in") > 0)
		{
			s = s.Replace(@"in", "");
			isInch = true;
		}
		d = Double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
		// For example, "2in" gives 2 × 72.028… ≈ 144.06, while "2.5cm" or a bare "2.5" gives 2.5 ×
		// 28.348… ≈ 70.87.
		if (isInch)
			return 72.02813067150636 * d;
		return 28.348214285714285 * d;
	}
	public void SetLengthAttribute(string localName, string namespaceURI, double value)
	{
		// The value is scaled by a fixed factor before "pt" is appended, e.g. 100 is written as
		// "3.52755905511811pt".
		double d = 0.0352755905511811 * value;
		string s = d.ToString(System.Globalization.CultureInfo.InvariantCulture);
		SetAttribute(localName, namespaceURI, s + "pt");
	}
	internal int GetConvertedIntAttribute(IndexedNames names, string localName, string namespaceURI, int defaultValue)
	{
		if (HasAttribute(localName, namespaceURI))
		{
			// The result is whatever position names reports for the attribute text; the setter
			// below writes names.NameAt(v) for the opposite direction.
			return names.IndexOf(GetAttribute(localName, namespaceURI));
		}
		return defaultValue;
	}
	internal void SetConvertedIntAttribute(IndexedNames names, string localName, string namespaceURI, int v)
	{
		SetAttribute(localName, namespaceURI, names.NameAt(v));
	}
	public int GetSuffixedIntAttribute(string localName, string namespaceURI, int defaultValue)
	{
		string s;
		if (HasAttribute(localName, namespaceURI))
		{
			s = GetAttribute(localName, namespaceURI);
			// Every "px" is removed and the rest goes to Convert.ToInt32, so "12px" reads as 12
			// and text like "1.5px" throws FormatException.
			s = s.Replace("px", "");
			return Convert.ToInt32(s);
		}
		return defaultValue;
	}
	public void SetSuffixedIntAttribute(string localName, string namespaceURI, int i)
	{
		SetAttribute(localName, namespaceURI, XmlConvert.ToString(i) + "px");
	}
	public int GetIntAttribute(string localName, string namespaceURI, int defaultValue)
	{
		if (HasAttribute(localName, namespaceURI))
		{
			// XmlConvert applies XML Schema integer rules, independent of the current culture.
			return XmlConvert.ToInt32(GetAttribute(localName, namespaceURI));
		}
		else return defaultValue;
	}
	public void SetIntAttributeOrRemove(string localName, string namespaceURI, int v, int defaultValue)
	{
		//not set when equal to defaultValue
		if (defaultValue == v)
		{
			RemoveAttribute(localName, namespaceURI);
			return;
		}
		SetAttribute(localName, namespaceURI, XmlConvert.ToString(v));
	}
	public void SetIntAttribute(string localName, string namespaceURI, int v)
	{
		SetAttribute(localName, namespaceURI, XmlConvert.ToString(v));
	}
	public Color GetColorAttribute(string localName, string namespaceURI, Color defaultValue)
	{
		if (HasAttribute(localName, namespaceURI))
		{
			string s = GetAttribute(localName, namespaceURI);
			return ParseColor(s);
		}
		return defaultValue;
	}
	public void SetColorAttribute(string localName, string namespaceURI, Color value)
	{
		SetAttribute(localName, namespaceURI, FormatColor(value));
	}
	public Color ParseColor(string value)
	{
		int r, g, b;
		// A leading '#' is optional: "#ff8000" and "ff8000" parse alike.
		if (value.IndexOf('#') != -1)
			value = value.Replace("#", "");
		if (value.Length == 6)
		{
			r = Int32.Parse(value.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			g = Int32.Parse(value.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
			b = Int32.Parse(value.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
		}
		else if (value.Length == 3)
		{
			// The short form doubles each digit, e.g. "f80" becomes ff, 88, 00, giving (255, 136,
			// 0); any length other than 3 or 6 gives black, and non-hex digits make Int32.Parse
			// throw.
			r = Int32.Parse(value[0] + "" + value[0], System.Globalization.NumberStyles.AllowHexSpecifier);
			g = Int32.Parse(value[1] + "" + value[1], System.Globalization.NumberStyles.AllowHexSpecifier);
			b = Int32.Parse(value[2] + "" + value[2], System.Globalization.NumberStyles.AllowHexSpecifier);
		}
		else
		{
			r = 0;
			g = 0;
			b = 0;
		}
		return Color.FromArgb(r, g, b);
	}
	public string FormatColor(Color value)
	{
		int r = value.R;
		int g = value.G;
		int b = value.B;

		string s_r = Convert.ToString(r, 16);
		string s_g = Convert.ToString(g, 16);
		string s_b = Convert.ToString(b, 16);
		// Convert.ToString(x, 16) gives one digit for values below 16, so each channel is padded
		// to two digits.
		if (s_r.Length == 1)
			s_r = '0' + s_r;
		if (s_g.Length == 1)
			s_g = '0' + s_g;
		if (s_b.Length == 1)
			s_b = '0' + s_b;
		// The result is '0' followed by six lowercase hex digits, e.g. (255, 0, 16) becomes
		// "0ff0010".
		return '0' + s_r + s_g + s_b;
	}
	public char GetCharAttribute(string localName, string namespaceURI, char defaultValue)
	{
		if (HasAttribute(localName, namespaceURI))
		{
			// Convert.ToChar(string) needs exactly one character and throws FormatException for
			// longer or empty text.
			return Convert.ToChar(GetAttribute(localName, namespaceURI));
		}
		else return defaultValue;
	}
	public void SetCharAttribute(string localName, string namespaceURI, char value)
	{
		base.SetAttribute(localName, namespaceURI, Convert.ToString(value));
	}
	public double ParseDimension(string s)
	{
		double dpi = 1d;
		// Only a "pt" after the first character sets the factor 72: "10pt" gives 720, while "10px"
		// and "3in" are returned unscaled as 10 and 3.
		if (s.IndexOf("pt") > 0)
			dpi = 72d;
		string stn = s.Replace("px","");
		stn = stn.Replace("pt","");
		stn = stn.Replace("in","");
		return Double.Parse(stn, System.Globalization.CultureInfo.InvariantCulture) * dpi;
	}
	public string FormatWithUnit(double d)
	{
		string s;
		s = d.ToString(System.Globalization.CultureInfo.InvariantCulture);
		return s + "mm";
	}
	public string FormatPercentage(double v)
	{
		double r;
		// NaN is written as "100%"; any other value is written as is, e.g. 37.5 gives "37.5%".
		if (double.IsNaN(v))
			r = 100;
		else
			r = v;
		string s = r.ToString(System.Globalization.CultureInfo.InvariantCulture);
		return s + "%";
	}
	public double GetScaledValueAttribute(string localName, string namespaceURI, double defaultValue)
	{
		string st;
		string st2;
		if (HasAttribute(localName, namespaceURI))
		{
			st = GetAttribute(localName, namespaceURI);

			// The units are tested in this order and the first found wins: "cm" is returned
			// unscaled, "mm" is scaled by 1.111 ("3mm" gives 3.333), and the unit from
			// AnimationEffectCollection.b(…, 14) is scaled by 57.295…; otherwise only "pt" is
			// stripped.
			if(st.IndexOf("cm") > 0)
				return Double.Parse(st.Replace("cm",""), System.Globalization.CultureInfo.InvariantCulture);
			if(st.IndexOf("mm") > 0)
				return 1.111 * Double.Parse(st.Replace("mm",""), System.Globalization.CultureInfo.InvariantCulture);
			if(st.IndexOf(AnimationEffectCollection.b("", 14)) > 0)
				return 57.29577951308232 * Double.Parse(st.Replace(AnimationEffectCollection.b("", 14),""), System.Globalization.CultureInfo.InvariantCulture);

			st2 = System.Text.RegularExpressions.Regex.Replace(st,"pt","");
			return Convert.ToDouble(st2, System.Globalization.CultureInfo.InvariantCulture);
		}
		else return defaultValue;
	}
	public void SetDoubleWithUnit(string localName, string namespaceURI, double value)
	{
		// The value is written in "mm" without scaling, e.g. 2.5 becomes "2.5mm".
		SetAttribute(localName, namespaceURI, value.ToString(System.Globalization.CultureInfo.InvariantCulture) + "mm");
	}
	public object[, ] ParseNamedValues(string localName, string namespaceURI, string defaultValue)
	{
		string st;
		string k;
		string[] v;
		System.Text.RegularExpressions.MatchCollection mcollection;
		object[, ] ret;
		int i;
		if (HasAttribute(localName, namespaceURI))
			st = GetAttribute(localName, namespaceURI);
		else
			st = defaultValue;
		// Each match is a single ASCII letter in either case, so the array has one row per letter
		// in the text, e.g. two rows for "M 10 L 5".
		mcollection = System.Text.RegularExpressions.Regex.Matches(st, @"(?i)[a-z]");
		ret = new object[mcollection.Count, 2];
		for (i = 0; i < mcollection.Count; i++)
		{
			k = mcollection[i].Value.Substring(0, 1);
			// Column 0 holds the letter and column 1 a string array split on spaces from what
			// remains of the match after the letter.
			v = mcollection[i].Value.Remove(0, 1).Replace("(", "").Trim().Split(new Char [] {' '});
			ret[i, 0] = k;
			ret[i, 1] = v;
		}
		return ret;
	}
	public void SetNamedValues(string localName, string namespaceURI, object[, ] v)
	{
		string result;
		string[] args;
		int j;
		result = "";
		for (int i = 0; i < v.GetLength(0); i++)
		{
			result += Convert.ToString(v[i, 0]) + " ";
			// Column 1 of each row must hold a string array or the cast throws; a row {"M", ["1",
			// "2"]} becomes "M 1 2", with the last space trimmed.
			args = (string[])(v[i, 1]);
			for (j = 0; j < args.Length; j++)
			{
				result += Convert.ToString(args[j]) + " ";
			}
		}
		SetAttribute(localName, namespaceURI, result.Trim());
	}
	public PresentationXmlElement2[] GetChildElements(string localName, string namespaceURI)
	{
		ArrayList list = new ArrayList();
		foreach (XmlNode n in this)
		{
			PresentationXmlElement2 e = n as PresentationXmlElement2;
			if (null == e)
				continue;
			// Both local name and namespace must match exactly; the returned array is empty when
			// no child matches.
			if (e.LocalName != localName)
				continue;
			if (e.NamespaceURI != namespaceURI)
				continue;
			list.Add(e);
		}
		return (PresentationXmlElement2[])list.ToArray(typeof(PresentationXmlElement2));
	}
	public ArrayList FindChildNodes(string localName, string namespaceURI)
	{
		ArrayList list = new ArrayList();
		foreach (XmlNode n in this)
		{
			// Unlike GetChildElements, this keeps any node kind, not only elements of this type,
			// and returns an ArrayList.
			if (n == null)
				continue;
			if (n.LocalName != localName)
				continue;
			if (n.NamespaceURI != namespaceURI)
				continue;
			list.Add(n);
		}
		return list;
	}
	public PresentationXmlElement2 FindFirstChild(string localName, string namespaceURI)
	{
		foreach (XmlNode n in this)
		{
			PresentationXmlElement2 e = n as PresentationXmlElement2;
			if (null == e)
				continue;
			if (e.LocalName != localName)
				continue;
			if (e.NamespaceURI != namespaceURI)
				continue;
			// Returns the first matching child in document order, or null if none matches.
			return e;
		}
		return null;
	}
	public PresentationXmlElement2[] GetChildElementsByNames(string[] localName, string namespaceURI)
	{
		ArrayList list = new ArrayList();
		string[] q;
		int i;
		foreach (XmlNode n in this)
		{
			PresentationXmlElement2 e = n as PresentationXmlElement2;
			if (e == null)
				continue;
			if (e.NamespaceURI != namespaceURI)
				continue;
			q = localName;
			for (i = 0; i < q.Length; i++)
			{
				if (q[i] == e.LocalName)
				{
					list.Add(e);
					// The break stops at the first matching name, so a child is added only once
					// even if the name array repeats it.
					break;
				}
			}
		}
		return (PresentationXmlElement2[])list.ToArray(typeof(PresentationXmlElement2));
	}
	public PresentationXmlElement2 FindFirstChildByNames(string[] localName, string namespaceURI)
	{
		string[] q;
		int i;
		foreach (XmlNode n in this)
		{
			PresentationXmlElement2 e = n as PresentationXmlElement2;
			if (null == e)
				continue;
			if (e.NamespaceURI != namespaceURI)
				continue;
			q = localName;
			for (i = 0; i < q.Length; i++)
			{
				if (q[i] == e.LocalName)
					return e;
			}
		}
		return null;
	}
	internal double ParseSizeValue(string v)
	{
		double r = 1;
		// Later tests overwrite earlier ones, so the last unit found sets the factor; only "pt" is
		// then removed before parsing, e.g. "10pt" gives 10 × 1 = 10.
		if (v.IndexOf("cm") > 0) r = 28.348214285714285;
		if (v.IndexOf("mm") > 0) r = 28.348214285714285;
		if (v.IndexOf("in") > 0) r = 72.02813067150636;
		if (v.IndexOf(AnimationEffectCollection.b("", 13)) > 0) r = 803.3883971827371;

		string st5 = System.Text.RegularExpressions.Regex.Replace(v, "pt", "");
		return Double.Parse(st5, System.Globalization.CultureInfo.InvariantCulture) * r;
	}
	public PresentationXmlElement2 AppendChildElement(string localName, string namespaceURI)
	{
		// The prefix comes from the document element's binding for the namespace, and the cast
		// throws unless the owner document creates elements of this type; the new child goes after
		// any existing ones.
		PresentationXmlElement2 element = (PresentationXmlElement2)OwnerDocument.CreateElement(OwnerDocument.DocumentElement.GetPrefixOfNamespace(namespaceURI), localName, namespaceURI);
		AppendChild(element);
		return element;
	}
}
