/*
 * Builds preset kind PresetShapeType.ឤ as four sub-paths. The first is the box from (0,0) to (ᜃ,
 * ᜀ) plus a triangle, the next two are the triangle alone under other sprẊ modes and point orders,
 * and the last is the box alone. The triangle's size follows from the smaller extent, and the
 * GuideSet covers the whole box.
 */
using System;
using System.Runtime.CompilerServices;

internal class ForwardButtonShape : ShapeBase3
{
	public ForwardButtonShape(sprᵪ owner) : base(owner)
	{
	}

	[SpecialName]
	public override PresetShapeType Kind()
	{
		return PresetShapeType.ឤ;
	}

	public override PathBuilder2 BuildShape()
	{
		// Math.Min picks the smaller extent, so for ᜀ = 800 and ᜃ = 400 it is 400 that reaches ᜆ
		// together with 3 and 8.
		double triangleSize = GeometryMath2.ᜆ(System.Math.Min(this.ᜅ().ᜂ().ᜀ(), this.ᜅ().ᜂ().ᜃ()), 3.0, 8.0);
		double triangleTop = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, 0.0, triangleSize);
		double triangleBottom = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜀ() / 2.0, triangleSize, 0.0);
		double triangleLeft = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, 0.0, triangleSize);
		double triangleRight = GeometryMath2.ᜅ(this.ᜅ().ᜂ().ᜃ() / 2.0, triangleSize, 0.0);
		PathBuilder2 path = new PathBuilder2(this.ᜅ());
		path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜀ, false, false);
		path.ᜀ(0.0, 0.0);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ(), 0.0);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ());
		path.ᜁ(0.0, this.ᜅ().ᜂ().ᜀ());
		path.ᜄ();
		path.ᜀ(triangleRight, this.ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜁ(triangleLeft, triangleTop);
		path.ᜁ(triangleLeft, triangleBottom);
		path.ᜄ();
		path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜁ, false, false);
		path.ᜀ(triangleRight, this.ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜁ(triangleLeft, triangleTop);
		path.ᜁ(triangleLeft, triangleBottom);
		path.ᜄ();
		path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		// This copy lists triangleBottom before triangleTop, the reverse of the two earlier
		// triangles.
		path.ᜀ(triangleRight, this.ᜅ().ᜂ().ᜀ() / 2.0);
		path.ᜁ(triangleLeft, triangleBottom);
		path.ᜁ(triangleLeft, triangleTop);
		path.ᜄ();
		path.ᜀ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ(), sprẊ.ᜅ, false, true);
		path.ᜀ(0.0, 0.0);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ(), 0.0);
		path.ᜁ(this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ());
		path.ᜁ(0.0, this.ᜅ().ᜂ().ᜀ());
		path.ᜄ();
		path.ᜀ(new GuideSet(0.0, 0.0, this.ᜅ().ᜂ().ᜃ(), this.ᜅ().ᜂ().ᜀ()));
		return path;
	}

	/// <summary>
	/// There are no adjust defaults, because every coordinate follows from the extents.
	/// </summary>
	protected override void WriteGuides(GeometryMath2.GuideCollection guides)
	{
	}
}
