/*
 * Turns a shape's geometry into a self-contained custom geometry and writes it back out as an
 * element. CopyFromParent deep-copies the parent's arrays and then detaches the parent. The three
 * Load methods first reset every array and then rebuild the geometry from a shape, a text source
 * or a node's formula data. SaveAttributes writes adjustment values, the joined path text and one
 * child per formula term, and FormatValue turns encoded numbers into text.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class ShapeGeometry3
{
	internal void CopyFromParent()
	{
		// A Custom geometry is returned unchanged. Because this method itself sets Custom, every
		// call after the first successful copy does nothing.
		if (shapeKind == Spire.Presentation.ShapeType.Custom)
			return;
		var parent = Parent;
		if (parent == null)
			return;
		shapeKind = Spire.Presentation.ShapeType.Custom;
		if (Adjustments != null)
		{
			var adjusts = Adjustments;
			for (int i = 0; i < adjusts.Length; i++)
			{
				var adjust = adjusts[i];
				// SaveAttributes writes only adjustments whose ᜂ is false, so clearing it here
				// means every adjustment is saved after the copy.
				adjust.ᜂ = false;
			}
		}

		// Each array is rebuilt with new elements so that later edits stay out of the parent's
		// arrays. When the parent's array is null, this one is left null too.
		Guides = null;
		if (parent.Guides != null)
		{
			Guides = new GuideDefinition[parent.Guides.Length];
			for (int b = 0; b < parent.Guides.Length; b++)
				Guides[b] = new GuideDefinition(parent.Guides[b].Range.First, parent.Guides[b].Range.Second, parent.Guides[b].Offset);
		}

		Edges = null;
		if (parent.Edges != null)
		{
			Edges = new AdjustEntry[parent.Edges.Length];
			for (int c = 0; c < parent.Edges.Length; c++)
			{
				var v = parent.Edges[c];
				Edges[c] = new AdjustEntry(v.Flag, v.Left, v.Top, v.Right, v.Bottom, v.Start, v.End, v.Extent.First, v.Extent.Second);
			}
		}

		Attributes = null;
		if (parent.Attributes != null)
		{
			Attributes = new FormulaTerm[parent.Attributes.Length];
			for (int i = 0; i < parent.Attributes.Length; i++)
				Attributes[i] = new FormulaTerm(parent.Attributes[i].ᜀ(), parent.Attributes[i].ᜂ, parent.Attributes[i].ᜃ, parent.Attributes[i].ᜄ, parent.Attributes[i].ᜅ, parent.Attributes[i].ᜇ);
		}

		paths = null;
		if (parent.paths != null)
		{
			paths = new spr᳒[parent.paths.Length];
			for (int x = 0; x < parent.paths.Length; x++)
				paths[x] = new spr᳒(parent.paths[x].zsw, parent.paths[x].zsv, parent.paths[x].ᜂ, parent.paths[x].ᜃ, parent.paths[x].ᜄ, parent.paths[x].ᜅ, parent.paths[x].ᜆ);
		}

		if (parent.HorizontalPairs == null)
			HorizontalPairs = null;
		else
		{
			HorizontalPairs = new ValuePair[parent.HorizontalPairs.Length];
			for (int y = 0; y < parent.HorizontalPairs.Length; y++)
				HorizontalPairs[y] = new ValuePair(parent.HorizontalPairs[y].First, parent.HorizontalPairs[y].Second);
		}

		if (parent.Columns == null)
			Columns = null;
		else
		{
			Columns = new ValuePair[parent.Columns.Length];
			for (int a = 0; a < parent.Columns.Length; ++a)
			{
				var v = parent.Columns[a];
				Columns[a] = new ValuePair(v.First, v.Second);
			}
		}

		// Parent is cleared only after every array has been copied, so the geometry no longer
		// refers to it.
		Parent = null;
	}
	/// <summary>
	/// Sets the geometry to a single path from the shape. Its two extents are absolute differences,
	/// so values of 100 and 40 give 60 in either order.
	/// </summary>
	internal void LoadFromShape(ShapeInfo3 shape)
	{
		shapeKind = Spire.Presentation.ShapeType.Custom;
		Adjustments = new Spire.Presentation.ShapeAdjust[0];
		Guides = null;
		Edges = DefaultCommands;
		Attributes = new FormulaTerm[0];
		paths = null;
		HorizontalPairs = null;
		Columns = null;
		var list = new ArrayList();
		list.Add(new spr᳒(shape.ᜀ(), Math.Abs(shape.ᜃ().ᜂ() - shape.ᜃ().ᜃ()), Math.Abs(shape.ᜃ().ᜁ() - shape.ᜃ().ᜀ())));
		paths = (spr᳒[])list.ToArray(typeof(spr᳒));
	}
	/// <summary>
	/// Text that is empty after trimming yields an empty paths array rather than null.
	/// </summary>
	internal void LoadFromText(TextSource source)
	{
		shapeKind = Spire.Presentation.ShapeType.Custom;
		Adjustments = new Spire.Presentation.ShapeAdjust[0];
		Guides = null;
		Edges = DefaultCommands;
		Attributes = new FormulaTerm[0];
		paths = null;
		HorizontalPairs = null;
		Columns = null;

		var text = source.ᜃ().Trim();
		var list = new ArrayList();
		if (text.Length > 0)
		{
			list.Add(new spr᳒(text.Trim(), 
			              Math.Abs(source.ᜂ().ᜂ() - source.ᜂ().ᜃ()),
			              Math.Abs(source.ᜂ().ᜁ() - source.ᜂ().ᜀ())));
		}
		paths = (spr᳒[])list.ToArray(typeof(spr᳒));
	}
	/// <summary>
	/// If the node has no data, only shapeKind changes and the existing arrays are kept.
	/// </summary>
	internal void LoadFromNode(ShapeNode4 node)
	{
		int key = 16;
		shapeKind = Spire.Presentation.ShapeType.Custom;

		var data = node.ᜁ();
		if (data == null)
			return;

		Adjustments = null;
		Guides = null;
		Edges = DefaultCommands;
		Attributes = null;
		paths = null;
		HorizontalPairs = null;
		Columns = null;

		// Each dictionary entry becomes one adjustment built from its key and value strings, in
		// the dictionary's enumeration order.
		Adjustments = new Spire.Presentation.ShapeAdjust[data.ᜇ().Count];
		int x = 0;
		foreach (DictionaryEntry entry in data.ᜇ())
			Adjustments[x++] = new Spire.Presentation.ShapeAdjust((string)entry.Key, (string)entry.Value);

		var attributes = new ArrayList(data.ᜊ().Count);

		// The list is passed into each FormulaTerm while it is still being filled, so a term can
		// reach the terms created before it. The null placeholder makes index i exist before the
		// assignment.
		for (var i = 0; i < data.ᜠ().Count; i++)
		{
			attributes.Add(null);
			attributes[i] = new FormulaTerm(
				(string)data.ᜠ()[i],
				(string)data.ᜊ()[data.ᜠ()[i]],
				data.aato,
				attributes);
		}
		Attributes = (FormulaTerm[])attributes.ToArray(typeof(FormulaTerm));

		const char separator = 'N';
		// The path string is split on 'N', and empty pieces are skipped, so "AxNNBx" gives the two
		// paths "Ax" and "Bx".
		var parts = data.ᜭ().Trim().Split(new[] {separator});
		var list = new ArrayList();
		for (var i = 0; i < parts.Length; i++)
		{
			if (parts[i].Length <= 0)
				continue;

			var path = new spr᳒(
				parts[i],
				Math.Abs(data.ᜮ().ᜂ() - data.ᜮ().ᜃ()),
				Math.Abs(data.ᜮ().ᜁ() - data.ᜮ().ᜀ()),
				data.aato,
				attributes, 
				data.ᜯ());
			list.Add(path);
		}

		paths = (spr᳒[])list.ToArray(typeof (spr᳒));

		// Exactly one horizontal pair and one column are created, both sharing the formula context
		// used above.
		HorizontalPairs = new ValuePair[1];
		Columns = new ValuePair[1];
		HorizontalPairs[0] = new ValuePair(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 
		              Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 
		              data.aato, 
		              attributes);
		Columns[0] = new ValuePair(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 
		              Spire.Presentation.Collections.TextLineFormatCollection.b("", key), 
		              data.aato, 
		              attributes);
	}
	/// <summary>
	/// names has one slot per adjustment but is filled only for adjustments that are written, in
	/// order. The path and formula writers receive it so they can refer to adjustments by their
	/// position in it.
	/// </summary>
	internal void SaveAttributes(ShapeNode4 node)
	{
		int key = 3;
		var element = (OutputElement)node.AppendNewElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), sprᷚ.ᜋ);
		var names = new string [0];
		if (Adjustments != null)
		{
			names = new string[Adjustments.Length];
			int count = 0;
			foreach (var adjust in Adjustments)
			{
				if (!adjust.ᜂ)
				{
					element.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key), XmlConvert.ToString(adjust.RawValue));
					names[count++] = adjust.afdj;
				}
			}
		}
		if (paths != null)
		{
			// A separator follows every path, including the last. The second attribute takes its
			// values only from the first path.
			var pathText = "";
			foreach (var path in paths)
				pathText += path.ᜀ(Attributes, Adjustments, names) + Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
			element.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key), pathText);
			element.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key), Spire.Presentation.Collections.TextLineFormatCollection.b("", key) + paths[0].ᜂ .ToString() + Spire.Presentation.Collections.TextLineFormatCollection.b("", key) + paths[0].ᜃ .ToString());
		}

		if (Attributes != null)
		{
			foreach (var attribute in Attributes)
			{
				// Terms whose ᜇ is set get no child element.
				if (!attribute.ᜇ)
				{
					var child = (OutputNode)((sprḗ)element).AppendNewElement(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), sprᷚ.ᜋ);
					child.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), attribute.ᜀ());
					child.SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", key), attribute.ᜀ(Attributes, Adjustments, names));
				}
			}
		}
	}
	/// <summary>
	/// Decodes an encoded value by range. From -27273042329601 down to -27273042329611 it indexes
	/// KeyNames, so -27273042329603 gives KeyNames[2]. Lower values pick attributes[-27273042329612
	/// - value], so -27273042329613 gives attribute 1, rendered as its position in names. Values
	/// above 27273042316900 pick adjusts[value - 27273042316901], so 27273042316902 gives
	/// adjusts[1]. long.MaxValue gives an empty string, and anything else is written as a plain
	/// number.
	/// </summary>
	internal static string FormatValue(long value, FormulaTerm[] attributes, Spire.Presentation.ShapeAdjust[] adjusts, string[] names)
	{
		var c = 14;
		if (value < -27273042329600L)
		{
			if (value > -27273042329612L)
				return KeyNames[-27273042329601L - value];
			return Spire.Presentation.Collections.TextLineFormatCollection.b("", c) + Array.IndexOf(names, attributes[-27273042329612L - value].ᜀ()).ToString();
		}
		if (value > 27273042316900L)
		{
			if (value != long.MaxValue)
				return Spire.Presentation.Collections.TextLineFormatCollection.b("", c) + adjusts[value - 27273042316900L - 1L].afdj;
			return "";
		}
		return XmlConvert.ToString(value);
	}
}
