/*
 * Builds the drawing paths for a data point's flattened elliptical ring. BuildArcPaths samples an
 * inner and an outer ellipse at every whole degree, projects each sample through
 * ArcPointCalculator.aofd, and stores the points in two tables keyed by degree. FindExtremePoints
 * then finds each ring's lowest-Y and highest-Y points. These points anchor the ends of the side
 * band, which is cut into shaded quadrilaterals for the data point's PathPainter. Outlines and
 * joining lines then go to its PathCollector, chosen by an area flag and the sign of depth.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout
	{
	private static void BuildArcPaths(RenderContext context,DataPoint dataPoint,ChartArea area,float top,float height,float radius,
	float baseDepth,float depth,float outerRatio,float innerRatio)
	{
	PathPainter bin=dataPoint.aqko();
	float num3=baseDepth;
	float hab=area.akbk().aftk();

	// ilk holds inner-ellipse points and tos holds outer-ellipse points, keyed by whole degree.
	Hashtable ilk=new Hashtable();
	Hashtable tos=new Hashtable();

	float num8=top-height/2f;
	// Each i fills the four mirrored keys i, 180-i, 180+i and 360-i. ContainsKey skips the repeats
	// at i=0 and i=90, so each table ends with exactly 361 keys, 0 through 360. Keys 0 and 360 get
	// identical inputs and so the same point.
	for(int i=0;i<=90;i++)
	{
	// Inner edge
	double pos=i*Math.PI/180;
	float num11=(float)(radius*innerRatio*Math.Cos(pos));
	float first=(float)(num8-height*innerRatio/2f*Math.Sin(pos));
	float gap=(float)(num8+height*innerRatio/2f*Math.Sin(pos));
	float offset;
	// Past hab, modes 1 and 2 are used; otherwise modes 0 and 3. Keys near 180 take the first mode
	// of the pair. offset is twice the distance to hab in either branch, so it is never negative.
	if(num3>hab)
	{
	offset=2f*(num3-hab);
	if(!ilk.ContainsKey(180-i))
	{
	ilk.Add(180-i,ArcPointCalculator.aofd(area,first,offset,num11,1));
	}
	if(!ilk.ContainsKey(180+i))
	{
	ilk.Add(180+i,ArcPointCalculator.aofd(area,gap,offset,num11,1));
	}
	if(!ilk.ContainsKey(i))
	{
	ilk.Add(i,ArcPointCalculator.aofd(area,first,offset,num11,2));
	}
	if(!ilk.ContainsKey(360-i))
	{
	ilk.Add(360-i,ArcPointCalculator.aofd(area,gap,offset,num11,2));
	}
	}
	else
	{
	offset=2f*(hab-num3);
	if(!ilk.ContainsKey(180-i))
	{
	ilk.Add(180-i,ArcPointCalculator.aofd(area,first,offset,num11,0));
	}
	if(!ilk.ContainsKey(180+i))
	{
	ilk.Add(180+i,ArcPointCalculator.aofd(area,gap,offset,num11,0));
	}
	if(!ilk.ContainsKey(i))
	{
	ilk.Add(i,ArcPointCalculator.aofd(area,first,offset,num11,3));
	}
	if(!ilk.ContainsKey(360-i))
	{
	ilk.Add(360-i,ArcPointCalculator.aofd(area,gap,offset,num11,3));
	}
	}
	// Outer edge
	float outerDepth=num3+depth;
	float last=(float)(radius*outerRatio*Math.Cos(pos));
	first=(float)(num8-height*outerRatio/2f*Math.Sin(pos));
	gap=(float)(num8+height*outerRatio/2f*Math.Sin(pos));
	if(outerDepth>hab)
	{
	offset=2f*(outerDepth-hab);
	if(!tos.ContainsKey(180-i))
	{
	tos.Add(180-i,ArcPointCalculator.aofd(area,first,offset,last,1));
	}
	if(!tos.ContainsKey(180+i))
	{
	tos.Add(180+i,ArcPointCalculator.aofd(area,gap,offset,last,1));
	}
	if(!tos.ContainsKey(i))
	{
	tos.Add(i,ArcPointCalculator.aofd(area,first,offset,last,2));
	}
	if(!tos.ContainsKey(360-i))
	{
	tos.Add(360-i,ArcPointCalculator.aofd(area,gap,offset,last,2));
	}
	}
	else
	{
	offset=2f*(hab-outerDepth);
	if(!tos.ContainsKey(180-i))
	{
	tos.Add(180-i,ArcPointCalculator.aofd(area,first,offset,last,0));
	}
	if(!tos.ContainsKey(180+i))
	{
	tos.Add(180+i,ArcPointCalculator.aofd(area,gap,offset,last,0));
	}
	if(!tos.ContainsKey(i))
	{
	tos.Add(i,ArcPointCalculator.aofd(area,first,offset,last,3));
	}
	if(!tos.ContainsKey(360-i))
	{
	tos.Add(360-i,ArcPointCalculator.aofd(area,gap,offset,last,3));
	}
	}
	}

	PointF innerMax;
	PointF innerMin;
	int innerMaxKey;
	int innerMinKey;
	PointF outerMax;
	PointF outerMin;
	int outerMaxKey;
	int outerMinKey;
	FindExtremePoints(ilk,out innerMax,out innerMin,out innerMaxKey,out innerMinKey);
	FindExtremePoints(tos,out outerMax,out outerMin,out outerMaxKey,out outerMinKey);

	// With rotation 0 the band starts at key 90, whose points are replaced by innerMin and
	// outerMin so the band meets the extreme points exactly.
	if(depth!=0f)
	{
	int startAngle=90;
	int endAngle=270;
	int rotation=area.__n59e19706d51d39f66711c265();
	float step=7.5f;
	float angle=startAngle-rotation;
	while(angle<=endAngle-rotation)
	{
	int startIndex=(int)(angle%360f);
	PointF innerStart=(PointF)ilk[startIndex];
	PointF outerStart=(PointF)tos[startIndex];
	if(angle==startAngle-rotation)
	{
	innerStart=innerMin;
	outerStart=outerMin;
	}
	float span=step;
	float diff=angle-startAngle;
	// At these diff values the step doubles to 15. diff is measured from 90, not from the rotated
	// start, so it is negative for the first steps when rotation is positive.
	if((diff==30f && rotation<=30) || diff==75f || (diff==120f && rotation>30))
	{
	span=2f*step;
	}
	// When rotation is not a multiple of 7.5, the first step is shortened so that later angles
	// fall on the 7.5 grid. For example, rotation 10 gives a span of 2.5, from 80 to 82.5.
	if(angle==startAngle-rotation && rotation%step!=0f)
	{
	span=rotation%step;
	}
	int endIndex;
	if(angle+span>endAngle-rotation)
	{
	endIndex=(endAngle-rotation)%360;
	}
	else
	{
	endIndex=(int)((angle+span)%360f);
	}
	PointF innerEnd=(PointF)ilk[endIndex];
	PointF outerEnd=(PointF)tos[endIndex];
	// The last segment is clipped at 270-rotation and ends on the max-Y points.
	if(angle+span>=endAngle-rotation)
	{
	innerEnd=innerMax;
	outerEnd=outerMax;
	}
	GraphicsPath graphicsPath=new GraphicsPath();
	graphicsPath.AddLine(innerStart,innerEnd);
	graphicsPath.AddLine(innerEnd,outerEnd);
	graphicsPath.AddLine(outerEnd,outerStart);
	graphicsPath.AddLine(outerStart,innerStart);
	float shade;
	// Shade rises by 0.5 per 180 degrees of diff up to 1.0, at diff 120 or at diff 30 when
	// rotation is 0 to 30, then falls. For example, rotation 0 and diff 0 give 0.9167.
	if(rotation<0 || rotation>30)
	{
	if(diff<=120f)
	{
	shade=0.6666667f+0.5f*(diff/180f);
	}
	else
	{
	shade=1.3333334f-0.5f*(diff/180f);
	}
	}
	else
	{
	if(diff<=30f)
	{
	shade=0.9166667f+0.5f*(diff/180f);
	}
	else
	{
	shade=1.0833334f-0.5f*(diff/180f);
	}
	}
	// A shade of exactly 1, reached at the peak, is lowered to about 0.9889.
	if(shade==1f)
	{
	shade-=0.011111111f;
	}
	bin.__n5feceb66ffc86f38d952786c(graphicsPath,shade);
	angle+=span;
	}
	}

	PathCollector cap=dataPoint.aqkp();
	// Copying 361 entries in key order gives each ellipse as a curve whose two ends coincide.
	PointF[] points=new PointF[ilk.Count];
	PointF[] nums24=new PointF[tos.Count];
	int num25=0;
	while(num25<=360)
	{
	points[num25]=(PointF)ilk[num25];
	nums24[num25]=(PointF)tos[num25];
	num25=num25+1;
	}
	GraphicsPath graphicsPath2=new GraphicsPath();
	graphicsPath2.AddCurve(points);

	GraphicsPath graphicsPath3=new GraphicsPath();
	graphicsPath3.AddCurve(nums24);

	// When depth is positive, the outer ellipse is filled at 0.7 and aofd gets the inner table and
	// keys. When depth is negative, the inner ellipse is filled at 0 and aofd gets the outer table
	// and keys.
	if(area.__nc2356069e9d1e79ca9243781()==0)
	{
	cap.afxi(innerMin.X,innerMin.Y,innerMax.X,innerMax.Y);
	cap.afxi(outerMin.X,outerMin.Y,outerMax.X,outerMax.Y);
	}
	else if(depth>0f)
	{
	bin.__n5feceb66ffc86f38d952786c(graphicsPath3,0.7f);
	cap.afxi(graphicsPath3);
	ArcPointCalculator.aofd(context,dataPoint,innerMaxKey,innerMinKey,ilk);
	}
	else if(depth<0f)
	{
	bin.__n5feceb66ffc86f38d952786c(graphicsPath2,0f);
	cap.afxi(graphicsPath2);
	ArcPointCalculator.aofd(context,dataPoint,outerMaxKey,outerMinKey,tos);
	}
	else
	{
	bin.__n5feceb66ffc86f38d952786c(graphicsPath2,0.7f);
	cap.afxi(graphicsPath2);
	}
	if(depth!=0f)
	{
	cap.afxi(innerMin.X,innerMin.Y,outerMin.X,outerMin.Y);
	cap.afxi(innerMax.X,innerMax.Y,outerMax.X,outerMax.Y);
	}
	}
	
	private static void FindExtremePoints(Hashtable table,out PointF maxPoint,out PointF minPoint,out int maxKey,out int minKey)
	{
	// PointF.Empty marks a value not yet set. Hashtable order is undefined, so among equal Y
	// values the first one enumerated wins.
	maxPoint=PointF.Empty;
	minPoint=PointF.Empty;
	maxKey=0;
	minKey=0;
	IDictionaryEnumerator enumerator=table.GetEnumerator();
	while(enumerator.MoveNext())
	{
	PointF num2=(PointF)enumerator.Value;
	if(maxPoint == PointF.Empty || num2.Y>maxPoint.Y)
	{
    maxPoint=num2;
	maxKey=(int)enumerator.Key;
	}
	if(minPoint == PointF.Empty || num2.Y<minPoint.Y)
	{
    minPoint=num2;
	minKey=(int)enumerator.Key;
	}
	}
	}
}
