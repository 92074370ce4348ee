/*
 * Evaluates a shape's geometry guide formulas for a given size and turns the results into drawing
 * paths and a text rectangle; it also moves adjustment and handle lists between XML nodes and
 * arrays. BuildElements and ComputeTextRect scale their inputs by 12700, call EvaluateGuides to
 * fill a table of values and dependency flags, and pass that table on to path elements or to label
 * and caption references. Geometry is read from this instance when GeometryType is NonPrimitive
 * and from Parent otherwise. When there is no such source, both methods fall back to results built
 * from the plain bounds.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapeAdjustState {
	/// <summary>
	/// Returns one ShapeElement for each path element of the geometry source. All coordinates
	/// handed to the elements are the float inputs multiplied by 12700, which is the scale
	/// EvaluateGuides works in.
	/// </summary>
	internal Spire.Presentation.ShapeElement[] BuildElements(Spire.Presentation.Shape shape, float left, float top, float width, float height) {
		Spire.Presentation.ShapeElement[] result;
		PathElementInfo[] elements;
		ShapeAdjustState.CellFlags[] flags;
		double[] values;
		int index;
		ShapeAdjustState source;
		System.Drawing.Drawing2D.GraphicsPath path;
		bool elementFlag;
		Spire.Presentation.ShapeElement[] fallback;
		source = this;
		// Only a NonPrimitive instance carries its own paths; any other geometry type borrows them
		// from Parent.
		if (GeometryType != Spire.Presentation.ShapeType.NonPrimitive) {
			source = Parent;
		}
		// With no geometry source, a single element is returned: the bounding rectangle plus both
		// diagonals, each started as its own figure so the three lines are not joined.
		if (source == null) {
			path = new System.Drawing.Drawing2D.GraphicsPath();
			path.AddRectangle(new System.Drawing.RectangleF(left, top, width, height));
			path.StartFigure();
			path.AddLine(left, top, left + width, top + height);
			path.StartFigure();
			path.AddLine(left, top + height, left + width, top);
			fallback = new Spire.Presentation.ShapeElement[1];
			fallback[0] = new Spire.Presentation.ShapeElement(shape, path, default(PathFillMode), false, Spire.Presentation.ShapeElementFillSource.Shape, null, Spire.Presentation.ShapeElementStrokeSource.Shape, null);
			result = fallback;
			return result;
		}
		elements = source.PathElements;
		result = new Spire.Presentation.ShapeElement[elements.Length];
		// Guides are evaluated once and the same values and flags table is shared by every element
		// in the loop, so each path sees identical guide results.
		this.EvaluateGuides(width * 12700f, height * 12700f, out flags, out values);
		for (index = 0; index < elements.Length; index++) {
			System.Drawing.Drawing2D.GraphicsPath elementPath;
			bool hasFill;
			Spire.Presentation.ShapeElementFillSource fillSource;
			GradientFillInfo gradient;
			Spire.Presentation.ShapeElementStrokeSource strokeSource;
			// Each element builds its own path from the shared guide table. Its out flag is copied
			// onto the resulting ShapeElement below.
			elementPath = elements[index].atpi(this, values, flags, left * 12700f, top * 12700f, width * 12700f, height * 12700f, out elementFlag);
			hasFill = !elements[index].atpf;
			fillSource = (Spire.Presentation.ShapeElementFillSource)ValueConverter.cyh(elements[index].atpd);
			gradient = null;
			// A set atpe keeps the shape's stroke; otherwise the element is drawn with no stroke.
			if (elements[index].atpe) {
				strokeSource = Spire.Presentation.ShapeElementStrokeSource.Shape;
			} else {
				strokeSource = Spire.Presentation.ShapeElementStrokeSource.NoStroke;
			}
			result[index] = new Spire.Presentation.ShapeElement(shape, elementPath, default(PathFillMode), hasFill, fillSource, gradient, strokeSource, null);
			result[index].cnz = elementFlag;
		}
		return result;
	}
	/// <summary>
	/// Computes the text box from the geometry's first label reference (top-left) and first caption
	/// reference (bottom-right). Each reference is resolved in the 12700 scale, offset by the
	/// scaled left or top, and then divided back. For example, with left = 10 and a resolved x of
	/// 12700, the result is (12700 + 127000) / 12700 = 11.
	/// </summary>
	internal System.Drawing.RectangleF ComputeTextRect(Spire.Presentation.Shape shape, float left, float top, float width, float height) {
		ShapeAdjustState.CellFlags[] flags;
		double[] values;
		float rectLeft, rectRight, rectTop, rectBottom;
		ShapeAdjustState source;
		source = this;
		if (GeometryType != Spire.Presentation.ShapeType.NonPrimitive) {
			source = Parent;
		}
		if (source == null) {
			return new System.Drawing.RectangleF(left, top, width, height);
		}
		this.EvaluateGuides(width * 12700f, height * 12700f, out flags, out values);
		rectLeft = left;
		rectRight = left + width;
		rectTop = top;
		rectBottom = top + height;
		// If either reference list is absent, that corner stays on the plain bounds, so a geometry
		// that has only labels still gets its right and bottom edges from width and height.
		if (source.Labels != null) {
			rectLeft = (source.ResolveValue(values, flags, source.Labels[0].sgl) + left * 12700f) / 12700f;
			rectTop = (source.ResolveValue(values, flags, source.Labels[0].sgm) + top * 12700f) / 12700f;
		}
		if (source.Captions != null) {
			rectRight = (source.ResolveValue(values, flags, source.Captions[0].sgl) + left * 12700f) / 12700f;
			rectBottom = (source.ResolveValue(values, flags, source.Captions[0].sgm) + top * 12700f) / 12700f;
		}
		return new System.Drawing.RectangleF(rectLeft, rectTop, rectRight - rectLeft, rectBottom - rectTop);
	}
	/// <summary>
	/// Fills values and flags with 11 built-in cells followed by one cell per adjustment record, at
	/// index 11 + i. The method reads source.Adjustments2 directly, so callers only reach it once a
	/// geometry source is known to exist.
	/// </summary>
	internal void EvaluateGuides(float width, float height, out ShapeAdjustState.CellFlags[] flags, out double[] values) {
		AdjustRecord[] records;
		int pending;
		int start;
		int index;
		int resolved;
		ShapeAdjustState source;
		source = this;
		if (GeometryType != Spire.Presentation.ShapeType.NonPrimitive) {
			source = Parent;
		}
		records = source.Adjustments2;
		values = new double[records.Length + 11];
		flags = new ShapeAdjustState.CellFlags[records.Length + 11];
		// The edge cells carry their own edge flag. Every guide computed from them inherits that
		// flag through the OR on its operands, so a cell's flags record which edges it depends on.
		flags[7] = ShapeAdjustState.CellFlags.Left;
		flags[8] = ShapeAdjustState.CellFlags.Top;
		flags[9] = ShapeAdjustState.CellFlags.Right;
		flags[10] = ShapeAdjustState.CellFlags.Bottom;
		pending = 0;
		for (index = 0; index < 11; index++) {
			flags[index] |= ShapeAdjustState.CellFlags.Resolved;
		}
		// Cells 0 to 10 hold the constant, width, height, the smaller and larger side, the two
		// half sizes, and the left, top, right and bottom edges, with left and top at zero.
		values[0] = 2.16e+07;
		values[1] = width;
		values[2] = height;
		values[3] = width > height ? height : width;
		values[4] = width > height ? width : height;
		values[5] = width / 2f;
		values[6] = height / 2f;
		values[7] = 0d;
		values[8] = 0d;
		values[9] = width;
		values[10] = height;
		// Starting resolved at 10 only forces the first pass.
		resolved = 10;
		// Each pass retries the unresolved records, starting at the lowest index that failed in
		// the previous pass. The loop stops when a pass resolves nothing or nothing is left
		// pending. Cells that never resolve keep the value 0 and no Resolved flag.
		while (resolved > 0 && pending < values.Length) {
			start = pending;
			pending = values.Length;
			resolved = 0;
			for (index = System.Math.Max(start, 11); index < values.Length; index++) {
				AdjustRecord record;
				double first, second, third;
				ShapeAdjustState.CellFlags firstFlags, secondFlags, thirdFlags;
				if ((flags[index] & ShapeAdjustState.CellFlags.Resolved) == ShapeAdjustState.CellFlags.Resolved) {
					continue;
				}
				record = records[index - 11];
				first = this.ResolveGuideValue(values, flags, record.fnl, out firstFlags);
				second = this.ResolveGuideValue(values, flags, record.fnm, out secondFlags);
				third = this.ResolveGuideValue(values, flags, record.fnn, out thirdFlags);
				// A NaN operand means the referenced cell is not resolved yet. The record is
				// skipped, and its index lowers the start of the next pass.
				if (double.IsNaN(first) || double.IsNaN(second) || double.IsNaN(third)) {
					if (index < pending) {
						pending = index;
					}
					continue;
				}
				switch (record.fnk) {
					case ArithmeticOp.MultiplyDivide:
						values[index] = first * second / third;
						break;
					case ArithmeticOp.AddSubtract:
						values[index] = first + second - third;
						break;
					case ArithmeticOp.AddDivide:
						values[index] = (first + second) / third;
						break;
					case ArithmeticOp.IfElse:
						values[index] = first > 0.0 ? second : third;
						break;
					case ArithmeticOp.Absolute:
						values[index] = System.Math.Abs(first);
						break;
					case ArithmeticOp.ArcTan:
						// ArcTan divides by the same factor that Cosine, Sine and Tangent multiply
						// by, so angle cells and trigonometric inputs share one scale.
						values[index] = System.Math.Atan2(second, first) / 2.9088820866572157e-07;
						break;
					case ArithmeticOp.CosArcTan:
						values[index] = first * System.Math.Cos(System.Math.Atan2(third, second));
						break;
					case ArithmeticOp.Cosine:
						values[index] = first * System.Math.Cos(second * 2.9088820866572157e-07);
						break;
					case ArithmeticOp.Maximum:
						values[index] = System.Math.Max(first, second);
						break;
					case ArithmeticOp.Minimum:
						values[index] = System.Math.Min(first, second);
						break;
					case ArithmeticOp.Modulus:
						values[index] = System.Math.Sqrt(first * first + second * second + third * third);
						break;
					case ArithmeticOp.Pin:
						// When first is not greater than second, the result is second capped at
						// third. Otherwise it is first.
						values[index] = first > second ? first : second > third ? third : second;
						break;
					case ArithmeticOp.SinArcTan:
						values[index] = first * System.Math.Sin(System.Math.Atan2(third, second));
						break;
					case ArithmeticOp.Sine:
						values[index] = first * System.Math.Sin(second * 2.9088820866572157e-07);
						break;
					case ArithmeticOp.SquareRoot:
						values[index] = System.Math.Sqrt(first);
						break;
					case ArithmeticOp.Tangent:
						values[index] = first * System.Math.Tan(second * 2.9088820866572157e-07);
						break;
					case ArithmeticOp.Value:
						values[index] = first;
						break;
				}
				flags[index] = firstFlags | secondFlags | thirdFlags | ShapeAdjustState.CellFlags.Resolved;
				resolved++;
			}
		}
	}
	/// <summary>
	/// Decodes a reference into one of three kinds. Values above 27273042316900 select a 1-based
	/// entry of this instance's Adjustments. Values from -27273042329600 up to that bound are
	/// literal numbers. Anything lower indexes a cell: for example, -27273042329600 - 1 - 12 gives
	/// cell 12. An unresolved cell yields NaN, and its flags are reported as None.
	/// </summary>
	private double ResolveGuideValue(double[] values, ShapeAdjustState.CellFlags[] flags, long reference, out ShapeAdjustState.CellFlags source) {
		int index;
		source = ShapeAdjustState.CellFlags.None;
		if (reference > 27273042316900L) {
			return Adjustments[reference - 27273042316900L - 1L].RawValue;
		}
		if (reference >= -27273042329600L) {
			return reference;
		}
		index = (int)(-27273042329600L - reference - 1L);
		if ((flags[index] & ShapeAdjustState.CellFlags.Resolved) != ShapeAdjustState.CellFlags.Resolved) {
			return double.NaN;
		} else {
			source = flags[index];
			return values[index];
		}
	}
	/// <summary>
	/// Builds a new array in which each entry is a new ShapeAdjust constructed from the matching
	/// input entry, in the same order. An empty input gives an empty array.
	/// </summary>
	internal static Spire.Presentation.ShapeAdjust[] CopyAdjustments(Spire.Presentation.ShapeAdjust[] adjustments) {
		Spire.Presentation.ShapeAdjust[] copy;
		int index;
		copy = new Spire.Presentation.ShapeAdjust[adjustments.Length];
		for (index = 0; index < adjustments.Length; index++) {
			copy[index] = new Spire.Presentation.ShapeAdjust(adjustments[index]);
		}
		return copy;
	}
	/// <summary>
	/// Reads guide elements into an adjustment array and fills indexes with a map from each name to
	/// its 1-based slot. A missing list element yields an empty array and an empty map.
	/// </summary>
	internal static Spire.Presentation.ShapeAdjust[] ReadAdjustments(XmlElementNode node, Spire.Presentation.ShapeAdjust[] defaults, out System.Collections.IDictionary indexes) {
		XmlElementNode[] guides;
		Spire.Presentation.ShapeAdjust[] result;
		int count;
		int index;
		string tagName;
		XmlElementNode list;
		XmlElementNode guide;
		string name;
		int stringKey = 9;
		tagName = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
		list = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), tagName);
		indexes = new System.Collections.Hashtable();
		if (list == null) {
			return new Spire.Presentation.ShapeAdjust[0];
		}
		guides = list.dco(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), tagName);
		count = 0;
		// With defaults, the defaults take slots 1 to n and unseen guide names are appended after
		// them. For example, defaults [a, b] and guides [b, c] give a=1, b=2, c=3. Slot 2 starts
		// as a copy of default b and is then replaced by the guide that was read.
		if (defaults != null) {
			for (count = 0; count < defaults.Length; count++) {
				indexes[defaults[count].bzl] = count + 1;
			}
			for (index = 0; index < guides.Length; index++) {
				guide = guides[index];
				name = guide.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				if (!indexes.Contains(name)) {
					indexes[name] = count = count + 1;
				}
			}
			result = new Spire.Presentation.ShapeAdjust[count];
			for (index = 0; index < defaults.Length; index++) {
				result[index] = new Spire.Presentation.ShapeAdjust(defaults[index]);
			}
		} else {
			// Without defaults, slots follow document order. A repeated name is reassigned to the
			// later slot, so its earlier slot is never filled in the loop below.
			result = new Spire.Presentation.ShapeAdjust[guides.Length];
			for (index = 0; index < guides.Length; index++) {
				guide = guides[index];
				name = guide.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				indexes[name] = count = count + 1;
			}
		}
		// Each guide overwrites its mapped slot, so a guide that shares a name with a default
		// replaces that default's copy.
		for (index = 0; index < guides.Length; index++) {
			guide = guides[index];
			name = guide.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
			result[(int)indexes[name] - 1] = new Spire.Presentation.ShapeAdjust(name, guide.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "", Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey)));
		}
		return result;
	}
	/// <summary>
	/// Writes the adjustments back as guide elements. A null or empty array takes the other node
	/// call and returns without writing any guides.
	/// </summary>
	internal static void WriteAdjustments(XmlElementNode node, Spire.Presentation.ShapeAdjust[] adjustments) {
		XmlElementNode list;
		Spire.Presentation.ShapeAdjust adjustment;
		int index;
		string tagName;
		XmlElementNode guide;
		int stringKey = 11;
		tagName = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
		if (adjustments == null || adjustments.Length == 0) {
			node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), tagName);
			return;
		}
		list = node.__nef2d127de37b942baad06145(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), tagName);
		// The list is cleared before it is refilled, so entries from an earlier write do not
		// remain.
		list.RemoveAll();
		for (index = 0; index < adjustments.Length; index++) {
			adjustment = adjustments[index];
			// Entries whose bzs is set are skipped and are not written.
			if (!(adjustment.bzs)) {
				guide = list.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), tagName);
				guide.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "", adjustment.bzl);
				// XmlConvert formats the value with the invariant culture, so the stored text does
				// not depend on the current locale.
				guide.dcl(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "", Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey) + System.Xml.XmlConvert.ToString(adjustment.RawValue));
			}
		}
	}
	/// <summary>
	/// Reads handle elements into ColumnSpec entries and returns null, rather than an empty array,
	/// when the list element is missing. Each entry takes its two position attributes from a child
	/// element, and the handle's local name selects which set of six attributes is read and the
	/// kind flag. guideIndexes and entries are passed unchanged to every ColumnSpec.
	/// </summary>
	internal static ShapeAdjustState.ColumnSpec[] ReadPresetPaths(XmlElementNode node, System.Collections.IDictionary guideIndexes, System.Collections.ArrayList entries) {
		XmlElementNode[] handles;
		ShapeAdjustState.ColumnSpec[] result;
		int index;
		XmlElementNode handle;
		string positionX, positionY, refA, refB, minA, minB, maxA, maxB;
		bool primaryKind;
		string tagName;
		XmlElementNode list, position;
		int stringKey = 19;
		tagName = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
		list = node.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), tagName);
		if (list == null) {
			return null;
		}
		handles = list.dcl(PathTagNames, tagName);
		result = new ShapeAdjustState.ColumnSpec[handles.Length];
		for (index = 0; index < handles.Length; index++) {
			handle = handles[index];
			position = handle.dck(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), tagName);
			positionX = position.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
			positionY = position.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
			if (!(handle.LocalName == Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey))) {
				primaryKind = true;
				refA = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				refB = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				minA = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				minB = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				maxA = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				maxB = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
			} else {
				primaryKind = false;
				refA = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				refB = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				minA = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				minB = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				maxA = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
				maxB = handle.GetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), "");
			}
			// The reference, minimum and maximum values are grouped by axis: the three A values
			// come first, then the three B values, then the position pair.
			result[index] = new ShapeAdjustState.ColumnSpec(primaryKind, refA, minA, maxA, refB, minB, maxB, positionX, positionY, guideIndexes, entries);
		}
		return result;
	}
}
