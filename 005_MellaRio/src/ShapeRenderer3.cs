/*
 * Draws a freeform element from stored path groups. BuildPaths converts each group's segments,
 * given in the group's own integer coordinate space, into a GraphicsPath scaled into the element
 * bounds. Draw fills and strokes each resulting path with anti-aliasing on, and restores the
 * earlier smoothing mode on every exit.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FreeformShapeRenderer : ShapeBase2
{
	
	internal FreeformShapeRenderer(IGraphicsCanvas canvas, float x, float y, DiagramElement element):base(canvas, x, y, element)
	{
		
	}

	/// <summary>
	/// Returns null when the element has no Stroke; otherwise it returns one path per group, in
	/// group order.
	/// </summary>
	private GraphicsPath[] BuildPaths(System.Drawing.RectangleF bounds)
	{
		GraphicsPath tempPath = new GraphicsPath();
		if(element.Stroke() == null){
			return null;
		}
		Brush2 tempCustomGeometry = element.Stroke();
		int tempCountOfPath = tempCustomGeometry.Groups().Count;
		GraphicsPath[] tempArray = new GraphicsPath[tempCountOfPath];
		int tempW = 0;
		int tempH = 0;
		// The current point lives outside the group loop. A group that does not begin with a
		// Value2 segment continues from the previous group's last point, or from (0, 0) for the
		// first group.
		int tempCurX = 0;
		int tempCurY = 0;
		int tempNewX = 0;
		int tempNewY = 0;
		int tempNewX1 = 0;
		int tempNewY1 = 0;
		int tempNewX2 = 0;
		int tempNewY2 = 0;
		int tempX = (int)bounds.X;
		int tempY = (int)bounds.Y;
		int tempWidth = (int)bounds.Width;
		int tempHeight = (int)bounds.Height;
		for (int i = 0; i < tempCountOfPath; i++)
		{
			tempPath = new GraphicsPath();
			// tempW and tempH are truncated to int and used as integer divisors. A group less than
			// 1 wide or tall throws DivideByZeroException as soon as a line, curve or move segment
			// is scaled.
			tempW = (int)((ShapeGroup)tempCustomGeometry.Groups()[i]).Width();
			tempH = (int)((ShapeGroup)tempCustomGeometry.Groups()[i]).Height();
			foreach(ShapePath wTemp in ((ShapeGroup)tempCustomGeometry.Groups()[i]).Segments())
			{
				// A segment with any point count other than 1, 2 or 4 leaves every entry at (0,
				// 0).
				Point[] arrayAdj = new Point[4];
                if(wTemp.Points().Count == 1){
					arrayAdj[0] = (System.Drawing.Point)wTemp.Points()[0];	
				}else if(wTemp.Points().Count == 2){
					arrayAdj[0] = (System.Drawing.Point)wTemp.Points()[0];
					arrayAdj[1] = (System.Drawing.Point)wTemp.Points()[1];
				}else if(wTemp.Points().Count == 4){
					arrayAdj[0] = (System.Drawing.Point)wTemp.Points()[0];
					arrayAdj[1] = (System.Drawing.Point)wTemp.Points()[1];
					arrayAdj[2] = (System.Drawing.Point)wTemp.Points()[2];
					arrayAdj[3] = (System.Drawing.Point)wTemp.Points()[3];
				}
				
				switch (wTemp.Kind())
				{
					case ColorScheme2.Value0:
						// Integer scaling truncates: X 500 in a group 1000 wide, with bounds 200
						// wide at x 10, maps to 500 * 200 / 1000 + 10 = 110.
						tempNewX = arrayAdj[1].X * tempWidth / tempW + tempX;
						tempNewY = arrayAdj[1].Y * tempHeight / tempH + tempY;
						tempPath.AddLine(tempCurX , tempCurY , tempNewX, tempNewY);
						tempCurX = tempNewX;
						tempCurY = tempNewY;
						break;
					// Cubic Bezier from the current point, with points 1 and 2 as controls and
					// point 3 as the end; point 3 becomes the new current point.
					case ColorScheme2.Value1:
						tempNewX = arrayAdj[1].X * tempWidth / tempW + tempX;
						tempNewY = arrayAdj[1].Y * tempHeight / tempH + tempY;
						tempNewX1 = arrayAdj[2].X * tempWidth / tempW + tempX;
						tempNewY1 = arrayAdj[2].Y * tempHeight / tempH + tempY;
						tempNewX2 = arrayAdj[3].X * tempWidth / tempW +  tempX;
						tempNewY2 = arrayAdj[3].Y * tempHeight / tempH + tempY;
						tempPath.AddBezier(tempCurX , tempCurY ,tempNewX,tempNewY,tempNewX1,tempNewY1,tempNewX2,tempNewY2 );
						tempCurX = tempNewX2;
						tempCurY = tempNewY2;
						break;
					// Starts a new figure and moves the current point to point 0 without drawing.
					case ColorScheme2.Value2:
						tempPath.StartFigure();
						tempCurX = arrayAdj[0].X * tempWidth / tempW + tempX;
						tempCurY = arrayAdj[0].Y * tempHeight / tempH + tempY;						
						break;
					case ColorScheme2.Value3:
						tempPath.CloseFigure();
						break;
				}
			}
			tempArray[i] = tempPath;
		}
		return tempArray;
	}

    internal override void Draw()
    {
        float x = base.element.Bounds().X;
        float y = base.element.Bounds().Y;
        float width = base.element.Bounds().Width;
        float height = base.element.Bounds().Height;
        RectangleF bounds = new RectangleF(x, y, width, height);
        SmoothingMode oldMode = this.canvas.GetSmoothingMode();
		this.canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        Pen pen = DrawingHelper.CreatePen(base.element.Spacer());
		GraphicsPath[] array = this.BuildPaths(bounds);
		Brush brush = null;
		// Both early returns restore the saved smoothing mode before leaving.
		if(array == null){
			this.canvas.SetSmoothingMode(oldMode);
			return;
		}
		
        int count = array.Length;
		
        if (count == 0)
        {
            this.canvas.SetSmoothingMode(oldMode);
            return;
        }
		
		// Each path is filled before it is stroked, so the outline draws over the fill. The brush
		// is created per path from Sizer and that path.
		for(int i = 0; i < count; i++){
			 if (!base.element.Sizer().IsEmpty())
	        {
	            brush = DrawingHelper.CreateBrush(base.element.Sizer(), array[i]);
	            this.canvas.FillPath(brush, array[i]);
	        }
	        if (!base.element.Spacer().IsEmpty())
	        {
	            this.canvas.DrawPathSimple(pen, array[i]);
	        }
		}
		
        // Content is drawn after all paths, still under anti-aliasing, before the old mode comes
        // back.
        base.DrawContent();
        this.canvas.SetSmoothingMode(oldMode);
    }
}
