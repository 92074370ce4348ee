/*
 * Draws a rectangle with a three-segment polyline and a vertical line beside it, then a text label
 * inside the rectangle. The constructor first turns the flip code in DrawingState.aqec into a
 * mirror matrix on the canvas. __n5feceb66ffc86f38d952786c derives four points, either from fixed
 * fractions of the size or from the list aqep.mdr. It shifts the rectangle so that points with
 * negative coordinates land inside the drawn area, fills and strokes, and then calls PaintInset.
 * PaintInset repeats the same point and offset calculation so the label bounds match the
 * rectangle, then narrows them for pen width, alignment padding and shadow.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using MellaRio.Charts;

internal class OrientationRenderer : ShapeBase
{
    #region	Constructors

    /// <summary>
    /// Codes 4, 2 and 3 each build a mirror transform across the size from aqgh, and any other code
    /// leaves the canvas untouched. For example, with a width of 200, case 4 maps x = 30 to -30 +
    /// 200 = 170.
    /// </summary>
    internal OrientationRenderer(RenderContext drawmgr,
        float x, float y, ShapeStyle c)
        : base(drawmgr, x, y, c)
    {
        switch (DrawingState.aqec)
        {
            case 4:			//水平翻转
                Matrix m6 = new Matrix(-1f, 0f, 0f, 1f, DrawingState.aqgh().Width, 0f);
                Canvas.__n6b86b273ff34fce19d6b804e(m6);
                break;
            case 2:			//垂直翻转
                Matrix m7 = new Matrix(1f, 0f, 0f, -1f, 0f, DrawingState.aqgh().Height);
                Canvas.__n6b86b273ff34fce19d6b804e(m7);
                break;
            case 3:			//水平+垂直翻转
                Matrix m8 = new Matrix(-1f, 0f, 0f, -1f, DrawingState.aqgh().Width, DrawingState.aqgh().Height);
                Canvas.__n6b86b273ff34fce19d6b804e(m8);
                break;
            default:
                break;
        }
    }

    #endregion

    #region override方法

    internal override void __n5feceb66ffc86f38d952786c()
	{
		#region	创建图形
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		
		float x = DrawingState.aqfh();
		float y = DrawingState.aqfi();
		float width = DrawingState.aqfd();
		float height = DrawingState.aqff();
	
		float tlx = 0.0f;
		float tly = 0.0f;
        float tmx = 0.0f;
        float tmy = 0.0f;
        float trx = 0.0f;
        float tryy = 0.0f;
        float mlx = 0.0f;
        float mly = 0.0f;
   
		if(DrawingState.aqep==null)
		{
			#region	三维效果
			// With the defaults, a 120 by 80 box gives tl = (-10, 15), tm = (-20, 15), tr = (-20,
			// 80) and ml = (-10, about 90.4).
			tlx = -0.08333f*DrawingState.aqfd();
			tly = 0.1875f*DrawingState.aqff();

			tmx= -0.16667f*DrawingState.aqfd();
			tmy = 0.1875f*DrawingState.aqff();

			trx = -0.16667f*DrawingState.aqfd();
			tryy = 1.00f*DrawingState.aqff();

			mlx = -0.08333f*DrawingState.aqfd();
			mly = 1.12963f*DrawingState.aqff();
			
			#endregion
		}
		else
		{
			#region	自定义3D效果
			// Entries are read in pairs, each divided by 100000, with the even index scaled by
			// height and the odd index by width. At least 8 entries are needed because index 7 is
			// the last one read, and shorter lists fall back to the defaults.
			if(DrawingState.aqep.mdr.Count>7)
			{
				tlx = Convert.ToSingle(DrawingState.aqep.mdr[1])/100000.0f * DrawingState.aqfd();
				tly = Convert.ToSingle(DrawingState.aqep.mdr[0])/100000.0f * DrawingState.aqff();

				tmx = Convert.ToSingle(DrawingState.aqep.mdr[3])/100000.0f * DrawingState.aqfd();
				tmy = Convert.ToSingle(DrawingState.aqep.mdr[2])/100000.0f * DrawingState.aqff();

				trx = Convert.ToSingle(DrawingState.aqep.mdr[5])/100000.0f * DrawingState.aqfd();
				tryy = Convert.ToSingle(DrawingState.aqep.mdr[4])/100000.0f * DrawingState.aqff();

				mlx = Convert.ToSingle(DrawingState.aqep.mdr[7])/100000.0f * DrawingState.aqfd();
				mly = Convert.ToSingle(DrawingState.aqep.mdr[6])/100000.0f * DrawingState.aqff();
				
			}
			else
			{
				#region	三维效果
				tlx = -0.08333f*DrawingState.aqfd();
				tly = 0.1875f*DrawingState.aqff();

				tmx= -0.16667f*DrawingState.aqfd();
				tmy = 0.1875f*DrawingState.aqff();

				trx = -0.16667f*DrawingState.aqfd();
				tryy = 1.00f*DrawingState.aqff();

				mlx = -0.08333f*DrawingState.aqfd();
				mly = 1.12963f*DrawingState.aqff();
				#endregion
			}
			#endregion
		}
	
		#region	offsetX/offsetY
		float minX = tlx > tmx ? tmx : tlx;
		minX = trx > minX ? minX : trx;
		minX = mlx > minX ? minX : mlx;

		float maxX = tlx < tmx ? tmx : tlx;
		maxX = trx < maxX ? maxX : trx;
		maxX = mlx < maxX ? maxX : mlx;

		float minY = tly > tmy ? tmy : tly;
		minY = tryy > minY ? minY : tryy;
		minY = mly > minY ? minY : mly;

		float maxY = tly < tmy ? tmy : tly;
		maxY = tryy < maxY ? maxY : tryy;
		maxY = mly < maxY ? maxY : mly;

		float offsetX = 0.0f;
		float overflowX = 0.0f;
		float offsetY = 0.0f;
		float overflowY = 0.0f;

		// Tracing the defaults above: minX = -20 gives offsetX = 20, and maxX = -10 stays below
		// 120 so overflowX = 0. maxY of about 90.4 exceeds 80, so overflowY is about 10.4, and
		// minY = 15 leaves offsetY = 0.
		if(minX < 0)
		{	
			offsetX = -minX;
		}

		if(maxX > width)
		{
			overflowX = maxX - width;
		}
		
		if(maxY > height)
		{	
			overflowY = maxY - height;
		}

		if(minY < 0)
		{
			offsetY = -minY;
		}
		#endregion

		// Mirroring reflects each x across the box width and replaces the horizontal offset with
		// the overflow computed before the reflection, so with the defaults offsetX drops from 20
		// to 0. The vertical branch below does the same with y, height and overflowY.
		if(DrawingState.aqgg())//水平翻转
		{
			tlx = -tlx + width;
			tmx = -tmx + width;
			trx = -trx + width;
			mlx = -mlx + width;

			offsetX = overflowX;
		}

		if(DrawingState.aqgf()) //垂直翻转
		{
			tly = -tly +  height;
			tmy = -tmy +  height;
			tryy = -tryy +  height;
			mly = -mly +  height;

			offsetY = overflowY;
		}
	
		RectangleF rect = new RectangleF(x + offsetX,y + offsetY,width,height);
		
		GraphicsPath shadpath = new GraphicsPath();
		shadpath.AddRectangle(rect);
		
		Brush shadow =BoundsCalculator.CreatePathBrush(DrawingState.aqfl(),shadpath);
		Pen securityBorder = BoundsCalculator.CreatePen(DrawingState.aqfm());

		// When aqfl().adfj() is true the fill is skipped, but the lines are still drawn.
		if(!DrawingState.aqfl().adfj())
		{
			path.AddRectangle(rect);
			Canvas.__n5feceb66ffc86f38d952786c(shadow, path);
		}

		#region	绘制三维效果
		// The first three segments chain tl to tm to tr to ml, and the last one drops from tl
		// straight down to the box height at tl's x.
		Canvas.__n6b86b273ff34fce19d6b804e(securityBorder,
			x + tlx + offsetX, y + tly + offsetY,
			x + tmx + offsetX, y + tmy + offsetY);
		Canvas.__n6b86b273ff34fce19d6b804e(securityBorder,
			x + tmx + offsetX, y + tmy + offsetY,
			x + trx + offsetX, y + tryy + offsetY);
		Canvas.__n6b86b273ff34fce19d6b804e(securityBorder,
			x + trx + offsetX, y + tryy + offsetY,
			x + mlx + offsetX, y + mly + offsetY);
		Canvas.__n6b86b273ff34fce19d6b804e(securityBorder,
			x + tlx + offsetX, y + tly + offsetY,
			x + tlx + offsetX, y + height + offsetY);
		#endregion
		#endregion

        PaintInset();
	}

	/// <summary>
	/// Recomputes the geometry on its own, so any change to the point fractions, offset or flip
	/// rules in the method above must be repeated here or the text will no longer line up with the
	/// rectangle.
	/// </summary>
	internal override void PaintInset()
	{
		#region	绘制填充
		float width =DrawingState.aqfd();
		float height =DrawingState.aqff();
	
		float x = DrawingState.aqfh();
		float y =DrawingState.aqfi();

		float tlx = 0.0f;
		float tly = 0.0f;
		float tmx = 0.0f;
		float tmy = 0.0f;
		float trx = 0.0f;
		float tryy = 0.0f;
		float mlx = 0.0f;
		float mly = 0.0f;

		if(DrawingState.aqep==null || DrawingState.aqep.mdr.Count<=7)
		{
			#region	缺少三维效果参数 采用默认三维效果
			tlx = -0.08333f*DrawingState.aqfd();
			tly = 0.1875f*DrawingState.aqff();
       					
			tmx= -0.16667f*DrawingState.aqfd();
			tmy = 0.1875f*DrawingState.aqff();

			trx = -0.16667f*DrawingState.aqfd();
			tryy = 1f*DrawingState.aqff();
       					
			mlx = -0.08333f*DrawingState.aqfd();
			mly = 1.12963f*DrawingState.aqff();
			#endregion
		}
		else
		{
			#region	计算自定义三维效果
			tlx = Convert.ToSingle(DrawingState.aqep.mdr[1])/100000.0f * DrawingState.aqfd();
			tly = Convert.ToSingle(DrawingState.aqep.mdr[0])/100000.0f * DrawingState.aqff();
			
			tmx = Convert.ToSingle(DrawingState.aqep.mdr[3])/100000.0f * DrawingState.aqfd();
			tmy = Convert.ToSingle(DrawingState.aqep.mdr[2])/100000.0f * DrawingState.aqff();
			
			trx = Convert.ToSingle(DrawingState.aqep.mdr[5])/100000.0f * DrawingState.aqfd();
			tryy = Convert.ToSingle(DrawingState.aqep.mdr[4])/100000.0f * DrawingState.aqff();
			
			mlx = Convert.ToSingle(DrawingState.aqep.mdr[7])/100000.0f * DrawingState.aqfd();
			mly = Convert.ToSingle(DrawingState.aqep.mdr[6])/100000.0f * DrawingState.aqff();
			#endregion
		}
		
		#region	offsetX/offsetY
		float minX = tlx > tmx ? tmx : tlx;
		minX = trx > minX ? minX : trx;
		minX = mlx > minX ? minX : mlx;

		float maxX = tlx < tmx ? tmx : tlx;
		maxX = trx < maxX ? maxX : trx;
		maxX = mlx < maxX ? maxX : mlx;

		float minY = tly > tmy ? tmy : tly;
		minY = tryy > minY ? minY : tryy;
		minY = mly > minY ? minY : mly;

		float maxY = tly < tmy ? tmy : tly;
		maxY = tryy < maxY ? maxY : tryy;
		maxY = mly < maxY ? maxY : mly;

		float offsetX = 0.0f;
		float overflowX = 0.0f;
		float offsetY = 0.0f;
		float overflowY = 0.0f;

		if(minX < 0)
		{	
			offsetX = -minX;
		}

		if(maxX > width)
		{
			overflowX = maxX - width;
		}

		if(maxY > height)
		{	
			overflowY = maxY - height;
		}
		
		if(minY < 0)
		{
			offsetY = -minY;
		}
		#endregion

		if(DrawingState.aqgg())//水平翻转
		{
			tlx = -tlx + width;
			tmx = -tmx + width;
			trx = -trx + width;
			mlx = -mlx + width;

			offsetX = overflowX;
		}

		if(DrawingState.aqgf()) //垂直翻转
		{
			tly = -tly +  height;
			tmy = -tmy +  height;
			tryy = -tryy +  height;
			mly = -mly +  height;

			offsetY = overflowY;
		}

		RectangleF bounds = new RectangleF(x + offsetX,y + offsetY,width,height);

		// Unless aqfm().ajtv() is true, the bounds shrink by half the pen width on every side; for
		// example, a pen width of 4 trims 2 from each edge.
		if(!DrawingState.aqfm().ajtv())
			bounds.Inflate(-DrawingState.aqfm().ajub()/2f,-DrawingState.aqfm().ajub()/2f);

		// Left and Justify push the left edge right by the font padding, and General and Right
		// pull the right edge in by it. Any other alignment keeps the full width.
		float upan = BoundsCalculator.GetFontPadding(DrawingState.aqfn());
		if(DrawingState.aqfp()==ShapeKind3.Left
			|| DrawingState.aqfp()==ShapeKind3.Justify)
		{
            bounds.X += upan;
		}
		else if(DrawingState.aqfp()==ShapeKind3.General
			|| DrawingState.aqfp()==ShapeKind3.Right)
		{
            bounds.Width -= upan;
		}

		float shadowOffsetX = 0.0f;
		float shadowOffsetY = 0.0f;
		// The offsets from hcg are only fetched when aqee exists and its aqfb() is 0, and
		// otherwise both stay 0. They are then subtracted from the bounds origin.
		if(DrawingState.aqee!=null && DrawingState.aqee.aqfb()==0)
		{
            ShapeBase.hcg(DrawingState, out shadowOffsetX, out shadowOffsetY);
		}
		
		bounds.X -= shadowOffsetX;
		bounds.Y -= shadowOffsetY;
					
		// Passes the adjusted bounds along with the text and font values from DrawingState to be
		// drawn.
		BoundsCalculator.DrawRotatedLabel(Canvas,DrawingState,bounds,DrawingState.aqfy(),
			DrawingState.aqft(),DrawingState.aqfn(),DrawingState.aqfo(),DrawingState.aqfp(),DrawingState.aqfq());

		#endregion
	}

	#endregion
}
