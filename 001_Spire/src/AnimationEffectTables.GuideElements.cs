/*
 * Converts between XML element trees and the in-memory path, guide and formula tables, and between
 * formula references and their text form. The read methods share a valueIndices dictionary and a
 * valueList, which map a name to a slot. ParseReference packs a reference into a single long:
 * plain integers stay as they are, name slots are shifted into two distant bands, and an empty
 * string becomes long.MaxValue. A bare name must already be in valueIndices, as ReadShapeRefs
 * arranges, or ParseReference throws. FormatReference and EncodeKey undo the packing when the
 * write methods rebuild their elements.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class AnimationEffectTables
{
	internal void WriteEffects(ElementNode writer)
	{
		int i = 17;
		string anim = AnimationEffectCollection.b("", i);
		// A null or empty Paths removes the element entirely rather than leaving an empty
		// container.
		if (Paths == null || Paths.Length == 0)
		{
			writer.RemoveTags(AnimationEffectCollection.b("", i), anim);
			return;
		}
		ElementNode parent = writer.GetOrCreateChildTag(AnimationEffectCollection.b("", i), anim);
		// The existing children are cleared so that a rewrite replaces earlier content instead of
		// appending to it.
		parent.RemoveAll();
		foreach (BlockEntry entry in Paths)
		{
			ElementNode sub;
			if (!entry.IsEnabled)
			{
				sub = parent.CreateChildTag(AnimationEffectCollection.b("", i), anim);
				// The six values are written in the fixed order Width, Y, Height, Depth, X,
				// Length. FormatReference turns packed references back into names, numbers or an
				// empty string.
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Width, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Y, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Height, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Depth, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.X, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Length, Extras, Adjusts));
			}
			else
			{
				sub = parent.CreateChildTag(AnimationEffectCollection.b("", i), anim);
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Width, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Y, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Height, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Depth, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.X, Extras, Adjusts));
				sub.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Length, Extras, Adjusts));
			}
			// The range goes into its own nested child, after the six values.
			ElementNode sub2 = sub.CreateChildTag(AnimationEffectCollection.b("", i), anim);
			sub2.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Range.Start, Extras, Adjusts));
			sub2.WriteTag(AnimationEffectCollection.b("", i), "", FormatReference(entry.Range.End, Extras, Adjusts));
		}
	}

	internal static AdjustRecord[] ReadEntries(ElementNode reader, IDictionary valueIndices, ArrayList valueList)
	{
		int int1 = 16;
		string exsd = AnimationEffectCollection.b("", int1);
		ElementNode container = reader.GetFirstInnerTag(AnimationEffectCollection.b("", int1), exsd);
		if (container == null)
		{
			// A null result means the container is absent. This is distinct from an empty array,
			// which means the container was present with no entries.
			return null;
		}
		ElementNode[] cetags = container.GetInnerTags(AnimationEffectCollection.b("", int1), exsd);
		AdjustRecord[] records = new AdjustRecord[cetags.Length];
		int i = 0;
		foreach (ElementNode cetag in cetags)
		{
			ElementNode attr = cetag.GetFirstInnerTag(AnimationEffectCollection.b("", int1), exsd);
			// Start and end come from the entry's first inner tag, while the count is an attribute
			// on the entry itself. This is the same outer/inner nesting that WriteTimingNodes
			// produces.
			string start = attr.GetAttribute(AnimationEffectCollection.b("", int1), "");
			string end = attr.GetAttribute(AnimationEffectCollection.b("", int1), "");
			string count = cetag.GetAttribute(AnimationEffectCollection.b("", int1), "");
			records[i++] = new AdjustRecord(start, end, count, valueIndices, valueList);
		}
		return records;
	}

	internal void WriteTimingNodes(ElementNode writer)
	{
		int x = 19;
		string r = AnimationEffectCollection.b("", x);
		if (Guides == null || Guides.Length == 0)
		{
			writer.RemoveTags(AnimationEffectCollection.b("", x), r);
			return;
		}
		ElementNode parent = writer.GetOrCreateChildTag(AnimationEffectCollection.b("", x), r);
		parent.RemoveAll();
		foreach (AdjustRecord record in Guides)
		{
			ElementNode sub = parent.CreateChildTag(AnimationEffectCollection.b("", x), r);
			// The span sits in a nested child, and the count is written on the outer element.
			ElementNode child = sub.CreateChildTag(AnimationEffectCollection.b("", x), r);
			child.WriteTag(AnimationEffectCollection.b("", x), "", FormatReference(record.Span.Start, Extras, Adjusts));
			child.WriteTag(AnimationEffectCollection.b("", x), "", FormatReference(record.Span.End, Extras, Adjusts));
			sub.WriteTag(AnimationEffectCollection.b("", x), "", FormatReference(record.Count, Extras, Adjusts));
		}
	}

	internal static ArrayList ReadShapeRefs(ElementNode reader, IDictionary valueIndices)
	{
		int i = 19;
		string ef = AnimationEffectCollection.b("", i);
		ElementNode container = reader.GetFirstInnerTag(AnimationEffectCollection.b("", i), ef);
		int commonEffect = 1;
		// Each predefined shape name gets a negative slot: -1 for the first, -2 for the second,
		// and so on.
		foreach (string predefined in ShapeNames)
		{
			valueIndices[predefined] = -commonEffect++;
		}
		if (container == null)
		{
			return new ArrayList();
		}
		ElementNode[] cetags = container.GetInnerTags(AnimationEffectCollection.b("", i), ef);
		ArrayList valueList = new ArrayList(cetags.Length);
		// In the first pass every defined name is registered and a null placeholder is reserved. A
		// term can then resolve a name that is defined later in the list.
		foreach (ElementNode cetag in cetags)
		{
			string rendererName = cetag.GetAttribute(AnimationEffectCollection.b("", i), "");
			valueIndices[rendererName] = -commonEffect++;
			valueList.Add(null);
		}
		commonEffect = 0;
		Hashtable usedNames = new Hashtable();
		foreach (ElementNode cetag in cetags)
		{
			string name = cetag.GetAttribute(AnimationEffectCollection.b("", i), "");
			FormulaTerm term = new FormulaTerm(name, cetag.GetAttributeOrDefault(AnimationEffectCollection.b("", i), "", AnimationEffectCollection.b("", i)), valueIndices, valueList);
			valueList[commonEffect++] = term;
			// The slot is re-pointed to -(k+11) for the k-th term, counting from 1.
			// FormatReference then maps it back to terms[k-1]; for example, the first term gets
			// -12, which maps to terms[0].
			valueIndices[name] = -(commonEffect + 11);
			// For a duplicate name, a suffix from an increasing counter is formatted on until the
			// name is unused. valueIndices still holds the original name, so the later term
			// overwrites the earlier mapping.
			if (usedNames.Contains(name))
			{
				int suffix = 0;
				string uniqueName = name;
				do
				{
					uniqueName = string.Format(AnimationEffectCollection.b("", i), uniqueName, suffix++);
				}
				while (usedNames.Contains(uniqueName));
				term.Name = uniqueName;
			}
			usedNames[term.Name] = term.Name;
		}
		return valueList;
	}

	internal static void WriteShapeAdjusts(ElementNode writer, FormulaTerm[] values, ShapeAdjust[] shapeAdjusts)
	{
		int i1 = 9;
		string iefEffects = AnimationEffectCollection.b("", i1);
		// Only non-optional terms are written. If there are none, or values is null, the element
		// is removed.
		int nonPredefImpressionCount = 0;
		if (values != null)
		{
			for (int index = 0; index < values.Length; index++)
			{
				if (!values[index].IsOptional)
				{
					nonPredefImpressionCount++;
				}
			}
		}
		if (nonPredefImpressionCount == 0)
		{
			writer.RemoveTags(AnimationEffectCollection.b("", i1), iefEffects);
			return;
		}
		ElementNode parent = writer.GetOrCreateChildTag(AnimationEffectCollection.b("", i1), iefEffects);
		parent.RemoveAll();
		foreach (FormulaTerm effect in values)
		{
			if (effect.IsOptional)
			{
				continue;
			}
			ElementNode iefEffect = parent.CreateChildTag(AnimationEffectCollection.b("", i1), iefEffects);
			iefEffect.WriteTag(AnimationEffectCollection.b("", i1), "", effect.Label());
			iefEffect.WriteTag(AnimationEffectCollection.b("", i1), "", effect.Format(values, shapeAdjusts));
		}
	}

	internal static long ParseReference(string str, IDictionary valueIndices, ArrayList valueList)
	{
		int int1 = 11;
		// An empty string is encoded as long.MaxValue, which FormatReference turns back into "".
		if (str == "")
		{
			return long.MaxValue;
		}
		int i = 0;
		int j = str.Length;
		while (i < j && str[i] == ' ')
		{
			i++;
		}
		int sign = 1;
		if (str[i] == '-')
		{
			i++;
			sign = -1;
			while (i < j && str[i] == ' ')
			{
				i++;
			}
		}
		else if (str[i] == '+')
		{
			i++;
			while (i < j && str[i] == ' ')
			{
				i++;
			}
		}
		long result = 0L;
		bool allDigits = true;
		while (i < j)
		{
			char ch = str[i];
			if (ch < '0' || ch > '9')
			{
				allDigits = false;
				break;
			}
			result = result * 10L + (ch - '0');
			i++;
		}
		// A pure integer, optionally signed and with spaces after the sign, is returned directly.
		// For example, " - 42" gives -42.
		if (allDigits)
		{
			return sign * result;
		}
		object obj = valueIndices[str];
		if (obj == null)
		{
			// An unknown token is treated as [multiplier]name[d divisor]. Leading digits give the
			// multiplier, which defaults to 1. Trailing digits must follow a 'd'. For example,
			// "3wd4" gives multiplier 3, name "w" and divisor 4.
			if (result == 0L)
			{
				result = 1L;
			}
			j--;
			long l = 1L;
			long divisor = 0L;
			while (i < j && str[j] >= '0' && str[j] <= '9')
			{
				divisor += (str[j--] - '0') * l;
				l *= 10L;
			}
			if (divisor != 0L)
			{
				if (j == i || str[j] != 'd')
				{
					throw new DocumentReadException(string.Format(AnimationEffectCollection.b("", int1), str));
				}
			}
			else
			{
				j++;
				divisor = 1L;
			}
			string name = str.Substring(i, j - i);
			// If nothing was stripped, the token is a bare unknown name, and this throws.
			if (str == name)
			{
				throw new DocumentReadException(string.Format(AnimationEffectCollection.b("", int1), str));
			}
			valueList.Add(null);
			// The new term takes slot -Count-11, where Count includes the new entry, so
			// FormatReference maps it to terms[Count-1]. The inner name is resolved by recursion.
			valueIndices[str] = obj = -valueList.Count - 11;
			valueList[valueList.Count - 1] = new FormulaTerm(str, default(EffectKind), ParseReference(name, valueIndices, valueList), sign * result, divisor, true);
		}
		int on = (int)obj;
		// Non-negative slots are shifted up by 27273042316900, and negative slots are shifted down
		// by 27273042329600.
		if (on >= 0)
		{
			return 27273042316900L + on;
		}
		return -27273042329600L + on;
	}

	internal static string FormatReference(long value, FormulaTerm[] terms, ShapeAdjust[] adjusts)
	{
		if (value < -27273042329600L)
		{
			// Slots -1 to -11 map to ShapeNames[-1 - slot]. Lower slots map to the formula terms.
			if (value > -27273042329612L)
			{
				return ShapeNames[-27273042329601L - value];
			}
			return terms[-27273042329612L - value].Label();
		}
		if (value > 27273042316900L)
		{
			if (value != long.MaxValue)
			{
				// A value of base+n maps to adjusts[n-1]. Values at or below the upper base, other
				// than the two bands, are written as plain numbers.
				return adjusts[value - 27273042316900L - 1L].Name;
			}
			return "";
		}
		return XmlConvert.ToString(value);
	}

    #region Serialize method
    internal static string EncodeKey(long key, FormulaTerm[] terms, Spire.Presentation.ShapeAdjust[] adjusts, string[] names)
    {
        int index;
        if (key < -27273042329600L)
        {
            if (key > -27273042329612L)
            {
                return AnimationEffectTables.Headers[-27273042329601L - key];
            }
            // A term reference becomes a fixed prefix followed by the term's position in names. If
            // the label is not found, Array.IndexOf gives -1, and that -1 is appended.
            index = Array.IndexOf< string >(names, terms[-27273042329612L - key].Label());
            return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9) + index.ToString();
        }
        else if (key <= 27273042316900L)
        {
            return XmlConvert.ToString(key);
        }
        else if (key != long.MaxValue)
        {
            return Spire.Presentation.Collections.AnimationEffectCollection.b("", 9) + adjusts[key - 27273042316900L - 1L].Name;
        }
        else
        {
            return "";
        }
    }
    #endregion

	private static int ParseIndex(string s)
	{
		int i = 3;
		// The first three characters must match a fixed prefix, or an AppException is raised.
		if (string.Compare(s, 0, AnimationEffectCollection.b("", 14), 0, 3, false) != 0)
		{
			throw new AppException(AnimationEffectCollection.b("", 14));
		}
		// Any characters at or below a space after the prefix are skipped. XmlConvert.ToInt32 then
		// parses the rest and throws if it is not a valid Int32.
		while (i < s.Length && s[i] <= ' ')
		{
			i++;
		}
		return XmlConvert.ToInt32(s.Substring(i, s.Length - i));
	}
}
