/*
 * Computes and draws one series of a percentage-stacked area chart, where each point's height is
 * its running stacked sum as a share of the absolute total at that category, scaled into the value
 * axis range. The first method builds sorted point lists for the target series and the series just
 * before it in the same axis group, attaches error bar heights to the target's points, and passes
 * everything on for drawing. The drawing method clips to the plot bounds, queues label entries,
 * fills one polygon per run of non-empty points down to the base line, and adds drop lines. Two
 * helpers compute a bounding rectangle and test index membership.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct sprᭁ
{

/// <summary>
/// Returns label entries for later drawing; the list stays empty when the axis group has no series
/// of this type.
/// </summary>
private static ArrayList ᜀ(hh graphics,ayk chart,auh series,Rectangle bounds,float baseLine,bko axisGroup)
{
ArrayList labels=new ArrayList();
aha seriesType=aha.ᜂ;
spr⃫ seriesCollection=chart.ᜪ();
auh firstSeries=chart.ᜪ().ᜀ(axisGroup,seriesType);
if(firstSeries==null)
{
return labels;
}
sprᤵ categoryAxis;
sprᤵ valueAxis;
ArrayList categories;
// The axis group decides which category axis, value axis and category list are used.
if(axisGroup!=bko.ᜀ)
{
categoryAxis=chart.rbt();
valueAxis=chart.ᜦ();
categories=sprᵣ.ᜀ(chart.ᜪ().ᜊ(),chart.__n7d47d6f177ecfcc035affa0d());
}
else
{
categoryAxis=chart.rbs();
valueAxis=chart.rbv();
categories=sprᵣ.ᜀ(chart.ᜪ().ᜅ(),chart.__n7d47d6f177ecfcc035affa0d());
}
float zeroLine=0f;
// Finds where zero falls on the value axis; e.g. range 0..100, Y=10, Height=200 gives 210 when not
// reversed.
if(valueAxis.ᜐ())
{
zeroLine=bounds.Bottom-(float)valueAxis.__n353581f5e56762bc03effb33()/(float)(valueAxis.__n353581f5e56762bc03effb33()-valueAxis.__n9ba8e90e2376b82eff7294a5())*bounds.Height;
}
else
{
zeroLine=bounds.Y+(float)valueAxis.__n353581f5e56762bc03effb33()/(float)(valueAxis.__n353581f5e56762bc03effb33()-valueAxis.__n9ba8e90e2376b82eff7294a5())*bounds.Height;
}
bool hasDropLines=firstSeries.__ndaa8f60f065c43639695d66b();
aui dropLines=firstSeries.ᜍ();
int categoryCount=categories.Count;
sprᬲ axisType=categoryAxis.ᜢ();
int axisMin=(int)categoryAxis.__n9ba8e90e2376b82eff7294a5();
int axisMax=(int)categoryAxis.__n353581f5e56762bc03effb33();
int divisions=0;
// One extra division is added when points sit in the middle of slots (see the half-width shift
// below); otherwise the count is kept at least 1 so the width division below is never by zero.
if(categoryAxis.ᜎ()||chart.ᜠ())
{
divisions=acj.ᜁ(axisType,axisMax,axisMin,chart.__n7d47d6f177ecfcc035affa0d())+1;
}
else
{
divisions=acj.ᜁ(axisType,axisMax,axisMin,chart.__n7d47d6f177ecfcc035affa0d());
if(divisions==0)
{
divisions=1;
}
}
double width=(double)bounds.Width/(double)divisions;
ArrayList seriesPoints=new ArrayList();
IList groupSeries=seriesCollection.ᜀ(axisGroup,seriesType);
ArrayList areaSeries=new ArrayList();
int seriesIndex=seriesCollection.ᜀ(series,axisGroup,seriesType);
auh previousSeries=null;
// The series just below the target in the stack is drawn too, so the area between them can be
// formed.
if(seriesIndex>0)
{
previousSeries=seriesCollection.ᜀ(seriesIndex-1,axisGroup,seriesType);
}
if(previousSeries!=null)
{
areaSeries.Add(previousSeries);
}
areaSeries.Add(series);
for(int i=0;i<areaSeries.Count;i++)
{
auh current=(auh)areaSeries[i];
int position=seriesCollection.ᜀ(current,axisGroup,seriesType);
int currentId=current.oys();
ArrayList points=new ArrayList();
for(int index=0;index<categoryCount;index++)
{
bkf value=seriesCollection.ᜁ(currentId).ᜏ().ᜁ(index);
// Category values are parsed from text, so every entry must be an integer string.
int category=int.Parse(categories[index].ToString());
category=acj.ᜀ(axisType,category,chart.__n7d47d6f177ecfcc035affa0d());
int offset=acj.ᜁ(axisType,category,axisMin,chart.__n7d47d6f177ecfcc035affa0d());
float x=(float)(width*offset);
if(categoryAxis.ᜎ()||chart.ᜠ())
{
x+=(float)(width/2d);
}
float pointX=0f;
// A reversed category axis measures x from the right edge.
if(!categoryAxis.ᜐ())
{
pointX=bounds.X+x;
}
else
{
pointX=bounds.X+bounds.Width-x;
}
// Missing values sit on the base line and skip the stacking math.
if(value==null)
{
points.Add(new PointF(pointX,baseLine));
continue;
}
double ownValue=value.__nf49f21b85715087a7275ff65();
double stacked=ownValue;
double total=0d;
// Adds the values of series earlier in the group at this index; the total below uses absolute
// values across the whole group.
for(int k=0;k<position;k++)
{
bkf below=((auh)groupSeries[k]).ᜏ().ᜁ(index);
if(below!=null)
{
stacked+=below.__nf49f21b85715087a7275ff65();
}
}
for(int k=0;k<groupSeries.Count;k++)
{
bkf item=((auh)groupSeries[k]).ᜏ().ᜁ(index);
if(item!=null)
{
total+=Math.Abs(item.__nf49f21b85715087a7275ff65());
}
}
float pointY=0f;
if(total!=0d)
{
// E.g. own 30 plus 20 below gives 50; with total 100, range 0..100 and height 200 this is
// 50*100/100/100*200 = 100 px. A zero total leaves the point on the zero line.
pointY=(float)Math.Abs(stacked)*100f/(float)total/(float)(valueAxis.__n353581f5e56762bc03effb33()-valueAxis.__n9ba8e90e2376b82eff7294a5())*bounds.Height;
}
// Sign and axis reversal together choose whether the offset goes up or down from the zero line.
if(valueAxis.ᜐ())
{
if(stacked<=0d)
{
pointY=zeroLine-pointY;
}
else
{
pointY=zeroLine+pointY;
}
}
else
{
if(stacked<=0d)
{
pointY=zeroLine+pointY;
}
else
{
pointY=zeroLine-pointY;
}
}
PointF point=new PointF(pointX,pointY);
// Keeps points ordered by x by inserting before the first larger x.
if(points.Count==0)
{
points.Add(point);
}
else
{
int j=0;
for(;j<points.Count;j++)
{
if(points[j]==null)
{
continue;
}
PointF existing=(PointF)points[j];
if(point.X<existing.X)
{
points.Insert(j,point);
break;
}
}
if(j==points.Count)
{
points.Add(point);
}
}
if(current.Equals(series))
{
agw errorBars=series.oyh();
double minusValue=0d;
double plusValue=0d;
float minusHeight=0f;
float plusHeight=0f;
if(errorBars!=null)
{
// Three modes: per-point minus/plus lists, one fixed amount, or a percentage of the point's own
// value.
switch(errorBars.ᜇ())
{
case spr᪺.ᜀ:
if(errorBars.ᜅ().Count>index)
{
minusValue=errorBars.ᜀ(errorBars.ᜅ()[index]);
}
else
{
minusValue=0d;
}
if(errorBars.ᜊ().Count>index)
{
plusValue=errorBars.ᜀ(errorBars.ᜊ()[index]);
}
else
{
plusValue=0d;
}
break;
case spr᪺.ᜁ:
minusValue=errorBars.ᜁ();
plusValue=minusValue;
break;
case spr᪺.ᜂ:
minusValue=errorBars.ᜁ()*Math.Abs(ownValue)/100d;
plusValue=minusValue;
break;
}
// Error amounts are turned into percentages of the total, then into pixels on the same scale as
// the point.
plusValue=plusValue*100d/total;
minusValue=minusValue*100d/total;
minusHeight=(float)minusValue/(float)(valueAxis.__n353581f5e56762bc03effb33()-valueAxis.__n9ba8e90e2376b82eff7294a5())*bounds.Height;
plusHeight=(float)plusValue/(float)(valueAxis.__n353581f5e56762bc03effb33()-valueAxis.__n9ba8e90e2376b82eff7294a5())*bounds.Height;
errorBars.ᜀ(point,minusHeight,plusHeight);
}
}
}
seriesPoints.Add(points);
}
ᜀ(graphics,areaSeries,seriesPoints,baseLine,hasDropLines,dropLines,labels,categoryAxis,bounds);
return labels;
}
/// <summary>
/// An empty array yields (0,0,1,1); origin is truncated, size rounded up and held at least 1.
/// </summary>
internal static RectangleF ᜀ(PointF[] points)
{
float minX=0.0f;
float maxX=0.0f;
float minY=0.0f;
float maxY=0.0f;
if(points.Length>0)
{
minX=points[0].X;
maxX=points[0].X;
minY=points[0].Y;
maxY=points[0].Y;
}
for(int i=1;i<points.Length;i++)
{
PointF point=points[i];
if(point.X>maxX)
maxX=point.X;
if(point.X<minX)
minX=point.X;
if(point.Y>maxY)
maxY=point.Y;
if(point.Y<minY)
minY=point.Y;
}
float x=(int)minX;
float y=(int)minY;
float width=(int)Math.Ceiling((double)(maxX-x));
if(width==0f)
width=1f;
float height=(int)Math.Ceiling((double)(maxY-y));
if(height==0f)
height=1f;
return new RectangleF(x,y,width,height);
}
private static void ᜀ(hh graphics,auh series,IList points,ArrayList emptyIndexes,float baseLine,bool hasDropLines,aui dropLines,ArrayList labels,sprᤵ categoryAxis,Rectangle clipBounds)
{
// Fewer than two points draws nothing and adds no labels.
if(points.Count>=2)
{
// The clip is moved down one pixel and made one pixel taller.
Rectangle clipRectangle=new Rectangle(clipBounds.X,clipBounds.Y+1,clipBounds.Width,clipBounds.Height+1);
GraphicsState state=graphics.ᜆ();
graphics.ᜊ();
graphics.ᜃ(clipRectangle);
if(series.oyx())
{
PointF labelPoint=PointF.Empty;
// One label at the middle; with 4 points it averages points 1 and 2, each halfway to the base
// line.
if(points.Count%2!=0)
{
PointF middle=(PointF)points[points.Count/2];
labelPoint=new PointF(middle.X,(middle.Y+baseLine)/2f);
}
else
{
PointF right=(PointF)points[points.Count/2];
PointF left=(PointF)points[points.Count/2-1];
labelPoint.X=(right.X+left.X)/2f;
labelPoint.Y=((right.Y+baseLine)/2f+(left.Y+baseLine)/2f)/2f;
}
if(series.ᜅ().ᜀ(0)!=null)
{
object[] label=new object[4];
label[0]=series.oys();
label[1]=0;
label[2]=labelPoint;
label[3]=categoryAxis;
labels.Add(label);
}
}
else
{
// Otherwise each non-empty point with label data gets a label halfway between it and the base
// line.
for(int index=0;index<points.Count;index++)
{
PointF point=(PointF)points[index];
if(ᜀ(index,emptyIndexes))
{
continue;
}
if(series.ᜅ().ᜀ(index)==null)
{
continue;
}
object[] label=new object[4];
label[0]=series.oys();
label[1]=index;
label[2]=new PointF(point.X,(point.Y+baseLine)/2f);
label[3]=categoryAxis;
labels.Add(label);
}
}
// Empty indexes split the points into runs; the last point always closes the current run.
ArrayList segment=new ArrayList();
for(int index=0;index<points.Count;index++)
{
PointF point=(PointF)points[index];
if(!ᜀ(index,emptyIndexes))
{
segment.Add(point);
if(index!=points.Count-1)
{
continue;
}
}
if(segment.Count>1)
{
// Run points go forward, then their base line projections backward; 3 points give
// [p0,p1,p2,b2,b1,b0].
PointF[] polygon=new PointF[2*segment.Count];
for(int j=0;j<segment.Count;j++)
{
PointF vertex=(PointF)segment[j];
polygon[j]=vertex;
polygon[polygon.Length-1-j]=new PointF(vertex.X,baseLine);
}
GraphicsPath path=new GraphicsPath();
path.AddPolygon(polygon);
series.ᜎ().ᜀ(path);
series.ᜫ().ᜀ(path);
PointF first=polygon[0];
series.ᜫ().ᜀ(first.X,first.Y,first.X,baseLine);
}
segment=new ArrayList();
}
if(hasDropLines)
{
// Drop lines skip the first and last points.
for(int index=1;index<points.Count-1;index++)
{
PointF point=(PointF)points[index];
if(ᜀ(index,emptyIndexes))
{
continue;
}
dropLines.ᜀ(point.X,point.Y,point.X,baseLine);
}
}
// Restores the state saved before clipping.
graphics.ᜀ(state);
}
}
/// <summary>
/// Linear search; entries must be boxed ints.
/// </summary>
private static bool ᜀ(int index,ArrayList indexes)
{
for(int i=0;i<indexes.Count;i++)
{
if((int)indexes[i]==index)
{
return true;
}
}
return false;
}
}
