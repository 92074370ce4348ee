/*
 * Holds timing and descriptive values as XML element text, with the text in both directions
 * handled through .NET date, time-span and string-format parsing. The static constructor fills
 * eight shared name fields from AnimationEffectCollection.b and builds one AnimationEffectMap
 * rooted at effectRoot, which GetEffectMap hands to ContentRegistryBase for every instance. The
 * date getters and setters and the duration methods read and write the InnerText of element fields
 * such as startDateElement, so those elements must already exist. SetAttributeValue covers the
 * same values by TimingAttribute, and creates a missing element under the first group child of
 * DocumentElement.
 */
using System.ComponentModel;

internal partial class AnimationTimingPart : ContentRegistryBase
{
	/// <summary>
	/// Runs once for the type before first use, so every instance shares these names and
	/// effectTree. The name fields are assigned first because the map's constructor and each
	/// Register call take them as arguments.
	/// </summary>
	static AnimationTimingPart()
	{
		effectRoot = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectGroup = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectDelay = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectDuration = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectRepeat = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectFill = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectSpeed = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectRestart = Spire.Presentation.Collections.AnimationEffectCollection.b("", 11);
		effectTree = new AnimationEffectMap(effectRoot);
		effectTree.Register(effectRoot, Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), typeof(AttributeMap));
		effectTree.Register(effectRoot, Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), typeof(AttributeMap));
		// Each of the fifteen AttributeMap.SupportedNames entries, indices 0 through 14, is
		// registered once, under either effectDuration or effectDelay, and always with
		// AttributeMap as its type.
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[0], typeof(AttributeMap));
		effectTree.Register(effectDelay, AttributeMap.SupportedNames[1], typeof(AttributeMap));
		effectTree.Register(effectDelay, AttributeMap.SupportedNames[2], typeof(AttributeMap));
		effectTree.Register(effectDelay, AttributeMap.SupportedNames[3], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[4], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[5], typeof(AttributeMap));
		effectTree.Register(effectDelay, AttributeMap.SupportedNames[6], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[7], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[8], typeof(AttributeMap));
		effectTree.Register(effectDelay, AttributeMap.SupportedNames[9], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[10], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[11], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[12], typeof(AttributeMap));
		effectTree.Register(effectDelay, AttributeMap.SupportedNames[13], typeof(AttributeMap));
		effectTree.Register(effectDuration, AttributeMap.SupportedNames[14], typeof(AttributeMap));
	}

	public AnimationTimingPart(PartContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Returns the static map, so a change made through it affects every instance.
	/// </summary>
	protected override AnimationEffectMap GetEffectMap()
	{
		return effectTree;
	}

	public System.DateTime GetStartDate()
	{
		// AdjustToUniversal converts text that carries an offset or a Z suffix to UTC. Text that
		// does not parse in the current culture throws FormatException.
		return System.DateTime.Parse(startDateElement.InnerText, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
	}

	public void SetStartDate(System.DateTime value)
	{
		startDateElement.InnerText = FormatDate(value);
	}

	public System.DateTime GetEndDate()
	{
		return System.DateTime.Parse(endDateElement.InnerText, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
	}

	public void SetEndDate(System.DateTime value)
	{
		endDateElement.InnerText = FormatDate(value);
	}

	public System.DateTime GetCreatedDate()
	{
		return System.DateTime.Parse(createdDateElement.InnerText, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AdjustToUniversal);
	}

	public void SetCreatedDate(System.DateTime value)
	{
		createdDateElement.InnerText = FormatDate(value);
	}

	/// <summary>
	/// Concatenates hours, a separator, minutes, a separator and seconds, then hands the result to
	/// TimeSpan.Parse. Two regex searches over the element text supply the pieces: the first match
	/// becomes minutes, the second becomes hours, and seconds keeps its starting value.
	/// </summary>
	public System.TimeSpan ParseDuration()
	{
		string[] parts;
		string hours;
		string minutes;
		string seconds;

		System.Text.RegularExpressions.Regex regex;
		System.Text.RegularExpressions.Match match;
		hours = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
		minutes = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
		seconds = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
		// A new Regex is built on each call, and only the first match in the text is used.
		regex = new System.Text.RegularExpressions.Regex(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3));
		match = regex.Match(durationElement.InnerText);
		if (match.Success)
		{
			minutes = match.Value;
		}

		regex = new System.Text.RegularExpressions.Regex(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3));
		match = regex.Match(durationElement.InnerText);
		if (match.Success)
		{
			hours = match.Value;
		}

		parts = new string[5];
		parts[0] = hours;
		parts[1] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
		parts[2] = minutes;
		parts[3] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
		parts[4] = seconds;
		// TimeSpan.Parse throws FormatException if the joined parts do not form a valid time span.
		return System.TimeSpan.Parse(string.Concat(parts));
	}

	public void SetDuration(System.TimeSpan value)
	{
		// Only the Hours, Minutes and Seconds components are formatted, so days and fractions are
		// dropped. For example, a span of 1 day, 2 h, 3 min, 4.5 s passes 2, 3 and 4 to the
		// format.
		durationElement.InnerText = string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), value.Hours, value.Minutes, value.Seconds);
	}

	/// <summary>
	/// Falls back to value.ToString() in the current culture. Otherwise it takes the first
	/// invariant-culture pattern from GetDateTimeFormats whose text contains 'Z' and turns every
	/// space in that string into 'T'. For example, a result whose date and time parts are split by
	/// one space becomes a single token joined by 'T'.
	/// </summary>
	internal static string FormatDate(System.DateTime value)
	{
		string result = value.ToString();
		string[] formats = value.GetDateTimeFormats(System.Globalization.CultureInfo.InvariantCulture);
		int index;
		for (index = 0; index < formats.Length; index++)
		{
			if (formats[index].IndexOf('Z') != -1)
			{
				result = formats[index].Replace(' ', 'T');
				break;
			}
		}

		return result;
	}

	public void SetAttributeValue(TimingAttribute attribute, object value)
	{
		PresentationXmlElement2 group;
		// The group is looked up once, before the switch. It is used only when an attribute's
		// element is missing and a new child has to be appended.
		group = (DocumentElement as PresentationXmlElement2).FindFirstChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectRoot);
		switch (attribute)
		{
			case TimingAttribute.Title:
				// The string cases cast value with (string), so a non-string value throws
				// InvalidCastException. When the element is missing and the value is empty,
				// nothing is appended, so clearing an absent attribute creates no element.
				if (titleElement != null)
				{
					titleElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDuration).InnerText = (string)value;
				}

				break;
			case TimingAttribute.Subject:
				if (subjectElement != null)
				{
					subjectElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDelay).InnerText = (string)value;
				}

				break;
			case TimingAttribute.Author:
				if (authorElement != null)
				{
					authorElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDelay).InnerText = (string)value;
				}

				break;
			case TimingAttribute.Keywords:
				if (keywordsElement != null)
				{
					keywordsElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDelay).InnerText = (string)value;
				}

				break;
			case TimingAttribute.Description:
				if (descriptionElement != null)
				{
					descriptionElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDuration).InnerText = (string)value;
				}

				break;
			case TimingAttribute.Category:
				if (categoryElement != null)
				{
					categoryElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDuration).InnerText = (string)value;
				}

				break;
			case TimingAttribute.LastModifiedBy:
				if (lastModifiedByElement != null)
				{
					lastModifiedByElement.InnerText = (string)value;
				}
				else if ((string)value != "")
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDelay).InnerText = (string)value;
				}

				break;
			// Unlike the string cases, the date cases always append a missing element.
			// Convert.ToDateTime accepts a DateTime or a parsable string and throws for other
			// values.
			case TimingAttribute.StartDate:
				if (startDateElement != null)
				{
					startDateElement.InnerText = FormatDate(System.Convert.ToDateTime(value));
				}
				else
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDuration).InnerText = FormatDate(System.Convert.ToDateTime(value));
				}

				break;
			case TimingAttribute.EndDate:
				if (endDateElement != null)
				{
					endDateElement.InnerText = FormatDate(System.Convert.ToDateTime(value));
				}
				else
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDelay).InnerText = FormatDate(System.Convert.ToDateTime(value));
				}

				break;
			case TimingAttribute.CreatedDate:
				if (createdDateElement != null)
				{
					createdDateElement.InnerText = FormatDate(System.Convert.ToDateTime(value));
				}
				else
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDuration).InnerText = FormatDate(System.Convert.ToDateTime(value));
				}

				break;
			case TimingAttribute.Revision:
				if (revisionElement != null)
				{
					// Convert.ToString accepts any object, so Revision never throws on the value's
					// type.
					revisionElement.InnerText = System.Convert.ToString(value);
				}
				else
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDuration).InnerText = System.Convert.ToString(value);
				}

				break;
			case TimingAttribute.Duration:
				// A value that is not a TimeSpan, null included, becomes a zero span, so 0, 0 and
				// 0 are written.
				System.TimeSpan duration = value is System.TimeSpan ? (System.TimeSpan)value : default(System.TimeSpan);
				if (durationElement != null)
				{
					// As in SetDuration, only hours, minutes and seconds reach the text.
					durationElement.InnerText = string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), duration.Hours, duration.Minutes, duration.Seconds);
				}
				else
				{
					group.AppendChildElement(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), effectDuration).InnerText = string.Format(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), duration.Hours, duration.Minutes, duration.Seconds);
				}

				break;
		}
	}
}
