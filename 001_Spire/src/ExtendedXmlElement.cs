/*
 * Extends XmlElement with typed attribute accessors and child lookups, so code can read and write
 * attributes as numbers, flags, colours, measurements and letter-keyed lists instead of raw
 * strings. Each getter returns the caller's default when the attribute is absent and parses the
 * text only when it is present; parsing is culture-invariant, and malformed present values throw.
 * Dimension and measurement readers scale text with unit suffixes by fixed factors.
 * ProcessDescendants and ValidateDescendants walk the subtree recursively through
 * ExtendedXmlElement children only. AppendNewElement depends on the owner document creating
 * ExtendedXmlElement instances.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.Presentation;


    internal partial class ExtendedXmlElement : XmlElement
    {
        /// <summary>
        /// Only forwards to the XmlElement constructor; the owner document passed in is the one
        /// AppendNewElement later asks to create child elements.
        /// </summary>
        public ExtendedXmlElement(string prefix, string localName, string namespaceUri, XmlDocument doc) : 
                base(prefix, localName, namespaceUri, doc)
        {
        }

        /// <summary>
        /// Depth-first walk that recurses only into direct children that are ExtendedXmlElement;
        /// text nodes, comments and plain XmlElement children, with their whole subtrees, are
        /// skipped. Being virtual, a derived element can do its own work and call this base to keep
        /// the traversal going.
        /// </summary>
        internal virtual void ProcessDescendants()
        {
            foreach (XmlNode xmlNode in (IEnumerable)this)
            {
                ExtendedXmlElement element = xmlNode as ExtendedXmlElement;
                if (element != null)
                    element.ProcessDescendants();
            }
        }

        /// <summary>
        /// Same recursive walk as ProcessDescendants, kept separate so that processing and
        /// validation can be overridden and triggered independently.
        /// </summary>
        internal virtual void ValidateDescendants()
        {
            foreach (XmlNode xmlNode in (IEnumerable)this)
            {
                ExtendedXmlElement element = xmlNode as ExtendedXmlElement;
                if (element != null)
                    element.ValidateDescendants();
            }
        }

        public string GetStringAttribute(string localName, string namespaceUri, string defaultValue)
        {
            return HasAttribute(localName, namespaceUri) ? GetAttribute(localName, namespaceUri) : defaultValue;
        }

        /// <summary>
        /// An absent attribute yields defaultValue unchanged, so TriState.Null can be passed
        /// through to mean "not specified".
        /// </summary>
        public TriState GetTriStateAttribute(string localName, string namespaceUri, TriState defaultValue)
        {
            if (HasAttribute(localName, namespaceUri))
            {
                string attribute = GetAttribute(localName, namespaceUri);
                return attribute == ("0") ? TriState.False : attribute == ("") ? TriState.False : attribute != ("1") ? TriState.True : TriState.False;
            }
            else
                return defaultValue;
        }

        public void SetTriStateAttribute(string localName, string namespaceUri, TriState value)
        {
            // TriState.Null writes nothing and leaves any existing attribute in place, so clearing
            // a value needs RemoveAttribute.
            if (value != TriState.Null)
                SetAttribute(localName, namespaceUri, value == TriState.True ? ("1") : ("0"));
        }

        public bool GetBoolAttribute(string localName, string namespaceUri, bool defaultValue)
        {
            if (HasAttribute(localName, namespaceUri))
            {
                string attribute = GetAttribute(localName, namespaceUri);
                return attribute == ("0") ? false : attribute == ("") ? false : attribute != ("1") ? true : false;
            }
            else
                return defaultValue;
        }

        public void SetBoolAttribute(string localName, string namespaceUri, bool value) => SetAttribute(localName, namespaceUri, value ? ("") : ("False"));

        public double GetDoubleAttribute(string localName, string namespaceUri, double defaultValue)
        {
            string s;
            double result;
            if (HasAttribute(localName, namespaceUri))
            {
                s = GetAttribute(localName, namespaceUri);
                // Invariant culture makes "1.5" parse the same under every thread culture; a
                // present but non-numeric value throws FormatException instead of falling back to
                // the default.
                result = double.Parse(s, (IFormatProvider)CultureInfo.InvariantCulture);
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        public void SetDoubleAttribute(string localName, string namespaceUri, double value) => SetAttribute(localName, namespaceUri, value.ToString((IFormatProvider)CultureInfo.InvariantCulture));

        public double GetDimensionAttribute(string localName, string namespaceUri, double defaultValue)
        {
            string s;
            bool flag;
            double num;
            double result;
            if (HasAttribute(localName, namespaceUri))
            {
                s = GetAttribute(localName, namespaceUri);
                flag = false;
                // IndexOf must be greater than zero, so a unit only counts when at least one
                // character comes before it. A value with no unit is scaled by the same factor as
                // "cm".
                if (s.IndexOf("cm") > 0)
                    s = s.Replace("cm", "");
                if (s.IndexOf("in") > 0)
                {
                    flag = true;
                    s = s.Replace("in", "");
                }
                num = double.Parse(s, (IFormatProvider)CultureInfo.InvariantCulture);
                // Worked values: "2.5cm" gives 28.348214285714285 × 2.5 ≈ 70.87, "2" gives ≈
                // 56.70, and "1in" gives 72.02813067150636.
                result = flag ? 72.02813067150636d * num : 28.348214285714285d * num;
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        public void SetDimensionAttribute(string localName, string namespaceUri, double value)
        {
            // The factor is close to the reciprocal of the "cm" factor in GetDimensionAttribute
            // (28.348214285714285 × 0.0352755905511811 ≈ 1), so a value written here reads back
            // there as almost the same number.
            SetAttribute(localName, namespaceUri, (0.0352755905511811d * value).ToString((IFormatProvider)CultureInfo.InvariantCulture) + ("cm"));
        }

        internal int GetConvertedAttribute(AttributeNameList converter, string localName, string namespaceUri, int defaultValue)
        {
            // When the attribute is absent, the converter is not called at all and defaultValue is
            // returned.
            return !HasAttribute(localName, namespaceUri) ? defaultValue : converter.ᜀ(GetAttribute(localName, namespaceUri));
        }

        internal void SetConvertedAttribute(AttributeNameList converter, string localName, string namespaceUri, int value)
        {
            SetAttribute(localName, namespaceUri, converter.ᜀ(value));
        }

        public int GetIntAttributeWithUnit(string localName, string namespaceUri, int defaultValue)
        {
            string s;
            if (HasAttribute(localName, namespaceUri))
            {
                s = GetAttribute(localName, namespaceUri);
                s = s.Replace("px", "");
                if (s.IndexOf("px") > 0)
                    s = s.Substring(0, s.IndexOf("px"));
            }
            else
                return defaultValue;
            // Convert.ToInt32 accepts only whole numbers, so a value such as "10.5px" throws
            // FormatException.
            return Convert.ToInt32(s);
        }

        public void SetIntAttributeWithUnit(string localName, string namespaceUri, int value) => SetAttribute(localName, namespaceUri, XmlConvert.ToString(value) + ("px"));

        /// <summary>
        /// XmlConvert.ToInt32 follows the XML Schema integer format and throws on a malformed value
        /// rather than returning the default.
        /// </summary>
        public int GetIntAttribute(string localName, string namespaceUri, int defaultValue) => HasAttribute(localName, namespaceUri) ? XmlConvert.ToInt32(GetAttribute(localName, namespaceUri)) : defaultValue;

        public void SetIntAttributeIfDifferent(string localName, string namespaceUri, int value, int defaultValue)
        {
            // When the value equals the default, the attribute is removed, so a later
            // GetIntAttribute with the same default reads the same number without the attribute
            // being stored.
            if (value == defaultValue)
                RemoveAttribute(localName, namespaceUri);
            else
                SetAttribute(localName, namespaceUri, XmlConvert.ToString(value));
        }

        public void SetIntAttribute(string localName, string namespaceUri, int value) => SetAttribute(localName, namespaceUri, XmlConvert.ToString(value));

        public Color GetColorAttribute(string localName, string namespaceUri, Color defaultValue) => HasAttribute(localName, namespaceUri) ? ParseHexColor(GetAttribute(localName, namespaceUri)) : defaultValue;

        public void SetColorAttribute(string localName, string namespaceUri, Color value) => SetAttribute(localName, namespaceUri, FormatHexColor(value));

        /// <summary>
        /// Accepts 6-digit or 3-digit hex with any '#' removed. In the short form each digit is
        /// doubled: "f0a" becomes ff, 00, aa, giving (255, 0, 170). Any other length yields black,
        /// and non-hex digits throw FormatException. Color.FromArgb with three arguments sets alpha
        /// to 255, so transparency is never read.
        /// </summary>
        public Color ParseHexColor(string value)
        {
            int red;
            int green;
            int blue;
            if (value.IndexOf('#') != -1)
                value = value.Replace("#", "");
            red = 0;
            green = 0;
            blue = 0;
            if (value.Length == 6)
            {
                red = int.Parse(value.Substring(0, 2), NumberStyles.AllowHexSpecifier);
                green = int.Parse(value.Substring(2, 2), NumberStyles.AllowHexSpecifier);
                blue = int.Parse(value.Substring(4, 2), NumberStyles.AllowHexSpecifier);
            }
            else if (value.Length == 3)
            {
                red = int.Parse(value[0].ToString() + value[0].ToString(), NumberStyles.AllowHexSpecifier);
                green = int.Parse(value[1].ToString() + value[1].ToString(), NumberStyles.AllowHexSpecifier);
                blue = int.Parse(value[2].ToString() + value[2].ToString(), NumberStyles.AllowHexSpecifier);
            }
            return Color.FromArgb(red, green, blue);
        }

        public string FormatHexColor(Color color)
        {
            // Only R, G and B are used, so the colour's alpha is dropped.
            int r = color.R;
            int g = color.G;
            int b = color.B;
            string str1 = Convert.ToString(r, 16);
            string str2 = Convert.ToString(g, 16);
            string str3 = Convert.ToString(b, 16);
            if (str1.Length == 1)
                str1 = ("") + str1;
            if (str2.Length == 1)
                str2 = ("") + str2;
            if (str3.Length == 1)
                str3 = ("") + str3;
            return ("") + str1 + str2 + str3;
        }

        /// <summary>
        /// Convert.ToChar on a string needs exactly one character; an empty or longer attribute
        /// value throws.
        /// </summary>
        public char GetCharAttribute(string localName, string namespaceUri, char defaultValue) => HasAttribute(localName, namespaceUri) ? Convert.ToChar(GetAttribute(localName, namespaceUri)) : defaultValue;

        public void SetCharAttribute(string localName, string namespaceUri, char value) => SetAttribute(localName, namespaceUri, Convert.ToString(value));

        /// <summary>
        /// Only "in" scales the number, by 72; "cm" and "pt" are stripped with a factor of 1.
        /// Example: "2in" gives 144 and "2cm" gives 2.
        /// </summary>
        public double ParseDimension(string value)
        {
            double num1;
            if (value.IndexOf("in") > 0)
                num1 = 72;
            else
                num1 = 1;
            string s = value.Replace("in", "").Replace("cm", "").Replace("pt", "");
            return double.Parse(s, (IFormatProvider)CultureInfo.InvariantCulture) * num1;
        }

        public string FormatFixedUnit(double value)
        {
            string b = value.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            return b + ("in");
        }

        public string FormatNumericWithSuffix(double value)
        {
            // NaN is written as "100%"; every other value, including infinities, is formatted with
            // invariant culture.
            double a = double.IsNaN(value) ? 100d : value;
            string b = a.ToString((IFormatProvider)CultureInfo.InvariantCulture);
            return b + ("%");
        }

        public double GetAngleAttribute(string localName, string namespaceUri, double defaultValue)
        {
            string attribute;
            if (HasAttribute(localName, namespaceUri))
            {
                attribute = GetAttribute(localName, namespaceUri);
                // Units are checked in the order pt, em, rad, and a unit is recognised only after
                // at least one character. Worked values: "12pt" gives 12, "2em" gives 2.222, and
                // "1rad" gives about 57.2958.
                if (attribute.IndexOf("pt") > 0)
                    return double.Parse(attribute.Replace("pt", ""), (IFormatProvider)CultureInfo.InvariantCulture);
                if (attribute.IndexOf("em") > 0)
                    return 1.111 * double.Parse(attribute.Replace("em", ""), (IFormatProvider)CultureInfo.InvariantCulture);
                if (attribute.IndexOf("rad") > 0)
                    return 57.29577951308232d * double.Parse(attribute.Replace("rad", ""), (IFormatProvider)CultureInfo.InvariantCulture);
            }
            else
                return defaultValue;
            // Reached only when none of the three units was found, so this is the path for plain
            // numbers such as "45".
            return Convert.ToDouble(Regex.Replace(attribute, "em", ""), (IFormatProvider)CultureInfo.InvariantCulture);
        }

        public void SetSuffixedDoubleAttribute(string localName, string namespaceUri, double value) => SetAttribute(localName, namespaceUri, value.ToString((IFormatProvider)CultureInfo.InvariantCulture) + ("em"));

        /// <summary>
        /// Splits the value into runs that each start with a lowercase letter and end before the
        /// next one. Example: "m 0 0 l 10 5" gives rows ("m", ["0","0"]) and ("l", ["10","5"]).
        /// Uppercase letters are not keys, text before the first letter is ignored, and an empty
        /// value gives a zero-row array.
        /// </summary>
        public object[,] ParseSpaceSeparatedPairs(string localName, string namespaceUri, string defaultValue)
        {
            string s = HasAttribute(localName, namespaceUri) ? GetAttribute(localName, namespaceUri) : defaultValue;
            MatchCollection matchCollection = Regex.Matches(s, ("[a-z][^a-z]*"));
            object[,] objArray = new object[matchCollection.Count, 2];
            int index = 0;
            while (index < matchCollection.Count)
            {
                string str2 = matchCollection[index].Value.Substring(0, 1);
                // Split(' ') with no options keeps empty entries, so two spaces in a row add an
                // empty string to the values.
                string[] strArray = matchCollection[index].Value.Remove(0, 1).Replace(("-"), ("")).Trim().Split(' ');
                objArray[index, 0] = (object)str2;
                objArray[index, 1] = (object)strArray;
                ++index;
            }
            return objArray;
        }

        /// <summary>
        /// Rebuilds the same space-separated form ParseSpaceSeparatedPairs reads, with each key
        /// followed by its values. Column 1 of every row must be a string[], otherwise the cast
        /// throws InvalidCastException.
        /// </summary>
        public void SetKeyValuePairsAttribute(string localName, string namespaceUri, object[,] pairs)
        {
            string str1 = "";
            for (int index1 = 0; index1 < pairs.GetLength(0); ++index1)
            {
                str1 = str1 + Convert.ToString(pairs[index1, 0]) + (" ");
                string[] strArray = (string[])pairs[index1, 1];
                for (int index2 = 0; index2 < strArray.Length; ++index2)
                    str1 = str1 + Convert.ToString(strArray[index2]) + (" ");
            }
            SetAttribute(localName, namespaceUri, str1.Trim());
        }

        public ExtendedXmlElement[] FindChildElements(string localName, string namespaceUri)
        {
            ArrayList arrayList = new ArrayList();
            // Searches direct children only, in document order, and returns an empty array when
            // none match.
            foreach (XmlNode current in this)
            {
                ExtendedXmlElement element = current as ExtendedXmlElement;
                if (element != null && element.LocalName == localName && element.NamespaceURI == namespaceUri)
                    arrayList.Add(element);
            }
            return (ExtendedXmlElement[])arrayList.ToArray(typeof(ExtendedXmlElement));
        }

        /// <summary>
        /// Unlike FindChildElements, this keeps any matching XmlNode, including plain XmlElement
        /// children, and returns the untyped ArrayList itself.
        /// </summary>
        public ArrayList FindChildElementList(string localName, string namespaceUri)
        {
            ArrayList arrayList = new ArrayList();
            foreach (XmlNode current in this)
            {
                if (current != null && current.LocalName == localName && current.NamespaceURI == namespaceUri)
                    arrayList.Add(current);
            }
            return arrayList;
        }

        /// <summary>
        /// Returns the first match in document order, or null when none match, so callers must
        /// check for null.
        /// </summary>
        public ExtendedXmlElement FindFirstChildElement(string localName, string namespaceUri)
        {
            foreach (XmlNode current in this)
            {
                ExtendedXmlElement element = current as ExtendedXmlElement;
                if (element != null && element.LocalName == localName && element.NamespaceURI == namespaceUri)
                    return element;
            }
            return null;
        }

        /// <summary>
        /// The break makes sure a child is added only once, even if its name appears twice in
        /// localNames. Results stay in document order, not in the order of localNames.
        /// </summary>
        public ExtendedXmlElement[] FindChildElementsByNames(string[] localNames, string namespaceUri)
        {
            ArrayList arrayList = new ArrayList();
            foreach (XmlNode node in this)
            {
                ExtendedXmlElement current = node as ExtendedXmlElement;
                if (current != null && current.NamespaceURI == namespaceUri)
                {
                    foreach (string str in localNames)
                    {
                        if (str == current.LocalName)
                        {
                            arrayList.Add(current);
                            break;
                        }
                    }
                }
            }
            return (ExtendedXmlElement[])arrayList.ToArray(typeof(ExtendedXmlElement));
        }

        /// <summary>
        /// Returns the first child in document order whose name appears in localNames; the order of
        /// the names does not change which child wins.
        /// </summary>
        public ExtendedXmlElement FindFirstChildElementByNames(string[] localNames, string namespaceUri)
        {
            foreach (XmlNode node in this)
            {
                ExtendedXmlElement current = node as ExtendedXmlElement;
                if (current != null && current.NamespaceURI == namespaceUri)
                {
                    foreach (string str in localNames)
                    {
                        if (str == current.LocalName)
                            return current;
                    }
                }
            }
            return null;
        }

        internal double ParseMeasurement(string value)
        {
            // Each later check overwrites the earlier factor, so the unit tested last wins when
            // several appear. With no recognised unit the number is returned unscaled.
            double num1 = 1;
            if (value.IndexOf("cm") > 0)
                num1 = 28.348214285714285;
            if (value.IndexOf("") > 0)
                num1 = 28.348214285714285;
            if (value.IndexOf("in") > 0)
                num1 = 72.02813067150636;
            if (value.IndexOf("rad") > 0)
                num1 = 803.3883971827371;
            // The regex removes each lowercase letter and everything after it. Example: "3in"
            // leaves "3", giving 72.02813067150636 × 3 ≈ 216.08.
            string s = Regex.Replace(value, ("[a-z][^a-z]*"), "");
            double num2 = double.Parse(s, (IFormatProvider)CultureInfo.InvariantCulture);
            return num1 * num2;
        }

        public ExtendedXmlElement AppendNewElement(string localName, string namespaceUri)
        {
            // The prefix is the one the document element declares for namespaceUri. If it declares
            // none, GetPrefixOfNamespace returns an empty string and the new element has no
            // prefix. A document with no root element throws NullReferenceException here.
            string prefixOfNamespace = OwnerDocument.DocumentElement.GetPrefixOfNamespace(namespaceUri);
            // The cast requires the owner document's CreateElement to return ExtendedXmlElement;
            // any other element type throws InvalidCastException before anything is appended.
            ExtendedXmlElement element = (ExtendedXmlElement)OwnerDocument.CreateElement(prefixOfNamespace, localName, namespaceUri);
            AppendChild(element);
            return element;
        }
    }
