/*
 * Builds a closed 24-vertex polygon with a tip at the middle of each edge of a rectangle and a
 * stepped outline between the tips. CreatePlusPath picks three distances (nInsetX, nSideX and
 * nSideY) from default fractions or from the parent controller's Adjustments by property id. It
 * derives the remaining offsets from these and places the vertices relative to rect.X and rect.Y,
 * then adds them to a new GraphicsPath.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;



namespace MellaRio
{
	#region PlusShape
	internal class PlusShape: ShapeBase2
	{
		#region Constructor
		internal PlusShape(IGraphicsCanvas canvas,float width,float height,DiagramElement parent)
			:base(canvas,width,height,parent)
		{
		}
		#endregion

		#region overwirte override

		internal override GraphicsPath CreatePlusPath(RectangleF rect)
		{
			float nX = rect.X;
			float nY = rect.Y;
			float nW = rect.Width;
			float nH = rect.Height;
			float nInsetX = 0f;
			float nSideX = 0f;
			float nSideY = 0f;
			float nSideX2 = 0f;
			float nSideY2 = 0f;
			// The default branch covers zero adjustments and more than three. Ids 327, 328 and 329
			// set nInsetX, nSideX and nSideY, and any other single id is treated like 329. Three
			// adjustments are taken by position without checking ids, and an unlisted pair of ids
			// leaves all three distances at 0.
			switch(Parent.Controller.Adjustments.Count)
			{
				default :
					nInsetX = nW*0.30203703f;
					nSideX = nW*0.40814814f;
					nSideY = nH*0.20166667f;
					break;
				case 1:
					int v=((ShapeParameter)Parent.Controller.Adjustments[0]).GetPropertyId();
                    Single v1= System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[0]).GetValue());
					if(v == 327)
                    {
                        nInsetX = nW * (v1 / CoordinateSize);
                        // The constant fractions used once any adjustment is present differ from
                        // those in the default branch, so the untouched distances shift slightly.
                        nSideX = nW * 0.40097222f;
                        nSideY = nH * 0.20166667f;
                    }
					else if(v == 328)
                    {
						nInsetX = nW * 0.29833335f;
						nSideX = nW * v1 / CoordinateSize;
						nSideY = nH * 0.20166667f;
					}
					else
					{
						nInsetX = nW * 0.29833335f;
						nSideX = nW * 0.40097222f;
						nSideY = nH * v1 / CoordinateSize;
					}
					break;
				case 2:
					int v3 = ((ShapeParameter)Parent.Controller.Adjustments[0]).GetPropertyId();
                    Single v4 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[0]).GetValue());
					int v5 = ((ShapeParameter)Parent.Controller.Adjustments[1]).GetPropertyId();
                    Single v6 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[1]).GetValue());
					if(v3 == 327 && v5 == 328)
                    {
                        nInsetX = nW * (v4 / CoordinateSize);
                        nSideX = nW * v6 / CoordinateSize;
						nSideY = nH * 0.20166667f;
					}
					else if(v3 == 327 && v5 == 329)
                    {
                        nInsetX = nW * (v4 / CoordinateSize);
                        nSideX = nW * 0.40097222f;
						nSideY = nH * v6 / CoordinateSize;
					}
					else if(v3 == 328 && v5 == 329)
					{
						nInsetX = nW * 0.29833335f;
						nSideX = nW * v4 / CoordinateSize;
						nSideY = nH * v6 / CoordinateSize;
					}
					break;
				case 3:
                    Single v8 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[0]).GetValue());
                    Single v10 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[1]).GetValue());
                    Single v12 = System.Convert.ToSingle(((ShapeParameter)Parent.Controller.Adjustments[2]).GetValue());
                    nInsetX = nW * (v8 / CoordinateSize);
                    nSideX = nW * v10 / CoordinateSize;
					nSideY = nH * v12 / CoordinateSize;
					break;
			}
			// Worked example with nW 100, nInsetX 30 and nSideX 40: nSideX2 is 20 and nSideY2 is
			// 20, giving nX1 30, nY2 10, nY3 10 and nX3 40. In general nX1 = nInsetX, nX3 =
			// nSideX, nY3 = nSideX - nInsetX and nY2 = nW/2 - nSideX.
			nSideX2 = nW - nSideX * 2;
			nSideY2 = (nW - nInsetX * 2)/2;
			float nY1 = nSideY;
			float nX1 = nW/2-nSideY2;
			// nX2 is nSideY; it sets the depth of the top and bottom tips and the x inset of the
			// left and right tips.
			float nX2 = nY1;
			float nY2 = nSideX2/2;
			float nY3 = nSideY2-nSideX2/2;
			float nX3 = nW/2-nY2;
			PointF[] points = new PointF[24];
			// In the example, points 0 to 2 form the top tip spanning x 30 to 70, and points 3 and
			// 23 narrow it to the shaft between nX3 (40) and nW - nX3 (60). Vertical offsets about
			// nH/2 reuse nY2 and nY3, which are derived from the width.
			points[0] = new PointF(nX+nX1, nY+nX2);
			points[1] = new PointF(nX+nW/2, nY);
			points[2] = new PointF(nX+nW-nX1, nY+nX2);
			points[3] = new PointF(nX+nW-nX3, nY+nX2);
			points[4] = new PointF(nX+nW-nX3, nY+nH/2-nY2);
			points[5] = new PointF(nX+nW-nX2, nY+nH/2-nY2);
			points[6] = new PointF(nX+nW-nX2, nY+nH/2-nY2-nY3);
			points[7] = new PointF(nX+nW, nY+nH/2);
			points[8] = new PointF(nX+nW-nX2, nY+nH/2+nY2+nY3);
			points[9] = new PointF(nX+nW-nX2, nY+nH/2+nY2);
			points[10] = new PointF(nX+nW-nX3, nY+nH/2+nY2);
			points[11] = new PointF(nX+nW-nX3, nY+nH-nX2);
			points[12] = new PointF(nX+nW-nX1, nY+nH-nX2);
			points[13] = new PointF(nX+nW/2, nY+nH);
			points[14] = new PointF(nX+nX1, nY+nH-nX2);
			points[15] = new PointF(nX+nX1+nY3, nY+nH-nX2);
			points[16] = new PointF(nX+nX1+nY3, nY+nH/2+nY2);
			points[17] = new PointF(nX+nX2, nY+nH/2+nY2);
			points[18] = new PointF(nX+nX2, nY+nH/2+nY2+nY3);
			points[19] = new PointF(nX, nY+nH/2);
			points[20] = new PointF(nX+nX2, nY+nH/2-nY2-nY3);
			points[21] = new PointF(nX+nX2, nY+nH/2-nY2);
			points[22] = new PointF(nX+nX1+nY3, nY+nH/2-nY2);
			points[23] = new PointF(nX+nX1+nY3, nY+nX2);
			
			GraphicsPath path = new GraphicsPath();
			// AddPolygon closes the outline from point 23 back to point 0.
			path.AddPolygon(points);
			return path;
		}
	
		#endregion
	}
	#endregion

}
