/*
 * Turns a shape's geometry definition into drawable paths and bounds, and reads and writes
 * adjustment values and path definitions as markup. BuildGeometry and GetBounds each pick
 * BaseGeometry when ShapeKind is not NotPrimitive. They then call EvaluateGuides with width and
 * height multiplied by 12700. Its value and flag arrays go to ChildShape.CreatePath or
 * ResolveValue. EvaluateGuides fills built-in slots, then resolves formula slots over repeated
 * passes, using ResolveGuideValue to fetch arguments. The static readers and writer pass
 * ShapeAdjust arrays to and from markup elements.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

internal partial class ShapeGeometry2
{
	/// <summary>
	/// Returns one ShapeElement per child path for the box left A_1, top A_2, width A_3, height
	/// A_4. Every coordinate is multiplied by 12700 before path creation, so guides and paths share
	/// one scaled unit.
	/// </summary>
	internal Spire.Presentation.ShapeElement[] BuildGeometry(Spire.Presentation.Shape A_0, float A_1, float A_2, float A_3, float A_4)
	{
		Spire.Presentation.ShapeElement[] shapeElements = null;
		ShapeGeometry2 sprBase = this;
		// Any kind other than NotPrimitive takes its definition from BaseGeometry; a null there
		// means there is no definition.
		if (this.ShapeKind != Spire.Presentation.ShapeType.NotPrimitive)
		{
			sprBase = this.BaseGeometry;
		}
		if (sprBase == null)
		{
			// With no definition, the fallback is the box outline crossed by both diagonals, each
			// started as its own figure so it is not joined to the outline; e.g. box 0,0,10,5 adds
			// lines (0,0)-(10,5) and (0,5)-(10,0).
			GraphicsPath graphicsPath1 = new GraphicsPath();
			graphicsPath1.AddRectangle(new RectangleF(A_1, A_2, A_3, A_4));
			graphicsPath1.StartFigure();
			graphicsPath1.AddLine(A_1, A_2, A_1 + A_3, A_2 + A_4);
			graphicsPath1.StartFigure();
			graphicsPath1.AddLine(A_1, A_2 + A_4, A_1 + A_3, A_2);
			shapeElements = new Spire.Presentation.ShapeElement[] { new Spire.Presentation.ShapeElement(A_0, graphicsPath1, ShapeElementRole.Main, false, Spire.Presentation.ShapeElementFillSource.Shape, null, Spire.Presentation.ShapeElementStrokeSource.Shape, null) };
			return shapeElements;
		}
		ChildShape[] childShapes = sprBase.Dimensions;
		shapeElements = new Spire.Presentation.ShapeElement[childShapes.Length];
		AdjustmentValue[] adjustmentFlags = null;
		double[] numArray = null;
		// Guides are evaluated once and shared by every child path in the loop.
		this.EvaluateGuides(A_3 * 12700f, A_4 * 12700f, out adjustmentFlags, out numArray);
		for (int i = 0; i < childShapes.Length; i++)
		{
			bool flag = false;
			GraphicsPath graphicsPath = childShapes[i].CreatePath(this, numArray, adjustmentFlags, A_1 * 12700f, A_2 * 12700f, A_3 * 12700f, A_4 * 12700f, out flag);
			// Role stays at the enum default, extrusion is the inverse of NoExtrusion, fill source
			// is mapped from FillMode through CodecTable, and a false Stroke gives NoStroke.
			shapeElements[i] = new Spire.Presentation.ShapeElement(A_0, graphicsPath, default(ShapeElementRole), !childShapes[i].NoExtrusion, (Spire.Presentation.ShapeElementFillSource)ShapeGeometry2.CodecTable.Map(childShapes[i].FillMode), null, (childShapes[i].Stroke ? Spire.Presentation.ShapeElementStrokeSource.Shape : Spire.Presentation.ShapeElementStrokeSource.NoStroke), null);
			// CreatePath reports through flag whether the path is open.
			shapeElements[i].IsOpen = flag;
		}
		return shapeElements;
	}

	/// <summary>
	/// Spans from the first Connectors point to the first EndHandles point when those lists exist,
	/// otherwise the given box edges. Each point is resolved in scaled units, offset by the scaled
	/// origin and divided back; e.g. A_1 = 2 and resolved X = 25400 give left = (25400 + 25400) /
	/// 12700 = 4.
	/// </summary>
	internal System.Drawing.RectangleF GetBounds(Spire.Presentation.Shape A_0, float A_1, float A_2, float A_3, float A_4)
	{
		ShapeGeometry2 sprBase = this;
		if (this.ShapeKind != Spire.Presentation.ShapeType.NotPrimitive)
		{
			sprBase = this.BaseGeometry;
		}
		if (sprBase == null)
		{
			return new System.Drawing.RectangleF(A_1, A_2, A_3, A_4);
		}
		double[] numArray = null;
		AdjustmentValue[] adjustmentFlags = null;
		this.EvaluateGuides(A_3 * 12700f, A_4 * 12700f, out adjustmentFlags, out numArray);
		float left = A_1;
		float right = A_1 + A_3;
		float top = A_2;
		float bottom = A_2 + A_4;
		if (sprBase.Connectors != null)
		{
			left = (sprBase.ResolveValue(numArray, adjustmentFlags, sprBase.Connectors[0].X) + A_1 * 12700f) / 12700f;
			top = (sprBase.ResolveValue(numArray, adjustmentFlags, sprBase.Connectors[0].Y) + A_2 * 12700f) / 12700f;
		}
		if (sprBase.EndHandles != null)
		{
			right = (sprBase.ResolveValue(numArray, adjustmentFlags, sprBase.EndHandles[0].X) + A_1 * 12700f) / 12700f;
			bottom = (sprBase.ResolveValue(numArray, adjustmentFlags, sprBase.EndHandles[0].Y) + A_2 * 12700f) / 12700f;
		}
		// Width or height comes out negative if the end point resolves left of or above the start
		// point.
		return new System.Drawing.RectangleF(left, top, right - left, bottom - top);
	}

	/// <summary>
	/// Fills A_3 with guide values and A_2 with matching flags. Slots 0–10 are built-ins from width
	/// A_0 and height A_1, and slot 11 + k holds the k-th formula of Attributes.
	/// </summary>
	internal void EvaluateGuides(float A_0, float A_1, out AdjustmentValue[] A_2, out double[] A_3)
	{
		const double angleUnit = 2.9088820866572157E-07;
		const byte resolvedFlag = 16;
		ShapeGeometry2 sprBase = this;
		if (this.ShapeKind != Spire.Presentation.ShapeType.NotPrimitive)
		{
			sprBase = this.BaseGeometry;
		}
		FormulaTerm[] list = sprBase.Attributes;
		A_3 = new double[list.Length + 11];
		A_2 = new AdjustmentValue[list.Length + 11];
		A_2[7] = AdjustmentValue.Left;
		A_2[8] = AdjustmentValue.Top;
		A_2[9] = AdjustmentValue.Right;
		A_2[10] = AdjustmentValue.Bottom;
		int firstPending = 0;
		for (int i = 0; i < 11; i++)
		{
			// Marking the built-ins resolved lets ResolveGuideValue return them; slots 7–10 also
			// keep their edge flag.
			A_2[i] = (AdjustmentValue)((byte)A_2[i] | resolvedFlag);
		}
		A_3[0] = 21600000.0;
		A_3[1] = A_0;
		A_3[2] = A_1;
		// Slots 3 and 4 hold the smaller and larger side; e.g. 100 by 40 gives 40 and 100, with
		// halves 50 and 20 in slots 5 and 6.
		A_3[3] = (A_0 > A_1 ? A_1 : A_0);
		A_3[4] = (A_0 > A_1 ? A_0 : A_1);
		A_3[5] = A_0 / 2f;
		A_3[6] = A_1 / 2f;
		A_3[7] = 0;
		A_3[8] = 0;
		A_3[9] = A_0;
		A_3[10] = A_1;
		// The starting count only forces a first pass. A pass repeats only if the previous one
		// resolved something and left a formula pending. firstPending lets it skip slots before
		// the first formula that lacked an input. Formulas that use later guides thus resolve over
		// several passes, and one whose inputs never resolve keeps value 0.
		int resolvedCount = 10;
		while (resolvedCount > 0 && firstPending < A_3.Length)
		{
			int start = firstPending;
			firstPending = A_3.Length;
			resolvedCount = 0;
			for (int i = System.Math.Max(start, 11); i < A_3.Length; i++)
			{
				if (((byte)A_2[i] & resolvedFlag) == resolvedFlag)
				{
					continue;
				}
				FormulaTerm formula = list[i - 11];
				AdjustmentValue flags1;
				AdjustmentValue flags2;
				AdjustmentValue flags3;
				double num2 = this.ResolveGuideValue(A_3, A_2, formula.Arg1, out flags1);
				double num3 = this.ResolveGuideValue(A_3, A_2, formula.Arg2, out flags2);
				double num4 = this.ResolveGuideValue(A_3, A_2, formula.Arg3, out flags3);
				// A NaN argument marks an unresolved input, so the slot waits for a later pass.
				if (double.IsNaN(num2) || double.IsNaN(num3) || double.IsNaN(num4))
				{
					if (i < firstPending)
					{
						firstPending = i;
					}
					continue;
				}
				switch (formula.Operation)
				{
					case global::ShapeKind.MultiplyDivide:
					{
						A_3[i] = num2 * num3 / num4;
						break;
					}
					case global::ShapeKind.AddSubtract:
					{
						A_3[i] = num2 + num3 - num4;
						break;
					}
					case global::ShapeKind.AddDivide:
					{
						A_3[i] = (num2 + num3) / num4;
						break;
					}
					case global::ShapeKind.IfElse:
					{
						A_3[i] = (num2 > 0 ? num3 : num4);
						break;
					}
					case global::ShapeKind.Abs:
					{
						A_3[i] = System.Math.Abs(num2);
						break;
					}
					case global::ShapeKind.ArcTan:
					{
						// Radians are divided by angleUnit to give guide angle units; Cos, Sin and
						// Tan multiply their angle argument by it to get radians.
						A_3[i] = System.Math.Atan2(num3, num2) / angleUnit;
						break;
					}
					case global::ShapeKind.CosArcTan:
					{
						A_3[i] = num2 * System.Math.Cos(System.Math.Atan2(num4, num3));
						break;
					}
					case global::ShapeKind.Cos:
					{
						A_3[i] = num2 * System.Math.Cos(num3 * angleUnit);
						break;
					}
					case global::ShapeKind.Max:
					{
						A_3[i] = System.Math.Max(num2, num3);
						break;
					}
					case global::ShapeKind.Min:
					{
						A_3[i] = System.Math.Min(num2, num3);
						break;
					}
					case global::ShapeKind.Mod:
					{
						// Gives the length of the three-argument vector; e.g. 3, 4, 0 yields 5.
						A_3[i] = System.Math.Sqrt(num2 * num2 + num3 * num3 + num4 * num4);
						break;
					}
					case global::ShapeKind.Pin:
					{
						// Traces: 5, 2, 8 gives 5 since 5 > 2; 1, 2, 8 gives 2; 1, 9, 8 gives 8.
						A_3[i] = (num2 > num3 ? num2 : (num3 > num4 ? num4 : num3));
						break;
					}
					case global::ShapeKind.SinArcTan:
					{
						A_3[i] = num2 * System.Math.Sin(System.Math.Atan2(num4, num3));
						break;
					}
					case global::ShapeKind.Sin:
					{
						A_3[i] = num2 * System.Math.Sin(num3 * angleUnit);
						break;
					}
					case global::ShapeKind.Sqrt:
					{
						A_3[i] = System.Math.Sqrt(num2);
						break;
					}
					case global::ShapeKind.Tan:
					{
						A_3[i] = num2 * System.Math.Tan(num3 * angleUnit);
						break;
					}
					case global::ShapeKind.Value:
					{
						A_3[i] = num2;
						break;
					}
				}
				// A resolved slot takes the flags of all its arguments, so edge flags carry
				// through dependent formulas. An operation outside the switch leaves the slot at 0
				// but still marks it resolved.
				A_2[i] = (AdjustmentValue)((byte)flags1 | (byte)flags2 | (byte)flags3 | resolvedFlag);
				resolvedCount++;
			}
		}
	}

	/// <summary>
	/// Values above the upper threshold index Adjustments, with threshold + 1 giving index 0.
	/// Values from the negative threshold upward are literals. Values below it name a guide slot,
	/// where one below the threshold gives slot 0.
	/// </summary>
	private double ResolveGuideValue(double[] A_0, AdjustmentValue[] A_1, long A_2, out AdjustmentValue A_3)
	{
		A_3 = AdjustmentValue.None;
		if (A_2 > 27273042316900L)
		{
			return this.Adjustments[A_2 - 27273042316900L - 1L].RawValue;
		}
		if (A_2 >= -27273042329600L)
		{
			return A_2;
		}
		int index = (int)(-27273042329600L - A_2 - 1L);
		// An unresolved slot gives NaN with no flags, which EvaluateGuides treats as pending.
		if (((byte)A_1[index] & 16) != 16)
		{
			return double.NaN;
		}
		A_3 = A_1[index];
		return A_0[index];
	}

	/// <summary>
	/// Copies each adjustment through the ShapeAdjust copy constructor into a new array of the same
	/// length.
	/// </summary>
	internal static Spire.Presentation.ShapeAdjust[] CloneAdjustments(Spire.Presentation.ShapeAdjust[] A_0)
	{
		Spire.Presentation.ShapeAdjust[] shapeAdjustArray = new Spire.Presentation.ShapeAdjust[A_0.Length];
		for (int i = 0; i < A_0.Length; i++)
		{
			shapeAdjustArray[i] = new Spire.Presentation.ShapeAdjust(A_0[i]);
		}
		return shapeAdjustArray;
	}

	/// <summary>
	/// Reads gd children of avLst and fills A_2 with each name's one-based position. With defaults
	/// A_1, those keep positions 1..n and new names follow; without them, positions follow document
	/// order. No avLst gives an empty array and map.
	/// </summary>
	internal static Spire.Presentation.ShapeAdjust[] ReadAdjustments(MarkupElement A_0, Spire.Presentation.ShapeAdjust[] A_1, out IDictionary A_2)
	{
		string ns = GradientStopDataCollection.DecodeString("", 13);
		MarkupElement avalue = A_0.SelectChild("avLst", ns);
		A_2 = new Hashtable();
		if (avalue == null)
		{
			return new Spire.Presentation.ShapeAdjust[0];
		}
		MarkupElement[] zArray = avalue.SelectChildren("gd", ns);
		int num = 0;
		Spire.Presentation.ShapeAdjust[] shapeAdjustArray = null;
		if (A_1 != null)
		{
			for (num = 0; num < A_1.Length; num++)
			{
				// E.g. defaults adj1, adj2 map to 1 and 2; markup listing adj2 and adj3 adds adj3
				// as 3, for an array of 3.
				A_2[A_1[num].AdjustName] = num + 1;
			}
			foreach (MarkupElement element in zArray)
			{
				string attribute = element.GetAttribute("name", "");
				if (!A_2.Contains(attribute))
				{
					A_2[attribute] = ++num;
				}
			}
			shapeAdjustArray = new Spire.Presentation.ShapeAdjust[num];
			// Defaults are copied first so markup entries replace only the positions they name.
			for (int i = 0; i < A_1.Length; i++)
			{
				shapeAdjustArray[i] = new Spire.Presentation.ShapeAdjust(A_1[i]);
			}
		}
		else
		{
			shapeAdjustArray = new Spire.Presentation.ShapeAdjust[zArray.Length];
			foreach (MarkupElement element in zArray)
			{
				string attribute = element.GetAttribute("name", "");
				// A repeated name keeps the later position, while the array is sized by element
				// count, so the earlier slot stays null.
				A_2[attribute] = ++num;
			}
		}
		for (int j = 0; j < zArray.Length; j++)
		{
			MarkupElement element = zArray[j];
			string attribute1 = element.GetAttribute("name", "");
			shapeAdjustArray[(int)A_2[attribute1] - 1] = new Spire.Presentation.ShapeAdjust(attribute1, element.ReadFormulaValue("fmla", "", "val"));
		}
		return shapeAdjustArray;
	}

	/// <summary>
	/// A null or empty array removes avLst. Otherwise avLst is cleared and only non-default
	/// adjustments are written, with fmla set to "val" plus the value formatted by XmlConvert. If
	/// all are default, an empty avLst remains.
	/// </summary>
	internal static void WriteAdjustments(MarkupElement A_0, Spire.Presentation.ShapeAdjust[] A_1)
	{
		string ns = GradientStopDataCollection.DecodeString("", 5);
		if (A_1 == null || A_1.Length == 0)
		{
			A_0.RemoveChildElement("avLst", ns);
		}
		else
		{
			MarkupElement avalue = A_0.GetOrCreateChild("avLst", ns);
			avalue.RemoveAll();
			Spire.Presentation.ShapeAdjust[] shapeAdjustArray = A_1;
			for (int i = 0; i < shapeAdjustArray.Length; i++)
			{
				Spire.Presentation.ShapeAdjust shapeAdjust = shapeAdjustArray[i];
				if (!shapeAdjust.IsDefault)
				{
					MarkupElement element = avalue.AppendChildElement("gd", ns);
					element.WriteAttribute("name", "", shapeAdjust.AdjustName);
					element.WriteAttribute("fmla", "", string.Concat("val", XmlConvert.ToString(shapeAdjust.RawValue)));
				}
			}
		}
	}

	/// <summary>
	/// Returns null without the container child, else one FillStyle per child named in Labels, in
	/// document order. Both branches read the same six attributes; only moveTo sets isNotMove to
	/// false. Two more attributes come from each element's own child, and A_1 and A_2 pass
	/// unchanged to every FillStyle.
	/// </summary>
	internal static FillStyle[] ReadShapeDefinitions(MarkupElement A_0, IDictionary A_1, ArrayList A_2)
	{
		string ns = GradientStopDataCollection.DecodeString("", 13);
		MarkupElement container = A_0.SelectChild(GradientStopDataCollection.DecodeString("", 13), ns);
		if (container == null)
		{
			return null;
		}
		MarkupElement[] zArray = container.SelectChildrenByNames(ShapeGeometry2.Labels, ns);
		FillStyle[] iiArray = new FillStyle[zArray.Length];
		for (int i = 0; i < zArray.Length; i++)
		{
			MarkupElement element = zArray[i];
			MarkupElement child = element.SelectChild(GradientStopDataCollection.DecodeString("", 13), ns);
			string attribute6 = child.GetAttribute(GradientStopDataCollection.DecodeString("", 13), "");
			string attribute7 = child.GetAttribute("cmd", "");
			bool isNotMove;
			string attribute;
			string attribute1;
			string attribute2;
			string attribute3;
			string attribute4;
			string attribute5;
			if (element.LocalName == "moveTo")
			{
				isNotMove = false;
				attribute = element.GetAttribute("x", "");
				attribute3 = element.GetAttribute("charWidthAdjust", "");
				attribute1 = element.GetAttribute("y", "");
				attribute4 = element.GetAttribute("path", "");
				attribute2 = element.GetAttribute("charAt", "");
				attribute5 = element.GetAttribute("angleRange", "");
			}
			else
			{
				isNotMove = true;
				attribute = element.GetAttribute("x", "");
				attribute3 = element.GetAttribute("charWidthAdjust", "");
				attribute1 = element.GetAttribute("y", "");
				attribute4 = element.GetAttribute("path", "");
				attribute2 = element.GetAttribute("charAt", "");
				attribute5 = element.GetAttribute("angleRange", "");
			}
			iiArray[i] = new FillStyle(isNotMove, attribute, attribute1, attribute2, attribute3, attribute4, attribute5, attribute6, attribute7, A_1, A_2);
		}
		return iiArray;
	}
}
