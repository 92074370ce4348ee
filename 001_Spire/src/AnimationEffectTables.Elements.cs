/*
 * Turns a shape's formula tables into drawable geometry and bounds, and reads and writes adjust
 * and guide lists on an element tree. BuildElements and GetBounds both call ComputeAdjustValues
 * first. That method fills a value table from the shape size and the formula terms. The two
 * callers then evaluate paths or edge references against that table in coordinates scaled by
 * 12700, and scale the results back. Both fall back to the plain box when they find no table
 * source. ReadAdjusts produces a name-to-slot dictionary of the kind ReadGuides takes and hands to
 * each BlockEntry.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Xml;

internal partial class AnimationEffectTables
{
	internal Spire.Presentation.ShapeElement[] BuildElements(Spire.Presentation.Shape shape, float x, float y, float width, float height)
	{
		// Custom shapes use their own tables; any other shape type borrows them from Parent, and
		// the same choice is repeated in GetBounds and ComputeAdjustValues.
		AnimationEffectTables source = this;
		if (this.shapeType != Spire.Presentation.ShapeType.Custom)
		{
			source = this.Parent;
		}
		if (source == null)
		{
			// With no table source, one element is returned: the bounding rectangle plus its two
			// diagonals, each diagonal started as its own figure so it is not joined to the
			// outline.
			Spire.Presentation.ShapeElement[] result = new Spire.Presentation.ShapeElement[1];
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(new RectangleF(x, y, width, height));
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x, y, x + width, y + height);
			graphicsPath.StartFigure();
			graphicsPath.AddLine(x, y + height, x + width, y);
			result[0] = new Spire.Presentation.ShapeElement(shape, graphicsPath, default(ElementKind), false, Spire.Presentation.ShapeElementFillSource.Shape, (ColorHolder)null, Spire.Presentation.ShapeElementStrokeSource.Shape, (ElementOptions)null);
			return result;
		}
		AnimationTrack[] tracks = source.Subpaths;
		Spire.Presentation.ShapeElement[] elements = new Spire.Presentation.ShapeElement[tracks.Length];
		AnimationEffectTables.CellFlags[] flags;
		double[] values;
		// Sizes are multiplied by 12700 before evaluation, so a 10 by 4 box gives the formulas
		// 127000 by 50800; the offsets passed to each track are scaled the same way.
		this.ComputeAdjustValues(width * 12700f, height * 12700f, out flags, out values);
		for (int i = 0; i < tracks.Length; i++)
		{
			bool flag;
			// Each track builds its own path from the shared value table; the out flag is stored
			// on the element as acsl.
			GraphicsPath path = tracks[i].frn(this, values, flags, x * 12700f, y * 12700f, width * 12700f, height * 12700f, out flag);
			// Stroke comes from the shape only when frj is set, the fill source is the partner of
			// fri looked up through Converter, and the boolean argument is the negation of frk.
			elements[i] = new Spire.Presentation.ShapeElement(shape, path, default(ElementKind), !tracks[i].frk, (Spire.Presentation.ShapeElementFillSource)AnimationEffectTables.Converter.GetPartner(tracks[i].fri), (ColorHolder)null, tracks[i].frj ? Spire.Presentation.ShapeElementStrokeSource.Shape : Spire.Presentation.ShapeElementStrokeSource.NoStroke, (ElementOptions)null);
			elements[i].acsl = flag;
		}
		return elements;
	}

	internal RectangleF GetBounds(Spire.Presentation.Shape shape, float x, float y, float width, float height)
	{
		AnimationEffectTables source = this;
		if (this.shapeType != Spire.Presentation.ShapeType.Custom)
		{
			source = this.Parent;
		}
		if (source == null)
		{
			// Without a table source the bounds are just the given box.
			return new RectangleF(x, y, width, height);
		}
		AnimationEffectTables.CellFlags[] flags;
		double[] values;
		this.ComputeAdjustValues(width * 12700f, height * 12700f, out flags, out values);
		float left = x;
		float right = x + width;
		float top = y;
		float bottom = y + height;
		// Each edge pair is optional: without LeftEdges the left and top stay at x and y, and
		// without ColumnRanges the right and bottom stay at the far corner.
		if (source.LeftEdges != null)
		{
			// Start of the first LeftEdges entry gives the left edge and its End the top; each is
			// evaluated in scaled units, offset by the scaled origin and divided back, so with x =
			// 2 and an evaluated 25400 the left edge is (25400 + 25400) / 12700 = 4.
			left = (source.EvaluateAdjust(values, flags, source.LeftEdges[0].Start) + x * 12700f) / 12700f;
			top = (source.EvaluateAdjust(values, flags, source.LeftEdges[0].End) + y * 12700f) / 12700f;
		}
		if (source.ColumnRanges != null)
		{
			// ColumnRanges likewise gives the right edge from Start and the bottom from End; width
			// and height are their differences from left and top.
			right = (source.EvaluateAdjust(values, flags, source.ColumnRanges[0].Start) + x * 12700f) / 12700f;
			bottom = (source.EvaluateAdjust(values, flags, source.ColumnRanges[0].End) + y * 12700f) / 12700f;
		}
		return new RectangleF(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Fills values with 11 fixed slots followed by one slot per term of the source's Extras, and
	/// flags with matching cell flags; a term is solved only once all three operands are solved, so
	/// terms may refer to later ones.
	/// </summary>
	internal void ComputeAdjustValues(float width, float height, out AnimationEffectTables.CellFlags[] flags, out double[] values)
	{
		AnimationEffectTables source = this;
		if (this.shapeType != Spire.Presentation.ShapeType.Custom)
		{
			source = this.Parent;
		}
		FormulaTerm[] terms = source.Extras;
		values = new double[terms.Length + 11];
		flags = new AnimationEffectTables.CellFlags[terms.Length + 11];
		// Slots 7 to 10 carry their own flag bits, which spread into every term that reads them.
		flags[7] = (AnimationEffectTables.CellFlags)1;
		flags[8] = (AnimationEffectTables.CellFlags)4;
		flags[9] = (AnimationEffectTables.CellFlags)2;
		flags[10] = (AnimationEffectTables.CellFlags)8;
		int firstPending = 0;
		// Bit 16 marks a slot as solved; all 11 fixed slots start solved.
		for (int i = 0; i < 11; i++)
		{
			flags[i] |= (AnimationEffectTables.CellFlags)16;
		}
		// For a 100 by 50 size the fixed slots are 21600000, 100, 50, the smaller 50, the larger
		// 100, halves 50 and 25, then 0, 0, 100, 50.
		values[0] = 21600000.0;
		values[1] = width;
		values[2] = height;
		values[3] = ((width > height) ? height : width);
		values[4] = ((width > height) ? width : height);
		values[5] = width / 2f;
		values[6] = height / 2f;
		values[7] = 0.0;
		values[8] = 0.0;
		values[9] = width;
		values[10] = height;
		// Starting at 10 only ensures the first pass runs; each pass then counts the terms it
		// solved, and the loop stops when a pass solves none or no unsolved term was left behind.
		int resolved = 10;
		while (resolved > 0 && firstPending < values.Length)
		{
			// Each pass resumes at the lowest term left unsolved by the previous pass, never below
			// slot 11.
			int start = firstPending;
			firstPending = values.Length;
			resolved = 0;
			for (int i = Math.Max(start, 11); i < values.Length; i++)
			{
				if ((flags[i] & (AnimationEffectTables.CellFlags)16) == (AnimationEffectTables.CellFlags)16)
				{
					continue;
				}
				FormulaTerm term = terms[i - 11];
				AnimationEffectTables.CellFlags firstFlag;
				AnimationEffectTables.CellFlags secondFlag;
				AnimationEffectTables.CellFlags thirdFlag;
				double first = this.ResolveValue(values, flags, term.Origin, out firstFlag);
				double second = this.ResolveValue(values, flags, term.Extent, out secondFlag);
				double third = this.ResolveValue(values, flags, term.Stride, out thirdFlag);
				// An operand that refers to an unsolved slot comes back as NaN; the term waits for
				// a later pass and its index becomes the next starting point.
				if (double.IsNaN(first) || double.IsNaN(second) || double.IsNaN(third))
				{
					if (i < firstPending)
					{
						firstPending = i;
					}
					continue;
				}
				// Kind picks the operation on the three operands; in kinds 7, 13 and 15 the second
				// operand is multiplied by the constant factor before the trigonometric call, and
				// in kind 5 the Atan2 result is divided by it.
				switch ((int)term.Kind)
				{
				case 0:
					values[i] = first * second / third;
					break;
				case 1:
					values[i] = first + second - third;
					break;
				case 2:
					values[i] = (first + second) / third;
					break;
				case 3:
					// Chooses third when first is zero or negative and second otherwise, e.g.
					// first -1, second 5, third 9 gives 9.
					values[i] = ((first <= 0.0) ? third : second);
					break;
				case 4:
					values[i] = Math.Abs(first);
					break;
				case 5:
					values[i] = Math.Atan2(second, first) / 2.9088820866572157E-07;
					break;
				case 6:
					values[i] = first * Math.Cos(Math.Atan2(third, second));
					break;
				case 7:
					values[i] = first * Math.Cos(second * 2.9088820866572157E-07);
					break;
				case 8:
					values[i] = Math.Max(first, second);
					break;
				case 9:
					values[i] = Math.Min(first, second);
					break;
				case 10:
					values[i] = Math.Sqrt(first * first + second * second + third * third);
					break;
				case 11:
					// Returns first when it exceeds second, otherwise second capped at third, e.g.
					// operands 1, 8, 5 give 5.
					values[i] = ((first > second) ? first : ((second > third) ? third : second));
					break;
				case 12:
					values[i] = first * Math.Sin(Math.Atan2(third, second));
					break;
				case 13:
					values[i] = first * Math.Sin(second * 2.9088820866572157E-07);
					break;
				case 14:
					values[i] = Math.Sqrt(first);
					break;
				case 15:
					values[i] = first * Math.Tan(second * 2.9088820866572157E-07);
					break;
				case 16:
					values[i] = first;
					break;
				}
				// The solved term inherits every flag bit of its operands plus the solved bit, so
				// later passes skip it.
				flags[i] = firstFlag | secondFlag | thirdFlag | (AnimationEffectTables.CellFlags)16;
				resolved++;
			}
		}
	}

	/// <summary>
	/// Decodes one operand reference: values above the upper bound select an entry of this
	/// instance's Adjusts, values below the lower bound select a slot of the value table, and
	/// anything between is returned as a literal number.
	/// </summary>
	private double ResolveValue(double[] values, AnimationEffectTables.CellFlags[] flags, long reference, out AnimationEffectTables.CellFlags flag)
	{
		flag = (AnimationEffectTables.CellFlags)0;
		if (reference > 27273042316900L)
		{
			// One past the bound is the first adjust, e.g. 27273042316901 reads
			// Adjusts[0].RawValue; adjust operands report no flags.
			return this.Adjusts[reference - 27273042316900L - 1L].RawValue;
		}
		if (reference < -27273042329600L)
		{
			// Counted downward from the lower bound, so -27273042329601 is slot 0; an unsolved
			// slot yields NaN, which makes the caller defer the term.
			int index = (int)(-27273042329600L - reference - 1L);
			if ((flags[index] & (AnimationEffectTables.CellFlags)16) == (AnimationEffectTables.CellFlags)16)
			{
				flag = flags[index];
				return values[index];
			}
			return double.NaN;
		}
		return reference;
	}

	/// <summary>
	/// Copies each adjust through the ShapeAdjust copy constructor into a new array of the same
	/// length.
	/// </summary>
	internal static Spire.Presentation.ShapeAdjust[] CloneAdjusts(Spire.Presentation.ShapeAdjust[] adjusts)
	{
		Spire.Presentation.ShapeAdjust[] array = new Spire.Presentation.ShapeAdjust[adjusts.Length];
		for (int i = 0; i < adjusts.Length; i++)
		{
			array[i] = new Spire.Presentation.ShapeAdjust(adjusts[i]);
		}
		return array;
	}

	/// <summary>
	/// Returns an empty array and leaves indexes empty when the list element is absent; otherwise
	/// indexes maps each adjust name to a one-based slot, with defaults in the first slots in their
	/// order and new document names appended after them.
	/// </summary>
	internal static Spire.Presentation.ShapeAdjust[] ReadAdjusts(ElementNode node, Spire.Presentation.ShapeAdjust[] defaults, out IDictionary indexes)
	{
		string text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 19);
		ElementNode list = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), text);
		indexes = new Hashtable();
		if (list != null)
		{
			ElementNode[] entries = list.bbj(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), text);
			int count = 0;
			Spire.Presentation.ShapeAdjust[] result;
			if (defaults != null)
			{
				for (int j = 0; j < defaults.Length; j++)
				{
					// With defaults a and b and entries b and c, indexes becomes a = 1, b = 2, c =
					// 3, and the result has three slots.
					indexes[defaults[j].acgc] = j + 1;
				}
				count = defaults.Length;
				foreach (ElementNode entry in entries)
				{
					string name = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), "");
					if (!indexes.Contains(name))
					{
						indexes[name] = ++count;
					}
				}
				result = new Spire.Presentation.ShapeAdjust[count];
				// Defaults are copied first so document entries can replace them by name: in the
				// example slot 2 is overwritten by entry b while slot 1 keeps default a.
				for (int j = 0; j < defaults.Length; j++)
				{
					result[j] = new Spire.Presentation.ShapeAdjust(defaults[j]);
				}
			}
			else
			{
				// Without defaults, slots follow document order.
				result = new Spire.Presentation.ShapeAdjust[entries.Length];
				foreach (ElementNode entry in entries)
				{
					string name = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), "");
					indexes[name] = ++count;
				}
			}
			foreach (ElementNode entry in entries)
			{
				string name = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), "");
				// Every entry writes a new adjust, built from its name and a value read from the
				// entry, into the slot its name was given.
				result[(int)indexes[name] - 1] = new Spire.Presentation.ShapeAdjust(name, entry.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", 19)));
			}
			return result;
		}
		return new Spire.Presentation.ShapeAdjust[0];
	}

	/// <summary>
	/// Rewrites the adjust list of node: the list child is emptied and rebuilt, so earlier entries
	/// do not survive.
	/// </summary>
	internal static void WriteAdjusts(ElementNode node, Spire.Presentation.ShapeAdjust[] adjusts)
	{
		string text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
		// For a null or empty array no list is built; a single call on node is made instead and
		// the method returns.
		if (adjusts == null || adjusts.Length == 0)
		{
			node.__nef2d127de37b942baad06145(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), text);
			return;
		}
		ElementNode list = node.bbk(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), text);
		list.RemoveAll();
		foreach (Spire.Presentation.ShapeAdjust shapeAdjust in adjusts)
		{
			// Adjusts with acgg set are not written; each other adjust becomes one entry holding
			// its name and its RawValue, formatted by XmlConvert after a fixed prefix.
			if (!shapeAdjust.acgg)
			{
				ElementNode entry = list.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), text);
				entry.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), "", shapeAdjust.acgc);
				entry.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", 3) + XmlConvert.ToString(shapeAdjust.RawValue));
			}
		}
	}

	/// <summary>
	/// Unlike ReadAdjusts, returns null rather than an empty array when the list element is absent;
	/// otherwise one BlockEntry per matching child, in document order.
	/// </summary>
	internal static AnimationEffectTables.BlockEntry[] ReadGuides(ElementNode node, IDictionary indexes, ArrayList names)
	{
		string text = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
		ElementNode list = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), text);
		if (list == null)
		{
			return null;
		}
		ElementNode[] entries = list.bbi(AnimationEffectTables.Names, text);
		AnimationEffectTables.BlockEntry[] result = new AnimationEffectTables.BlockEntry[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			ElementNode entry = entries[i];
			// Each entry's position child supplies two attributes, passed to BlockEntry after the
			// six others.
			ElementNode position = entry.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), text);
			string positionX = position.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
			string positionY = position.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
			bool flag;
			string first;
			string second;
			string third;
			string fourth;
			string fifth;
			string sixth;
			// The entry's local name decides the boolean, false for one element name and true for
			// any other, and each branch reads its own six attributes.
			if (entry.LocalName == Spire.Presentation.Collections.AnimationEffectCollection.b("", 12))
			{
				flag = false;
				first = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				second = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				third = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				fourth = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				fifth = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				sixth = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
			}
			else
			{
				flag = true;
				first = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				second = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				third = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				fourth = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				fifth = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
				sixth = entry.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "");
			}
			// The attributes are passed interleaved, first, third, fifth and then second, fourth,
			// sixth, together with indexes and names for BlockEntry to use.
			result[i] = new AnimationEffectTables.BlockEntry(flag, first, third, fifth, second, fourth, sixth, positionX, positionY, indexes, names);
		}
		return result;
	}
}
