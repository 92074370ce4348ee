/*
 * Curved-line preset geometry: one adjust value sets how far a quadratic curve bows down from the
 * top edge, and a second figure draws a straight line along the bottom edge. ApplyOutline supplies
 * the default adjust value, DuplicateShape carries the current one to a new instance, and
 * BuildPath turns it into the path.
 */
namespace Spire.Presentation
{
	internal class PathShape : Spire.Presentation.ShapeBase
	{
		private const string AdjustName = "adj";

		public override Spire.Presentation.GeometryShapeType GetShapeKind()
		{
			return Spire.Presentation.GeometryShapeType.CurvedLine;
		}

		/// <summary>
		/// Only this one adjust value is set on the new shape.
		/// </summary>
		public override Spire.Presentation.ShapeNode3 DuplicateShape()
		{
			Spire.Presentation.PathShape x = new Spire.Presentation.PathShape();
			int a = 3;
			x.AdjustValues().Set(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", a), this.AdjustValues().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", a)));
			return x;
		}

		public PathShape()
		{
		}

		internal override Spire.Presentation.GeometryPath BuildPath()
		{
			int a = 9;
			double x = Spire.Presentation.GeometryMath2.Pin(0.0, this.AdjustValues().Get(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", a)), 93750.0);
			double y = Spire.Presentation.GeometryMath2.MultiplyDivide(x, this.Settings().Size().Height(), 100000.0);
			double num = Spire.Presentation.GeometryMath2.AddSubtract(0.0, y, 0.0);
			double num2 = Spire.Presentation.GeometryMath2.AddSubtract(num, y, 0.0);
			Spire.Presentation.GeometryPath path = new Spire.Presentation.GeometryPath(this.Settings().Size().Width(), this.Settings().Size().Height(), Spire.Presentation.PathFillMode.Normal, false, true);
			path.StartFigure();
			path.MoveTo(0.0, 0.0);
			// The control point lies at twice y in the middle, so the curve from (0,0) to
			// (width,0) reaches depth y at its midpoint, because a quadratic Bézier passes through
			// half its control point's offset there.
			path.QuadraticTo(new Spire.Presentation.Point2D(this.Settings().Size().Width() / 2.0, num2), new Spire.Presentation.Point2D(this.Settings().Size().Width(), 0.0));
			// Starting a new figure keeps the bottom line unjoined from the curve.
			path.StartFigure();
			path.MoveTo(0.0, this.Settings().Size().Height());
			path.LineTo(this.Settings().Size().Width(), this.Settings().Size().Height());
			return path;
		}

		protected override void ApplyOutline(Spire.Presentation.GeometryMath2.GuideCollection A_0)
		{
			int a = 14;
			// Default adjust value of 50000, which BuildPath reads as half the height.
			A_0.Set(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", a), 50000.0);
		}
	}
}
