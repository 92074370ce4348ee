/*
 * Turns a preset or custom shape geometry into drawable paths and a bounding rectangle by first
 * evaluating its guide formulas against the shape size. ComputeGuideValues fills a table with
 * eleven built-in values followed by one slot per formula, resolving formulas over repeated passes
 * until no pass makes progress. BuildShapeElements and GetBounds both call it, then read paths or
 * bound pairs from the geometry chosen by shapeKind: this instance when it is zero, otherwise
 * Parent. The static helpers read and write the adjustment list and parse the guide list from XML.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class ShapeGeometry3
{
	/// <summary>
	/// Bit OR'd into a slot's GuideValue once that slot holds a computed value; ResolveGuideValue
	/// returns NaN for any slot without it.
	/// </summary>
	private const GuideValue ResolvedFlag = (GuideValue)16;

	/// <summary>
	/// Produces one ShapeElement per geometry path, scaling position and size by 12700 before
	/// building; with no geometry it falls back to an unfilled rectangle crossed by both diagonals,
	/// in unscaled coordinates.
	/// </summary>
	internal ShapeElement[] BuildShapeElements(Shape shape, float x, float y, float width, float height)
	{
		ShapeElement[] array;
		ShapeGeometry3 geometry = this;
		if ((int)shapeKind != 0)
		{
			geometry = Parent;
		}
		if (geometry != null)
		{
			PathDefinition[] array2 = geometry.paths;
			array = new ShapeElement[array2.Length];
			GuideValue[] array3;
			double[] array4;
			// Guide values are computed once here and shared by every path in the loop, so each
			// path sees the same values.
			ComputeGuideValues(width * 12700f, height * 12700f, out array3, out array4);
			for (int num = 0; num != array2.Length; num++)
			{
				bool flag;
				// Paths are read from the chosen geometry, but this instance is passed to
				// BuildPath; the out flag records whether the path came out closed and is copied
				// to IsClosed below.
				GraphicsPath graphicsPath = array2[num].BuildPath(this, array4, array3, x * 12700f, y * 12700f, width * 12700f, height * 12700f, out flag);
				// The fill source is looked up in cache keyed by the path's FillMode, and the
				// element is filled unless the path sets NoFill.
				ShapeElementFillSource shapeElementFillSource = (ShapeElementFillSource)cache.Lookup((Enum)array2[num].FillMode);
				array[num] = new ShapeElement(shape, graphicsPath, ShapeFill2.Default, !array2[num].NoFill, shapeElementFillSource, null, array2[num].IsStroked ? ShapeElementStrokeSource.Shape : ShapeElementStrokeSource.NoStroke, null);
				array[num].IsClosed = flag;
			}
			return array;
		}
		GraphicsPath graphicsPath2 = new GraphicsPath();
		graphicsPath2.AddRectangle(new RectangleF(x, y, width, height));
		graphicsPath2.StartFigure();
		graphicsPath2.AddLine(x, y, x + width, y + height);
		graphicsPath2.StartFigure();
		graphicsPath2.AddLine(x, y + height, x + width, y);
		array = new ShapeElement[]
		{
			new ShapeElement(shape, graphicsPath2, ShapeFill2.Default, false, ShapeElementFillSource.Shape, null, ShapeElementStrokeSource.Shape, null)
		};
		return array;
	}

	/// <summary>
	/// Without geometry the rectangle passed in is returned as is. Otherwise the left and top come
	/// from the first HorizontalPairs entry and the right and bottom from the first Columns entry,
	/// each guide result shifted by the scaled origin and divided back by 12700; a missing list
	/// keeps that edge of the input rectangle.
	/// </summary>
	internal RectangleF GetBounds(Shape shape, float x, float y, float width, float height)
	{
		ShapeGeometry3 geometry = this;
		if ((int)shapeKind != 0)
		{
			geometry = Parent;
		}
		if (geometry == null)
		{
			return new RectangleF(x, y, width, height);
		}
		double[] array;
		GuideValue[] array2;
		ComputeGuideValues(width * 12700f, height * 12700f, out array2, out array);
		float num = x;
		float num3 = x + width;
		float num2 = y;
		float num4 = y + height;
		if (geometry.HorizontalPairs != null)
		{
			num = (geometry.EvaluateGuide(array, array2, geometry.HorizontalPairs[0].First) + x * 12700f) / 12700f;
			num2 = (geometry.EvaluateGuide(array, array2, geometry.HorizontalPairs[0].Second) + y * 12700f) / 12700f;
		}
		if (geometry.Columns != null)
		{
			num3 = (geometry.EvaluateGuide(array, array2, geometry.Columns[0].First) + x * 12700f) / 12700f;
			num4 = (geometry.EvaluateGuide(array, array2, geometry.Columns[0].Second) + y * 12700f) / 12700f;
		}
		return new RectangleF(num, num2, num3 - num, num4 - num2);
	}

	/// <summary>
	/// Slots 0 to 10 hold fixed values derived from width and height (slot 3 the smaller side, slot
	/// 4 the larger, slots 5 and 6 the halves); slot 11 + i holds formula i of Attributes. Slots 7
	/// to 10 also carry Option flags, which each formula's result inherits from its arguments.
	/// </summary>
	internal void ComputeGuideValues(float width, float height, out GuideValue[] kinds, out double[] values)
	{
		ShapeGeometry3 geometry = this;
		if ((int)shapeKind != 0)
		{
			geometry = Parent;
		}
		FormulaTerm[] array = geometry.Attributes;
		values = new double[array.Length + 11];
		kinds = new GuideValue[array.Length + 11];
		kinds[7] = GuideValue.Option1;
		kinds[8] = GuideValue.Option3;
		kinds[9] = GuideValue.Option2;
		kinds[10] = GuideValue.Option4;
		int start = 0;
		for (int num3 = 0; num3 < 11; num3++)
		{
			kinds[num3] = kinds[num3] | ResolvedFlag;
		}
		values[0] = 2.16e+07;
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
		// Starts at a nonzero count only so the first pass runs. Each pass scans from the lowest
		// slot left unresolved by the previous pass and stops once a pass resolves nothing. For
		// example, if slot 12 depends on slot 13, the first pass skips 12 and sets start to 12,
		// resolves 13, and the second pass resolves 12.
		int resolved = 10;
		while (resolved > 0 && start < values.Length)
		{
			int previous = start;
			start = values.Length;
			resolved = 0;
			for (int index = Math.Max(previous, 11); index < values.Length; index++)
			{
				if ((kinds[index] & ResolvedFlag) == ResolvedFlag)
				{
					continue;
				}
				FormulaTerm formula = array[index - 11];
				GuideValue kind1;
				GuideValue kind2;
				GuideValue kind3;
				double num6 = ResolveGuideValue(values, kinds, formula.ArgumentX, out kind1);
				double num7 = ResolveGuideValue(values, kinds, formula.ArgumentY, out kind2);
				double num8 = ResolveGuideValue(values, kinds, formula.ArgumentZ, out kind3);
				// A NaN argument means a referenced slot is not ready yet; the slot stays
				// unresolved and lowers start so the next pass returns to it.
				if (double.IsNaN(num6) || double.IsNaN(num7) || double.IsNaN(num8))
				{
					if (index < start)
					{
						start = index;
					}
					continue;
				}
				switch (formula.Kind)
				{
				case EffectKind.MultiplyDivide:
					values[index] = num6 * num7 / num8;
					break;
				case EffectKind.AddSubtract:
					values[index] = num6 + num7 - num8;
					break;
				case EffectKind.AddDivide:
					values[index] = (num6 + num7) / num8;
					break;
				case EffectKind.IfElse:
					values[index] = ((num6 > 0.0) ? num7 : num8);
					break;
				case EffectKind.Absolute:
					values[index] = Math.Abs(num6);
					break;
				case EffectKind.ArcTangent:
					// Divides by the same constant that Cosine, Sine and Tangent multiply their
					// angle argument by, so ArcTangent results feed those cases directly.
					values[index] = Math.Atan2(num7, num6) / 2.9088820866572157e-07;
					break;
				case EffectKind.CosineArcTangent:
					values[index] = num6 * Math.Cos(Math.Atan2(num8, num7));
					break;
				case EffectKind.Cosine:
					values[index] = num6 * Math.Cos(num7 * 2.9088820866572157e-07);
					break;
				case EffectKind.Maximum:
					values[index] = Math.Max(num6, num7);
					break;
				case EffectKind.Minimum:
					values[index] = Math.Min(num6, num7);
					break;
				case EffectKind.Modulus:
					values[index] = Math.Sqrt(num6 * num6 + num7 * num7 + num8 * num8);
					break;
				case EffectKind.Pin:
					values[index] = ((num6 > num7) ? num6 : ((num7 > num8) ? num8 : num7));
					break;
				case EffectKind.SineArcTangent:
					values[index] = num6 * Math.Sin(Math.Atan2(num8, num7));
					break;
				case EffectKind.Sine:
					values[index] = num6 * Math.Sin(num7 * 2.9088820866572157e-07);
					break;
				case EffectKind.SquareRoot:
					values[index] = Math.Sqrt(num6);
					break;
				case EffectKind.Tangent:
					values[index] = num6 * Math.Tan(num7 * 2.9088820866572157e-07);
					break;
				case EffectKind.Value:
					values[index] = num6;
					break;
				}
				// The result inherits the Option flags of all three arguments and gets
				// ResolvedFlag, so later slots and passes can read it.
				kinds[index] = kind1 | kind2 | kind3 | ResolvedFlag;
				resolved++;
			}
		}
	}

	/// <summary>
	/// A reference above the upper threshold selects an adjustment by its 1-based offset from that
	/// threshold, one at or above the lower threshold is returned as a literal number, and anything
	/// lower selects a value slot counting down from the lower threshold.
	/// </summary>
	private double ResolveGuideValue(double[] values, GuideValue[] kinds, long reference, out GuideValue kind)
	{
		kind = GuideValue.None;
		if (reference > 27273042316900L)
		{
			return Adjustments[reference - 27273042316900L - 1L].RawValue;
		}
		if (reference >= -27273042329600L)
		{
			return reference;
		}
		int num = (int)(-27273042329600L - reference - 1L);
		// The slot's value is returned only when it has been computed; otherwise NaN, with kind
		// left as None.
		if ((kinds[num] & ResolvedFlag) != ResolvedFlag)
		{
			return double.NaN;
		}
		kind = kinds[num];
		return values[num];
	}

	/// <summary>
	/// Copies each adjustment through the ShapeAdjust copy constructor, so the result's entries are
	/// new objects.
	/// </summary>
	internal static ShapeAdjust[] CloneAdjusts(ShapeAdjust[] adjusts)
	{
		ShapeAdjust[] array = new ShapeAdjust[adjusts.Length];
		for (int num = 0; num < adjusts.Length; num++)
		{
			array[num] = new ShapeAdjust(adjusts[num]);
		}
		return array;
	}

	/// <summary>
	/// Element and attribute names come from DecodeString. With defaults, indices maps the default
	/// names to 1-based slots in their order and appends slots for new names; without defaults,
	/// names take slots in document order. Missing list nodes give an empty array with empty
	/// indices.
	/// </summary>
	internal static ShapeAdjust[] ReadAdjustments(XmlElementNode node, ShapeAdjust[] defaults, out IDictionary indices)
	{
		string prefix = TextLineFormatCollection.DecodeString("", 9);
		XmlElementNode listNode = node.SelectNode(TextLineFormatCollection.DecodeString("", 9), prefix);
		indices = new Hashtable();
		if (listNode == null)
		{
			return new ShapeAdjust[0];
		}
		XmlElementNode[] array = listNode.SelectNodes(TextLineFormatCollection.DecodeString("", 9), prefix);
		int num = 0;
		ShapeAdjust[] array5;
		if (defaults != null)
		{
			while (num < defaults.Length)
			{
				indices[defaults[num].Name] = num + 1;
				num++;
			}
			foreach (XmlElementNode guide in array)
			{
				string name = guide.GetAttribute(TextLineFormatCollection.DecodeString("", 9), "");
				// A name already present, from defaults or an earlier guide, keeps its slot, so a
				// later value with the same name overwrites the earlier one below.
				if (!indices.Contains(name))
				{
					indices[name] = ++num;
				}
			}
			array5 = new ShapeAdjust[num];
			for (int num4 = 0; num4 < defaults.Length; num4++)
			{
				array5[num4] = new ShapeAdjust(defaults[num4]);
			}
		}
		else
		{
			array5 = new ShapeAdjust[array.Length];
			foreach (XmlElementNode guide in array)
			{
				string text = guide.GetAttribute(TextLineFormatCollection.DecodeString("", 9), "");
				indices[text] = ++num;
			}
		}
		// Every guide read from XML replaces the copied default, or fills the empty slot, at its
		// mapped index.
		foreach (XmlElementNode guide in array)
		{
			string name = guide.GetAttribute(TextLineFormatCollection.DecodeString("", 9), "");
			array5[(int)indices[name] - 1] = new ShapeAdjust(name, guide.ReadDouble(TextLineFormatCollection.DecodeString("", 9), "", TextLineFormatCollection.DecodeString("", 9)));
		}
		return array5;
	}

	/// <summary>
	/// A null or empty array removes the list node. Otherwise the list's children are cleared and
	/// rebuilt, writing only adjustments that are not default.
	/// </summary>
	internal static void WriteAdjustments(XmlElementNode node, ShapeAdjust[] adjusts)
	{
		string prefix = TextLineFormatCollection.DecodeString("", 19);
		if (adjusts == null || adjusts.Length == 0)
		{
			node.RemoveNode(TextLineFormatCollection.DecodeString("", 19), prefix);
			return;
		}
		XmlElementNode listNode = node.GetOrCreateNode(TextLineFormatCollection.DecodeString("", 19), prefix);
		listNode.RemoveAll();
		foreach (ShapeAdjust adjust in adjusts)
		{
			if (!adjust.IsDefault)
			{
				XmlElementNode guide = listNode.AppendNode(TextLineFormatCollection.DecodeString("", 19), prefix);
				guide.WriteAttribute(TextLineFormatCollection.DecodeString("", 19), "", adjust.Name);
				// The value is written as a decoded prefix followed by the raw value in XmlConvert
				// invariant form.
				guide.WriteAttribute(TextLineFormatCollection.DecodeString("", 19), "", TextLineFormatCollection.DecodeString("", 19) + XmlConvert.ToString(adjust.RawValue));
			}
		}
	}

	/// <summary>
	/// Returns null when the list node is absent, otherwise one AdjustEntry per child; each child's
	/// local name picks which set of six attributes is read and sets the flag passed to the entry.
	/// </summary>
	internal static AdjustEntry[] ParseGuides(XmlElementNode node, IDictionary indices, ArrayList names)
	{
		string prefix = TextLineFormatCollection.DecodeString("", 14);
		XmlElementNode listNode = node.SelectNode(TextLineFormatCollection.DecodeString("", 14), prefix);
		if (listNode == null)
		{
			return null;
		}
		XmlElementNode[] array = listNode.SelectNodes(AttributeNames2, prefix);
		AdjustEntry[] array3 = new AdjustEntry[array.Length];
		for (int num = 0; num < array.Length; num++)
		{
			XmlElementNode af2 = array[num];
			XmlElementNode af3 = af2.SelectNode(TextLineFormatCollection.DecodeString("", 14), prefix);
			string first = af3.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
			string second = af3.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
			bool flag;
			string text;
			string text2;
			string text3;
			string text4;
			string text5;
			string text6;
			if (af2.LocalName != TextLineFormatCollection.DecodeString("", 14))
			{
				flag = true;
				text = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text2 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text3 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text4 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text5 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text6 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
			}
			else
			{
				flag = false;
				text = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text2 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text3 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text4 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text5 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
				text6 = af2.GetAttribute(TextLineFormatCollection.DecodeString("", 14), "");
			}
			// The six strings are passed in the order text, text3, text5, text2, text4, text6, not
			// in the order they were read; changes to either attribute set must keep this mapping.
			array3[num] = new AdjustEntry(flag, text, text3, text5, text2, text4, text6, first, second, indices, names);
		}
		return array3;
	}
}
