/*
 * Builds a 12-point outline from three adjustments read in a chain. The first is bounded by 0 and
 * 50000, the secondLimit derived from it bounds the second, and the thirdLimit derived from
 * secondLimit bounds the third. All offsets scale the smaller extent. SetAdjustments seeds every
 * key with 25000, and the GuideSet uses textLeft, stemTop, right and stemBottom.
 */
using System;
using Spire.Presentation.Collections;

internal class TripleAdjustShapeGeometry : ShapeBase3
{
	private const string Adjustment1Name = "adj1";

	private const string Adjustment2Name = "adj2";

	private const string Adjustment3Name = "adj3";

	[System.Runtime.CompilerServices.SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.з;
	}

	public TripleAdjustShapeGeometry(sprᵪ owner)
		: base(owner)
	{
	}

	public override PathBuilder2 BuildGeometry()
	{
		int index = 13;
		// These reads must keep this order, because secondLimit needs firstAdjustment and
		// thirdLimit needs secondLimit.
		double firstAdjustment = GeometryMath2.ᜇ(0.0, ᜆ().ᜀ(TextLineFormatCollection.b("\u0002\u0003", index)), 50000.0);
		double secondLimit = GeometryMath2.ᜆ(firstAdjustment, 2.0, 1.0);
		double secondAdjustment = GeometryMath2.ᜇ(0.0, ᜆ().ᜀ(TextLineFormatCollection.b("\u0002\u0003", index)), secondLimit);
		double thirdLimit = GeometryMath2.ᜅ(100000.0, 0.0, secondLimit);
		double thirdAdjustment = GeometryMath2.ᜇ(0.0, ᜆ().ᜀ(TextLineFormatCollection.b("\u0002\u0003", index)), thirdLimit);
		// inset, halfOffset, offset and stemHalf all start from Math.Min of the extents. With
		// extents 300 and 200, each uses 200, with divisors of 100000, 50000, 100000 and 200000.
		double inset = GeometryMath2.ᜆ(Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), thirdAdjustment, 100000.0);
		double halfOffset = GeometryMath2.ᜆ(Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), firstAdjustment, 50000.0);
		double halfRight = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, halfOffset);
		double halfBottom = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ(), 0.0, halfOffset);
		double offset = GeometryMath2.ᜆ(Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), firstAdjustment, 100000.0);
		double right = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜃ(), 0.0, offset);
		double bottom = GeometryMath2.ᜅ(ᜅ().ᜂ().ᜀ(), 0.0, offset);
		double stemHalf = GeometryMath2.ᜆ(Math.Min(ᜅ().ᜂ().ᜀ(), ᜅ().ᜂ().ᜃ()), secondAdjustment, 200000.0);
		// stemLeft and stemRight pair around right, and stemTop and stemBottom pair around bottom,
		// by swapping the last two arguments to ᜅ.
		double stemLeft = GeometryMath2.ᜅ(right, 0.0, stemHalf);
		double stemRight = GeometryMath2.ᜅ(right, stemHalf, 0.0);
		double stemTop = GeometryMath2.ᜅ(bottom, 0.0, stemHalf);
		double stemBottom = GeometryMath2.ᜅ(bottom, stemHalf, 0.0);
		double textLeft = GeometryMath2.ᜆ(stemHalf, inset, offset);
		GeometryMath2.ᜄ(inset, stemRight, 2.0);
		GeometryMath2.ᜄ(inset, stemBottom, 2.0);
		PathBuilder2 path = new PathBuilder2(ᜅ());
		path.ᜀ(ᜅ().ᜂ().ᜃ(), ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, true);
		// The path starts at (0, bottom), reaches (right, 0) and (ᜃ(), inset), then returns
		// through stemRight and stemBottom to (inset, ᜀ()) before ᜄ().
		path.ᜀ(0.0, bottom);
		path.ᜁ(inset, halfBottom);
		path.ᜁ(inset, stemTop);
		path.ᜁ(stemLeft, stemTop);
		path.ᜁ(stemLeft, inset);
		path.ᜁ(halfRight, inset);
		path.ᜁ(right, 0.0);
		path.ᜁ(ᜅ().ᜂ().ᜃ(), inset);
		path.ᜁ(stemRight, inset);
		path.ᜁ(stemRight, stemBottom);
		path.ᜁ(inset, stemBottom);
		path.ᜁ(inset, ᜅ().ᜂ().ᜀ());
		path.ᜄ();
		path.ᜀ(new GuideSet(textLeft, stemTop, right, stemBottom));
		return path;
	}

	protected override void SetAdjustments(GeometryMath2.GuideCollection guides)
	{
		int index = 5;
		// Three keys are built with the same index, each seeded with 25000.
		guides.ᜀ(TextLineFormatCollection.b("\u0002\u0003", index), 25000.0);
		guides.ᜀ(TextLineFormatCollection.b("\u0001\u0003", index), 25000.0);
		guides.ᜀ(TextLineFormatCollection.b(string.Empty, index), 25000.0);
	}
}
