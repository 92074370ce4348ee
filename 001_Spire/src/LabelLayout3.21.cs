/*
 * Renders a banded solid from two PointF outlines, grCenter and grEnd, held in Hashtables keyed by
 * boxed int angles. Draw first takes, from each table, the points with the largest and smallest X
 * through GetElementsSetting. When depth is nonzero it joins the two outlines with shaded
 * quadrilaterals over the half-turn from 180+angle to 360+angle. It then builds spline paths of
 * both outlines and uses the sign of a chart-model value and the sign of depth to choose which
 * outline to paint and which arc DrawArcCurve strokes. HelpFunction copies an ArrayList of PointF
 * into an array, optionally reversed.
 */
using System;
using System.Drawing;

internal partial struct LabelLayout3
{
	/// <summary>
	/// The sign of depth picks the branches; a depth of zero skips both the side bands and the
	/// closing edges.
	/// </summary>
	private static void Draw(RenderContext dataContext, DataPoint point, System.Collections.Hashtable grCenter, System.Collections.Hashtable grEnd, float depth)
	{
		int start, end, endStart, endEnd;
		PointF innerCenter, outerCenter, innerEnd, outerEnd;

		point.cls().hvu();
		ChartModel2 chartData=point.__n2c624232cdd221771294dfbb();
		ChartFill bounds=point.clt();
		int angle=chartData.__n785f3ec7eb32f30b90cd0fcf();
		// innerCenter and start are the grCenter point with the largest X and its key; outerCenter
		// and end are the point with the smallest X and its key. The next call does the same for
		// grEnd.
		GetElementsSetting(grCenter, out innerCenter, out outerCenter, out start, out end);
		GetElementsSetting(grEnd, out innerEnd, out outerEnd, out endStart, out endEnd);
		if(depth!=0f)
		{
			int baseAngle=180;
			int fullAngle=360;
			float shade=0.5f;
			float step=7.5f;
			// current runs in degrees from 180+angle up to 360+angle, so offset (current-180) runs
			// from angle to angle+180.
			float current=baseAngle+angle;
			while(current<=fullAngle+angle)
			{
				// The int cast truncates, so a fractional current such as 187.5 reads key 187.
				int index=(int)(current%360f);
				PointF firstCenter=(PointF)grCenter[index];
				PointF firstEnd=(PointF)grEnd[index];
				// The first band starts at the extreme-X points instead of a table entry, so the
				// side face begins exactly at the outline's edge.
				if(current==baseAngle+angle)
				{
					firstCenter=outerCenter;
					firstEnd=outerEnd;
				}
				float span=step;
				float offset=current-baseAngle;
				// At these offsets a band spans two steps (15 degrees) instead of 7.5; which of
				// 45, 135, 225, 315 and 405 count depends on the range of angle.
				if((offset==45f && angle<=30) || (offset==135f && angle>30) || offset==90f || offset==180f
					|| (offset==225f && angle>120) || offset==270f || (offset==315f && angle>210) || offset==360f
					|| (offset==405f && angle>300) || offset==450f)
				{
					span=2f*step;
				}
				// The first band is shortened so that later bands land on multiples of 7.5:
				// angle=10 gives 10%7.5=2.5, so span=5 and current goes from 190 to 195.
				if(current==baseAngle+angle)
				{
					span=step-angle%step;
				}
				int nextIndex;
				// A band that would pass 360+angle is clipped there and reads key angle%360.
				if(current+span>fullAngle+angle)
				{
					nextIndex=(fullAngle+angle)%360;
				}
				else
				{
					nextIndex=(int)((current+span)%360f);
				}
				PointF secondCenter=(PointF)grCenter[nextIndex];
				PointF secondEnd=(PointF)grEnd[nextIndex];
				// A band reaching the end closes on the inner (largest-X) points.
				if(current+span>=fullAngle+angle)
				{
					secondCenter=innerCenter;
					secondEnd=innerEnd;
				}
				System.Drawing.Drawing2D.GraphicsPath facePath=new System.Drawing.Drawing2D.GraphicsPath();
				facePath.AddLine(firstCenter, secondCenter);
				facePath.AddLine(secondCenter, secondEnd);
				facePath.AddLine(secondEnd, firstEnd);
				facePath.AddLine(firstEnd, firstCenter);
				// Within each range the shade rises linearly and then falls: angle=0 gives 0.75 at
				// offset 0, and 1.125-0.125=1.0 at offset 45. An angle outside 0..360 matches no
				// branch, so shade keeps its previous value, starting at 0.5.
				if(angle>=0 && angle<=30)
				{
					if(offset<45f)
						shade=0.75f+0.5f*(offset/90f);
					else
						shade=1.125f-0.5f*(offset/180f);
				}
				else if(angle>30 && angle<=120)
				{
					if(offset<135f)
						shade=0.625f+0.5f*(offset/180f);
					else
						shade=1.375f-0.5f*(offset/180f);
				}
				else if(angle>120 && angle<=210)
				{
					if(offset<225f)
						shade=0.625f+0.5f*((offset-90f)/180f);
					else
						shade=1.375f-0.5f*((offset-90f)/180f);
				}
				else if(angle>210 && angle<=300)
				{
					if(offset<315f)
						shade=0.625f+0.5f*((offset-180f)/180f);
					else
						shade=1.375f-0.5f*((offset-180f)/180f);
				}
				else if(angle>300 && angle<=360)
				{
					if(offset<405f)
						shade=0.625f+0.5f*((offset-270f)/180f);
					else
						shade=1.375f-0.5f*((offset-270f)/180f);
				}
				// An exact 1 is lowered by 1/90, so angle=0 at offset 45 ends at about 0.98889.
				if(shade==1f) shade-=0.011111111f;
				System.Drawing.Brush faceBrush=BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(facePath), shade);
				dataContext.__n5feceb66ffc86f38d952786c(faceBrush, facePath);
				// Together with the next line this advances current by span.
				current+=span-step;
				current+=step;
			}
		}
		System.Drawing.Pen pen=StrokeDrawing.CreatePen(point.clu());
		System.Drawing.Drawing2D.GraphicsPath centerPath=new System.Drawing.Drawing2D.GraphicsPath();
		System.Drawing.Drawing2D.GraphicsPath endPath=new System.Drawing.Drawing2D.GraphicsPath();
		// The arrays are sized by grCenter.Count but filled for keys 0 through 360, so both tables
		// need at least 361 entries; a missing key yields null, and the PointF unboxing cast
		// throws.
		PointF[] centerCurve=new PointF[grCenter.Count];
		PointF[] endCurve=new PointF[grCenter.Count];
		for(int i=0; i<=360; i++)
		{
			centerCurve[i]=(PointF)grCenter[i];
			endCurve[i]=(PointF)grEnd[i];
		}
		centerPath.AddCurve(centerCurve);
		endPath.AddCurve(endCurve);
		// Positive with depth<0, or negative with depth>0, paints endPath and strokes the grCenter
		// arc; the opposite depth paints centerPath and strokes the grEnd arc. With depth zero
		// only centerPath is painted, with shade 0.7 for a positive value and 0 for a negative
		// one.
		if(chartData.__n5f9c4ab08cac7457e9111a30()>0)
		{
			if(depth<0f)
			{
				System.Drawing.Brush brush=BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0.7f);
				dataContext.__n5feceb66ffc86f38d952786c(brush, endPath);
				dataContext.__n5feceb66ffc86f38d952786c(pen, endPath);
				DrawArcCurve(dataContext, start, end, grCenter, pen);
			}
			else if(depth>0f)
			{
				System.Drawing.Brush brush=BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0f);
				dataContext.__n5feceb66ffc86f38d952786c(brush, centerPath);
				dataContext.__n5feceb66ffc86f38d952786c(pen, centerPath);
				DrawArcCurve(dataContext, start, end, grEnd, pen);
			}
			else
			{
				System.Drawing.Brush brush=BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0.7f);
				dataContext.__n5feceb66ffc86f38d952786c(brush, centerPath);
				dataContext.__n5feceb66ffc86f38d952786c(pen, centerPath);
			}
		}
		else if(chartData.__n5f9c4ab08cac7457e9111a30()>=0)
		{
			// For a zero value no curve is drawn, only a straight segment between the extreme
			// points of each outline.
			dataContext.__n6b86b273ff34fce19d6b804e(pen, outerCenter.X, outerCenter.Y, innerCenter.X, innerCenter.Y);
			dataContext.__n6b86b273ff34fce19d6b804e(pen, outerEnd.X, outerEnd.Y, innerEnd.X, innerEnd.Y);
		}
		else
		{
			if(depth<0f)
			{
				System.Drawing.Brush brush=BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0f);
				dataContext.__n5feceb66ffc86f38d952786c(brush, centerPath);
				dataContext.__n5feceb66ffc86f38d952786c(pen, centerPath);
				DrawArcCurve(dataContext, start, end, grEnd, pen);
			}
			else if(depth>0f)
			{
				System.Drawing.Brush brush=BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0.7f);
				dataContext.__n5feceb66ffc86f38d952786c(brush, endPath);
				dataContext.__n5feceb66ffc86f38d952786c(pen, endPath);
				DrawArcCurve(dataContext, start, end, grCenter, pen);
			}
			else
			{
				System.Drawing.Brush brush=BrushFactory.ath(bounds, GeometryConverter.GetPathBounds(endPath), 0f);
				dataContext.__n5feceb66ffc86f38d952786c(brush, centerPath);
				dataContext.__n5feceb66ffc86f38d952786c(pen, centerPath);
			}
		}
		if(depth!=0f)
		{
			// These segments join the matching extremes of the two outlines, closing the sides of
			// the solid.
			dataContext.__n6b86b273ff34fce19d6b804e(pen, outerCenter.X, outerCenter.Y, outerEnd.X, outerEnd.Y);
			dataContext.__n6b86b273ff34fce19d6b804e(pen, innerCenter.X, innerCenter.Y, innerEnd.X, innerEnd.Y);
		}
	}
	/// <summary>
	/// A linear scan; because the comparisons are strict, an X tie keeps whichever entry came
	/// first, and Hashtable enumeration order is not defined.
	/// </summary>
	private static void GetElementsSetting(System.Collections.Hashtable getPoint,out System.Drawing.PointF first, out System.Drawing.PointF last, 
		out int start, out int end)
	{
		first=System.Drawing.PointF.Empty;
		last=System.Drawing.PointF.Empty;
		start=0;
		end = 0;

		System.Collections.IDictionaryEnumerator innerEnum;
		for(innerEnum=getPoint.GetEnumerator();innerEnum.MoveNext();)
		{
			PointF innerPoint=(PointF)innerEnum.Value;
			if (first == PointF.Empty || innerPoint.X > first.X)
			{
				first = innerPoint;
				start = (int)innerEnum.Key;
			}
			if (last==PointF.Empty || innerPoint.X < last.X)
			{
				last = innerPoint;
				end = (int)innerEnum.Key;
			}
		}
	}
	/// <summary>
	/// When function is true, item i goes to Count-1-i, so [a,b,c] becomes [c,b,a].
	/// </summary>
	internal static System.Drawing.PointF[] HelpFunction(System.Collections.ArrayList points, bool function)
	{
		var pointArr=new System.Drawing.PointF[points.Count];

		for(int i=0; i<points.Count; i++)
		{
			if(function==false)
			{
				pointArr[i]=(PointF)points[i];
			}
			else
			{
				pointArr[points.Count-1-i]=(PointF)points[i];
			}
		}
		return pointArr;
	}
	/// <summary>
	/// Strokes a spline through the grAngle entries from start2 to end2 inclusive, wrapping past
	/// 359.
	/// </summary>
	internal static void DrawArcCurve(RenderContext grFace,int end2, int start2, System.Collections.Hashtable grAngle, System.Drawing.Pen pen)
	{
		PointF[] pArr;
		int j=0;
		// For start2=350 and end2=10, end2 becomes 370, giving 21 points with keys 350..359 and
		// then 0..10 through i%360.
		if(start2 > end2)
		{
			end2 += 360;
			int tempPoint=start2;
			pArr=new PointF[Math.Abs(end2-start2+1)];
			j=0;
			for(int i=tempPoint; i<=end2; i++)
			{
				pArr[j]=(PointF)grAngle[i%360];
				++j;
			}
			System.Drawing.Drawing2D.GraphicsPath grPath1=new System.Drawing.Drawing2D.GraphicsPath();
			grPath1.AddCurve(pArr);
			grFace.__n5feceb66ffc86f38d952786c(pen, grPath1);
		}
		else
		{
			// Without a wrap there are end2-start2+1 points; for example, 90 to 180 gives 91.
			pArr=new PointF[Math.Abs(end2-start2+1)];
			for(int i=start2; i<=end2; i++)
			{
				pArr[j]=(PointF)grAngle[i % 360];		
				++j;
			}
			System.Drawing.Drawing2D.GraphicsPath grPath1=new System.Drawing.Drawing2D.GraphicsPath();
			grPath1.AddCurve(pArr);
			grFace.__n5feceb66ffc86f38d952786c(pen, grPath1);
		}
	}
}
