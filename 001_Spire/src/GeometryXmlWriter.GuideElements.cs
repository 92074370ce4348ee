/*
 * Converts shape geometry between XML nodes and packed long references: guide cells, adjust items,
 * named formula fields and their values. ReadGeometryPaths fills an indexes dictionary and a
 * fields list, which ReadAdjustItems and ParseReference take as arguments. ParseReference encodes
 * text as a long: plain integers stay as they are, and names become values in bands beyond a fixed
 * bound. FormatReference reverses that encoding using the fields and adjusts arrays. Each writer
 * either takes a separate parent call when it has nothing to write, or clears its list with
 * RemoveAll and rebuilds every entry.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class GeometryXmlWriter
{
	/// <summary>
	/// For each cell, writes six formatted references and then a position child holding two more.
	/// </summary>
	internal void WriteGuideGroups(ElementNode parent)
	{
		int n = 3;
		string ns = TextLineFormatCollection.b("", n);
		if (Cells == null || Cells.Length == 0)
		{
			parent.__nd4735e3a265e16eee03f5971(TextLineFormatCollection.b("", n), ns);
			return;
		}
		// The list is emptied before it is rebuilt, so entries left from earlier content never
		// remain next to the new ones.
		ElementNode list = parent.__nef2d127de37b942baad06145(TextLineFormatCollection.b("", n), ns);
		list.RemoveAll();
		CellItem[] cells = Cells;
		for (int i = 0; i < cells.Length; i++)
		{
			CellItem cell = cells[i];
			ElementNode node;
			if (!cell.sgh)
			{
				node = list.dch(TextLineFormatCollection.b("", n), ns);
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgi, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgl, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgj, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgm, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgk, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgn, Formulas, Adjustments));
			}
			else
			{
				node = list.dch(TextLineFormatCollection.b("", n), ns);
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgi, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgl, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgj, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgm, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgk, Formulas, Adjustments));
				node.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgn, Formulas, Adjustments));
			}
			ElementNode position = node.dch(TextLineFormatCollection.b("", n), ns);
			position.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgo.sgf, Formulas, Adjustments));
			position.dch(TextLineFormatCollection.b("", n), "", FormatReference(cell.sgo.sgg, Formulas, Adjustments));
		}
	}

	/// <summary>
	/// Returns null when the list element is absent, and an array with one item per child node
	/// otherwise; x and y come from each node's position child.
	/// </summary>
	internal static AdjustItem[] ReadAdjustItems(ElementNode parent, IDictionary indexes, ArrayList fields)
	{
		int n = 9;
		string ns = TextLineFormatCollection.b("", n);
		ElementNode list = parent.dcg(TextLineFormatCollection.b("", n), ns);
		if (list == null)
		{
			return null;
		}
		ElementNode[] nodes = list.dck(TextLineFormatCollection.b("", n), ns);
		AdjustItem[] result = new AdjustItem[nodes.Length];
		int count = 0;
		for (int i = 0; i < nodes.Length; i++)
		{
			ElementNode node = nodes[i];
			ElementNode position = node.dcg(TextLineFormatCollection.b("", n), ns);
			string x = position.GetAttribute(TextLineFormatCollection.b("", n), "");
			string y = position.GetAttribute(TextLineFormatCollection.b("", n), "");
			string value = node.GetAttribute(TextLineFormatCollection.b("", n), "");
			result[count++] = new AdjustItem(x, y, value, indexes, fields);
		}
		return result;
	}

	/// <summary>
	/// Writes each frame as a node whose position child carries two references and whose own
	/// attribute carries a third, using the same encoding as FormatReference.
	/// </summary>
	internal void WriteAdjustItems(ElementNode parent)
	{
		int n = 14;
		string ns = TextLineFormatCollection.b("", n);
		if (Frames == null || Frames.Length == 0)
		{
			parent.__nd4735e3a265e16eee03f5971(TextLineFormatCollection.b("", n), ns);
			return;
		}
		ElementNode list = parent.__nef2d127de37b942baad06145(TextLineFormatCollection.b("", n), ns);
		list.RemoveAll();
		AdjustItem[] items = Frames;
		for (int i = 0; i < items.Length; i++)
		{
			AdjustItem item = items[i];
			ElementNode node = list.dch(TextLineFormatCollection.b("", n), ns);
			ElementNode position = node.dch(TextLineFormatCollection.b("", n), ns);
			position.dch(TextLineFormatCollection.b("", n), "", FormatReference(item.sgp.sgf, Formulas, Adjustments));
			position.dch(TextLineFormatCollection.b("", n), "", FormatReference(item.sgp.sgg, Formulas, Adjustments));
			node.dch(TextLineFormatCollection.b("", n), "", FormatReference(item.sgq, Formulas, Adjustments));
		}
	}

	/// <summary>
	/// Before building any field, every name gets a provisional negative index. ElementNames2 take
	/// -1, -2, and so on, and the node names follow. This puts the names in indexes while each
	/// PackedField is built from indexes and fields.
	/// </summary>
	internal static ArrayList ReadGeometryPaths(ElementNode parent, IDictionary indexes)
	{
		int n = 2;
		string ns = TextLineFormatCollection.b("", n);
		ElementNode list = parent.dcg(TextLineFormatCollection.b("", n), ns);
		int counter = 1;
		string[] names = ElementNames2;
		for (int i = 0; i < names.Length; i++)
		{
			indexes[names[i]] = -counter++;
		}
		if (list == null)
		{
			return new ArrayList();
		}
		ElementNode[] nodes = list.dck(TextLineFormatCollection.b("", n), ns);
		// Null placeholders give the list one slot per node, so fields[counter++] can fill the
		// slots in node order.
		ArrayList fields = new ArrayList(nodes.Length);
		for (int i = 0; i < nodes.Length; i++)
		{
			string name = nodes[i].GetAttribute(TextLineFormatCollection.b("", n), "");
			indexes[name] = -counter++;
			fields.Add(null);
		}
		counter = 0;
		Hashtable seen = new Hashtable();
		for (int i = 0; i < nodes.Length; i++)
		{
			ElementNode node = nodes[i];
			string name = node.GetAttribute(TextLineFormatCollection.b("", n), "");
			PackedField field = new PackedField(name, node.dcg(TextLineFormatCollection.b("", n), "", TextLineFormatCollection.b("", n)), indexes, fields);
			fields[counter++] = field;
			// Final index: the first field gets -(1 + 11) = -12, which FormatReference maps back
			// to fields[0].
			indexes[name] = -(counter + 11);
			// A duplicate name keeps its key in indexes, which now points to the later field, but
			// its label is rebuilt with an increasing suffix until it is unused. Each step formats
			// the previous candidate, so suffixes build on one another.
			if (seen.Contains(name))
			{
				int suffix = 0;
				string unique = name;
				do
				{
					unique = string.Format(TextLineFormatCollection.b("", n), unique, suffix++);
				}
				while (seen.Contains(unique));
				field.label = unique;
			}
			seen[field.label] = field.label;
		}
		return fields;
	}

	/// <summary>
	/// Only fields whose Flagged is false are written, each as its name and its formatted text.
	/// When fields is null or every field is flagged, the empty-case parent call is used instead.
	/// </summary>
	internal static void WriteAdjustValues(ElementNode parent, PackedField[] fields, ShapeAdjust[] adjusts)
	{
		int n = 4;
		string ns = TextLineFormatCollection.b("", n);
		int count = 0;
		if (fields != null)
		{
			for (int i = 0; i < fields.Length; i++)
			{
				if (!fields[i].Flagged)
				{
					count++;
				}
			}
		}
		if (count == 0)
		{
			parent.__nd4735e3a265e16eee03f5971(TextLineFormatCollection.b("", n), ns);
			return;
		}
		ElementNode list = parent.__nef2d127de37b942baad06145(TextLineFormatCollection.b("", n), ns);
		list.RemoveAll();
		for (int i = 0; i < fields.Length; i++)
		{
			PackedField field = fields[i];
			if (field.Flagged)
			{
				continue;
			}
			ElementNode node = list.dch(TextLineFormatCollection.b("", n), ns);
			node.dch(TextLineFormatCollection.b("", n), "", field.Name());
			node.dch(TextLineFormatCollection.b("", n), "", field.FormatText(fields, adjusts));
		}
	}

	/// <summary>
	/// An empty string returns long.MaxValue, which FormatReference turns back into an empty
	/// string. Text such as " - 42" parses to -42. Any non-digit sends the whole text to the
	/// indexes lookup.
	/// </summary>
	internal static long ParseReference(string text, IDictionary indexes, ArrayList fields)
	{
		int n = 10;
		if (text == "")
		{
			return long.MaxValue;
		}
		int start = 0;
		int end = text.Length;
		while (start < end && text[start] == ' ')
		{
			start++;
		}
		int sign = 1;
		if (text[start] == '-')
		{
			start++;
			sign = -1;
			while (start < end && text[start] == ' ')
			{
				start++;
			}
		}
		else if (text[start] == '+')
		{
			start++;
			while (start < end && text[start] == ' ')
			{
				start++;
			}
		}
		long number = 0L;
		bool isNumber = true;
		while (start < end)
		{
			char ch = text[start];
			if (ch < '0' || ch > '9')
			{
				isNumber = false;
				break;
			}
			number = number * 10L + (ch - 48);
			start++;
		}
		if (isNumber)
		{
			return sign * number;
		}
		object index = indexes[text];
		// An unknown name is treated as a scaled reference. Leading digits give a factor,
		// defaulting to 1, and digits after a trailing 'd' give a divisor, also defaulting to 1.
		// For example, "3xd2" yields factor 3, divisor 2 and inner text "x".
		if (index == null)
		{
			if (number == 0L)
			{
				number = 1L;
			}
			end--;
			long scale = 1L;
			long trailing = 0L;
			while (start < end && text[end] >= '0' && text[end] <= '9')
			{
				trailing += (text[end--] - 48) * scale;
				scale *= 10L;
			}
			if (trailing != 0L)
			{
				if (end == start || text[end] != 'd')
				{
					throw new DocumentReadException(string.Format(TextLineFormatCollection.b("", n), text));
				}
			}
			else
			{
				end++;
				trailing = 1L;
			}
			// When nothing was stripped, inner equals text and an exception is thrown; an unknown
			// bare name such as "x" fails this way.
			string inner = text.Substring(start, end - start);
			if (text == inner)
			{
				throw new DocumentReadException(string.Format(TextLineFormatCollection.b("", n), text));
			}
			// The slot is reserved before the recursive parse of inner. This fixes this field's
			// index at -(Count + 11) even if the recursion appends more fields.
			fields.Add(null);
			object newIndex;
			indexes[text] = newIndex = -fields.Count - 11;
			index = newIndex;
			fields[fields.Count - 1] = new PackedField(text, default(ByteCode), ParseReference(inner, indexes, fields), sign * number, trailing, true);
		}
		// A non-negative index is shifted above the upper bound, and a negative one below the
		// lower bound. For example, index -5 becomes -27273042329605.
		int position = (int)index;
		if (position >= 0)
		{
			return 27273042316900L + position;
		}
		return -27273042329600L + position;
	}

	/// <summary>
	/// Values inside the two bounds are written as plain integers. Values just above the upper
	/// bound index adjusts, starting at offset 1. The first eleven values below the lower bound
	/// select ElementNames2, so -27273042329605 gives ElementNames2[4]. Anything lower indexes
	/// fields.
	/// </summary>
	internal static string FormatReference(long value, PackedField[] fields, ShapeAdjust[] adjusts)
	{
		if (value >= -27273042329600L)
		{
			if (value <= 27273042316900L)
			{
				return XmlConvert.ToString(value);
			}
			if (value == long.MaxValue)
			{
				return "";
			}
			return adjusts[value - 27273042316900L - 1L].bzr;
		}
		if (value > -27273042329612L)
		{
			return ElementNames2[-27273042329601L - value];
		}
		return fields[-27273042329612L - value].Name();
	}

	/// <summary>
	/// The first three characters must match a fixed prefix, compared case-sensitively, or an
	/// AppException is thrown. Characters up to and including space are then skipped, and the rest
	/// is parsed by XmlConvert.ToInt32, which throws on malformed text.
	/// </summary>
	private static int ParseCount(string text)
	{
		int n = 17;
		int position = 3;
		if (string.Compare(text, 0, TextLineFormatCollection.b("", n), 0, 3, false) != 0)
		{
			throw new AppException(TextLineFormatCollection.b("", n));
		}
		while (position < text.Length && text[position] <= ' ')
		{
			position++;
		}
		return XmlConvert.ToInt32(text.Substring(position, text.Length - position));
	}
}
