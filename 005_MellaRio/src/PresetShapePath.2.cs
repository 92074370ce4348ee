/*
 * Draws a rounded-rectangle callout whose pointer is placed by two adjust values, then lays out
 * and paints its text to match. GetPath and ComputeTextRect each read the adjust values keyed 327
 * and 328 from ShapeHost.atkf.afrr and scale them by width or height over 21600. Both pass the
 * results to GetPointerAngle, whose angle picks one of eight sectors around the box. In GetPath
 * the sector fixes which edge carries the pointer and whether the box is shifted away from the
 * tip; AddRoundedOutline traces the corners clockwise and AddPointer splices the pointer in.
 * ComputeTextRect repeats the same sector choice, so the text box shifts the same way the outline
 * does.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

internal class PresetShapePath : ShapeBase2 
    {

		#region ctor

        /// <summary>
        /// Initializes a new instance of the rounded rectangle callout class.
        /// </summary>
        internal PresetShapePath(RenderContext path, float x, float y, ShapeStyle2 sh)
            : base(path, x, y, sh)
        {
        }
        #endregion

        #region overrides

        /// <summary>
        /// Gets the outline of the callout.
        /// </summary>
        internal override GraphicsPath GetPath(RectangleF rect)
        {
			GraphicsPath path = new GraphicsPath();
			float adjW = 0, adjH = 0;

			//arc in connection with 2 lines
			PointF[] pts1 = new PointF[7];

			// Side of the corner square, 30% of the shorter side; for a 100×50 rect m is 15,
			// giving arcs of radius 7.5.
			var m = Math.Min(rect.Width, rect.Height) * 2 * 0.15f;

			// Used when no adjust value overrides them; with 21600 as full size, 1111 scales to
			// about 5.1% of the width and 26041 to about 120.6% of the height, which puts the tip
			// below the box near its left edge.
			float rawW = 1111, rawH = 26041;
			ArrayList adjustValues = ShapeHost.atkf.afrr;
			if (adjustValues.Count > 0)
			{
				foreach (AdjustValue2 value in adjustValues)
				{
					if (value.xdo() == 327)  // adj width will be the width of the shape
						rawW = Convert.ToSingle(value.xdn());
					if (value.xdo() == 328)
						rawH = Convert.ToSingle(value.xdn());
				}

				// Offsets are kept as magnitudes; the signs of rawW and rawH are checked
				// separately later to tell which side of the box the tip lies on.
				adjW = Math.Abs(rect.Width * (rawW / 21600));
				adjH = Math.Abs(rect.Height * (rawH / 21600));

				// A tip with both raw values positive that lies inside the box gets no pointer:
				// null points and index -1 make AddRoundedOutline add only the four arcs. The
				// empty-list branch does not run this check.
				if (rawW > 0 && rawH > 0 && adjW <= rect.Width && adjH <= rect.Height)
				{
					AddRoundedOutline(path, rect, m, 0, 0, null, -1);
					path.CloseFigure();
					return path;
				}
			}
			else
			{
				adjW = rect.Width * Math.Abs(rawW / 21600);
				adjH = rect.Height * Math.Abs(rawH / 21600);
			}

			// For 100×50 this is about 63.4°, so the sector limits below fall near 26.6, 90,
			// 153.4, 180, 206.6, 270 and 333.4 degrees; 90 - diagonal is the bottom-right corner's
			// angle from the centre.
			float diagonal = ToDegrees(Math.Atan(rect.Width / rect.Height));
			float angle = GetPointerAngle(rect.Width, rect.Height, adjW, adjH, rawW, rawH);

			// Angles grow clockwise on screen from the right, because y points down. Each branch
			// puts the pointer on the edge, and the half of it, that the tip faces. Base points
			// are listed in drawing order, and the last argument names the corner arc that comes
			// before that edge (1 right, 2 bottom, 3 left, 0 top).
			if (angle > 0 && angle < 90 - diagonal)
			{
				pts1[0] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.58f);
				pts1[1] = new PointF(rect.X + adjW, rect.Y + adjH);
				pts1[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.83f);
				AddRoundedOutline(path, rect, m, 0, 0, pts1, 1);
			}
			else if (angle > 90 - diagonal && angle < 90)
			{
				pts1[0] = new PointF(rect.X + rect.Width * 0.83f, rect.Y + rect.Height);
				pts1[1] = new PointF(rect.X + adjW, rect.Y + adjH);
				pts1[2] = new PointF(rect.X + rect.Width * 0.58f, rect.Y + rect.Height);
				AddRoundedOutline(path, rect, m, 0, 0, pts1, 2);
			}
			else if (angle > 90 && angle < 90 + diagonal)
			{
				// A negative rawW puts the tip left of the shape: the box is shifted right by adjW
				// and the tip is drawn at rect.X.
				if (rawW < 0)
				{
					pts1[0] = new PointF(adjW + 0.42f * rect.Width + rect.X, rect.Height + rect.Y);
					pts1[1] = new PointF(rect.X, adjH + rect.Y);
					pts1[2] = new PointF(adjW + 0.17f * rect.Width + rect.X, rect.Height + rect.Y);
					AddRoundedOutline(path, rect, m, adjW, 0, pts1, 2);
				}
				else
				{
					// With the defaults and a 100×50 rect, adjW≈5.14 and adjH≈60.28, and the angle
					// is about 141.8°. That lands here: the base sits at x 42 and 17 on the bottom
					// edge, and the tip at (5.14, 60.28).
					pts1[0] = new PointF(0.42f * rect.Width + rect.X, rect.Height + rect.Y);
					pts1[1] = new PointF(rect.X + adjW, adjH + rect.Y);
					pts1[2] = new PointF(0.17f * rect.Width + rect.X, rect.Height + rect.Y);
					AddRoundedOutline(path, rect, m, 0, 0, pts1, 2);
				}
			}
			else if (angle > 90 + diagonal && angle < 180)
			{
				pts1[0] = new PointF(adjW + rect.X, rect.Height * 0.83f + rect.Y);
				pts1[1] = new PointF(rect.X, adjH + rect.Y);
				pts1[2] = new PointF(adjW + rect.X, rect.Height * 0.58f + rect.Y);
				AddRoundedOutline(path, rect, m, adjW, 0, pts1, 3);
			}
			else if (angle > 180 && angle < 180 + (90 - diagonal))
			{
				// A negative rawH puts the tip above as well, so the box also moves down by adjH
				// and the tip sits at the rect's top-left.
				if (rawH < 0)
				{
					pts1[0] = new PointF(adjW + rect.X, rect.Height * 0.42f + adjH + rect.Y);
					pts1[1] = new PointF(rect.X, rect.Y);
					pts1[2] = new PointF(adjW + rect.X, rect.Height * 0.17f + adjH + rect.Y);
					AddRoundedOutline(path, rect, m, adjW, adjH, pts1, 3);
				}
				else
				{
					pts1[0] = new PointF(adjW + rect.X, rect.Height * 0.42f + rect.Y);
					pts1[1] = new PointF(rect.X, adjH + rect.Y);
					pts1[2] = new PointF(adjW + rect.X, rect.Height * 0.17f + rect.Y);
					AddRoundedOutline(path, rect, m, adjW, 0, pts1, 3);
				}
			}
			else if (angle > 180 + (90 - diagonal) && angle <= 270)
			{
				if (rawW < 0)
				{
					var left = adjW;
					var top = adjH;
					pts1[0] = new System.Drawing.PointF(left + 0.17f * rect.Width + rect.X, top + rect.Y);
					pts1[1] = new System.Drawing.PointF(rect.X, rect.Y);
					pts1[2] = new System.Drawing.PointF(left + 0.42f * rect.Width + rect.X, top + rect.Y);
					AddRoundedOutline(path, rect, m, left, top, pts1, 0);
				}
				else
				{
					pts1[0] = new PointF(rect.Width * 0.17f + rect.X, adjH + rect.Y);
					pts1[1] = new PointF(rect.X + adjW, rect.Y);
					pts1[2] = new PointF(0.42f * rect.Width + rect.X, adjH + rect.Y);
					AddRoundedOutline(path, rect, m, 0, adjH, pts1, 0);
				}
			}
			else if (angle > 270 && angle < 270 + diagonal)
			{
				pts1[0] = new PointF(0.58f * rect.Width + rect.X, adjH + rect.Y);
				pts1[1] = new PointF(rect.X + adjW, rect.Y);
				pts1[2] = new PointF(0.83f * rect.Width + rect.X, adjH + rect.Y);
				AddRoundedOutline(path, rect, m, 0, adjH, pts1, 0);
			}
			else if (angle > 270 + diagonal && angle < 360)
			{
				if (rawH < 0)
				{
					pts1[0] = new PointF(rect.Width + rect.X, adjH + rect.Height * 0.17f + rect.Y);
					pts1[1] = new PointF(rect.X + adjW, rect.Y);
					pts1[2] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + adjH + rect.Y);
					AddRoundedOutline(path, rect, m, 0, adjH, pts1, 1);
				}
				else
				{
					pts1[0] = new PointF(rect.Width + rect.X, rect.Height * 0.17f + rect.Y);
					pts1[1] = new PointF(rect.X + adjW, rect.Y + adjH);
					pts1[2] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + rect.Y);
					AddRoundedOutline(path, rect, m, 0, 0, pts1, 1);
				}
			}

			// If the angle falls exactly on a sector limit, no branch matches and the path gets no
			// arcs.
			path.CloseFigure();
			return path;
		}

        /// <summary>
        /// Computes the text area of the callout and paints its text.
        /// </summary>
        internal override void ComputeTextRect()
        {
			Canvas2.__n4e07408562bedb8b60ce05c1();

			float modAdjW = 0;
			float modAdjH = 0;
			float rawW = 1111;
			float rawH = 26041;
			// The offset and angle steps from GetPath run again here, with atkp() as width and
			// atkr() as height.
			float width = ShapeHost.atkp();
			float height = ShapeHost.atkr();

			ArrayList adj = ShapeHost.atkf.afrr;
			// There is no early exit for a tip inside the box. Such a tip normally gives an angle
			// under 90 and lands in the first two branches, which keep the unshifted atkw()
			// bounds.
			if (adj.Count > 0)
			{
				foreach (AdjustValue2 adjustVar in adj)
				{
					if (adjustVar.xdo() == 327)
						rawW = Convert.ToSingle(adjustVar.xdn());
					if (adjustVar.xdo() == 328)
						rawH = Convert.ToSingle(adjustVar.xdn());
				}

				modAdjW = Math.Abs(width * (rawW / 21600));
				modAdjH = Math.Abs(height * (rawH / 21600));
			}
			else
			{
				modAdjW = width * Math.Abs(rawW / 21600);
				modAdjH = height * Math.Abs(rawH / 21600);
			}

			float diagonal = ToDegrees(Math.Atan(width / height));
			float angle = GetPointerAngle(width, height, modAdjW, modAdjH, rawW, rawH);

			RectangleF bounds = new RectangleF();
			// Each branch moves the atkw() rectangle by the same offsets that the matching GetPath
			// branch passes to AddRoundedOutline, so the text follows the shifted box. If no
			// branch matches, bounds stays the empty default.
			if (angle > 0 && angle < 90 - diagonal)
			{
				bounds = ShapeHost.atkw();
			}
			else if (angle > 90 - diagonal && angle < 90)
			{
				bounds = ShapeHost.atkw();
			}
			else if (angle > 90 && angle < 90 + diagonal)
			{
				if (rawW < 0)
					bounds = new RectangleF(ShapeHost.atks() + modAdjW, ShapeHost.atku(), ShapeHost.atkw().Width, ShapeHost.atkw().Height);
				else
					bounds = ShapeHost.atkw();
			}
			else if (angle > 90 + diagonal && angle < 180)
			{
				bounds = new RectangleF(ShapeHost.atks() + modAdjW, ShapeHost.atku(), ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else if (angle > 180 && angle < 180 + (90 - diagonal))
			{
				if (rawH < 0)
					bounds = new RectangleF(ShapeHost.atks() + modAdjW, ShapeHost.atku() + modAdjH, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
				else
					bounds = new RectangleF(ShapeHost.atks() + modAdjW, ShapeHost.atku(), ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else if (angle > 180 + (90 - diagonal) && angle <= 270)
			{
				if (rawW < 0)
					bounds = new RectangleF(ShapeHost.atks() + modAdjW, ShapeHost.atku() + modAdjH, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
				else
					bounds = new RectangleF(ShapeHost.atks(), ShapeHost.atku() + modAdjH, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else if (angle > 270 && angle < 270 + diagonal)
			{
				bounds = new RectangleF(ShapeHost.atks(), ShapeHost.atku() + modAdjH, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else if (angle > 270 + diagonal && angle < 360)
			{
				if (rawH < 0)
					bounds = new RectangleF(ShapeHost.atks(), ShapeHost.atku() + modAdjH, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
				else
					bounds = ShapeHost.atkw();
			}

			RectangleF box = bounds;
			// When awvf() is false, the box shrinks by half of awvm() on every side.
			if (!ShapeHost.atkq().awvf())
				box.Inflate(-(ShapeHost.atkq().awvm() / 2f), -(ShapeHost.atkq().awvm() / 2f));

			// The indent is applied by alignment: Left and Distributed push the left edge right,
			// while General and Right narrow the width. Other ShapeKind3 values leave the box
			// unchanged.
			float indent = PaintFactory.hdl(ShapeHost.atky());
			if (ShapeHost.atla() == ShapeKind3.Left || ShapeHost.atla() == ShapeKind3.Distributed)
				box.X += indent;
			else if (ShapeHost.atla() == ShapeKind3.General || ShapeHost.atla() == ShapeKind3.Right)
				box.Width -= indent;

			PaintFactory.hdl(Canvas2, ShapeHost, box, ShapeHost.atlj(), ShapeHost.atle(), ShapeHost.atky(), ShapeHost.atkz(), ShapeHost.atla(), ShapeHost.atlb());
        }

        #endregion

        #region helpers

        /// <summary>
        /// Gets the angle, in degrees, of the direction in which the pointer leaves the box.
        /// </summary>
        private static float GetPointerAngle(float width, float height, float offsetX, float offsetY, float rawX, float rawY)
        {
			// The offsets are magnitudes, so the raw signs pick the formula. With both signs
			// positive, a tip below the box and left of centre is measured from the centre into
			// 90–180. A tip right of the box and above centre is measured into 270–360.
			if (rawX > 0 && rawY > 0)
			{
				if (offsetX < width / 2 && offsetY > height)
					return 90 + ToDegrees(Math.Atan((width / 2 - offsetX) / (offsetY - height / 2)));
				if (offsetX > width && offsetY < height / 2)
					return 360 - ToDegrees(Math.Atan((height / 2 - offsetY) / (offsetX - width / 2)));
				// Otherwise the angle is taken from the box's top-left corner and falls between 0
				// and 90.
				return ToDegrees(Math.Atan(offsetY / offsetX));
			}
			// Tip left of the box: width/2 + offsetX is its horizontal distance from the centre. A
			// tip below centre gives 90–180, one above gives 180–270.
			if (rawX < 0 && rawY > 0)
			{
				if (offsetY > height / 2)
					return 90 + ToDegrees(Math.Atan((width / 2 + offsetX) / (offsetY - height / 2)));
				return 180 + ToDegrees(Math.Atan((height / 2 - offsetY) / (offsetX + width / 2)));
			}
			// Tip above and left: height/2 + offsetY is its vertical distance above the centre,
			// giving 180–270.
			if (rawX < 0 && rawY < 0)
				return 180 + ToDegrees(Math.Atan((height / 2 + offsetY) / (offsetX + width / 2)));
			// Cases not caught above: a tip right of centre gives 270–360, one left of centre
			// gives 180–270.
			if (offsetX > width / 2)
				return 360 - ToDegrees(Math.Atan((height / 2 + offsetY) / (offsetX - width / 2)));
			return 180 + ToDegrees(Math.Atan((height / 2 + offsetY) / (width / 2 - offsetX)));
        }

        private static float ToDegrees(double radians)
        {
			return (float)(radians * 180 / Math.PI);
        }

        /// <summary>
        /// Adds the four rounded corners of the box, with the pointer lines after the given corner.
        /// </summary>
        private static void AddRoundedOutline(GraphicsPath path, RectangleF rect, float size, float offsetX, float offsetY, PointF[] pts, int lineAfterArc)
        {
			// The square starts at the rect's top-left and is moved by the offsets, which
			// translates the whole box at the rect's size and leaves the pointer tip outside it.
			RectangleF corner = new System.Drawing.RectangleF(
				rect.Location,
				new System.Drawing.SizeF(size, size));

			corner.X += offsetX;
			corner.Y += offsetY;

			// Arcs go top-left, top-right, bottom-right, bottom-left, each sweeping 90° clockwise.
			// GraphicsPath joins each new arc or line to the previous end point, and those joins
			// draw the straight edges. An index of -1 matches none of the checks.
			path.AddArc(corner, 180, 90);
			if (lineAfterArc == 0)
				AddPointer(path, pts);

			// Each step changes one coordinate, so the square walks from corner to corner; Y stays
			// on the top row here.
			corner.X = rect.Right - size + offsetX;
			path.AddArc(corner, 270, 90);
			if (lineAfterArc == 1)
				AddPointer(path, pts);

			corner.Y = rect.Bottom - size + offsetY;
			path.AddArc(corner, 0, 90);
			if (lineAfterArc == 2)
				AddPointer(path, pts);

			corner.X = rect.Left + offsetX;
			path.AddArc(corner, 90, 90);
			if (lineAfterArc == 3)
				AddPointer(path, pts);
        }

        /// <summary>
        /// Draws from the first base point to the tip and back out to the second. The path's
        /// auto-join supplies the edge from the preceding arc to pts[0], and the next arc continues
        /// from pts[2].
        /// </summary>
        private static void AddPointer(GraphicsPath path, PointF[] pts)
        {
			path.AddLine(pts[0], pts[1]);
			path.AddLine(pts[1], pts[2]);
        }

        #endregion
	}
