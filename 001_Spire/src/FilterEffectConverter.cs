/*
 * Converts animation filter effects between enum pairs and a text form: the type name, optionally
 * followed by the subtype name in parentheses. Two static tables, filled by the static
 * constructor, map each type and subtype to its string. Export looks up strings by key, while
 * parsing searches for the key whose string matches. ApplyFilterEffect reads reveal, a property
 * value and the filter text from a record. ExportFilterEffect creates a child record, returns its
 * element through the ref parameter and writes the same fields into it.
 */
using System;
using System.Collections.Generic;
using Spire.Presentation.Drawing.Animation;

internal class FilterEffectConverter
{

	/// <summary>
	/// String-to-key lookups use IndexOfValue, which returns the first match in key order. When
	/// several keys share one string, parsing yields the lowest-sorted of them.
	/// </summary>
	private static SortedList<FilterEffectType, string> typeNames;
	private static SortedList<FilterEffectSubtype, string> subtypeNames;

	public static void ApplyFilterEffect(AnimationFilterEffect effect, belsarel182 record)
	{
		spr1586 props = effect.OpenXmlDataProps;
		effect.Reveal = (FilterRevealType)record.evr();
		props.adzg(record.evt());
		// Type and subtype are both parsed from the same filter text, matching the single string
		// that ExportFilterEffect writes.
		effect.Type = ParseType(record.evs());
		effect.Subtype = ParseSubtype(record.evs());
	}

	public static void ExportFilterEffect(AnimationFilterEffect effect, ChildHolder.VoidAction createChild, ref ChildElement4 element)
	{
		spr1586 props = effect.OpenXmlDataProps;
		belsarel182 record = (belsarel182)createChild("xywWwP7MF7Bx0UTshBzXe9YF3YdvDxvM2b").sol();
		element = record.evu();
		// The reveal enum is narrowed through sbyte before it is converted to spr7518.
		record.SetValue((spr7518)(sbyte)effect.Reveal);
		record.evn(props.adzg());
		string filter;
		// With subtype None, only the type name is written, without parentheses. The indexers
		// throw KeyNotFoundException for any enum value that has no table entry.
		if (effect.Subtype != FilterEffectSubtype.None)
		{
			filter = typeNames[effect.Type] + '(' + subtypeNames[effect.Subtype] + ')';
		}
		else
		{
			filter = typeNames[effect.Type];
		}
		record.SetValue(filter);
	}

	private static FilterEffectType ParseType(string value)
	{
		if (value == null)
		{
			return FilterEffectType.None;
		}

		// Trimming and cutting at the first '(' turn text such as ' X(Y) ' into 'X'. If the name
		// has no matching entry, IndexOfValue returns -1 and Keys[-1] throws
		// ArgumentOutOfRangeException.
		string name = value.Trim();
		int open = name.IndexOf('(');
		if (open != -1)
		{
			name = name.Substring(0, open);
		}
		return typeNames.Keys[typeNames.IndexOfValue(name)];
	}

	private static FilterEffectSubtype ParseSubtype(string value)
	{
		if (value == null)
		{
			return FilterEffectSubtype.None;
		}

		string name = value.Trim();
		int open = name.IndexOf('(');
		if (open == -1)
		{
			return FilterEffectSubtype.None;
		}

		// Takes the text between the first '(' and the first ')'. For 'X(Y)', open is 1 and close
		// is 3, so Substring(2, 1) yields 'Y'. Without a ')', close is -1, the length goes
		// negative and Substring throws.
		int close = name.IndexOf(')');
		name = name.Substring(open + 1, close - open - 1);
		return subtypeNames.Keys[subtypeNames.IndexOfValue(name)];
	}

	/// <summary>
	/// Runs once before the class is first used, so both tables are filled before any conversion.
	/// Add rejects duplicate keys but not duplicate strings.
	/// </summary>
	static FilterEffectConverter()
	{
		typeNames = new SortedList<FilterEffectType, string>();
		subtypeNames = new SortedList<FilterEffectSubtype, string>();
		typeNames.Add(FilterEffectType.None, "");
		typeNames.Add(FilterEffectType.Barn, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Blinds, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Box, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Checkerboard, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Circle, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Diamond, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Dissolve, "");
		typeNames.Add(FilterEffectType.Fade, "");
		typeNames.Add(FilterEffectType.Image, "");
		typeNames.Add(FilterEffectType.Pixelate, "");
		typeNames.Add(FilterEffectType.Plus, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.RandomBar, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Slide, "");
		typeNames.Add(FilterEffectType.Stretch, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Strips, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Wedge, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Wheel, "xwWZ+2OsCxv/xukM4S2xGM2y");
		typeNames.Add(FilterEffectType.Wipe, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.None, "");
		subtypeNames.Add(FilterEffectSubtype.Across, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Down, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.DownLeft, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.DownRight, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.FromBottom, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.FromLeft, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.FromRight, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.FromTop, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Horizontal, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.In, "");
		subtypeNames.Add(FilterEffectSubtype.InHorizontal, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.InVertical, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Left, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Out, "");
		subtypeNames.Add(FilterEffectSubtype.OutHorizontal, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.OutVertical, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Right, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Spokes1, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Spokes2, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Spokes3, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Spokes4, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Spokes8, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Up, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.UpLeft, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.UpRight, "xwWZ+2OsCxv/xukM4S2xGM2y");
		subtypeNames.Add(FilterEffectSubtype.Vertical, "xwWZ+2OsCxv/xukM4S2xGM2y");
	}
}
