/*
 * Fills an ElementReadState from an XML element along one of two paths chosen by context.afxe.
 * With afxe set, ReadElement finds a container element through up to three lookups, then reads two
 * numbers from each of two of the container's children. Otherwise it records the element's local
 * name and one looked-up value, then walks the child elements. Two kinds of child go to
 * ReadNestedElement, whose primary flag chooses which set of context fields receives their values.
 * GetPendingNodes hands out PendingItems.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlStyleReader
{
	/// <summary>
	/// Returns true only on the non-afxe path, and only when a matching child is seen; the afxe
	/// path always returns false.
	/// </summary>
	private bool ReadElement(XmlElement element, ElementReadState context)
	{
		int key = 4;
		bool found = false;
		if (context.afxe)
		{
			// afxf is set before any lookup, so it changes even when no container is found.
			context.afxf = RecordTableEnumerator.b("363", key);
			XmlElement container = null;
			if (element.LocalName == RecordTableEnumerator.b("", key))
			{
				container = XmlHelper.alnv((XmlNode)element, RecordTableEnumerator.b("", key));
			}
			else
			{
				XmlElement outer = XmlHelper.alnv((XmlNode)element, RecordTableEnumerator.b("", key));
				// If the first lookup finds nothing, a second lookup is tried before giving up on
				// an outer element.
				if (outer == null)
				{
					outer = XmlHelper.alnv((XmlNode)element, RecordTableEnumerator.b("", key));
				}
				if (outer != null)
				{
					container = XmlHelper.alnv((XmlNode)outer, RecordTableEnumerator.b("", key));
				}
			}
			if (container == null)
			{
				return found;
			}
			XmlElement sizeElement = XmlHelper.alnv((XmlNode)container, RecordTableEnumerator.b("", key));
			// Any exception while reading this first child is swallowed; afwy and afwz then keep
			// their earlier values, and reading still goes on to the next child.
			try
			{
				if (sizeElement != null)
				{
					string firstText = XmlHelper.alnw((XmlNode)sizeElement, RecordTableEnumerator.b("", key));
					if (firstText != null)
					{
						context.afwy = XmlHelper.alpm(firstText);
					}
					string secondText = XmlHelper.alnw((XmlNode)sizeElement, RecordTableEnumerator.b("", key));
					double secondValue = XmlHelper.alpl(secondText);
					// The cast happens only below int.MaxValue, so a larger parsed value leaves
					// afwz unchanged instead of overflowing.
					if (secondValue < 2147483647)
					{
						context.afwz = (int)secondValue;
					}
				}
			}
			catch
			{
			}
			XmlElement positionElement = XmlHelper.alnv((XmlNode)container, RecordTableEnumerator.b("", key));
			// Without this child, the values just read from the first child are kept and the
			// method returns.
			if (positionElement == null)
			{
				return found;
			}
			string firstPosition = XmlHelper.alnw((XmlNode)positionElement, RecordTableEnumerator.b("", key));
			if (firstPosition != null)
			{
				context.afxa = XmlHelper.alpm(firstPosition);
			}
			string secondPosition = XmlHelper.alnw((XmlNode)positionElement, RecordTableEnumerator.b("", key));
			if (secondPosition != null)
			{
				context.afxb = XmlHelper.alpm(secondPosition);
			}
			return found;
		}
		// From here on, the element's own local name replaces whatever afxf held.
		context.afxf = element.LocalName;
		context.afwj = XmlHelper.alnw((XmlNode)element, RecordTableEnumerator.b("", key));
		XmlNodeList children = element.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
			{
				continue;
			}
			XmlElement child = (XmlElement)children[index];
			string name = child.LocalName;
			if (name == RecordTableEnumerator.b("392", key))
			{
				ReadNestedElement(child, context, true);
			}
			else if (name == RecordTableEnumerator.b("391", key))
			{
				ReadNestedElement(child, context, false);
			}
			else if (name == RecordTableEnumerator.b("374", key))
			{
				string firstText = XmlHelper.alnw((XmlNode)child, RecordTableEnumerator.b("1214", key));
				if (firstText != null)
				{
					int firstValue = XmlHelper.alpm(firstText);
					// Each number is passed through XmlHelper.alnw together with DpiValue before
					// it is stored.
					context.afww = XmlHelper.alnw(firstValue, DpiValue);
				}
				string secondText = XmlHelper.alnw((XmlNode)child, RecordTableEnumerator.b("1225", key));
				if (secondText != null)
				{
					int secondValue = XmlHelper.alpm(secondText);
					context.afwx = XmlHelper.alnw(secondValue, DpiValue);
				}
			}
			else if (name == RecordTableEnumerator.b("372", key) && context.afwy == 0)
			{
				string firstText = XmlHelper.alnw((XmlNode)child, RecordTableEnumerator.b("394", key));
				if (firstText != null)
				{
					int firstValue = XmlHelper.alpm(firstText);
					context.afwy = XmlHelper.alnw(firstValue, DpiValue);
				}
				string secondText = XmlHelper.alnw((XmlNode)child, RecordTableEnumerator.b("", key));
				if (secondText != null)
				{
					int secondValue = XmlHelper.alpm(secondText);
					context.afwz = XmlHelper.alnw(secondValue, DpiValue);
				}
			}
			else if (name == RecordTableEnumerator.b("488", key))
			{
				// The loop does not stop here, so the children after this one are still processed.
				found = true;
			}
		}
		return found;
	}

	/// <summary>
	/// Each recognised child name writes to one of a pair of fields, with primary choosing the
	/// first or second field of the pair. If a name repeats, the last occurrence wins.
	/// </summary>
	private void ReadNestedElement(XmlElement element, ElementReadState context, bool primary)
	{
		int key = 16;
		XmlNodeList children = element.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
			{
				continue;
			}
			XmlElement child = (XmlElement)children[index];
			string name = child.LocalName;
			// The text is read for every child element, even those whose name matches no branch.
			string text = NodeChecks.ayyp((XmlNode)child);
			if (name == RecordTableEnumerator.b("372", key))
			{
				int value = XmlHelper.alpm(text);
				if (primary)
				{
					context.afwk = value;
				}
				else
				{
					context.afwo = value;
				}
			}
			else if (name == RecordTableEnumerator.b("371", key))
			{
				// Only this branch and the next one scale the parsed integer with DpiValue; the
				// other two integer branches store it as parsed.
				int value = XmlHelper.alnw(XmlHelper.alpm(text), DpiValue);
				if (primary)
				{
					context.afwl = value;
				}
				else
				{
					context.afwp = value;
				}
			}
			else if (name == RecordTableEnumerator.b("380", key))
			{
				int value = XmlHelper.alpm(text);
				if (primary)
				{
					context.afwm = value;
				}
				else
				{
					context.afwq = value;
				}
			}
			else if (name == RecordTableEnumerator.b("488", key))
			{
				int value = XmlHelper.alnw(XmlHelper.alpm(text), DpiValue);
				if (primary)
				{
					context.afwn = value;
				}
				else
				{
					context.afwr = value;
				}
			}
			else if (name == RecordTableEnumerator.b("391", key))
			{
				double value = XmlHelper.alpl(text);
				if (primary)
				{
					context.afws = value;
				}
				else
				{
					context.afwu = value;
				}
			}
			else if (name == RecordTableEnumerator.b("392", key))
			{
				double value = XmlHelper.alpl(text);
				if (primary)
				{
					context.afwt = value;
				}
				else
				{
					context.afwv = value;
				}
			}
		}
	}

	internal ArrayList GetPendingNodes()
	{
		// Callers receive whatever ArrayList PendingItems yields.
		return (PendingItems);
	}
}
