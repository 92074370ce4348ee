/*
 * Builds fixed element trees under the document element of asez and scans that element's direct
 * children to remove some of them and set flags. The Build methods nest elements through
 * AddQualifiedElement and attach values with AddAttribute or AddQualifiedAttribute, mostly pairing
 * elements with classAttribute and values with asfd. RemoveMatchingElements runs HasKnownAttribute
 * and two other checks on each child, and HasKnownAttribute relies on IsKnownKey's lazily built
 * static table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

internal partial class CellXmlWriter
{
	/// <summary>
	/// Appends one element to the document element with two child elements; the value "1" on the
	/// parent and on the second child is qualified with asfd.
	/// </summary>
	private void BuildSectionOne()
	{
		XmlElement xmlElement = AddQualifiedElement(asez.DocumentElement, "", "", classAttribute);
		AddAttribute(xmlElement, "", "");
		AddAttribute(xmlElement, "", "");
		AddQualifiedAttribute(xmlElement, "", "", asfd, "1");
		AddAttribute(xmlElement, "", "");
		XmlElement xmlElement2 = AddQualifiedElement(xmlElement, "", "", classAttribute);
		AddAttribute(xmlElement2, "", "");
		XmlElement xmlElement3 = AddQualifiedElement(xmlElement, "", "", classAttribute);
		AddAttribute(xmlElement3, "", "");
		AddQualifiedAttribute(xmlElement3, "", "", asfd, "1");
	}

	/// <summary>
	/// The second child gets twelve entries from AppendValueElement, and they appear in the output
	/// in call order.
	/// </summary>
	private void BuildSectionTwo()
	{
		XmlElement xmlElement = AddQualifiedElement(asez.DocumentElement, "", "", classAttribute);
		AddAttribute(xmlElement, "", "");
		AddAttribute(xmlElement, "", "");
		AddQualifiedAttribute(xmlElement, "", "", asfd, "1");
		AddQualifiedAttribute(xmlElement, "", "", asfd, "0%");
		AddAttribute(xmlElement, "", "");
		AddAttribute(xmlElement, "", "");
		AddAttribute(xmlElement, "", "");
		XmlElement element = AddQualifiedElement(xmlElement, "", "", classAttribute);
		AddAttribute(element, "", "");
		XmlElement xmlElement2 = AddQualifiedElement(xmlElement, "", "", classAttribute);
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
		AppendValueElement(xmlElement2, "");
	}

	private void BuildSectionThree()
	{
		XmlElement xmlElement = AddQualifiedElement(asez.DocumentElement, "", "", classAttribute);
		AddAttribute(xmlElement, "", "");
		AddAttribute(xmlElement, "", "");
		AddQualifiedAttribute(xmlElement, "", "", asfd, "1");
		AddAttribute(xmlElement, "", "");
		XmlElement xmlElement2 = AddQualifiedElement(xmlElement, "", "", classAttribute);
		AddAttribute(xmlElement2, "", "");
		XmlElement xmlElement3 = AddQualifiedElement(xmlElement, "", "", classAttribute);
		AddAttribute(xmlElement3, "", "");
		AddQualifiedAttribute(xmlElement3, "", "", asfd, "1");
		AddAttribute(xmlElement3, "", "");
		AddAttribute(xmlElement3, "", "");
		AddQualifiedAttribute(xmlElement3, "", "", asfd, "0%");
		// Unlike its siblings, this child is created under asfd and its "-75000" value is
		// qualified with classAttribute, the reverse of the pairing used above.
		XmlElement element = AddQualifiedElement(xmlElement, "", "", asfd);
		AddQualifiedAttribute(element, "", "", classAttribute, "-75000");
		AddAttribute(element, "", "");
	}

	/// <summary>
	/// Both elements here use asfd, and their values "0%" and "66000" go under classAttribute;
	/// element2 is nested inside element rather than placed beside it.
	/// </summary>
	private void BuildSectionFour()
	{
		XmlElement element = AddQualifiedElement(asez.DocumentElement, "", "", asfd);
		AddQualifiedAttribute(element, "", "", classAttribute, "0%");
		XmlElement element2 = AddQualifiedElement(element, "", "", asfd);
		AddQualifiedAttribute(element2, "", "", classAttribute, "66000");
		AddAttribute(element2, "", "");
	}

	/// <summary>
	/// Adds one classAttribute-qualified child to A_0 and stores A_1 as its plain attribute, so
	/// repeated calls build an ordered list of entries.
	/// </summary>
	private void AppendValueElement(XmlElement A_0, string A_1)
	{
		XmlElement element = AddQualifiedElement(A_0, "", "", classAttribute);
		AddAttribute(element, "", A_1);
	}

	private void RemoveMatchingElements()
	{
		// Matches are collected first because ChildNodes is a live list: removing inside the loop
		// would shift the indices and skip the sibling that follows each removed node.
		ArrayList removals = new ArrayList();
		XmlNodeList childNodes = asez.DocumentElement.ChildNodes;
		for (int num = 0; num < childNodes.Count; num++)
		{
			if (childNodes[num] is XmlElement)
			{
				XmlElement xmlElement = (XmlElement)childNodes[num];
				if (xmlElement.LocalName == "")
				{
					// All three checks lead to removal; once one succeeds, the later ones are not
					// run for that element.
					if (ReadNode(xmlElement))
					{
						removals.Add(xmlElement);
					}
					else if (HasKnownAttribute(xmlElement))
					{
						removals.Add(xmlElement);
					}
					else if (ReadEntries(xmlElement))
					{
						removals.Add(xmlElement);
					}
				}
				else if (xmlElement.LocalName == "")
				{
					string value = XmlNodeHelper.bayd(xmlElement, "").Value;
					if (value == "")
					{
						// The flags are only ever set to true here, so a flag set by an earlier
						// call stays set.
						isCompacted = true;
					}
					else if (value == "")
					{
						isFrozen = true;
					}
					else if (value == "")
					{
						asfl = true;
					}
				}
			}
		}
		// The second pass removes the collected nodes only after the scan has finished.
		for (int num2 = 0; num2 < removals.Count; num2++)
		{
			XmlNode oldChild = (XmlNode)removals[num2];
			asez.DocumentElement.RemoveChild(oldChild);
		}
	}

	/// <summary>
	/// Tries two routes. If angb finds an element, its angc text is tested with IsKnownKey.
	/// Otherwise, or when that test fails, the bayd attribute is passed through angg and looked up
	/// in asey.ahmh.lmi.ayor. A missing attribute gives false.
	/// </summary>
	private bool HasKnownAttribute(XmlNode A_0)
	{
		XmlElement element = ValueFormatter.angb(A_0, "");
		if (element != null)
		{
			string translatable = ValueFormatter.angc(element, "");
			if (IsKnownKey(translatable))
			{
				return true;
			}
		}
		XmlAttribute xmlAttribute = XmlNodeHelper.bayd((XmlElement)A_0, "");
		if (xmlAttribute == null)
		{
			return false;
		}
		string text = ValueFormatter.angg(xmlAttribute.Value);
		if (!asey.ahmh.lmi.ayor.Contains(text))
		{
			return false;
		}
		return true;
	}

	private bool IsKnownKey(string A_0)
	{
		// A null key is rejected before the table lookup.
		if (A_0 == null)
		{
			return false;
		}
		// The table is built on the first call and cached in the static LookupTables2.bcxg, so
		// later calls reuse it.
		if (LookupTables2.bcxg == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
			dictionary.Add("", 0);
			dictionary.Add("", 1);
			dictionary.Add("", 2);
			dictionary.Add("", 3);
			dictionary.Add("", 4);
			dictionary.Add("", 5);
			dictionary.Add("", 6);
			dictionary.Add("", 7);
			dictionary.Add("", 8);
			LookupTables2.bcxg = dictionary;
		}
		int value;
		if (LookupTables2.bcxg.TryGetValue(A_0, out value))
		{
			// Every stored value, 0 through 8, returns true, so the switch amounts to a membership
			// test; keys not in the table fall through to false.
			switch (value)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks only at direct children and returns true at the first element with the expected local
	/// name whose bayd attribute exists and has the expected value; a node with no children gives
	/// false.
	/// </summary>
	private bool HasAttributedChild(XmlNode A_0)
	{
		XmlNodeList childNodes = A_0.ChildNodes;
		for (int num = 0; num < childNodes.Count; num++)
		{
			XmlNode xmlNode = childNodes[num];
			if (!(xmlNode is XmlElement))
			{
				continue;
			}
			if (xmlNode.LocalName != "")
			{
				continue;
			}
			// Elements with no attributes are skipped before bayd is called on them.
			if (((XmlElement)xmlNode).Attributes.Count <= 0)
			{
				continue;
			}
			XmlAttribute xmlAttribute = XmlNodeHelper.bayd((XmlElement)xmlNode, "");
			if (xmlAttribute != null && xmlAttribute.Value == "")
			{
				return true;
			}
		}
		return false;
	}
}
