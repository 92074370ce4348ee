/*
 * Converts six parallel lists of layout values to and from space-separated attributes on an
 * element node. Load rebuilds each list by splitting its attribute on spaces, skipping blank
 * tokens, and turning each token into a value through a name table, int.Parse or a text test. Save
 * joins each list back with single spaces. Both finish by passing the node to the shared common
 * handling.
 */
using System;
using System.Collections;

internal class LayoutSerializer : SerializerBase
{
	/// <summary>
	/// Lookup tables that map tokens to enum values in Load and enum values back to tokens in Save.
	/// </summary>
	private static readonly NamedIndexList AlignmentNames;
	private static readonly NamedIndexList MarginNames;

	/// <summary>
	/// These are untyped ArrayLists, and Save casts every entry, so each list must hold only the
	/// type Load stores in it or the foreach throws InvalidCastException.
	/// </summary>
	internal ArrayList Types = new ArrayList();
	internal ArrayList Widths = new ArrayList();
	internal ArrayList Flags = new ArrayList();
	internal ArrayList States = new ArrayList();
	internal ArrayList Heights = new ArrayList();
	internal ArrayList Counts = new ArrayList();

	static LayoutSerializer()
	{
		AlignmentNames = new NamedIndexList(new string[] {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		});
		MarginNames = new NamedIndexList(new string[] {
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		});
	}

	internal LayoutSerializer()
	{
	}

	internal LayoutSerializer(ElementNode node)
	{
		Load(node);
	}

	internal override void Load(ElementNode node)
	{
		Types.Clear();
		foreach (string item in node.GetAttribute("", "", "").Split(' '))
		{
			// Split(' ') produces blank tokens for doubled, leading or trailing spaces. For
			// example, "a  b" yields three tokens, and the middle one is skipped here.
			if (item.Length != 0)
			{
				Types.Add((CellMargin)MarginNames.GetValue(item));
			}
		}

		States.Clear();
		foreach (string item in node.GetAttribute("", "", "").Split(' '))
		{
			if (item.Length != 0)
			{
				States.Add((AlignmentKind)AlignmentNames.GetValue(item));
			}
		}

		Widths.Clear();
		foreach (string item in node.GetAttribute("", "", "").Split(' '))
		{
			if (item.Length != 0)
			{
				// int.Parse throws FormatException on a non-numeric token, and any lists loaded
				// before this point have already been replaced.
				Widths.Add(int.Parse(item));
			}
		}

		Heights.Clear();
		foreach (string item in node.GetAttribute("", "", "").Split(' '))
		{
			if (item.Length != 0)
			{
				Heights.Add(int.Parse(item));
			}
		}

		Counts.Clear();
		foreach (string item in node.GetAttribute("", "", "").Split(' '))
		{
			if (item.Length != 0)
			{
				Counts.Add(int.Parse(item));
			}
		}

		Flags.Clear();
		foreach (string item in node.GetAttribute("", "", "").Split(' '))
		{
			if (item.Length == 0)
			{
				continue;
			}
			// A token loads as false only when it matches one of these four texts, and any other
			// token loads as true.
			bool flag = !(item == "" || item == "" || item == "" || item == "");
			Flags.Add(flag);
		}

		LoadCommon(node);
	}

	internal override void Save(ElementNode node)
	{
		string margins = "";
		foreach (CellMargin margin in Types)
		{
			margins += MarginNames.GetName((int)margin) + " ";
		}
		// Trim drops the trailing separator, so a list with no entries writes an attribute with no
		// tokens.
		margins = margins.Trim();
		node.SetAttribute("", "", margins, "");

		string alignments = "";
		foreach (AlignmentKind alignment in States)
		{
			// None entries are left out, so fewer tokens can be written than States holds.
			if (alignment != AlignmentKind.None)
			{
				alignments += AlignmentNames.GetName((int)alignment) + " ";
			}
		}
		alignments = alignments.Trim();
		node.SetAttribute("", "", alignments, "");

		string heights = "";
		foreach (int height in Heights)
		{
			heights += height.ToString() + " ";
		}
		heights = heights.Trim();
		node.SetAttribute("", "", heights, "");

		string widths = "";
		foreach (int width in Widths)
		{
			widths += width.ToString() + " ";
		}
		widths = widths.Trim();
		node.SetAttribute("", "", widths, "");

		string counts = "";
		foreach (int count in Counts)
		{
			counts += count.ToString() + " ";
		}
		counts = counts.Trim();
		node.SetAttribute("", "", counts, "");

		string flags = "";
		foreach (bool flag in Flags)
		{
			flags += (flag ? "" : "") + " ";
		}
		flags = flags.Trim();
		node.SetAttribute("", "", flags, "");

		base.Save(node);
	}
}
