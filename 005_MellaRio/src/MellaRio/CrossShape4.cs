/*
 * Builds a closed 32-vertex polygon that is symmetric about both centre lines of a rectangle, with
 * its four tips on the midpoints of the rectangle's edges. CreateCrossPath first fixes eight
 * distances as four X/Y pairs, taken from default constants or from the parent controller's
 * Adjustments, where each adjustment is matched to a pair by its property id. It then places every
 * vertex from those distances relative to rect.X and rect.Y and hands the points to a new
 * GraphicsPath. CoordinateSize and Parent come from ShapeBase2, and adjustment values are read on
 * the scale of CoordinateSize.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace MellaRio
{
	#region CrossShape4
	/// <summary>
	/// Adds no state of its own; only the path geometry differs from ShapeBase2.
	/// </summary>
	internal class CrossShape4: ShapeBase2
	{
		#region Constructor

		internal CrossShape4(IGraphicsCanvas canvas,float width,float height,DiagramElement parent)
			:base(canvas,width,height,parent)
		{
		}
		#endregion

		#region overwirte override

		/// <summary>
		/// Nothing is cached: each call reads Parent.Controller.Adjustments afresh and returns a
		/// new GraphicsPath, which is IDisposable and is left to the caller to dispose.
		/// </summary>
		internal override GraphicsPath CreateCrossPath(RectangleF rect)
		{
			GraphicsPath path = new GraphicsPath();
			float nInsetX = 0f;
			float nInsetY = 0f;
			float nSideX = 0f;
			float nSideY = 0f;
			float nCenterX = 0f;
			float nCenterY = 0f;
			float nX = 0f;
			float nY = 0f;
			// Exactly 32 slots, and every index 0 to 31 is filled below, eight vertices per
			// quarter of the outline.
			PointF[] points = new PointF[32];

			// The number of adjustments picks the branch. Each recognised adjustment overrides one
			// X/Y pair and the other pairs keep their defaults. A pair shares one value, scaled by
			// the width for X and by the height for Y, so a value equal to CoordinateSize gives
			// the full width or height.
			switch(Parent.Controller.Adjustments.Count)		
			{
				// Taken for zero adjustments and for more than four, so in that case every
				// adjustment is ignored.
				default :
					nInsetX = rect.Width * 5368f / CoordinateSize;
					// Unlike the other defaults, the vertical inset is a fixed fraction of the
					// height rather than a value divided by CoordinateSize.
					nInsetY = rect.Height * 0.24851851f;
					nSideX = rect.Width * 8048f / CoordinateSize;
					nSideY = rect.Height * 8048f / CoordinateSize;
					nCenterX = rect.Width * 2716f / CoordinateSize;
					nCenterY = rect.Height * 2716f / CoordinateSize;
					nX = rect.Width * 9468f / CoordinateSize;
					nY = rect.Height * 9468f / CoordinateSize;
					break;
				case 1:
					// Each entry is cast to ShapeParameter, so any other element type throws
					// InvalidCastException; Convert.ToSingle throws if the value cannot be
					// converted.
					int v=((ShapeParameter)Parent.Controller.Adjustments[0]).GetPropertyId();
                    Single v1= System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[0]).GetValue());
					// Property id 327 sets the inset pair, 328 the side pair and 329 the centre
					// pair; any other id, not only 330, falls to the last branch and sets nX/nY.
					if(v == 327)
                    {
                        nInsetX = rect.Width * (v1 / CoordinateSize);
                        nInsetY = rect.Height * (v1 / CoordinateSize);
						nSideX = rect.Width * 8048f / CoordinateSize;
						nSideY = rect.Height * 8048f / CoordinateSize;
						nCenterX = rect.Width * 2716f / CoordinateSize;
						nCenterY = rect.Height * 2716f / CoordinateSize;
						nX = rect.Width * 9468f / CoordinateSize;
						nY = rect.Height * 9468f / CoordinateSize;
					}
					else if(v == 328)
                    {
						nInsetX = rect.Width * 5368f / CoordinateSize;
						nInsetY = rect.Height * 0.24851851f;
						nSideX = rect.Width * v1 / CoordinateSize;
						nSideY = rect.Height * v1 / CoordinateSize;
						nCenterX = rect.Width * 2716f / CoordinateSize;
						nCenterY = rect.Height * 2716f / CoordinateSize;
						nX = rect.Width * 9468f / CoordinateSize;
						nY = rect.Height * 9468f / CoordinateSize;
					}
					else if(v == 329)
                    {
						nInsetX = rect.Width * 5368f / CoordinateSize;
						nInsetY = rect.Height * 0.24851851f;
						nSideX = rect.Width * 8048f / CoordinateSize;
						nSideY = rect.Height * 8048f / CoordinateSize;
						nCenterX = rect.Width * v1 / CoordinateSize;
						nCenterY = rect.Height * v1 / CoordinateSize;
						nX = rect.Width * 9468f / CoordinateSize;
						nY = rect.Height * 9468f / CoordinateSize;
					}
					else
					{
						nInsetX = rect.Width * 5368f / CoordinateSize;
						nInsetY = rect.Height * 0.24851851f;
						nSideX = rect.Width * 8048f / CoordinateSize;
						nSideY = rect.Height * 8048f / CoordinateSize;
						nCenterX = rect.Width * 2716f / CoordinateSize;
						nCenterY = rect.Height * 2716f / CoordinateSize;
						nX = rect.Width * v1 / CoordinateSize;
						nY = rect.Height * v1 / CoordinateSize;
					}
					break;
				case 2:
					int v16 = ((ShapeParameter)Parent.Controller.Adjustments[0]).GetPropertyId();
                    Single v17 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[0]).GetValue());
					int v18 = ((ShapeParameter)Parent.Controller.Adjustments[1]).GetPropertyId();
                    Single v19 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[1]).GetValue());
					// Pairs are matched in a fixed order, with the lower id first; the same ids
					// given as 328 then 327 match no branch.
					if(v16 == 327 && v18 == 328)
                    {
                        nInsetX = rect.Width * (v17 / CoordinateSize);
                        nInsetY = rect.Height * (v17 / CoordinateSize);
						nSideX = rect.Width * v19 / CoordinateSize;
						nSideY = rect.Height * v19 / CoordinateSize;
						nCenterX = rect.Width * 2716f / CoordinateSize;
						nCenterY = rect.Height * 2716f / CoordinateSize;
						nX = rect.Width * 9468f / CoordinateSize;
						nY = rect.Height * 9468f / CoordinateSize;
					}
					else if(v16 == 327 && v18 == 329)
                    {
                        nInsetX = rect.Width * (v17 / CoordinateSize);
                        nInsetY = rect.Height * (v17 / CoordinateSize);
						nSideX = rect.Width * 8048f / CoordinateSize;
						nSideY = rect.Height * 8048f / CoordinateSize;
						nCenterX = rect.Width * v19 / CoordinateSize;
						nCenterY = rect.Height * v19 / CoordinateSize;
						nX = rect.Width * 9468f / CoordinateSize;
						nY = rect.Height * 9468f / CoordinateSize;
					}
					else if(v16 == 327 && v18 == 330)
                    {
                        nInsetX = rect.Width * (v17 / CoordinateSize);
                        nInsetY = rect.Height * (v17 / CoordinateSize);
						nSideX = rect.Width * 8048f / CoordinateSize;
						nSideY = rect.Height * 8048f / CoordinateSize;
						nCenterX = rect.Width * 2716f / CoordinateSize;
						nCenterY = rect.Height * 2716f / CoordinateSize;
						nX = rect.Width * v19 / CoordinateSize;
						nY = rect.Height * v19 / CoordinateSize;
					}
					else if(v16 == 328 && v18 == 329)
					{
						nInsetX = rect.Width * 5368f / CoordinateSize;
						nInsetY = rect.Height * 0.24851851f;
						nSideX = rect.Width * v17 / CoordinateSize;
						nSideY = rect.Height * v17 / CoordinateSize;
						nCenterX = rect.Width * v19 / CoordinateSize;
						nCenterY = rect.Height * v19 / CoordinateSize;
						nX = rect.Width * 9468f / CoordinateSize;
						nY = rect.Height * 9468f / CoordinateSize;
					}
					else if(v16 == 328 && v18 == 330)
					{
						nInsetX = rect.Width * 5368f / CoordinateSize;
						nInsetY = rect.Height * 0.24851851f;
						nSideX = rect.Width * v17 / CoordinateSize;
						nSideY = rect.Height * v17 / CoordinateSize;
						nCenterX = rect.Width * 2716f / CoordinateSize;
						nCenterY = rect.Height * 2716f / CoordinateSize;
						nX = rect.Width * v19 / CoordinateSize;
						nY = rect.Height * v19 / CoordinateSize;
					}
					else if(v16 == 329 && v18 == 330)
					{
						nInsetX = rect.Width * 5368f / CoordinateSize;
						nInsetY = rect.Height * 0.24851851f;
						nSideX = rect.Width * 8048f / CoordinateSize;
						nSideY = rect.Height * 8048f / CoordinateSize;
						nCenterX = rect.Width * v17 / CoordinateSize;
						nCenterY = rect.Height * v17 / CoordinateSize;
						nX = rect.Width * v19 / CoordinateSize;
						nY = rect.Height * v19 / CoordinateSize;
					}
					// When no branch matches, all eight distances stay at 0, so the vertices
					// collapse onto the edges and centre lines of rect.
					break;
				// Only the four listed combinations are recognised; any other set or ordering of
				// three ids leaves every distance at 0.
				case 3:
					int v20 = ((ShapeParameter)Parent.Controller.Adjustments[0]).GetPropertyId();
					Single v21 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[0]).GetValue());
					int v22 = ((ShapeParameter)Parent.Controller.Adjustments[1]).GetPropertyId();
					Single v23 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[1]).GetValue());
					int v24 = ((ShapeParameter)Parent.Controller.Adjustments[2]).GetPropertyId();
					Single v25 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[2]).GetValue());
					if(v20 == 327 && v22 == 328 && v24 == 329)
                    {
                        nInsetX = rect.Width * (v21 / CoordinateSize);
                        nInsetY = rect.Height * (v21 / CoordinateSize);
						nSideX = rect.Width * v23 / CoordinateSize;
						nSideY = rect.Height * v23 / CoordinateSize;
						nCenterX = rect.Width * v25 / CoordinateSize;
						nCenterY = rect.Height * v25 / CoordinateSize;
						nX = rect.Width * 9468f / CoordinateSize;
						nY = rect.Height * 9468f / CoordinateSize;
					}
					else if(v20 == 327 && v22 == 329 && v24 == 330)
                    {
                        nInsetX = rect.Width * (v21 / CoordinateSize);
                        nInsetY = rect.Height * (v21 / CoordinateSize);
						nSideX = rect.Width * 8048f / CoordinateSize;
						nSideY = rect.Height * 8048f / CoordinateSize;
						nCenterX = rect.Width * v23 / CoordinateSize;
						nCenterY = rect.Height * v23 / CoordinateSize;
						nX = rect.Width * v25 / CoordinateSize;
						nY = rect.Height * v25 / CoordinateSize;
					}
					else if(v20 == 328 && v22 == 329 && v24 == 330)
					{
						nInsetX = rect.Width * 5368f / CoordinateSize;
						nInsetY = rect.Height * 0.24851851f;
						nSideX = rect.Width * v21 / CoordinateSize;
						nSideY = rect.Height * v21 / CoordinateSize;
						nCenterX = rect.Width * v23 / CoordinateSize;
						nCenterY = rect.Height * v23 / CoordinateSize;
						nX = rect.Width * v25 / CoordinateSize;
						nY = rect.Height * v25 / CoordinateSize;
					}
					else if(v20 == 327 && v22 == 328 && v24 == 330)
					{
						nInsetX = rect.Width * (v21 / CoordinateSize);
						nInsetY = rect.Height * (v21 / CoordinateSize);
						nSideX = rect.Width * v23 / CoordinateSize;
						nSideY = rect.Height * v23 / CoordinateSize;
						nCenterX = rect.Width * 2716f / CoordinateSize;
						nCenterY = rect.Height * 2716f / CoordinateSize;
						nX = rect.Width * v25 / CoordinateSize;
						nY = rect.Height * v25 / CoordinateSize;
					}
					break;
				case 4:
                    // With four adjustments the property ids are not checked: positions 0 to 3 set
                    // the inset, side, centre and nX/nY pairs in that order.
                    Single v27 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[0]).GetValue());
                    Single v29 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[1]).GetValue());
                    Single v31 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[2]).GetValue());
                    Single v33 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[3]).GetValue());
                    nInsetX = rect.Width * (v27 / CoordinateSize);
                    nInsetY = rect.Height * (v27 / CoordinateSize);
					nSideX = rect.Width * v29 / CoordinateSize;
					nSideY = rect.Height * v29 / CoordinateSize;
					nCenterX = rect.Width * v31 / CoordinateSize;
					nCenterY = rect.Height * v31 / CoordinateSize;
					nX = rect.Width * v33 / CoordinateSize;
					nY = rect.Height * v33 / CoordinateSize;
					break;
			}
			// The first tip is at the middle of the left edge. Further tips sit at indices 8, 16
			// and 24 on the top, right and bottom midpoints, so the vertices run clockwise on
			// screen.
			points[0] = new PointF(rect.X, rect.Y+rect.Height/2);
			// Points 1 and 2 share x = nCenterX and step from y = nSideY to nY, while points 6 and
			// 7 share y = nCenterY, which gives the stepped outline between tips.
			points[1] = new PointF(rect.X + nCenterX, rect.Y + nSideY);
			points[2] = new PointF(rect.X + nCenterX, rect.Y + nY);
			// (rect.Width - nInsetX * 2) / 2 equals Width/2 - nInsetX, so points 3 and 4 lie
			// nInsetX to the left of the vertical centre line; for Width 100 and nInsetX 20 that
			// is x = 30 from rect.X.
			points[3] = new PointF(rect.X+(rect.Width - nInsetX * 2) / 2, rect.Y + nY);
			points[4] = new PointF(rect.X + (rect.Width - nInsetX * 2) / 2, rect.Y + (rect.Height - nInsetY * 2) / 2);
			points[5] = new PointF(rect.X+nX, rect.Y+(rect.Height - nInsetY * 2) / 2);
			points[6] = new PointF(rect.X+nX, rect.Y+nCenterY);
            points[7] = new PointF(rect.X + nSideX, rect.Y + nCenterY);
			points[8] = new PointF(rect.X + rect.Width/2, rect.Y);
			points[9] = new PointF(rect.X + rect.Width - nSideX, rect.Y + nCenterY);
			points[10] = new PointF(rect.X + rect.Width - nX, rect.Y + nCenterY);
			points[11] = new PointF(rect.X + rect.Width - nX, rect.Y + (rect.Height - nInsetY * 2) / 2);
			// Width - (Width - nInsetX * 2) / 2 equals Width/2 + nInsetX, the mirror of points 3
			// and 4 across the vertical centre line.
			points[12] = new PointF(rect.X + (rect.Width - (rect.Width - nInsetX * 2) / 2), rect.Y + (rect.Height - nInsetY * 2) / 2);
			points[13] = new PointF(rect.X + (rect.Width - (rect.Width - nInsetX * 2) / 2), rect.Y + nY);
			points[14] = new PointF(rect.X + rect.Width - nCenterX, rect.Y + nY);
			points[15] = new PointF(rect.X + rect.Width - nCenterX, rect.Y + nSideY);
			points[16] = new PointF(rect.X + rect.Width, rect.Y + rect.Height/ 2);
			// Points 17 to 31 mirror points 15 down to 1 through the horizontal centre line,
			// replacing each y offset d with Height - d, so every distance acts the same way in
			// all four quarters.
			points[17] = new PointF(rect.X + rect.Width - nCenterX, rect.Y + rect.Height - nSideY);
			points[18] = new PointF(rect.X + rect.Width - nCenterX, rect.Y + rect.Height - nY);
			points[19] = new PointF(rect.X + rect.Width - (rect.Width - nInsetX * 2) / 2, rect.Y + rect.Height - nY);
			points[20] = new PointF(rect.X + (rect.Width - (rect.Width - nInsetX * 2) / 2), rect.Y + rect.Height - (rect.Height - nInsetY * 2) / 2);
			points[21] = new PointF(rect.X + (rect.Width - nX), rect.Y + rect.Height - (rect.Height - nInsetY * 2) / 2);
			points[22] = new PointF(rect.X + rect.Width - nX, rect.Y + rect.Height - nCenterY);
			points[23] = new PointF(rect.X + rect.Width - nSideX, rect.Y + rect.Height - nCenterY);
			points[24] = new PointF(rect.X + rect.Width/2, rect.Y + rect.Height);
			points[25] = new PointF(rect.X + nSideX, rect.Y + rect.Height - nCenterY);
			points[26] = new PointF(rect.X + nX, rect.Y + rect.Height - nCenterY);
			points[27] = new PointF(rect.X + nX, rect.Y + rect.Height - (rect.Height - nInsetY * 2) / 2);
			points[28] = new PointF(rect.X + (rect.Width - nInsetX * 2) / 2, rect.Y + rect.Height - (rect.Height - nInsetY * 2) / 2);
			points[29] = new PointF(rect.X + (rect.Width - nInsetX * 2) / 2, rect.Y + rect.Height - nY);
			points[30] = new PointF(rect.X + nCenterX, rect.Y + rect.Height - nY);
			points[31] = new PointF(rect.X + nCenterX, rect.Y + rect.Height - nSideY);
			
			// AddPolygon closes the figure by joining point 31 back to point 0.
			path.AddPolygon(points);
			return path;
		}
	
		#endregion
	}
	#endregion
}
